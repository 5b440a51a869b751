/*
 * Runs end-to-end HTTP checks against the services that Program.Start hosts under Base. Album
 * routes are checked for XML, JSON and an echo. Signer answers are read as flat JSON string maps
 * with sign and error keys. Each signature is verified with the public key of the same
 * current-user certificate, and SignFile is driven through a local HttpListener that serves the
 * file body.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Web;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using RestWCFServiceLibrary;
using Xunit;

public class ServiceTests
{
    const string Base = "http://localhost:8091/";
    static readonly WebServiceHost[] Hosts = Program.Start(Base);

    static string Post(string path, string json)
    {
        var client = new WebClient();
        client.Headers[HttpRequestHeader.ContentType] = "application/json";
        return client.UploadString(Base + path, json);
    }

    static Dictionary<string, string> Json(string text)
    {
        return new JavaScriptSerializer().Deserialize<Dictionary<string, string>>(text);
    }

    static Dictionary<string, string> Sign(string route, object data)
    {
        return Json(Post("signer/" + route, new JavaScriptSerializer().Serialize(data)));
    }

    /// <summary>
    /// GetCertNumber answers JSON with a certNo key, and the serial number it gives is looked up
    /// again in the store by Certificate.
    /// </summary>
    static string CertNo()
    {
        return Json(new WebClient().DownloadString(Base + "signer/GetCertNumber"))["certNo"];
    }

    /// <summary>
    /// Takes the first match, so it throws if the serial number is not in the current user's My
    /// store.
    /// </summary>
    static X509Certificate2 Certificate(string certNo)
    {
        var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadOnly);
        return store.Certificates.Find(X509FindType.FindBySerialNumber, certNo, false)[0];
    }

    /// <summary>
    /// Passes only with an empty error and an RSA SHA-256 PKCS#1 signature over exactly these bytes
    /// that the certificate's public key accepts.
    /// </summary>
    static void AssertSigned(Dictionary<string, string> result, string certNo, byte[] data)
    {
        Assert.Equal("", result["error"]);
        Assert.True(Certificate(certNo).GetRSAPublicKey().VerifyData(data, Convert.FromBase64String(result["sign"]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
    }

    [Fact]
    public void XmlDataAnswersTheId()
    {
        Assert.Contains("<StringValue>42</StringValue>", new WebClient().DownloadString(Base + "album/xml/42"));
    }

    [Fact]
    public void JsonDataAnswersTheId()
    {
        Assert.Equal("{\"BoolValue\":true,\"StringValue\":\"42\"}", new WebClient().DownloadString(Base + "album/json/42"));
    }

    [Fact]
    public void TestEchoesTheData()
    {
        const string data = "{\"BoolValue\":false,\"StringValue\":\"x\"}";
        Assert.Equal(data, Post("album/test", data));
    }

    [Fact]
    public void GetCertNumberAnswersACertificateOfTheStore()
    {
        Assert.True(Certificate(CertNo()).HasPrivateKey);
    }

    [Fact]
    public void SignTextSignsTheText()
    {
        var certNo = CertNo();
        AssertSigned(Sign("SignText", new { text = "hello", certNo }), certNo, Encoding.UTF8.GetBytes("hello"));
    }

    [Fact]
    public async Task SignFileSignsTheDownloadedFile()
    {
        var certNo = CertNo();
        var body = Encoding.UTF8.GetBytes("file body");
        var listener = new HttpListener();
        listener.Prefixes.Add("http://localhost:8092/");
        listener.Start();
        // Answers the first request with body and keeps its query string, so the test can check
        // how the service asked for the file.
        var query = listener.GetContextAsync().ContinueWith(request =>
        {
            request.Result.Response.Close(body, false);
            return request.Result.Request.Url.Query;
        });
        // The url has no scheme, yet the test expects the service to fetch it from the HTTP
        // listener with secure=0 appended to the query.
        var result = Sign("SignFile", new { url = "localhost:8092/doc?id=1", certNo });
        listener.Stop();
        Assert.Equal("?id=1&secure=0", await query);
        AssertSigned(result, certNo, body);
    }

    [Fact]
    public void SignFileAnswersTheDownloadError()
    {
        // The direct download of the same address is asserted to fail, and the service must then
        // report that exception's message as error with an empty sign.
        var expected = Assert.Throws<WebException>(() => new WebClient().DownloadData("https://localhost:1/doc?id=1&secure=0"));
        var result = Sign("SignFile", new { url = "https://localhost:1/doc?id=1", certNo = CertNo() });
        Assert.Equal("", result["sign"]);
        Assert.Equal(expected.Message, result["error"]);
    }
}
