/*
 * These tests cover the on-disk cache of the lists. A test loads the sample database, changes it
 * behind the cache with raw SQL, closes the manager and loads again. If version.lastupdate is
 * unchanged, the lists must come back as first written. If it was raised, they are rebuilt and the
 * cache file records the new value on its first line.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using torteNia.DAL.Managers;
using torteNia.DAL.Types;
using Xunit;

namespace torteNia.Tests
{
    /// <summary>CachedSqliteManager: the lists' cache in /usr/share/torteNia/cache.</summary>
    public class ListsCacheTests
    {
        private static void Sql(string sql)
        {
            // Sql goes through AppContext's current manager, which after TestDatabase.Load is the
            // one just loaded.
            using (DbCommand command = AppContext.GetMedsManager().GetConnection().CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Lists covers the UNI, NM and NH lists and the see-also lists of substances 10 and 12.
        /// Each entry becomes "id#substId#type#text", so any change to any field shows up in the
        /// comparison.
        /// </summary>
        private static string Lists(IMedsManager manager)
        {
            IEnumerable<MedsListItem> all = manager.GetFullList(MedsListType.UNI)
                .Concat(manager.GetFullList(MedsListType.NM))
                .Concat(manager.GetFullList(MedsListType.NH))
                .Concat(manager.GetItem(0, 10, 0).SeeAlsoList)
                .Concat(manager.GetItem(0, 12, 0).SeeAlsoList);
            return string.Join("\n", all.Select(item => item.Id + "#" + item.SubstId + "#" + item.Type + "#" + item.Text));
        }

        [Fact]
        public void ListsWrittenToTheCache_ComeBackEqualOnTheNextStart()
        {
            TestDatabase.Create(TestDatabase.Sample);
            IMedsManager manager = TestDatabase.Load();
            string written = Lists(manager);
            // Emptying tradenames and substdepends and renaming every substance would alter every
            // list if it were rebuilt from the database. Equality means the lists came from the
            // cache.
            Sql("DELETE FROM tradenames; DELETE FROM substdepends; UPDATE substs SET name_pl = 'zmieniona ' || _id;");

            manager.Close(false);
            TestDatabase.Load();

            Assert.Equal(written, Lists(manager));
        }

        [Fact]
        public void ADatabaseUpdatedAfterTheCacheWasWritten_RebuildsIt()
        {
            TestDatabase.Create(TestDatabase.Sample);
            IMedsManager manager = TestDatabase.Load();
            // Besides the new trade name and item, lastupdate is raised, which is what makes the
            // next Load rebuild the cache.
            Sql(@"INSERT INTO tradenames VALUES (23, 'Codipar', NULL, 0, 1);
                INSERT INTO items VALUES (34, 23, 10, 1, 1, '500 mg', NULL, '10 szt.', 0, 7.0, 1, 1, 1, 0, 1);
                UPDATE version SET lastupdate = '2024-05-06 07:08:09';");

            manager.Close(false);
            TestDatabase.Load();

            Assert.Contains("Codipar", manager.GetFullList(MedsListType.UNI).Select(item => item.Text));
            // The first line of cache/UNI.dat is the lastupdate value the rebuilt cache was
            // written against.
            Assert.Equal("2024-05-06 07:08:09", File.ReadLines(Path.Combine(TestDatabase.DataDir, "cache", "UNI.dat")).First());
        }
    }
}
