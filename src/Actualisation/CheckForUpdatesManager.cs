/*
 * Asks the update server whether a newer program version exists. CheckForUpdates builds a binary
 * packet in prepareCheckUpdatesRequest and posts it through postData, which hands the response
 * stream to processUpdateResponse. That method checks the header and CRC and parses body fields
 * into newestVersion and newestDecree. Failures come back as false, with _errorReturned set and
 * _errorCode holding message text rather than a number. Nothing in the class resets those two
 * fields.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace torteNia.Actualisation
{
    public class CheckForUpdatesManager
    {
        public bool _errorReturned;
        public string _errorCode;

        /// <summary>
        /// Filled only after a response passes the CRC check. Otherwise they keep their earlier
        /// values, which are zero on a new instance.
        /// </summary>
        public int newestVersion;
        public int newestDecree;

        public CheckForUpdatesManager()
        {
            
        }

        public bool CheckForUpdates()
        {
            var packet = prepareCheckUpdatesRequest();
            Utils.DebugLogger.Log("UPDATE pckt", Convert.ToBase64String(packet));
            var url = new Uri(Properties.Settings.Default.UpdateServiceUrl);
            if (postData(packet, url))
                return true;
            else
                return false;

        }

        /// <summary>
        /// Every exception ends in the outer handler, whether it comes from connecting, writing,
        /// reading or parsing. The handler turns it into ERR_CONNECTION and false, so a malformed
        /// response is reported as a connection failure.
        /// </summary>
        private bool postData(byte[] dt, Uri url)
        {
            try
            {
                var webRequest = WebRequest.Create(url);
                webRequest.Method = "POST";
                webRequest.ContentType = "text/xml; charset=UTF-8";
                
                //setting web proxy value
                var proxy = WebProxy.GetDefaultProxy();
                proxy.UseDefaultCredentials = true;
                WebRequest.DefaultWebProxy = proxy;

                Stream reqStream = webRequest.GetRequestStream();
                try
                {
                    reqStream.Write(dt, 0, dt.Length);
                    reqStream.Close();
                }
                catch (IOException e)
                {
                    throw new Exception("IOException while posting data", e);
                }
                finally
                {
                    if (reqStream != null) reqStream.Close();
                }

                Stream resStream = null;
                try
                {
                    resStream = webRequest.GetResponse().GetResponseStream();
                    return processUpdateResponse(resStream);
                }
                catch (Exception e)
                {
                    throw new Exception("IOException while reading response", e);
                }
                finally
                {
                    if (resStream != null) resStream.Close();
                }
            }
            catch (Exception e)
            {
                _errorReturned = true;
                _errorCode = AuthorisationTools.ERR_CONNECTION;
                Utils.DebugLogger.Log("UPDATE ioexc", e.Message + "\t" + e.StackTrace);
                return false;
            }

        }


        private bool processUpdateResponse(Stream inStr)
        {
            // ReadBytes returns fewer than 8 bytes if the stream ends early. The indexing below
            // then throws, and postData reports that as a connection error.
            var resp = new BinaryReader(inStr).ReadBytes(8);

            // The low two bytes of the first word carry the error code. A header starting 05 00 00
            // 03 gives command 0x03000005, an error command with code 5.
            int errCode = ((0x00ff & resp[1]) << 8) | (0x00ff & resp[0]);
            int command = AuthorisationTools.ByteArrayToIntBinary(resp, 0);
            int sid = AuthorisationTools.ByteArrayToIntBinary(resp, 4);

            var buff = new byte[1024];
            int n;
            int count = 0;

            Utils.DebugLogger.Log("UPDATE resp", (errCode+"\t"+command+"\t"+sid));
            
            if ((command & AuthorisationTools.RES_CMD_MASK) == AuthorisationTools.RES_CMD_ERROR)
            {
                _errorReturned = true;
                _errorCode = AuthorisationTools.GetErrorForCode(errCode);
                Utils.DebugLogger.Log("UPDATE resp err", errCode.ToString());
                return false;
            }

            // True whenever all bits of 0x3F000000 are set in the command. For any other non-error
            // command the method returns true without reading the body, and the version fields
            // stay unchanged.
            if ((command & AuthorisationTools.RES_CMD_GAMBITVERPHONE) == AuthorisationTools.RES_CMD_GAMBITVERPHONE)
            {
                Utils.DebugLogger.Log("UPDATE resp ok", "");
                // Reading stops at end of stream or once 1023 bytes are held, whichever comes
                // first.
                while ((n = inStr.Read(buff, count, buff.Length - count)) > 0)
                {

                    if (n < 0)
                        break;

                    count += n;
                    if ((count + 1) >= buff.Length)
                        break;
                }

                // The last four body bytes are the CRC, so a body shorter than that cannot be
                // checked and is rejected.
                if (count < 4)
                {
                    Utils.DebugLogger.Log("UPDATE resp crc err", count.ToString());
                    return false;
                }

                // The CRC covers the 8 header bytes followed by the body minus its trailing four
                // bytes. The result is compared with that trailing little-endian value.
                var calculatedCrc = new Utils.CRC();
                for (int i = 0; i < 8; i++)
                    calculatedCrc.updateCRC(resp[i]);

                for (int i = 0; i < (count - 4); i++)
                    calculatedCrc.updateCRC(buff[i]);


                int msgCrc = AuthorisationTools.ByteArrayToIntBinary(buff, count - 4);
                int calcCrc = calculatedCrc.getFinalCRC();

                if (msgCrc != calcCrc)
                {
                    Utils.DebugLogger.Log("UPDATE resp crc err", msgCrc + "\t" + calcCrc);
                    return false;
                }

                // Fields are read in order with one cursor. The first must parse as an int but its
                // value is discarded, the second becomes newestVersion, the third newestDecree,
                // and the fourth is skipped. For a body "7",2,"120",2,"3",2,… this gives version
                // 120 and decree 3. A non-numeric field throws FormatException, which postData
                // reports as a connection error.
                int[] offset = { 0 };
                var tmpS = AuthorisationTools.GetField(buff, offset);
                var versionBytes = AuthorisationTools.GetField(buff, offset);
                var decreeBytes = AuthorisationTools.GetField(buff, offset);
                AuthorisationTools.GetField(buff, offset);

                int.Parse(Encoding.UTF8.GetString(tmpS));
                newestVersion = int.Parse(Encoding.UTF8.GetString(versionBytes));
                newestDecree = int.Parse(Encoding.UTF8.GetString(decreeBytes));

            }
            return true;

        }

        /// <summary>
        /// Builds a 16-byte header (command, 1, seconds since 1970, 0), then separator-ended text
        /// fields, then four zero bytes. Text goes through Encoding.UTF8.GetBytes because
        /// BinaryWriter.Write(string) would add a length prefix before the text. Write(char) emits
        /// a single byte for these ASCII digits.
        /// </summary>
        public byte[] prepareCheckUpdatesRequest()
        {
            var hw = AuthorisationManager.GetHw();
            var sysSize = SystemInformation.PrimaryMonitorSize.Width + "x" + SystemInformation.PrimaryMonitorSize.Height;
            var pcName = "PC#" + Environment.MachineName;

            using (var bs = new MemoryStream())
            using (var bw = new BinaryWriter(bs))
            {

                bw.Write(AuthorisationTools.intBinaryToByteArray(AuthorisationTools.RES_CMD_GAMBITVERPHONE));
                bw.Write(AuthorisationTools.intBinaryToByteArray(1));

                // DateTime.Now is local time, so this counts seconds since 1970 on the local
                // clock, not UTC, truncated by the int cast.
                TimeSpan span = (DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0));
                int timestamp = (int)span.TotalSeconds;

                bw.Write(AuthorisationTools.intBinaryToByteArray(timestamp));
                bw.Write(AuthorisationTools.intBinaryToByteArray(0));

                bw.Write('2');
                bw.Write(AuthorisationTools.fieldSep);

                bw.Write(Encoding.UTF8.GetBytes("PC"));
                bw.Write(AuthorisationTools.fieldSep);

                bw.Write('4');
                bw.Write(AuthorisationTools.fieldSep);
                //clib param
                bw.Write(Encoding.UTF8.GetBytes("22002"));
                bw.Write(AuthorisationTools.fieldSep);

                bw.Write(Encoding.UTF8.GetBytes("checkupdate@vendor.example"));
                bw.Write(AuthorisationTools.fieldSep);
                //end clib param
                //pass - puste bo kod_id nie jest nigdy zakodowany SHA256
                bw.Write(AuthorisationTools.fieldSep);
                bw.Write(Encoding.UTF8.GetBytes(AuthorisationManager.EncodeAsHex(hw)));
                bw.Write(AuthorisationTools.fieldSep);
                bw.Write('1');
                bw.Write(AuthorisationTools.fieldSep);
                bw.Write(Encoding.UTF8.GetBytes(pcName));
                bw.Write(AuthorisationTools.fieldSep);
                bw.Write(Encoding.UTF8.GetBytes(sysSize));
                bw.Write(AuthorisationTools.fieldSep);

                // This separator opens an empty field before "21". Field positions are fixed only
                // by separator count, so adding or removing one shifts every later field.
                bw.Write(AuthorisationTools.fieldSep);
                bw.Write(Encoding.UTF8.GetBytes("21"));
                bw.Write(AuthorisationTools.fieldSep);
                bw.Write(AuthorisationTools.intBinaryToByteArray(0));

                return bs.ToArray();
            }

        }
    }
}
