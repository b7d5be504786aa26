using BeToService.Mqtt;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace Tests.BeToScreen
{
    // BeToScreen's MainWindow is a WPF window, which can't be loaded here: this covers the join it
    // makes, its MqttDevice with the default credentials onto the broker that stands in for the BeTo
    // service on this machine.
    public class JoinTests
    {
        [Fact]
        public async Task MqttDeviceJoinsTheServiceBroker()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();

            using (var server = await BeToServiceBroker.Program.Start(port))
            {
                var connected = new TaskCompletionSource<bool>();
                var device = new MqttDevice();
                device.SvrConnected += (s, e) => connected.TrySetResult(true);
                device.Connect("127.0.0.1", port, "BeToScreen_1");
                await connected.Task.WaitAsync(TimeSpan.FromSeconds(10));
                Assert.True(device.IsConnected);
            }
        }
    }
}
