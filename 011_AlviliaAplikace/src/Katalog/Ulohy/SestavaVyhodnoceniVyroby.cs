/*
 * Defines a task captioned Vyhodnocení výroby that opens a new FormSestavaVyhodnoceniVyroby each
 * time its form is requested.
 */
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaVyhodnoceniVyroby : Uloha
    {
        public SestavaVyhodnoceniVyroby()
        {
            Caption = "Vyhodnocení výroby";
        }

        protected override object GetFormInternal()
        {
            return new FormSestavaVyhodnoceniVyroby();
        }
    }

}
