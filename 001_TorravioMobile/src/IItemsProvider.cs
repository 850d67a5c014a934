/*
 * A typed item source that loads items asynchronously after skipping a count, which defaults to
 * zero.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Torravio.Mobile
{
    public interface IItemsProvider<T> : IItemsBase
    {
        Task<IEnumerable<T>> Load(int skip = 0);
        bool OrderDescendingIfDoklad { get; set; }
    }
}
