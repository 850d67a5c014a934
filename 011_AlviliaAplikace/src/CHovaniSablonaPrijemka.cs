/*
 * Binds goods-receipt templates to ChovaniSablon without adding any behaviour.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(SablonaPrijemka))]
    public class CHovaniSablonaPrijemka : ChovaniSablon
    {
    }
}
