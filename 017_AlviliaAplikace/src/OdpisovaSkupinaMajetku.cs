/*
 * Stores one depreciation group as a code-list row. Its code has at most five characters, is
 * indexed and serves as the main display, and it has a name. OdpisoveSazbyMajetku rows point to it
 * through Skupina.
 */
using DevExpress.Xpo;
using System;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Odpisová skupina 
    /// </summary>
    [DataInfo("Odpisová skupina majetku")]
    [Ciselnik()]
    public class OdpisovaSkupinaMajetku : DatovyObjekt
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public OdpisovaSkupinaMajetku(Session session) 
            : base(session) { }

        private string _Kod;
        /// <summary>
        /// kod
        /// </summary>
        [AXBindable("Kód")]
        [Size(5)]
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
            // Spaces are removed from the name only. Kod 2 with Nazev 'Skupina II' gives
            // '2-SkupinaII', and a null name leaves '2-'.
            return $"{Kod}-{Nazev?.Replace(" ","")}";
        }
    }
}
