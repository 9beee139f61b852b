using System.Windows.Forms;

namespace torteNia.UI.Controls
{
    /// <summary>
    /// A drop-down list of the filters' values.
    /// </summary>
    public class DefaultComboBox : ComboBox
    {
        public DefaultComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }
    }
}
