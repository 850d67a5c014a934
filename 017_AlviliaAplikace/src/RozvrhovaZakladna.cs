/*
 * Codebook entry with a Kod and a Nazev, both plain strings stored through
 * GetMemberValue/SetMemberValue.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Rozvrhová základna")]
    [Ciselnik]
    public class RozvrhovaZakladna : DatovyObjekt
    {
        private string _Nazev;
        private string _Kod;

        public RozvrhovaZakladna(Session session)
            : base(session)
        { }

        [AXBindable("Kód")]
        public string Kod
        {
            get { return GetMemberValue<string>("Kod", ref _Kod); }
            set { SetMemberValue<string>("Kod", value, ref _Kod); }
        }
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>("Nazev", ref _Nazev); }
            set { SetMemberValue<string>("Nazev", value, ref _Nazev); }
        }        

        /// <summary>
        /// Gives "Kod Nazev", e.g. Kod 01 and Nazev X give "01 X"; a null part becomes empty.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return String.Format("{0} {1}", this.Kod, this.Nazev);
        }
    }
}
