/*
 * Task that opens a generic list form over notes, passing itself as the form's task.
 */
using DevExpress.Xpo;
using System.Windows.Forms;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KnihaPoznamek : Uloha
    {
        public KnihaPoznamek()
        {
            Name = "KnihaPoznamek";
            Caption = "Poznámky";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<Poznamka>(this);
        }
    }
}
