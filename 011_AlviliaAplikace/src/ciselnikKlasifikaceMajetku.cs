/*
 * Registers the Klasifikace majetku task; each request creates a new
 * CiselnikKlasifikaceMajetkuForm, which includes the Excel import action.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class ciselnikKlasifikaceMajetku : Uloha
    {
        public ciselnikKlasifikaceMajetku() 
        {
            Name = "ciselnikKlasifikaceMajetku";
            Caption = "Klasifikace majetku";
        }

        protected override object GetFormInternal()
        {
            return new CiselnikKlasifikaceMajetkuForm();
        }
    }
}
