/*
 * Stores a material-group dimension row with an indexed code and name. Its short form is the code
 * and name joined by a space.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("DS materiálová skupina")]
    public class DS_MaterialovaSkupina : DatovyObjekt
    {
        public override bool GenerujeGUID { get { return false; } }
        
        private string _Kod;
        [AXBindable("Kod")]
        [Indexed]
        public string Kod { get => GetMemberValue<string>("Kod", ref _Kod); set => SetMemberValue<string>("Kod", value, ref _Kod); }

        private string _Nazev;
        [AXBindable("Název")]
        [Indexed]
        public string Nazev { get => GetMemberValue<string>("Nazev", ref _Nazev); set => SetMemberValue<string>("Nazev", value, ref _Nazev); }

        public DS_MaterialovaSkupina(Session session) : base(session) { }

        /// <summary>
        /// Code 12 with name Steel gives "12 Steel". A null part is written as empty text, leaving
        /// a stray space.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return String.Format("{0} {1}", Kod, Nazev);
        }
    }
}
