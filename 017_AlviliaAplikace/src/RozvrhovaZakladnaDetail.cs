/*
 * Detail of a RozvrhovaZakladna that names an account range from UcetOd to UcetDo. The link to the
 * base is a plain reference without an XPO association, so several details can point at one base.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Rozvrhová základna - detail")]
    [Ciselnik]
    public class RozvrhovaZakladnaDetail : DatovyObjekt
    {
        private RozvrhovaZakladna _RozvrhovaZakladna;
        private Ucet _UcetOd;
        private Ucet _UcetDo;

        public RozvrhovaZakladnaDetail(Session session)
            : base(session)
        { }

        [AXBindable("Základna")]
        public RozvrhovaZakladna RozvrhovaZakladna
        {
            get { return GetMemberValue<RozvrhovaZakladna>("RozvrhovaZakladna", ref _RozvrhovaZakladna); }
            set { SetMemberValue<RozvrhovaZakladna>("RozvrhovaZakladna", value, ref _RozvrhovaZakladna); }
        }

        [AXBindable("Účet od")]
        public Ucet UcetOd
        {
            get { return GetMemberValue<Ucet>("UcetOd", ref _UcetOd); }
            set { SetMemberValue<Ucet>("UcetOd", value, ref _UcetOd); }
        }

        [AXBindable("Účet do")]
        public Ucet UcetDo
        {
            get { return GetMemberValue<Ucet>("UcetDo", ref _UcetDo); }
            set { SetMemberValue<Ucet>("UcetDo", value, ref _UcetDo); }
        }    

        /// <summary>
        /// Every part uses ?., so a missing reference prints empty: Kod 01, UcetOd 501 and no
        /// UcetDo give "01 501-".
        /// </summary>
        public override string DejKratkyPopis()
        {
            return String.Format("{0} {1}-{2}", this.RozvrhovaZakladna?.Kod, this.UcetOd?.Kod, this.UcetDo?.Kod);
        }
    }
}
