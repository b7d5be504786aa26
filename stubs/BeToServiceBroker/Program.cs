// Stand-in for the BeTo service process, which hosts the MQTT bus that BeToScreen joins and is not
// part of this repository: a plain MQTT broker on 127.0.0.1, on MQTTnet.Server, on the port that
// BeToScreen's config.json names.
using BeToService.Def;
using MQTTnet.Protocol;
using MQTTnet.Server;
using System;
using System.Net;
using System.Threading.Tasks;

namespace BeToServiceBroker
{
    public static class Program
    {
        public static async Task<MqttServer> Start(int port)
        {
            var factory = new MqttServerFactory();
            var options = factory.CreateServerOptionsBuilder()
                .WithDefaultEndpoint()
                .WithDefaultEndpointBoundIPAddress(IPAddress.Loopback)
                .WithDefaultEndpointBoundIPV6Address(IPAddress.None)
                .WithDefaultEndpointPort(port)
                .Build();
            var server = factory.CreateMqttServer(options);
            // The credentials MqttDevice.Connect sends by default.
            server.ValidatingConnectionAsync += e =>
            {
                if (e.UserName != "screen" || e.Password != "<mqtt-password>")
                    e.ReasonCode = MqttConnectReasonCode.BadUserNameOrPassword;
                return Task.CompletedTask;
            };
            await server.StartAsync();
            return server;
        }

        public static async Task Main()
        {
            int port = Setting.getInstance().GetInt(Constant.BETO_SERVICE_MQTT_PORT);
            await Start(port);
            Console.WriteLine($"BeTo service broker on 127.0.0.1:{port}");
            await Task.Delay(-1);
        }
    }
}
