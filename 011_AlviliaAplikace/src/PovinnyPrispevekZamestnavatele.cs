/*
 * Declares a task subclass that sets its caption when constructed and builds its form by passing
 * itself to the matching form class.
 */
using Torravio.Framework;
using Torravio.Graphics;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Xpo;
using Alvilia.Aplikace.Core;

namespace Alvilia.Aplikace
{
    public class PovinnyPrispevekZamestnavatele : Uloha
    {
        public PovinnyPrispevekZamestnavatele() : base()
        {
            Caption = "Povinný příspěvek zaměstnavatele";
        }

        protected override object GetFormInternal()
        {
            // Each call creates a new form bound to this task instance.
            return new PovinnyPrispevekZamestnavateleForm(this);
        }
    }
}
