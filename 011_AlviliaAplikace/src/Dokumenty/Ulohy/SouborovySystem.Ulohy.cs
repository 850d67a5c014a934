using Alvilia.Aplikace.Dokumenty.Data;
using DevExpress.Xpo;
using DevExpress.Utils;
using DevExpress.Data.Filtering;
using Torravio.Model;

namespace Alvilia.Aplikace.Dokumenty.Ulohy
{
    /// <summary>
    /// Vykonává správu <see cref="Slozka"/>, kterou provadí <see cref="Alvilia.Aplikace.Forms.FormKniha{Slozka}"/>.
    /// </summary>
	public class KnihaSlozek : Uloha
    {
        /// <summary>
        /// Book task for folders. The caption is the label shown in navigation.
        /// </summary>
        public KnihaSlozek() { base.Caption = "Složky"; }

        #region Room for new form(s)
        /// <summary>
        /// Opens the generic book form for Slozka with no argument. A new form for this task would
        /// replace this line.
        /// </summary>
        protected override object GetFormInternal() => new Forms.FormKniha<Slozka>(null);
        #endregion
    }

    /// <summary>
    /// Vykonává správu <see cref="Soubor"/>, kterou provadí <see cref="Alvilia.Aplikace.Forms.FormKniha{Soubor}"/>.
    /// </summary>
    public class KnihaSouboru : Uloha
    {
        /// <summary>
        /// Book task for files. It uses the same "Soubory" caption as SouborovySystem.
        /// </summary>
        public KnihaSouboru() { base.Caption = "Soubory"; }

        #region Room for new form(s)
        /// <summary>
        /// Opens the generic book form for Soubor with no argument.
        /// </summary>
        protected override object GetFormInternal() => new Forms.FormKniha<Soubor>(null);
        #endregion
    }

    /// <summary>
    /// Vykonává správu <see cref="VerzeSouboru"/>, kterou provadí <see cref="Alvilia.Aplikace.Forms.FormKniha{VerzeSouboru}"/>.
    /// </summary>
    public class KnihaVerziSouboru : Uloha
    {
        /// <summary>
        /// Book task for file versions.
        /// </summary>
        public KnihaVerziSouboru() { base.Caption = "Verze souborů"; }

        #region Room for new form(s)
        /// <summary>
        /// Opens the generic book form for VerzeSouboru with no argument.
        /// </summary>
        protected override object GetFormInternal() => new Forms.FormKniha<VerzeSouboru>(null);
        #endregion
    }
}
