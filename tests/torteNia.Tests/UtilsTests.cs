/*
 * Tests for three helpers. The grid filter lists built from items, the statistics saved between
 * starts and read back with a token, and the conversion of symbol-font markup and HTML entities
 * into plain text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using torteNia.DAL.Types;
using torteNia.Utils;
using Xunit;

namespace torteNia.Tests
{
    /// <summary>FiltersManager with NumberComparer: the values of the grid's filters.</summary>
    public class FiltersManagerTests
    {
        /// <summary>
        /// Each argument is "dose|form|pack", for example "10 mg|tabl.|100 szt."; an argument with
        /// fewer than three parts throws.
        /// </summary>
        private static List<MedGridItem> Items(params string[] doseFormPack)
        {
            return doseFormPack.Select(item => item.Split('|'))
                .Select(item => new MedGridItem { Dose = item[0], Form = item[1], Pack = item[2] }).ToList();
        }

        [Fact]
        public void DosesAndPacks_AreGroupedAndOrderedAsNumbers_AfterAll()
        {
            // The two "10 mg" doses collapse into one entry, and doses sort by number with a
            // decimal comma: 2,5 before 5 before 10. A plain string sort would put "10 mg" first.
            // Each list begins with its "all" entry.
            Dictionary<FilterType, List<string>> filters = FiltersManager.PopulateFilters(
                Items("10 mg|tabl.|100 szt.", "2,5 mg|tabl.|20 szt.", "5 mg|tabl.|10 szt.", "10 mg|tabl.|20 szt."));

            Assert.Equal(new[] { "wszystkie dawki", "2,5 mg", "5 mg", "10 mg" }, filters[FilterType.Dose]);
            Assert.Equal(new[] { "wszystkie opakowania", "10 szt.", "20 szt.", "100 szt." }, filters[FilterType.Pack]);
        }

        [Fact]
        public void Forms_KeepTheirFirstWord()
        {
            Dictionary<FilterType, List<string>> filters = FiltersManager.PopulateFilters(
                Items("500 mg|tabl. powl.|10 szt.", "500 mg|tabl. musujące|10 szt.", "120 mg/5 ml|syrop|100 ml"));

            // "tabl. powl." and "tabl. musujące" both reduce to "tabl.", which then sorts after
            // "syrop".
            Assert.Equal(new[] { "wszystkie postacie", "syrop", "tabl." }, filters[FilterType.Type]);
        }
    }

    /// <summary>StatsManager: the statistics kept for the sponsor between starts.</summary>
    public class StatsManagerTests
    {
        [Fact]
        public void StatsSavedOnClosing_AreReadBackFromTheHexFile_WithTheToken()
        {
            // Clears anything left by earlier tests, so the result holds only the one search
            // entry.
            StatsManager.RemoveStats();
            StatsManager.UpdateStat(StatKind.SearchResult, new Dictionary<string, string> { { "text", "apap" } });
            StatsManager.SaveStats(); // what MainForm does on closing
            ((IList)typeof(StatsManager).GetField("_stats", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear(); // the next start

            // The in-memory list was cleared, so this can only come from the saved file, wrapped
            // with the given token.
            string stats = StatsManager.GetStats("ABC123");
            StatsManager.RemoveStats();

            // The date is matched by pattern because it is the time of the UpdateStat call.
            Assert.Matches("^<\\?xml version=\"1.0\" encoding=\"utf-8\"\\?><stats tkn=\"ABC123\">"
                + "<searchRes date=\"\\d{4}-\\d\\d-\\d\\d \\d\\d:\\d\\d:\\d\\d\" text=\"apap\" /></stats>$", stats);
        }
    }

    /// <summary>StringUtils.ReplaceSymbols and EntitiesToText on what the data hold.</summary>
    public class SymbolsTests
    {
        [Fact]
        public void ReplaceSymbols_TurnsTheSymbolFontsLettersIntoGreek_AndDropsTheTags()
        {
            // Symbol-font b, m and a become β, μ and α. Other tags such as B are dropped but keep
            // their text.
            Assert.Equal("β-karoten 5 μg, α-tokoferol 10 mg",
                StringUtils.ReplaceSymbols("<FONT FACE=\"Symbol\">b</FONT>-karoten 5 <FONT FACE=\"Symbol\">m</FONT>g, "
                    + "<FONT FACE=\"Symbol\">a</FONT>-tokoferol <B>10 mg</B>"));
            // Style blocks are removed together with their content, including line breaks.
            Assert.Equal("Witamina A i E", StringUtils.ReplaceSymbols("<style>\nb { color: red; }\n</style>Witamina A<style>i { }</style> i E"));
        }

        [Fact]
        public void ReplaceEntities_DecodesTheNamedAndTheNumericEntities()
        {
            Assert.Equal("α-β γ 5–10 mg <50 kg> \"x\" & y ≥ 2 €",
                EntitiesToText.ReplaceEntities("&alpha;-&beta;&nbsp;&gamma; 5&ndash;10 mg &lt;50 kg&gt; &quot;x&quot; &amp; y &#8805; 2 &euro;"));
            // &#55296; is U+D800, a lone surrogate, and &#1114112; is U+110000, past the last
            // Unicode code point; both are dropped.
            Assert.Equal("a b c", EntitiesToText.ReplaceEntities("a&#55296;b&#1114112;c"));
        }
    }
}
