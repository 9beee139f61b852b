/*
 * Drives MainForm on the sample database through its settings dialog. It checks that each choice
 * changes the open window at once and is also stored in Settings. The dialog handler is registered
 * before the menu button is clicked, because that click does not return until the modal dialog
 * closes. Reload then rereads the stored settings, so the last four asserts see what was saved.
 */
using System.Windows.Forms;
using ComponentFactory.Krypton.Navigator;
using ComponentFactory.Krypton.Toolkit;
using torteNia.Properties;
using torteNia.UI.Controls;
using torteNia.UI.Forms;
using Xunit;

namespace torteNia.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsDialog_IsAppliedAtOnce_AndKept()
        {
            TestDatabase.Create(TestDatabase.Sample);
            using (MainForm form = TestForms.OpenMainForm())
            {
                // the firms' index shown, no firm chosen yet
                TestForms.Field<KryptonNavigator>(form, "kryptonNavigator1").SelectedPage = TestForms.Field<KryptonPage>(form, "ffTab");
                // The handler fires on the first idle pass that finds a visible SettingsForm.
                // Clicking OK inside it closes the dialog, which lets the PerformClick below
                // return.
                TestForms.OnDialog<SettingsForm>(dialog =>
                {
                    TestForms.Field<RadioButton>(dialog, "verticalRadioButton").Checked = true;
                    TestForms.Field<RadioButton>(dialog, "htmlRadioButton").Checked = true;
                    TestForms.Field<ComboBox>(dialog, "findInComboBox").SelectedIndex = 1; // NH
                    TestForms.Field<CheckBox>(dialog, "newWindowCheckBox").Checked = true;
                    TestForms.Field<KryptonButton>(dialog, "okButton").PerformClick();
                });

                TestForms.Field<MenuButton>(form, "menuButton4").PerformClick();
                // Assumes menuButton4 opens the settings dialog; if it does not, the handler never
                // runs and the asserts see the defaults set by OpenMainForm.
                Settings.Default.Reload();

                // With the html option chosen, the second navigator must have switched to
                // kryptonPage2, in line with UseGrid reading false below.
                Assert.Same(TestForms.Field<KryptonPage>(form, "kryptonPage2"), TestForms.Field<KryptonNavigator>(form, "kryptonNavigator2").SelectedPage);
                Assert.Equal(Orientation.Vertical, TestForms.Field<KryptonSplitContainer>(form, "kryptonSplitContainer2").Orientation);
                Assert.Equal("NH", TestForms.Field<SearchPanel>(form, "searchPanel1").Type.ToString());
                Assert.False(Settings.Default.UseGrid);
                Assert.True(Settings.Default.IsLayoutVertical);
                Assert.Equal("NH", Settings.Default.FindIn);
                Assert.True(Settings.Default.ShowDescriptionInNewWindow);
            }
        }
    }
}
