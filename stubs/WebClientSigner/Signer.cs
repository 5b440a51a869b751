// Stand-in for the WebClientSigner COM signing component, which these machines lack: it signs (RSA, SHA-256)
// with the current user's certificates and answers as the component does, {"sign", "error"} in parentheses.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web.Script.Serialization;

namespace WebClientSigner
{
    [ProgId("WebClientSigner.Signer")]
    public class Signer
    {
        static X509Certificate2Collection Certificates()
        {
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            return store.Certificates;
        }

        public string GetCertNumber()
        {
            var cert = Certificates().Cast<X509Certificate2>().FirstOrDefault(c => c.HasPrivateKey);
            return cert == null ? "" : cert.SerialNumber;
        }

        public string SignText(string text, string certNo)
        {
            return Sign(Encoding.UTF8.GetBytes(text), certNo);
        }

        public string SignFile(string fileName, string certNo, int flags)
        {
            return Sign(File.ReadAllBytes(fileName), certNo);
        }

        static string Sign(byte[] data, string certNo)
        {
            var found = Certificates().Find(X509FindType.FindBySerialNumber, certNo, false);
            string sign = "", error = "";
            if (found.Count == 0)
                error = "No certificate with serial number " + certNo;
            else
                sign = Convert.ToBase64String(found[0].GetRSAPrivateKey().SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            return "(" + new JavaScriptSerializer().Serialize(new { sign, error }) + ")";
        }
    }
}
