using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using torteNia.Actualisation;
using torteNia.Properties;
using Xunit;

namespace torteNia.Tests
{
    /// <summary>
    /// The program's classes against the stand-in update service (stubs/update-service) on this machine.
    /// </summary>
    public class UpdateServiceTests : IDisposable
    {
        private readonly Process service;

        public UpdateServiceTests()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "../../../../../stubs/update-service/bin/Debug/net48/update-service.exe"));
            service = Process.Start(new ProcessStartInfo("mono", exe + " --port " + port + " --version 22005 --decree 44")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            service.StandardOutput.ReadLine(); // "listening on ..."

            string url = "http://127.0.0.1:" + port + "/webService1/updateService";
            Settings.Default["LicenceServiceUrl"] = url;
            Settings.Default["UpdateServiceUrl"] = url;
        }

        public void Dispose()
        {
            service.Kill();
            service.WaitForExit();
        }

        [Fact]
        public void CheckForUpdates_ReadsTheNewestVersionAndDecree()
        {
            CheckForUpdatesManager manager = new CheckForUpdatesManager();

            Assert.True(manager.CheckForUpdates());

            Assert.False(manager._errorReturned);
            Assert.Equal(22005, manager.newestVersion);
            Assert.Equal(44, manager.newestDecree);
        }

        [Fact]
        public void Authorize_IsRefusedWithTheLicenceError()
        {
            AuthorisationManager manager = new AuthorisationManager();

            Assert.False(manager.Authorize("lekarz@example.pl", "haslo", ""));

            Assert.True(manager.errorReturned);
            Assert.Equal(AuthorisationTools.GetErrorForCode(AuthorisationTools.ERR_UNKNOWINVALID_LIC), manager.errorCode);
        }
    }
}
