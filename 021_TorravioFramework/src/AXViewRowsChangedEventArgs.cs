/*
 * Carries a generation number and all changed row indices in an ItemChanged notification whose
 * NewIndex is the first index, or -1 when none.
 */
using System.ComponentModel;

namespace Torravio.Framework
{
    public sealed class AXViewRowsChangedEventArgs : ListChangedEventArgs
    {
        public int Generation { get; }
        public int[] Indices { get; }

        public AXViewRowsChangedEventArgs(int generation, int[] indices)
            : base(ListChangedType.ItemChanged, indices.Length == 0 ? -1 : indices[0])
        {
            Generation = generation;
            Indices = indices;
        }
    }
}
