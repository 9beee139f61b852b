/*
 * Each test builds a sample database with TestDatabase.Create, adding its own SQL, and then loads
 * it with TestDatabase.Load. Grid then asks the meds manager for the grid rows of one list entry.
 * The assertions cover several things: the five refund price columns and their descriptions, the
 * marks for a refund limited to indications and for decree 22, and MinPrice. They also cover the
 * Rp text and LZ value, trimming of form, dose and pack, and refund kind names read again after a
 * reload. Finally, they check which preparations an FF, GF or NH entry brings. In every test Load
 * runs after Create and before Grid.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using torteNia.DAL.Managers;
using torteNia.DAL.Types;
using Xunit;

namespace torteNia.Tests
{
    /// <summary>GetGridItemsForMedListItem: the refund columns, MinPrice, the Rp text and the filter of each list.</summary>
    public class GridItemsTests
    {
        /// <summary>
        /// Second line of every refund description whose refund row has no disease, as in the first
        /// test. The leading CRLF puts it on its own line under "price zł | short - name".
        /// </summary>
        private const string AllIndications = "\r\nwe wszystkich zarejestrowanych wskazaniach na dzień wydania decyzji";

        /// <summary>The preparations of the entry of the list that has this text, as the grid gets them.</summary>
        private static List<MedGridItem> Grid(MedsListType type, string text)
        {
            // Grid goes through AppContext rather than a returned manager, so it reads whatever
            // TestDatabase.Load last set up.
            IMedsManager manager = AppContext.GetMedsManager();
            // The filter works on a prefix, so "paracetamol" also returns its composites. First
            // with an exact Text match picks the entry itself, and throws if the entry is absent.
            MedsListItem entry = manager.GetFilteredList(type, text).First(item => item.Text == text);
            List<MedGridItem> items = new List<MedGridItem>();
            // The manager fills the list passed by ref. Grid hands it an empty one, so the result
            // holds only this entry's rows.
            manager.GetGridItemsForMedListItem(ref items, entry, type);
            return items;
        }

        /// <summary>
        /// Ids are joined with single spaces in grid order, so the expected strings also check the
        /// order, e.g. "30 31 32".
        /// </summary>
        private static string Ids(List<MedGridItem> items)
        {
            return string.Join(" ", items.Select(item => item.Id));
        }

        [Fact]
        public void EachRefundKind_PutsItsPriceAndDescriptionInItsColumn()
        {
            // The fifth value of each refunds row picks the column: 0 for B, 1 for R, 2 for 30%
            // and 4 for S, with the price last. The 50% column at 6,00 comes from the Sample rows
            // alone.
            TestDatabase.Create(TestDatabase.Sample + @"
                INSERT INTO refund_kind_names VALUES (0, 'B', 'bezpłatny');
                INSERT INTO refund_kind_names VALUES (1, 'R', 'ryczałt');
                INSERT INTO refund_kind_names VALUES (2, '30%', 'odpłatność 30%');
                INSERT INTO refund_kind_names VALUES (4, 'S', 'bezpłatny dla seniorów');
                INSERT INTO refunds VALUES (2, 30, 21, '21', 0, NULL, 10.0, 0.0);
                INSERT INTO refunds VALUES (3, 30, 21, '21', 1, NULL, 10.0, 3.2);
                INSERT INTO refunds VALUES (4, 30, 21, '21', 2, NULL, 10.0, 4.5);
                INSERT INTO refunds VALUES (5, 30, 21, '21', 4, NULL, 10.0, 0.0);");
            TestDatabase.Load();

            MedGridItem apap = Grid(MedsListType.NH, "Apap").Single(item => item.Id == 30);

            // Prices are printed with a decimal comma and two places: 3.2 becomes "3,20" and 0.0
            // becomes "0,00".
            Assert.Equal(new[] { "0,00", "3,20", "4,50", "6,00", "0,00" },
                new[] { apap.BPrice, apap.RPrice, apap.ThirdPrice, apap.HalfPrice, apap.SPrice });
            // Each description is built as price, " zł | ", short kind name, " - ", kind name,
            // then the indications line. For kind 1 at 3.2 that gives "3,20 zł | R - ryczałt" plus
            // AllIndications.
            Assert.Equal(new[]
                {
                    "0,00 zł | B - bezpłatny" + AllIndications, "3,20 zł | R - ryczałt" + AllIndications,
                    "4,50 zł | 30% - odpłatność 30%" + AllIndications, "6,00 zł | 50% - odpłatność 50%" + AllIndications,
                    "0,00 zł | S - bezpłatny dla seniorów" + AllIndications
                },
                new[] { apap.BPriceDesc, apap.RPriceDesc, apap.ThirdPriceDesc, apap.HalfPriceDesc, apap.SPriceDesc });
        }

        [Fact]
        public void APriceLimitedToIndications_HasTheStar_AndDecree22TheHash()
        {
            // The first refund has decree 22, kind 3 and disease 1, so the 50% price gets "#" for
            // the decree and "*" for the disease. The second has decree 21 and disease 2, so the
            // 30% price gets only "*".
            TestDatabase.Create(TestDatabase.Sample + @"
                INSERT INTO refund_kind_names VALUES (2, '30%', 'odpłatność 30%');
                INSERT INTO diseases VALUES (1, 'ból nowotworowy', 1, 1, 0);
                INSERT INTO diseases VALUES (2, 'dzieci do 18 lat', 1, 2, 0);
                INSERT INTO refunds VALUES (2, 31, 22, '22', 3, 1, 10.0, 3.2);
                INSERT INTO refunds VALUES (3, 31, 21, '21', 2, 2, 10.0, 4.0);");
            TestDatabase.Load();

            MedGridItem apap = Grid(MedsListType.NH, "Apap").Single(item => item.Id == 31);

            Assert.Equal("3,20 #*", apap.HalfPrice);
            // The star line names the disease instead of the all-indications text. This disease's
            // line is prefixed with "we wskazaniach:"; the other test disease has no prefix.
            Assert.Equal("3,20 #* zł | 50% - odpłatność 50%\r\n* we wskazaniach: ból nowotworowy", apap.HalfPriceDesc);
            Assert.Equal("4,00*", apap.ThirdPrice);
            // Here the kind name comes from the inserted row for kind 2, while the 50% name above
            // comes from the Sample.
            Assert.Equal("4,00* zł | 30% - odpłatność 30%\r\n* dzieci do 18 lat", apap.ThirdPriceDesc);
        }

        [Fact]
        public void MinPrice_IsTheLowestOfTheRetailAndRefundPrices()
        {
            // Item 30 gets a 3.2 refund even though it is limited to disease 1, and that beats its
            // other prices. Item 31 gets an 8.0 refund above its 5.5 retail price, so retail wins.
            TestDatabase.Create(TestDatabase.Sample + @"
                INSERT INTO diseases VALUES (1, 'ból nowotworowy', 1, 1, 0);
                INSERT INTO refunds VALUES (2, 30, 21, '21', 3, 1, 10.0, 3.2);
                INSERT INTO refunds VALUES (3, 31, 21, '21', 3, NULL, 10.0, 8.0);");
            TestDatabase.Load();

            List<MedGridItem> items = Grid(MedsListType.NH, "Apap");

            // Ids below 32 keep just items 30 and 31, in grid order, so the expected pair reads
            // 3.2 then 5.5.
            Assert.Equal(new[] { 3.2, 5.5 }, items.Where(item => item.Id < 32).Select(item => item.MinPrice));
        }

        [Fact]
        public void RpText_JoinsLz_TheShortRpName_AndThePsychotropicMark()
        {
            // Item 31 is set to lz 1 with no Rp short name, and item 32 to lz NULL. Substance 12
            // is marked psychotropic, which adds ", ℗" after that row's Rp name.
            TestDatabase.Create(TestDatabase.Sample + @"
                UPDATE items SET lz = 1, rp_st = NULL WHERE _id = 31;
                UPDATE items SET lz = NULL WHERE _id = 32;
                UPDATE substs SET psycho = 1 WHERE _id = 12;");
            TestDatabase.Load();

            List<MedGridItem> items = Grid(MedsListType.UNI, "paracetamol");

            Assert.Equal(new[] { "OTC", "LZ", "Rp", "OTC, ℗" }, items.Select(item => item.Rp));
            // A NULL lz gives -1 rather than the value left from the row before, so the third row
            // reads -1 although the second reads 1.
            Assert.Equal(new[] { 0, 1, -1, 0 }, items.Select(item => item.LZ)); // no LZ is not the previous item's
        }

        [Fact]
        public void FormDoseAndPack_LoseTheirTrailingPadding()
        {
            // Only trailing spaces are added: "syrop   ", "120 mg/5 ml " and "100 ml  ". The inner
            // spaces must survive.
            TestDatabase.Create(TestDatabase.Sample + @"
                UPDATE forms SET name = 'syrop   ' WHERE _id = 2;
                UPDATE items SET dose = '120 mg/5 ml ', pack = '100 ml  ' WHERE _id = 32;");
            TestDatabase.Load();

            MedGridItem panadol = Grid(MedsListType.NH, "Panadol").Single(item => item.Id == 32);

            // Joining the three with "|" makes any leftover padding show up inside the expected
            // string.
            Assert.Equal("syrop|120 mg/5 ml|100 ml", panadol.Form + "|" + panadol.Dose + "|" + panadol.Pack);
        }

        [Fact]
        public void RefundKindNames_AreReadAgainWhenTheListsAreReloaded()
        {
            TestDatabase.Create(TestDatabase.Sample);
            // The raw UPDATE runs on the loaded manager's connection, after the refund kind names
            // have already been read once.
            IMedsManager manager = TestDatabase.Load();
            using (DbCommand command = manager.GetConnection().CreateCommand())
            {
                command.CommandText = "UPDATE refund_kind_names SET name = 'odpłatność 50% limitu' WHERE _id = 3";
                command.ExecuteNonQuery();
            }

            // Close(false) followed by Load starts the lists over. The new description shows that
            // the kind names are read again and not kept from the first load.
            manager.Close(false);
            TestDatabase.Load();

            Assert.StartsWith("6,00 zł | 50% - odpłatność 50% limitu\r\n", Grid(MedsListType.NH, "Apap").Single(item => item.Id == 30).HalfPriceDesc);
        }

        [Fact]
        public void Firm_ListsTheFirmsPreparationsForTheSurgery()
        {
            // Item 34 is added with flag values unlike the sample rows. Only item 33 may come back
            // for the FF entry, so item 34 must be left out.
            TestDatabase.Create(TestDatabase.Sample + @"
                INSERT INTO items VALUES (34, 22, 12, 2, 1, '250 mg + 50 mg', NULL, '10 szt.', 0, 5.0, 1, 1, 1, 0, 0);");
            TestDatabase.Load();

            Assert.Equal("33", Ids(Grid(MedsListType.FF, "Bayer")));
        }

        [Fact]
        public void PharmacologicalGroup_ListsThePreparationsOfTheSubstancesItDescribes()
        {
            // Group 5's description text is the list text. descs_pg ties description 100 to group
            // 5, and substance 10 gets description 100, so the group reaches items 30, 31 and 32
            // through that substance.
            TestDatabase.Create(TestDatabase.Sample + @"
                INSERT INTO pharmagrps VALUES (5, 'lek przeciwbólowy', 'Leki przeciwbólowe', 1);
                INSERT INTO descs_pg VALUES (1, 100, 5, 1);
                UPDATE substs SET desc_idx = 100 WHERE _id = 10;");
            TestDatabase.Load();

            Assert.Equal("30 31 32", Ids(Grid(MedsListType.GF, "Leki przeciwbólowe")));
        }

        [Fact]
        public void PharmacologicalGroupWithoutSubstances_ListsNothing()
        {
            // Group 6 has no descs_pg row. Its entry still exists in the GF list but must give an
            // empty grid rather than fail.
            TestDatabase.Create(TestDatabase.Sample + @"
                INSERT INTO pharmagrps VALUES (6, 'lek nasenny', 'Leki nasenne', 1);");
            TestDatabase.Load();

            Assert.Empty(Grid(MedsListType.GF, "Leki nasenne"));
        }

        [Fact]
        public void TradeNameOfAPatchedSubstance_ListsOnlyThePreparationsOfThatName()
        {
            // This test runs without the Sample. Substance 4832 is shared by two trade names, and
            // the NH entry for one of them must not pull in item 50 of the other.
            TestDatabase.Create(@"
                INSERT INTO substs VALUES (4832, 'hydrokortyzon + neomycyna + polimyksyna B', 'Hydrocortisonum + Neomycinum + Polymyxinum B', NULL, NULL, 0, 1);
                INSERT INTO tradenames VALUES (40, 'Otosporin', NULL, 0, 1);
                INSERT INTO tradenames VALUES (41, 'Polydexa', NULL, 0, 1);
                INSERT INTO forms VALUES (1, 'krople do uszu');
                INSERT INTO items VALUES (50, 40, 4832, 1, 1, NULL, NULL, '5 ml', 0, 20.0, 1, 1, 2, 0, 1);
                INSERT INTO items VALUES (51, 41, 4832, 1, 1, NULL, NULL, '10 ml', 0, 25.0, 1, 1, 2, 0, 1);");
            TestDatabase.Load();

            Assert.Equal("51", Ids(Grid(MedsListType.NH, "Polydexa")));
        }
    }
}
