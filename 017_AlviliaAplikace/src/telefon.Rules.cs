/*
 * Binds KontaktBaseMetaData to Telefon through AXProxy, adding nothing of its own.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Telefon))]
    public class TelefonMetaData : KontaktBaseMetaData<Telefon>
    {
        
    }
}
