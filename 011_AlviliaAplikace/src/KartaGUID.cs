/*
 * Task named KartaGUID and captioned "Informace o objektu", whose form is a FormInformaceOObjektu
 * built with the task itself as its argument.
 */
using static Alvilia.Aplikace.SupervisorKlasikCore;
using Torravio.Framework;
using Alvilia.Aplikace.Forms;
using DevExpress.Xpo;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class KartaGUID : Uloha
    {
        public KartaGUID() :base()
        {
            Name = "KartaGUID";
            Caption = "Informace o objektu";
        }

        protected override object GetFormInternal()
        {
            return new FormInformaceOObjektu(this);
        }
    }
}
