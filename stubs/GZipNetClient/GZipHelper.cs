// Stand-in for the GZipNetClient library, which no package registry serves: only the GZipHelper
// members that BeToService's MqttDevice calls, each a real gzip (strings as their UTF-8 bytes).
using System.IO;
using System.IO.Compression;
using System.Text;

namespace GZipNetClient
{
    public static class GZipHelper
    {
        public static byte[] Compress(string text)
        {
            return Compress(Encoding.UTF8.GetBytes(text));
        }

        public static byte[] Compress(byte[] data)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(data, 0, data.Length);
                }
                return output.ToArray();
            }
        }

        public static byte[] Gzip(string text)
        {
            return Compress(text);
        }

        public static byte[] Gzip(byte[] data)
        {
            return Compress(data);
        }
    }
}
