/*
 * Each test gets its own instance, so the constructor starts a fresh stub update service on a free
 * loopback port and points the licence and update URLs in Settings at it. Dispose stops that
 * service. The tests call the update, licence and stats classes directly, call their non-public
 * methods by reflection, or go through MainForm with its background workers.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using torteNia.Actualisation;
using torteNia.Properties;
using torteNia.UI.Controls;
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
        /// <summary>
        /// Deleted before each service start, so the stats test's Directory.GetFiles(statsDir)[0]
        /// can only see a file written during that test.
        /// </summary>
        private readonly string statsDir = Path.Combine(Path.GetTempPath(), "torteNia-tests-stats");

        public UpdateServiceTests()
        {
            // Port 0 makes the system pick a free port. The listener is stopped again so the
            // service can bind to that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "../../../../../stubs/update-service/bin/Debug/net48/update-service.exe"));
            if (Directory.Exists(statsDir))
                Directory.Delete(statsDir, true);
            // The service reports version 22005 and decree 44, which
            // CheckForUpdates_ReadsTheNewestVersionAndDecree expects back.
            service = Process.Start(new ProcessStartInfo("mono", exe + " --port " + port + " --version 22005 --decree 44 --stats-dir " + statsDir)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Blocks until the service prints its first line, so no test sends a request before it
            // listens.
            service.StandardOutput.ReadLine(); // "listening on ..."

            url = "http://127.0.0.1:" + port + "/webService1/updateService";
            Settings.Default["LicenceServiceUrl"] = url;
            Settings.Default["UpdateServiceUrl"] = url;
        }

        public void Dispose()
        {
            if (!service.HasExited)
                service.Kill();
            // Waiting for exit makes sure the port and process are gone before the next test
            // starts its own service.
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

        /// <summary>An answer that comes a byte a read, as a slow connection may give it.</summary>
        private class ByteByByteStream : MemoryStream
        {
            public ByteByByteStream(byte[] answer) : base(answer) { }

            /// <summary>
            /// Returns at most one byte per call, even when more are asked for and available. A
            /// reader that assumes one Read fills its buffer gets a short answer and fails.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                return base.Read(buffer, offset, Math.Min(count, 1));
            }
        }

        /// <summary>
        /// Posts the request bytes to the stub with WebClient.UploadData and wraps the whole answer
        /// in a ByteByByteStream. It then invokes the named non-public instance method with that
        /// stream first, followed by any further arguments.
        /// </summary>
        private object ReadAnswer(object reader, string method, byte[] request, params object[] more)
        {
            Stream answer = new ByteByByteStream(new WebClient().UploadData(url, request));
            return reader.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(reader, new object[] { answer }.Concat(more).ToArray());
        }

        [Fact]
        public void AnswersThatComeAByteARead_AreReadWhole()
        {
            TestDatabase.Create(TestDatabase.Sample);
            CheckForUpdatesManager check = new CheckForUpdatesManager();
            StatsSender stats = new StatsSender(new byte[] { 1 }, StatsType.STATS);
            byte[] statsRequest = (byte[])typeof(StatsSender).GetMethod("prepareStatsRequest", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(stats, null);
            DownloadUpdate download = new DownloadUpdate();
            // The private tablesManager field is set by reflection before processResponse is
            // called on this instance.
            typeof(DownloadUpdate).GetField("tablesManager", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(download, new TableStructManager());

            Assert.True((bool)ReadAnswer(check, "processUpdateResponse", check.prepareCheckUpdatesRequest()));
            Assert.Equal(22005, check.newestVersion);
            Assert.True((bool)ReadAnswer(stats, "processResponse", statsRequest));
            // The stub refuses the licence, so reading the update answer must return false and set
            // the licence error rather than fail on short reads.
            Assert.False((bool)ReadAnswer(download, "processResponse", download.prepareStartUpdatenoGZIPRequest(), 2));
            Assert.Equal(AuthorisationTools.GetErrorForCode(AuthorisationTools.ERR_UNKNOWINVALID_LIC), download.ErrorCode);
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
            // The private path where StatsManager saves statistics. RemoveStats below starts the
            // test with no saved file.
            string saved = (string)typeof(StatsManager).GetField("_filePath", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            StatsManager.RemoveStats();

            using (MainForm form = TestForms.OpenMainForm("UNI", url))
            {
                // The silent update runs on its own worker after the lists load; the checks wait
                // for it to finish.
                TestForms.Pump(() => !TestForms.Field<BackgroundWorker>(form, "silentUpdateWorker").IsBusy);
                // Read before Close, because closing the form writes the statistics file again.
                bool keptAfterSending = File.Exists(saved);
                form.Close();

                Assert.False(keptAfterSending);
                Assert.True(File.Exists(saved));
            }
            // The stub saves each stats request it receives as a file in statsDir; that request
            // must carry a SPONSORA token and a startApp entry.
            string sent = File.ReadAllText(Directory.GetFiles(statsDir)[0]);
            Assert.Contains("tkn=\"SPONSORA", sent);
            Assert.Contains("<startApp ", sent);
        }

        [Fact]
        public void UpdateAskedForWhileTheSilentUpdateRan_StartsWhenItEndsWithNothing()
        {
            TestDatabase.Create(TestDatabase.Sample);
            using (MainForm form = TestForms.OpenMainForm("UNI", url))
            {
                TestForms.Pump(() => !TestForms.Field<BackgroundWorker>(form, "silentUpdateWorker").IsBusy);
                // With this flag true, clicking menuButton7 must not start the update. The test
                // then clears the flag and calls the completion handler by hand with no result, no
                // error and no cancellation, as if the silent update ended with nothing.
                FieldInfo inProgress = typeof(MainForm).GetField("isSilentUpdateInProgress", BindingFlags.Instance | BindingFlags.NonPublic);
                bool loginShown = false;
                // Registered before the click, because the login form is modal; the handler
                // records that it appeared and closes it.
                TestForms.OnDialog<AuthorisationForm>(dialog => { loginShown = true; dialog.Close(); });

                inProgress.SetValue(form, true);
                TestForms.Field<MenuButton>(form, "menuButton7").PerformClick();
                inProgress.SetValue(form, false);
                typeof(MainForm).GetMethod("silentUpdateWorker_RunWorkerCompleted", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(form, new object[] { null, new RunWorkerCompletedEventArgs(null, null, false) });

                Assert.True(loginShown); // not authorised: the update on demand begins with the login form
            }
        }

        [Fact]
        public void Stats_WithTheServiceUnreachable_AreNotSent_AndTheConnectionErrorIsSet()
        {
            // Only the licence URL is moved away from the running stub, to the closed loopback
            // port in TestForms.ClosedService; the update URL still points at the stub.
            Settings.Default["LicenceServiceUrl"] = TestForms.ClosedService;
            StatsSender sender = new StatsSender(new byte[] { 1 }, StatsType.STATS);

            Assert.False(sender.SendStats());

            Assert.True(sender._errorReturned);
            // The failed connection must produce this message text in _errorCode, not an empty
            // error.
            Assert.Equal("Nie udało się nawiązać połączenia, spróbuj ponownie później.", sender._errorCode);
        }
    }
}
