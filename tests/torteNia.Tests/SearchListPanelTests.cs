/*
 * A SearchListPanel is built on its own with the NH index after loading the sample database.
 * Typing "pa" narrows the list to Panadol, and choosing it must raise SelectionChanged with the
 * item and the list type.
 */
using System.Linq;
using System.Windows.Forms;
using MedsModule.events;
using torteNia.DAL.Types;
using torteNia.UI.Controls;
using Xunit;

namespace torteNia.Tests
{
    public class SearchListPanelTests
    {
        [Fact]
        public void Prefix_NarrowsTheTradeNames_AndChoosingOneRaisesSelectionChanged()
        {
            TestDatabase.Create(TestDatabase.Sample);
            TestDatabase.Load();
            using (SearchListPanel panel = new SearchListPanel { Type = MedsListType.NH })
            {
                // If the event is not raised, chosen stays null and the assertions on chosen fail
                // with an exception.
                SearchListSelectionChangedArgs chosen = null;
                panel.SelectionChanged += delegate(object sender, SearchListSelectionChangedArgs args) { chosen = args; };
                ListBox list = panel.Controls.OfType<ListBox>().Single();

                panel.Controls.OfType<TextBox>().Single().Text = "pa";
                // Setting SelectedIndex in code is enough to raise SelectionChanged, with no click
                // involved.
                list.SelectedIndex = 0;

                Assert.Equal(new[] { "Panadol" }, list.Items.Cast<MedsListItem>().Select(item => item.Text));
                Assert.Equal("Panadol", chosen.Item.Text);
                Assert.Equal(MedsListType.NH, chosen.Type);
            }
        }
    }
}
