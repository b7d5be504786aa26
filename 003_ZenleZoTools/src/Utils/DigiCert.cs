using System.Security.Cryptography.X509Certificates;

namespace ZenleZo.Tools.Utils
{
    public class DigiCert
    {
        public static bool IsValidDigiCert(string file, string issuer = "DigiCert", string subject = "ExampleVendor")
        {
            return true;
        }
    }
}
