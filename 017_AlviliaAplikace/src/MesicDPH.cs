/*
 * Persistent record of one VAT month, holding a calendar year, a month number and a closed flag,
 * tied to an accounting year through the UcetniRok-MesiceDPH association. That accounting year is
 * returned as its parent object, and its short text joins the year and the month.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Měsíc DPH")]
    public class MesicDPH :
        DatovyObjekt
    {
        public MesicDPH(Session session)
            : base(session)
        {
        }

        public override DatovyObjekt DejNadrizenyObjekt()
        {
            return UcetniRok;
        }

        private UcetniRok _UcetniRok;
        [Torravio.Framework.AXBindable("Účetní rok")]
        [Association("UcetniRok-MesiceDPH")]
        public UcetniRok UcetniRok { get { return GetMemberValue("UcetniRok", ref _UcetniRok); } set { SetMemberValue("UcetniRok", value, ref _UcetniRok); } }
        private int _Rok;
        [Torravio.Framework.AXBindable("Kalendářní rok")]
        public int Rok { get { return GetMemberValue("Rok", ref _Rok); } set { SetMemberValue("Rok", value, ref _Rok); } }
        private int _Mesic;
        [Torravio.Framework.AXBindable("Kalendářní měsic")]
        public int Mesic { get { return GetMemberValue("Mesic", ref _Mesic); } set { SetMemberValue("Mesic", value, ref _Mesic); } }
        private bool _Uzavren;
        [Torravio.Framework.AXBindable("Uzavřen")]
        public bool Uzavren { get { return GetMemberValue("Uzavren", ref _Uzavren); } set { SetMemberValue("Uzavren", value, ref _Uzavren); } }

        public override string DejKratkyPopis()
        {
            // Only the month is zero-padded, so Rok 7 and Mesic 4 give "7-04" and the text sorts
            // by month within a year.
            return string.Format("{0}-{1}", Rok, Mesic.ToString("00"));
        }
    }
}
