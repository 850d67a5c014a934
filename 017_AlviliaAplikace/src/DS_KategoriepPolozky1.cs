/*
 * Stores the middle level of the item category tree. Each row has its own code and name plus a
 * link up to a top-level DS_KategoriepPolozky0 row. DS_KategoriepPolozky2 rows in turn link down
 * to this level.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("DS kategorie položky 1")]
    public class DS_KategoriepPolozky1 : DatovyObjekt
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
        /// Parent link. Nothing in this class requires it to be set, so a middle-level row can
        /// exist without a top-level parent.
        /// </summary>
        private DS_KategoriepPolozky0 _Kategorie0;
        [AXBindable("Kategorie0")]
        public DS_KategoriepPolozky0 Kategorie0 { get => GetMemberValue<DS_KategoriepPolozky0>("Kategorie0", ref _Kategorie0); set => SetMemberValue<DS_KategoriepPolozky0>("Kategorie0", value, ref _Kategorie0); }

        public DS_KategoriepPolozky1(Session session) : base(session) { }

        /// <summary>
        /// Uses the same code-space-name format as the other levels, so the parent's code and name
        /// do not appear in the text.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return String.Format("{0} {1}", Kod, Nazev);
        }
    }
}
