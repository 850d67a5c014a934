/*
 * Binds KontaktBaseMetaData to WebovaStranka through AXProxy, adding nothing of its own.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(WebovaStranka))]
    public class WebovaStrankaMetaData : KontaktBaseMetaData<WebovaStranka>
    {
        
    }
}
