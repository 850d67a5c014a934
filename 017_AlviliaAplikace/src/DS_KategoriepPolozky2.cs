/*
 * Stores the lowest level of the item category tree, with its own code and name and a link to its
 * DS_KategoriepPolozky1 parent. The top level is reached only through that parent's Kategorie0.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("DS kategorie položky 2")]
    public class DS_KategoriepPolozky2 : DatovyObjekt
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

        /// <summary>
        /// Parent link with no required check, so a lowest-level row may have no parent.
        /// </summary>
        private DS_KategoriepPolozky1 _Kategorie1;
        [AXBindable("Kategorie1")]
        public DS_KategoriepPolozky1 Kategorie1 { get => GetMemberValue<DS_KategoriepPolozky1>("Kategorie1", ref _Kategorie1); set => SetMemberValue<DS_KategoriepPolozky1>("Kategorie1", value, ref _Kategorie1); }

        public DS_KategoriepPolozky2(Session session) : base(session) { }

        /// <summary>
        /// Returns "Kod Nazev". With Kod 010 and Nazev null it returns "010 ", because
        /// String.Format writes null as empty text.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return String.Format("{0} {1}", Kod, Nazev);
        }
    }
}
