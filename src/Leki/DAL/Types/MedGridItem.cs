/*
 * Holds one preparation row with its texts, ids and price fields. It turns the row into the grid's
 * cell values and compares two rows by name, form, pack, dose or lowest price for sorting.
 */
using System;
using torteNia.Utils;

namespace torteNia.DAL.Types
{
    /// <summary>
    /// One row of the preparations list.
    /// </summary>
    public class MedGridItem
    {
        public enum StringType { Name, Form }

        public enum NumericType { Pack, Dose }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Form { get; set; }
        public string Pack { get; set; }
        public string Dose { get; set; }
        public string Price { get; set; }
        public string ABN { get; set; }
        public string Rp { get; set; }
        public int LZ { get; set; }
        public string Warnings { get; set; }
        public int SubstId { get; set; }
        public int ContentsId { get; set; }
        public double MinPrice { get; set; }
        public int FirmIdx { get; set; }
        public string SubstName { get; set; }
        public string HalfPrice { get; set; }
        public string HalfPriceDesc { get; set; }
        public string ThirdPrice { get; set; }
        public string ThirdPriceDesc { get; set; }
        public string RPrice { get; set; }
        public string RPriceDesc { get; set; }
        public string BPrice { get; set; }
        public string BPriceDesc { get; set; }
        public string SPrice { get; set; }
        public string SPriceDesc { get; set; }

        /// <summary>
        /// The values of one grid row, in the order of the grid's columns.
        /// </summary>
        public object[] toArray()
        {
            // The first eleven values follow the HTML table's header from name to Rp, with Dose
            // before Pack. Id, SubstId, ContentsId and LZ follow at positions 11 to 14.
            return new object[] { Name, Form, Dose, Pack, Price, HalfPrice, ThirdPrice, RPrice, BPrice, SPrice, Rp,
                Id, SubstId, ContentsId, LZ };
        }

        public int CompareStrings(MedGridItem other, StringType type)
        {
            // The comparison is culture-aware, and any type but Name compares Form. A null text
            // sorts before any other.
            if (type == StringType.Name)
                return string.Compare(Name, other.Name, StringComparison.CurrentCulture);
            return string.Compare(Form, other.Form, StringComparison.CurrentCulture);
        }

        public int CompareNumerics(MedGridItem other, NumericType type)
        {
            // A new NumberComparer is made on every call and gets the texts as they are. Any type
            // but Pack compares Dose.
            NumberComparer comparer = new NumberComparer();
            if (type == NumericType.Pack)
                return comparer.Compare(Pack, other.Pack);
            return comparer.Compare(Dose, other.Dose);
        }

        public int ComparePrices(MedGridItem other)
        {
            // This compares the numeric MinPrice, not the Price text, so for example 9.5 sorts
            // before 12.0.
            return MinPrice.CompareTo(other.MinPrice);
        }
    }
}
