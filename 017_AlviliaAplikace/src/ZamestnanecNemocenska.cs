/*
 * Holds one persisted record of an employee's sickness or related benefit case, built on
 * DevExpress XPO and loaded and saved through the Session passed to its constructor. Each scalar
 * property reads and writes its own private field through the base class helpers GetMemberValue
 * and SetMemberValue, keyed by the property name. The collection properties come from XPO
 * associations that link the case to its employee, attachments, reports and messages.
 * DejKratkyPopis is the only member with logic: it turns the benefit kind, the two dates and the
 * employee into a one-line caption.
 */
using System;
using System.ServiceModel;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Torravio.Framework;
using Alvilia.Komunikace;
using System.Net.Mail;
using Alvilia.Aplikace;
using System.Linq.Expressions;
using Alvilia.Komunikace.Core;
using TesseractOCR;
using TesseractOCR.Enums;
using System.Collections.Concurrent;
using System.Drawing;
using DevExpress.Data.Linq.Helpers;
using Microsoft.WindowsAzure.Storage.Blob;
using System.Xml.Serialization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Security.Cryptography;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Derives from DatovyObjekt, so persistence helpers and the overridable caption come from that
    /// base. Apart from storing values and building the caption, the class itself adds no
    /// behaviour.
    /// </summary>
    [DataInfo("Zaměstnanec nemocenská")]
	[Mzdy]
    public class ZamestnanecNemocenska : DatovyObjekt
    {
        /// <summary>
        /// XPO needs a constructor that takes a Session so it can create instances for rows it
        /// loads. New records must also be created with the session they will later be saved in.
        /// </summary>
        public ZamestnanecNemocenska(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Aggregated makes the attachments part of this case in XPO, so they are saved and deleted
        /// together with it. The association name must match the Association attribute on the
        /// PrilohaKeDavce side, or XPO cannot pair the two ends.
        /// </summary>
        [Association("Nemocenska-Prilohy"), Aggregated]
        public XPCollection<PrilohaKeDavce> Prilohy
        {
            get
            {
                // GetCollection looks the association member up by this name, so the literal has
                // to change together with the property name.
                return GetCollection<PrilohaKeDavce>("Prilohy");
            }
        }

        /// <summary>
        /// Unlike Prilohy this association is not marked Aggregated, so XPO does not delete the
        /// reports when the case is deleted.
        /// </summary>
        [AXBindable("Hlášení")]
        [Association("ZamestnanecNemocenska-Hlaseni")]
        public XPCollection<NemocenskeHlaseni> Hlaseni
        {
            get
            {
                return GetCollection<NemocenskeHlaseni>("Hlaseni");
            }
        }

		/// <summary>
		/// Backing field for the single-object end of the Zamestnanec-Nemocenska association.
		/// Change it only through the property, so every assignment goes through SetMemberValue
		/// rather than around it.
		/// </summary>
		private Zamestnanec _Zamestnanec;
		/// <summary>
		/// Assigning this reference is what attaches the case to an employee. The association name
		/// must match the collection declared on Zamestnanec.
		/// </summary>
		[Association("Zamestnanec-Nemocenska")]
		[AXBindable("Zaměstnanec")]
		public Zamestnanec Zamestnanec
		{
			get
			{
				// The literal must equal the property name, because it is the only link the helper
				// receives between the field and the member. A rename has to update it as well.
				return GetMemberValue("Zamestnanec", ref _Zamestnanec);
			}
			set
			{
				SetMemberValue("Zamestnanec", value, ref _Zamestnanec);
			}
		}

        /// <summary>
        /// PevnaVazba is a project attribute and its effect lies outside this class. The
        /// association name must also match the one declared on NemocenskaVREP.
        /// </summary>
        [Association("ZamestnanecNemocenska-ZpravyVREPuNemocenska"), PevnaVazba]
        [AXBindable("ZprávaVREPu")]
        public XPCollection<NemocenskaVREP> ZpravyVREPuNemocenska
        {
            get
            {
                return GetCollection<NemocenskaVREP>("ZpravyVREPuNemocenska");
            }
        }

		/// <summary>
		/// Plain text with no Size attribute, so XPO maps it to its default string column length.
		/// Poznamka and NazevPZS are widened to 250 instead.
		/// </summary>
		private string _Listek;
		[AXBindable("Nemocenský lístek")]
        public string Listek
		{
			get
			{
				return GetMemberValue("Listek", ref _Listek);
			}
			set
			{
				SetMemberValue("Listek", value, ref _Listek);
			}
		}

		/// <summary>
		/// Start of the case. The type is not nullable, so a new record holds DateTime.MinValue
		/// until something is assigned, while DatumDo can stay null.
		/// </summary>
		private DateTime _Datum;
		[AXBindable("Datum od")]
        public DateTime Datum
		{
			get
			{
				return GetMemberValue("Datum", ref _Datum);
			}
			set
			{
				SetMemberValue("Datum", value, ref _Datum);
			}
		}

		/// <summary>
		/// Nullable end date. When it is null, DejKratkyPopis prints nothing after the dash.
		/// </summary>
		private DateTime? _DatumDo;
		[AXBindable("Datum  do")]
        public DateTime? DatumDo
		{
			get
			{
				return GetMemberValue("DatumDo", ref _DatumDo);
			}
			set
			{
				SetMemberValue("DatumDo", value, ref _DatumDo);
			}
		}

        private DateTime? _DatumPrubeh;
		[AXBindable("Datum průběh")]
        public DateTime? DatumPrubeh
        {
			get
			{
                return GetMemberValue("DatumPrubeh", ref _DatumPrubeh);
			}
			set
			{
                SetMemberValue("DatumPrubeh", value, ref _DatumPrubeh);
			}
		}

		/// <summary>
		/// Kind of benefit. DejKratkyPopis chooses its caption prefix from this value. A record
		/// whose kind was never set keeps the enum default and is therefore captioned "Nem".
		/// </summary>
		private DruhNemocenskeDavkyEnum _DruhDavky;
		[AXBindable("Druh dávky")]
        public DruhNemocenskeDavkyEnum DruhDavky
		{
			get
			{
				return GetMemberValue("DruhDavky", ref _DruhDavky);
			}
			set
			{
				SetMemberValue("DruhDavky", value, ref _DruhDavky);
			}
		}

		/// <summary>
		/// Decimal stores the amount exactly in base ten, so no binary rounding creeps in. A new
		/// record starts at zero.
		/// </summary>
		private decimal _VymerovaciZaklad;
		[AXBindable("Vyměřovací základ")]
        public decimal VymerovaciZaklad
		{
			get
			{
				return GetMemberValue("VymerovaciZaklad", ref _VymerovaciZaklad);
			}
			set
			{
				SetMemberValue("VymerovaciZaklad", value, ref _VymerovaciZaklad);
			}
		}

		private string _Poznamka;
		/// <summary>
		/// Size(250) widens the column beyond XPO's default string length. The class itself never
		/// checks how long the text is.
		/// </summary>
		[AXBindable("Poznamka"), Size(250)]
        public string Poznamka
		{
			get
			{
				return GetMemberValue("Poznamka", ref _Poznamka);
			}
			set
			{
				SetMemberValue("Poznamka", value, ref _Poznamka);
			}
		}

        private string _NazevPZS;
        /// <summary>
        /// Widened to 250 characters like Poznamka. The class does no length check.
        /// </summary>
        [AXBindable("NázevPZS"), Size(250)]
        public string NazevPZS
        {
            get
            {
                return GetMemberValue("NazevPZS", ref _NazevPZS);
            }
            set
            {
                SetMemberValue("NazevPZS", value, ref _NazevPZS);
            }
        }

        #region Adresa lekare

        /// <summary>
        /// The doctor's address is kept as separate text parts with no Size attribute, so each uses
        /// XPO's default column length and none is validated here.
        /// </summary>
        private string _LekarJmeno;
        [AXBindable("Lékař jméno")]
        public string LekarJmeno
        {
            get
            {
                return GetMemberValue("LekarJmeno", ref _LekarJmeno);
            }
            set
            {
                SetMemberValue("LekarJmeno", value, ref _LekarJmeno);
            }
        }

        private string _LekarUlice;
        [AXBindable("Lékař ulice")]
        public string LekarUlice
        {
            get
            {
                return GetMemberValue("LekarUlice", ref _LekarUlice);
            }
            set
            {
                SetMemberValue("LekarUlice", value, ref _LekarUlice);
            }
        }

        /// <summary>
        /// Both numbers are strings rather than integers, so a value containing letters or a slash
        /// can be stored exactly as typed.
        /// </summary>
        private string _LekarCisloPopisne;
        [AXBindable("Lékař číslo popisné")]
        public string LekarCisloPopisne
        {
            get
            {
                return GetMemberValue("LekarCisloPopisne", ref _LekarCisloPopisne);
            }
            set
            {
                SetMemberValue("LekarCisloPopisne", value, ref _LekarCisloPopisne);
            }
        }

        private string _LekarCisloOrientacni;
        [AXBindable("Lékař číslo orientační")]
        public string LekarCisloOrientacni
        {
            get
            {
                return GetMemberValue("LekarCisloOrientacni", ref _LekarCisloOrientacni);
            }
            set
            {
                SetMemberValue("LekarCisloOrientacni", value, ref _LekarCisloOrientacni);
            }
        }

        private string _LekarObec;
        [AXBindable("Lékař obec")]
        public string LekarObec
        {
            get
            {
                return GetMemberValue("LekarObec", ref _LekarObec);
            }
            set
            {
                SetMemberValue("LekarObec", value, ref _LekarObec);
            }
        }

        /// <summary>
        /// A string rather than a number keeps leading zeros and any spacing exactly as entered.
        /// </summary>
        private string _LekarPSC;
        [AXBindable("Lékař PSČ")]
        public string LekarPSC
        {
            get
            {
                return GetMemberValue("LekarPSC", ref _LekarPSC);
            }
            set
            {
                SetMemberValue("LekarPSC", value, ref _LekarPSC);
            }
        }

        private string _LekarStat;
        [AXBindable("Lékař stát")]
        public string LekarStat
        {
            get
            {
                return GetMemberValue("LekarStat", ref _LekarStat);
            }
            set
            {
                SetMemberValue("LekarStat", value, ref _LekarStat);
            }
        }

        #endregion

        #region Adresa pobytu

        /// <summary>
        /// These fields mirror the doctor's address parts one for one: separate strings with
        /// default column lengths and no validation.
        /// </summary>
        private string _MistoPobytuUlice;
        [AXBindable("Místo pobytu ulice")]
        public string MistoPobytuUlice
        {
            get
            {
                return GetMemberValue("MistoPobytuUlice", ref _MistoPobytuUlice);
            }
            set
            {
                SetMemberValue("MistoPobytuUlice", value, ref _MistoPobytuUlice);
            }
        }

        private string _MistoPobytuCisloPopisne;
        [AXBindable("Místo pobytu číslo popisné")]
        public string MistoPobytuCisloPopisne
        {
            get
            {
                return GetMemberValue("MistoPobytuCisloPopisne", ref _MistoPobytuCisloPopisne);
            }
            set
            {
                SetMemberValue("MistoPobytuCisloPopisne", value, ref _MistoPobytuCisloPopisne);
            }
        }

        private string _MistoPobytuCisloOrientacni;
        [AXBindable("Místo pobytu číslo orientační")]
        public string MistoPobytuCisloOrientacni
        {
            get
            {
                return GetMemberValue("MistoPobytuCisloOrientacni", ref _MistoPobytuCisloOrientacni);
            }
            set
            {
                SetMemberValue("MistoPobytuCisloOrientacni", value, ref _MistoPobytuCisloOrientacni);
            }
        }

        /// <summary>
        /// Town and postcode are independent strings, so the class does not check that they match
        /// each other.
        /// </summary>
        private string _MistoPobytuObec;
        [AXBindable("Místo pobytu obec")]
        public string MistoPobytuObec
        {
            get
            {
                return GetMemberValue("MistoPobytuObec", ref _MistoPobytuObec);
            }
            set
            {
                SetMemberValue("MistoPobytuObec", value, ref _MistoPobytuObec);
            }
        }

        private string _MistoPobytuPSC;
        [AXBindable("Místo pobytu PSČ")]
        public string MistoPobytuPSC
        {
            get
            {
                return GetMemberValue("MistoPobytuPSC", ref _MistoPobytuPSC);
            }
            set
            {
                SetMemberValue("MistoPobytuPSC", value, ref _MistoPobytuPSC);
            }
        }

        private string _MistoPobytuStat;
        [AXBindable("Místo pobytu stát")]
        public string MistoPobytuStat
        {
            get
            {
                return GetMemberValue("MistoPobytuStat", ref _MistoPobytuStat);
            }
            set
            {
                SetMemberValue("MistoPobytuStat", value, ref _MistoPobytuStat);
            }
        }

        #endregion

        #region Doplňující údaje

        /// <summary>
        /// The three flags are false on a new record, so a flag that was never set reads the same
        /// as an answer of no.
        /// </summary>
        private bool _PracovniUraz;
        [AXBindable("Pracovní úraz")]
        public bool PracovniUraz
        {
            get
            {
                return GetMemberValue("PracovniUraz", ref _PracovniUraz);
            }
            set
            {
                SetMemberValue("PracovniUraz", value, ref _PracovniUraz);
            }
        }

        private bool _UrazJinaOsoba;
        [AXBindable("Úraz jiná osoba")]
        public bool UrazJinaOsoba
        {
            get
            {
                return GetMemberValue("UrazJinaOsoba", ref _UrazJinaOsoba);
            }
            set
            {
                SetMemberValue("UrazJinaOsoba", value, ref _UrazJinaOsoba);
            }
        }

        private bool _AlkoholOmamneLatky;
        [AXBindable("Alkohol a omamné látky")]
        public bool AlkoholOmamneLatky
        {
            get
            {
                return GetMemberValue("AlkoholOmamneLatky", ref _AlkoholOmamneLatky);
            }
            set
            {
                SetMemberValue("AlkoholOmamneLatky", value, ref _AlkoholOmamneLatky);
            }
        }

        /// <summary>
        /// Both ends are nullable, so null means the value was not filled in. The class does not
        /// enforce that the start comes before the end.
        /// </summary>
        private DateTime? _DatumAdresaOd;
        [AXBindable("Na adrese od")]
        public DateTime? DatumAdresaOd
        {
            get
            {
                return GetMemberValue("DatumAdresaOd", ref _DatumAdresaOd);
            }
            set
            {
                SetMemberValue("DatumAdresaOd", value, ref _DatumAdresaOd);
            }
        }

        private DateTime? _DatumAdresaDo;
        [AXBindable("Na adrese do")]
        public DateTime? DatumAdresaDo
        {
            get
            {
                return GetMemberValue("DatumAdresaDo", ref _DatumAdresaDo);
            }
            set
            {
                SetMemberValue("DatumAdresaDo", value, ref _DatumAdresaDo);
            }
        }

        /// <summary>
        /// Another nullable date range with no check of its order. It is stored apart from the time
        /// fields CasOd and CasDo.
        /// </summary>
        private DateTime? _VychazkyOd;
        [AXBindable("Vycházky od")]
        public DateTime? VychazkyOd
        {
            get
            {
                return GetMemberValue("VychazkyOd", ref _VychazkyOd);
            }
            set
            {
                SetMemberValue("VychazkyOd", value, ref _VychazkyOd);
            }
        }

        private DateTime? _VychazkyDo;
        [AXBindable("Vycházky do")]
        public DateTime? VychazkyDo
        {
            get
            {
                return GetMemberValue("VychazkyDo", ref _VychazkyDo);
            }
            set
            {
                SetMemberValue("VychazkyDo", value, ref _VychazkyDo);
            }
        }

        /// <summary>
        /// Stored as a full DateTime although only a time of day is labelled. Whatever date part is
        /// assigned is kept along with the time.
        /// </summary>
        private DateTime? _CasOd;
        [AXBindable("Vycházky čas od")]
        public DateTime? CasOd
        {
            get
            {
                return GetMemberValue("CasOd", ref _CasOd);
            }
            set
            {
                SetMemberValue("CasOd", value, ref _CasOd);
            }
        }

        private DateTime? _CasDo;
        [AXBindable("Vycházky čas do")]
        public DateTime? CasDo
        {
            get
            {
                return GetMemberValue("CasDo", ref _CasDo);
            }
            set
            {
                SetMemberValue("CasDo", value, ref _CasDo);
            }
        }

        /// <summary>
        /// Free text kept next to the structured CasOd and CasDo. The class does not keep the two
        /// forms consistent.
        /// </summary>
        private string _CasyVychazek;
        [AXBindable("Časy vycházek")]
        public string CasyVychazek
        {
            get
            {
                return GetMemberValue("CasyVychazek", ref _CasyVychazek);
            }
            set
            {
                SetMemberValue("CasyVychazek", value, ref _CasyVychazek);
            }
        }

        /// <summary>
        /// Decimal allows fractional hours, for example 3.5. A new record holds zero, which is the
        /// same value as a day with no work recorded.
        /// </summary>
        private decimal _PrvniDenPracovalHodin;
        [AXBindable("První den pracoval hodin")]
        public decimal PrvniDenPracovalHodin
        {
            get
            {
                return GetMemberValue("PrvniDenPracovalHodin", ref _PrvniDenPracovalHodin);
            }
            set
            {
                SetMemberValue("PrvniDenPracovalHodin", value, ref _PrvniDenPracovalHodin);
            }
        }

        private decimal _PosledniDenPracovalHodin;
        [AXBindable("Poslední den pracoval hodin")]
        public decimal PosledniDenPracovalHodin
        {
            get
            {
                return GetMemberValue("PosledniDenPracovalHodin", ref _PosledniDenPracovalHodin);
            }
            set
            {
                SetMemberValue("PosledniDenPracovalHodin", value, ref _PosledniDenPracovalHodin);
            }
        }
        #endregion

        #region Potvrzení o registraci

        /// <summary>
        /// Two independent flags. Nothing here links them, so Registrovano can be true while
        /// RegistracePodana is false if a caller sets them that way.
        /// </summary>
        private bool _RegistracePodana;
        [AXBindable("Registrace podána")]
        public bool RegistracePodana
        {
            get
            {
                return GetMemberValue("RegistracePodana", ref _RegistracePodana);
            }
            set
            {
                SetMemberValue("RegistracePodana", value, ref _RegistracePodana);
            }
        }

        private bool _Registrovano;
        [AXBindable("Registrováno")]
        public bool Registrovano
        {
            get
            {
                return GetMemberValue("Registrovano", ref _Registrovano);
            }
            set
            {
                SetMemberValue("Registrovano", value, ref _Registrovano);
            }
        }

        #endregion

		#region Pomocné

		/// <summary>
		/// Builds the caption as prefix, start date, dash, end date and employee text. The prefix
		/// comes from DruhDavky, and the other parts are formatted by string.Format.
		/// </summary>
		public override string DejKratkyPopis()
        {
            // Stays empty for any kind other than the three handled below, so the caption then
            // begins with a single space.
            string co = "";
            // default(...) is the enum value zero, so a record whose kind was never assigned is
            // captioned "Nem".
            if (DruhDavky == default(DruhNemocenskeDavkyEnum))
            {
                co = "Nem";
            }
            else if (DruhDavky == DruhNemocenskeDavkyEnum.Podpora_při_ošetřování_člena_rodiny)
            {
                co = "Očr";
            }
            // This is a plain if, not part of the chain above. For every kind other than these
            // three, co stays empty.
            if (DruhDavky == DruhNemocenskeDavkyEnum.Peněžitá_pomoc_v_mateřství)
            {
                co = "Mat";
            }


            // The placeholders are reordered: {3} prefix, {1} start, {2} end, {0} employee, and
            // "d" is the current culture's short date pattern. string.Format prints a null
            // argument as empty text. A "Mat" case with DatumDo null and no employee therefore
            // gives "Mat", the start date, a dash and a trailing space.
            return string.Format("{3} {1:d}-{2:d} {0}", Zamestnanec?.ThisString, Datum, DatumDo, co);
        }
        #endregion

        #region Formulář e428

        /// <summary>
        /// The backing field is declared after the property. Member order does not matter in C#, so
        /// this works the same way as the other properties.
        /// </summary>
        [AXBindable("DatumPoroduPPM")]
        public DateTime? DatumPoroduPPM
        {
            get
            {
                return GetMemberValue("DatumPoroduPPM", ref _DatumPoroduPPM);
            }
            set
            {
                SetMemberValue("DatumPoroduPPM", value, ref _DatumPoroduPPM);
            }
        }

        /// <summary>
        /// Backing field read and written only through DatumPoroduPPM above.
        /// </summary>
        private DateTime? _DatumPoroduPPM;

        /// <summary>
        /// Independent of DatumPoroduPPM. Both can be set at the same time, because the class does
        /// not choose between them.
        /// </summary>
        [AXBindable("DatumOcekavanehoPoroduPPM")]
        public DateTime? DatumOcekavanehoPoroduPPM
        {
            get
            {
                return GetMemberValue("DatumOcekavanehoPoroduPPM", ref _DatumOcekavanehoPoroduPPM);
            }
            set
            {
                SetMemberValue("DatumOcekavanehoPoroduPPM", value, ref _DatumOcekavanehoPoroduPPM);
            }
        }

        private DateTime? _DatumOcekavanehoPoroduPPM;
        #endregion


        #region Formulář e413

        // Dítě
        private string _DiteJmenoOPP;
        /// <summary>
        /// Fields with the OPP suffix belong together as the e413 group. The strings start as null
        /// and the dates as null until the form data is filled in.
        /// </summary>
        [AXBindable("DiteJmenoOPP")]
        public string DiteJmenoOPP
        {
            get
            {
                return GetMemberValue("DiteJmenoOPP", ref _DiteJmenoOPP);
            }
            set
            {
                SetMemberValue("DiteJmenoOPP", value, ref _DiteJmenoOPP);
            }
        }

        private string _DitePrijmeniOPP;
        [AXBindable("DitePrijmeniOPP")]
        public string DitePrijmeniOPP
        {
            get
            {
                return GetMemberValue("DitePrijmeniOPP", ref _DitePrijmeniOPP);
            }
            set
            {
                SetMemberValue("DitePrijmeniOPP", value, ref _DitePrijmeniOPP);
            }
        }

        /// <summary>
        /// Kept as a string, so any separator or leading zero survives exactly as entered.
        /// </summary>
        private string _DiteRodneCisloOPP;
        [AXBindable("DiteRodneCisloOPP")]
        public string DiteRodneCisloOPP
        {
            get
            {
                return GetMemberValue("DiteRodneCisloOPP", ref _DiteRodneCisloOPP);
            }
            set
            {
                SetMemberValue("DiteRodneCisloOPP", value, ref _DiteRodneCisloOPP);
            }
        }

        private DateTime? _DiteDatumNarozeniOPP;
        [AXBindable("DiteDatumNarozeniOPP")]
        public DateTime? DiteDatumNarozeniOPP
        {
            get
            {
                return GetMemberValue("DiteDatumNarozeniOPP", ref _DiteDatumNarozeniOPP);
            }
            set
            {
                SetMemberValue("DiteDatumNarozeniOPP", value, ref _DiteDatumNarozeniOPP);
            }
        }

        /// <summary>
        /// A nullable start and end pair. As with the other ranges here, the class does not enforce
        /// their order.
        /// </summary>
        private DateTime? _DiteHospitalizaceOdOPP;
        [AXBindable("DiteHospitalizaceOdOPP")]
        public DateTime? DiteHospitalizaceOdOPP
        {
            get
            {
                return GetMemberValue("DiteHospitalizaceOdOPP", ref _DiteHospitalizaceOdOPP);
            }
            set
            {
                SetMemberValue("DiteHospitalizaceOdOPP", value, ref _DiteHospitalizaceOdOPP);
            }
        }

        private DateTime? _DiteHospitalizaceDoOPP;
        [AXBindable("DiteHospitalizaceDoOPP")]
        public DateTime? DiteHospitalizaceDoOPP
        {
            get
            {
                return GetMemberValue("DiteHospitalizaceDoOPP", ref _DiteHospitalizaceDoOPP);
            }
            set
            {
                SetMemberValue("DiteHospitalizaceDoOPP", value, ref _DiteHospitalizaceDoOPP);
            }
        }
        #endregion

        #region Formulář e416
        /// <summary>
        /// Fields with the OSE suffix form the e416 group. They are separate from the OPP and DLO
        /// groups even where the field meanings overlap, so each group is filled on its own.
        /// </summary>
        private string _OsetrovanaOsobaJmenoOSE;
        [AXBindable("OsetrovanaOsobaJmenoOSE")]
        public string OsetrovanaOsobaJmenoOSE
        {
            get
            {
                return GetMemberValue("OsetrovanaOsobaJmenoOSE", ref _OsetrovanaOsobaJmenoOSE);
            }
            set
            {
                SetMemberValue("OsetrovanaOsobaJmenoOSE", value, ref _OsetrovanaOsobaJmenoOSE);
            }
        }

        private string _OsetrovanaOsobaPrijmeniOSE;
        [AXBindable("OsetrovanaOsobaPrijmeniOSE")]
        public string OsetrovanaOsobaPrijmeniOSE
        {
            get
            {
                return GetMemberValue("OsetrovanaOsobaPrijmeniOSE", ref _OsetrovanaOsobaPrijmeniOSE);
            }
            set
            {
                SetMemberValue("OsetrovanaOsobaPrijmeniOSE", value, ref _OsetrovanaOsobaPrijmeniOSE);
            }
        }

        private string _OsetrovanaOsobaRodneCisloOSE;
        [AXBindable("OsetrovanaOsobaRodneCisloOSE")]
        public string OsetrovanaOsobaRodneCisloOSE
        {
            get
            {
                return GetMemberValue("OsetrovanaOsobaRodneCisloOSE", ref _OsetrovanaOsobaRodneCisloOSE);
            }
            set
            {
                SetMemberValue("OsetrovanaOsobaRodneCisloOSE", value, ref _OsetrovanaOsobaRodneCisloOSE);
            }
        }

        private DateTime? _OsetrovanaOsobaDatumNarozeniOSE;
        [AXBindable("OsetrovanaOsobaDatumNarozeniOSE")]
        public DateTime? OsetrovanaOsobaDatumNarozeniOSE
        {
            get
            {
                return GetMemberValue("OsetrovanaOsobaDatumNarozeniOSE", ref _OsetrovanaOsobaDatumNarozeniOSE);
            }
            set
            {
                SetMemberValue("OsetrovanaOsobaDatumNarozeniOSE", value, ref _OsetrovanaOsobaDatumNarozeniOSE);
            }
        }

        /// <summary>
        /// A nullable treatment range. Both ends can stay null, and the class does not check their
        /// order.
        /// </summary>
        private DateTime? _DatumOsetrovaniOdOSE;
        [AXBindable("DatumOsetrovaniOdOSE")]
        public DateTime? DatumOsetrovaniOdOSE
        {
            get
            {
                return GetMemberValue("DatumOsetrovaniOdOSE", ref _DatumOsetrovaniOdOSE);
            }
            set
            {
                SetMemberValue("DatumOsetrovaniOdOSE", value, ref _DatumOsetrovaniOdOSE);
            }
        }

        private DateTime? _DatumOsetrovaniDoOSE;
        [AXBindable("DatumOsetrovaniDoOSE")]
        public DateTime? DatumOsetrovaniDoOSE
        {
            get
            {
                return GetMemberValue("DatumOsetrovaniDoOSE", ref _DatumOsetrovaniDoOSE);
            }
            set
            {
                SetMemberValue("DatumOsetrovaniDoOSE", value, ref _DatumOsetrovaniDoOSE);
            }
        }

        /// <summary>
        /// An enum property, so a new record holds the enum's default value. That default cannot be
        /// told apart from a zero member that was chosen on purpose.
        /// </summary>
        private DuvodOSE _DuvodProOSE;
        [AXBindable("Důvod pro OSE")]
        public DuvodOSE DuvodProOSE
        {
            get
            {
                return GetMemberValue("DuvodProOSE", ref _DuvodProOSE);
            }
            set
            {
                SetMemberValue("DuvodProOSE", value, ref _DuvodProOSE);
            }
        }
        #endregion

        #region Formulář e426
        // Osetrovaná osoba
        private string _OsetrovanaOsobaJmenoDLO;
        /// <summary>
        /// Fields with the DLO suffix form the e426 group. Like the OSE group, it has name,
        /// surname, number and birth date fields, and it adds two flags and a hospital date range.
        /// </summary>
        [AXBindable("OsetrovanaOsobaJmenoDLO")]
        public string OsetrovanaOsobaJmenoDLO
        {
            get
            {
                return GetMemberValue("OsetrovanaOsobaJmenoDLO", ref _OsetrovanaOsobaJmenoDLO);
            }
            set
            {
                SetMemberValue("OsetrovanaOsobaJmenoDLO", value, ref _OsetrovanaOsobaJmenoDLO);
            }
        }

        private string _OsetrovanaOsobaPrijmeniDLO;
        [AXBindable("OsetrovanaOsobaPrijmeniDLO")]
        public string OsetrovanaOsobaPrijmeniDLO
        {
            get
            {
                return GetMemberValue("OsetrovanaOsobaPrijmeniDLO", ref _OsetrovanaOsobaPrijmeniDLO);
            }
            set
            {
                SetMemberValue("OsetrovanaOsobaPrijmeniDLO", value, ref _OsetrovanaOsobaPrijmeniDLO);
            }
        }

        private string _OsetrovanaOsobaRodneCisloDLO;
        [AXBindable("OsetrovanaOsobaRodneCisloDLO")]
        public string OsetrovanaOsobaRodneCisloDLO
        {
            get
            {
                return GetMemberValue("OsetrovanaOsobaRodneCisloDLO", ref _OsetrovanaOsobaRodneCisloDLO);
            }
            set
            {
                SetMemberValue("OsetrovanaOsobaRodneCisloDLO", value, ref _OsetrovanaOsobaRodneCisloDLO);
            }
        }

        private DateTime? _OsetrovanaOsobaDatumNarozeniDLO;
        [AXBindable("OsetrovanaOsobaDatumNarozeniDLO")]
        public DateTime? OsetrovanaOsobaDatumNarozeniDLO
        {
            get
            {
                return GetMemberValue("OsetrovanaOsobaDatumNarozeniDLO", ref _OsetrovanaOsobaDatumNarozeniDLO);
            }
            set
            {
                SetMemberValue("OsetrovanaOsobaDatumNarozeniDLO", value, ref _OsetrovanaOsobaDatumNarozeniDLO);
            }
        }

        /// <summary>
        /// False on a new record, so leaving it unset reads as no.
        /// </summary>
        private bool _InkurabilniStavDLO;
        [AXBindable("InkurabilniStavDLO")]
        public bool InkurabilniStavDLO
        {
            get
            {
                return GetMemberValue("InkurabilniStavDLO", ref _InkurabilniStavDLO);
            }
            set
            {
                SetMemberValue("InkurabilniStavDLO", value, ref _InkurabilniStavDLO);
            }
        }

        /// <summary>
        /// A nullable hospital date range for this group. It is stored independently of the OPP
        /// hospital dates.
        /// </summary>
        private DateTime? _HospitalizaceDatumOdDLO;
        [AXBindable("HospitalizaceDatumOdDLO")]
        public DateTime? HospitalizaceDatumOdDLO
        {
            get
            {
                return GetMemberValue("HospitalizaceDatumOdDLO", ref _HospitalizaceDatumOdDLO);
            }
            set
            {
                SetMemberValue("HospitalizaceDatumOdDLO", value, ref _HospitalizaceDatumOdDLO);
            }
        }

        private DateTime? _HospitalizaceDatumDoDLO;
        [AXBindable("HospitalizaceDatumDoDLO")]
        public DateTime? HospitalizaceDatumDoDLO
        {
            get
            {
                return GetMemberValue("HospitalizaceDatumDoDLO", ref _HospitalizaceDatumDoDLO);
            }
            set
            {
                SetMemberValue("HospitalizaceDatumDoDLO", value, ref _HospitalizaceDatumDoDLO);
            }
        }

        /// <summary>
        /// The identifier contains accented letters, which C# allows. The string literal passed to
        /// the helpers must match it character for character, accents included.
        /// </summary>
        private bool _NavazujícíRozhodnutíDLO;
        [AXBindable("NavazujícíRozhodnutíDLO")]
        public bool NavazujícíRozhodnutíDLO
        {
            get
            {
                return GetMemberValue("NavazujícíRozhodnutíDLO", ref _NavazujícíRozhodnutíDLO);
            }
            set
            {
                SetMemberValue("NavazujícíRozhodnutíDLO", value, ref _NavazujícíRozhodnutíDLO);
            }
        }
        #endregion

        #region Změna lékaře

        /// <summary>
        /// The flag and the date below are stored independently. Turning the flag off does not
        /// clear ZmenaLekareDatum, so callers must clear it themselves if that is wanted.
        /// </summary>
        private bool _ZmenaLekare;
        [AXBindable("ZměnaLékaře")]
        public bool ZmenaLekare
        {
            get
            {
                return GetMemberValue("ZmenaLekare", ref _ZmenaLekare);
            }
            set
            {
                SetMemberValue("ZmenaLekare", value, ref _ZmenaLekare);
            }
        }

        /// <summary>
        /// Nullable, so null means no date was recorded, whatever the value of ZmenaLekare.
        /// </summary>
        private DateTime? _ZmenaLekareDatum; 
        [AXBindable("ZměnaLékařeDatum")]
        public DateTime? ZmenaLekareDatum
        {
            get
            {
                return GetMemberValue("ZmenaLekareDatum", ref _ZmenaLekareDatum);
            }
            set
            {
                SetMemberValue("ZmenaLekareDatum", value, ref _ZmenaLekareDatum);
            }
        }

        #endregion

    }
}
