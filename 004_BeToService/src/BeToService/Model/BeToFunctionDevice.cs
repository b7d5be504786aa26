/*
 * Models one function device (its identity, the data streams it offers and free-form properties)
 * and pairs its streams with another function device's. getMatchedStreams is the pairing rule that
 * BeToPhysicalDevice calls for each pair of function devices across two machines. update merges a
 * fresh announcement into this object so that outside references to it stay valid.
 */
using System;
using System.Collections.Generic;

using BeToService.Def;

namespace BeToService.Model
{
    public class BeToFunctionDevice
    {

        public BeToFunctionDeviceInfo basicInfo { get; set; }
        public List<BeToDataStream> supported_streams { get; set; }
        public Dictionary<String, Object> customized_properties { get; set; }
        /// <summary>
        /// The stream pairs this device takes part in, as the bus last announced them.
        /// </summary>
        public List<BeToMatchedStreamInfo> matchedStreams { get; set; }

        /// <summary>
        /// Pairs each outbound stream here with the first inbound stream of funDev that is not
        /// auto-subscribed and where each side's compatible_streams lists the other's category.
        /// Because of the break, an outbound stream gets at most one partner, but one inbound
        /// stream can be paired with several outbound ones. An empty result means no pair.
        /// Array.IndexOf throws if either compatible_streams is null.
        /// </summary>
        public Dictionary<BeToDataStream, BeToDataStream> getMatchedStreams(BeToFunctionDevice funcDev)
        {
            Dictionary<BeToDataStream, BeToDataStream> matchedStreams = new Dictionary<BeToDataStream, BeToDataStream>();
            foreach (var thisStream in supported_streams)
            {
                if ((Definition.BETO_DATA_DIRECTION)thisStream.direction == Definition.BETO_DATA_DIRECTION.outbound)
                {
                    foreach (var inStream in funcDev.supported_streams)
                    {
                        if ((Definition.BETO_DATA_DIRECTION)inStream.direction == Definition.BETO_DATA_DIRECTION.inbound)
                        {
                            // Inbound streams subscribed automatically are never offered as a
                            // match.
                            if ((Definition.BETO_DATA_SUBSCRIPTION_TYPE)inStream.subscription_type == Definition.BETO_DATA_SUBSCRIPTION_TYPE.auto)
                            {
                                continue;
                            }

                            if (Array.IndexOf(thisStream.compatible_streams, inStream.stream_category) >= 0 && Array.IndexOf(inStream.compatible_streams, thisStream.stream_category) >= 0)
                            {
                                matchedStreams.Add(thisStream, inStream);
                                break;
                            }
                        }
                    }
                }
            }

            return matchedStreams;
        }

        public BeToDataStream getStream(String streamId)
        {
            foreach (var stream in supported_streams)
            {
                if (stream.id.Equals(streamId))
                {
                    return stream;
                }
            }
            return null;
        }

        /// <summary>
        /// basicInfo is changed in place when present, so holders of the old reference see the new
        /// values. Streams and properties are replaced by funDev's own lists rather than merged.
        /// matchedStreams is left untouched. The result is always true.
        /// </summary>
        public Boolean update(BeToFunctionDevice funDev)
        {
            if (basicInfo != null)
            {
                basicInfo.update(funDev.basicInfo);
            }
            else
            {
                basicInfo = funDev.basicInfo;
            }
            supported_streams = funDev.supported_streams;
            customized_properties = funDev.customized_properties;
            return true;
        }

        public String description()
        {
            // basicInfo must be set, or this line throws.
            String desc = "uid: " + basicInfo.uid + ",\n";
            desc += "type: " + basicInfo.type + ",\n";
            desc += "name: " + basicInfo.name + ",\n";
            return desc;
        }
    }
}
