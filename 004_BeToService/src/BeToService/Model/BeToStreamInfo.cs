/*
 * BeToDataStream describes one stream of a sub-function device. Most of its detail sits in two
 * string-keyed property bags, data_properties and network_requirement, whose values may be JArray,
 * JObject, numbers or strings after JSON parsing. The get*Prop helpers read those bags with
 * -1/null for absent keys. key() and description() flatten them into a colon-separated identity
 * string. isMatch, compare and update all rely on the private isEquals to compare two streams key
 * by key. BeToEvent carries the events a stream reports.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BeToService.Def;

namespace BeToService.Model
{
    public class BeToDataStream
    {
        //子功能设备的uid
        public string uid { get; set; }

        // 流的id、方向(BETO_DATA_DIRECTION)、订阅方式(BETO_DATA_SUBSCRIPTION_TYPE)、类别及可配对的类别
        public string id { get; set; }
        public int direction { get; set; }
        public int subscription_type { get; set; }
        public int stream_category { get; set; }
        public int[] compatible_streams { get; set; }

        //数据类别
        // 0: content
        // 1: config
        // 2: event
        public int data_category = 0;

        // 数据流方向
        // 0: device_to_cloud
        // 1: cloud_to_device
        // 2: device_to_device
        public int data_direction { get; set; }

        // 是否已启动？流是否有效？主/子agent是否在运行？
        public int is_enable { get; set; }

        // 流能被共享的次数上限 -1 为不限制
        public int share_count_limit { get; set; }

        // 当前已共享的次数
        public int current_share_count { get; set; }

        // 流的属性
        public Dictionary<string, object> data_properties { get; set; }

        // 流的网络需求
        public Dictionary<string, object> network_requirement { get; set; }

        // 流的配置项
        public List<BeToConfiguration> configurations { get; set; }
        public List<BeToEvent> events { get; set; }

        /// <summary>
        /// An absent key gives -1. A present key goes through Convert.ToInt32, so a null value
        /// gives 0 and the string "5" gives 5. data_properties must not be null.
        /// </summary>
        public int getDataPropInt(string key)
        {
            if (!data_properties.TryGetValue(key, out _))
            {
                return -1;
            }

            return Convert.ToInt32(data_properties[key]);
        }

        /// <summary>
        /// An absent key gives null, while a present key holding null gives an empty string,
        /// because that is what Convert.ToString returns for null.
        /// </summary>
        public string getDataPropString(string key)
        {
            if (!data_properties.TryGetValue(key, out _))
            {
                return null;
            }

            return Convert.ToString(data_properties[key]);
        }

        /// <summary>
        /// Same rule as getDataPropInt, applied to network_requirement.
        /// </summary>
        public int getNetworkPropInt(string key)
        {
            if (!network_requirement.TryGetValue(key, out _))
            {
                return -1;
            }

            return Convert.ToInt32(network_requirement[key]);
        }

        /// <summary>
        /// Same rule as getDataPropString, applied to network_requirement.
        /// </summary>
        public string getNetworkPropString(string key)
        {
            if (!network_requirement.TryGetValue(key, out _))
            {
                return null;
            }

            return Convert.ToString(network_requirement[key]);
        }

        /// <summary>
        /// Direction must be equal. Device-to-cloud streams compare E2E port and IP lists; the others
        /// compare type, content type, protocols, IPs and either form of transmit solution.
        /// </summary>
        public bool isMatch(BeToDataStream remoteStream)
        {
            if (this.data_direction != remoteStream.data_direction)
            {
                return false;
            }

            if (this.data_direction == 0)
            {
                // If both streams lack the E2E port, each side reads -1 and the check passes.
                if (remoteStream.getNetworkPropInt(Definition.KEY_E2E_PORT) != this.getNetworkPropInt(Definition.KEY_E2E_PORT))
                {
                    return false;
                }

                // The available-IP lists are compared only when both streams carry the key; if
                // either lacks it, IPs do not block the match. The first out variable holds this
                // stream's list and the second the remote one's, which makes no difference to
                // DeepEquals.
                if (this.network_requirement.TryGetValue(Definition.KEY_AVAILABLE_IP, out var remoteAvailableIp) &&
                    remoteStream.network_requirement.TryGetValue(Definition.KEY_AVAILABLE_IP, out var localAvailableIp) &&
                    !JToken.DeepEquals((JArray)remoteAvailableIp, (JArray)localAvailableIp))
                {
                    return false;
                }

                return true;
            }
            else
            {
                // From here on, isEquals returns false when either side lacks a key. Each of these
                // keys must therefore be present on both streams.
                if (!this.isEquals(this.data_properties, remoteStream.data_properties, Definition.KEY_DATA_TYPE))
                {
                    return false;
                }

                if (!this.isEquals(this.data_properties, remoteStream.data_properties, Definition.KEY_DATA_CONTENT_TYPE))
                {
                    return false;
                }

                if (!this.isEquals(this.network_requirement, remoteStream.network_requirement, Definition.KEY_TRANSMIT_PROTOCOL))
                {
                    return false;
                }

                if (!this.isEquals(this.network_requirement, remoteStream.network_requirement, Definition.KEY_E2E_PROTOCOL))
                {
                    return false;
                }

                if (!this.isEquals(this.network_requirement, remoteStream.network_requirement, Definition.KEY_AVAILABLE_IP))
                {
                    return false;
                }

                // 带宽匹配和PORT匹配不能打开，数据中无端口
                if (!this.isEquals(this.network_requirement, remoteStream.network_requirement, Definition.KEY_TRANSMIT_SOLUTION) &&
                     !this.isEquals(this.network_requirement, remoteStream.network_requirement, Definition.KEY_TRANSMIT_SOLUTION_OLD))
                {
                    return false;
                }
            }

            return true;
        }

        #region pass client key
        //return v2:a:b:c:d:e:f
        public string key()
        {
            if (data_category == 0 || data_category == 2)// 数据流或事件流
            {
                String v = $"v2:{data_category.GetHashCode()}:{data_direction}:{getDataPropString("Type").ToUpper()}:{getDataPropString("ContentType").ToUpper()}:";
                if (network_requirement.ContainsKey("Transport Protocols"))
                {
                    v += $"F:";
                }
                else
                {
                    v += $"{getNetworkPropInt(Definition.KEY_E2E_PORT)}:";
                }
                v += $"{getNetworkPropInt(Definition.KEY_BANDWIDTH_PRIORITY)}:";
                v += $"{getNetworkPropInt(Definition.KEY_TRANSMIT_SOLUTION)}";
                return v;
            }
            // Configuration streams accept "Type" or "type" and "ContentType" or "content_type",
            // and use ?. so a missing key yields null instead of throwing. An empty content type
            // drops that segment entirely. Example: direction 0, type "audio", no content type,
            // "Transport Protocols" present and no bandwidth or solution keys give
            // "v2:1:0:AUDIO:F:-1:-1".
            if (data_category == 1) // 配置流
            {
                String v = $"v2:{data_category.GetHashCode()}:{data_direction}:{(data_properties.ContainsKey("Type") ? getDataPropString("Type")?.ToUpper() : getDataPropString("type")?.ToUpper())}:";
                string contentType = data_properties.ContainsKey("ContentType") ? getDataPropString("ContentType")?.ToUpper() : getDataPropString("content_type")?.ToUpper();
                if (!string.IsNullOrEmpty(contentType))
                {
                    v += $"{contentType}:";
                }
                if (network_requirement.ContainsKey("Transport Protocols"))
                {
                    v += $"F:";
                }
                else
                {
                    v += $"{getNetworkPropInt(Definition.KEY_E2E_PORT)}:";
                }
                v += $"{getNetworkPropInt(Definition.KEY_BANDWIDTH_PRIORITY)}:";
                v += $"{getNetworkPropInt(Definition.KEY_TRANSMIT_SOLUTION)}";
                return v;
            }
            // Any category other than 0, 1 or 2 has no key.
            return "";
        }
        /// <summary>
        /// Builds exactly the same string as key() for every category, by the same steps.
        /// </summary>
        public string description()
        {
            if (data_category == 0 || data_category == 2)// 数据流或事件流
            {
                String v = $"v2:{data_category.GetHashCode()}:{data_direction}:{getDataPropString("Type").ToUpper()}:{getDataPropString("ContentType").ToUpper()}:";
                if (network_requirement.ContainsKey("Transport Protocols"))
                {
                    v += $"F:";
                }
                else
                {
                    v += $"{getNetworkPropInt(Definition.KEY_E2E_PORT)}:";
                }
                v += $"{getNetworkPropInt(Definition.KEY_BANDWIDTH_PRIORITY)}:";
                v += $"{getNetworkPropInt(Definition.KEY_TRANSMIT_SOLUTION)}";
                return v;
            }
            if (data_category == 1) // 配置流
            {
                String v = $"v2:{data_category.GetHashCode()}:{data_direction}:{(data_properties.ContainsKey("Type") ? getDataPropString("Type")?.ToUpper() : getDataPropString("type")?.ToUpper())}:";
                string contentType = data_properties.ContainsKey("ContentType") ? getDataPropString("ContentType")?.ToUpper() : getDataPropString("content_type")?.ToUpper();
                if (!string.IsNullOrEmpty(contentType))
                {
                    v += $"{contentType}:";
                }
                if (network_requirement.ContainsKey("Transport Protocols"))
                {
                    v += $"F:";
                }
                else
                {
                    v += $"{getNetworkPropInt(Definition.KEY_E2E_PORT)}:";
                }
                v += $"{getNetworkPropInt(Definition.KEY_BANDWIDTH_PRIORITY)}:";
                v += $"{getNetworkPropInt(Definition.KEY_TRANSMIT_SOLUTION)}";
                return v;
            }
            return "";
        }

        /// <summary>
        /// Stricter than isMatch on the property bags: it also requires equal E2E port and
        /// bandwidth priority, and it reads the literal "Type"/"ContentType" keys. It does not look
        /// at data_direction or data_category. Any exception, such as an InvalidCastException from
        /// isEquals, yields false. With withAvailableIp false the IP lists are ignored, which is
        /// how update decides the streams are the same.
        /// </summary>
        public bool compare(BeToDataStream stream, bool withAvailableIp = true)
        {
            try
            {
                var v1 = isEquals(this.data_properties, stream.data_properties, "Type") && isEquals(this.data_properties, stream.data_properties, "ContentType") &&
                     isEquals(this.network_requirement, stream.network_requirement, Definition.KEY_TRANSMIT_PROTOCOL) &&
                     isEquals(this.network_requirement, stream.network_requirement, Definition.KEY_E2E_PROTOCOL) &&
                     isEquals(this.network_requirement, stream.network_requirement, Definition.KEY_E2E_PORT) &&
                     isEquals(this.network_requirement, stream.network_requirement, Definition.KEY_BANDWIDTH_PRIORITY) &&
                     (isEquals(this.network_requirement, stream.network_requirement, Definition.KEY_TRANSMIT_SOLUTION) ||
                     isEquals(this.network_requirement, stream.network_requirement, Definition.KEY_TRANSMIT_SOLUTION_OLD));

                return v1 && (!withAvailableIp || isEquals(this.network_requirement, stream.network_requirement, Definition.KEY_AVAILABLE_IP));
            }
            catch (System.Exception exp)
            {
                return false;
            }
        }

        public bool update(BeToDataStream stream)
        {
            if (!this.compare(stream, false))
            {
                return false;
            }
            // Returns true only when the available IPs changed. The IP list and the pin are copied
            // in either case; the list is kept as a JArray, the form it has when read.
            var v1 = !isEquals(this.network_requirement, stream.network_requirement, Definition.KEY_AVAILABLE_IP);

            // DeepClone keeps later changes to the other stream's JArray from showing up in this
            // one.
            this.network_requirement[Definition.KEY_AVAILABLE_IP] = ((JArray)stream.network_requirement[Definition.KEY_AVAILABLE_IP]).DeepClone();
            this.data_properties[Definition.KEY_DATA_PIN] = (string)stream.data_properties[Definition.KEY_DATA_PIN];

            return v1;
        }
        #endregion
        #region private
        /// <summary>
        /// If either side lacks the key, the result is false. Types are checked in order: two
        /// JArrays, then a JObject on the left (the right side is cast and must also be a JObject),
        /// then numbers widened to long/int/double, then strings compared ordinally. Numeric
        /// widening means a long 5 equals an int 5, and even the string "5". Two nulls reach the
        /// final check and are equal. Any other pairing, for example two bools, returns false.
        /// </summary>
        private bool isEquals(Dictionary<string, object> d1, Dictionary<string, object> d2, string key)
        {
            if (!d1.TryGetValue(key, out var a) || !d2.TryGetValue(key, out var b))
            {
                return false;
            }

            if ((a is JArray) && (b is JArray))
            {
                return JToken.DeepEquals((JArray)d1[key], (JArray)d2[key]);
            }
            if (a is JObject)// 内含全等，但是顺序忽略
            {
                var r = JToken.DeepEquals((JObject)d1[key], (JObject)d2[key]);
                return r;
            }
            if ((a is long) || (b is long))
            {
                return Convert.ToInt64(a) == Convert.ToInt64(b);
            }
            if ((a is int) || (b is int))
            {
                return Convert.ToInt32(a) == Convert.ToInt32(b);
            }
            if ((a is double) || (b is double))
            {
                return Convert.ToDouble(a) == Convert.ToDouble(b);
            }
            if ((a is string) || (b is string))
            {
                return (string)a == (string)b;
            }
            if ((a == null) || (b == null))
            {
                return (a == b);
            }

            return false;
        }
        #endregion
    }

    /// <summary>
    /// An event raised by a stream. values holds its descriptive counts, and trigger_time stores
    /// the trigger moment as a long.
    /// </summary>
    public class BeToEvent
    {
        public string name { get; set; }
        public string description { get; set; }

        // 子流的描述项，如发现的设备的个数
        public Dictionary<string, object> values { get; set; }

        public long trigger_time { get; set; }
    }
}
