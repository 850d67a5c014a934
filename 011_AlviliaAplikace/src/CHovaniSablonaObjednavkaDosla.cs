/*
 * Binds incoming-order templates to ChovaniSablon without adding behaviour of its own.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(SablonaObjednavkaDosla))]
    public class CHovaniSablonaObjednavkaDosla : ChovaniSablon
    {
    }
}
