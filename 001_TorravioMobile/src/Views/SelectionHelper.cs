/*
 * Static, process-wide store mapping each holder object to the sorted set of integer keys selected
 * under it, shared by every caller in the app.
 */
using System;
using System.Collections.Generic;

namespace Torravio.Mobile.Views
{
    public static class SelectionHelper
    {
        private static Dictionary<object, SortedSet<int>> SelectionCache = new Dictionary<object, SortedSet<int>>();

        public static void ChangeDataSelection(object holder, int key, bool selected)
        {
            // The first change for a holder creates its set, even when that change is a
            // deselection.
            if (!SelectionCache.TryGetValue(holder, out SortedSet<int> keys))
            {
                keys = new SortedSet<int>();
                SelectionCache.Add(holder, keys);
            }
            try
            {
                // Adding a key already present or removing an absent one leaves the set unchanged.
                if (selected)
                    keys.Add(key);
                else
                    keys.Remove(key);
            }
            catch
            {
                ;
            }
        }

        public static bool IsDataSelected(object holder, int key)
        {
            // An unknown holder reports nothing selected, without creating an entry.
            if (!SelectionCache.TryGetValue(holder, out SortedSet<int> keys))
                return false;

            return keys.Contains(key);
        }
    }
}
