/*
 * Hosts AlbumService and SignerService over HTTP on one base address, each under its own path, and
 * keeps them open until Enter is pressed.
 */
using System;
using System.ServiceModel.Web;

namespace RestWCFServiceLibrary
{
    public static class Program
    {
        public static WebServiceHost[] Start(string baseAddress)
        {
            var hosts = new[]
            {
                new WebServiceHost(typeof(AlbumService), new Uri(baseAddress + "album")),
                new WebServiceHost(typeof(SignerService), new Uri(baseAddress + "signer"))
            };
            foreach (var host in hosts)
                host.Open();
            return hosts;
        }

        public static void Main(string[] args)
        {
            foreach (var host in Start(args.Length > 0 ? args[0] : "http://localhost:8080/"))
                Console.WriteLine(host.BaseAddresses[0]);
            Console.ReadLine();
        }
    }
}
