/*
 * Appends timestamped records to a log file under the common application data folder, and writes
 * one environment summary record. LogInfo builds that summary from base64-encoded machine, OS and
 * user strings plus processor count and working set, then adds the default proxy address. Each
 * stage catches its own exceptions and logs whatever text it has built, followed by the exception
 * details.
 */
using System;
using System.IO;
using System.Runtime;
using System.Diagnostics;
using torteNia;
using torteNia.Properties;
using System.Windows.Forms;

namespace torteNia.Utils
{
    public class DebugLogger
    {
        /// <summary>
        /// The "torteNia" folder must already exist, because AppendAllText creates the file but not
        /// its directory.
        /// </summary>
        private static string _filePath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "torteNia"), "logall.dat");

        public static void Log(string title, string info)
        {
            // Each record is one CRLF-terminated line, such as "time|INFO\tdata", with the time in
            // the current culture's format.
            File.AppendAllText(_filePath, string.Format("{0}|{1}\t{2}\r\n", DateTime.Now.ToString(), title, info));
        }

        public static void LogInfo()
        {
            string inf = "";
            try
            {
                inf = StringCoding.Base64Encode(Environment.MachineName) + "\t"
                        + StringCoding.Base64Encode(Environment.OSVersion.VersionString + " " + Environment.OSVersion.Version.Major + "." + Environment.OSVersion.Version.Minor) + "\t"
                        + Environment.ProcessorCount + "\t"
                        + StringCoding.Base64Encode(Environment.UserName) + "\t"
                        + Environment.WorkingSet;
            }
            catch (Exception ex)
            {
                // If the first block throws, inf is still empty here, because it is assigned only
                // after the whole concatenation succeeds.
                Log("INFO", inf);
                Log("EXC", ex.Message + "\t" + ex.StackTrace);
                if (ex.InnerException != null)
                {
                    Log("EXC INNER", ex.InnerException.Message + "\t" + ex.InnerException.StackTrace);
                }
            }

            try
            {
                System.Net.WebProxy proxy = System.Net.WebProxy.GetDefaultProxy();
                if (proxy.Address != null)
                {
                    inf += "\tproxy: " + proxy.Address.ToString();
                }
                // On success this is the only INFO line, so a run without exceptions writes
                // exactly one record.
                Log("INFO", inf);
            }
            catch (Exception ex)
            {
                Log("INFO", inf);
                Log("EXC", ex.Message + "\t" + ex.StackTrace);
                if (ex.InnerException != null)
                {
                    Log("EXC INNER", ex.InnerException.Message + "\t" + ex.InnerException.StackTrace);
                }
            }
        }
    }
}
