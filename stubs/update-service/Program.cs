// Stands in for the vendor's update and licence service (issue 9), which no machine here reaches.
// It speaks the packets that AuthorisationManager, StatsSender, CheckForUpdatesManager and
// DownloadUpdate write and read: it never grants a licence nor sends medicines' data, answers
// the update check with the version and decree given on its command line, keeps the statistics
// it receives, and serves a placeholder setupleki.exe.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;
using torteNia.Actualisation;
using torteNia.Utils;

namespace UpdateService
{
    public static class Program
    {
        private const string ServicePath = "/webService1/updateService";
        private const string InstallerPath = "/s/rennemex/setupleki.exe";
        private const string Usage =
            "usage: update-service [--port N] [--version N] [--decree N] [--stats-dir DIR]";

        private static int newestVersion = 22002;
        private static int newestDecree = 0;
        private static string statsDir = "/tmp/torteNia-update-service/stats";
        private static int statsCount;

        public static int Main(string[] args)
        {
            int port = 8099;
            try
            {
                for (int i = 0; i < args.Length; i += 2)
                {
                    if (i + 1 >= args.Length)
                    {
                        throw new ArgumentException("missing value for " + args[i]);
                    }
                    string value = args[i + 1];
                    switch (args[i])
                    {
                        case "--port":
                            port = int.Parse(value, CultureInfo.InvariantCulture);
                            break;
                        case "--version":
                            newestVersion = int.Parse(value, CultureInfo.InvariantCulture);
                            break;
                        case "--decree":
                            newestDecree = int.Parse(value, CultureInfo.InvariantCulture);
                            break;
                        case "--stats-dir":
                            statsDir = value;
                            break;
                        default:
                            throw new ArgumentException("unknown argument " + args[i]);
                    }
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("update-service: " + e.Message);
                Console.Error.WriteLine(Usage);
                return 2;
            }

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture) + "/");
            listener.Start();
            Console.WriteLine("update-service: listening on http://127.0.0.1:{0}/ (version {1}, decree {2}, stats in {3})",
                port, newestVersion, newestDecree, statsDir);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("update-service: " + e.Message);
                    context.Response.Abort();
                }
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            if (request.HttpMethod == "POST" && path == ServicePath)
            {
                byte[] body;
                using (var ms = new MemoryStream())
                {
                    request.InputStream.CopyTo(ms);
                    body = ms.ToArray();
                }
                Send(context.Response, 200, Answer(body));
            }
            else if (request.HttpMethod == "GET" && path == InstallerPath)
            {
                Console.WriteLine("update-service: GET " + path);
                Send(context.Response, 200,
                    File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "setupleki.exe")));
            }
            else
            {
                Console.WriteLine("update-service: 404 " + request.HttpMethod + " " + path);
                Send(context.Response, 404, new byte[0]);
            }
        }

        private static void Send(HttpListenerResponse response, int status, byte[] data)
        {
            response.StatusCode = status;
            response.ContentType = "application/octet-stream";
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.Close();
        }

        private static byte[] Answer(byte[] body)
        {
            int command = body.Length >= 4
                ? AuthorisationTools.ByteArrayToIntBinary(body, 0) & AuthorisationTools.RES_CMD_MASK
                : 0;
            switch (command)
            {
                case AuthorisationTools.RES_CMD_AUTHPHONE2WITHSPECS:
                    Console.WriteLine("update-service: licence request refused");
                    return Header(AuthorisationTools.RES_CMD_ERROR | AuthorisationTools.ERR_UNKNOWINVALID_LIC);
                case AuthorisationTools.RES_CMD_GETPHARMA:
                case AuthorisationTools.RES_CMD_GETPHARMARETR:
                    Console.WriteLine("update-service: data request refused");
                    return Header(AuthorisationTools.RES_CMD_ERROR | AuthorisationTools.ERR_UNKNOWINVALID_LIC);
                case AuthorisationTools.RES_CMD_GAMBITVERPHONE:
                    Console.WriteLine("update-service: update check answered");
                    return UpdateCheckAnswer();
                case AuthorisationTools.RES_CMD_STATS2:
                    return SaveStats(body)
                        ? Header(AuthorisationTools.RES_CMD_STATS2)
                        : Header(AuthorisationTools.RES_CMD_ERROR | AuthorisationTools.ERR_UNKNOWN);
                default:
                    Console.WriteLine("update-service: unknown command {0:X8}", command);
                    return Header(AuthorisationTools.RES_CMD_ERROR | AuthorisationTools.ERR_UNKNOWN);
            }
        }

        // The 8-byte answer header: the command (with an error code in its low 16 bits), then 0.
        private static byte[] Header(int command)
        {
            var header = new byte[8];
            Array.Copy(AuthorisationTools.intBinaryToByteArray(command), header, 4);
            return header;
        }

        // Header, the fields "0", version, decree, "0" each ended by the separator, and the
        // CRC-32 of all that as the trailer.
        private static byte[] UpdateCheckAnswer()
        {
            string sep = AuthorisationTools.charFieldSep.ToString();
            string fields = "0" + sep
                + newestVersion.ToString(CultureInfo.InvariantCulture) + sep
                + newestDecree.ToString(CultureInfo.InvariantCulture) + sep
                + "0" + sep;
            using (var ms = new MemoryStream())
            {
                ms.Write(Header(AuthorisationTools.RES_CMD_GAMBITVERPHONE), 0, 8);
                byte[] fieldBytes = Encoding.UTF8.GetBytes(fields);
                ms.Write(fieldBytes, 0, fieldBytes.Length);
                var crc = new CRC();
                foreach (byte b in ms.ToArray())
                {
                    crc.updateCRC(b);
                }
                ms.Write(AuthorisationTools.intBinaryToByteArray(crc.getFinalCRC()), 0, 4);
                return ms.ToArray();
            }
        }

        // The request: command, three zero ints, the stats type, the gzip length, the gzip data.
        private static bool SaveStats(byte[] body)
        {
            try
            {
                if (body.Length < 24)
                {
                    throw new InvalidDataException("stats request too short");
                }
                int type = AuthorisationTools.ByteArrayToIntBinary(body, 16);
                int length = AuthorisationTools.ByteArrayToIntBinary(body, 20);
                if (length < 0 || length > body.Length - 24)
                {
                    throw new InvalidDataException("stats length " + length + " past the request");
                }
                byte[] xml;
                using (var gzip = new GZipInputStream(new MemoryStream(body, 24, length)))
                using (var ms = new MemoryStream())
                {
                    gzip.CopyTo(ms);
                    xml = ms.ToArray();
                }
                Directory.CreateDirectory(statsDir);
                statsCount++;
                string file = Path.Combine(statsDir, string.Format(CultureInfo.InvariantCulture,
                    "stats-{0:yyyyMMdd-HHmmss}-{1:D3}-type{2}.xml", DateTime.Now, statsCount, type));
                File.WriteAllBytes(file, xml);
                Console.WriteLine("update-service: statistics saved to " + file);
                return true;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("update-service: statistics refused: " + e.Message);
                return false;
            }
        }
    }
}
