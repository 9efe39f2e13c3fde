/*
 * Checks that the setting item, list and SL/TP holder comparers agree on equality and give equal
 * hash codes for equal values. The list comparer is tested through a HashSet, which depends on
 * both Equals and GetHashCode.
 */
using TradingPlatform.BusinessLayer.Utils.EqualityComparers;
using Xunit;

namespace TradingPlatform.BusinessLayer.Tests
{
    public class EqualityComparerTests
    {
        private static SettingItem Item(string name, object value) => new() { Name = name, Value = value };

        [Fact]
        public void ComparersMatchEqualValuesAndHashThemAlike()
        {
            var items = new SettingItemEqualityComparer();
            Assert.True(items.Equals(Item("a", 1d), Item("a", 1d)));
            Assert.Equal(items.GetHashCode(Item("a", 1d)), items.GetHashCode(Item("a", 1d)));
            Assert.False(items.Equals(Item("a", 1d), Item("a", 2d)));
            Assert.False(items.Equals(Item("a", 1d), Item("b", 1d)));
            // A SettingItemSlider with the same name and value is not equal, so the item's type
            // takes part in the comparison.
            Assert.False(items.Equals(Item("a", 1d), new SettingItemSlider { Name = "a", Value = 1d }));

            var lists = new ListEqualityComparer<SettingItem, SettingItemEqualityComparer>();
            // The HashSet uses the list comparer, so lookups compare lists element by element
            // instead of by reference.
            var set = new HashSet<IList<SettingItem>>(lists) { new List<SettingItem> { Item("a", 1d), Item("b", "x") } };
            Assert.Contains(new List<SettingItem> { Item("a", 1d), Item("b", "x") }, set);
            // The same items in a different order are not found, so the comparison depends on
            // order.
            Assert.DoesNotContain(new List<SettingItem> { Item("b", "x"), Item("a", 1d) }, set);
            // Null elements can be hashed, and two equal lists containing a null still hash alike.
            Assert.Equal(lists.GetHashCode(new List<SettingItem> { null, Item("a", 1d) }), lists.GetHashCode(new List<SettingItem> { null, Item("a", 1d) }));
            // A List and an array with equal contents are not equal.
            Assert.False(lists.Equals(new List<SettingItem> { Item("a", 1d) }, new[] { Item("a", 1d) }));

            var holders = new SlTpHoldersEqualityComparer();
            // Holders compare by price and trailing flag, and lists of holders also compare by
            // length, as the next three asserts show.
            var stops = new List<SlTpHolder> { new(1.1), new(1.2, true) };
            Assert.True(holders.Equals(stops, new List<SlTpHolder> { new(1.1), new(1.2, true) }));
            Assert.Equal(holders.GetHashCode(stops), holders.GetHashCode(new List<SlTpHolder> { new(1.1), new(1.2, true) }));
            Assert.False(holders.Equals(stops, new List<SlTpHolder> { new(1.1), new(1.2) }));
            Assert.False(holders.Equals(stops, new List<SlTpHolder> { new(1.1) }));
        }
    }
}
