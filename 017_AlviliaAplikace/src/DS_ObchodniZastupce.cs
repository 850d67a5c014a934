/*
 * Stores a sales-representative dimension row identified by an indexed code and name. Unlike the
 * category, region and district dimensions, it keeps the base short description instead of
 * overriding DejKratkyPopis.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("DS obchodní zástupce")]
    public class DS_ObchodniZastupce : DatovyObjekt
    {
        /// <summary>
        /// Fixed to false for every representative row.
        /// </summary>
        public override bool GenerujeGUID { get { return false; } }

        private string _Kod;
        [AXBindable("Kod")]
        [Indexed]
        public string Kod { get { return GetMemberValue<string>("Kod", ref _Kod); } set { SetMemberValue<string>("Kod", value, ref _Kod); } }

        private string _Nazev;
        [AXBindable("Název zástupce")]
        [Indexed]
        public string Nazev { get { return GetMemberValue<string>("Nazev", ref _Nazev); } set { SetMemberValue<string>("Nazev", value, ref _Nazev); } }

        public DS_ObchodniZastupce(Session session) : base(session) { }
    }
}
