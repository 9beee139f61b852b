/*
 * Obtains and checks a licence for this machine and user. Authorize builds a binary request and
 * posts it to the licence service URL from settings; processResponse checks the reply's CRC and
 * saves the granted fields, plus the login and a hardware hash, as hex text in the shared
 * application-data cache folder. isAuthorized reads that record back field by field through
 * AuthorisationTools.GetField and publishes its values to AppContext. It accepts the record only
 * when the stored hash matches the one computed for the current machine and the expiry has not
 * passed. Connection failures and error replies are reported through errorReturned and errorCode,
 * not thrown.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Net;
using System.Globalization;
using torteNia.Utils;

namespace torteNia.Actualisation
{
    public class AuthorisationManager
    {
        #region static fields

        /// <summary>
        /// The string form is the one written into the request by prepareAuthorisationRequest.
        /// </summary>
        public const string CURRENT_VERSION = "22002";
        public const int CURRENT_VERSION_NO = 22002;
        /// <summary>
        /// Licence record kept as hex text in the cache folder; processResponse writes it,
        /// isAuthorized reads it, and DeleteAuthorisation removes it.
        /// </summary>
        private const string AUTH_FILENAME = "init2.dat";

        #endregion

        #region fields

        private string _cacheDir;
        /// <summary>
        /// Static, so every instance and the static Login property share it; Authorize and
        /// isAuthorized both overwrite it.
        /// </summary>
        private static string _login;
        /// <summary>
        /// Null until isAuthorized loads a record; while it is null the Token property returns
        /// "NOAUTH".
        /// </summary>
        private string _token;

        /// <summary>
        /// Set to true by postData and processResponse on failure, with errorCode holding a Polish
        /// message meant for the user.
        /// </summary>
        public bool errorReturned;
        public string errorCode;

        #endregion

        #region static methods

        /// <summary>
        /// Reads two hex digits per byte, so "0aFF" gives {0x0A, 0xFF}. Null or odd-length input
        /// returns null. If a pair fails to parse, the loop stops and the array is returned with
        /// the bytes not yet parsed left at zero.
        /// </summary>
        public static byte[] HexString2Bytes(String hexString)
        {
            if (hexString == null)
                return null;

            int len = hexString.Length;
            if (len % 2 == 1)
                return null;

            int resLen = len / 2;
            byte[] result = new byte[resLen];

            try {
                for (int i = 0; i != resLen; i++)
                    result[i] = (byte)int.Parse(hexString.Substring(i * 2, 2),
                                                NumberStyles.HexNumber,
                                                CultureInfo.CurrentCulture);
            }
            catch (Exception)
            { }

            return result;
        }

        #endregion

        #region constructors

        public AuthorisationManager()
        {
            // The same CommonApplicationData cache folder that CachedSqliteManager uses. It is
            // created here so that later reads and writes of the licence file do not fail on a
            // missing directory.
            _cacheDir = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "torteNia"), "cache");
            if (!Directory.Exists(_cacheDir))
                Directory.CreateDirectory(_cacheDir);
        }

        #endregion

        #region public methods

        public void DeleteAuthorisation() {
            // File.Delete does not throw when the file is absent, so calling this with no saved
            // licence is harmless.
            File.Delete(Path.Combine(_cacheDir, AUTH_FILENAME));
        }

        /// <summary>
        /// Returns false when the file is missing, when the hardware hash differs, or when the
        /// expiry has passed. AppContext's doctor flag, sponsor and login are set before those
        /// checks, so they are loaded even when the answer is false.
        /// </summary>
        public bool isAuthorized(Boolean showInfo)
        {
            string file2 = Path.Combine(_cacheDir, AUTH_FILENAME);
            if (File.Exists(file2))
            {
                // The file holds hex text. Once decoded, each GetField call reads the next field
                // at the shared cursor, so the order of these calls must follow the record layout.
                // In that layout, fields 2 and 7 to 11 are read and discarded.
                byte[] encoded2 = HexString2Bytes(File.ReadAllText(file2));
                // A one-element array, so GetField can advance the position from one call to the
                // next.
                int[] pos = new int[1];
                byte[] result = AuthorisationTools.GetField(encoded2, pos);
                AuthorisationTools.GetField(encoded2, pos);
                byte[] doctor = AuthorisationTools.GetField(encoded2, pos);
                byte[] sponsor = AuthorisationTools.GetField(encoded2, pos);
                byte[] timestamp = AuthorisationTools.GetField(encoded2, pos);
                byte[] expire = AuthorisationTools.GetField(encoded2, pos);
                AuthorisationTools.GetField(encoded2, pos);
                AuthorisationTools.GetField(encoded2, pos);
                AuthorisationTools.GetField(encoded2, pos);
                AuthorisationTools.GetField(encoded2, pos);
                AuthorisationTools.GetField(encoded2, pos);
                // Login and hardware hash are the last two fields; they are the ones
                // processResponse appends after the server's data.
                byte[] login = AuthorisationTools.GetField(encoded2, pos);
                byte[] hwhash = AuthorisationTools.GetField(encoded2, pos);

                // The doctor flag is true only for the exact text "1".
                AppContext.IsDoctor = System.Text.Encoding.UTF8.GetString(doctor) == "1";
                AppContext.Sponsor = System.Text.Encoding.UTF8.GetString(sponsor);
                _token = System.Text.Encoding.UTF8.GetString(result);
                _login = System.Text.Encoding.UTF8.GetString(login);
                AppContext.Login = _login;
                // The stored hash is the Base64 of SHA-256 over the hex text of GetHw, the same
                // value processResponse appended. A record copied to a machine with a different
                // MachineGuid or machine name therefore fails here.
                string sHwHash = System.Text.Encoding.UTF8.GetString(hwhash);

                // Sprawdź czy wpisana nie jest ta sam maszyna na którą wystawiono
                if (!sHwHash.Equals(Convert.ToBase64String(ComputeSHA256(EncodeAsHex(GetHw())))))
                    return false;

                // Both values are decimal seconds since 1970; Int32.Parse throws on non-numeric
                // text, and nothing in this method catches it.
                DateTime tim = getTimeFromString(System.Text.Encoding.UTF8.GetString(timestamp));
                DateTime exp = getTimeFromString(System.Text.Encoding.UTF8.GetString(expire));

                // The licence stays valid up to and including the expiry instant, compared with
                // the local clock.
                if (this._token != null && exp >= DateTime.Now)
                {
                    // The expiry date is formatted with the current culture, for example "5 marca
                    // 2025" under Polish settings.
                    if (showInfo)
                        MessageBox.Show("Uzyskano licencję ważną do: " + ((DateTime)exp).ToString("d MMMM yyyy"), "Licencja", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Renews using the login and token loaded by the last isAuthorized call, with an empty
        /// password.
        /// </summary>
        public bool Authorize()
        {
            return Authorize(_login, "", _token);
        }

        public bool Authorize(String login, String password, String token)
        {
            // Stored before the request because processResponse appends _login to the saved
            // licence record.
            _login = login;
            byte[] dataToPost = prepareAuthorisationRequest(login, password, token);
            Uri url = new Uri(Properties.Settings.Default.LicenceServiceUrl);

            if (postData(dataToPost, url))
            {
                return true;
            }
            return false;
        }
        #endregion

        #region publicproperties

        /// <summary>
        /// Token authoryzacyjny API służący jako serwisowy klucz dostępu do zasobów/akcji aplikacji
        /// </summary>
        public string Token { 
            get { 
                return (this._token != null) ? this._token : "NOAUTH"; 
            } 
        }

        /// <summary>
        /// Login użytkownika
        /// </summary>
        public static string Login { get { return _login; } }

        #endregion

        #region private

        /// <summary>
        /// Posts the request bytes and hands the response stream to processResponse, returning its
        /// result. Any exception from writing, reading or processing ends in the outer catch, which
        /// sets errorReturned with a connection-failure message and returns false.
        /// </summary>
        private bool postData(byte[] dt, Uri url)
        {
            try
            {
                WebRequest wRequest = WebRequest.Create(url);
                wRequest.Method = "POST";
                wRequest.ContentType = "text/xml; charset=UTF-8";

                // Assigns the process-wide WebRequest.DefaultWebProxy with the logged-on user's
                // credentials, which affects other web requests the process makes, not just this
                // one.
                WebProxy proxy = WebProxy.GetDefaultProxy();
                proxy.UseDefaultCredentials = true;

                WebRequest.DefaultWebProxy = proxy;


                System.IO.Stream outStr = wRequest.GetRequestStream();

                try
                {
                    outStr.Write(dt, 0, dt.Length);
                    outStr.Close();
                }
                catch (System.IO.IOException ioe1)
                {
                    throw new Exception("IOException while posting data", ioe1);
                }
                finally
                {
                    if (outStr != null)
                    {
                        outStr.Close();
                    }
                }

                System.IO.Stream inStr = null;

                try
                {
                    // HTTP error statuses surface from GetResponse as exceptions; they are logged
                    // here and rethrown to the outer catch.
                    inStr = wRequest.GetResponse().GetResponseStream();
                    return processResponse(inStr);
                }
                catch (System.Exception ioe2)
                {
                    DebugLogger.Log("AUTHORISATION ioexc1", ioe2.Message + "\t" + ioe2.StackTrace);
                    throw new Exception("IOException while reading response", ioe2);
                }
                finally
                {
                    if (inStr != null)
                    {
                        inStr.Close();
                    }
                }
            }
            catch (Exception e)
            {
                errorReturned = true;
                errorCode = "Nie udało się nawiązać połączenia, spróbuj ponownie później.";
                DebugLogger.Log("AUTHORISATION ioexc", e.Message + "\t" + e.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// The reply starts with an 8-byte header: bytes 0 to 3 form the protocol flags and bytes 4
        /// to 7 a CRC field. If the flags' top byte is 0x03, the reply is an error. If bit
        /// 0x40000000 is set, the body is read, CRC-checked and saved as the licence record. When
        /// neither case matches, it returns true without writing anything.
        /// </summary>
        private bool processResponse(System.IO.Stream inStr)
        {
            byte[] headerBytes = new byte[8];

            inStr.Read(headerBytes, 0, headerBytes.Length);

            // Little-endian value of the first two header bytes: bytes 0x05, 0x01 give 0x0105 =
            // 261. It is used only as the error code.
            int userId = ((0xff & headerBytes[1]) << 8) | (0xff & headerBytes[0]);
            int protoFlags = AuthorisationTools.ByteArrayToIntBinary(headerBytes, 0);
            int crc = AuthorisationTools.ByteArrayToIntBinary(headerBytes, 4);

            byte[] page = new byte[1024];

            DebugLogger.Log("AUTHORISATION resp", "" + userId + "\t" + protoFlags + "\t" + crc);
            // Top byte 0x03 marks an error reply; GetErrorForCode turns userId into the message
            // stored in errorCode.
            if ((protoFlags & 0xff000000) == 0x03000000)
            {
                errorReturned = true;
                errorCode = AuthorisationTools.GetErrorForCode(userId);
                DebugLogger.Log("AUTHORISATION resp err", userId.ToString());
                return false;
            }

            if ((protoFlags & 0x40000000) == 0x40000000)
            {
            
                DebugLogger.Log("AUTHORISATION resp ok", "");

                // Reads until Read returns 0 at the end of the stream, or until at least 1023
                // bytes fill the 1024-byte page; offset ends as the body length.
                int len;
                int offset = 0;
                while ((len = inStr.Read(page, offset, page.Length - offset)) > 0)
                {
                    if (len < 0)
                    {
                        break;     // EOF
                    }

                    offset += len;
                    if ((offset + 1) >= page.Length)
                    {
                        break;
                    }
                }

                // The CRC covers all 8 header bytes and then the body without its last 4 bytes,
                // which carry the received CRC. For a 100-byte body, bytes 0 to 95 are hashed and
                // bytes 96 to 99 are compared.
                CRC crccalc = new CRC();
                for (int i = 0; i < 8; i++)
                    crccalc.updateCRC(headerBytes[i]);

                for (int i = 0; i < offset - 4; i++)
                    crccalc.updateCRC(page[i]);

                int crc2recv = AuthorisationTools.ByteArrayToIntBinary(page, offset - 4);

                int crc2calc = crccalc.getFinalCRC();

                if (crc2recv != crc2calc)
                {
                    DebugLogger.Log("AUTHORISATION resp crc err", "" + crc2recv + "\t" + crc2calc);
                    return false;
                }

                using (MemoryStream ms = new MemoryStream())
                {
                    using (BinaryWriter bw = new BinaryWriter(ms))
                    {
                        // The saved record is the body minus its last 12 bytes, followed by the
                        // login and the hardware hash, each ending in byte 0x02. For a 100-byte
                        // body, 88 bytes are kept.
                        bw.Write(page, 0, offset - 12);
                        bw.Write((byte)0x02);
                        bw.Write(System.Text.Encoding.UTF8.GetBytes(_login));
                        bw.Write((byte)0x02);
                        bw.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToBase64String(ComputeSHA256(EncodeAsHex(GetHw())))));
                        bw.Write((byte)0x02);
                    }
                    // Stored as uppercase hex text from EncodeAsHex, which isAuthorized turns back
                    // into bytes with HexString2Bytes.
                    File.WriteAllText(Path.Combine(_cacheDir, AUTH_FILENAME), EncodeAsHex(ms.ToArray()));
                    DebugLogger.Log("AUTHORISATION resp ok2", "");
                }
            }
            return true;
        }

        /// <summary>
        /// Converts seconds since 1970-01-01 into a DateTime, so "86400" gives 1970-01-02 00:00:00.
        /// </summary>
        private DateTime getTimeFromString(String time)
        {
            int intTime = Int32.Parse(time);
            DateTime D1970 = new DateTime(1970, 1, 1);
            return D1970.AddSeconds(intTime);
        }

        /// <summary>
        /// Layout: four 4-byte integers (flags 0x40000000, 1, current Unix seconds, 0), then fields
        /// each followed by byte 2, then a final 4-byte zero. The fields in order are '2', "PC",
        /// '4', the version, login, password, hex hardware id, '1', "PC#" plus the machine name,
        /// screen size and token, ending with the installation app type.
        /// </summary>
        public byte[] prepareAuthorisationRequest(String login, String pass, String token)
        {
            byte[] hw = GetHw();
            DebugLogger.Log("AUTHORISATION hw", Convert.ToBase64String(hw));
            // Primary monitor size as width x height, for example "1920x1080".
            String screenD = "" + SystemInformation.PrimaryMonitorSize.Width + "x" + SystemInformation.PrimaryMonitorSize.Height;
            String cmpData = "PC#" + System.Environment.MachineName;
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    bw.Write(AuthorisationTools.intBinaryToByteArray(0x40000000));
                    bw.Write(AuthorisationTools.intBinaryToByteArray(1));
                    // Seconds from the epoch to the local clock, truncated to int.
                    TimeSpan span = (DateTime.Now - new DateTime(1970, 1, 1));
                    int timestamp = (int)span.TotalSeconds;
                    bw.Write(AuthorisationTools.intBinaryToByteArray(timestamp));
                    bw.Write(AuthorisationTools.intBinaryToByteArray(0));
                    // BinaryWriter encodes chars as UTF-8 by default, so these ASCII digits each
                    // take one byte.
                    bw.Write('2');
                    bw.Write((byte)2);
                    bw.Write(System.Text.Encoding.UTF8.GetBytes("PC"));
                    bw.Write((byte)2);
                    bw.Write('4');
                    bw.Write((byte)2);
                    bw.Write(System.Text.Encoding.UTF8.GetBytes(CURRENT_VERSION));
                    bw.Write((byte)2);
                    bw.Write(System.Text.Encoding.UTF8.GetBytes(login));
                    bw.Write((byte)2);
                    // An empty password, or an empty token below, leaves an empty field between
                    // two separators.
                    if (pass.Length > 0)
                        bw.Write(System.Text.Encoding.UTF8.GetBytes(pass));
                    bw.Write((byte)2);
                    bw.Write(System.Text.Encoding.UTF8.GetBytes(EncodeAsHex(hw)));
                    bw.Write((byte)2);
                    bw.Write('1');
                    bw.Write((byte)2);
                    bw.Write(System.Text.Encoding.UTF8.GetBytes(cmpData));
                    bw.Write((byte)2);
                    bw.Write(System.Text.Encoding.UTF8.GetBytes(screenD));
                    bw.Write((byte)2);
                    if (token.Length > 0)
                        bw.Write(System.Text.Encoding.UTF8.GetBytes(token));
                    bw.Write((byte)2);
                    bw.Write(System.Text.Encoding.UTF8.GetBytes(InstallationInfo.GetInstance().InstallationAppType));
                    bw.Write((byte)2);
                    bw.Write(AuthorisationTools.intBinaryToByteArray(0));
                }
                return ms.ToArray();
            }
            
        }

        /// <summary>
        /// SHA-256 over the MachineGuid registry value followed by the machine name, giving 32
        /// bytes. If the registry read throws, the hash covers only the machine name.
        /// </summary>
        public static byte[] GetHw()
        {
            string cryptoInfo = "";
            try
            {
                cryptoInfo = RegQueryValueDemo.GetCryptIdent();
            }
            catch (Exception)
            { }
            cryptoInfo += Environment.MachineName;
            return ComputeSHA256(cryptoInfo);
        }

        /// <summary>
        /// Unlike GetHw, this leaves out the machine name and returns the hash as hex text.
        /// </summary>
        public static string GetHw2()
        {
            string cryptoInfo = "";
            try
            {
                cryptoInfo = RegQueryValueDemo.GetCryptIdent();
            }
            catch (Exception)
            { }
            return EncodeAsHex(ComputeSHA256(cryptoInfo));
        }
            
        /// <summary>
        /// Hashes the UTF-8 bytes of the text, giving 32 bytes.
        /// </summary>
        public static byte[] ComputeSHA256(string text)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
            System.Security.Cryptography.SHA256Managed hashstring = new System.Security.Cryptography.SHA256Managed();
            return hashstring.ComputeHash(bytes);
        }

        /// <summary>
        /// BitConverter gives "0A-FF"; removing the dashes leaves "0AFF".
        /// </summary>
        public static String EncodeAsHex(byte[] data)
        {
            return BitConverter.ToString(data).Replace("-", string.Empty);
        }

        #endregion

        /// <summary>
        /// Class for query @see http://stackoverflow.com/a/1747874
        /// </summary>
        private class RegQueryValueDemo
        {
            [System.Runtime.InteropServices.DllImport("advapi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
            public static extern int RegOpenKeyEx(UIntPtr hKey, string subKey, uint options, int sam, out UIntPtr phkResult);

            [System.Runtime.InteropServices.DllImport("advapi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
            public static extern int RegQueryValueEx(UIntPtr hKey, string lpValueName, int lpReserved, out uint lpType, System.Text.StringBuilder lpData, ref int lpcbData);

            /// <summary>
            /// Predefined Win32 root-key handle values.
            /// </summary>
            public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);
            public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);

            public static int KEY_QUERY_VALUE = 0x1;
            public static int KEY_SET_VALUE = 0x2;
            public static int KEY_CREATE_SUB_KEY = 0x4;
            public static int KEY_ENUMERATE_SUB_KEYS = 0x8;
            public static int KEY_WOW64_64KEY = 0x0100;
            public static int KEY_WOW64_32KEY = 0x0200;

            /// <summary>
            /// Reads MachineGuid under HKLM\SOFTWARE\Microsoft\Cryptography through the 64-bit
            /// view, so a 32-bit process sees the same value. It returns an empty string when the
            /// key or value cannot be read.
            /// </summary>
            public static string GetCryptIdent()
            {
                UIntPtr hkey;
                // The Win32 registry calls return 0 on success; any other status falls through to
                // the empty result.
                if (0 == RegOpenKeyEx(HKEY_LOCAL_MACHINE, @"SOFTWARE\Microsoft\Cryptography", 0, KEY_QUERY_VALUE | KEY_WOW64_64KEY, out hkey))
                {
                    uint type;
                    System.Text.StringBuilder sb = new System.Text.StringBuilder(2048);
                    int nSize = sb.Capacity;
                    if (0 == RegQueryValueEx(hkey, "MachineGuid", 0, out type, sb, ref nSize))
                        return sb.ToString();
                }
                return string.Empty;
            }
        }
    }
}
