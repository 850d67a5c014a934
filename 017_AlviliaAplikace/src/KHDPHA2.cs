/*
 * Represents one row of section A2 ("Sekce A2") under a KontrolniHlaseniDPH. It holds the linked
 * Doklad, its evidence number, row number, DPPD, state code and VatID, plus three base and tax
 * pairs numbered 1 to 3. The amounts are stored as entered through GetMemberValue and
 * SetMemberValue: this class computes no totals and does not derive any Dan from its Zaklad.
 */
using DevExpress.Xpo;
using System;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Sekce A2")]
    public class KHDPHA2 : DatovyObjekt
    {
        private KontrolniHlaseniDPH _Hlaseni;
        private Doklad _Doklad;
        private String _EvidencniCisloDD;
        private Int32 _CisloRadku;
        private DateTime _DPPD;
        /// <summary>
        /// KodStatu and VatID are separate strings, and both stay null until set. This class does
        /// not combine them or check them against each other.
        /// </summary>
        private String _KodStatu;
        private String _VatID;
        /// <summary>
        /// The six amounts are decimals that each start at 0. Each numbered pair, such as Zaklad1
        /// and Dan1, is meant to be read together, but nothing here ties the tax value to its base.
        /// </summary>
        private decimal _Zaklad1;
        private decimal _Dan1;
        private decimal _Zaklad2;
        private decimal _Dan2;
        private decimal _Zaklad3;
        private decimal _Dan3;

        public KHDPHA2(Session session) : base(session) { }
        /// <summary>
        /// The base member GenerujeGUID is overridden to return false, as in the other section
        /// rows.
        /// </summary>
        public override bool GenerujeGUID { get { return false; } }

        /// <summary>
        /// The association name "KHDPH-A2" is distinct from "KHDPH-A1", so A2 rows fall into their
        /// own relationship from the report and never mix with A1 rows.
        /// </summary>
        [Association("KHDPH-A2")] 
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

        /// <summary>
        /// DPPD cannot be null, so an unset date reads DateTime.MinValue.
        /// </summary>
        [AXBindable("DPPD")]
        public DateTime DPPD
        {
            get { return GetMemberValue(ref _DPPD); }
            set { SetMemberValue(value, ref _DPPD); }
        }

        [AXBindable("KodStatu")]
        public String KodStatu
        {
            get { return GetMemberValue(ref _KodStatu); }
            set { SetMemberValue(value, ref _KodStatu); }
        }


        [AXBindable("VatID")]
        public String VatID
        {
            get { return GetMemberValue(ref _VatID); }
            set { SetMemberValue(value, ref _VatID); }
        }

        [AXBindable("Zaklad1")]
        public decimal Zaklad1
        {
            get { return GetMemberValue(ref _Zaklad1); }
            set { SetMemberValue(value, ref _Zaklad1); }
        }

        [AXBindable("Dan1")]
        public decimal Dan1
        {
            get { return GetMemberValue(ref _Dan1); }
            set { SetMemberValue(value, ref _Dan1); }
        }

        [AXBindable("Zaklad2")]
        public decimal Zaklad2
        {
            get { return GetMemberValue(ref _Zaklad2); }
            set { SetMemberValue(value, ref _Zaklad2); }
        }

        [AXBindable("Dan2")]
        public decimal Dan2
        {
            get { return GetMemberValue(ref _Dan2); }
            set { SetMemberValue(value, ref _Dan2); }
        }

        [AXBindable("Zaklad3")]
        public decimal Zaklad3
        {
            get { return GetMemberValue(ref _Zaklad3); }
            set { SetMemberValue(value, ref _Zaklad3); }
        }

        [AXBindable("Dan3")]
        public decimal Dan3
        {
            get { return GetMemberValue(ref _Dan3); }
            set { SetMemberValue(value, ref _Dan3); }
        }
    }
}
