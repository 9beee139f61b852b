// Stands in for the Krypton Navigator, which no registry here serves: a TabControl that shows
// the pages whose Visible is true, in their own order, and buttons on its tab strip that open menus;
// in Panel mode it has no strip and shows the selected page alone.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace ComponentFactory.Krypton.Toolkit
{
    /// <summary>
    /// A navigator's page (src/MainForm.cs finds it in the Toolkit's namespace).
    /// </summary>
    public class KryptonPage : TabPage
    {
        private bool visible = true;

        public string TextTitle { get; set; }

        internal ComponentFactory.Krypton.Navigator.KryptonNavigator Navigator { get; set; }

        /// <summary>A hidden page leaves its navigator's tab strip.</summary>
        public new bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (Navigator != null)
                    Navigator.ShowPage(this);
            }
        }
    }
}

namespace ComponentFactory.Krypton.Navigator
{
    /// <summary>BarTabGroup: a tab strip over the pages; Panel: the program switches the pages itself.</summary>
    public enum NavigatorMode
    {
        BarTabGroup,
        Panel
    }

    public class KryptonNavigator : Panel
    {
        private readonly TabControl tabs = new TabControl();
        private NavigatorMode navigatorMode;
        private KryptonPage panelPage;

        public KryptonNavigator()
        {
            Pages = new KryptonPageCollection(this);
            ButtonSpecs = new ButtonSpecCollection(this);
            tabs.Dock = DockStyle.Fill;
            tabs.Multiline = true;
            tabs.SelectedIndexChanged += delegate
            {
                if (SelectedPageChanged != null)
                    SelectedPageChanged(this, System.EventArgs.Empty);
            };
            Controls.Add(tabs);
        }

        /// <summary>Every page in order, hidden ones too.</summary>
        public KryptonPageCollection Pages { get; private set; }

        public ButtonSpecCollection ButtonSpecs { get; private set; }

        /// <summary>Panel mode takes the tab strip away; set it before the pages are added.</summary>
        public NavigatorMode NavigatorMode
        {
            get { return navigatorMode; }
            set
            {
                navigatorMode = value;
                tabs.Visible = value != NavigatorMode.Panel;
            }
        }

        public KryptonPage SelectedPage
        {
            get { return navigatorMode == NavigatorMode.Panel ? panelPage : tabs.SelectedTab as KryptonPage; }
            set
            {
                if (navigatorMode == NavigatorMode.Panel)
                    ShowPanelPage(value);
                else if (value != null && tabs.TabPages.Contains(value))
                    tabs.SelectedTab = value;
            }
        }

        /// <summary>In Panel mode: puts the page in the navigator alone, filling it.</summary>
        private void ShowPanelPage(KryptonPage page)
        {
            if (page == null || page == panelPage || !Pages.Contains(page))
                return;
            if (panelPage != null)
                Controls.Remove(panelPage);
            panelPage = page;
            page.Dock = DockStyle.Fill;
            Controls.Add(page);
            if (SelectedPageChanged != null)
                SelectedPageChanged(this, System.EventArgs.Empty);
        }

        public event System.EventHandler SelectedPageChanged;

        /// <summary>Puts a page on the tab strip at its own place, or takes it off.</summary>
        internal void ShowPage(KryptonPage page)
        {
            if (navigatorMode == NavigatorMode.Panel)
                return;
            if (!page.Visible || !Pages.Contains(page))
            {
                tabs.TabPages.Remove(page);
                return;
            }
            if (tabs.TabPages.Contains(page))
                return;
            int index = 0;
            foreach (KryptonPage other in Pages)
            {
                if (other == page)
                    break;
                if (other.Visible)
                    index++;
            }
            tabs.TabPages.Insert(index, page);
        }

        internal void AddButton(ButtonSpecNavigator spec)
        {
            Button button = new Button();
            button.Text = "▼";
            button.Size = new Size(26, 22);
            button.Location = new Point(Width - button.Width - 2, 1);
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button.Click += delegate
            {
                if (spec.KryptonContextMenu != null)
                    spec.KryptonContextMenu.Show(button, button.PointToScreen(new Point(0, button.Height)));
            };
            Controls.Add(button);
            button.BringToFront();
        }
    }

    public class KryptonPageCollection : Collection<KryptonPage>
    {
        private readonly KryptonNavigator navigator;

        internal KryptonPageCollection(KryptonNavigator navigator)
        {
            this.navigator = navigator;
        }

        public void AddRange(KryptonPage[] pages)
        {
            foreach (KryptonPage page in pages)
                Add(page);
        }

        protected override void InsertItem(int index, KryptonPage item)
        {
            base.InsertItem(index, item);
            item.Navigator = navigator;
            navigator.ShowPage(item);
        }
    }

    public class ButtonSpecNavigator : Component
    {
        public KryptonContextMenu KryptonContextMenu { get; set; }
    }

    public class ButtonSpecCollection : Collection<ButtonSpecNavigator>
    {
        private readonly KryptonNavigator navigator;

        internal ButtonSpecCollection(KryptonNavigator navigator)
        {
            this.navigator = navigator;
        }

        protected override void InsertItem(int index, ButtonSpecNavigator item)
        {
            base.InsertItem(index, item);
            navigator.AddButton(item);
        }
    }
}
