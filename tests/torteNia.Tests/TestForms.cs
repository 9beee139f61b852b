using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using torteNia.DAL.Types;
using torteNia.Properties;
using torteNia.UI.Controls;
using torteNia.UI.Forms;
using Xunit;

namespace torteNia.Tests
{
    /// <summary>
    /// Opens MainForm as the program does, with the stand-in browser engine and the vendor's
    /// services pointed at a closed port of this machine, and reaches its fields.
    /// </summary>
    internal static class TestForms
    {
        /// <summary>
        /// Port 9 on loopback with nothing listening. Licence, update and stats calls end in a
        /// connection error without leaving the machine.
        /// </summary>
        public const string ClosedService = "http://127.0.0.1:9/webService1/updateService";

        public static MainForm OpenMainForm(string findIn = "UNI", string service = ClosedService)
        {
            Environment.SetEnvironmentVariable("MONO_BROWSER_ENGINE", "webkit");
            Settings.Default["LicenceServiceUrl"] = service;
            Settings.Default["UpdateServiceUrl"] = service;
            Settings.Default.UseGrid = true;
            Settings.Default.SortType = 1;
            Settings.Default.FindIn = findIn;
            Settings.Default.IsLayoutVertical = false;
            Settings.Default.ShowDescriptionInNewWindow = false;
            // Every setting a test may change is reset, because Settings.Default outlives each
            // test and SettingsTests saves it. 63 is the value IndexTests expects with every tab
            // shown.
            Settings.Default.MedsTabsVisible = 63;

            MainForm form = new MainForm();
            form.Show();
            // Waits for the background load to end. Lists and grids read before that would be
            // empty.
            Pump(() => Field<bool>(form, "_medsLoaded") && !Field<System.ComponentModel.BackgroundWorker>(form, "backgroundWorker1").IsBusy);
            return form;
        }

        /// <summary>Runs the message loop until the condition holds (30 s at most).</summary>
        public static void Pump(Func<bool> done)
        {
            // 30 s cap. The final Assert turns a timeout into a test failure instead of a hang.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                // Sleeps so the loop does not spin a core.
                Thread.Sleep(10);
            }
            Assert.True(done());
        }

        /// <summary>Acts on the modal dialog of type T once it shows (act closes it).</summary>
        public static void OnDialog<T>(Action<T> act) where T : Form
        {
            // Declared first so the handler can unhook itself. It unhooks before act, so an Idle
            // raised while act runs cannot call it again.
            EventHandler idle = null;
            idle = delegate
            {
                // Only a visible form counts, so a hidden one of the same type is passed over.
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(form => form.Visible);
                if (dialog != null)
                {
                    Application.Idle -= idle;
                    act(dialog);
                }
            };
            Application.Idle += idle;
        }

        public static T Field<T>(object owner, string name)
        {
            // Private instance fields only. A wrong name makes GetField return null, and GetValue
            // then throws.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        public static ListBox List(SearchListPanel panel)
        {
            return panel.Controls.OfType<ListBox>().Single();
        }

        /// <summary>Chooses the entry of an index as the user does.</summary>
        public static void Choose(SearchListPanel panel, string text)
        {
            ListBox list = List(panel);
            list.SelectedItem = list.Items.Cast<MedsListItem>().Single(item => item.Text == text);
            // Lets the messages queued by the selection run before the caller reads the grid.
            Application.DoEvents();
        }

        public static string[] Column(DataGridView grid, string name)
        {
            // "" + Value turns an empty cell's null into "".
            return grid.Rows.Cast<DataGridViewRow>().Select(row => "" + row.Cells[name].Value).ToArray();
        }
    }
}
