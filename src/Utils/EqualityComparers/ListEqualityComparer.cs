/*
 * Compares lists of the same concrete type element by element, in order, and hands item equality
 * and hashing to one shared static instance of the item comparer type.
 */
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer.Utils.EqualityComparers
{
    public class ListEqualityComparer<TItem, TItemComparer> : IEqualityComparer<IList<TItem>>
        where TItemComparer : IEqualityComparer<TItem>, new()
    {
        private static TItemComparer _itemComparer = new();

        public bool Equals(IList<TItem> x, IList<TItem> y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null) return false;
            if (y == null) return false;
            // A List and an array that hold equal items still compare unequal, because their
            // runtime types differ.
            if (x.GetType() != y.GetType()) return false;

            if (x.Count != y.Count)
                return false;
            for (var index = 0; index < x.Count; index++)
            {
                var itemA = x[index];
                var itemB = y[index];
                if (!_itemComparer.Equals(itemA, itemB))
                    return false;
            }

            return true;
        }

        public int GetHashCode(IList<TItem> list)
        {
            var hashCode = list.Count.GetHashCode();

            foreach (var item in list)
                hashCode = (hashCode * 397) ^ (item == null ? 0 : _itemComparer.GetHashCode(item));

            return hashCode;
        }
    }
}
