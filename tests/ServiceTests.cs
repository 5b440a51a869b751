using System.Net;
using System.ServiceModel.Web;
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
}
