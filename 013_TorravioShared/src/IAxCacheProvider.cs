/*
 * Exposes a settable in-memory cache that implementing types share through IMemoryCache.
 */
using Microsoft.Extensions.Caching.Memory;

namespace Torravio.Shared
{
    public interface IAxCacheProvider
    {
        IMemoryCache Cache { get; set; }
    }
}
