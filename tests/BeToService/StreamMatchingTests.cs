/*
 * Builds physical devices, function devices and data streams in memory, or parses streams from
 * JSON, and checks how the BeToService model pairs an outbound stream on one side with an inbound
 * stream on the other. A stream lists, in compatible_streams, the categories it can pair with, and
 * the tests show that both sides must list each other's stream_category. Further tests cover
 * merging function devices by uid, the text key built from a stream's properties, and the isMatch,
 * compare and update rules for streams described by JSON.
 */
using System.Collections.Generic;
using BeToService.Def;
using BeToService.Model;
using Newtonsoft.Json;
using Xunit;

namespace Tests.BeToService
{
    public class StreamMatchingTests
    {
        /// <summary>
        /// Directions are ints because BeToDataStream.direction holds the enum's int value.
        /// </summary>
        const int Out = (int)Definition.BETO_DATA_DIRECTION.outbound;
        const int In = (int)Definition.BETO_DATA_DIRECTION.inbound;

        /// <summary>
        /// Makes a stream of one direction and category, with the categories it accepts as
        /// partners.
        /// </summary>
        static BeToDataStream Stream(string id, int direction, int category, params int[] compatible)
        {
            return new BeToDataStream { id = id, direction = direction, stream_category = category, compatible_streams = compatible };
        }

        /// <summary>
        /// Makes a function device tagged with its physical device id, uid and type, offering the
        /// given streams.
        /// </summary>
        static BeToFunctionDevice FunDev(string physId, string uid, Definition.BETO_FUNCTION_DEVICE_TYPE type, params BeToDataStream[] streams)
        {
            return new BeToFunctionDevice
            {
                basicInfo = new BeToFunctionDeviceInfo { physical_device_id = physId, uid = uid, type = (int)type },
                supported_streams = new List<BeToDataStream>(streams),
            };
        }

        static BeToPhysicalDevice PhyDev(string uid, params BeToFunctionDevice[] funDevs)
        {
            return new BeToPhysicalDevice { uid = uid, function_devices = new List<BeToFunctionDevice>(funDevs) };
        }

        static BeToDataStream Parse(string json)
        {
            return JsonConvert.DeserializeObject<BeToDataStream>(json);
        }

        [Fact]
        public void PhysicalDevicesGiveTheStreamsOneSendsAndTheOtherTakes()
        {
            // Outbound category 1 lists 2, and inbound category 2 lists 1: each names the other,
            // so they form exactly one pair.
            var pc = PhyDev("pc", FunDev("pc", "pc.cast", Definition.BETO_FUNCTION_DEVICE_TYPE.screencast, Stream("screen", Out, 1, 2)));
            var tv = PhyDev("tv", FunDev("tv", "tv.cast", Definition.BETO_FUNCTION_DEVICE_TYPE.screencast, Stream("player", In, 2, 1)));

            var matched = Assert.Single(pc.getMatchedStreams(tv));
            Assert.Equal(("pc.cast", "screen", 1), (matched.output_function_device.uid, matched.output_stream_id, matched.output_stream_category));
            Assert.Equal(("tv.cast", "player", 2), (matched.input_function_device.uid, matched.input_stream_id, matched.input_stream_category));
            // A new pair starts paused, its task id joins the output and input stream ids with an
            // underscore, and getStreamIn given the input side's physical device uid returns a
            // tuple whose second item is the input stream id.
            Assert.Equal(Definition.MATCHED_STREAM_STATUS.pause, matched.status);
            Assert.Equal("screen_player", matched.getTaskId());
            Assert.Equal("player", matched.getStreamIn("tv").Item2);
            // Pairing is directional: called on the tv, which holds only an inbound stream,
            // nothing is found.
            Assert.Empty(tv.getMatchedStreams(pc));
            // the direction asked for is that of this machine's stream: it sends in every pair
            var unknown = Definition.BETO_FUNCTION_DEVICE_TYPE.unknown;
            // With type unknown the screencast pair is still found, so here it does not narrow by
            // device type.
            Assert.Equal("screen", Assert.Single(pc.getMatchedStreamsBySpecification(tv, unknown, Definition.BETO_DATA_DIRECTION.outbound)).output_stream_id);
            Assert.Empty(pc.getMatchedStreamsBySpecification(tv, unknown, Definition.BETO_DATA_DIRECTION.inbound));
        }

        [Fact]
        public void FunctionDevicePairsEachOutboundStreamWithTheFirstCompatibleManualInbound()
        {
            var sender = FunDev("pc", "pc.cast", Definition.BETO_FUNCTION_DEVICE_TYPE.screencast, Stream("video", Out, 1, 2, 3), Stream("audio", Out, 5, 6));
            var auto = Stream("auto", In, 2, 1);
            // An auto-subscription inbound stream is skipped even though its categories fit video.
            auto.subscription_type = (int)Definition.BETO_DATA_SUBSCRIPTION_TYPE.auto;
            // Order matters: oneWay has category 3, which video accepts, but lists only 9, so it
            // does not take video; first is the earliest manual stream that fits both ways, and
            // second, though equal, is left out. Speaker is category 6, which audio accepts, but
            // it lists 4 and not audio's 5, so audio stays unpaired.
            var receiver = FunDev("tv", "tv.cast", Definition.BETO_FUNCTION_DEVICE_TYPE.screencast,
                auto, Stream("oneWay", In, 3, 9), Stream("first", In, 2, 1), Stream("second", In, 2, 1), Stream("speaker", In, 6, 4));

            // The result is keyed by the outbound stream, with the chosen inbound stream as its
            // value.
            var pairs = sender.getMatchedStreams(receiver);

            var pair = Assert.Single(pairs);
            Assert.Equal(("video", "first"), (pair.Key.id, pair.Value.id));
        }

        [Fact]
        public void DeviceTypeFilterKeepsOnlyPairsOfThatType()
        {
            var pc = PhyDev("pc",
                FunDev("pc", "pc.mic", Definition.BETO_FUNCTION_DEVICE_TYPE.mic, Stream("mic", Out, 1, 2)),
                FunDev("pc", "pc.cast", Definition.BETO_FUNCTION_DEVICE_TYPE.screencast, Stream("screen", Out, 3, 4)));
            var tv = PhyDev("tv",
                FunDev("tv", "tv.speaker", Definition.BETO_FUNCTION_DEVICE_TYPE.speaker, Stream("speaker", In, 2, 1)),
                FunDev("tv", "tv.cast", Definition.BETO_FUNCTION_DEVICE_TYPE.screencast, Stream("player", In, 4, 3)));

            // Without a type, both pairs are found, including mic to speaker across function
            // devices of different types.
            Assert.Equal(2, pc.getMatchedStreams(tv).Count);
            Assert.Equal("screen", Assert.Single(pc.getMatchedStreams(tv, Definition.BETO_FUNCTION_DEVICE_TYPE.screencast)).output_stream_id);
            // The mic-to-speaker pair does not count under mic, so a pair's sending side being of
            // the type is not enough to keep it.
            Assert.False(pc.hasMatchedStream(tv, Definition.BETO_FUNCTION_DEVICE_TYPE.mic));
        }

        [Fact]
        public void FunctionDevicesAreAddedMergedByUidAndRemoved()
        {
            var kept = FunDev("pc", "pc.cast", Definition.BETO_FUNCTION_DEVICE_TYPE.screencast, Stream("old", Out, 1, 2));
            var pc = PhyDev("pc", kept);

            // Same uid under another physical device id and with a name: this updates the existing
            // entry instead of adding one.
            var renamed = FunDev("other", "pc.cast", Definition.BETO_FUNCTION_DEVICE_TYPE.screencast, Stream("new", Out, 1, 2));
            renamed.basicInfo.name = "Cast";
            Assert.True(pc.AddOrUpdateFunctionDevice(renamed));
            Assert.True(pc.AddOrUpdateFunctionDevice(FunDev("pc", "pc.mic", Definition.BETO_FUNCTION_DEVICE_TYPE.mic)));

            Assert.Equal(2, pc.function_devices.Count);
            // The stored object is kept and changed in place: it takes the new name, keeps its own
            // physical device id, and its streams are replaced by the incoming ones.
            Assert.Same(kept, pc.getFunctionDevice("pc.cast"));
            Assert.Equal(("Cast", "pc"), (kept.basicInfo.name, kept.basicInfo.physical_device_id));
            Assert.Null(pc.getStream("old"));
            Assert.NotNull(pc.getStream("new"));
            // Removing returns the removed entry, and null once the uid is gone.
            Assert.Same(kept, pc.RemoveFunctionDevice("pc.cast"));
            Assert.Null(pc.RemoveFunctionDevice("pc.cast"));
        }

        [Fact]
        public void KeyNamesCategoryDirectionTypesPortOrFixedTransport()
        {
            var content = Parse("{'data_category':0,'data_direction':1,'data_properties':{'Type':'video','ContentType':'h264'},"
                + "'network_requirement':{'E2E Port':5000,'Bandwidth Priority':2,'Transmit Solution':1}}");
            var config = Parse("{'data_category':1,'data_direction':2,'data_properties':{'type':'mouse'},"
                + "'network_requirement':{'Transport Protocols':'tcp'}}");

            // The key is v2, category, direction, then Type and ContentType upper-cased, then E2E
            // Port, Bandwidth Priority and Transmit Solution.
            Assert.Equal("v2:0:1:VIDEO:H264:5000:2:1", content.key());
            // With category 1, a lower-case 'type' and no ContentType, port or bandwidth, the key
            // ends in F:-1:-1 after the type, and the tcp transport does not appear in it.
            Assert.Equal("v2:1:2:MOUSE:F:-1:-1", config.key());
            // For this stream description() gives the same text as key().
            Assert.Equal(config.key(), config.description());
        }

        [Fact]
        public void CloudStreamsMatchOnPortAndOnIpListsWhereBothGiveThem()
        {
            // Direction 0 streams: the placeholders fill in the E2E port and an optional Available
            // IP list. A different port or a different IP list breaks the match, and two streams
            // without IP lists match on port alone.
            const string stream = "{{'data_direction':0,'network_requirement':{{'E2E Port':{0}{1}}}}}";
            var local = Parse(string.Format(stream, 80, ",'Available IP':['10.0.0.1']"));

            Assert.True(local.isMatch(Parse(string.Format(stream, 80, ",'Available IP':['10.0.0.1']"))));
            Assert.False(local.isMatch(Parse(string.Format(stream, 80, ",'Available IP':['10.0.0.2']"))));
            Assert.False(local.isMatch(Parse(string.Format(stream, 81, ",'Available IP':['10.0.0.1']"))));
            Assert.True(Parse(string.Format(stream, 80, "")).isMatch(Parse(string.Format(stream, 80, ""))));
        }

        [Fact]
        public void OtherStreamsMatchOnEveryPropertyAndEitherTransmitSolution()
        {
            // Only direction and Transport Protocols vary between the parsed streams, and a change
            // in either one alone breaks the match.
            const string stream = "{{'data_direction':{0},'data_properties':{{'Type':'video','ContentType':'h264'}},"
                + "'network_requirement':{{'Transport Protocols':'{1}','E2E Protocol':'rtp','Available IP':['10.0.0.1'],'transmit_solution':1}}}}";
            var local = Parse(string.Format(stream, 2, "tcp"));

            Assert.True(local.isMatch(Parse(string.Format(stream, 2, "tcp"))));
            Assert.False(local.isMatch(Parse(string.Format(stream, 2, "udp"))));
            Assert.False(local.isMatch(Parse(string.Format(stream, 1, "tcp"))));
        }

        [Fact]
        public void CompareTakesEveryKeyButThePinAndUpdateCopiesThePinOfAnEqualStream()
        {
            const string stream = "{{'data_properties':{{'Type':'video','ContentType':'h264','Pin':'{0}'}},"
                + "'network_requirement':{{'Transport Protocols':'tcp','E2E Protocol':'rtp','E2E Port':{1},'Bandwidth Priority':2,'Transmit Solution':1,'Available IP':{2}}}}}";
            var local = Parse(string.Format(stream, "1111", "5000", "['10.0.0.1']"));
            local.network_requirement["E2E Port"] = 5000; // an int here, a long from JSON there: still equal

            // Only the IP list differs, and that is enough for compare to report them unequal.
            Assert.False(local.compare(Parse(string.Format(stream, "1111", "5000", "['10.0.0.9']"))));
            // A different port makes the incoming stream unequal, so update returns false and the
            // old Pin stays.
            Assert.False(local.update(Parse(string.Format(stream, "3333", "5001", "['10.0.0.1']"))));
            Assert.Equal("1111", local.data_properties["Pin"]);
            // Equal but for the Pin: the Pin is copied over and update still returns false, so a
            // Pin alone is not reported as a change.
            Assert.False(local.update(Parse(string.Format(stream, "2222", "5000", "['10.0.0.1']"))));
            Assert.Equal("2222", local.data_properties["Pin"]);
            // new IPs are a change, and the stream then compares equal to the one it was updated from
            var moved = Parse(string.Format(stream, "2222", "5000", "['10.0.0.2']"));
            Assert.True(local.update(moved));
            Assert.True(local.compare(moved));
        }
    }
}
