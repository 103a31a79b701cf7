// A stand-in of the service's server for local runs and tests: starts StubApiServer on
// 127.0.0.1 and runs until Enter is pressed or the process is ended.
//   ApiServer.exe [port] [rootFolder]
// The port comes from the first argument, else the appSetting "Port" of App.config, else 5080;
// rootFolder (where data.json and files/ are) defaults to the program's own folder.

using System;
using System.Configuration;
using System.Net;
using System.Threading;

namespace ApiServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int nPort;
            if (!(args.Length > 0 && int.TryParse(args[0], out nPort)) &&
                !int.TryParse(ConfigurationManager.AppSettings["Port"], out nPort))
                nPort = 5080;

            var oServer = new StubApiServer(nPort, args.Length > 1 ? args[1] : null);
            try
            {
                oServer.Start();
            }
            catch (HttpListenerException ex)
            {
                Console.Error.WriteLine("Can't listen at {0}: {1}", oServer.BaseUrl, ex.Message);
                Console.Error.WriteLine("On Windows, run it elevated once or allow the address with: " +
                                        "netsh http add urlacl url={0} user=%USERNAME%", oServer.BaseUrl);
                return 1;
            }

            Console.WriteLine("Stand-in server at {0} (API {1}, files {0}files/, S3 uploads in {2}).",
                              oServer.BaseUrl, oServer.ApiUrl, oServer.S3Folder);
            Console.WriteLine("Press Enter to stop.");
            // With no console input (started in the background) it runs until it is ended.
            if (Console.ReadLine() == null)
                Thread.Sleep(Timeout.Infinite);
            oServer.Stop();
            return 0;
        }
    }
}
