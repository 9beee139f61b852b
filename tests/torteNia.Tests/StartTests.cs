/*
 * Builds a database with one substance carrying two names, one trade name and one item, then opens
 * MainForm. It checks that the combined index lists all three names and the trade-name index lists
 * only the trade name.
 */
using System.Linq;
using torteNia.DAL.Types;
using torteNia.UI.Controls;
using torteNia.UI.Forms;
using Xunit;

namespace torteNia.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainForm_LoadsTheDatabase_AndFillsTheIndexLists()
        {
            TestDatabase.Create(@"
                INSERT INTO substs VALUES (10, 'paracetamol', 'Paracetamolum', NULL, NULL, 0, 1);
                INSERT INTO tradenames VALUES (20, 'Apap', NULL, 0, 1);
                INSERT INTO forms VALUES (1, 'tabl.');
                INSERT INTO items VALUES (30, 20, 10, 1, 1, '500 mg', NULL, '10 szt.', 0, 5.5, 1, 1, 1, 0, 1);");

            using (MainForm form = TestForms.OpenMainForm())
            {
                string[] uni = TestForms.List(TestForms.Field<SearchPanel>(form, "searchPanel1")).Items.Cast<MedsListItem>().Select(item => item.Text).ToArray();
                string[] names = TestForms.List(TestForms.Field<SearchListPanel>(form, "searchListPanel2")).Items.Cast<MedsListItem>().Select(item => item.Text).ToArray();

                // Both sides are sorted, so the check ignores the order in which the panel lists
                // its entries.
                Assert.Equal(new[] { "Apap", "Paracetamolum", "paracetamol" }.OrderBy(text => text), uni.OrderBy(text => text));
                Assert.Equal(new[] { "Apap" }, names);
            }
        }
    }
}
