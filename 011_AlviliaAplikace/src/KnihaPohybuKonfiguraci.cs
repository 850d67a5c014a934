/*
 * Task named "KnihaPohybuKonfiguraci" that opens a FormKniha list of PolozkaKonfigurace records as
 * configuration movements, created without passing this task to it.
 */
using Alvilia.Aplikace.Forms;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class KnihaPohybuKonfiguraci : Uloha
    {
        public KnihaPohybuKonfiguraci()
        {
            Name = "KnihaPohybuKonfiguraci";
            Caption = "Pohyby konfigurací";
        }   
        
        protected override object GetFormInternal()
        {
            return new FormKniha<PolozkaKonfigurace>();
        }
    }
}
