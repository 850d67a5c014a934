/*
 * Defines the data classes and enums nested in the partial form class, so the form can gather
 * employee, monthly income, sick-leave claim, benefit detail, payment and company data into typed
 * objects. Most of them derive from AXBindableObjectBase and are plain property bags with no logic
 * between them. FiremniUdaje is the exception: its initializers read the licence owner's company
 * record each time an instance is created.
 */
using Torravio.Framework;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
	public partial class PrilohaKNemocenskeForm : Forms.FormSestavaTyp2<MzdovaSlozka>
    {
		public class PPM_DataToReport
		{
			public PPM_DataToReport()
			{

			}
			public int PPM_Duvod { get; set; }
			/// <summary>
			/// Dates start at DateTime.MinValue and strings at string.Empty, so an unfilled field
			/// is never null unless a caller assigns null.
			/// </summary>
			public DateTime PPM_D_NastupujeNaPPMDne { get; set; } = DateTime.MinValue;
			public string PPM_D_PrijmeniDitete1 { get; set; } = string.Empty;
			public string PPM_D_JmenoDitete1 { get; set; } = string.Empty;
			public string PPM_D_RodneCisloDitete1 { get; set; } = string.Empty;
			public DateTime PPM_D_DatumNarozeniDitete1 { get; set; } = DateTime.MinValue;
			public string PPM_D_PrijmeniDitete2 { get; set; } = string.Empty;
			public string PPM_D_JmenoDitete2 { get; set; } = string.Empty;
			public string PPM_D_RodneCisloDitete2 { get; set; } = string.Empty;
			public DateTime PPM_D_DatumNarozeniDitete2 { get; set; } = DateTime.MinValue;
			public string PPM_D_DalsiSdeleni { get; set; } = string.Empty;
        }
		/// <summary>
		/// One row of income per employee, year and month. Prijem and Dny are decimal, while
		/// VylucneDny is a whole count.
		/// </summary>
		public class ZapocitatelnyPrijem : AXBindableObjectBase
        {
			public int CisloZamestnance { get; set; }
			public int Rok { get; set; }
			public int Mesic { get; set; }
			public decimal Prijem { get; set; }
			public int VylucneDny { get; set; }
			public decimal Dny { get; set; }
			public DateTime DatumNastupu { get; set; }

		}
		public class Nemocenska : AXBindableObjectBase
		{
			public int Oid { get; set; }
			public int CisloZamestnance { get; set; }
			public DateTime DatumOd { get; set; }
			/// <summary>
			/// Nullable, unlike DatumOd, so a claim can be stored without an end date.
			/// </summary>
			public DateTime? DatumDo { get; set; }
			public string Listek { get; set; }
			public DruhNemocenskeDavkyEnum DruhDavky { get; set; }
			public DateTime DatumNastupu { get; set; }
			public decimal PrvniDenPracovalHodin { get; set; }
			public decimal DelkaSmeny { get; set; }
            public string CisloRozhodnuti { get; set; }
        }
        /// <summary>
        /// Values start at 1, so default(DuvodOtcovske), which is 0, matches no named member.
        /// </summary>
        private enum DuvodOtcovske
        {
            OTC = 1,
            PEC = 2,
            ZEM = 3
        }
        /// <summary>
        /// Underscores stand in for spaces in the member names, so ToString gives readable text
        /// once underscores are replaced. Numbering starts at 1, as in DuvodOtcovske.
        /// </summary>
        private enum DruhyDuchodu
        {
            Starobní = 1,
            Invalidní_3_stupně = 2,
            Invalidní_1_nebo_2_stupně = 3,
            Cizího_charakteru_starobního = 4,
            Cizí_charakteru_invalidního_3_stupně = 5,
            Cizí_charakteru_invalidního_1_nebo_2_stupně = 6
        }
        /// <summary>
        /// The suffixes OSE, DLO, OPP and PPM group the properties into sets. Every date here is
        /// nullable, so null means the value was not read, not DateTime.MinValue as in
        /// PPM_DataToReport.
        /// </summary>
        public class DataZNacteneDavky : AXBindableObjectBase
        {													  
            public string OsetrovanaOsobaJmenoOSE { get; set; }
            public string OsetrovanaOsobaPrijmeniOSE { get; set; }
            public string OsetrovanaOsobaRodneCisloOSE { get; set; }
            public DateTime? OsetrovanaOsobaDatumNarozeniOSE { get; set; }
            public DuvodOSE DuvodOsetrovani { get; set; }
            public DateTime? OsetrovaniOd { get; set; }
            public DateTime? OsetrovaniDo { get; set; }
            public string OsetrovanaOsobaJmenoDLO { get; set; }
            public string OsetrovanaOsobaPrijmeniDLO { get; set; }
            public string OsetrovanaOsobaRodneCisloDLO { get; set; }
            public DateTime? OsetrovanaOsobaDatumNarozeniDLO { get; set; }
            public DateTime? HospitalizaceOdDLO { get; set; }
            public DateTime? HospitalizaceDoDLO { get; set; }
            public bool InkurabilniStav { get; set; }
            public bool NavazujiciRozhodnuti { get; set; }
            public string DiteJmenoOPP { get; set; }
            public string DitePrijmeniOPP { get; set; }
            public string DiteRodneCisloOPP { get; set; }
            public DateTime? DiteDatumNarozeniOPP { get; set; }
            public DateTime? HospitalizaceOdOPP { get; set; }
            public DateTime? HospitalizaceDoOPP { get; set; }

            public DateTime? DatumPoroduPPM { get; set; }
            public DateTime? DatumOcekavanehoPoroduPPM { get; set; }
        }

        /// <summary>
        /// Values start at 1. The member names carry the descriptive text, with underscores in
        /// place of spaces and punctuation.
        /// </summary>
        public enum DLO_D_VztahOsetrovaneOsoby
        {
            Příbuzný_v_přímé_linii_otec_matka_syn_dcera_prarodič_vnuk_vnučka = 1,
            Manžel_ka_pojištěnce = 2,
            Registrovaný_á_partner_partnerka = 3,
            Jiné_fyzické_osoby_ve_společné_domácnosti = 4,
            Sourozenec_pojištěnce = 5,
            Rodič_manžela_manželky_reg_partnera_partnerky = 5,
            Jiný_vztah = 6,
        }

        /// <summary>
        /// Each flag has its own group of fields: the CZ account fields, the foreign account, bank
        /// and address fields, or the Poukazka address fields. Nothing here enforces which flags
        /// are set together.
        /// </summary>
        public class PlatebniUdaje : AXBindableObjectBase
        {
            public bool NaUcetCZ { get; set; }
            public bool NaUcetZahranici { get; set; }
            public bool Poukazkou { get; set; }
            public bool Hotovost { get; set; }
            public string PredcisliCZ { get; set; }
            public string CisloUctuCZ { get; set; }
            public string KodBankyCZ { get; set; }
            public string SpecifickySymbol { get; set; }
            public string IBAN { get; set; }
            public string CisloUctuZahranici { get; set; }
            public string NazevUctuPrijemceZahranici { get; set; }
            public string NazevPeneznihoUstavuZahranici { get; set; }
            public string TypIdBanky { get; set; }
            public string IDKodBanky { get; set; }
            public string UliceZahranicni { get; set; }
            public string CisloDomuZahranicni { get; set; }
            public string CisloOrientacniZahranicni { get; set; }
            public string ObecZahranicni { get; set; }
            public string PSCZahranicni { get; set; }
            public string StatZahranicni { get; set; }
            public string UlicePoukazka { get; set; }
            public string CisloDomuPoukazka { get; set; }
            public string CisloOrientacniPoukazka { get; set; }
            public string ObecPoukazka { get; set; }
            public string PSCPoukazka { get; set; }
            public string DalsiSdeleni { get; set; }
        }

		/// <summary>
		/// Fields are grouped by letter prefixes A_ to I_. Most yes/no answers are held as strings
		/// rather than bools.
		/// </summary>
		public class Pracovnik : AXBindableObjectBase
		{
			public int Rok { get; set; }
			public int CisloZamestnance { get; set; }
			public string Jmeno { get; set; }
			public string Prijmeni { get; set; }
			public string RC { get; set; }
			public string Ulice { get; set; }
			public string Obec { get; set; }
			public string PSC { get; set; }
			public string CisloPopisne { get; set; }
			public string CisloOrientacni { get; set; }
			public DateTime ZamestnanOD { get; set; }
			public DateTime? ZamestnanDO { get; set; }
			public string DruhCinnosti { get; set; }
			public string A_V_Den_Vzniku_Pracoval { get; set; }
			public decimal A_Hodin { get; set; }
			public decimal A_Smena_Hodin { get; set; }
			public decimal B_Zapocitatelny_Prijem { get; set; }
			public string C_Pobira_Duchod { get; set; }
			public string C_Druh { get; set; }
			public string C_KodDuchodu { get; set; }
			public string D_Je_Studentem { get; set; }
			public string D_Zamestnan_Jen_O_Prazdninach { get; set; }
			public string E_Zamestnan_Jen_Na_Dobu_Volna { get; set; }
			public string F_Pracovni_Volno_Bez_Nahrady { get; set; }
			public DateTime F_Od { get; set; }
			public DateTime F_Do { get; set; }
			public string G_PPM { get; set; }
			public DateTime  G_Datum_Narozeni { get; set; }
			public decimal G_Denni_Vyse { get; set; }
			public string H_Tehotenstvi { get; set; }
			public DateTime H_DatumNaJinouPraci { get; set; }
			public string I_Exekuce { get; set; }
			public string I_Insolvence { get; set; }
			public string EvCisloSpCizince { get; set; }
			/// <summary>
			/// The constructor creates this list, so it is non-null unless a caller replaces it.
			/// </summary>
			public List<ZapocitatelnyPrijem> Prijmy { get; set; }
			/// <summary>
			/// PrijemSoucet and VylucneDnySoucet are stored values, not computed from Prijmy.
			/// Whoever fills Prijmy must set them too, or they stay at 0.
			/// </summary>
			public decimal PrijemSoucet { get; set; }
			public decimal VylucneDnySoucet { get; set; }
			public DateTime DatumNastupu { get; set; }
            public DateTime? DatumUkonceni { get; set; }
            public DateTime? DatumNarozeni { get; set; }
			/// <summary>
			/// Kept apart from DatumNarozeni, so the report text must be set separately and does
			/// not follow changes to the date.
			/// </summary>
			public string DatumNarozeniProReport { get; set; }
			public decimal PredpokladanyPrijem { get; set; }
            /// <summary>
            /// Only Prijmy needs setup. Every other member takes its type default.
            /// </summary>
            public Pracovnik()
			{
				Prijmy = new List<ZapocitatelnyPrijem>();
			}
        }

		/// <summary>
		/// Its property initializers run on every construction and read SupervisorKlasikCore. The
		/// licence owner's firm must therefore be available and castable to Subjekt with a non-null
		/// Sidlo, or creating an instance throws.
		/// </summary>
		public class FiremniUdaje
		{
			
		    /// <summary>
		    /// Each instance takes a snapshot of the name and ICO at construction. Later changes to
		    /// the licence owner do not reach existing instances.
		    /// </summary>
		    public string Company_Name { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;
            
            public string Company_ID { get; set; } = SupervisorKlasikCore.IcoMajiteleLicence;
            public string Company_VS { get; set; }
           
            /// <summary>
            /// These two are public fields, not properties, and nothing here initializes them, so
            /// they start as null.
            /// </summary>
            public string Company_Phone;
            public string Company_Bank_Account;
            /// <summary>
            /// Defaults to "N" until set.
            /// </summary>
            public string ZamestnaniMalehoRozsahu { get; set; } = "N";
            public string Company_Street { get; set; } = Alvilia.Aplikace.PostovniAdresa.UrciUlici(((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.Ulice);
            /// <summary>
            /// Takes the last space-separated token of Ulice. For example, "Dlouhá 12" gives "12".
            /// With no space, the whole street text is returned, because Split always yields at
            /// least one element.
            /// </summary>
            public string Company_Street_Number { get; set; } = (((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.Ulice.Split(' ')).LastOrDefault();
            public string Company_City { get; set; } = ((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.Obec;
            public string Company_Postal_Code { get; set; } = ((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.PSC;
            /// <summary>
            /// Falls back to "CZ" when Zeme is null or its Kod is null.
            /// </summary>
            public string Company_Country { get; set; } = ((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.Zeme?.Kod ?? "CZ";

			public string CisloCSSZ{ get; set; }
			public string NazevCSSZ { get; set; }
			public string Company_ICO { get; set; }
			private string icoFirmy;
		}
	}
}
