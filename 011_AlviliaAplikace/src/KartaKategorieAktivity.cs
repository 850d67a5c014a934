/*
 * Task that opens a generic detail form for activity categories under the name and caption set in
 * its constructor.
 */
using Torravio.Framework;
using Torravio.Framework.Core;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KartaKategorieAktivity : Uloha
    {
        public KartaKategorieAktivity()
        {
            Name = "KartaKategorieAktivity";
            Caption = "Kategorie aktivity";
        }
        protected override object GetFormInternal()
        {
            // No task is handed to this form.
            return new FormKarta<KategorieAktivity>();
        }
    }
}
