/*
 * These UI tests open MainForm on the sample database and choose "paracetamol" in the search list.
 * One checks the grid's first order, narrows it through the form filter and clears the filter
 * again. The other follows the single "see also" menu item to a related substance. The grid's
 * columns are read by name through TestForms.Column after each step.
 */
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using torteNia.UI.Controls;
using torteNia.UI.Forms;
using Xunit;

namespace torteNia.Tests
{
    public class PreparationsTests
    {
        [Fact]
        public void ChoosingAnEntry_FillsTheGridInSortOrder_AndTheFiltersNarrowAndClear()
        {
            TestDatabase.Create(TestDatabase.Sample);
            using (MainForm form = TestForms.OpenMainForm())
            {
                DataGridView grid = TestForms.Field<SortedDataGridView>(form, "kryptonDataGridView1");
                DefaultComboBox forms = TestForms.Field<DefaultComboBox>(form, "cbType");

                TestForms.Choose(TestForms.Field<SearchListPanel>(form, "searchListPanel1"), "paracetamol");
                // The rows are read before any filter, in the order the grid first sorts them.
                string[] sorted = TestForms.Column(grid, "pack");
                // The filters drop button is clicked before cbType is set; the form filter then
                // keeps only the syrup, Panadol.
                TestForms.Field<MenuDropButton>(form, "filtersDropButton").PerformClick();
                forms.SelectedItem = "syrop";
                string[] filtered = TestForms.Column(grid, "name");
                // kryptonButton2 clears the filter, so all four rows return.
                TestForms.Field<Button>(form, "kryptonButton2").PerformClick();

                Assert.Equal(new[] { "10 szt.", "50 szt.", "100 ml", "20 szt." }, sorted);
                Assert.Equal(new[] { "Panadol" }, filtered);
                Assert.Equal(new[] { "Apap", "Apap", "Panadol", "Saridon" }, TestForms.Column(grid, "name"));
            }
        }

        [Fact]
        public void SeeAlso_ChoosingARelatedSubstance_ListsItsPreparations()
        {
            TestDatabase.Create(TestDatabase.Sample);
            using (MainForm form = TestForms.OpenMainForm())
            {
                TestForms.Choose(TestForms.Field<SearchListPanel>(form, "searchListPanel1"), "paracetamol");
                // Single throws unless the see-also menu holds exactly one item for paracetamol.
                KryptonContextMenuItem related = TestForms.Field<KryptonContextMenuItems>(form, "seeAlsoContextMenuItems").Items.Single();

                // Clicking the related composite replaces the grid with that substance's
                // preparations, here only Saridon.
                related.PerformClick();

                Assert.Equal("Paracetamolum + Coffeinum", related.Text);
                Assert.Equal(new[] { "Saridon" }, TestForms.Column(TestForms.Field<SortedDataGridView>(form, "kryptonDataGridView1"), "name"));
            }
        }
    }
}
