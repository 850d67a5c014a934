/*
 * Represents one row of section A4 ("Sekce A4") under a KontrolniHlaseniDPH. It has the same
 * document, date, state, VatID and three numbered base and tax pairs as the A2 row. It adds a
 * RezimPlneni code and three flags: a correction under §44, a correction under §46, and JeA5.
 * Every value is stored through the base class's GetMemberValue and SetMemberValue, and this class
 * computes nothing from them.
 */
using DevExpress.Xpo;
using System;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Sekce A4")]
    public class KHDPHA4 : DatovyObjekt
    {
        private KontrolniHlaseniDPH _Hlaseni;
        private Doklad _Doklad;
        private String _EvidencniCisloDD;
        private Int32 _CisloRadku;
        private DateTime _DPPD;
        private String _KodStatu;
        private String _VatID;
        /// <summary>
        /// These six decimals all start at 0 and are stored independently; no Dan value is computed
        /// from its matching Zaklad here.
        /// </summary>
        private decimal _Zaklad1;
        private decimal _Dan1;
        private decimal _Zaklad2;
        private decimal _Dan2;
        private decimal _Zaklad3;
        private decimal _Dan3;
        /// <summary>
        /// RezimPlneni starts at the zero value of KodRezimuPlneniDPHEnum, so a new row already has
        /// a regime code before anyone sets one.
        /// </summary>
        private KodRezimuPlneniDPHEnum _RezimPlneni;
        /// <summary>
        /// The three flags are plain bools that start false. Each one is set on its own, and
        /// nothing in this class makes one depend on another.
        /// </summary>
        private bool _OpravaPar44;
        private bool _OpravaPar46;
        /// <summary>
        /// A row with JeA5 set to true is still linked through the "KHDPH-A4" association, so any
        /// code that needs A5 rows separately has to filter on this flag.
        /// </summary>
        private bool _JeA5;

        public KHDPHA4(Session session) : base(session) { }
        /// <summary>
        /// The base member GenerujeGUID is overridden to return false, as in the A1 and A2 rows.
        /// </summary>
        public override bool GenerujeGUID { get { return false; } }

        /// <summary>
        /// All A4 rows share the association name "KHDPH-A4", including those flagged JeA5, and
        /// that name must match the owning side.
        /// </summary>
        [Association("KHDPH-A4")] 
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
        /// DPPD is non-nullable, so an unset date reads DateTime.MinValue.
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

        [AXBindable("Režim plnění")]
        public KodRezimuPlneniDPHEnum RezimPlneni
        {
            get { return GetMemberValue(ref _RezimPlneni); }
            set { SetMemberValue(value, ref _RezimPlneni); }
        }

        /// <summary>
        /// The two correction flags are labelled by paragraph, §44 and §46. Both can be set on the
        /// same row, since the setters check nothing.
        /// </summary>
        [AXBindable("je oprava podle §44?")]
        public bool OpravaPar44
        {
            get { return GetMemberValue(ref _OpravaPar44); }
            set { SetMemberValue(value, ref _OpravaPar44); }
        }

        [AXBindable("je oprava podle §46?")]
        public bool OpravaPar46
        {
            get { return GetMemberValue(ref _OpravaPar46); }
            set { SetMemberValue(value, ref _OpravaPar46); }
        }

        /// <summary>
        /// JeA5 only marks the row; changing it moves the row to no other collection.
        /// </summary>
        [AXBindable("Je A5?")]
        public bool JeA5
        {
            get { return GetMemberValue(ref _JeA5); }
            set { SetMemberValue(value, ref _JeA5); }
        }
    }
}
