/*
 * Task captioned DataInfo that opens a FormKarta card for DataInfo records, passing null instead
 * of itself to the form.
 */
using static Alvilia.Aplikace.SupervisorKlasikCore;
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KartaDataInfa : Uloha
    {
        public KartaDataInfa()
        {
            this.Caption = "DataInfo";
        }

        protected override object GetFormInternal()
        {
            return new FormKarta<DataInfo>(null);
        }
    }
}
