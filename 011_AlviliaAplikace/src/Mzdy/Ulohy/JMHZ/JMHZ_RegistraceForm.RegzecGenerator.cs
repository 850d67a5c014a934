/*
 * Builds REGZEC registration XML for one employee or a batch, writes it to disk and checks a saved
 * file against XSD schemas. MujZamestnanec is a flat record of personal, address, employment, tax
 * and foreign-insurance data that the generator reads. RegzecMinimalOptions carries the
 * employer-wide values shared by every employee element. Generate checks its inputs, creates the
 * REGZEC root, then emits an employee element per record whose child elements are chosen by the
 * act number. Save writes the document, and Validate or ValidateCz read the file back through a
 * schema-validating reader. The forinreg and fdr builders throw InvalidOperationException naming
 * the employee when required data is incomplete, and Generate does not catch it, so no document is
 * returned.
 */
using Torravio.Framework;
using DevExpress.Spreadsheet;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Mzdy;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Linq;
using static Alvilia.Aplikace.App;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_RegistraceForm : FormSestavaTyp2<Zamestnanec>
    {
        public partial class DruhDuchoduItem
        {
            public string Kod { get; set; }
            public string Nazev { get; set; }

            /// <summary>
            /// Returns only Nazev, so anything that shows an item through ToString displays the
            /// label and not Kod; a null Nazev yields null.
            /// </summary>
            public override string ToString()
            {
                return Nazev;
            }
        }

        /// <summary>
        /// One insurance period as two non-nullable dates, so an unset bound is DateTime.MinValue
        /// rather than null; MujZamestnanec keeps a list of these.
        /// </summary>
        public class DobaPojisteni
        {
            public DateTime DobaPojisteniOd { get; set; }
            public DateTime DobaPojisteniDo { get; set; }
        }

        /// <summary>
        /// Employee record read by the REGZEC generator; nearly every property is a plain settable
        /// value, and only CisloUlice and Ulice are computed, both from Adresa.Ulice.
        /// </summary>
        public class MujZamestnanec : AXBindableObjectBase
        {
            public int ZamOid { get; set; }

            //??[003]Evidenční číslo neprispevkového pojištěnce      
            public int Cislo { get; set; }

            //??[004]Jméno
            public string Jmeno { get; set; }
            //??[005]Příjmení
            public string Prijmeni { get; set; }
            //?[006]Příjmení rodné
            public string RodnePrijmeni { get; set; }

            //????[007]Předchozí příjmení
            public string PredchoziPrijmeni { get; set; }

            //??[008]Pohlaví
            public string Pohlavi { get; set; }
            //??[009]Datum narození
            public DateTime? DatumNarozeni { get; set; }
            //[010]Místo narození    
            public string MistoNarozeni { get; set; }
            //??[012]Aktuální rodné číslo nebo datum narození[011]Rodné číslo
            public string RodneCislo { get; set; }
            //??[013]Státní občanství
            public string StatniObcanstvi { get; set; }
            //??[014]Adresa trvalého pobytu v ČR nebo pobytu v zahraničí[015]PSČ
            public PostovniAdresa Adresa { get; set; }
            public string PSCTrvaly { get; set; }
            //[016]Země
            public string ZemeTrvaly { get; set; }
            //[026]Definice pobytu v ČR nebo v zahraničí
            public string TrvalyNazev { get; set; }

            //??[017]Obec
            public string ObecTrvaly { get; set; }
            //?? [018]Ulice
            public string UliceTrvaly { get; set; }
            public string CisloDomuTrvaly { get; set; }
            //?? [019.1]Číslo popisné/evidenční
            //?? [019.2]číslo orientační
            public string CisloDomuOrientacniTrvaly { get; set; }
            //[020]Pošta
            public string PostaTrvaly { get; set; }

            //[021]PSČ
            public string PSCKontaktni { get; set; }
            //[022]Země
            public string ZemeKontaktni { get; set; }
            //[027]Definice pobytu v ČR nebo v zahraničí
            public string ZemeKontaktniNazev { get; set; }

            //[023]Obec
            public string ObecKontaktni { get; set; }
            //[024]Ulice
            public string UliceKontaktni { get; set; }
            //[025.1]Číslo popisné/evidenční
            public string CisloDomuKontaktni { get; set; }
            //[025.2]Číslo orientační
            public string CisloDomuOrientacniKontaktni { get; set; }
            //[026]Pošta
            public string PostaKontaktni { get; set; }

            /// <summary>
            /// If any of the domestic (Tuzemska) address fields holds non-blank text,
            /// CreateFdrIfAllowed treats the employee as having a Czech address and then demands a
            /// house number, PSČ and obec.
            /// </summary>
            public string PSCTuzemska { get; set; }
            public string ObecTuzemska { get; set; }
            //[748]Ulice
            public string UliceTuzemska { get; set; }

            //[030.1]Číslo popisné/evidenční
            public string CisloDomuTuzemska { get; set; }
            //[030.2]Číslo orientační
            public string CisloDomuOrientacniTuzemska { get; set; }
            //[031]Pošta
            public string PostaTuzemska { get; set; }

            /// <summary>
            /// Splits Adresa.Ulice into a street name and a trailing house number, for example
            /// "Dlouhá 12a" gives CisloUlice "12a" and Ulice "Dlouhá", while "Náměstí Míru" gives
            /// an empty CisloUlice and the full text as Ulice.
            /// </summary>
            public string CisloUlice
            {
                get
                {
                    // Splits only on plain spaces and drops empty pieces, so trailing spaces do
                    // not hide the number; a null Adresa or Ulice makes the whole chain null.
                    var numberInStreet = Adresa?.Ulice?.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries)?.LastOrDefault();
                    // Only the first character is tested with char.IsNumber, so "12a" is kept and
                    // "a12" is not; a null or empty token returns string.Empty, never null.
                    return numberInStreet?.Length > 0 && char.IsNumber(numberInStreet[0]) ? numberInStreet : string.Empty;
                }
            }

            /// <summary>
            /// Street name without its trailing number; depends on CisloUlice, so both must change
            /// together.
            /// </summary>
            public string Ulice
            {
                get
                {
                    // CisloUlice is never null, and a non-empty value proves Adresa and
                    // Adresa.Ulice are non-null, which the Substring call relies on.
                    if (CisloUlice != string.Empty)
                    {
                        // Only the trailing number is removed.
                        return Adresa.Ulice.Substring(0, Adresa.Ulice.LastIndexOf(CisloUlice, StringComparison.Ordinal)).TrimEnd(' ');
                    }
                    else
                    {
                        // Unlike CisloUlice, this branch returns null when Adresa or its Ulice is
                        // missing.
                        return Adresa?.Ulice?.TrimEnd(' ');
                    }
                }
            }
            /// <summary>
            /// The entry date is non-nullable, so an unset value is DateTime.MinValue, whereas
            /// DatumUkonceni stays null when not set.
            /// </summary>
            public DateTime DatumNastupu { get; set; }
            public DateTime? DatumUkonceni { get; set; }

            //??[035]Kód země v případě propuštění do zahraničí
            public string Zeme { get; set; }
            //? [893]Definice země v případě propuštění do zahraničí
            public string ZemeNazev { get; set; }

            //??[036]Propřtíno do zahrničí a předáno na poštu
            public string Posta { get; set; }

            //[037]Druh důchodu
            public string DruhDuchodu { get; set; }

            //[038]Datum odchodu do důchodu
            public DateTime? DuchodOdeDne { get; set; }

            //[040]Výdělečná činnost
            public string VydelecnaCinnost { get; set; }

            //[050]Pořadové číslo výdělečné činnosti
            public int PoradiCinnosti { get; set; }

            //[057]Země, v níž je převážně vykonávána činnost
            public string ZemeCinnosti { get; set; }

            //[060]Změna zaměstnání od
            public DateTime? ZmenaOd { get; set; }

            //[070]Vyhotoveno ke dni
            public DateTime? Vyhotoveno { get; set; }

            //[011]Titul
            public string Titul { get; set; }

            //[012]Rodinný stav[010]Místo narození
            public string RodinnyStav { get; set; }

            //[041]Druh pracovní činnosti
            public string DruhPracCinnosti { get; set; }

            //[042]Místo výkonu práce
            public string MistoVykonuPrace { get; set; }

            //[045]Týdenní pracovní doba
            public decimal TydenniUvazek { get; set; }

            //[046]Týdenní pracovní doba dny
            public decimal TydenniUvazekDny { get; set; }

            //[048]Kód (zdravotní pojišťovny)
            public string KodZP { get; set; }
            //[049]Název (zdravotní pojišťovny)
            public string NazevZP { get; set; }

            // [052]Typ pracovního poměru
            public TypPracovnihoPomeru TypPP { get; set; }

            //[055]Důvod neposkytnutí repsektive pozastavení výplaty podpory v nezaměstnanosti 
            public DuvodNeposkytnutiPodpory DuvodNeposkytnuti { get; set; }

            //[060]Druh zaměstnání podle Evropského klasifikačního systému zaměstnání
            public DruhZamestnaniZamestnance DruhZamestnani { get; set; }

            //[065]Důvod ukončení zaměstnání
            public DuvodUkonceniZamestnani DuvodUkonceni { get; set; }

            // [092] Místo výkonu práce
            public string MistoVykonu { get; set; }

            // [160]Malého rozsahu? 0-Ano 1-Ne
            public bool MalehoRozsahuZamestnani { get; set; }
            // [360] Náleží odstupné, Náleží odbytné? 0-Ano 1-Ne
            public bool NaleziOdstupne { get; set; }
            public decimal OdstupnePar67Odst1 { get; set; }
            public decimal OdstupnePar67Odst2 { get; set; }
            public decimal Odchodne { get; set; }
            public decimal Odbytne { get; set; }
            public bool VyplacenoVPlneVysi { get; set; }
            // [190]Prumerny výdělek
            public int PrumernyVydelek { get; set; }

            public string Poradi { get; set; }
            public string EvidencniCisloSP { get; set; }
            // [120] Dóby pojištění bez nároku na nemocenské
            public List<DobaPojisteni> DobyPojisteni { get; set; }

            /// <summary>
            /// Starting with an empty list lets callers add insurance periods without a null check;
            /// the public setter can still replace it.
            /// </summary>
            public MujZamestnanec()
            {
                DobyPojisteni = new List<DobaPojisteni>();
            }

            // [008] Státní příslušnost cizince
            public string StatNarozeni { get; set; }

            // [257] Identifikátor pracovně právního vztahu
            public string IDPPV { get; set; }
            public string OIC { get; set; }

            // [365] Zaměstnání ukončeno smrtí
            public bool ZamestnaniUkoncenoSmrti { get; set; }
            // [375] Zaměstnanec nenastoupil práci
            public bool ZamestnanecNenastoupil { get; set; }

            // [335] Vznik zaměstnání u zaměstnavatele
            public DateTime? VznikZamestnani { get; set; }

            // [315] Nebo [314] - základní/systematizované Zaměstnání podle ČSE
            public string CZICSE { get; set; }
            // [325] Nebo [324] -  základní/systematizované Zaměstnání podle CZ-ISCO
            public string CZISCO { get; set; }

            // [106] Pracovní režim
            public int PracovniRezim { get; set; }
            // [107] Kategorizace rizika
            public int KategorizaceRizika { get; set; }
            // [161] Nepřetržitý provoz
            public bool NepretrzityProvoz { get; set; } = false;

            // [128] Práce probíhá převážně v dopravních prostředcích
            public int PraceProbihaPrevazne { get; set; } = 0;
            // [195] Název zastávané funkce
            public string NazevPozice { get; set; }
            // [280] Předpokládané místo výkonu práce
            public string PredpokladaneMistoVykonuPrace { get; set; }
            // [290] Místo výkonu práce ve smlouvě
            public string MistoVykonuPraceVeSmlouve { get; set; }
            //[351] Je vedouci
            public bool JeVedouci { get; set; }

            // [250] Nejvyšší dosažené vzdělání
            public KlasifikaceVzdelani NejvyssiDosazeneVzdelani { get; set; }
            // [260] Vzdělání které je požadováno pro výkon profese
            public KlasifikaceVzdelani VzdelaniPozadovaneNaVykonProfese { get; set; }

            // [017]Obec
            public string Obec { get; set; }

            // [035] Je jiná živící osoba?
            public bool JeJinaVyživujícíOsoba { get; set; }

            public string JmenoJineVyživujícíOsoby { get; set; }

            public string PrijmeniJineVyživujícíOsoby { get; set; }

            public DateTime? DatumNarozeniJineVyživujícíOsoby { get; set; }

            public string RodneCisloJineVyživujícíOsoby { get; set; }

            // [115] Je předčasný důcehod?
            public bool PredcasnyDuchod { get; set; }

            // [118] Žádá o starobní důchod s nižším věkem
            public bool PozivatelStarDuchoduSNizsimVekem { get; set; }

            // [742] Identifikátor pojistitele
            public string SoucasnyOrganNemPoj { get; set; }

            // [279] Identifikátor pojistitele
            public string PredchoziOrganNemPoj { get; set; }

            // [350] Druh zdravotního postižení
            public ZdravotniPostizeniEnum DruhZdravotnihoOmezeni { get; set; }

            // [354] Je držitelem karty ZTP?
            public bool DrzitelKartyZTP { get; set; }
            public DateTime? ZdravOmezeniOd { get; set; }
            public DateTime? ZdravOmezeniDo { get; set; }

            // [257] Cizinec: číslo pasu nebo průkazu o povolení k pobytu
            public TypDokladuEnum TypDokladu { get; set; }
            public string CisloDokladu { get; set; }
            public string OrganKteryVydalDoklad { get; set; }
            public string StatKteryDokladVydal { get; set; }


            //Starý import ZPS

            // [202] ZPS: Název  
            // [201] ZPS: Info  
            // [200] Cizinec: Nositel veřejného pojištění 
            public string CizNositelPoj_Info { get; set; }
            public string CizNositelPoj_Nazev { get; set; }

            // [202] ZPS: Stát
            public string CizNositel_Ulice { get; set; }
            public string CizNositel_CisloPopisne { get; set; }
            public string CizNositel_CisloOrientacni { get; set; }
            public string CizNositel_PSC { get; set; }
            public string CizNositel_Obec { get; set; }
            public string CizNositel_Stat { get; set; }
            public string CizNositel_CisloPojisteni { get; set; }



            // Žadatel v době registrace nemá pracovně právní vztah (volný přístup)
            // [123] Žadatel v České republice nemá pracovně právní vztah?
            public bool VolnyPristupNaTrhPrace { get; set; }

            // [143] Druh pracovního oprávnění
            public int DruhPracovnihoOpravneni { get; set; }

            // [144] Z jakého důvodu nemá cizinec povolení k pobytu k zaměstnání
            public int DuvodProVolnyPristup { get; set; }

            // [280] Krajská pobočka, která vydala povolení k zaměstnání
            public int VydalaKrajskaPobocka { get; set; }

            // [145] Identifikátor pracovního oprávnění
            public string IdentifikatorPracOpravneni { get; set; }

            // [34] Trvání oprávnění k zaměstnání na území ČR - od
            // [35] Trvání oprávnění k zaměstnání na území ČR - do
            public DateTime? TrvaniOpravneniOd { get; set; }
            public DateTime? TrvaniOpravneniDo { get; set; }

            // [310] Příslušnost k cizím právním předpisům umožněným koordinační legislativou?
            public bool PrislusnostKCizimStatPredpisum { get; set; }

            // [314] Kód státu příslušnosti k cizím právním předpisům umožněným koordinační legislativou
            public string StatPrislusnostiKCizimStatPredpisum { get; set; }

            // [325] Kód státu podle daňového rezidentstvi
            public string StatRezidentstvi { get; set; }

            //[560] Daňův rezidentem ČR?
            public bool DanovyNerezident { get; set; }

            public string UliceRezidentstvi { get; set; }

            public string CisloPopisneRezidentsvi { get; set; }

            public string CisloOrientacniRezidentstvi { get; set; }

            public string ObecRezidentstvi { get; set; }

            public string PSCRezidentstvi { get; set; }

            // [255] Typ daňové rezidence: Rezident / Nerezident řádně doložil daňovou rezidenci k jinému než českému státu, Nerezident neř. doložil daň. rezidenci ani nemá ČRdaň. rezidentem.
            public TypDanoveRezidenceEnum TypDanoveRezidence { get; set; }

            // [256] Tax identification number – pouze pokud se jedná o Nerezidenta
            public string DanovyIdentifikatorVeStateRezidentstvi { get; set; }

            // [361] Pokud je zaměstnavatel v CR, kód URÚP kraje/okresu (KÚÚP kraje). Pokud je zaměstnavatel mimo CR: EU, inak (v jiných schengenských, preferenčních, společných, a jiných státech)
            public BlizsiUrceniPPVEnum BlizsiUrceniPPV { get; set; }

            // [43] Místo výkonu práce – kód obce
            public string KodObceMistaVykonuPrace { get; set; }

            // [33] Změna státu rezidence účinný od 
            public DateTime? PlatnostZmenyStatuRezidentstviOd { get; set; }

            // [315] Sektor cizozemského pojištění
            public string SektorCizozemskehoPojisteni { get; set; }


            // [70] Důvod ukončovaného PPV
            public DuvodUkonceniPracovnihoPomeru DuvodUkonceniPracovnepravnihoVztahu { get; set; }

            // [360] Jednorázová náhrada nebo okamžitá část jednorázové náhrady
            public decimal? JednorazovaNahradaPriSkonceniPP { get; set; }

            // [365]  Důvod předčasného ukončení zaměstnání
            public DuvodPredcasnehoUkonceniZamestnaniEnum? DuvodPredcasnehoUkonceni { get; set; }

            // [019.1]Číslo popisné/evidenční
            public string CisloPopisneTrvaly { get; set; }
            // [019.2]číslo orientační
            public string CisloOrientacniTrvaly { get; set; }
            // [025.1]Číslo popisné/evidenční
            public string CisloPopisneKontaktni { get; set; }
            // [025.2]Číslo orientační
            public string CisloOrientacniKontaktni { get; set; }
            // [030.1]Číslo popisné/evidenční
            public string CisloPopisneTuzemska { get; set; }
            // [030.2]Číslo orientační
            public string CisloOrientacniTuzemska { get; set; }
        }

        /// <summary>
        /// Pairs a generated document with the file path it belongs to; visible only inside the
        /// form class.
        /// </summary>
        private class VygenerovaneXML
        {
            public string path { get; set; }
            public XDocument document { get; set; }
        }

        /// <summary>
        /// Employer-wide settings for one document: Version and IncludeSchemaLocation shape the
        /// root, Dep and Dat are copied onto each employee element, and the whole object is passed
        /// to the act, fro, client, job and comp builders.
        /// </summary>
        public sealed class RegzecMinimalOptions
        {
            // povinné
            public string Dep { get; set; }          // IČ
            /// <summary>
            /// Written verbatim into the root version attribute; nothing here compares it with the
            /// schemaLocation text.
            /// </summary>
            public string Version { get; set; } = "1.4";
            /// <summary>
            /// Defaults to true, so the xsi declaration and schemaLocation are written unless a
            /// caller switches them off.
            /// </summary>
            public bool IncludeSchemaLocation { get; set; } = true;

            public int Act { get; set; }            // např. 1
            /// <summary>
            /// Formatted by FormatDate into every employee's dat attribute; left unset it is
            /// DateTime.MinValue.
            /// </summary>
            public DateTime Dat { get; set; }

            /// <summary>
            /// Required: both Generate overloads throw InvalidOperationException when this or
            /// EmployerName is null or whitespace.
            /// </summary>
            public string EmployerVs { get; set; }    // VS zaměstnavatele
            public string EmployerName { get; set; }  // název zaměstnavatele

            public string NewEmployerVs { get; set; }
            public bool JeDohlaseni { get; set; }
            public DateTime? DatumPuvodnihoChybnehoPodani { get; set; }
        }

        public static partial class RegzecMinimalGenerator
        {
            /// <summary>
            /// Batch overload: one REGZEC document for up to 1500 employees, numbered by sqnr in
            /// list order, each carrying the shared dep and dat and the child elements picked by
            /// the act number.
            /// </summary>
            public static XDocument Generate(IEnumerable<MujZamestnanec> zamestnanci, RegzecMinimalOptions o)
            {
                if (zamestnanci == null) throw new ArgumentNullException(nameof(zamestnanci));
                if (o == null) throw new ArgumentNullException(nameof(o));

                // Null entries are dropped and the sequence is materialised once, so the count
                // checks and the loop see the same items even for a lazy source.
                var list = zamestnanci.Where(z => z != null).ToList();
                // Also fails when the input held only nulls, since they were removed above.
                if (list.Count == 0) throw new InvalidOperationException("Není vybrán žádný zaměstnanec.");
                // Exactly 1500 is accepted; 1501 throws before any XML is built.
                if (list.Count > 1500) throw new InvalidOperationException("REGZEC umožňuje maximálně 1500 zaměstnanců v jednom podání.");

                // Only the employer's VS and name are checked; Dep is not, and a null Dep makes
                // the XAttribute constructor throw ArgumentNullException when the first employee
                // element is built.
                if (string.IsNullOrWhiteSpace(o.EmployerVs)) throw new InvalidOperationException("EmployerVs je povinný.");
                if (string.IsNullOrWhiteSpace(o.EmployerName)) throw new InvalidOperationException("EmployerName je povinný.");

                // partialAccept is fixed to N for every document this method produces.
                var root = new XElement(Ns + "REGZEC",
                    new XAttribute("version", o.Version),
                    new XAttribute("partialAccept", "N"));

                // The xsi prefix is declared on the root before schemaLocation uses it, so the
                // serialiser writes xsi:schemaLocation instead of generating its own prefix.
                if (o.IncludeSchemaLocation)
                {
                    root.Add(new XAttribute(XNamespace.Xmlns + "xsi", Xsi));
                    root.Add(new XAttribute(Xsi + "schemaLocation",
                        "http://schemas.cssz.cz/REGZEC/2025 REGZEC25_ver_1.4.0_2.xsd"));
                }

                var employees = new XElement(Ns + "employees");
                // sqnr counts from 1 over the non-null employees only; for input [A, null, B], B
                // gets sqnr 2.
                int sqnr = 1;

                foreach (var z in list)
                {
                    // GetXmlAct receives only the options, so nothing in z is passed in to
                    // influence the branch below.
                    int actByZam = GetXmlAct(o);

                    var employee = new XElement(Ns + "employee",
                        new XAttribute("sqnr", sqnr),
                        new XAttribute("dep", o.Dep),
                        new XAttribute("act", actByZam),
                        new XAttribute("dat", FormatDate(o.Dat))
                    );

                    // fro is added only when GetFro returns non-blank text, and then sits after
                    // dat in the attribute order.
                    var fro = GetFro(z, o);
                    if (!string.IsNullOrWhiteSpace(fro))
                    {
                        employee.SetAttributeValue("fro", fro);
                    }

                    // The Add calls fix the order of child elements in the output, so reordering
                    // them reorders the XML.
                    if (actByZam == 1)
                    {
                        employee.Add(CreateClientForAction1(z, o));
                        employee.Add(CreateComp(o));
                        employee.Add(CreateJobForAction1(z, o));
                        // Act 1 passes JeRegzecAction1Ost(z, o) as the second CreatePens argument,
                        // whereas acts 3 and 4 pass false.
                        employee.Add(CreatePens(z, JeRegzecAction1Ost(z, o)));
                        employee.Add(CreateInsh(z));
                        employee.Add(CreateFact(z));

                        // Two guards: ShouldGenerateNocitizen decides whether to build the element
                        // at all, and CreateNocitizen may still return null, in which case nothing
                        // is added.
                        if (ShouldGenerateNocitizen(z))
                        {
                            var nocitizen = CreateNocitizen(z);
                            if (nocitizen != null)
                                employee.Add(nocitizen);
                        }

                        employee.Add(CreateForinreg(z));
                    }
                    else if (actByZam == 2)
                    {
                        employee.Add(CreateClientForAction2(z));
                        employee.Add(CreateComp(o));
                        employee.Add(CreateJobForAction2(z));

                        // Act 2 adds the unemployment element only when CreateUnemplComp returns
                        // one.
                        var unempl = CreateUnemplComp(z);
                        if (unempl != null)
                            employee.Add(unempl);
                    }
                    else if (actByZam == 3 || actByZam == 4)
                    {
                        employee.Add(CreateClientForAction3And4(z, o));
                        employee.Add(CreateComp(o));
                        employee.Add(CreateJobForAction3And4(z, o));
                        employee.Add(CreatePens(z, false));
                        employee.Add(CreateInsh(z));
                        employee.Add(CreateFact(z));

                        if (ShouldGenerateNocitizen(z))
                        {
                            var nocitizen = CreateNocitizen(z);
                            if (nocitizen != null)
                                employee.Add(nocitizen);
                        }

                        employee.Add(CreateForinreg(z));
                    }
                    else if (actByZam == 5)
                    {
                        employee.Add(CreateClientForAction5(z));
                        // Act 5 is the only branch that uses CreateCompForAction5 instead of
                        // CreateComp.
                        employee.Add(CreateCompForAction5(o));
                        employee.Add(CreateJobForAction5(z));
                    }
                    else if (actByZam == 6)
                    {
                        employee.Add(CreateClientForAction6(z));
                        employee.Add(CreateComp(o));
                        employee.Add(CreateJobForAction6(z));
                        // Acts 6 and 7 have their own forin and forinreg builders; act 6's
                        // forinreg builder takes no employee data.
                        employee.Add(CreateForinForAction6(z));
                        employee.Add(CreateForinregForAction6());

                    }
                    else if (actByZam == 7)
                    {
                        employee.Add(CreateClientForAction7(z));
                        employee.Add(CreateComp(o));
                        employee.Add(CreateJobForAction7(z));
                        employee.Add(CreateForinForAction7(z));
                        employee.Add(CreateForinregForAction7(z));
                    }
                    else if (actByZam == 8)
                    {
                        employee.Add(CreateClientForAction8(z));
                        employee.Add(CreateComp(o));
                        employee.Add(CreateJobForAction8(z));
                    }

                    // An act outside 1 to 8 matches no branch, so the employee element is still
                    // added but carries only its attributes.
                    employees.Add(employee);
                    sqnr++;
                }

                root.Add(employees);
                // The declaration states UTF-8; the bytes actually written depend on the writer,
                // which Save configures.
                return new XDocument(new XDeclaration("1.0", "utf-8", null), root);
            }

            /// <summary>
            /// Single-employee overload with the same option checks, root and act branches, but
            /// with no 1500 limit or null filtering and sqnr fixed at 1. The branches duplicate
            /// those of the batch overload, so a change to one must be repeated in the other for
            /// both to emit the same employee element.
            /// </summary>
            public static XDocument Generate(MujZamestnanec z, RegzecMinimalOptions o)
            {
                if (z == null) throw new ArgumentNullException(nameof(z));
                if (o == null) throw new ArgumentNullException(nameof(o));

                if (string.IsNullOrWhiteSpace(o.EmployerVs)) throw new InvalidOperationException("EmployerVs je povinný.");
                if (string.IsNullOrWhiteSpace(o.EmployerName)) throw new InvalidOperationException("EmployerName je povinný.");

                var root = new XElement(Ns + "REGZEC",
                    new XAttribute("version", o.Version),
                    new XAttribute("partialAccept", "N"));

                if (o.IncludeSchemaLocation)
                {
                    root.Add(new XAttribute(XNamespace.Xmlns + "xsi", Xsi));
                    root.Add(new XAttribute(Xsi + "schemaLocation",
                        "http://schemas.cssz.cz/REGZEC/2025 REGZEC25_ver_1.4.0_2.xsd"));
                }

                // Computed once, because exactly one employee element is built.
                var actByZam = GetXmlAct(o);

                int sqnr = 1;

                var employee = new XElement(Ns + "employee",
                    new XAttribute("sqnr", sqnr),
                    new XAttribute("dep", o.Dep),
                    new XAttribute("act", actByZam),
                    new XAttribute("dat", FormatDate(o.Dat))
                );

                var fro = GetFro(z, o);
                if (!string.IsNullOrWhiteSpace(fro))
                {
                    employee.SetAttributeValue("fro", fro);
                }

                if (actByZam == 1)
                {
                    employee.Add(CreateClientForAction1(z, o));
                    employee.Add(CreateComp(o));
                    employee.Add(CreateJobForAction1(z, o));
                    employee.Add(CreatePens(z, JeRegzecAction1Ost(z, o)));
                    employee.Add(CreateInsh(z));
                    employee.Add(CreateFact(z));

                    if (ShouldGenerateNocitizen(z))
                    {
                        var nocitizen = CreateNocitizen(z);
                        if (nocitizen != null)
                            employee.Add(nocitizen);
                    }

                    employee.Add(CreateForinreg(z));
                }
                else if (actByZam == 2)
                {
                    employee.Add(CreateClientForAction2(z));
                    employee.Add(CreateComp(o));
                    employee.Add(CreateJobForAction2(z));

                    var unempl = CreateUnemplComp(z);
                    if (unempl != null)
                        employee.Add(unempl);
                }
                else if (actByZam == 3 || actByZam == 4)
                {
                    employee.Add(CreateClientForAction3And4(z, o));
                    employee.Add(CreateComp(o));
                    employee.Add(CreateJobForAction3And4(z, o));
                    employee.Add(CreatePens(z, false));
                    employee.Add(CreateInsh(z));
                    employee.Add(CreateFact(z));

                    if (ShouldGenerateNocitizen(z))
                    {
                        var nocitizen = CreateNocitizen(z);
                        if (nocitizen != null)
                            employee.Add(nocitizen);
                    }

                    employee.Add(CreateForinreg(z));
                }
                else if (actByZam == 5)
                {
                    employee.Add(CreateClientForAction5(z));
                    employee.Add(CreateCompForAction5(o));
                    employee.Add(CreateJobForAction5(z));
                }
                else if (actByZam == 6)
                {
                    employee.Add(CreateClientForAction6(z));
                    employee.Add(CreateComp(o));
                    employee.Add(CreateJobForAction6(z));
                    employee.Add(CreateForinForAction6(z));
                    employee.Add(CreateForinregForAction6());
                }
                else if (actByZam == 7)
                {
                    employee.Add(CreateClientForAction7(z));
                    employee.Add(CreateComp(o));
                    employee.Add(CreateJobForAction7(z));
                    employee.Add(CreateForinForAction7(z));
                    employee.Add(CreateForinregForAction7(z));
                }
                else if (actByZam == 8)
                {
                    employee.Add(CreateClientForAction8(z));
                    employee.Add(CreateComp(o));
                    employee.Add(CreateJobForAction8(z));
                }

                // The employees wrapper is created together with its single child.
                root.Add(new XElement(Ns + "employees", employee));
                return new XDocument(new XDeclaration("1.0", "utf-8", null), root);
            }

            /// <summary>
            /// Writes indented XML as UTF-8 without a byte-order mark; XmlWriter.Create with a path
            /// creates the file or overwrites an existing one.
            /// </summary>
            public static void Save(XDocument doc, string filePath)
            {
                var settings = new System.Xml.XmlWriterSettings
                {
                    Indent = true,
                    Encoding = new UTF8Encoding(false)
                };

                // The using declaration disposes the writer when the method ends, which flushes
                // buffered output to the file.
                using var writer = System.Xml.XmlWriter.Create(filePath, settings);
                doc.Save(writer);
            }

            /// <summary>
            /// Validates a saved file against the REGZEC and baseTypes schemas read from disk and
            /// returns each event as "Severity: Message"; an empty array means no warning or error
            /// was raised.
            /// </summary>
            public static string[] Validate(string xmlPath, string regzecXsdPath, string baseTypesXsdPath)
            {
                var errors = new List<string>();
                var xmlReader = new System.Xml.XmlReaderSettings
                {
                    ValidationType = System.Xml.ValidationType.Schema
                };

                var xmlSchema = new System.Xml.Schema.XmlSchemaSet();
                xmlSchema.Add("http://schemas.cssz.cz/baseTypes/v2", baseTypesXsdPath);
                xmlSchema.Add("http://schemas.cssz.cz/REGZEC/2025", regzecXsdPath);

                xmlReader.Schemas = xmlSchema;
                // With a handler attached, schema violations are collected instead of thrown; XML
                // that is not well formed still throws XmlException out of Read.
                xmlReader.ValidationEventHandler += (_, e) => errors.Add((string)$"{e.Severity}: {e.Message}");

                using (System.Xml.XmlReader objXmlReader = System.Xml.XmlReader.Create(xmlPath, xmlReader))
                {
                    // The empty loop only drives the reader to the end; validation happens as each
                    // node is read.
                    while (objXmlReader.Read())
                    { }
                    // The array is built before the using block disposes the reader and closes the
                    // file.
                    return errors.ToArray();
                }
            }

            /// <summary>
            /// Same validation as Validate, but the schemas come from byte arrays and each event
            /// becomes a ValidationMessage holding the raw text, a translation from
            /// RegzecValidationTranslator and its position in the file.
            /// </summary>
            public static List<ValidationMessage> ValidateCz(
            string xmlPath,
            byte[] regzecXsdBytes,
            byte[] baseTypesXsdBytes)
            {
                var result = new List<ValidationMessage>();

                var schemaSet = new System.Xml.Schema.XmlSchemaSet();

                // XmlSchemaSet.Add reads the schema during the call, so each stream and reader can
                // be disposed as soon as Add returns.
                using (var regzecStream = new MemoryStream(regzecXsdBytes))
                using (var regzecReader = System.Xml.XmlReader.Create(regzecStream))
                {
                    schemaSet.Add(
                        "http://schemas.cssz.cz/REGZEC/2025",
                        regzecReader);
                }

                using (var baseStream = new MemoryStream(baseTypesXsdBytes))
                using (var baseReader = System.Xml.XmlReader.Create(baseStream))
                {
                    schemaSet.Add(
                        "http://schemas.cssz.cz/baseTypes/v2",
                        baseReader);
                }

                var settings = new System.Xml.XmlReaderSettings
                {
                    ValidationType = System.Xml.ValidationType.Schema,
                    Schemas = schemaSet
                };

                // Events are recorded rather than thrown, so one pass can report several
                // violations; malformed XML still ends the pass with an XmlException.
                settings.ValidationEventHandler += (_, e) =>
                {
                    // LineNumber and LinePosition fall back to 0 when the event carries no
                    // exception.
                    result.Add(new ValidationMessage
                    {
                        OriginalMessage = e.Message,
                        UserMessage = RegzecValidationTranslator.Translate(e.Message),
                        LineNumber = e.Exception?.LineNumber ?? 0,
                        LinePosition = e.Exception?.LinePosition ?? 0
                    });
                };

                // Reading to the end is what triggers validation; the list is returned after the
                // reader is disposed.
                using (var reader = System.Xml.XmlReader.Create(xmlPath, settings))
                {
                    while (reader.Read())
                    {
                    }
                }

                return result;
            }


            /// <summary>
            /// Builds forinreg with juris A and the trimmed state code when
            /// HasForeignLawAffiliation(z) is true, otherwise juris N with no state attribute.
            /// </summary>
            private static XElement CreateForinreg(MujZamestnanec z)
            {
                var forinreg = new XElement(Ns + "forinreg");

                if (HasForeignLawAffiliation(z))
                {
                    forinreg.SetAttributeValue("juris", "A");

                    // Blank state with foreign affiliation throws, naming the employee, instead of
                    // emitting juris A without a state.
                    if (string.IsNullOrWhiteSpace(z.StatPrislusnostiKCizimStatPredpisum))
                        throw new InvalidOperationException(
                            $"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí kód státu příslušnosti k cizím právním předpisům.");

                    forinreg.SetAttributeValue("state", z.StatPrislusnostiKCizimStatPredpisum.Trim());
                }
                else
                {
                    forinreg.SetAttributeValue("juris", "N");
                }

                return forinreg;
            }

            /// <summary>
            /// Decides from the permanent-residence country and the domestic address fields whether
            /// an fdr element with the Czech address is produced. CZ residence returns null; SK,
            /// PL, DE or AT residence with no domestic address returns null; any other residence
            /// without a domestic address throws; otherwise a house number, PSČ and obec are
            /// required before fdr is built.
            /// </summary>
            private static XElement CreateFdrIfAllowed(MujZamestnanec z)
            {
                // [016]
                var zemeTrvaly = z.ZemeTrvaly?.Trim()?.ToUpperInvariant();

                // The country was trimmed and upper-cased, so " cz " counts as CZ; a null
                // ZemeTrvaly stays null and matches neither check.
                bool isCzTrvaly = zemeTrvaly == "CZ";
                // Only these four codes may leave the domestic address empty; any other non-CZ
                // code, or no code, with no domestic address throws below.
                bool isForeignTrvaly =
                    zemeTrvaly == "SK" ||
                    zemeTrvaly == "PL" ||
                    zemeTrvaly == "DE" ||
                    zemeTrvaly == "AT";

                // A single non-blank field is enough, so a lone PSČ already makes the full address
                // mandatory.
                bool hasTuzemskaAdresa =
                    !string.IsNullOrWhiteSpace(z.UliceTuzemska) ||
                    !string.IsNullOrWhiteSpace(z.CisloPopisneTuzemska) ||
                    !string.IsNullOrWhiteSpace(z.CisloDomuTuzemska) ||
                    !string.IsNullOrWhiteSpace(z.CisloOrientacniTuzemska) ||
                    !string.IsNullOrWhiteSpace(z.PSCTuzemska) ||
                    !string.IsNullOrWhiteSpace(z.ObecTuzemska);

                // tuzemský pobyt -> fdr nedáváme
                if (isCzTrvaly)
                    return null;

                // zahraničí, ale ani tam není vyplněna ČR adresa -> fdr nedáváme
                if (!hasTuzemskaAdresa)
                {
                    // Example: ZemeTrvaly "SK" with all domestic fields blank returns null, while
                    // "UA" or an empty country in the same state throws.
                    if (isForeignTrvaly)
                        return null;

                    throw new InvalidOperationException(
                        $"U zaměstnance {z.Prijmeni} {z.Jmeno} je adresa pobytu v ČR vyplněna neúplně. " +
                        "Nejedná se o přeshraničního pracovníka");
                }

                // zahraničí + je vyplněna česká adresa -> fdr musí být kompletní
                var cpop = FirstNotEmpty(z.CisloPopisneTuzemska, z.CisloDomuTuzemska);
                // num comes from FirstNotEmpty over the popisné field and the CisloDomu field; its
                // result must be non-blank along with PSČ and obec, or the method throws naming
                // the employee.
                var psc = z.PSCTuzemska;
                var obec = z.ObecTuzemska;

                if (string.IsNullOrWhiteSpace(cpop) ||
                    string.IsNullOrWhiteSpace(psc) ||
                    string.IsNullOrWhiteSpace(obec))
                {
                    throw new InvalidOperationException(
                        $"U zaměstnance {z.Prijmeni} {z.Jmeno} je adresa pobytu v ČR vyplněna neúplně.");
                }

                var fdr = new XElement(Ns + "fdr");

                // Street and orientation number were not checked above, so only num, pnu and cit
                // rest on values proven non-blank.
                SetIfHasValue(fdr, "str", z.UliceTuzemska);
                SetIfHasValue(fdr, "num", cpop);
                SetIfHasValue(fdr, "onum", z.CisloOrientacniTuzemska);
                // PSČ passes through DigitsOnly before becoming pnu, while the blank check above
                // was made on the raw value.
                SetIfHasValue(fdr, "pnu", DigitsOnly(psc));
                SetIfHasValue(fdr, "cit", obec);

                return fdr;
            }
        }
    }
}
