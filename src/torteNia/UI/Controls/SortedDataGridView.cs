/*
 * Sorts the grid by a clicked header and toggles the direction on repeat clicks. It then records
 * sort type 0 in the settings and tells MainForm, and ApplySort repeats the last column sort.
 */
using System.ComponentModel;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using torteNia.Properties;
using torteNia.UI.Forms;

namespace torteNia.UI.Controls
{
    /// <summary>
    /// The preparations grid: a click on a column header sorts by that column and is remembered.
    /// </summary>
    public class SortedDataGridView : KryptonDataGridView
    {
        private DataGridViewColumn sortColumn;
        private ListSortDirection sortDirection;

        public MainForm MainForm { get; set; }

        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            DataGridViewColumn column = Columns[e.ColumnIndex];
            // Only a second click on the same column while it is ascending gives descending. For
            // example, clicking Price, Price, Name sorts ascending, descending, then ascending.
            sortDirection = column == sortColumn && sortDirection == ListSortDirection.Ascending
                ? ListSortDirection.Descending : ListSortDirection.Ascending;
            sortColumn = column;
            Sort(sortColumn, sortDirection);

            Settings.Default.SortType = 0;
            Settings.Default.Save();
            // MainForm must be set before any header click, or this line throws.
            MainForm.UpdateSortMenu();
        }

        public void ResetSort()
        {
            sortColumn = null;
        }

        public void ApplySort()
        {
            if (sortColumn != null)
                Sort(sortColumn, sortDirection);
        }
    }
}
