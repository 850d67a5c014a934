/*
 * Filters linked RadekZapujcky rows to those whose Serie.Stroj or Produkt.Stroj Oid is among the
 * keys of the data selected in the calling element.
 */
using System.Windows.Forms;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Zakazky.Akce
{
    [AXProxyAttribute]
    public class AkceZapujckyStroje : PojmenovanaAkceVazby<RadekZapujcky>
    {
        /// <summary>
        /// The two InOperator conditions are OR-combined, so a row matches through either path;
        /// each one fetches the key set separately.
        /// </summary>
        public override CriteriaOperator DejFiltrVazby() { return new InOperator(nameof(RadekZapujcky.Serie) + "." + nameof(RadekZapujcky.Stroj) + "." + nameof(RadekZapujcky.Oid), DejKliceVybranychDatVolajicihoPrvku()) | new InOperator(nameof(RadekZapujcky.Produkt) + "." + nameof(RadekZapujcky.Stroj) + "." + nameof(RadekZapujcky.Oid), DejKliceVybranychDatVolajicihoPrvku()); }
    }
}
