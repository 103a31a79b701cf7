using ApiServer;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Network;
using System;

namespace MeldeRix.Tests
{
    /// <summary>
    /// One stand-in server for the whole run, on the port of the test's App.config (the runtime
    /// reads that file before any test runs, so the port is set there).
    /// </summary>
    public static class TestServer
    {
        private static readonly Lazy<StubApiServer> oServer = new Lazy<StubApiServer>(() =>
        {
            var oStub = new StubApiServer(new Uri(GlobalObjects.GetApiBaseUrl()).Port);
            oStub.Start();
            return oStub;
        });

        /// <summary>
        /// The running server, with the program's server client (GlobalObjects.oCallApi) and a
        /// signed-in expert's details.
        /// </summary>
        public static StubApiServer Server
        {
            get
            {
                GlobalObjects.oCallApi = GlobalObjects.oCallApi ?? new cCallApi();
                GlobalObjects.usr = new UserDetails { AccessToken = oServer.Value.ExpertAccessToken, PsychicId = 1001 };
                return oServer.Value;
            }
        }
    }
}
