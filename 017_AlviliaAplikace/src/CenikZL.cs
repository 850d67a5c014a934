/*
 * Persistent price-list record holding a code and a name. Its short description is the code alone,
 * so a record with no Kod set gives a null description wherever DejKratkyPopis is shown.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Ceník ZL")]
    public class CenikZL : DatovyObjekt
    {
        public CenikZL(Session session) : base(session) { }


        string _Kod;
        [AXBindable("Kod")]
        public string Kod
        {
            get { return GetMemberValue<string>(nameof(Kod), ref _Kod); }
            set { SetMemberValue(nameof(Kod), value, ref _Kod); }
        }


        string _Nazev;
        [AXBindable("Nazev")]
        public string Nazev
        {
            get { return GetMemberValue<string>(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }


        public override string DejKratkyPopis()
        {
            return Kod;
        }
    }
}
