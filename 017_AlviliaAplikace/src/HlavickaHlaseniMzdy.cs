/*
 * Stores one payroll report header as a persistent record. It holds the reporting year and month,
 * the social security office name and code, a variable symbol, a payday, a bank account and the
 * preparer's name and contact details. ELDPValidace picks the newest header by Rok and then Mesic
 * and attaches it to an ELDP, or creates a new one with the ELDP's year and month. Every property
 * reads and writes its backing field through GetMemberValue and SetMemberValue under its own name.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Hlavička hlášení mzdy")]
    public class HlavickaHlaseniMzdy : DatovyObjekt
    {
        public HlavickaHlaseniMzdy(Session session) : base(session) { }
        /// <summary>
        /// Year and month are the sort keys ELDPValidace uses to find the newest header, so a
        /// header's period decides which ELDP it gets attached to.
        /// </summary>
        int _Rok;
        [AXBindable("Rok")]
        public int Rok
        {
            get { return GetMemberValue(nameof(Rok), ref _Rok); }
            set { SetMemberValue(nameof(Rok), value, ref _Rok); }
        }
        int _Mesic;
        [AXBindable("Mesic")]
        public int Mesic
        {
            get { return GetMemberValue(nameof(Mesic), ref _Mesic); }
            set { SetMemberValue(nameof(Mesic), value, ref _Mesic); }
        }
        string _NazevOSSZ;
        [AXBindable("Název OSSZ")]
        public string NazevOSSZ
        {
            get { return GetMemberValue(nameof(NazevOSSZ), ref _NazevOSSZ); }
            set { SetMemberValue(nameof(NazevOSSZ), value, ref _NazevOSSZ); }
        }
        string _KodOSSZ;
        [AXBindable("Kód OSSZ")]
        public string KodOSSZ
        {
            get { return GetMemberValue(nameof(KodOSSZ), ref _KodOSSZ); }
            set { SetMemberValue(nameof(KodOSSZ), value, ref _KodOSSZ); }
        }
        string _VariabilniSymbolSP;
        [AXBindable("Variabilní symbol SP")]
        public string VariabilniSymbolSP
        {
            get { return GetMemberValue(nameof(VariabilniSymbolSP), ref _VariabilniSymbolSP); }
            set { SetMemberValue(nameof(VariabilniSymbolSP), value, ref _VariabilniSymbolSP); }
        }
        /// <summary>
        /// Kept as a plain int, so an unset payday reads as 0.
        /// </summary>
        int _VyplatniDen;
        [AXBindable("Výplatní den")]
        public int VyplatniDen
        {
            get { return GetMemberValue(nameof(VyplatniDen), ref _VyplatniDen); }
            set { SetMemberValue(nameof(VyplatniDen), value, ref _VyplatniDen); }
        }
        /// <summary>
        /// The bank account is stored as free text with no format check in this class.
        /// </summary>
        string _BU;
        [AXBindable("Bankovní účet")]
        public string BU
        {
            get { return GetMemberValue(nameof(BU), ref _BU); }
            set { SetMemberValue(nameof(BU), value, ref _BU); }
        }
        string _ZpracovalPrijmeni;
        [AXBindable("Zpracoval příjmení")]
        public string ZpracovalPrijmeni
        {
            get { return GetMemberValue(nameof(ZpracovalPrijmeni), ref _ZpracovalPrijmeni); }
            set { SetMemberValue(nameof(ZpracovalPrijmeni), value, ref _ZpracovalPrijmeni); }
        }
        string _ZpracovalJmeno;
        [AXBindable("Zpracoval jméno")]
        public string ZpracovalJmeno
        {
            get { return GetMemberValue(nameof(ZpracovalJmeno), ref _ZpracovalJmeno); }
            set { SetMemberValue(nameof(ZpracovalJmeno), value, ref _ZpracovalJmeno); }
        }
        string _KontaktniTelefon;
        [AXBindable("Kontaktní telefon")]
        public string KontaktniTelefon
        {
            get { return GetMemberValue(nameof(KontaktniTelefon), ref _KontaktniTelefon); }
            set { SetMemberValue(nameof(KontaktniTelefon), value, ref _KontaktniTelefon); }
        }
        string _KontaktniEmail;
        [AXBindable("Kontaktní email")]
        public string KontaktniEmail
        {
            get { return GetMemberValue(nameof(KontaktniEmail), ref _KontaktniEmail); }
            set { SetMemberValue(nameof(KontaktniEmail), value, ref _KontaktniEmail); }
        }

        /// <summary>
        /// Gives year, a slash, then month with no zero padding, followed by a trailing space that
        /// is part of the returned string.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{Rok}/{Mesic} ";
        }
    }
}
