/*
 * The entry point runs on an STA thread. It sets visual styles and text rendering before any
 * window exists, then runs MainForm until it closes.
 */
using System;
using System.Windows.Forms;
using torteNia.UI.Forms;

namespace torteNia
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
