/*
 * Makes grid columns whose cells format their values normally and then pass any text result
 * through StringUtils.ReplaceSymbols before it is shown.
 */
using System.ComponentModel;
using System.Windows.Forms;
using torteNia.Utils;

namespace torteNia.UI.Controls
{
    /// <summary>
    /// A text column whose cells show their HTML value as text.
    /// </summary>
    public class HtmlTextBoxColumn : DataGridViewTextBoxColumn
    {
        public HtmlTextBoxColumn()
        {
            // New rows clone this template, so each cell of the column becomes an HtmlTextBoxCell.
            CellTemplate = new HtmlTextBoxCell();
        }
    }

    public class HtmlTextBoxCell : DataGridViewTextBoxCell
    {
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            object formatted = base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
            string text = formatted as string;
            // Results that are not text, such as null, pass through unchanged.
            return text == null ? formatted : StringUtils.ReplaceSymbols(text);
        }
    }
}
