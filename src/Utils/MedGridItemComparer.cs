/*
 * Orders medicine grid rows for List.Sort by a key chain chosen by an integer code: 1 name, 2
 * form, 3 dose, 4 price. Each chain falls through to further keys whenever the previous one ties,
 * using MedGridItem's own comparison helpers. An Equals check returns 0 at once for equal items.
 * Any other code makes every pair compare equal, leaving the order to the sort.
 */
using System;
using System.Collections.Generic;
using torteNia.DAL.Types;

namespace torteNia.Utils
{
    internal class MedGridItemComparer : IComparer<MedGridItem>
    {
        private int _comparisonType;
        public MedGridItemComparer(int comparisonType)
        {
            _comparisonType = comparisonType;
        }

        /// <summary>
        /// SortingManager passes Settings.Default.SortType as the code.
        /// </summary>
        public int Compare(MedGridItem x, MedGridItem y)
        {
            switch (_comparisonType)
            {
                case 1:
                    return CompareByName(x, y);
                case 2:
                    return CompareByForm(x, y);
                case 3:
                    return CompareByDose(x, y);
                case 4:
                    return CompareByPrice(x, y);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Name, then form, pack, dose and finally price.
        /// </summary>
        private int CompareByName(MedGridItem lhs, MedGridItem rhs)
        {
            if (lhs.Equals(rhs)) return 0;

            int res = 0;
            if ((res = lhs.CompareStrings(rhs, MedGridItem.StringType.Name)) == 0)
                if ((res = lhs.CompareStrings(rhs, MedGridItem.StringType.Form)) == 0)
                    if ((res = lhs.CompareNumerics(rhs, MedGridItem.NumericType.Pack)) == 0)
                        if ((res = lhs.CompareNumerics(rhs, MedGridItem.NumericType.Dose)) == 0)
                            return lhs.ComparePrices(rhs);

            return res;
        }

        /// <summary>
        /// Form, then pack, dose, price and finally name.
        /// </summary>
        private int CompareByForm(MedGridItem lhs, MedGridItem rhs)
        {
            int res = 0;
            if (lhs.Equals(rhs)) return 0;

            if ((res = lhs.CompareStrings(rhs, MedGridItem.StringType.Form)) == 0)
                if ((res = lhs.CompareNumerics(rhs, MedGridItem.NumericType.Pack)) == 0)
                    if ((res = lhs.CompareNumerics(rhs, MedGridItem.NumericType.Dose)) == 0)
                        if ((res = lhs.ComparePrices(rhs)) == 0)
                            return lhs.CompareStrings(rhs, MedGridItem.StringType.Name);
            return res;
        }

        /// <summary>
        /// Dose, then pack, price and name; form is not part of this chain.
        /// </summary>
        private int CompareByDose(MedGridItem lhs, MedGridItem rhs)
        {
            if (lhs.Equals(rhs)) return 0;

            int res = 0;
            if((res = lhs.CompareNumerics(rhs, MedGridItem.NumericType.Dose)) == 0)
                if ((res = lhs.CompareNumerics(rhs, MedGridItem.NumericType.Pack)) == 0)
                    if ((res = lhs.ComparePrices(rhs)) == 0)
                        res = lhs.CompareStrings(rhs, MedGridItem.StringType.Name);
            return res;
            
        }

        /// <summary>
        /// Price, then name, form, pack and finally dose.
        /// </summary>
        private int CompareByPrice(MedGridItem lhs, MedGridItem rhs)
        {
            if (lhs.Equals(rhs)) return 0;

            int res = 0;
            if ((res = lhs.ComparePrices(rhs)) == 0)
                if ((res = lhs.CompareStrings(rhs, MedGridItem.StringType.Name)) == 0)
                    if ((res = lhs.CompareStrings(rhs, MedGridItem.StringType.Form)) == 0)
                        if ((res = lhs.CompareNumerics(rhs, MedGridItem.NumericType.Pack)) == 0)
                            res = lhs.CompareNumerics(rhs, MedGridItem.NumericType.Dose);
            return res;
            
        }
    }
}
