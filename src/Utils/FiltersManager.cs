/*
 * Builds the distinct option lists for the dose, pack and form filters from the grid items.
 * PopulateFilters clears a single static dictionary, feeds each item's three values through
 * AddFilterValue, sorts each list with NumberComparer and then puts a catch-all label at index 0.
 * The same dictionary instance is returned and exposed through FiltersValues, so a later call
 * rewrites lists that callers got from an earlier one. Errors are logged rather than thrown.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using torteNia.DAL.Types;

namespace torteNia.Utils
{
    public class FiltersManager
    {
        private static Dictionary<FilterType, List<string>> filtersValues;

        public static Dictionary<FilterType, List<string>> FiltersValues
        {
            get { return FiltersManager.filtersValues; }
        }

        public static Dictionary<FilterType, List<string>> PopulateFilters(List<MedGridItem> list)
        {
            try
            {
                // Clearing keeps the existing instance. On the first call the dictionary is
                // created lazily by AddFilterValue, so an empty list then returns null.
                if (filtersValues != null)
                {
                    filtersValues.Clear();
                }

                foreach(MedGridItem m in list)
                {
                    AddFilterValue(FilterType.Dose, m.Dose);
                    AddFilterValue(FilterType.Pack, m.Pack);
                    AddFilterValue(FilterType.Type, m.Form);
                }

                // For example, "10 mg" sorts after "2 mg" because the leading numbers are
                // compared.
                NumberComparer comparer = new NumberComparer();

                if (filtersValues != null)
                {
                    if (filtersValues.ContainsKey(FilterType.Dose))
                    {
                        filtersValues[FilterType.Dose].Sort(comparer);
                    }

                    if (filtersValues.ContainsKey(FilterType.Pack))
                    {
                        filtersValues[FilterType.Pack].Sort(comparer);
                    }

                    if (filtersValues.ContainsKey(FilterType.Type))
                    {
                        filtersValues[FilterType.Type].Sort(comparer);
                    }

                    // Labels are inserted only after sorting so they stay first in each list.
                    if (filtersValues.ContainsKey(FilterType.Dose))
                    {
                        filtersValues[FilterType.Dose].Insert(0, "wszystkie dawki");
                    }

                    if (filtersValues.ContainsKey(FilterType.Pack))
                    {
                        filtersValues[FilterType.Pack].Insert(0, "wszystkie opakowania");
                    }

                    if (filtersValues.ContainsKey(FilterType.Type))
                    {
                        filtersValues[FilterType.Type].Insert(0, "wszystkie postacie");
                    }
                }

                return filtersValues;
            }
            catch (Exception ex)
            {
                // A null list or a failure partway leaves the shared dictionary partly filled
                // while this returns null.
                Logger.LogError(ex, "Error in FiltersManager.PopulateFilters");
                return null;
            }
        }

        /// <summary>
        /// Forms are cut to their first word, so "film tablets" becomes "film"; a space at index 0
        /// leaves the value whole. A key is created even for a null or empty value, so a list can
        /// exist with no entries. Duplicates are skipped by an exact, case-sensitive Contains
        /// check. A null form throws inside the try and is only logged.
        /// </summary>
        private static void AddFilterValue(FilterType type, string valueInput)
        {
            try
            {
                string value;
                if (type == FilterType.Type)
                {
                    value = valueInput.IndexOf(" ") > 0 ? valueInput.Substring(0, valueInput.IndexOf(" ")) : valueInput;
                }
                else
                {
                    value = valueInput;
                }

                if (filtersValues == null)
                {
                    filtersValues = new Dictionary<FilterType, List<string>>();
                }
                if (filtersValues.ContainsKey(type))
                {
                    if (!filtersValues[type].Contains(value) && !string.IsNullOrEmpty(value))
                    {
                        filtersValues[type].Add(value);
                    }
                }
                else
                {
                    filtersValues.Add(type, new List<string>());
                    if (!string.IsNullOrEmpty(value))
                    {
                        filtersValues[type].Add(value);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Error in FiltersManager.AddFilterValue");
            }
        }
    }

    public enum FilterType { Dose, Pack, Type };
}
