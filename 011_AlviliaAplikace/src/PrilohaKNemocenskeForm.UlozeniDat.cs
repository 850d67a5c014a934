/*
 * Saves the sick-leave attachment form into the database and records generated XML reports. The
 * save button runs ButtonUlozData_Clicked, then UlozButtonClicked, then UlozData, then
 * UlozDataAVratPrilohuOid. That last method loads the benefit by OID, reuses its first attachment
 * or creates one, fills it through NaplnPrilohu, saves it, and leaves any error text in
 * posledniChybaUlozeniDat for the caller's dialog. UlozNemocenskeHlaseni stores a generated XML
 * document as a report record with the file attached. The static Dej/JeVybrano helpers turn
 * control values into defaults when a control is missing or empty. Every database operation opens
 * its own DatovyProstor and disposes it before returning.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using static Torravio.Framework.SupervisorCore;
using Alvilia.Aplikace.Forms;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Xpo;



namespace Alvilia.Aplikace
{
    public partial class PrilohaKNemocenskeForm : FormSestavaTyp2<MzdovaSlozka>
    {
        #region Inicializace a Kontroly
        /// <summary>
        /// Only delegates, so the save logic can be called without an event.
        /// </summary>
        private void ButtonUlozData_Clicked(object sender, EventArgs e)
        {
            UlozButtonClicked();
        }

        /// <summary>
        /// Requires both a selected employee and a selected benefit OID. The outcome is shown in a
        /// dialog, and the failure text is built from posledniChybaUlozeniDat, which the save sets
        /// during this same call.
        /// </summary>
        private void UlozButtonClicked()
        {
            if (MujZamestnanec != null)
            {
                if (VybranaDavkaOid != null)
                {
                    if (UlozData((int)VybranaDavkaOid))
                        SupervisorCore.ShowDialogMessage("Data formuláře uložena.");
                    else
                    {
                        string zprava = "Data formuláře se nepodařilo uložit";
                        // A null or whitespace-only error leaves the generic sentence with no
                        // colon appended.
                        if (!string.IsNullOrWhiteSpace(posledniChybaUlozeniDat))
                            zprava += ": " + posledniChybaUlozeniDat;

                        SupervisorCore.ShowDialogMessage(zprava);
                    }
                }
                else
                    SupervisorCore.ShowDialogMessage("Nejsou vybraná žádná data.");
            }
            else
                SupervisorCore.ShowDialogMessage("Nejsou vybraná žádná data.");
        }
        #endregion

        #region Manažer
        /// <summary>
        /// Success means a non-null attachment OID came back. The reason for any failure is left in
        /// posledniChybaUlozeniDat.
        /// </summary>
        private bool UlozData(int nemocenskaOid)
        {
            return UlozDataAVratPrilohuOid(nemocenskaOid) != null;
        }

        /// <summary>
        /// Returns the saved attachment's OID, or null on any failure. Each failure path writes a
        /// human-readable reason to posledniChybaUlozeniDat instead of throwing.
        /// </summary>
        private int? UlozDataAVratPrilohuOid(int nemocenskaOid)
        {
            bool ulozeno = false;
            int? prilohaOid = null;
            // Cleared first so a message from an earlier failed attempt is not shown after this
            // one.
            posledniChybaUlozeniDat = null;

            // A fresh data space per call, disposed at the end of the using block, so no loaded
            // object outlives the method.
            using (DatovyProstor<ZamestnanecNemocenska> world = new DatovyProstor<ZamestnanecNemocenska>())
            {
                ZamestnanecNemocenska nemocenska = world.Session.GetObjectByKey<ZamestnanecNemocenska>(nemocenskaOid);
                if (nemocenska != null)
                {
                    // Only the first attachment of the benefit is edited. Repeated saves update
                    // that record, and a new one is created only when the benefit has none.
                    PrilohaKeDavce priloha = nemocenska.Prilohy.FirstOrDefault();

                    if (priloha == null)
                        priloha = new PrilohaKeDavce(world.Session);

                    NaplnPrilohu(priloha);
                    // Links the attachment to the benefit before Save, so a newly created
                    // attachment is persisted together with its owner.
                    nemocenska.Prilohy.Add(priloha);
                    ulozeno = world.Save();

                    // The OID is read only after a successful Save.
                    if (ulozeno == true)
                        prilohaOid = priloha.Oid;
                    else if (world.Exception != null)
                    {
                        // The full exception is logged, but the user sees GetBaseException's
                        // message, the innermost cause beneath any wrapping exceptions.
                        SupervisorCore.LogException(world.Exception, LogSeverityEnum.Error);
                        posledniChybaUlozeniDat = world.Exception.GetBaseException().Message;
                    }
                    else
                        posledniChybaUlozeniDat = "uložení do databáze skončilo neúspěšně bez detailu chyby.";
                }
                else
                    posledniChybaUlozeniDat = $"nebyla nalezena vybraná nemocenská dávka (OID {nemocenskaOid}).";
            }

            // prilohaOid is assigned only when ulozeno is true, so every failure path returns
            // null.
            return ulozeno ? prilohaOid : null;
        }

        /// <summary>
        /// Creates a NemocenskeHlaseni for an already generated XML document and links it to the
        /// benefit, its employee, an attachment and optionally a VREP message, then saves. A null
        /// document or an unknown benefit OID returns null silently. Any exception, including a
        /// failed Save, is logged, shown as an error dialog and yields null.
        /// </summary>
        private NemocenskeHlaseni UlozNemocenskeHlaseni(XDocument document, NemocenskeHlaseniZpusobOdeslaniEnum zpusobOdeslani, NemocenskeHlaseniStavEnum stav, string nazevSouboru, int nemocenskaOid, string ulozenaCesta = null, int? prilohaOid = null, int? vrepZpravaOid = null, string correlationId = null)
        {
            if (document == null)
                return null;

            try
            {
                using (DatovyProstor<ZamestnanecNemocenska> world = new DatovyProstor<ZamestnanecNemocenska>())
                {
                    ZamestnanecNemocenska nemocenska = world.Session.GetObjectByKey<ZamestnanecNemocenska>(nemocenskaOid);
                    if (nemocenska == null)
                        return null;

                    // An explicit attachment OID wins. Otherwise the benefit's first attachment is
                    // used, which may be null.
                    PrilohaKeDavce priloha = prilohaOid != null ? world.Session.GetObjectByKey<PrilohaKeDavce>(prilohaOid.Value) : nemocenska.Prilohy.FirstOrDefault();
                    // NazevSouboru stores ulozenaCesta when given and otherwise the file name. The
                    // attached file below always uses nazevSouboru.
                    NemocenskeHlaseni hlaseni = new NemocenskeHlaseni(world.Session)
                    {
                        Zamestnanec = nemocenska.Zamestnanec,
                        Nemocenska = nemocenska,
                        Priloha = priloha,
                        DruhDavky = nemocenska.DruhDavky,
                        TypPrilohy = TypPrilohy,
                        Listek = nemocenska.Listek,
                        AkcePodaniVznik = DejBoolHodnotu(AkcePodaniVznik),
                        AkcePodaniTrvani = DejBoolHodnotu(AkcePodaniTrvani),
                        AkcePodaniUkonceni = DejBoolHodnotu(AkcePodaniUkonceni),
                        DatumVygenerovani = DateTime.Now,
                        ZpusobOdeslani = zpusobOdeslani,
                        Stav = stav,
                        NazevSouboru = ulozenaCesta ?? nazevSouboru,
                        CorrelationID = correlationId
                    };

                    // Only the Odeslano state gets a send time. Other states leave DatumOdeslani
                    // unset.
                    if (stav == NemocenskeHlaseniStavEnum.Odeslano)
                        hlaseni.DatumOdeslani = DateTime.Now;

                    if (vrepZpravaOid != null)
                        hlaseni.VREPZprava = world.Session.GetObjectByKey<VREPZprava>(vrepZpravaOid.Value);

                    // The employee-level report entry is created only when the benefit has an
                    // employee. Its Datum prefers the send time and falls back to the generation
                    // time.
                    if (nemocenska.Zamestnanec != null)
                    {
                        ZamestnanecHlaseni zamestnanecHlaseni = new ZamestnanecHlaseni(world.Session)
                        {
                            Zamestnanec = nemocenska.Zamestnanec,
                            TypHlaseni = ZamestnanecHlaseniTypEnum.Nemocenske,
                            Datum = hlaseni.DatumOdeslani ?? hlaseni.DatumVygenerovani,
                            Nazev = VytvorNazevNemocenskehoHlaseni(hlaseni),
                            Stav = hlaseni.Stav.ToString(),
                            ZpusobOdeslani = hlaseni.ZpusobOdeslani.ToString(),
                            IdFormulare = nemocenska.Listek,
                            IkMpsv = nemocenska.Zamestnanec.Oic,
                            IdPpv = nemocenska.Zamestnanec.IDPPV,
                            NemocenskeHlaseni = hlaseni
                        };
                        zamestnanecHlaseni.DoplnInformaceOHlaseni(hlaseni.DejAkciPodaniText(), world.Session);
                        hlaseni.HlaseniZamestnancu.Add(zamestnanecHlaseni);
                    }

                    using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                    {
                        // The XML is serialised into memory and the stream is rewound to position
                        // 0, so PrilozSoubor reads it from the start.
                        document.Save(stream);
                        stream.Position = 0;
                        hlaseni.PrilozSoubor(stream, nazevSouboru);
                    }

                    // A failed save is turned into an exception so it goes through the same catch
                    // as other errors. A generic exception is used when the data space recorded
                    // none.
                    if (!world.Save())
                        throw world.Exception ?? new Exception("Nepodařilo se uložit nemocenské hlášení.");

                    return hlaseni;
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.Error);
                SupervisorCore.ShowDialogMessage("XML bylo vytvořeno, ale nepodařilo se uložit záznam nemocenského hlášení v ERP.", "", AXDialogButtons.OK, AXDialogIcons.Error);
                return null;
            }
        }

        /// <summary>
        /// A null control, or Data that is not a bool such as null for an unset box, gives false.
        /// </summary>
        private static bool DejBoolHodnotu(AXCheckBoxControl pole)
        {
            if (pole?.Data is bool hodnota)
                return hodnota;

            return false;
        }

        private static string DejText(AXTextDataField pole)
        {
            return pole?.Data?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Null or non-convertible data yields 0. For example, the text "abc" makes
        /// Convert.ToDecimal throw, and the catch returns 0m.
        /// </summary>
        private static decimal DejDecimal(AXTextDataField pole)
        {
            if (pole?.Data == null)
                return 0m;

            try
            {
                return Convert.ToDecimal(pole.Data);
            }
            catch
            {
                return 0m;
            }
        }

        /// <summary>
        /// Dates before 1 January 1753, such as DateTime.MinValue from an empty field, become null,
        /// as do non-DateTime values.
        /// </summary>
        private static DateTime? DejDatum(AXDateTimeDataField pole)
        {
            if (pole?.Data is DateTime datum && datum >= new DateTime(1753, 1, 1))
                return datum;

            return null;
        }

        /// <summary>
        /// Index 0 means yes. Index 1, no selection, or a missing control all mean false.
        /// </summary>
        private static bool JeVybranoAno(AXRadioEdit pole)
        {
            return pole != null && pole.SelectedIndex == 0;
        }

        /// <summary>
        /// Inverse of JeVybranoAno: true selects index 0 and false selects index 1. A null control
        /// is ignored.
        /// </summary>
        private static void NastavAnoNe(AXRadioEdit pole, bool hodnota)
        {
            if (pole != null)
                pole.SelectedIndex = hodnota ? 0 : 1;
        }

        /// <summary>
        /// Builds the name "NEMPRI - " followed by the action text from DejAkciPodaniText, or just
        /// "NEMPRI" without a report.
        /// </summary>
        private static string VytvorNazevNemocenskehoHlaseni(NemocenskeHlaseni hlaseni)
        {
            if (hlaseni == null)
                return "NEMPRI";

            return "NEMPRI - " + hlaseni.DejAkciPodaniText();
        }

        /// <summary>
        /// Highest existing VREP message OID, or 0 when there are none, since FirstOrDefault on int
        /// gives 0. It is meant to be taken before a message is created and then passed to
        /// NajdiNovouVrepZpravu.
        /// </summary>
        private int DejPosledniOidVrepZpravy()
        {
            using (DatovyProstor<VREPZprava> world = new DatovyProstor<VREPZprava>())
            {
                return world.Session
                    .Query<VREPZprava>()
                    .OrderByDescending(x => x.Oid)
                    .Select(x => x.Oid)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Finds the newest message whose OID is above posledniOid and whose note matches exactly.
        /// For example, with posledniOid 120 and matching messages 121 and 125, it returns 125.
        /// Only the OID and CorrelationID are copied out, because the data space is disposed on
        /// return.
        /// </summary>
        private VrepZpravaReference NajdiNovouVrepZpravu(int posledniOid, string poznamka)
        {
            using (DatovyProstor<VREPZprava> world = new DatovyProstor<VREPZprava>())
            {
                VREPZprava zprava = world.Session
                    .Query<VREPZprava>()
                    .Where(x => x.Oid > posledniOid)
                    .Where(x => x.Poznamka == poznamka)
                    .OrderByDescending(x => x.Oid)
                    .FirstOrDefault();

                if (zprava == null)
                    return null;

                return new VrepZpravaReference
                {
                    Oid = zprava.Oid,
                    CorrelationID = zprava.CorrelationID
                };
            }
        }

        /// <summary>
        /// Copies form sections A to I, the contact fields and the payment details onto the
        /// attachment without saving; the caller saves. Empty controls become an empty string, 0,
        /// false or null through the helpers.
        /// </summary>
        private void UlozSpolecneUdajeDoPrilohy(PrilohaKeDavce priloha)
        {
            priloha.CisloRozhodnuti = DejText(CisloRozhodnuti);
            priloha.A_VDenVznikuPracoval = JeVybranoAno(A_VDenVznikuPracoval);
            priloha.A_Hodin = DejDecimal(A_Hodin);
            priloha.A_Smena_Hodin = DejDecimal(A_Smena_Hodin);
            priloha.B_Prijem = DejDecimal(B_Prijem);
            priloha.C_PobiraDuchod = JeVybranoAno(C_Pobira_Duchod);
            // Stores -1 when the pension-type control is missing. Otherwise it stores the
            // control's own selected index.
            priloha.C_DruhDuchoduIndex = C_Druh?.SelectedIndex ?? -1;
            priloha.D_Je_Studentem = JeVybranoAno(D_Je_Studentem);
            priloha.D_ZamestnanO_Prazdninach = JeVybranoAno(D_Zamestnan_O_Prazdninach);
            priloha.E_Zamestnan_Na_Dobu_Prac_Volna = JeVybranoAno(E_Zamestnan_Na_Dobu_Prac_Volna);
            priloha.F_Pracovni_Volno_Bez_Nahrady = JeVybranoAno(F_Pracovni_Volno_Bez_Nahrady);
            priloha.FOd = DejDatum(FOd);
            priloha.FDo = DejDatum(FDo);
            priloha.G_NastupujePPM = JeVybranoAno(G_PPM);
            priloha.G_Datum_Narozeni = DejDatum(G_Datum_Narozeni);
            priloha.G_Nereduk_Denni_Zaklad = DejDecimal(G_nereduk_denni_zaklad);
            priloha.H_Tehotenstvi = JeVybranoAno(H_Tehotenstvi);
            priloha.H_Datum_Na_Jinou_Praci = DejDatum(H_DatumNaJinouPraci);
            priloha.I_Exekuce = JeVybranoAno(I_Exekuce);
            priloha.I_Insolvence = JeVybranoAno(I_Insolvence);

            priloha.KontaktniPracovnik = DejText(JmenoPracovnika);
            priloha.KontaktniTelefon = DejText(Telefon);
            priloha.KontaktniEmail = DejText(Email);
            priloha.VyplnenoKde = DejText(VyplnenoKde);
            priloha.VyplnenoDne = DejDatum(VyplnenoDne);

            // Payment details are copied from MojePlatebniUdaje as they are, without the
            // conversion helpers used for the controls above.
            priloha.PlatebniNaUcetCR = MojePlatebniUdaje.NaUcetCZ;
            priloha.PlatebniNaUcetZahranici = MojePlatebniUdaje.NaUcetZahranici;
            priloha.PlatebniPoukazkou = MojePlatebniUdaje.Poukazkou;
            priloha.PlatebniHotovost = MojePlatebniUdaje.Hotovost;
            priloha.PlatebniPredcisli = MojePlatebniUdaje.PredcisliCZ;
            priloha.PlatebniCisloUctu = MojePlatebniUdaje.CisloUctuCZ;
            priloha.PlatebniKodBanky = MojePlatebniUdaje.KodBankyCZ;
            priloha.PlatebniSpecifickySymbol = MojePlatebniUdaje.SpecifickySymbol;
            priloha.PlatebniIBAN = MojePlatebniUdaje.IBAN;

            priloha.PlatebniCisloUctuZahranicniBanky = MojePlatebniUdaje.CisloUctuZahranici;
            priloha.PlatebniNazevUctuPrijemce = MojePlatebniUdaje.NazevUctuPrijemceZahranici;
            priloha.PlatebniNazevPeneznihoUstavu = MojePlatebniUdaje.NazevPeneznihoUstavuZahranici;
            priloha.PlatebniTypIDBanky = MojePlatebniUdaje.TypIdBanky;
            priloha.PlatebniKodIDBanky = MojePlatebniUdaje.IDKodBanky;
            priloha.PlatebniUliceBanky = MojePlatebniUdaje.UliceZahranicni;
            priloha.PlatebniCisloDomuBanky = MojePlatebniUdaje.CisloDomuZahranicni;
            priloha.PlatebniCisloOrientacniBanky = MojePlatebniUdaje.CisloOrientacniZahranicni;
            priloha.PlatebniObecBanky = MojePlatebniUdaje.ObecZahranicni;
            priloha.PlatebniPSCBanky = MojePlatebniUdaje.PSCZahranicni;
            priloha.PlatebniStatBanky = MojePlatebniUdaje.StatZahranicni;

            priloha.PlatebniUlicePoukazky = MojePlatebniUdaje.UlicePoukazka;
            priloha.PlatebniCisloDomuPoukazky = MojePlatebniUdaje.CisloDomuPoukazka;
            priloha.PlatebniCisloOrientacniPoukazky = MojePlatebniUdaje.CisloOrientacniPoukazka;
            priloha.PlatebniObecPoukazky = MojePlatebniUdaje.ObecPoukazka;
            priloha.PlatebniPSCPoukazky = MojePlatebniUdaje.PSCPoukazka;
        }
        #endregion
    }
}
