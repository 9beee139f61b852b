using System.Windows.Forms;
using torteNia.UI.Controls;
using torteNia.UI.Forms;
using Xunit;

namespace torteNia.Tests
{
    public class DescriptionTests
    {
        [Fact]
        public void ChoosingAPreparation_PutsItsDescriptionIntoTheLowerPanel()
        {
            TestDatabase.Create(TestDatabase.Sample);
            using (MainForm form = TestForms.OpenMainForm())
            {
                DataGridView grid = TestForms.Field<SortedDataGridView>(form, "kryptonDataGridView1");
                TestForms.Choose(TestForms.Field<SearchListPanel>(form, "searchListPanel1"), "paracetamol");

                grid.CurrentCell = grid.Rows[2].Cells[0];
                Application.DoEvents();

                string html = TestForms.Field<WebBrowser>(form, "webBrowser1").Document.Body.InnerHtml;
                Assert.Contains(">Panadol", html);
                Assert.Contains("cena 100%", html);
                Assert.Contains("9.99 zł", html);
            }
        }
    }
}
