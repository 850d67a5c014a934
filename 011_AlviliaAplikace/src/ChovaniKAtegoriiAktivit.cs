/*
 * Binds activity categories to the base data behaviour with no overrides.
 */
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(KategorieAktivity))]
    public class ChovaniKAtegoriiAktivit : ChovaniDatVAplikaci
    {

    }
}
