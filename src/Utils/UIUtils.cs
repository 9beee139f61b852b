/*
 * Windows interop helpers for forms: checking whether desktop composition is off, and suspending
 * and resuming a control's painting with WM_SETREDRAW. BlockPaint and ResumePaint are meant to be
 * called as a pair around bulk updates, and both ignore any failure.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace torteNia.Utils
{
    public static class UIUtils
    {
        #region constants

        /// <summary>
        /// Windows message that turns a window's redrawing off when wParam is 0 and on when it is
        /// 1.
        /// </summary>
        private const int WM_SETREDRAW = 0x000B;

        #endregion constants

        #region api imports for asynch updates of form

        [DllImport("user32", CharSet = CharSet.Auto)]
        public extern static IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);

        #endregion api imports for asynch updates of form

        [DllImport("dwmapi.dll", PreserveSig = false)]
        public extern static bool DwmIsCompositionEnabled();

        /// <summary>
        /// Returns true when the OS major version is below 6, where dwmapi.dll is absent, when
        /// composition is off, or when the call throws. PreserveSig = false turns a failing HRESULT
        /// into an exception.
        /// </summary>
        public static bool AllowChromeIntegrate()
        {
            if (Environment.OSVersion.Version.Major < 6) return true;
            try
            {
                return !DwmIsCompositionEnabled();
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Reading Handle creates the window handle if it does not exist yet.
        /// </summary>
        public static void BlockPaint(Control ctrl)
        {
            try
            {
                if (ctrl != null)
                {
                    SendMessage(ctrl.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Turning redraw back on does not repaint by itself, so callers may need to invalidate or
        /// refresh the control afterwards.
        /// </summary>
        public static void ResumePaint(Control ctrl)
        {
            try
            {
                if (ctrl != null)
                {
                    SendMessage(ctrl.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
                }
            }
            catch
            { }
        }
    }
}
