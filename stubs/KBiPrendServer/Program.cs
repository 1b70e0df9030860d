// Stand-in for the application server, a host program that can't be had here. It hosts the
// IKBiPrendWCF service on net.tcp and answers each call from that call's own arguments.
using System;
using System.ServiceModel;
using System.Threading;

namespace KBiPrendServer
{
    public static class Program
    {
        /// <summary>
        /// Opens the service at net.tcp://localhost:port/service and returns its host.
        /// </summary>
        public static ServiceHost Start(int port, string service)
        {
            ServiceHost host = new ServiceHost(typeof(KBiPrendService));
            host.AddServiceEndpoint(typeof(KBiPrendBD.ServiceReference.IKBiPrendWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/" + service);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8733;
            string service = args.Length > 1 ? args[1] : "KBiPrendWCF";
            Console.WriteLine(Start(port, service).Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
