/*
 * Gives every test a fresh SQLite file at the path the program's manager uses, built from
 * schema.sql plus the test's INSERT statements. All tests share this one file and the single
 * manager from AppContext, so test parallelization is turned off for the assembly. Create must run
 * before a form is opened or Load is called; Load then fills the manager's lists in the order
 * given here.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using torteNia.DAL.Managers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace torteNia.Tests
{
    /// <summary>
    /// Builds the program's database (/usr/share/torteNia under Mono) from the shipped schema and
    /// a test's rows, with an empty lists' cache, and points the program's manager at it.
    /// </summary>
    internal static class TestDatabase
    {
        public static readonly string DataDir =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "torteNia");

        /// <summary>
        /// Create deletes and rebuilds this file for each test.
        /// </summary>
        public static readonly string FilePath = Path.Combine(DataDir, "meds_all_data.db");

        /// <summary>A substance, a composite one that holds it, three trade names, four items and a refund.</summary>
        public const string Sample = @"
            INSERT INTO substs VALUES (10, 'paracetamol', 'Paracetamolum', 'Paracetamolum', NULL, 0, 1);
            INSERT INTO substs VALUES (11, 'kofeina', 'Coffeinum', NULL, NULL, 0, 1);
            INSERT INTO substs VALUES (12, 'paracetamol + kofeina', 'Paracetamolum + Coffeinum', NULL, NULL, 0, 1);
            INSERT INTO substdepends VALUES (1, 12, 10);
            INSERT INTO substdepends VALUES (2, 12, 11);
            INSERT INTO tradenames VALUES (20, 'Apap', NULL, 0, 1);
            INSERT INTO tradenames VALUES (21, 'Panadol', NULL, 0, 1);
            INSERT INTO tradenames VALUES (22, 'Saridon', NULL, 0, 1);
            INSERT INTO forms VALUES (1, 'tabl. powl.');
            INSERT INTO forms VALUES (2, 'syrop');
            INSERT INTO firms VALUES (1, 'US Pharmacia', 1);
            INSERT INTO firms VALUES (2, 'Bayer', 1);
            INSERT INTO rp_names VALUES (1, 'bez recepty', 'OTC', 'lek wydawany bez recepty');
            INSERT INTO rp_names VALUES (2, 'na receptę', 'Rp', 'lek wydawany na receptę');
            INSERT INTO refund_kind_names VALUES (3, '50%', 'odpłatność 50%');
            INSERT INTO decrees VALUES (21, 'obwieszczenie 21');
            INSERT INTO items VALUES (30, 20, 10, 1, 1, '500 mg', NULL, '50 szt.', 0, 12.0, 1, 1, 1, 0, 1);
            INSERT INTO items VALUES (31, 20, 10, 1, 1, '500 mg', NULL, '10 szt.', 0, 5.5, 1, 1, 1, 0, 1);
            INSERT INTO items VALUES (32, 21, 10, 1, 2, '120 mg/5 ml', NULL, '100 ml', 0, 9.99, 1, 1, 2, 0, 1);
            INSERT INTO items VALUES (33, 22, 12, 2, 1, '250 mg + 50 mg', NULL, '20 szt.', 0, 8.0, 1, 1, 1, 0, 1);
            INSERT INTO refunds VALUES (1, 30, 21, '21', 3, NULL, 10.0, 6.0);";

        /// <summary>
        /// Makes a new database of the schema and the rows, and empties the lists' cache.
        /// </summary>
        public static void Create(string rows)
        {
            // A file here means an earlier test used the database. The manager's connection is
            // closed and the tree it handed out is removed before the file is replaced.
            if (File.Exists(FilePath))
            {
                AppContext.GetMedsManager().Close(true);
                AppContext.GetMedsManager().GetAtcTree().Remove(); // from an earlier test's window
            }

            // CreateDirectory does nothing if the folder exists, and File.Delete does not throw
            // when the file is absent, so the first run needs no special case.
            Directory.CreateDirectory(DataDir);
            File.Delete(FilePath);
            string cache = Path.Combine(DataDir, "cache");
            // Only the .dat files in the cache folder are removed; other files and the folder
            // itself stay.
            if (Directory.Exists(cache))
                foreach (string file in Directory.GetFiles(cache, "*.dat"))
                    File.Delete(file);

            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + FilePath))
            {
                conn.Open();
                using (SQLiteCommand cmd = conn.CreateCommand())
                {
                    // The schema and the rows run as one batch, rows after the schema, so the
                    // tables exist before the inserts. A failing statement throws here and fails
                    // the test.
                    cmd.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")) + rows;
                    cmd.ExecuteNonQuery();
                }
            }
            // Reopens the shared manager's connection if it is not already open.
            DbConnection connection = AppContext.GetMedsManager().GetConnection();
            if (connection.State != ConnectionState.Open)
                connection.Open();
        }

        /// <summary>
        /// Loads the lists as MainForm's background load does.
        /// </summary>
        public static IMedsManager Load()
        {
            // Returns the shared manager after filling its caches, not a new one. MergeUniList
            // runs after all the Cache calls.
            IMedsManager manager = AppContext.GetMedsManager();
            manager.CacheCommons();
            manager.CacheOther();
            manager.CacheATC();
            manager.CacheSubsts();
            manager.CacheTradeNames();
            manager.CacheSubstDepends();
            manager.MergeUniList();
            return manager;
        }
    }
}
