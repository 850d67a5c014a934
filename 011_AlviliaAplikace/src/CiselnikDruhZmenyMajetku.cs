/*
 * Registers the task for the Druhy změn majetku codebook; each request for the form creates a new
 * generic codebook form over DruhZmenyMajetku.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikDruhZmenyMajetku : Uloha
    {
        public CiselnikDruhZmenyMajetku() 
        {
            Name = "ciselnikDruhZmenyMajetku";
            Caption = "Druhy změn majetku";
        }
        protected override object GetFormInternal()
        {
            return new FormCiselnik<DruhZmenyMajetku>();
        }
    }
}
