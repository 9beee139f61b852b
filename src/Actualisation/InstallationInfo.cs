/*
 * Provides one shared InstallationInfo, loaded on first request from install.dat in the program
 * folder. The file holds hex text that decodes to three separator-delimited fields: sponsor id,
 * licence type and an expiration date. DateTime.Parse reads the date under the current culture.
 * Without the file, the instance is marked invalid with licence type "21".
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace torteNia.Actualisation
{
    public class InstallationInfo
    {
        private const string INSTALL_FILENAME = "install.dat";
        private const string DEFAULT_LICENCE_TYPE = "21";
        private static readonly object _syncObject = new object();
        private static InstallationInfo _instance;

        public DateTime ExpirationDate { get; set; }

        public string SponsorId { get; set; }

        public string InstallationAppType { get; set; }

        public bool HasValidInstallationInfo { get; set; }

        /// <summary>
        /// The lock covers both creation and the expiry check, so concurrent callers get one
        /// instance. If reading or parsing throws, _instance stays null and the next call tries
        /// again. Once the expiration date has passed, HasValidInstallationInfo is switched off and
        /// nothing here turns it back on.
        /// </summary>
        public static InstallationInfo GetInstance()
        {
            lock (_syncObject)
            {
                if (_instance == null)
                {
                    if (File.Exists(Path.Combine(Application.StartupPath, INSTALL_FILENAME)))
                    {
                        var data = AuthorisationManager.HexString2Bytes(File.ReadAllText(Path.Combine(Application.StartupPath, INSTALL_FILENAME)));
                        int[] offset = { 0 };
                        var sponsorId = AuthorisationTools.GetField(data, offset);
                        var licType = AuthorisationTools.GetField(data, offset);
                        var date = AuthorisationTools.GetField(data, offset);

                        _instance = new InstallationInfo
                        {
                            SponsorId = Encoding.UTF8.GetString(sponsorId),
                            InstallationAppType = Encoding.UTF8.GetString(licType),
                            ExpirationDate = DateTime.Parse(Encoding.UTF8.GetString(date)),
                            HasValidInstallationInfo = true
                        };
                    }
                    else
                    {
                        _instance = new InstallationInfo
                        {
                            HasValidInstallationInfo = false,
                            InstallationAppType = DEFAULT_LICENCE_TYPE
                        };
                    }
                }
                if (_instance.HasValidInstallationInfo && _instance.ExpirationDate < DateTime.Now)
                {
                    _instance.HasValidInstallationInfo = false;
                }
                return _instance;
            }
        }

    }
}
