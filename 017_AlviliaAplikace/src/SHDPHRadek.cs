/*
 * Persisted row of a SouhrnneHlaseniDPH, attached through the "SHDPH-Radky" association, holding
 * one reported entry. An entry is the source Doklad, the row number, a KodPlneni, the state code
 * and VatID as text, and the Zaklad amount. Properties only store values through
 * GetMemberValue/SetMemberValue; nothing here numbers or fills the rows.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;
using Torravio.Shared;

namespace Alvilia.Aplikace
{
    [DataInfo("SHDPH řádky")]
    public class SHDPHRadek : DatovyObjekt
    {
        private SouhrnneHlaseniDPH _Hlaseni;
        private Doklad _Doklad;
        private int _CisloRadku;
        private KodPlneniSHDPHEnum _KodPlneni;
        private string _KodStatu;
        private string _VatID;
        private decimal _Zaklad;

        public SHDPHRadek(Session session)
            : base(session)
        { }

        /// <summary>
        /// The association name must equal the one on the collection side in SouhrnneHlaseniDPH, or
        /// XPO cannot link both ends.
        /// </summary>
        [Association("SHDPH-Radky")]
        [AXBindable("Hlášení")]
        public SouhrnneHlaseniDPH Hlaseni
        {
            get { return GetMemberValue<SouhrnneHlaseniDPH>("Hlaseni", ref _Hlaseni); }
            set { SetMemberValue<SouhrnneHlaseniDPH>("Hlaseni", value, ref _Hlaseni); }
        }

        [AXBindable("Doklad")]
        public Doklad Doklad
        {
            get { return GetMemberValue<Doklad>("Doklad", ref _Doklad); }
            set { SetMemberValue<Doklad>("Doklad", value, ref _Doklad); }
        }

        /// <summary>
        /// CisloRadku is 0 until set, and nothing here keeps it unique within a Hlaseni.
        /// </summary>
        [AXBindable("Číslo řádku")]
        public int CisloRadku
        {
            get { return GetMemberValue<int>("CisloRadku", ref _CisloRadku); }
            set { SetMemberValue<int>("CisloRadku", value, ref _CisloRadku); }
        }

        [AXBindable("Kód plnění")]
        public KodPlneniSHDPHEnum KodPlneni
        {
            get { return GetMemberValue<KodPlneniSHDPHEnum>("KodPlneni", ref _KodPlneni); }
            set { SetMemberValue<KodPlneniSHDPHEnum>("KodPlneni", value, ref _KodPlneni); }
        }

        /// <summary>
        /// KodStatu and VatID are stored as given, with no format check here.
        /// </summary>
        [AXBindable("KodStatu")]
        public string KodStatu
        {
            get { return GetMemberValue<string>("KodStatu", ref _KodStatu); }
            set { SetMemberValue<string>("KodStatu", value, ref _KodStatu); }
        }

        [AXBindable("VatID")]
        public string VatID
        {
            get { return GetMemberValue<string>("VatID", ref _VatID); }
            set { SetMemberValue<string>("VatID", value, ref _VatID); }
        }

        /// <summary>
        /// Zaklad is declared without the "n2" format argument that the amounts in
        /// RadekPriznaniKDPH carry.
        /// </summary>
        [AXBindable("Základ")]
        public decimal Zaklad
        {
            get { return GetMemberValue<decimal>("Zaklad", ref _Zaklad); }
            set { SetMemberValue<decimal>("Zaklad", value, ref _Zaklad); }
        }
    }
}
