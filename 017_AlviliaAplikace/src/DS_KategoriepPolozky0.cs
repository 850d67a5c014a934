/*
 * Stores the top level of a three-level item category tree, identified by an indexed code and
 * name. DS_KategoriepPolozky1 rows point up to it.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("DS kategorie položky 0")]
    public class DS_KategoriepPolozky0 : DatovyObjekt
    {
        public override bool GenerujeGUID { get { return false; } }
        
        private string _Kod;
        [AXBindable("Kod")]
        [Indexed]
        public string Kod { get => GetMemberValue<string>("Kod", ref _Kod); set => SetMemberValue<string>("Kod", value, ref _Kod); }

        private string _Nazev;
        [AXBindable("Nazev")]
        [Indexed]
        public string Nazev { get => GetMemberValue<string>("Nazev", ref _Nazev); set => SetMemberValue<string>("Nazev", value, ref _Nazev); }

        public DS_KategoriepPolozky0(Session session) : base(session) { }

        /// <summary>
        /// Joins code and name with one space, so code A1 with name Food gives "A1 Food".
        /// String.Format writes a null part as empty text, leaving the space behind.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return String.Format("{0} {1}", Kod, Nazev);
        }
    }
}
