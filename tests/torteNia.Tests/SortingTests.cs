/*
 * Checks that SortingManager.SortItems reorders a list in place by the key order that
 * Settings.Default.SortType selects. Each case lists the expected item letters; each inline
 * comment gives the key order that produces them.
 */
using System.Collections.Generic;
using System.Linq;
using torteNia.DAL.Types;
using torteNia.Properties;
using torteNia.Utils;
using Xunit;

namespace torteNia.Tests
{
    public class SortingTests
    {
        [Theory]
        [InlineData(1, "c a b")] // name, form, pack (20 before 100), dose, price
        [InlineData(2, "a b c")] // form, pack, dose, price, name
        [InlineData(3, "b a c")] // dose (100 before 500 before 1000), pack, price, name
        [InlineData(4, "b c a")] // price, name, form, pack, dose
        public void SortItems_OrdersAsTheSortTypeSays(int sortType, string expected)
        {
            List<MedGridItem> items = new List<MedGridItem>
            {
                new MedGridItem { Id = 1, Name = "Apap", Form = "tabl.", Dose = "500 mg", Pack = "20 szt.", MinPrice = 12 },
                new MedGridItem { Id = 2, Name = "Apap", Form = "tabl.", Dose = "100 mg", Pack = "100 szt.", MinPrice = 5.5 },
                new MedGridItem { Id = 3, Name = "Acodin", Form = "zawiesina", Dose = "1000 mg", Pack = "10 ml", MinPrice = 9.99 }
            };
            // SortItems reads this shared setting rather than taking a parameter, so it must be
            // set before the call.
            Settings.Default.SortType = sortType;

            SortingManager.SortItems(items);

            // Maps Id 1, 2, 3 to a, b, c. For sort type 1, Acodin sorts before both Apaps by name.
            // The two Apaps tie on name and form, so pack decides: "20 szt." (a) before "100 szt."
            // (b), giving "c a b".
            Assert.Equal(expected, string.Join(" ", items.Select(item => "abc"[item.Id - 1].ToString())));
        }
    }
}
