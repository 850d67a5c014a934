/*
 * Represents one row of section A1 ("Sekce A1") under a KontrolniHlaseniDPH: the linked Doklad,
 * its evidence number, the row number, the DPPD date, PredmetPlneni, VatID and the amount Zaklad.
 * Every property is stored through the base class's GetMemberValue and SetMemberValue.
 */
using DevExpress.Xpo;
using System;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Sekce A1")]
    public class KHDPHA1 : DatovyObjekt
    {
        private KontrolniHlaseniDPH _Hlaseni;
        private Doklad _Doklad;
        private String _EvidencniCisloDD;
        private Int32 _CisloRadku;
        /// <summary>
        /// DPPD is a non-nullable DateTime, so a row whose date was never set reads
        /// DateTime.MinValue rather than null.
        /// </summary>
        private DateTime _DPPD;
        private PredmetPlneniDPH _PredmetPlneni;
        private String _VatID;
        /// <summary>
        /// Zaklad is a decimal that reads 0 until it is set, and this class never computes it from
        /// Doklad.
        /// </summary>
        private decimal _Zaklad;

        public KHDPHA1(Session session) : base(session) { }
        /// <summary>
        /// The base member GenerujeGUID is overridden to return false for this row type.
        /// </summary>
        public override bool GenerujeGUID { get { return false; } }


        /// <summary>
        /// The association name "KHDPH-A1" must match the name used on the owning side of the
        /// relationship. Setting Hlaseni is what places this row under a given report.
        /// </summary>
        [Association("KHDPH-A1")] 
        [AXBindable("Hlaseni")]
        public KontrolniHlaseniDPH Hlaseni
        {
            get { return GetMemberValue(ref _Hlaseni); }
            set { SetMemberValue(value, ref _Hlaseni); }
        }


        [AXBindable("Doklad")]
        public Doklad Doklad
        {
            get { return GetMemberValue(ref _Doklad); }
            set { SetMemberValue(value, ref _Doklad); }
        }

        [AXBindable("Ev.číslo dokladu")]
        public String EvidencniCisloDD
        {
            get { return GetMemberValue(ref _EvidencniCisloDD); }
            set { SetMemberValue(value, ref _EvidencniCisloDD); }
        }

        [AXBindable("Číslo řádku", ShortDisplayName = "ř.")]
        public Int32 CisloRadku
        {
            get { return GetMemberValue(ref _CisloRadku); }
            set { SetMemberValue(value, ref _CisloRadku); }
        }

        [AXBindable("DPPD")]
        public DateTime DPPD
        {
            get { return GetMemberValue(ref _DPPD); }
            set { SetMemberValue(value, ref _DPPD); }
        }

        [AXBindable("Předmět plnění")]
        public PredmetPlneniDPH PredmetPlneni
        {
            get { return GetMemberValue(ref _PredmetPlneni); }
            set { SetMemberValue(value, ref _PredmetPlneni); }
        }

        [AXBindable("VatID")]
        public String VatID
        {
            get { return GetMemberValue(ref _VatID); }
            set { SetMemberValue(value, ref _VatID); }
        }

        [AXBindable("Základ")]
        public decimal Zaklad
        {
            get { return GetMemberValue(ref _Zaklad); }
            set { SetMemberValue(value, ref _Zaklad); }
        }
    }
}
