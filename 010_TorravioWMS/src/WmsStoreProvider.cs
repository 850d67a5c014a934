/*
 * Keeps IWmsStore instances by string key in a ConcurrentDictionary that is created once and never
 * replaced.
 */
using System.Collections.Concurrent;

namespace Torravio.WMS
{
    public class WmsStoreProvider
    {
        public ConcurrentDictionary<string, IWmsStore> Stores { get; } = new ConcurrentDictionary<string, IWmsStore>();
    }
}
