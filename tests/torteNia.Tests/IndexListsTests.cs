/*
 * These tests read AbstractMedsManager's lists straight from a freshly loaded manager, with no
 * form involved. They cover the UNI full list merged from substances and trade names, the patched
 * substances that UNI leaves out, and the prefix filter with its composite entries. They also
 * cover the ATC tree nested by code length. Texts and Shape turn the results into one string, so
 * each expectation checks content and order together.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using torteNia.DAL.Managers;
using torteNia.DAL.Types;
using Xunit;

namespace torteNia.Tests
{
    /// <summary>AbstractMedsManager's lists: the universal index, the prefix filter, the ATC tree.</summary>
    public class IndexListsTests
    {
        /// <summary>
        /// " | " separates the entries, so an extra, missing or misplaced entry changes the string.
        /// </summary>
        private static string Texts(IEnumerable<MedsListItem> items)
        {
            return string.Join(" | ", items.Select(item => item.Text));
        }

        /// <summary>
        /// Recursive: each node's MedsListItem text is followed by its children in parentheses. A
        /// node with two leaf children gives "N02BE(N02BE01 N02BE51)".
        /// </summary>
        private static string Shape(TreeNodeCollection nodes)
        {
            return string.Join(" ", nodes.Cast<TreeNode>().Select(node =>
                ((MedsListItem)node.Tag).Text + (node.Nodes.Count > 0 ? "(" + Shape(node.Nodes) + ")" : "")));
        }

        [Fact]
        public void UniList_MergesSubstancesAndTradeNamesInOrder_WithThoseAfterTheLastTradeName()
        {
            // Substance 14 has no Latin name, so only "wapń" is added for it. tramadol and
            // Tramadolum sort after Saridon, the last trade name, and must still be listed.
            TestDatabase.Create(TestDatabase.Sample + @"
                INSERT INTO substs VALUES (13, 'tramadol', 'Tramadolum', NULL, NULL, 0, 1);
                INSERT INTO substs VALUES (14, 'wapń', NULL, NULL, NULL, 0, 1);");

            // The order ignores case: "Apap" before "Coffeinum" before "kofeina" before "Panadol".
            Assert.Equal("Apap | Coffeinum | kofeina | Panadol | paracetamol | paracetamol + kofeina | Paracetamolum"
                + " | Paracetamolum + Coffeinum | Saridon | tramadol | Tramadolum | wapń", Texts(TestDatabase.Load().GetFullList(MedsListType.UNI)));
        }

        [Fact]
        public void UniList_LeavesOutTheThreePatchedSubstances_ButNotTheirTradeNames()
        {
            // This test has no Sample. Substances 3349, 4378 and 4832 are the patched ones, and
            // lidocaine is a control that stays in both lists.
            TestDatabase.Create(@"
                INSERT INTO substs VALUES (3349, 'mometazon', 'Mometasonum', NULL, NULL, 0, 1);
                INSERT INTO substs VALUES (4378, 'ketokonazol', 'Ketoconazolum', NULL, NULL, 0, 1);
                INSERT INTO substs VALUES (4832, 'hydrokortyzon + neomycyna', 'Hydrocortisonum + Neomycinum', NULL, NULL, 0, 1);
                INSERT INTO substs VALUES (10, 'lidokaina', 'Lidocainum', NULL, NULL, 0, 1);
                INSERT INTO tradenames VALUES (40, 'Nizoral', NULL, 0, 1);
                INSERT INTO tradenames VALUES (41, 'Xylocaine', NULL, 0, 1);
                INSERT INTO items VALUES (50, 40, 4378, 1, 1, '2%', NULL, '60 g', 0, 20.0, 1, 1, 1, 0, 1);
                INSERT INTO items VALUES (51, 41, 10, 1, 1, '1%', NULL, '20 ml', 0, 15.0, 1, 1, 1, 0, 1);");
            IMedsManager manager = TestDatabase.Load();

            // Nizoral is the trade name of the left-out ketoconazole and still shows up in UNI.
            Assert.Equal("Lidocainum | lidokaina | Nizoral | Xylocaine", Texts(manager.GetFullList(MedsListType.UNI)));
            // The NM list keeps all four Latin names, patched substances included.
            Assert.Equal("Hydrocortisonum + Neomycinum | Ketoconazolum | Lidocainum | Mometasonum",
                Texts(manager.GetFullList(MedsListType.NM)));
        }

        [Fact]
        public void FilteredUni_MatchesThePrefixOfSubstancesAndTradeNamesWhateverTheCase()
        {
            TestDatabase.Create(TestDatabase.Sample + @"
                INSERT INTO substs VALUES (13, 'apomorfina', 'Apomorphinum', NULL, NULL, 0, 1);");

            // "AP" matches Apap, apomorfina and Apomorphinum whatever their case. Names that only
            // contain "ap" further in are not listed.
            Assert.Equal("Apap | apomorfina | Apomorphinum", Texts(TestDatabase.Load().GetFilteredList(MedsListType.UNI, "AP")));
        }

        [Fact]
        public void FilteredUni_AddsTheCompositesUnderTheSimpleSubstance()
        {
            TestDatabase.Create(TestDatabase.Sample);

            // The composite Paracetamolum + Coffeinum does not begin with "kof" but follows
            // kofeina as a composite of it.
            Assert.Equal("kofeina | Paracetamolum + Coffeinum", Texts(TestDatabase.Load().GetFilteredList(MedsListType.UNI, "kof")));
        }

        [Fact]
        public void FilteredUni_ListsACompositeThatMatchesThePrefixOnce()
        {
            TestDatabase.Create(TestDatabase.Sample);

            // The composites begin with the prefix themselves and also contain paracetamol, yet
            // each is listed once.
            Assert.Equal("paracetamol | paracetamol + kofeina | Paracetamolum | Paracetamolum + Coffeinum",
                Texts(TestDatabase.Load().GetFilteredList(MedsListType.UNI, "paracetamol")));
        }

        [Fact]
        public void AtcTree_NestsTheCodesByTheirLength()
        {
            // Codes of 1, 3, 4, 5 and 7 characters are used. N02BG must land under N02B next to
            // N02BE, and N03 under N next to N02.
            TestDatabase.Create(@"
                INSERT INTO atc VALUES (1, 'N', 'Układ nerwowy', NULL, 1);
                INSERT INTO atc VALUES (2, 'N02', 'Leki przeciwbólowe', NULL, 1);
                INSERT INTO atc VALUES (3, 'N02B', 'Inne leki przeciwbólowe i przeciwgorączkowe', NULL, 1);
                INSERT INTO atc VALUES (4, 'N02BE', 'Anilidy', NULL, 1);
                INSERT INTO atc VALUES (5, 'N02BE01', 'Paracetamol', NULL, 1);
                INSERT INTO atc VALUES (6, 'N02BE51', 'Paracetamol, połączenia', NULL, 1);
                INSERT INTO atc VALUES (7, 'N02BG', 'Inne', NULL, 1);
                INSERT INTO atc VALUES (8, 'N03', 'Leki przeciwpadaczkowe', NULL, 1);
                INSERT INTO atc VALUES (9, 'R', 'Układ oddechowy', NULL, 1);");

            Assert.Equal("N(N02(N02B(N02BE(N02BE01 N02BE51) N02BG)) N03) R", Shape(TestDatabase.Load().GetAtcTree().Nodes));
        }
    }
}
