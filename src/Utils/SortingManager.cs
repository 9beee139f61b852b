/*
 * Sorts the grid list in place with the order code stored in Settings.Default.SortType; exceptions
 * from the sort are logged and not rethrown.
 */
using System;
using System.Collections.Generic;
using torteNia.DAL.Types;
using torteNia.Properties;

namespace torteNia.Utils
{
    public class SortingManager
    {
        public static void SortItems(List<MedGridItem> list)
        {
            try
            {
                list.Sort(new MedGridItemComparer(Settings.Default.SortType));
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "error in SortingManager.SortItems");
            }
        }
    }
}
