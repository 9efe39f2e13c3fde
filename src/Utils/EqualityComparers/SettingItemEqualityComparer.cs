/*
 * Treats two setting items as equal when they have the same runtime type, the same Name and the
 * same Value, with Value compared by default object equality, which accepts nulls.
 */
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer.Utils.EqualityComparers
{
    public class SettingItemEqualityComparer : IEqualityComparer<SettingItem>
    {
        public bool Equals(SettingItem x, SettingItem y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null) return false;
            if (y == null) return false;
            if (x.GetType() != y.GetType()) return false;

            return EqualityComparer<object>.Default.Equals(x.Value, y.Value) && x.Name == y.Name;
        }

        public int GetHashCode(SettingItem settingItem)
        {
            var hashCode = 0;
            // A null Name or Value is skipped, so an item with both null hashes to 0, and an item
            // with only a Name hashes to that name's hash.
            if (settingItem.Name != null)
                hashCode = (hashCode * 397) ^ settingItem.Name.GetHashCode();
            if (settingItem.Value != null)
                hashCode = (hashCode * 397) ^ settingItem.Value.GetHashCode();
            return hashCode;
        }
    }
}
