using System;
using System.Diagnostics;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using torteNia.Actualisation;
using torteNia.Properties;
using torteNia.UI.Forms;
using torteNia.Utils;
using Xunit;

namespace torteNia.Tests
{
    /// <summary>
    /// The program's classes against the stand-in update service (stubs/update-service) on this machine.
    /// </summary>
    public class UpdateServiceTests : IDisposable
    {
        private readonly Process service;
        private readonly string url;
        private readonly string statsDir = Path.Combine(Path.GetTempPath(), "torteNia-tests-stats");

        public UpdateServiceTests()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "../../../../../stubs/update-service/bin/Debug/net48/update-service.exe"));
            if (Directory.Exists(statsDir))
                Directory.Delete(statsDir, true);
            service = Process.Start(new ProcessStartInfo("mono", exe + " --port " + port + " --version 22005 --decree 44 --stats-dir " + statsDir)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            service.StandardOutput.ReadLine(); // "listening on ..."

            url = "http://127.0.0.1:" + port + "/webService1/updateService";
            Settings.Default["LicenceServiceUrl"] = url;
            Settings.Default["UpdateServiceUrl"] = url;
        }

        public void Dispose()
        {
            if (!service.HasExited)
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

        [Fact]
        public void Stats_AreSentToTheService_ThenRemoved_AndSavedOnClosing()
        {
            TestDatabase.Create(TestDatabase.Sample); // its last update is over a week old: the silent update runs
            string saved = (string)typeof(StatsManager).GetField("_filePath", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            StatsManager.RemoveStats();

            using (MainForm form = TestForms.OpenMainForm("UNI", url))
            {
                TestForms.Pump(() => !TestForms.Field<BackgroundWorker>(form, "silentUpdateWorker").IsBusy);
                bool keptAfterSending = File.Exists(saved);
                form.Close();

                Assert.False(keptAfterSending);
                Assert.True(File.Exists(saved));
            }
            string sent = File.ReadAllText(Directory.GetFiles(statsDir)[0]);
            Assert.Contains("tkn=\"SPONSORA", sent);
            Assert.Contains("<startApp ", sent);
        }

        [Fact]
        public void Stats_WithTheServiceUnreachable_AreNotSent_AndTheConnectionErrorIsSet()
        {
            Settings.Default["LicenceServiceUrl"] = TestForms.ClosedService;
            StatsSender sender = new StatsSender(new byte[] { 1 }, StatsType.STATS);

            Assert.False(sender.SendStats());

            Assert.True(sender._errorReturned);
            Assert.Equal("Nie udało się nawiązać połączenia, spróbuj ponownie później.", sender._errorCode);
        }
    }
}
