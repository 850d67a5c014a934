using Torravio.Framework;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Mzdy.Ulohy.JMHZ;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Úloha pro kartu REGZEC hlášení.
    /// </summary>
    public class KartaREGZECHlaseni : Uloha
    {
        /// <summary>
        /// Konstruktor instance úlohy.
        /// </summary>
        public KartaREGZECHlaseni()
        {
            this.Name = AutomatickaUloha.DejJmenoAutomatickeUlohy(TypUlohyEnum.Karta, typeof(REGZECHlaseni));
            this.Caption = "REGZEC hlášení";
        }

        /// <summary>
        /// Přepíše metodu na získání instance formuláře s vlastním formulářem.
        /// </summary>
        /// <returns></returns>
        protected override object GetFormInternal()
        {
            return new KartaREGZECHlaseniForm(this);
        }
    }

    /// <summary>
    /// Typový formulář pro kartu REGZEC hlášení.
    /// </summary>
    public class KartaREGZECHlaseniForm : FormKarta<REGZECHlaseni>
    {
        /// <summary>
        /// Vytvoří instanci formuláře s danou úlohou.
        /// </summary>
        /// <param name="task">úloha</param>
        public KartaREGZECHlaseniForm(AXFormTask task = null) : base(task) { }

        
    }
}
