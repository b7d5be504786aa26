/*
 * Runs MqttDevice against an in-process MQTTnet broker on a free loopback port, capping each wait
 * at Wait so that a missed event fails the test instead of hanging it. Join connects a device and
 * returns only once SvrConnected fires, while broker events (a topic subscribed, a packet sent)
 * are turned into TaskCompletionSources for the tests to await. The checks cover a publish coming
 * back to its own subscriber gzipped and tagged with the sender's client id, a connect with no
 * broker raising SvrConnectingFailed and then succeeding once a broker starts on that port, and
 * Subscribe passing on only the topics that end with the given suffix.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using BeToService.Mqtt;
using MQTTnet.Packets;
using MQTTnet.Server;
using Xunit;

namespace Tests.BeToService
{
    public class MqttDeviceTests
    {
        static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Binding port 0 makes the OS choose a free port; its number is read and the listener
        /// released so that the broker or device can bind it next.
        /// </summary>
        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// No ValidatingConnectionAsync handler is attached, so this broker accepts any credentials
        /// the device sends.
        /// </summary>
        static async Task<MqttServer> StartBroker(int port)
        {
            var options = new MqttServerOptionsBuilder()
                .WithDefaultEndpoint()
                .WithDefaultEndpointBoundIPAddress(IPAddress.Loopback)
                .WithDefaultEndpointPort(port)
                .Build();
            var server = new MqttServerFactory().CreateMqttServer(options);
            await server.StartAsync();
            return server;
        }

        /// <summary>
        /// TrySetResult tolerates a second SvrConnected; WaitAsync throws TimeoutException after
        /// Wait when the device never connects, which fails the test.
        /// </summary>
        static async Task<MqttDevice> Join(int port, string clientId)
        {
            var connected = new TaskCompletionSource<bool>();
            var device = new MqttDevice();
            device.SvrConnected += (s, e) => connected.TrySetResult(true);
            device.Connect("127.0.0.1", port, clientId);
            await connected.Task.WaitAsync(Wait);
            return device;
        }

        /// <summary>
        /// Payloads arrive gzipped, so this inflates them and reads the result as UTF-8 text.
        /// </summary>
        static string Gunzip(byte[] data)
        {
            using (var gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var reader = new StreamReader(gzip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        // The brokers of these tests stay up until the run ends: Subscribe and Publish are async void,
        // and an ack still awaited when its broker stops would end the process.

        [Fact]
        public async Task JoinsTheBusAndReceivesWhatIsPublished()
        {
            int port = FreePort();
            var server = await StartBroker(port);
            var subscribed = new TaskCompletionSource<string>();
            // Completes once the broker has seen the subscription, so the publish below is not
            // sent before the device is subscribed.
            server.ClientSubscribedTopicAsync += e => { subscribed.TrySetResult(e.TopicFilter.Topic); return Task.CompletedTask; };
            var device = await Join(port, "BeToScreen_42");
            var received = new TaskCompletionSource<MqttMsgEventArgs>();
            device.MsgReceived += (s, e) => received.TrySetResult(e);

            device.Subscribe(new Dictionary<string, int> { { Topics.TOPIC_BETO_FUNDEV_INIT_TASK, 1 } });
            Assert.Equal(Topics.TOPIC_BETO_FUNDEV_INIT_TASK, await subscribed.Task.WaitAsync(Wait));
            // The device publishes to the topic it has just subscribed to, so the broker routes
            // the message back to the same device.
            device.Publish(Topics.TOPIC_BETO_FUNDEV_INIT_TASK, "{\"cmd\":\"init_task\"}");

            var msg = await received.Task.WaitAsync(Wait);
            Assert.Equal("init_task", msg.Topic);
            Assert.Equal("{\"cmd\":\"init_task\"}", Gunzip(msg.Payload));
            // Sender and receiver are the same device here, so the ClientId is the id it joined
            // with either way.
            Assert.Equal("BeToScreen_42", msg.ClientId);
        }

        [Fact]
        public async Task MissingBrokerRaisesConnectingFailedAndRetriesUntilItIsThere()
        {
            int port = FreePort();
            var device = new MqttDevice();
            var failed = new TaskCompletionSource<bool>();
            var connected = new TaskCompletionSource<bool>();
            device.SvrConnectingFailed += (s, e) => failed.TrySetResult(true);
            device.SvrConnected += (s, e) => connected.TrySetResult(true);

            device.Connect("127.0.0.1", port, "BeToScreen_1");
            // With no broker on the port the connect fails and SvrConnectingFailed fires;
            // SvrConnected must not have fired by then.
            await failed.Task.WaitAsync(Wait);
            Assert.False(connected.Task.IsCompleted);

            // The broker starts on that port only after the failure, so reaching SvrConnected
            // shows that MqttDevice goes on retrying by itself.
            using (var server = await StartBroker(port))
            {
                await connected.Task.WaitAsync(Wait);
                Assert.True(device.IsConnected);
            }
        }

        [Fact]
        public async Task SubscribeTakesOnlyTheTopicsEndingWithTheSuffix()
        {
            int port = FreePort();
            var server = await StartBroker(port);
            var topics = new List<string>();
            var subAck = new TaskCompletionSource<bool>();
            server.ClientSubscribedTopicAsync += e => { topics.Add(e.TopicFilter.Topic); return Task.CompletedTask; };
            // The test waits for the SubAck, relying on the broker reporting each subscribed topic
            // before it sends the ack.
            server.InterceptingOutboundPacketAsync += e => { if (e.Packet is MqttSubAckPacket) subAck.TrySetResult(true); return Task.CompletedTask; };
            var device = await Join(port, "BeToScreen_2");

            // Two topics are offered with the suffix BeToScreen_2; only "/beto/1.0/a/BeToScreen_2"
            // ends with it, so "/beto/1.0/b" must never reach the broker.
            device.Subscribe(new Dictionary<string, int> { { "/beto/1.0/a/BeToScreen_2", 1 }, { "/beto/1.0/b", 1 } }, "BeToScreen_2");
            await subAck.Task.WaitAsync(Wait);

            Assert.Equal(new[] { "/beto/1.0/a/BeToScreen_2" }, topics);
        }
    }
}
