using System;
using System.Windows.Forms;
using torteNia.DAL.Types;

namespace torteNia.UI.Controls
{
    /// <summary>
    /// The search tab: searches the index that the settings name.
    /// </summary>
    public class SearchPanel : SearchListPanel
    {
        public TextBox SearchTextBox
        {
            get { return textBox; }
        }

        public void SetSettings(string findIn)
        {
            Type = (MedsListType)Enum.Parse(typeof(MedsListType), findIn);
            fillList();
        }
    }
}
