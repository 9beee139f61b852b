using System.Windows.Forms;
using torteNia.UI.Controls;
using torteNia.UI.Forms;
using Xunit;

namespace torteNia.Tests
{
    public class HtmlListTests
    {
        [Fact]
        public void ClickOnARowOfTheHtmlList_SelectsAndHighlightsIt()
        {
            TestDatabase.Create(TestDatabase.Sample);
            using (MainForm form = TestForms.OpenMainForm())
            {
                WebBrowser list = TestForms.Field<WebBrowser>(form, "webBrowser2");
                // Set before the list is filled, so the preparations are rendered as HTML instead
                // of the grid.
                Properties.Settings.Default.UseGrid = false;
                TestForms.Choose(TestForms.Field<SearchListPanel>(form, "searchListPanel1"), "paracetamol");

                // the stand-in engine's path for a click on a line inside the row's link
                object engine = typeof(WebBrowserBase).GetField("webHost", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(list);
                // The link of item 32 selects that item.
                engine.GetType().GetMethod("FollowLink", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(engine, new object[] { "http://meds.example/item=32" });

                Assert.Equal(32, form.CurrentItem.ItemId);
                // Only the selected row gets the #FFD86C background. The other rows keep #fff.
                Assert.Equal("background: #FFD86C;", list.Document.GetElementById("32_row").Style);
                Assert.Equal("background: #fff;", list.Document.GetElementById("31_row").Style);
                // each cell of the row holds its link: a link between the row and its cell leaves the table
                Assert.StartsWith("<td><a href=\"http://meds.example/item=32\">", list.Document.GetElementById("32_row").InnerHtml);
            }
        }
    }
}
