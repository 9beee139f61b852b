/*
 * Two xUnit tests. One seeds the test database with a banner row, opens the main form as a doctor,
 * picks paracetamol, and checks that the banner picture and its panel show. The other logs an
 * exception and reads it back from the error log.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using torteNia.DAL.Managers;
using torteNia.UI.Controls;
using torteNia.UI.Forms;
using torteNia.Utils;
using Xunit;

namespace torteNia.Tests
{
    public class BannerTests
    {
        [Fact]
        public void DoctorsBanner_ShowsForTheChosenSubstance()
        {
            string image;
            using (Bitmap bitmap = new Bitmap(2, 2))
            using (MemoryStream png = new MemoryStream())
            {
                bitmap.Save(png, ImageFormat.Png);
                // BitConverter writes the bytes as hex pairs joined by dashes, so bytes 0x89 0x50
                // give "89-50". Dropping the dashes gives "8950", the form that the SQL blob
                // literal X'...' takes.
                image = BitConverter.ToString(png.ToArray()).Replace("-", "");
            }
            TestDatabase.Create(TestDatabase.Sample + "INSERT INTO banners VALUES (1, '|Apap|', '|10|', 1, 3, NULL, NULL, X'" + image + "');");
            BannersManager.Banners = null;
            AppContext.IsDoctor = true; // as the licence says for a doctor
            try
            {
                using (MainForm form = TestForms.OpenMainForm())
                {
                    TestForms.Choose(TestForms.Field<SearchListPanel>(form, "searchListPanel1"), "paracetamol");

                    Assert.NotNull(TestForms.Field<PictureBox>(form, "bannerPB").Image);
                    Assert.True(TestForms.Field<KryptonPanel>(form, "kryptonPanel4").Visible);
                }
            }
            finally
            {
                // IsDoctor is static, so it is set back even when an assertion fails; otherwise it
                // would carry into the tests that run after this one.
                AppContext.IsDoctor = false;
            }
        }

        [Fact]
        public void ErrorLog_KeepsTheErrors()
        {
            Logger.RemoveErrors();

            Logger.LogError(new InvalidOperationException("brak bazy"), "Initial load");

            Assert.Contains("<exMessage>brak bazy</exMessage>", Logger.GetErrorsContent());
            Assert.Contains("<exInfo>Initial load</exInfo>", Logger.GetErrorsContent());
        }
    }
}
