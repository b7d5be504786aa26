using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace ZenleZo.Tools.Utils
{
    public class DigiCert
    {
        /// <summary>
        /// True only for a signed file whose signing certificate chains to a trusted root and
        /// names issuer in its issuer and subject in its subject; an unsigned file gives false.
        /// </summary>
        public static bool IsValidDigiCert(string file, string issuer = "DigiCert", string subject = "ExampleVendor")
        {
            try
            {
                var cert = new X509Certificate2(X509Certificate.CreateFromSignedFile(file));
                // Both names are substring matches, so a longer name that contains them also
                // passes.
                return cert.Issuer.Contains(issuer) && cert.Subject.Contains(subject) && cert.Verify();
            }
            catch (CryptographicException)
            {
                // An unsigned file makes CreateFromSignedFile throw; only this exception type is
                // turned into false.
                return false;
            }
        }
    }
}
