// Stands in for the Krypton Toolkit, which no registry here serves: a pop-up menu made of groups
// of items, shown as a ContextMenuStrip, and the drop button that opens it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public class KryptonContextMenu : Component
    {
        private readonly List<KryptonContextMenuItems> items = new List<KryptonContextMenuItems>();

        public List<KryptonContextMenuItems> Items
        {
            get { return items; }
        }

        /// <summary>
        /// Shows the groups' items, a separator between two groups, at a point of the screen.
        /// </summary>
        public void Show(Control owner, Point screenLocation)
        {
            ContextMenuStrip strip = new ContextMenuStrip();
            foreach (KryptonContextMenuItems group in items)
            {
                if (strip.Items.Count > 0)
                    strip.Items.Add(new ToolStripSeparator());
                foreach (KryptonContextMenuItem item in group.Items)
                {
                    KryptonContextMenuItem menuItem = item;
                    ToolStripMenuItem stripItem = new ToolStripMenuItem(menuItem.Text);
                    stripItem.Checked = menuItem.Checked;
                    stripItem.Enabled = menuItem.Enabled;
                    stripItem.Click += delegate { menuItem.PerformClick(); };
                    strip.Items.Add(stripItem);
                }
            }
            strip.Closed += delegate { owner.BeginInvoke(new MethodInvoker(strip.Dispose)); };
            strip.Show(owner, owner.PointToClient(screenLocation));
        }
    }

    public class KryptonContextMenuItems
    {
        private readonly List<KryptonContextMenuItem> items = new List<KryptonContextMenuItem>();

        public List<KryptonContextMenuItem> Items
        {
            get { return items; }
        }
    }

    public class KryptonContextMenuItem
    {
        public KryptonContextMenuItem()
            : this("", null)
        {
        }

        public KryptonContextMenuItem(string text, EventHandler click)
        {
            Text = text;
            Enabled = true;
            if (click != null)
                Click += click;
        }

        public string Text { get; set; }
        public bool Checked { get; set; }
        public bool Enabled { get; set; }
        public object Tag { get; set; }

        public event EventHandler Click;

        public void PerformClick()
        {
            if (Enabled && Click != null)
                Click(this, EventArgs.Empty);
        }
    }

    public class ContextPositionMenuArgs : EventArgs
    {
    }

    /// <summary>
    /// A button that raises DropDown when clicked, then opens its KryptonContextMenu under itself.
    /// </summary>
    public class KryptonDropButton : KryptonButton
    {
        public KryptonContextMenu KryptonContextMenu { get; set; }

        public event EventHandler<ContextPositionMenuArgs> DropDown;

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (DropDown != null)
                DropDown(this, new ContextPositionMenuArgs());
            if (KryptonContextMenu != null)
                KryptonContextMenu.Show(this, PointToScreen(new Point(0, Height)));
        }
    }
}
