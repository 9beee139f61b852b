/*
 * Shows the meds manager's ATC tree. Selecting a node tagged with a MedsListItem raises
 * SelectionChanged with Type ATC.
 */
using System.Windows.Forms;
using MedsModule.events;
using torteNia;
using torteNia.DAL.Types;

namespace MedsModule
{
    /// <summary>
    /// The ATC index as a tree: the manager's own root node.
    /// </summary>
    public class SearchTreePanel : UserControl
    {
        private readonly TreeView treeView = new TreeView();

        public SearchTreePanel()
        {
            treeView.Dock = DockStyle.Fill;
            // Keeps the chosen node marked while the focus is elsewhere.
            treeView.HideSelection = false;
            Controls.Add(treeView);
            treeView.AfterSelect += delegate(object sender, TreeViewEventArgs e)
            {
                MedsListItem item = e.Node.Tag as MedsListItem;
                if (item != null && SelectionChanged != null)
                    SelectionChanged(this, new SearchListSelectionChangedArgs(item, Type));
            };
        }

        public event SearchListSelectionChangedHandler SelectionChanged;

        public MedsListType Type
        {
            get { return MedsListType.ATC; }
        }

        public void fillList()
        {
            TreeNode root = AppContext.GetMedsManager().GetAtcTree();
            // A node can sit in only one tree and adding it again throws, so a root that is
            // already placed is only expanded again.
            if (root.TreeView == null)
                treeView.Nodes.Add(root);
            root.Expand();
        }
    }
}
