/*
 * Describes one configuration item of a stream: its name, description, type, access mode (0 read
 * only, 1 read/write), current and previous value, and min/max/step range. The value and range
 * fields are untyped, so they hold whatever the JSON deserializer produced. The three time fields
 * are left out of Json.NET serialization.
 */
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BeToService.Def;
using System.Security.Cryptography;
using GZipNetClient;

namespace BeToService.Model
{
    public class BeToConfiguration
    {
        public string name { get; set; }
        public string description { get; set; }

        // string bool int long enum
        public string data_type { get; set; }

        // 0: read only
        // 1: read/write
        public int access { get; set; }

        [JsonIgnore]
        public long modify_time { get; set; }
        [JsonIgnore]
        public long last_modify_time { get; set; }
        [JsonIgnore]
        public long data_modify_time_gap { get; set; }

        public object value { get; set; }
        public object old_value { get; set; }

        public object min { get; set; }
        public object max { get; set; }
        public object step { get; set; }
    }
}
