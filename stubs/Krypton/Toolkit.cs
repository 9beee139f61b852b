// Stands in for the Krypton Toolkit, which no registry here serves: each class is the
// Windows Forms control that does the same work, with only the members torteNia uses.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public class KryptonForm : Form
    {
        public KryptonForm()
        {
            AllowFormChrome = true;
        }

        public bool AllowFormChrome { get; set; }
    }

    public class KryptonManager : Component
    {
        public KryptonManager(IContainer container)
        {
            container.Add(this);
        }
    }

    public class KryptonSplitContainer : SplitContainer
    {
    }

    public class KryptonPanel : Panel
    {
    }

    public class KryptonGroup : Panel
    {
        public KryptonGroup()
        {
            BorderStyle = BorderStyle.FixedSingle;
        }
    }

    public class KryptonBorderEdge : Control
    {
    }

    public class KryptonWrapLabel : Label
    {
    }

    public class KryptonButton : Button
    {
    }

    public class KryptonDataGridView : DataGridView
    {
        protected override DataGridViewRowCollection CreateRowsInstance()
        {
            return new RowCollection(this);
        }

        /// <summary>
        /// Mono adds a row before it sets the row's values, and raises SelectionChanged in between:
        /// this sets them first, as the grid does on .NET.
        /// </summary>
        private class RowCollection : DataGridViewRowCollection
        {
            public RowCollection(DataGridView grid)
                : base(grid)
            {
            }

            public override int Add(params object[] values)
            {
                DataGridViewRow row = (DataGridViewRow)DataGridView.RowTemplate.Clone();
                row.CreateCells(DataGridView, values);
                return Add(row);
            }
        }
    }

    public class KryptonLinkLabel : LinkLabel
    {
        public KryptonLinkLabel()
        {
            base.LinkClicked += delegate(object sender, LinkLabelLinkClickedEventArgs e)
            {
                if (LinkClicked != null)
                    LinkClicked(this, e);
            };
        }

        public new event EventHandler LinkClicked;
    }

    /// <summary>
    /// A label that shows its Text followed by Values.ExtraText.
    /// </summary>
    public class KryptonLabel : Label
    {
        private string text = "";

        public KryptonLabel()
        {
            AutoSize = true;
            Values = new LabelValues(this);
        }

        public LabelValues Values { get; private set; }

        public new string Text
        {
            get { return text; }
            set
            {
                text = value ?? "";
                ShowValues();
            }
        }

        internal void ShowValues()
        {
            base.Text = Values.ExtraText.Length > 0 ? text + " " + Values.ExtraText : text;
        }
    }

    public class LabelValues
    {
        private readonly KryptonLabel owner;
        private string extraText = "";

        internal LabelValues(KryptonLabel owner)
        {
            this.owner = owner;
        }

        public string ExtraText
        {
            get { return extraText; }
            set
            {
                extraText = value ?? "";
                owner.ShowValues();
            }
        }
    }
}
