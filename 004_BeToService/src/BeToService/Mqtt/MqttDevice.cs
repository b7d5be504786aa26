/*
 * MqttDevice wraps one MQTTnet client. Connect builds the client and options and attaches the
 * handlers. Incoming topics are cut to their last segment before MsgReceived is raised. A failed
 * connection attempt raises SvrConnectingFailed and retries after two seconds. Subscribe,
 * Unsubscribe, Publish and the status properties use the client that Connect created, so Connect
 * must come first. Most public methods are async void or do not await, which means they return
 * before the network operation finishes.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Threading.Tasks;
using BeToService.Model;
using MQTTnet;
using MQTTnet.Packets;

namespace BeToService.Mqtt
{
    /// <summary>
    /// Topic holds only the last path segment of the received topic, not the full topic.
    /// </summary>
    public class MqttMsgEventArgs : EventArgs
    {
        public byte[] Payload { get; set; }
        public String Topic { get; set; }

        public string ClientId { get; set; }
    }

    public class MqttDevice
    {
        public event EventHandler<object> SvrConnected;
        public event EventHandler<object> SvrConnectingFailed;
        public event EventHandler<object> SvrDisconnected;
        public event EventHandler<MqttMsgEventArgs> MsgReceived;

        private IMqttClient _mqttClient;
        private MqttClientOptions _mqttClientOptions;

        public BeToFunctionDevice FuncDev { get; set; }

        /// <summary>
        /// Valid only after Connect has created the client.
        /// </summary>
        public bool IsConnected => _mqttClient.IsConnected;
        /// <summary>
        /// The part of the client id before the first underscore; for example, "abc_42" gives
        /// "abc". An id without an underscore is returned whole.
        /// </summary>
        public string Name => _mqttClientOptions.ClientId.Split("_")[0];
        public string ClientId => _mqttClientOptions.ClientId;


        /// <summary>
        /// Each call creates a new client and new options and attaches the handlers to that new
        /// client.
        /// </summary>
        public async void Connect(string svr, int port, string clientId, string usr = "screen", string pwd = "<mqtt-password>")
        {
            var mqttFactory = new MQTTnet.MqttClientFactory();
            _mqttClient = mqttFactory.CreateMqttClient();
            // A clean session means the broker keeps no subscriptions from an earlier session, so
            // Subscribe has to be called again after connecting. The keep-alive is 10 seconds.
            _mqttClientOptions = new MQTTnet.MqttClientOptionsBuilder()
                                        .WithClientId($"{clientId}")
                                        .WithTcpServer(svr, port)
                                        .WithCredentials(usr, pwd)
                                        .WithWillQualityOfServiceLevel(MQTTnet.Protocol.MqttQualityOfServiceLevel.AtLeastOnce)
                                        .WithCleanSession()
                                        .WithKeepAlivePeriod(TimeSpan.FromSeconds(10))
                                        .Build();

            _mqttClient.ApplicationMessageReceivedAsync += e =>
            {
                string topic = e.ApplicationMessage.Topic;
                // Keeps only the last segment: "dev/123/status" becomes "status", and a topic
                // ending in "/" becomes "".
                if (topic.Contains("/"))
                {
                    var splitTopic = topic.Split("/");
                    if (splitTopic.Length != 0)
                        topic = splitTopic[splitTopic.Length - 1];
                    else
                        topic = "";
                }
                var args = new MqttMsgEventArgs
                {
                    Topic = topic,
                    Payload = e.ApplicationMessage.Payload.ToArray(),
                    ClientId = e.ClientId,
                };
                this.MsgReceived?.Invoke(this, args);
                // MsgReceived subscribers run inline before the handler reports completion.
                return Task.CompletedTask;
            };

            _mqttClient.DisconnectedAsync += async e =>
            {
                // ClientWasConnected is true when an established connection drops. This handler
                // therefore only retries failed connection attempts; dropped connections are
                // reported only through the handler below.
                if (e.ClientWasConnected)
                {
                    return;
                }
                this.SvrConnectingFailed?.Invoke(this, e);
                await Task.Delay(TimeSpan.FromSeconds(2));
                // ReconnectAsync reuses the options from the last Connect, after a two-second
                // pause.
                await _mqttClient.ReconnectAsync();
            };

            _mqttClient.ConnectedAsync += async e =>
            {
                this.SvrConnected?.Invoke(this, e);
            };

            // This second handler has no ClientWasConnected check. It raises SvrDisconnected on
            // every disconnect event, so a failed attempt raises both SvrConnectingFailed and
            // SvrDisconnected.
            this._mqttClient.DisconnectedAsync += async e =>
            {
                this.SvrDisconnected?.Invoke(this, e);
            };

            try
            {
                await _mqttClient.ConnectAsync(_mqttClientOptions);
            }
            catch (MQTTnet.Exceptions.MqttCommunicationException)
            {
                // Reported through DisconnectedAsync above, which tries again.
            }
        }

        /// <summary>
        /// A requested disconnect reaches the handlers with ClientWasConnected true, so it raises
        /// SvrDisconnected without starting a reconnect.
        /// </summary>
        public async void Disconnect()
        {
            await this._mqttClient.DisconnectAsync();
        }

        /// <summary>
        /// The task is not awaited, so the method returns before the broker acknowledges.
        /// </summary>
        public void Unsubscribe(List<string> topics)
        {
            this._mqttClient.UnsubscribeAsync(new MqttClientUnsubscribeOptions { TopicFilters = topics });
        }

        /// <summary>
        /// Returns without subscribing when Connect has not been called. Topics that do not end with
        /// suffix are skipped; with the default "", every topic ends with it, so all are
        /// subscribed.
        /// </summary>
        public async void Subscribe(Dictionary<string, int> dicTopic, string suffix = "")
        {
            if (_mqttClientOptions == null)
            {
                return;
            }

            List<MqttTopicFilter> topicFilter = new List<MqttTopicFilter>();

            foreach (var v in dicTopic)
            {
                if (!v.Key.EndsWith(suffix))
                {
                    continue;
                }

                topicFilter.Add(new MqttTopicFilter()
                {
                    Topic = v.Key,
                    QualityOfServiceLevel = (MQTTnet.Protocol.MqttQualityOfServiceLevel)v.Value
                });
            }

            await _mqttClient.SubscribeAsync(new MqttClientSubscribeOptions { TopicFilters = topicFilter });
        }

        /// <summary>
        /// When topic does not end with suffix, "/" and suffix are appended, so "dev/1" with "cmd"
        /// becomes "dev/1/cmd". With the default "", every topic already ends with the suffix and
        /// stays unchanged.
        /// </summary>
        public async void Publish(string topic, string payload, string suffix = "", bool retain = false, int qos = 1, bool zipPayload = true)
        {
            if (!topic.EndsWith(suffix))
            {
                topic = $"{topic}/{suffix}";
            }

            MqttApplicationMessage message;
            // Text after '?' is discarded, and only the part before it becomes the topic. When a
            // '?' is present, the builder path adds user properties and passes the string payload
            // straight to WithPayload, without going through GZipHelper.
            var queryString = topic.Split('?');
            if (queryString.Length > 1)
            {
                message = new MqttApplicationMessageBuilder()
                    .WithTopic(queryString[0])
                    .WithUserProperty("By", "MqttNetClient")
                    .WithUserProperty("Count", "1")
                    .WithContentType("Content-Type:application/json; charset=UTF-8")
                    .WithRetainFlag(retain)
                    .WithQualityOfServiceLevel((MQTTnet.Protocol.MqttQualityOfServiceLevel)qos)
                    .WithPayload(payload)
                    .Build();
            }
            else
            {
                message = new MqttApplicationMessage
                {
                    Topic = queryString[0],
                    QualityOfServiceLevel = (MQTTnet.Protocol.MqttQualityOfServiceLevel)qos,
                    Retain = retain, //后续消息发送时，会清除残留消息
                    ContentType = "Content-Type:application/json; charset=UTF-8", //设置这个会导致off-line消息没有payload;所以需要编码成28 bytes之内
                    Payload = new ReadOnlySequence<byte>(zipPayload ? GZipNetClient.GZipHelper.Compress(payload) : GZipNetClient.GZipHelper.Gzip(payload))
                };
            }
            await _mqttClient.PublishAsync(message);
        }

        /// <summary>
        /// Follows the same topic rules, but both branches here pass the payload through
        /// GZipHelper. PublishAsync is not awaited, so the method returns before the message is
        /// sent, and its outcome never reaches the caller.
        /// </summary>
        public void Publish(string topic, byte[] payload, string suffix = "", bool retain = false, int qos = 1, bool zipPayload = true)
        {
            if (!topic.EndsWith(suffix))
            {
                topic = $"{topic}/{suffix}";
            }

            MqttApplicationMessage message;

            var queryString = topic.Split('?');
            if (queryString.Length > 1)
            {
                message = new MqttApplicationMessageBuilder()
                    .WithTopic(queryString[0])
                    .WithUserProperty("By", "MqttNetClient")
                    .WithUserProperty("Count", "1")
                    .WithContentType("Content-Type:application/json; charset=UTF-8")
                    .WithRetainFlag(retain)
                    .WithQualityOfServiceLevel((MQTTnet.Protocol.MqttQualityOfServiceLevel)qos)
                    .WithPayload(zipPayload ? GZipNetClient.GZipHelper.Compress(payload) : GZipNetClient.GZipHelper.Gzip(payload))
                    .Build();
            }
            else
            {
                message = new MqttApplicationMessage
                {
                    Topic = queryString[0],
                    QualityOfServiceLevel = (MQTTnet.Protocol.MqttQualityOfServiceLevel)qos,
                    Retain = retain, //后续消息发送时，会清除残留消息
                    ContentType = "Content-Type:application/json; charset=UTF-8", //设置这个会导致off-line消息没有payload;所以需要编码成28 bytes之内
                    Payload = new ReadOnlySequence<byte>(zipPayload ? GZipNetClient.GZipHelper.Compress(payload) : GZipNetClient.GZipHelper.Gzip(payload))
                };
            }
            _mqttClient.PublishAsync(message);
        }
    }
}
