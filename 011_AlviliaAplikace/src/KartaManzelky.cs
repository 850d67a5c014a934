using Torravio.Framework;
using Alvilia.Aplikace.Forms;
using Torravio.Framework.Application;
using Alvilia.Aplikace;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Typový formulář pro kartu manželky
    /// </summary>
    public class FormKartaManzelky : FormKarta<Zamestnanec>
    {
        /// <summary>
        /// Konstruktor instance formuláře.
        /// </summary>
        public FormKartaManzelky(AXFormTask task = null) : base(task) { }
    }

    /// <summary>
    /// Úloha pro kartu manželky.
    /// </summary>
    public class KartaManzelky : Uloha
    {
        /// <summary>
        /// Konstruktor instance úlohy.
        /// </summary>
        public KartaManzelky()
        {
            Name = "KartaManzelky";
            Caption = "Manzelka";
        }

        /// <summary>
        /// Přepíše metodu na získání instance formuláře s vlastním formulářem.
        /// </summary>
        /// <returns></returns>
        protected override object GetFormInternal()
        {
            return new FormKartaManzelky(this);
        }
    }
}
