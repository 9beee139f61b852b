/*
 * These UI tests open MainForm on the sample database and choose "paracetamol" in the search list.
 * One reorders the grid through a sort menu item, the other through the grid's protected
 * column-header click handler called by reflection. Each then checks the saved SortType setting,
 * the sort button's two-line text and the order of one grid column.
 */
using System.Reflection;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using torteNia.Properties;
using torteNia.UI.Controls;
using torteNia.UI.Forms;
using Xunit;

namespace torteNia.Tests
{
    public class GridSortTests
    {
        [Fact]
        public void SortMenu_SortsByTheChosenKey_AndSaysSo()
        {
            TestDatabase.Create(TestDatabase.Sample);
            using (MainForm form = TestForms.OpenMainForm())
            {
                TestForms.Choose(TestForms.Field<SearchListPanel>(form, "searchListPanel1"), "paracetamol");

                // Menu item 4 stores SortType 4 and sorts by price. The 6.00 row is placed by its
                // refunded price, not its retail one.
                TestForms.Field<KryptonContextMenuItem>(form, "kryptonContextMenuItem4").PerformClick();

                Assert.Equal(4, Settings.Default.SortType);
                Assert.Equal("Sortuj wg:\nceny", TestForms.Field<MenuDropButton>(form, "menuDropButton3").Text);
                Assert.Equal(new[] { "10 szt.", "50 szt.", "20 szt.", "100 ml" }, // 5.50, 6.00 refunded, 8.00, 9.99
                    TestForms.Column(TestForms.Field<SortedDataGridView>(form, "kryptonDataGridView1"), "pack"));
            }
        }

        [Fact]
        public void ColumnHeaderClick_SortsByTheColumn_AndTheMenuSaysKolumny()
        {
            TestDatabase.Create(TestDatabase.Sample);
            using (MainForm form = TestForms.OpenMainForm())
            {
                SortedDataGridView grid = TestForms.Field<SortedDataGridView>(form, "kryptonDataGridView1");
                TestForms.Choose(TestForms.Field<SearchListPanel>(form, "searchListPanel1"), "paracetamol");
                // OnColumnHeaderMouseClick is protected in DataGridView, so it is fetched
                // non-public and invoked on the grid instance.
                MethodInfo headerClick = typeof(DataGridView).GetMethod("OnColumnHeaderMouseClick", BindingFlags.Instance | BindingFlags.NonPublic);
                // Row index -1 marks the click as one on the header of the "form" column.
                DataGridViewCellMouseEventArgs click = new DataGridViewCellMouseEventArgs(grid.Columns["form"].Index, -1, 5, 5,
                    new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));

                // The first click sorts ascending: "syrop" before "tabl. powl.". The copy is taken
                // before the second click.
                headerClick.Invoke(grid, new object[] { click });
                string[] ascending = TestForms.Column(grid, "form");
                // A second click on the same header reverses the order.
                headerClick.Invoke(grid, new object[] { click });

                Assert.Equal(new[] { "syrop", "tabl. powl.", "tabl. powl.", "tabl. powl." }, ascending);
                Assert.Equal(new[] { "tabl. powl.", "tabl. powl.", "tabl. powl.", "syrop" }, TestForms.Column(grid, "form"));
                // Sorting by a header sets SortType to 0, and the button's text then reads
                // "kolumny".
                Assert.Equal(0, Settings.Default.SortType);
                Assert.Equal("Sortuj wg:\nkolumny", TestForms.Field<MenuDropButton>(form, "menuDropButton3").Text);
            }
        }
    }
}
