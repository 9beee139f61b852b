/*
 * UI tests of the description view. Each test seeds the sample database, opens the main form and
 * picks an entry through the search list. It then drives the grid, the menu buttons or the
 * substance menu, and reads the HTML of a description browser, in the main form's lower panel or
 * in a DescriptionsForm dialog.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using torteNia.Properties;
using torteNia.UI.Controls;
using torteNia.UI.Forms;
using Xunit;

namespace torteNia.Tests
{
    public class DescriptionTests
    {
        /// <summary>
        /// Gives substances 10 and 11 description texts and gives item 32 a dosage description. The
        /// tests expect these under Paracetamolum, Coffeinum and Panadol respectively.
        /// </summary>
        private const string Descriptions = @"
            UPDATE substs SET desc_idx = 100 WHERE _id = 10;
            UPDATE substs SET desc_idx = 110 WHERE _id = 11;
            INSERT INTO doktop_descs VALUES (1, 100, 4, 'Gorączka i ból.');
            INSERT INTO doktop_descs VALUES (2, 110, 4, 'Senność.');
            INSERT INTO items_descs VALUES (1, 32, 200);
            INSERT INTO doktop_descs_kinds VALUES (1, 200, 1);
            INSERT INTO doktop_descs VALUES (3, 200, 8, 'Dzieci: 10-15 mg/kg.');";

        private static string Description(MainForm form)
        {
            return TestForms.Field<WebBrowser>(form, "webBrowser1").Document.Body.InnerHtml;
        }

        /// <summary>Shows the next DescriptionsForm and returns what its browser holds.</summary>
        private static string DescriptionInItsOwnWindow(MethodInvoker open)
        {
            string html = null;
            // The handler is set before open runs, so it is ready when the dialog appears. It
            // closes the dialog itself, and html stays null if no DescriptionsForm comes.
            TestForms.OnDialog<DescriptionsForm>(dialog =>
            {
                // Controls.Find searches nested controls too, and Single fails the test unless the
                // dialog holds exactly one browser.
                html = dialog.Controls.Find("webBrowser1", true).OfType<WebBrowser>().Single().Document.Body.InnerHtml;
                dialog.Close();
            });
            open();
            return html;
        }

        [Fact]
        public void ChoosingAPreparation_PutsItsDescriptionIntoTheLowerPanel()
        {
            TestDatabase.Create(TestDatabase.Sample);
            using (MainForm form = TestForms.OpenMainForm())
            {
                DataGridView grid = TestForms.Field<SortedDataGridView>(form, "kryptonDataGridView1");
                TestForms.Choose(TestForms.Field<SearchListPanel>(form, "searchListPanel1"), "paracetamol");

                grid.CurrentCell = grid.Rows[2].Cells[0];
                // Moving the current cell to the third row selects a preparation. DoEvents lets
                // pending messages run, so the description is in the browser before it is read.
                Application.DoEvents();

                Assert.Contains(">Panadol", Description(form));
                Assert.Contains("cena 100%", Description(form));
                Assert.Contains("9,99 zł", Description(form));
            }
        }

        [Fact]
        public void SubstanceDescription_InThePanel_AndInItsOwnWindow()
        {
            TestDatabase.Create(TestDatabase.Sample + Descriptions);
            using (MainForm form = TestForms.OpenMainForm())
            {
                TestForms.Choose(TestForms.Field<SearchListPanel>(form, "searchListPanel1"), "paracetamol");
                MenuButton substance = TestForms.Field<MenuButton>(form, "menuButton3");

                substance.PerformClick();
                string panel = Description(form);
                KryptonLabel label = TestForms.Field<KryptonLabel>(form, "descInfoLabel");
                // The title is read as the two parts the label keeps, joined by a space as the
                // label shows them, so the check covers both Text and ExtraText.
                string title = label.Text + " " + label.Values.ExtraText;
                TestForms.Field<MenuButton>(form, "menuButton1").PerformClick(); // back to the preparation's
                // With this setting on, the next click on the substance button is expected to open
                // a DescriptionsForm rather than fill the panel.
                Settings.Default.ShowDescriptionInNewWindow = true;
                string window = DescriptionInItsOwnWindow(substance.PerformClick);

                Assert.Contains("Gorączka i ból.", panel);
                Assert.Equal("Opis substancji: Paracetamolum", title);
                Assert.Contains("Gorączka i ból.", window);
            }
        }

        [Fact]
        public void CompositeSubstance_ShowsTheDescriptionsOfItsComponents()
        {
            TestDatabase.Create(TestDatabase.Sample + Descriptions);
            using (MainForm form = TestForms.OpenMainForm())
            {
                TestForms.Choose(TestForms.Field<SearchListPanel>(form, "searchListPanel1"), "Saridon");
                // The components are read from the substance menu before any click; the test
                // expects them in the order Paracetamolum, then Coffeinum.
                KryptonContextMenuItem[] components = TestForms.Field<KryptonContextMenuItems>(form, "substContextMenuItems").Items.ToArray();

                components.Single(item => item.Text == "Coffeinum").PerformClick();

                Assert.Equal(new[] { "Paracetamolum", "Coffeinum" }, components.Select(item => item.Text));
                Assert.True(TestForms.Field<MenuDropButton>(form, "menuDropButton2").Visible);
                Assert.Contains("Senność.", Description(form));
            }
        }

        [Fact]
        public void DoubleClickOnARow_ShowsThePreparationsDescriptionInItsOwnWindow()
        {
            TestDatabase.Create(TestDatabase.Sample + Descriptions);
            using (MainForm form = TestForms.OpenMainForm())
            {
                DataGridView grid = TestForms.Field<SortedDataGridView>(form, "kryptonDataGridView1");
                TestForms.Choose(TestForms.Field<SearchListPanel>(form, "searchListPanel1"), "paracetamol");
                grid.CurrentCell = grid.Rows[2].Cells[0];
                // OnMouseDoubleClick is protected, so reflection calls it on the grid. The
                // arguments describe a left-button double click (2 clicks) at 5, 30 with no wheel
                // delta, made while the third row is current.
                MethodInfo doubleClick = typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic);

                string window = DescriptionInItsOwnWindow(() => doubleClick.Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 5, 30, 0) }));

                Assert.Contains(">Panadol", window);
                Assert.Contains("Dzieci: 10-15 mg/kg.", window);
            }
        }
    }
}
