/*
 * The tests clear the update files, write numbered ones through UpdateDialogTests' helpers, run
 * ProcessUpdate.Update and look at the database and the files left over. The successful runs apply
 * every file in number order, delete all of them and return true. A file that does not parse makes
 * Update return false; the earlier file's rows are rolled back, the timestamp stays 0 and every
 * file stays on disk. The row payload types used are 13 for items, 27 for banners with a blob, 26
 * for trade names and 2 for deletions.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using torteNia.Actualisation;
using Xunit;

namespace torteNia.Tests
{
    /// <summary>
    /// ProcessUpdate.Update on the files that DownloadUpdate leaves in /usr/share/torteNia/update:
    /// update%06d.dat, a 4-byte payload type, then the timestamp's 20 characters or [4-byte length][row] records.
    /// </summary>
    public class ProcessUpdateTests : IDisposable
    {
        private static readonly string UpdateDir = Path.Combine(TestDatabase.DataDir, "update");
        /// <summary>
        /// Text fields are encoded in windows-1250, so Polish letters such as "ł" take one byte
        /// each.
        /// </summary>
        private static readonly Encoding Windows1250 = Encoding.GetEncoding("windows-1250");

        public ProcessUpdateTests()
        {
            // Dispose also runs from the constructor, so files left by an earlier test cannot join
            // this test's update.
            Dispose();
        }

        public void Dispose()
        {
            if (Directory.Exists(UpdateDir))
                foreach (string file in Directory.GetFiles(UpdateDir, "update*.dat"))
                    File.Delete(file);
        }

        /// <summary>A row of a table with a blob: its length, its fields separated by byte 2, the blob last.</summary>
        private static byte[] BlobRow(string fields, byte[] blob)
        {
            // Each '|' in the fields becomes the separator byte 2, and the blob bytes are appended
            // raw after the last separator.
            byte[] row = Windows1250.GetBytes(fields.Replace('|', '\u0002')).Concat(blob).ToArray();
            // The whole record is prefixed with its length as 4 bytes from intBinaryToByteArray.
            return AuthorisationTools.intBinaryToByteArray(row.Length).Concat(row).ToArray();
        }

        private static void Write(int number, int payloadType, params string[] rows)
        {
            UpdateDialogTests.WriteUpdateFile(number, payloadType, UpdateDialogTests.Rows(rows));
        }

        /// <summary>
        /// ExecuteScalar gives the first column of the first row. SQLite returns counts and
        /// integers as long, hence the 0L in the assertions.
        /// </summary>
        private static object Sql(string sql)
        {
            using (DbCommand command = AppContext.GetMedsManager().GetConnection().CreateCommand())
            {
                command.CommandText = sql;
                return command.ExecuteScalar();
            }
        }

        [Fact]
        public void Update_ParsesTheFields_StoresTheBlob_AndDeletesFromEachOfTheDelsTables()
        {
            TestDatabase.Create(TestDatabase.Sample + @"
                INSERT INTO doktop_descs VALUES (1, 100, 2, 'Stary opis.');
                INSERT INTO doktop_descs_kinds VALUES (1, 100, 1);");
            // The blob holds bytes 2 and 0. Getting it back unchanged shows the blob is read as
            // the rest of the row rather than split on byte 2.
            byte[] image = { 0x89, 0x50, 0x4E, 0x47, 2, 0, 255 };
            // One field of this items row is empty and must be stored as NULL, which the
            // contents_idx IS NULL check reads as 1.
            Write(1, 13, "34|21|10|1|2|1%||20 ml|0|7.49|1|1|2|0|1");
            UpdateDialogTests.WriteUpdateFile(2, 27, BlobRow("1|Panadol||1|2|http://www.publisher.example/|Płyn|", image));
            // The deletion "14|100" must remove the rows with value 100 from both doktop_descs and
            // doktop_descs_kinds.
            Write(3, 2, "14|100");

            Assert.True(new ProcessUpdate().Update());

            Assert.Equal("7.49 20 ml 1 2", Sql("SELECT round(retailprice, 2) || ' ' || pack || ' ' || (contents_idx IS NULL) || ' ' || rp_st FROM items WHERE _id = 34"));
            Assert.Equal("Płyn", Sql("SELECT description FROM banners WHERE _id = 1"));
            Assert.Equal(image, (byte[])Sql("SELECT image FROM banners WHERE _id = 1"));
            Assert.Equal(0L, Sql("SELECT (SELECT count(*) FROM doktop_descs) + (SELECT count(*) FROM doktop_descs_kinds)"));
            Assert.Empty(Directory.GetFiles(UpdateDir, "update*.dat"));
        }

        [Fact]
        public void Update_AppliesTheFilesInTheOrderOfTheirNumbers()
        {
            TestDatabase.Create(TestDatabase.Sample);
            // File 1 inserts trade name 23 and file 2 deletes it. A count of 0 is only possible if
            // file 1 ran first.
            Write(1, 26, "23|Płyn Lugola||0|1");
            Write(2, 2, "8|23");

            Assert.True(new ProcessUpdate().Update());

            Assert.Equal(0L, Sql("SELECT count(*) FROM tradenames WHERE _id = 23"));
        }

        [Theory]
        [InlineData(0, null)]                     // a timestamp
        [InlineData(2, "8|brak")]                 // a deletion
        [InlineData(26, "24|Ibuprom||brak|1")]    // a table's row
        public void AFileThatDoesNotParse_RollsEverythingBack_AndAllTheFilesAreKept(int payloadType, string row)
        {
            TestDatabase.Create(TestDatabase.Sample);
            Write(1, 26, "23|Płyn Lugola||0|1");
            // This timestamp is 20 characters long, padded on the left, but is not a date.
            if (row == null)
                UpdateDialogTests.WriteUpdateFile(2, 0, Encoding.ASCII.GetBytes("brak daty".PadLeft(20)));
            else
                Write(2, payloadType, row);

            Assert.False(new ProcessUpdate().Update());

            Assert.Equal(0L, Sql("SELECT count(*) FROM tradenames WHERE _id = 23"));
            Assert.Equal(0L, Sql("SELECT lasttimestamp FROM version"));
            // File 1 parsed and was applied, yet it is kept along with file 2 after the rollback.
            Assert.Equal(2, Directory.GetFiles(UpdateDir, "update*.dat").Length); // the rolled back file 1 too
        }
    }
}
