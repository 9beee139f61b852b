/*
 * Sends a statistics or error payload to the licence service by HTTP POST. SendStats gzips the
 * bytes and wraps them in a binary header of six integers: a fixed command value, three zeros, the
 * StatsType and the compressed length. It adds a trailing byte, posts the result to the configured
 * URL and reads an 8-byte reply. Failures are reported through the public _errorReturned and
 * _errorCode fields, not through exceptions.
 */
using System;
using System.Net;
using System.IO;
using ICSharpCode.SharpZipLib.GZip;
namespace torteNia.Actualisation
{
    public class StatsSender
    {
        private byte[] dataToSend;
        private StatsType type;
        public bool _errorReturned;
        public String _errorCode;

        public StatsSender(byte[] fileToSend, StatsType type)
        {
            dataToSend = fileToSend;
            this.type = type;
        }

        /// <summary>
        /// Returns true only when compression succeeded, the post completed and the reply header
        /// matched the success pattern.
        /// </summary>
        public bool SendStats()
        {
            byte[] requestbytes = prepareStatsRequest();
            if(requestbytes != null)
            {
                var url = new Uri(Properties.Settings.Default.LicenceServiceUrl);
		        if(postData(requestbytes, url))
                {
                    return true;
                }
	        }
	        return false;


        }

        /// <summary>
        /// Any exception raised while writing the body, getting the response or parsing it lands in
        /// the outer catch, so every transport or format failure ends as ERR_CONNECTION.
        /// </summary>
        private bool postData(byte[] dt, Uri url)
        {
            try
            {
                var webRequest =  WebRequest.Create(url);

                webRequest.Method = "POST";
                webRequest.ContentType = "text/xml; charset=UTF-8";
                using (var stream = webRequest.GetRequestStream())
                {
                    try
                    {
                        stream.Write(dt, 0, dt.Length);
                        stream.Close();
                    }
                    catch (IOException ex)
                    {
                        throw new Exception("IOException while posting data", ex);
                    }
                    finally
                    {
                        if (stream != null)
                            stream.Close();
                    }
                    
                }
                

                Stream instr = null;
                try
                {

                    instr = webRequest.GetResponse().GetResponseStream();
                    return processResponse(instr);

                }
                catch (Exception ex)
                {
                    throw new Exception("IOException while reading response", ex);
                }
                finally
                {
                    if (instr != null)
                        instr.Close();
                }

            }
            catch (Exception)
            {
                _errorReturned = true;
                _errorCode = AuthorisationTools.ERR_CONNECTION;
                return false;
            }
        }

        private bool processResponse(Stream inStr)
        {
            byte[] headerb = new BinaryReader(inStr).ReadBytes(8);
            // The first two bytes form a 16-bit error code with byte 0 as the low part: bytes 0x05
            // and 0x01 give 0x0105, which is 261.
            int errCode = (255 & headerb[1]) << 8 | (255 & headerb[0]);

            // The error pattern is tested before the success pattern, and a reply matching neither
            // returns false without setting an error. A reply shorter than two bytes makes the
            // indexing above throw, which postData reports as a connection error.
            int command = AuthorisationTools.ByteArrayToIntBinary(headerb, 0);

            // we expect authentication header
            if ((command & -16777216) == 50331648)
            {
                // error returned

                _errorReturned = true;
                _errorCode = AuthorisationTools.GetErrorForCode(errCode);
                return false;
            }
            else if ((command & 973078528) == 973078528)
            {
                return true;
            }

            return false;
        }

        private byte[] prepareStatsRequest()
        {
            
            byte[] compressed;
            using (MemoryStream ms = new MemoryStream())
            {
                // Closing the gzip stream writes its trailer, and MemoryStream.ToArray still
                // returns the data after the stream has been closed along with it.
                GZipOutputStream gzip = new GZipOutputStream(ms);
                    gzip.Write(dataToSend, 0, dataToSend.Length);
                    gzip.Flush();
                    gzip.Close();
                compressed = ms.ToArray();
            }

            if(compressed == null)
            {
                // nie udaio sie skompresowac
                return null;
            }

            if(compressed.Length > 134217728)
            {
                // przekroczyliśmy 128 MB 
                _errorReturned = true;
                _errorCode = AuthorisationTools.ERR_FILETOBIG;
                return null;

            }
            // BinaryWriter.Write of a byte array writes only the raw bytes, so the layout is the
            // header integers, then the compressed body, then the single byte 4.
            using (MemoryStream ostr = new MemoryStream())
            {
                using(BinaryWriter bw = new BinaryWriter(ostr))
                {
                    bw.Write(AuthorisationTools.intBinaryToByteArray(973078528));
                    bw.Write(AuthorisationTools.intBinaryToByteArray(0));
                    bw.Write(AuthorisationTools.intBinaryToByteArray(0));
                    bw.Write(AuthorisationTools.intBinaryToByteArray(0));
                    bw.Write(AuthorisationTools.intBinaryToByteArray((int)type));
                    bw.Write(AuthorisationTools.intBinaryToByteArray(compressed.Length));
                    bw.Write(compressed);
                    bw.Write((byte)4);
                }
                
                return ostr.ToArray();
            }



        }
	}

    /// <summary>
    /// The numeric value of the type is what goes into the request header.
    /// </summary>
    public enum StatsType { STATS = 1, ERRORS = 2 };
}
