/*
 * Keeps a count of running tasks shared by all threads and sets the application's wait cursor from
 * that count on the UI thread. Progress percents go out to ProgressChanged listeners.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace torteNia.Utils
{
    /// <summary>
    /// Counts the tasks that run and shows the wait cursor while any runs.
    /// </summary>
    public static class WaitCursorsManager
    {
        private static int tasks;

        public static event ProgressChangedEventHandler ProgressChanged;

        public static void RaiseAddTask()
        {
            // Interlocked keeps the count right when several threads add at once.
            Interlocked.Increment(ref tasks);
            ShowCursor();
        }

        public static void ResetTasks()
        {
            Interlocked.Exchange(ref tasks, 0);
            ShowCursor();
        }

        public static void RaiseProgressChanged(int percent)
        {
            // Copying the delegate first stops a listener that is removed on another thread from
            // nulling it between the check and the call.
            ProgressChangedEventHandler handler = ProgressChanged;
            if (handler != null)
                handler(null, new ProgressChangedEventArgs(percent, null));
        }

        private static void ShowCursor()
        {
            if (Application.OpenForms.Count == 0)
                return;
            Form form = Application.OpenForms[0];
            // The first open form serves only to reach the UI thread. The posted call reads tasks
            // again when it runs.
            if (form.InvokeRequired)
                form.BeginInvoke(new MethodInvoker(ShowCursor));
            else
                Application.UseWaitCursor = tasks > 0;
        }
    }
}
