/*
 * Narrows the inherited page's list to Zakazka records whose Stav has JeAktivni set to true.
 */
using Torravio.Framework;
using Alvilia.Aplikace;

namespace Torravio.Mobile.Views
{
    public class aktivniZakazkyPage : zakazkyPage
    {
        public aktivniZakazkyPage() : base()
        {
            this.SetWhereExpression<Zakazka>(x => x.Stav.JeAktivni == true, true);
        }
    }
}
