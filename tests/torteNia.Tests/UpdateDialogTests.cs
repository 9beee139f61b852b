/*
 * Runs the update dialog on update files prepared in the data folder's update directory. It then
 * reads the sample database back to check the applied changes. WriteUpdateFile writes a four-byte
 * payload type followed by the payload, and Rows builds table payloads as length-prefixed records.
 * After the dialog, the trade names must be Apap, Panadol, Ibuprom, with Saridon (22) gone, and
 * the version row must hold the new timestamp.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Windows.Forms;
using torteNia.Actualisation;
using torteNia.UI.Forms;
using Xunit;

namespace torteNia.Tests
{
    public class UpdateDialogTests
    {
        /// <summary>
        /// Writes an update file as DownloadUpdate does: the payload type, then the payload.
        /// </summary>
        internal static void WriteUpdateFile(int number, int payloadType, byte[] payload)
        {
            string dir = Path.Combine(TestDatabase.DataDir, "update");
            Directory.CreateDirectory(dir);
            // The number is zero-padded to six digits, so 2 becomes update000002.dat.
            using (FileStream file = File.Create(Path.Combine(dir, string.Format("update{0:000000}.dat", number))))
            {
                file.Write(AuthorisationTools.intBinaryToByteArray(payloadType), 0, 4);
                file.Write(payload, 0, payload.Length);
            }
        }

        /// <summary>Rows of a table payload: each its length, then its fields separated by byte 2.</summary>
        internal static byte[] Rows(params string[] rows)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                foreach (string row in rows)
                {
                    // In the test strings, '|' stands for separator byte 2, and text is encoded as
                    // windows-1250. For example, "8|22" becomes the four bytes '8', 2, '2', '2',
                    // preceded by the length 4.
                    byte[] bytes = Encoding.GetEncoding("windows-1250").GetBytes(row.Replace('|', '\u0002'));
                    stream.Write(AuthorisationTools.intBinaryToByteArray(bytes.Length), 0, 4);
                    stream.Write(bytes, 0, bytes.Length);
                }
                return stream.ToArray();
            }
        }

        [Fact]
        public void DownloadedUpdate_IsAppliedByTheDialog_WhichClosesWithOK()
        {
            TestDatabase.Create(TestDatabase.Sample);
            // A 20-character, zero-padded ASCII timestamp; the last assert expects it in
            // version.lasttimestamp.
            WriteUpdateFile(2, 0, Encoding.ASCII.GetBytes("1765000000".PadLeft(20, '0')));
            WriteUpdateFile(3, 26, Rows("23|Ibuprom||0|1"));
            WriteUpdateFile(4, 2, Rows("8|22"));

            DialogResult result;
            using (UpdateDialog dialog = new UpdateDialog(true))
                result = dialog.ShowDialog();

            Assert.Equal(DialogResult.OK, result);
            using (SQLiteCommand cmd = (SQLiteCommand)AppContext.GetMedsManager().GetConnection().CreateCommand())
            {
                // Ordering by _id inside the subquery makes the concatenated names come out in a
                // fixed order.
                cmd.CommandText = "select group_concat(name) from (select name from tradenames order by _id)";
                Assert.Equal("Apap,Panadol,Ibuprom", cmd.ExecuteScalar());
                cmd.CommandText = "select lasttimestamp || ' ' || (lastupdate is not null) from version";
                Assert.Equal("1765000000 1", cmd.ExecuteScalar());
            }
        }
    }
}
