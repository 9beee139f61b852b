/*
 * Downloads update data as a numbered series of request/response exchanges. Each verified payload
 * is stored as update{reqId:000000}.dat in a folder under common application data, with progress
 * reported through ProgressChanged. Download authorises, posts the start packet, then keeps
 * posting next or retry requests while postData returns true, which happens whenever a response
 * carries the continue bit. processResponse and the Download loop share retryNeeded and
 * retryCount: a CRC failure sets retryNeeded, and a good CRC clears both. UpdateEndedProperly
 * becomes true only on an end-of-update response.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using torteNia.Events;
using torteNia.Utils;
using ICSharpCode.SharpZipLib.GZip;

namespace torteNia.Actualisation
{
    public class DownloadUpdate
    {
        public event UpdateProgressChangedHandler ProgressChanged;
        private string _cacheDir;
        private string _logFile;
        public bool UpdateEndedProperly;
        /// <summary>
        /// Holds message text from GetErrorForCode after an error response, not a numeric code.
        /// </summary>
        public string ErrorCode = "Nieznany";
        private string cookie = "";
        private bool retryNeeded;
        private int retryCount;
        /// <summary>
        /// Created once per Download call and attached to every request, so cookies set by earlier
        /// responses go out with later requests in the same run.
        /// </summary>
        private CookieContainer cookieJar;
        private TableStructManager tablesManager;
        private AuthorisationManager _authorisationManager;
        
        public DownloadUpdate()
        {
            // Created on construction; the cache files and the log for every run live here.
            _cacheDir = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "torteNia"), "update");
            if (!Directory.Exists(_cacheDir)) Directory.CreateDirectory(_cacheDir);
            _logFile = Path.Combine(_cacheDir, "logdata.txt");
            _authorisationManager = new AuthorisationManager();
        }

        private void log(string msg)
        {
            File.AppendAllText(_logFile, "\r\n" + msg);
        }
        /// <summary>
        /// The return value is true on every path except exhausted retries. An exception, a failed
        /// authorisation and an error response all still return true. Callers must read
        /// UpdateEndedProperly and ErrorCode to know whether the update finished.
        /// </summary>
        public bool Download()
        {
            try
            {
                publishProgress("max", "" + 28);
                //sciagniecie danych
                tablesManager = new TableStructManager();
                File.WriteAllText(_logFile, "/// BEGIN UPDATE ///");
                //czyszczenie cache dir
                foreach (var file in Directory.GetFiles(_cacheDir, "update*.dat")) File.Delete(file);

                //handshake autoryzujacy do systemu
                if (!_authorisationManager.isAuthorized(false))
                {
                    // Nothing is downloaded here, and UpdateEndedProperly is not touched; it is
                    // false on a fresh instance.
                    return true;
                }

                var packet = prepareStartUpdatenoGZIPRequest();
                var url = new Uri(Properties.Settings.Default.UpdateServiceUrl);
                cookieJar = new CookieContainer();
                // Sequence numbers start at 2, so the start response goes to update000002.dat.
                var reqId = 2;
                if (postData(packet, url, reqId))
                {

                    // On the first pass, a next request carrying reqId 2 is built, reqId becomes
                    // 3, and the request is posted with 3, so that payload lands in
                    // update000003.dat. After a bad CRC, the retry request is built and posted
                    // with the current reqId, and the file is written only once a CRC passes. If
                    // three consecutive retries fail, the next pass returns false.
                    do
                    {
                        if (retryNeeded && retryCount >= 3)
                        {
                            UpdateEndedProperly = false;
                            return false;
                        }
                        if (retryNeeded && retryCount < 3)
                        {
                            packet = prepareNextRetryRequest(reqId);
                            retryCount++;
                        }
                        else
                        {
                            packet = prepareNextRequest(reqId);
                            reqId++;
                        }
                    } while (postData(packet, url, reqId));
                }
                return true;
            }
            catch (Exception)
            {
                UpdateEndedProperly = false;
                return true;
            }
        }
        
        /// <summary>
        /// Exceptions while writing or reading are rethrown as plain Exception. The IOException
        /// handler here does not catch them, so they reach the catch-all in Download. false from
        /// here therefore mostly comes from processResponse.
        /// </summary>
        private bool postData(byte[] dt, Uri url, int reqId)
        {
            try
            {
                var webRequest = (HttpWebRequest)WebRequest.Create(url);

                //setting web proxy value
                var proxy = WebProxy.GetDefaultProxy();
                proxy.UseDefaultCredentials = true;
                WebRequest.DefaultWebProxy = proxy;

                webRequest.Method = "POST";
                webRequest.ContentType = "text/xml; charset=UTF-8";
                webRequest.CookieContainer = cookieJar;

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
                    var response = (HttpWebResponse)webRequest.GetResponse();
                    log("response code: " + response.StatusCode + " " + response.StatusDescription);
                    resStream = response.GetResponseStream();
                    return processResponse(resStream, reqId);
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
            catch (IOException)
            {
                return false;
            }
        }

        private bool processResponse(Stream inStr, int reqId)
        {
            var resp = new BinaryReader(inStr).ReadBytes(8);

            // Low 16 bits of the first word. In an error response they are the code for
            // GetErrorForCode; otherwise they are looked up as a payload type in tablesManager and
            // written at the head of the output file.
            int payloadType = ((0x00ff & resp[1]) << 8) | (0x00ff & resp[0]);
            int command = AuthorisationTools.ByteArrayToIntBinary(resp, 0);
            int sid = AuthorisationTools.ByteArrayToIntBinary(resp, 4);

            var payloadName = "dane końcowe";
            // Payload type 0 is reported as step 27 with the default final-data label. Other types
            // report their own number and, when tablesManager knows them, their human-readable
            // name.
            var currTable = payloadType;
            if (currTable == 0) currTable = 27;
            else
            {
                if (tablesManager.GetTableStructForPayloadType(payloadType) != null)
                    payloadName = tablesManager.GetTableStructForPayloadType(payloadType).HumanName;
            }
            publishProgress("current", "" + currTable);
            var buff = new byte[4096];
            int n;
            long prog = 0;

            log("seqId: " + sid);
            // An error response returns false before any body is read, which ends the Download
            // loop.
            if ((command & AuthorisationTools.RES_CMD_MASK) == AuthorisationTools.RES_CMD_ERROR)
            {
                log("ERROR");
                log("error type: " + payloadType + " " + AuthorisationTools.GetErrorForCode(payloadType));
                ErrorCode = AuthorisationTools.GetErrorForCode(payloadType);
                return false;
            }

            // CONTINUE and EOUPDATE are tested as single bits rather than through RES_CMD_MASK, so
            // both can hold at once. The same CONTINUE test decides the return value at the end.
            if ((command & AuthorisationTools.RES_CMD_CONTINUE) == AuthorisationTools.RES_CMD_CONTINUE)
            {
                log("payload: " + payloadType);
                log("progress " + (payloadType*10));
                log("continue OK");
            }

            if ((command & AuthorisationTools.RES_CMD_EOUPDATE) == AuthorisationTools.RES_CMD_EOUPDATE)
            {
                log("payload: " + payloadType);
                log("EOUPDATE");
                UpdateEndedProperly = true;
            }

            if ((command & AuthorisationTools.RES_FLAG_ZIP) == AuthorisationTools.RES_FLAG_ZIP)
            {
                using (var bs = new MemoryStream())
                {
                    var calculatedCrc = new CRC();
                    for (int i = 0; i < 8; i++)
                        calculatedCrc.updateCRC(resp[i]);

                    while ((n = inStr.Read(buff, 0, buff.Length)) > 0)
                    {
                        // Reports progress near the start, then each time more than 5 KB have been
                        // added since the last report.
                        if (prog == 0 || (bs.Position - prog) > 5*1024)
                        {
                            prog = bs.Position;
                            publishProgress("Pobieranie danych: " + payloadName, "" + (prog/1024) + "kB" );
                        }
                        bs.Write(buff, 0, n);
                    }
                    var data = bs.ToArray();

                    publishProgress("Pobieranie danych: " + payloadName, "" + (data.Length / 1024) + "kB");

                    int msgCrc = 0;
                    int msgSize = 0;
                    // Counting from the end, the last 4 bytes are the CRC and the 4 before them a
                    // size that is only logged. A body under 12 bytes therefore counts as a CRC
                    // failure. The CRC runs over the 8 header bytes and every body byte except the
                    // last 4.
                    bool hasTrailer = data.Length >= 12;
                    if (hasTrailer)
                    {
                        msgCrc = AuthorisationTools.ByteArrayToIntBinary(data, data.Length - 4);
                        msgSize = AuthorisationTools.ByteArrayToIntBinary(data, data.Length-8);
                    }
                    log("dl pakietu: " + msgSize);
                    if (hasTrailer)
                    {
                        for (int i = 0; i < (data.Length - 4); i++)
                            calculatedCrc.updateCRC(data[i]);
                    }

                    if (hasTrailer && msgCrc == calculatedCrc.getFinalCRC())
                    {
                        log("crc OK");
                        retryNeeded = false;
                        retryCount = 0;
                    }
                    else
                    {
                        log("BLAD CRC");
                        log("crc z pakietu: " + msgCrc);
                        log("crc: " + calculatedCrc.getFinalCRC());
                        retryNeeded = true;
                    }

                    // The last 12 bytes are left out of the gzip data: for a 1000-byte body, bytes
                    // 0 to 987 are decompressed. Math.Max turns a too-short body into an empty
                    // array instead of a negative length.
                    var dataWithoutCRC = new byte[Math.Max(data.Length - 12, 0)];
                    Buffer.BlockCopy(data, 0, dataWithoutCRC, 0, dataWithoutCRC.Length);

                    data = null;

                    // Only a verified payload is written. The file starts with the 4-byte
                    // little-endian payload type, followed by the decompressed bytes.
                    if (!retryNeeded)
                    {
                        publishProgress("Rozpakowywanie danych: " + payloadName, "");
                        using (var ms = new MemoryStream(dataWithoutCRC))
                        {
                            using (var gZipInputStream = new GZipInputStream(ms))
                            using (FileStream fs =
                                File.OpenWrite(Path.Combine(_cacheDir, String.Format("update{0:000000}.dat", reqId))))
                            {
                                fs.Write(AuthorisationTools.intBinaryToByteArray(payloadType), 0, 4);
                                while ((n = gZipInputStream.Read(buff, 0, buff.Length)) > 0)
                                {
                                    fs.Write(buff, 0, n);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Uncompressed responses need at least 32 body bytes. A CRC at body offset 28
                // covers the 8 header bytes and body bytes 0 to 27. Only the first 20 body bytes
                // are saved after the payload type.
                using (var bs = new MemoryStream())
                {
                    var calculatedCrc = new CRC();
                    for (int i = 0; i < 8; i++)
                        calculatedCrc.updateCRC(resp[i]);

                    while ((n = inStr.Read(buff, 0, buff.Length)) > 0)
                    {
                        bs.Write(buff, 0, n);
                    }
                    var data = bs.ToArray();

                    int msgCrc = 0;
                    bool hasTrailer = data.Length >= 32;
                    if (hasTrailer)
                    {
                        msgCrc = AuthorisationTools.ByteArrayToIntBinary(data, 28);
                        for (int i = 0; i < 28; i++)
                            calculatedCrc.updateCRC(data[i]);
                    }

                    if (hasTrailer && msgCrc == calculatedCrc.getFinalCRC())
                    {
                        log("crc OK");
                        retryNeeded = false;
                        retryCount = 0;
                    }
                    else
                    {
                        log("BLAD CRC");
                        log("crc z pakietu: " + msgCrc);
                        log("crc: " + calculatedCrc.getFinalCRC());
                        retryNeeded = true;
                    }

                    if (!retryNeeded)
                    {
                        var outStr = File.OpenWrite(Path.Combine(_cacheDir, String.Format("update{0:000000}.dat", reqId)));
                        outStr.Write(AuthorisationTools.intBinaryToByteArray(payloadType), 0, 4);
                        outStr.Write(data, 0, 20);
                        outStr.Flush();
                        outStr.Close();
                    }

                }
            }

            // A CRC failure still returns true when the continue bit is set, which is what lets
            // Download send a retry.
            return (command & AuthorisationTools.RES_CMD_CONTINUE) == AuthorisationTools.RES_CMD_CONTINUE;

        }
        /// <summary>
        /// Builds a 12-byte follow-up: command 0x32400000 (GETPHARMA plus the zip flag), the
        /// sequence number and a zero word. For reqId 3 the bytes are 00 00 40 32 03 00 00 00 00 00
        /// 00 00.
        /// </summary>
        public byte[] prepareNextRequest(int reqId)
        {
            using (var bs = new MemoryStream())
            using (var bw = new BinaryWriter(bs))
            {

                bw.Write(AuthorisationTools.intBinaryToByteArray((int)(AuthorisationTools.RES_CMD_GETPHARMA|AuthorisationTools.RES_FLAG_ZIP)));
                bw.Write(AuthorisationTools.intBinaryToByteArray(reqId));
                bw.Write(AuthorisationTools.intBinaryToByteArray(0));
                return bs.ToArray();
            }
        }
        
        /// <summary>
        /// Same layout as prepareNextRequest but with the retry command, giving 0x33400000 as the
        /// first word.
        /// </summary>
        public byte[] prepareNextRetryRequest(int reqId)
        {
            using (var bs = new MemoryStream())
            using (var bw = new BinaryWriter(bs))
            {

                bw.Write(AuthorisationTools.intBinaryToByteArray((int)(AuthorisationTools.RES_CMD_GETPHARMARETR|AuthorisationTools.RES_FLAG_ZIP)));
                bw.Write(AuthorisationTools.intBinaryToByteArray(reqId));
                bw.Write(AuthorisationTools.intBinaryToByteArray(0));
                return bs.ToArray();
            }
        }

        /// <summary>
        /// Start packet: a 16-byte header with GETPHARMA and no zip flag, sequence 1 and local
        /// seconds since 1970. Then come eleven separator-ended fields and four zero bytes. The
        /// first field is a fixed literal, the eighth carries the last timestamp from the meds
        /// manager in decimal, and the last three are empty. It also clears UpdateEndedProperly, so
        /// every run that sends this packet starts unfinished.
        /// </summary>
        public byte[] prepareStartUpdatenoGZIPRequest()
        {
            var hw = AuthorisationManager.GetHw();

            UpdateEndedProperly = false;

            long lastUpdateDateLong = AppContext.GetMedsManager().GetLastTimestamp();

            var clibLastUpdateDate = "123456789";

            var clib = AuthorisationManager.EncodeAsHex(AuthorisationManager.ComputeSHA256(AuthorisationManager.EncodeAsHex(hw)));

            using (var bs = new MemoryStream())
            using (var bw = new BinaryWriter(bs))
            {

                bw.Write(AuthorisationTools.intBinaryToByteArray(AuthorisationTools.RES_CMD_GETPHARMA));
                bw.Write(AuthorisationTools.intBinaryToByteArray(1));

                TimeSpan span = (DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0));
                int timestamp = (int)span.TotalSeconds;

                bw.Write(AuthorisationTools.intBinaryToByteArray((timestamp)));
                bw.Write(AuthorisationTools.intBinaryToByteArray(0));

                bw.Write(Encoding.UTF8.GetBytes(clibLastUpdateDate));
                bw.Write(AuthorisationTools.fieldSep);

                bw.Write(Encoding.UTF8.GetBytes("RENNEMEX"));
                bw.Write(AuthorisationTools.fieldSep);

                bw.Write(Encoding.UTF8.GetBytes("2.10"));
                bw.Write(AuthorisationTools.fieldSep);

                bw.Write(Encoding.UTF8.GetBytes("2"));
                bw.Write(AuthorisationTools.fieldSep);

                bw.Write(Encoding.UTF8.GetBytes(clib)); //sha256 z kodid zakodowanym jako hex
                bw.Write(AuthorisationTools.fieldSep);

                bw.Write(Encoding.UTF8.GetBytes("1"));
                bw.Write(AuthorisationTools.fieldSep);

                bw.Write(AuthorisationTools.fieldSep); //puste haslo

                bw.Write(Encoding.UTF8.GetBytes(lastUpdateDateLong.ToString()));
                bw.Write(AuthorisationTools.fieldSep);

                bw.Write(AuthorisationTools.fieldSep);
                bw.Write(AuthorisationTools.fieldSep);
                bw.Write(AuthorisationTools.fieldSep);

                bw.Write(AuthorisationTools.intBinaryToByteArray(0));

                return bs.ToArray();
            }
        }


        /// <summary>
        /// Forwards the strings unchanged; with no subscriber nothing happens. Calls here pass
        /// ("max", n), ("current", step) or a label with a size text.
        /// </summary>
        private void publishProgress(params string[] args)
        {
            if (ProgressChanged != null)
                ProgressChanged(this, new UpdateProgressChangedArgs(args));
        }
    }
}
