/*
 * A task that opens a list of Zakazka records limited to those whose Stav is flagged for the
 * notice board.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;
using System.Linq.Expressions;

namespace Alvilia.Aplikace
{
    public class NastenkaZakazek : Uloha
    {
        public NastenkaZakazek()
        {
            Name = "NastenkaZakazek";
            Caption = "Zakázky - nástěnka";
        }

        protected override object GetFormInternal()
        {
            return new NastenkaZakazekForm(this);
        }



    }

    public class NastenkaZakazekForm : FormKniha<Zakazka>
    {
        /// <summary>
        /// Passes the filter expression to the base list form.
        /// </summary>
        public NastenkaZakazekForm(AXFormTask task) : base((x => x.Stav.ZobrazovatNaNastence), task)
        {

        }

    }
}
