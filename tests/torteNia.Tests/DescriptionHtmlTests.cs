/*
 * Checks the HTML that the medicines manager builds for a preparation and for a substance. Each
 * test adds rows to the sample database and loads a manager from it. It then compares the page's
 * text, with the tags stripped by Text, against the expected phrases.
 */
using System.Linq;
using System.Text.RegularExpressions;
using torteNia.DAL.Managers;
using torteNia.DAL.Types;
using Xunit;

namespace torteNia.Tests
{
    /// <summary>GetItemDescription and GetSubstDescription: what their HTML holds.</summary>
    public class DescriptionHtmlTests
    {
        /// <summary>The text of the HTML, each tag a space, the spaces collapsed.</summary>
        private static string Text(string html)
        {
            // For example, "<td>a</td><td>b</td>" becomes " a  b  " and then "a b", so the cells
            // of one row read as words joined by single spaces.
            return Regex.Replace(Regex.Replace(html, "<[^>]*>", " "), @"\s+", " ").Trim();
        }

        [Fact]
        public void ItemDescription_HoldsTheRowsOfTheRefunds_TheLimitToIndications_AndTheAvailability()
        {
            TestDatabase.Create(TestDatabase.Sample + @"
                INSERT INTO diseases VALUES (1, 'ból nowotworowy', 1, 1, 0);
                INSERT INTO refunds VALUES (2, 30, 22, '22', 3, 1, 10.0, 3.2);");
            IMedsManager manager = TestDatabase.Load();

            string html = manager.GetItemDescription(30, "paracetamol", -1, false);
            // Splitting on the row end makes each element the text of one table row; the element
            // after the last "</tr>" holds whatever follows the table.
            string[] rows = html.Split(new[] { "</tr>" }, System.StringSplitOptions.None).Select(Text).ToArray();

            Assert.Contains("nazwa handlowa Apap", rows);
            Assert.Contains("odpłatność 50% (do wysokości limitu) 6,00 zł - we wszystkich zarejestrowanych wskazaniach na dzień wydania decyzji", rows);
            // The refund row added above gives a second odpłatność row. Its value 3.2 is expected
            // as "3,20 zł", marked # and limited to the disease inserted with it.
            Assert.Contains("odpłatność 50% (do wysokości limitu) 3,20 zł # - we wskazaniach: ból nowotworowy", rows);
            Assert.Contains("dostępność OTC - lek wydawany bez recepty", rows);
            Assert.Contains("Charakterystyka Produktu Leczniczego pobierz z URPL", rows);
            // The footnote that explains # is the last table row, so it lands in the next-to-last
            // element of the split.
            Assert.StartsWith("# - Lek może zostać wydany tak jak preparat refundowany", rows[rows.Length - 2]);
        }

        [Fact]
        public void ItemDescription_WithoutAFullOne_EndsWithTheShortDescription()
        {
            TestDatabase.Create(TestDatabase.Sample + @"
                INSERT INTO items_descs VALUES (1, 31, 200);
                INSERT INTO doktop_descs_kinds VALUES (1, 200, 4);
                INSERT INTO doktop_descs VALUES (1, 200, 2, 'Doustnie 1 tabl. co 6 h.<B>PW.</B>Nadwrażliwość.');");
            IMedsManager manager = TestDatabase.Load();
            // GetItem supplies the name and the short-description index that are then passed to
            // GetItemDescription.
            SubstAndItemInfo item = manager.GetItem(31, 10, 0);

            string html = manager.GetItemDescription(31, item.NamePl, item.ItemShortDescIdx, false);

            // The <B>PW.</B> marker splits the stored text: the part before it is expected under
            // "Wskazania /Dawkowanie", the part after it under "Przeciwwskazania".
            Assert.EndsWith("Wskazania /Dawkowanie Doustnie 1 tabl. co 6 h. Przeciwwskazania Nadwrażliwość.", Text(html));
        }

        [Fact]
        public void SubstDescription_HoldsItsDescription_ThenThoseOfItsSimpleAndCompositePreparations()
        {
            TestDatabase.Create(TestDatabase.Sample + @"
                UPDATE substs SET desc_idx = 300 WHERE _id = 10;
                INSERT INTO doktop_descs VALUES (1, 300, 2, 'Hamuje cyklooksygenazę.');
                INSERT INTO pharmagrps VALUES (5, 'lek przeciwbólowy', 'Leki przeciwbólowe', 1);
                INSERT INTO descs_pg VALUES (1, 300, 5, 1);
                INSERT INTO descs_atc VALUES (1, 300, 'N02BE01');
                INSERT INTO items_descs VALUES (1, 30, 301);
                INSERT INTO items_descs VALUES (2, 33, 302);
                INSERT INTO doktop_descs_kinds VALUES (1, 301, 3);
                INSERT INTO doktop_descs_kinds VALUES (2, 302, 3);
                INSERT INTO doktop_descs VALUES (2, 301, 8, '1 tabl. co 6 h.');
                INSERT INTO doktop_descs VALUES (3, 302, 8, '1 tabl. 3 razy dziennie.');");

            string html = TestDatabase.Load().GetSubstDescription(10, MedsItemType.SUBST);

            // Assert.Equal on the whole text fixes the order: the substance names, the group's
            // plural name, the ATC code and the action text. Then come the dosages, with the
            // simple preparation Apap before the composite Saridon.
            Assert.Equal("paracetamol Paracetamolum Leki przeciwbólowe N02BE01 Działanie Hamuje cyklooksygenazę."
                + " Informacje dodatkowe dla wybranych preparatów preparaty proste Apap Dawkowanie: 1 tabl. co 6 h."
                + " preparaty złożone Saridon Dawkowanie: 1 tabl. 3 razy dziennie.", Text(html));
        }
    }
}
