/*
 * Stores an asset location as a code-list row. Kod is indexed and is the main display value, with
 * no size limit; Nazev is free text.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Umístění majetku 
    /// </summary>
    [DataInfo("Umístění majetku")]
    [Ciselnik()]
    public class UmisteniMajetku : DatovyObjekt
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public UmisteniMajetku(Session session) 
            : base(session) { }

        private string _Kod;
        /// <summary>
        /// kod
        /// </summary>
        [AXBindable("Kód")]
        [MainDisplay]
        [Indexed()]
        public string Kod
        {
            get { return GetMemberValue<string>("Kod", ref this._Kod); }
            set { SetMemberValue<string>("Kod",value, ref this._Kod); }
        }

        private string _Nazev;
        /// <summary>
        /// nazev
        /// </summary>
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>("Nazev", ref this._Nazev); }
            set { SetMemberValue<string>("Nazev",value, ref this._Nazev); }
        }

        public override string DejKratkyPopis()
        {
            // Same format as TypMajetku: code, one space, name. For example, Kod 'K1' with Nazev
            // 'Sklad' gives 'K1 Sklad'.
            return $"{Kod} {Nazev}";
        }
    }
}
