/*
 * Shows one index as a text box over a list. Each change of the text refills the list from the
 * shared meds manager for the panel's Type. Picking an entry raises SelectionChanged with the item
 * and that Type.
 */
using System.Windows.Forms;
using MedsModule.events;
using torteNia.DAL.Types;

namespace torteNia.UI.Controls
{
    /// <summary>
    /// One index: a filter text box above the index's list.
    /// </summary>
    public class SearchListPanel : UserControl
    {
        protected readonly TextBox textBox = new TextBox();
        private readonly ListBox listBox = new ListBox();
        /// <summary>
        /// This is true while fillList rebuilds the list, so the selection changes caused by Clear
        /// and by the reselect raise no SelectionChanged.
        /// </summary>
        private bool isFilling;

        public SearchListPanel()
        {
            textBox.Dock = DockStyle.Top;
            listBox.Dock = DockStyle.Fill;
            listBox.IntegralHeight = false;
            // Docking starts from the last added control, so the text box takes the top and the
            // list fills the rest.
            Controls.Add(listBox);
            Controls.Add(textBox);
            textBox.TextChanged += delegate { fillList(); };
            listBox.SelectedIndexChanged += delegate
            {
                if (!isFilling)
                    FireSelectionChanged();
            };
        }

        public event SearchListSelectionChangedHandler SelectionChanged;

        public MedsListType Type { get; set; }

        /// <summary>
        /// Fills the list with the entries that start with the box's text, keeping the entry chosen.
        /// </summary>
        public void fillList()
        {
            object selected = listBox.SelectedItem;
            isFilling = true;
            listBox.BeginUpdate();
            try
            {
                listBox.Items.Clear();
                listBox.Items.AddRange(AppContext.GetMedsManager().GetFilteredList(Type, textBox.Text).ToArray());
                // IndexOf finds the old entry by equality. If the new list lacks it, -1 clears the
                // selection.
                if (selected != null)
                    listBox.SelectedIndex = listBox.Items.IndexOf(selected);
            }
            finally
            {
                // The finally block ends the update and clears the flag even when the manager
                // throws.
                listBox.EndUpdate();
                isFilling = false;
            }
        }

        public void FireSelectionChanged()
        {
            MedsListItem item = listBox.SelectedItem as MedsListItem;
            if (item != null && SelectionChanged != null)
                SelectionChanged(this, new SearchListSelectionChangedArgs(item, Type));
        }
    }
}
