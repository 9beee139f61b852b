/*
 * These UI tests open MainForm on the sample database and drive the index tabs. One selects an ATC
 * group and checks which preparations fill the grid. Another starts the form with a named index
 * and types a prefix into the search panel. The last hides and shows a tab from the tabs menu and
 * reads the MedsTabsVisible setting. Controls are reached by their field names through
 * TestForms.Field.
 */
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Navigator;
using ComponentFactory.Krypton.Toolkit;
using torteNia.DAL.Types;
using torteNia.Properties;
using torteNia.UI.Controls;
using torteNia.UI.Forms;
using Xunit;

namespace torteNia.Tests
{
    public class IndexTests
    {
        /// <summary>
        /// Items 30 and 32 are linked to N02BE01, a code with no atc row of its own. Choosing N02
        /// must still reach them.
        /// </summary>
        private const string Atc = @"
            INSERT INTO atc VALUES (1, 'N', 'Układ nerwowy', NULL, 1);
            INSERT INTO atc VALUES (2, 'N02', 'Leki przeciwbólowe', NULL, 1);
            INSERT INTO atc VALUES (3, 'N02B', 'Inne leki przeciwbólowe', NULL, 1);
            INSERT INTO items_atc VALUES (1, 30, 'N02BE01');
            INSERT INTO items_atc VALUES (2, 32, 'N02BE01');";

        [Fact]
        public void AtcTree_ChoosingAGroup_ListsItsPreparations()
        {
            TestDatabase.Create(TestDatabase.Sample + Atc);
            using (MainForm form = TestForms.OpenMainForm())
            {
                TreeView tree = TestForms.Field<MedsModule.SearchTreePanel>(form, "searchTreePanel1").Controls.OfType<TreeView>().Single();
                TestForms.Field<KryptonNavigator>(form, "kryptonNavigator1").SelectedPage = TestForms.Field<KryptonPage>(form, "atcTab");

                // Three levels down from the tree's top node lands on N02, as the next assertion
                // shows.
                tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[0];

                Assert.Equal("N02 - Leki przeciwbólowe", tree.SelectedNode.Text);
                Assert.Equal(new[] { "50 szt.", "100 ml" }, TestForms.Column(TestForms.Field<SortedDataGridView>(form, "kryptonDataGridView1"), "pack"));
            }
        }

        [Fact]
        public void SearchTab_SearchesTheIndexThatTheSettingsName()
        {
            TestDatabase.Create(TestDatabase.Sample);
            // The "NH" argument decides which index the search tab filters.
            using (MainForm form = TestForms.OpenMainForm("NH"))
            {
                SearchPanel search = TestForms.Field<SearchPanel>(form, "searchPanel1");

                // In NH, "pa" leaves only Panadol: Apap does not start with it, and paracetamol is
                // a substance, not a trade name.
                search.SearchTextBox.Text = "pa";

                Assert.Equal(new[] { "Panadol" }, TestForms.List(search).Items.Cast<MedsListItem>().Select(item => item.Text));
            }
        }

        [Fact]
        public void TabsMenu_HidesAndShowsAnIndexTab_AndKeepsItInTheSettings()
        {
            TestDatabase.Create(TestDatabase.Sample);
            using (MainForm form = TestForms.OpenMainForm())
            {
                TabControl strip = TestForms.Field<KryptonNavigator>(form, "kryptonNavigator1").Controls.OfType<TabControl>().Single();
                // The menu item is found by its Tag being the nhTab page, the same object whose
                // TabPage is looked up in the strip.
                KryptonContextMenuItem nh = TestForms.Field<KryptonContextMenuItems>(form, "kryptonContextMenuItems1").Items
                    .Single(item => item.Tag == TestForms.Field<KryptonPage>(form, "nhTab"));

                // MedsTabsVisible is a bit mask in which 63 has six bits set. The NH tab is bit 2,
                // so hiding it saves 61.
                nh.PerformClick();
                bool hidden = !strip.TabPages.Contains((TabPage)nh.Tag);
                int kept = Settings.Default.MedsTabsVisible;
                nh.PerformClick();

                Assert.True(hidden);
                Assert.Equal(63 - 2, kept);
                // Shown again, the tab goes back to index 2 and not to the end of the strip, and
                // the mask returns to 63.
                Assert.Equal(2, strip.TabPages.IndexOf((TabPage)nh.Tag));
                Assert.Equal(63, Settings.Default.MedsTabsVisible);
            }
        }
    }
}
