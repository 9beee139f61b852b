using System;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace torteNia.UI.Controls
{
    /// <summary>
    /// A panel that takes the focus and hides itself when the focus leaves it and its children.
    /// </summary>
    public class AutoHideKryptonPanel : KryptonPanel
    {
        public AutoHideKryptonPanel()
        {
            SetStyle(ControlStyles.Selectable, true);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            Visible = false;
        }
    }
}
