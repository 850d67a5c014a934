/*
 * Builds Czech UI captions such as "Opravit …" or "Nový …" by declining nouns and adjectives
 * through case, number and gender tables held in static dictionaries. The tables are filled
 * lazily: the first declension call loads an embedded XML resource, and that load first registers
 * every persistent class of the data session as a noun with undeclined forms. It then lets XML
 * "slovo" entries replace those noun forms or add adjective forms. The shared Slovnik map turns
 * readable Czech names from the XML into class-style identifiers before a noun is stored. The
 * caption helpers at the bottom fall back to a bare verb when no name is given.
 */
using Torravio.Framework;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Alvilia.Aplikace
{
    public static class Cestina
    {
        /// <summary>
        /// Czech grammatical cases numbered 1 to 7; the numeric value is the case number, and
        /// lookups use it minus one as the column index.
        /// </summary>
        public enum PadovaOtazkaEnum
        {
            KdoCo = 1,
            BezKohoCeho = 2,
            KomuCemu = 3,
            KohoCo = 4,
            OslovujemeVolame = 5,
            OKomOCem = 6,
            SKymCim = 7,
            /// <summary>
            /// Alias with the same value 1 as KdoCo, so it selects the nominative column too.
            /// </summary>
            Co = KdoCo
        };

        /// <summary>
        /// The declared order gives the index 0, 1 or 2 used to pick a form in the adjective
        /// arrays.
        /// </summary>
        public enum RodEnum { Muzsky, Zensky, Stredni }

        /// <summary>
        /// The ordinal (0 singular, 1 plural) is used directly as the row index into the noun form
        /// tables.
        /// </summary>
        public enum CisloEnum { Jednotne, Mnozne };

        /// <summary>
        /// Noun forms keyed by lowercased identifier; each value is a 2×7 array indexed [CisloEnum,
        /// case − 1], and every cell is filled when the entry is added.
        /// </summary>
        private static Dictionary<string, string[,]> SklonovaniPodstatnychJmen = new Dictionary<string, string[,]>();
        /// <summary>
        /// Adjective forms keyed by the XML id as written; each array holds three forms indexed by
        /// RodEnum.
        /// </summary>
        private static Dictionary<string, string[]> SklonovaniPridavnychJmen = new Dictionary<string, string[]>();
        /// <summary>
        /// Gender of each registered noun, same keys as the noun table; nouns added without an XML
        /// element get Muzsky.
        /// </summary>
        private static Dictionary<string, RodEnum> RodyPodstatnychJmen = new Dictionary<string, RodEnum>();

        /// <summary>
        /// Guards only the one-time construction of slovnik; the declension tables themselves are
        /// not locked.
        /// </summary>
        private static readonly Object slovnikLock = new Object();
        private static Dictionary<string, string> slovnik;
        /// <summary>
        /// Set after the first NactiSlova() call so the embedded resource is read once per process.
        /// </summary>
        private static bool nacteno;

        /// <summary>
        /// Maps lowercased Czech display names (with diacritics) to the identifiers under which
        /// nouns are stored, e.g. "faktura došlá" becomes "fakturadosla".
        /// </summary>
        private static Dictionary<string, string> Slovnik
        {
            get
            {
                // Copying the field to a local first lets the common, already-built path return
                // without taking the lock.
                Dictionary<string, string> result = slovnik;
                if (result != null)
                    return result;

                // Second check inside the lock so two threads racing past the first check build
                // the map only once.
                lock (slovnikLock)
                {
                    if (slovnik != null)
                        return slovnik;
                    slovnik = new Dictionary<string, string>
                    {
{"aktivita","aktivita"},
{"globální id","axguid"},
{"banka","banka"},
{"bankovní doklad","bankovnidoklad"},
{"bankovní transakce","bankovnitransakce"},
{"bankovní účet","bankovniucet"},
{"beziciuloha","beziciuloha"},
{"blokovanecislodokladu","blokovanecislodokladu"},
{"cena","cenaproduktu"},
{"ceník","cenik"},
{"ceník na období","ceniknaobdobi"},
{"poslednicestaksouboru","cestaksouboru"},
{"činnost","cinnost"},
{"data info","datainfo"},
{"definicepopisuobjektu","definicepopisuobjektu"},
{"definice workflow","definiceworkflow"},
{"detail bankovní transakce","detailbankovnitransakce"},
{"dl/prodejka","dodacilist"},
{"dodací podmínky intrastat","dodacipodminkyintrastat"},
{"doklad","doklad"},
{"dostupnost produktu","dostupnostproduktu"},
{"druh dopravy intrastat","druhdopravyintrastat"},
{"druhplatbyprodejky","druhplatbyprodejky"},
{"dp banky","druhpohybubanky"},
{"dp materiálu","druhpohybumaterialu"},
{"dp pokladny","druhpohybupokladny"},
{"druh vydělečné činnosti","druhvydelecnecinnosti"},
{"ds_cinnost","ds_cinnost"},
{"ds_datum","ds_datum"},
{"ds_druhpohybu","ds_druhpohybu"},
{"ds_firma","ds_firma"},
{"ds_kalendarnictvrtleti","ds_kalendarnictvrtleti"},
{"ds_kalendarniden","ds_kalendarniden"},
{"ds_kalendarnimesic","ds_kalendarnimesic"},
{"ds_kalendarnirok","ds_kalendarnirok"},
{"dimenze kraj","ds_kraj"},
{"ds_materialovaskupina","ds_materialovaskupina"},
{"ds_obchodnizastupce","ds_obchodnizastupce"},
{"ds_obratuctu","ds_obratuctu"},
{"ds okres","ds_okres"},
{"ds_pobockafirmy","ds_pobockafirmy"},
{"ds_pohybproduktu","ds_pohybproduktu"},
{"ds_polozka","ds_polozka"},
{"dimenze pošta","ds_posta"},
{"ds_sklad","ds_sklad"},
{"ds_stredisko","ds_stredisko"},
{"ds_typfirmy","ds_typfirmy"},
{"ds_typpolozky1","ds_typpolozky1"},
{"ds_ucet","ds_ucet"},
{"ds_ucetnidatum","ds_ucetnidatum"},
{"ds_ucetnimesic","ds_ucetnimesic"},
{"ds_ucetnirok","ds_ucetnirok"},
{"ds_uctovaskupina","ds_uctovaskupina"},
{"ds_uctovatrida","ds_uctovatrida"},
{"ds_vyrobce","ds_vyrobce"},
{"ds_vysledovkacelkem","ds_vysledovkacelkem"},
{"ds_vysledovkadetail","ds_vysledovkadetail"},
{"ds_vysledovkaskupina","ds_vysledovkaskupina"},
{"ds_zeme","ds_zeme"},
{"email","elektronickaadresa"},
{"e-mail","emailovazprava"},
{"eshop","eshop"},
{"hodnota parametru produktu","exportproduktueshop"},
{"faktura došlá","fakturadosla"},
{"faktura vystavená","fakturavystavena"},
{"firemní automobil","firemniautomobil"},
{"firma","firma"},
{"funkce osoby","funkceosoby"},
{"hlavickaprofu","hlavickoveudajeprofu"},
{"identita","identita"},
{"instance workflow","instanceworkflow"},
{"intrastatdovoz","intrastatdovoz"},
{"intrastat dovoz detail","intrastatdovozdetail"},
{"intrastat dovoz sumář","intrastatdovozsumar"},
{"intrastatvyvoz","intrastatvyvoz"},
{"intrastat vývoz detail","intrastatvyvozdetail"},
{"intrastat dovoz řádek","intrastatvyvozsumar"},
{"inventura zásob","inventurazasob"},
{"jakost","jakost"},
{"jednotka","jednotka"},
{"jednotka kn","jednotkakn"},
{"kategorie aktivity","kategorieaktivity"},
{"kategorie kontaktu","kategoriekontaktu"},
{"kategorie produktu","kategorieproduktu"},
{"kategorie subjektu","kategoriesubjektu"},
{"sekce a1","khdpha1"},
{"sekce a2","khdpha2"},
{"sekce a4","khdpha4"},
{"sekce b1","khdphb1"},
{"sekce b2","khdphb2"},
{"kód kn","kombinovananomenklatura"},
{"konfigurace","konfigurace"},
{"konfigurátor","konfigurator"},
{"kontakt","kontakbase"},
{"kontrolní hlášení dph","kontrolnihlasenidph"},
{"kraj","kraj"},
{"kurzovní lístek","kurzovnilistek"},
{"kurz měny","kurzovnilistekmena"},
{"kusovnik","kusovnik"},
{"licenceuzivatele","licenceuzivatele"},
{"log přihlášení","logprihlaseni"},
{"logudalosti","logudalosti"},
{"skupina produktů","materialovaskupina"},
{"memberinfo","memberinfo"},
{"měna","mena"},
{"menu","menu"},
{"mesicdph","mesicdph"},
{"účetní obrat","mesicniobratuctu"},
{"mzdový doklad","mzdovydoklad"},
{"nabídka","nabidka"},
{"netto cena","nettocenaprosubjekt"},
{"obalový materiál","obalovymaterial"},
{"obalovymaterialproduktu","obalovymaterialproduktu"},
{"obecný účetní doklad","obecnyucetnidoklad"},
{"obchodní zástupce","obchodnizastupce"},
{"objednávka došlá","objednavkadosla"},
{"objednávka vystavená","objednavkavystavena"},
{"odpocetdphzalohy","odpocetdphzalohy"},
{"odpocetzalohy","odpocetzalohy"},
{"okres","okres"},
{"operaceobjektu","operaceobjektu"},
{"operaceworkflow","operaceworkflow"},
{"osoba","osoba"},
{"schéma ms outlook synchronizace","outlookschemasynchronizace"},
{"parametrkategorie","parametrkategorie"},
{"parametr produktu","parametrproduktu"},
{"sklad","parametrysklad"},
{"plán jízd","planjizd"},
{"plán práce","planprace"},
{"platbaprodejky","platbaprodejky"},
{"pobočka","pobocka"},
{"podzakazkazakazky","podzakazkazakazky"},
{"pohyb práce","pohybprace"},
{"pohyb produktu","pohybproduktu"},
{"pohybsaldokonta","pohybsaldokonta"},
{"pokladní doklad","pokladnidoklad"},
{"polozkakonfigurace","polozkakonfigurace"},
{"polozkakonfiguratoru","polozkakonfiguratoru"},
{"položka kusovníku","polozkakusovniku"},
{"práce","polozkaprace"},
{"saldokonto","polozkasaldokonta"},
{"schéma pop3 synchronizace","pop3schemasynchronizace"},
{"popisobjektu","popisobjektu"},
{"pzo","popiszmenyobjektu"},
{"poštovní adresa","postovniadresa"},
{"dopis","postovnizprava"},
{"pozadaveknadokladu","pozadaveknadokladu"},
{"požadavek na práci","pozadaveknapraci"},
{"požadavek na produkt","pozadaveknaprodukt"},
{"požadavek subjektu","pozadaveksubjektuudaju"},
{"poznámka","poznamka"},
{"poznámka v dokladu","poznamkavdokladu"},
{"pracovní směna","pracovnismena"},
{"předmět plnění dph","predmetplnenidph"},
{"převodka","prevodka"},
{"příjemka","prijemka"},
{"příkaz k úhradě","prikazkuhrade"},
{"připomínka","pripominka"},
{"prispevek","prispevek"},
{"přiznání k dph","priznanikdph"},
{"produkt","produkt"},
{"profil eet","profileet"},
{"prubeh workflow","prubehinstanceworkflow"},
{"pošta","psc"},
{"řada dokladů","radadokladu"},
{"řádek bankovního dokladu","radekbankovnihodokladu"},
{"řádek dph","radekdph"},
{"řádek faktury došlé","radekfakturydosle"},
{"řádek faktury vystavené","radekfakturyvystavene"},
{"řádek invetury zasob","radekinventuryzasob"},
{"řádek nabídky produktu","radeknabidky"},
{"řádek pokladního dokladu","radekpokladnihodokladu"},
{"řádek přecenění salda","radekprecenenisalda"},
{"řádek příkazu k úhradě","radekprikazukuhrade"},
{"řádek zálohy došlé","radekzalohydosle"},
{"radekzalohyvystavene","radekzalohyvystavene"},
{"řádek vzájemného zápočtu","radekzapoctu"},
{"reklamace","reklamace"},
{"report subjektu","reportsubjektu"},
{"resitelukolu","resitelukolu"},
{"rezervace","rezervace"},
{"role","role"},
{"šablona bankovního dokladu","sablonabankovnidoklad"},
{"šablona dl/prodejky","sablonadodacilist"},
{"šablona dokladu","sablonadokladu"},
{"šablona faktury došlé","sablonafakturadosla"},
{"šablona faktury vystavené","sablonafakturavystavena"},
{"šablona mzdového dokladu","sablonamzdovydoklad"},
{"šablona nabídky","sablonanabidka"},
{"šablona obecného účetního dokladu","sablonaobecnyucetnidoklad"},
{"šablona objednávky došlé","sablonaobjednavkadosla"},
{"šablona objednávky vystavené","sablonaobjednavkavystavena"},
{"sablonaobjektu","sablonaobjektu"},
{"sablonapohybproduktu","sablonapohybproduktu"},
{"šablona pokladního dokladu","sablonapokladnidoklad"},
{"sablonapozadaveknaprodukt","sablonapozadaveknaprodukt"},
{"šablona převodky","sablonaprevodka"},
{"šablona příjemky","sablonaprijemka"},
{"šablona příkazu k úhradě","sablonaprikazkuhrade"},
{"sablonaradekbanky","sablonaradekbanky"},
{"sablonaradekfaktury","sablonaradekfaktury"},
{"sablonaradekfakturydosle","sablonaradekfakturydosle"},
{"sablonaradekpokladny","sablonaradekpokladny"},
{"sablonaradekprikazukuhrade","sablonaradekprikazukuhrade"},
{"sablonaradekzalohyvystavene","sablonaradekzalohyvystavene"},
{"šablona reklamace","sablonareklamace"},
{"sablonaucetnizapis","sablonaucetnizapis"},
{"šablona výdejky","sablonavydejka"},
{"šablona zálohy došlé","sablonazalohadosla"},
{"šablona zálohy vystavené","sablonazalohavystavena"},
{"sadaserializaci","sadaserializaci"},
{"serializace","serializace"},
{"série","serie"},
{"sestaveni","sestaveni"},
{"shdph řádky","shdphradek"},
{"schéma winklasik synchronizace","schemasynchronizacewinklasik"},
{"schůzka","schuzka"},
{"skladová karta","skladovakarta"},
{"skladová karta skupiny","skladovakartaskupiny"},
{"školení zaměstnance","skolenizamestnance"},
{"skupina dph","skupinadph"},
{"skupina řádků faktury došlé","skupinafakturydosle"},
{"skupina řádků faktury vystavené","skupinafakturyvystavene"},
{"skupina skladů","skupinaskladu"},
{"skupina slevy","skupinaslevy"},
{"sleva subjektu","slevaprosubjekt"},
{"složka","slozka"},
{"soubor","soubor"},
{"souborslozka","souborslozka"},
{"soubor ve složce","souborveslozce"},
{"souhrnné hlášení dph","souhrnnehlasenidph"},
{"spalne teplo","spalneteploproduktu"},
{"statnisvatek","statnisvatek"},
{"stav dl/prodejky","stavdodaciholistu"},
{"stav nabídky","stavnabidky"},
{"stav objednávky došlé","stavobjednavkydosle"},
{"stav objednávky vystavené","stavobjednavkyvystavene"},
{"stav workflow","stavworkflow"},
{"stav zakázky","stavzakazky"},
{"strategienacitanidat","strategienacitanidat"},
{"středisko","stredisko"},
{"stroj","stroj"},
{"subjekt","subjekt"},
{"subjektproprodukt","subjektproprodukt"},
{"synchronizaceid","synchronizaceid"},
{"telefon","telefon"},
{"telefonní hovor","telefonnihovor"},
{"transakce intrastat","transakceintrastat"},
{"tržba eet","trzbaeet"},
{"typ operace workflow","typoperaceworkflow"},
{"typ docházky","typprichododchod"},
{"typ produktu","typproduktu"},
{"typ subjektu","typsubjektu"},
{"typ zakázky","typzakazky"},
{"účel zpracování","ucelzpracovaniudaju"},
{"účet","ucet"},
{"účetní měsíc","ucetnimesic"},
{"účetní rok","ucetnirok"},
{"účetní zápis","ucetnizapis"},
{"účtová skupina","uctovaskupina"},
{"účtová třída","uctovatrida"},
{"událost","udalost"},
{"úkol","ukol"},
{"úložné místo","uloznemisto"},
{"upominkapohledavky","upominkapohledavky"},
{"uzávěrka zásob","uzaverkazasob"},
{"uzávěrkový účetní doklad","uzaverkovyucetnidoklad"},
{"uživatel","uzivatel"},
{"uživatel aktivity","uzivatelaktivity"},
{"uzivateloperaceworkflow","uzivateloperaceworkflow"},
{"uživatelské právo","uzivatelskepravokdatum"},
{"uživatelské právo k úloze","uzivatelskepravokuloze"},
{"uzivatelslozky","uzivatelslozky"},
{"uzivatelsynchronizace","uzivatelsynchronizace"},
{"uzivatelvroli","uzivatelvroli"},
{"uzivatelzakazky","uzivatelzakazky"},
{"vazbaaktivitynaguid","vazbaaktivitynaguid"},
{"vazba dp-ms","vazbadpms"},
{"vazbakusovnikprodukt","vazbakusovnikprodukt"},
{"vazba mezi subjekty","vazbaosoby"},
{"kategorie<-->subjekt","vazbaproduktkategorie"},
{"vazba řádků převodky","vazbaradkuprevodky"},
{"vazba schůzky na osobu","vazbaschuzkaosoba"},
{"vazbastrcin","vazbastrediskocinnost"},
{"vazbaworkflow","vazbaworkflow"},
{"verzedatovychstruktur","verzedatovychstruktur"},
{"verzeprogramu","verzeprogramu"},
{"verzesouboru","verzesouboru"},
{"vlaknozprav","vlaknozprav"},
{"vnitrofakturace","jizdaprovnitrofakturacistaspo"},
{"výdejka","vydejka"},
{"vyjadreni","vyjadreni"},
{"výkaz jízd","vykazjizd"},
{"výkaz práce","vykazprace"},
{"vyrobci","vyrobce"},
{"vzájemný zápočet","vzajemnyzapocet"},
{"vzhleddat","vzhleddat"},
{"webová stránka","webovastranka"},
{"xxxadresadokladu","xxxadresadokladu"},
{"zakázka","zakazka"},
{"záloha došlá","zalohadosla"},
{"záloha vystavená","zalohavystavena"},
{"zaměstnanec","zamestnanec"},
{"zamestnanecmesic","zamestnanecmesic"},
{"zamestnanecpropolozkuprace","zamestnanecpropolozkuprace"},
{"zamestnanecrok","zamestnanecrok"},
{"zaznamdochazky","zaznamdochazky"},
{"zdroj získani subjektu","zdrojziskanisubjektu"},
{"země","zeme"},
{"změna majetku","zmenamajetek"},
{"změna kráktodobého majetku","f"},
{"zo","zmenaobjektu"},
{"zpracování osobních údajů","zpracovaniosobnichudaju"},
{"zprava","zprava"},
{"způsob dodání","zpusobdodani"},
{"způsob úhrady","zpusobuhrady"},
                    };
                    // Returned while still holding the lock; later callers take the lock-free path
                    // above.
                    return slovnik;
                }
            }
        }

        /// <summary>
        /// Convenience overload that casts the enum to its case number; KohoCo becomes 4, for
        /// example.
        /// </summary>
        public static string VysklonujPodstaneJmeno(string zaklad, PadovaOtazkaEnum padovaOtazka = PadovaOtazkaEnum.KdoCo, CisloEnum cislo = CisloEnum.Jednotne)
        {
            return VysklonujPodstaneJmeno(zaklad, (int)padovaOtazka, cislo);
        }

        /// <summary>
        /// Reads the embedded XML declension data on first use and hands it to
        /// NactiSlova(XElement); when the resource stream is null, the ?. passes null, so only the
        /// persistent-class nouns get registered.
        /// </summary>
        private static void NactiSlova()
        {
            if (!nacteno)
            {
                var assembly = typeof(Cestina).Assembly;

                using Stream stream = assembly.GetManifestResourceStream("Klasik.Aplikace.Core.Cestina.Cestina.xml");
                {
                    // The braces only scope the call; the using declaration above disposes the
                    // stream at the end of the enclosing if block.
                    NactiSlova(stream?.ToXml());
                }
            }
            // Set even when the resource was missing, so a failed lookup is not retried on later
            // calls.
            nacteno = true;
        }

        /// <summary>
        /// Looks up the noun by its diacritics-free lowercase form and returns the stored form for
        /// the requested number and case. Example: case 4, singular reads cell [0, 3]; an
        /// unregistered word such as "Zakázka" comes back as "zakazka" passed through ToFirstUpper.
        /// </summary>
        public static string VysklonujPodstaneJmeno(string zaklad, int pad, CisloEnum cislo = CisloEnum.Jednotne)
        {
            NactiSlova();
            // Diacritics are stripped before the null check, and that stripped form is both the
            // lookup key and the fallback result.
            zaklad = zaklad?.RemoveDiacritics();
            if (zaklad == null)
                return null;
            // Lowercasing matches the key form used when nouns are stored.
            zaklad = zaklad.ToLower();
            //pokud je pád mimo rozsah nastav pád 1 (standard)
            if (pad < 1 || pad > 7)
                pad = 1;
            string[,] tvarySkloneni;
            //vrat vyskloňovaný výraz, pokud se nepovede, vrat nazev v původní podobě
            if (SklonovaniPodstatnychJmen.TryGetValue(zaklad, out tvarySkloneni))
                return tvarySkloneni[(int)cislo, pad - 1];
            // For a word with no entry, the result is still the normalised (stripped, lowercased,
            // ToFirstUpper) text, not the original argument.
            return zaklad.ToFirstUpper();
        }

        /// <summary>
        /// Enum overload forwarding the case number to the int version.
        /// </summary>
        public static string VysklonujPridavneJmeno(string zaklad, RodEnum rod, PadovaOtazkaEnum padovaOtazka = PadovaOtazkaEnum.KdoCo, CisloEnum cislo = CisloEnum.Jednotne)
        {
            return VysklonujPridavneJmeno(zaklad, rod, (int)padovaOtazka, cislo);
        }

        /// <summary>
        /// Returns the adjective form stored for the given gender; the lookup key is the lowercased
        /// argument, and diacritics are kept.
        /// </summary>
        public static string VysklonujPridavneJmeno(string zaklad, RodEnum rod, int pad = 1, CisloEnum cislo = CisloEnum.Jednotne)
        {
            NactiSlova();
            if (zaklad == null)
                return null;
            zaklad = zaklad.ToLower();
            if (pad < 1 || pad > 7)
                pad = 1;
            string[] tvarySkloneni;
            // The gender ordinal picks one of the three stored forms; a form with no sklonovani
            // element for that gender in the XML is null here.
            if (SklonovaniPridavnychJmen.TryGetValue(zaklad, out tvarySkloneni))
                return tvarySkloneni[(int)rod];
            // An unknown adjective is returned lowercased but otherwise unchanged.
            return zaklad;
        }

        /// <summary>
        /// Produces "adjective noun" in the requested case and number, choosing the adjective form
        /// from the noun's registered gender.
        /// </summary>
        public static string SlozPridavneAPodstatnejmeno(string zakladPodstatnehoJmena, string zakladPridavnehoJmena, int vPadu = 1, CisloEnum vCisle = CisloEnum.Jednotne)
        {
            NactiSlova();
            zakladPodstatnehoJmena = zakladPodstatnehoJmena?.RemoveDiacritics();
            if (zakladPodstatnehoJmena == null)
                return null;
            zakladPodstatnehoJmena = zakladPodstatnehoJmena.ToLower();
            // Unknown nouns are treated as masculine, matching the default used when nouns are
            // registered.
            if (!RodyPodstatnychJmen.TryGetValue(zakladPodstatnehoJmena, out var rod))
                rod = RodEnum.Muzsky;
            // The noun form is passed through ToFirstLower because stored noun forms are held with
            // a capitalised first letter. If "nový" has a feminine form "nová" and a feminine
            // noun's nominative is "Zakázka", the result is "nová zakázka".
            return string.Format("{0} {1}", VysklonujPridavneJmeno(zakladPridavnehoJmena, rod, vPadu, vCisle), VysklonujPodstaneJmeno(zakladPodstatnehoJmena, vPadu, vCisle).ToFirstLower());
        }

        /// <summary>
        /// Joins the given verb with the noun in case 4 (accusative); the verb is used exactly as
        /// passed.
        /// </summary>
        public static string SlozSlovesoAPodstatnejmeno(string sloveso, string zakladPodstatnehoJmena, CisloEnum vCisle = CisloEnum.Jednotne)
        {
            NactiSlova();
            return string.Format("{0} {1}", sloveso, VysklonujPodstaneJmeno(zakladPodstatnehoJmena, PadovaOtazkaEnum.KohoCo, vCisle).ToFirstLower());
        }

        /// <summary>
        /// Returns only the adjective form agreeing with the noun's gender. Unlike
        /// SlozPridavneAPodstatnejmeno, the gender lookup uses the argument as passed, without
        /// lowercasing or stripping diacritics.
        /// </summary>
        public static string DejPridavneJmenoPodstatnehoJmena(string zakladPodstatnehoJmena, string zakladPridavnehoJmena, int vPadu = 1, CisloEnum vCisle = CisloEnum.Jednotne)
        {
            NactiSlova();
            // A noun that is not found, including one differing only in letter case, falls back to
            // masculine.
            if (!RodyPodstatnychJmen.TryGetValue(zakladPodstatnehoJmena, out var rod))
                rod = RodEnum.Muzsky;
            return VysklonujPridavneJmeno(zakladPridavnehoJmena, rod, vPadu, vCisle).ToFirstLower();
        }

        /// <summary>
        /// Lets callers load declension data from an XML string; it is parsed through a UTF-8
        /// memory stream and merged into the same tables.
        /// </summary>
        public static void NactiSlova(string xmlData)
        {
            XElement xml;
            // A null string becomes an empty stream rather than skipping the parse.
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(xmlData ?? "")))
                xml = stream.ToXml();
            NactiSlova(xml);
        }

        /// <summary>
        /// Registers or replaces a noun: its gender plus a full 2×7 form table built from the
        /// element's sklonovani children. With no element, the noun is masculine and all 14 cells
        /// hold the name with its first letter upper-cased.
        /// </summary>
        public static void PridejPodstatneJmeno(string slovoid, XElement slovo = null)
        {
            if (slovoid == null)
                return;
            slovoid = slovoid.ToLower();
            // DejRod reads the rod attribute of the slovo element itself, not of its children.
            var rod = slovo == null ? RodEnum.Muzsky : DejRod(slovo);
            if (!RodyPodstatnychJmen.ContainsKey(slovoid))
                RodyPodstatnychJmen.Add(slovoid, rod);
            else
                RodyPodstatnychJmen[slovoid] = rod;
            // The nazev attribute supplies the fallback text for cells with no explicit form;
            // without it, the lowercased id is used.
            var nazev = slovo?.Attributes().FirstOrDefault(x => x.Name == "nazev")?.Value ?? slovoid;
            var nazevUpper = nazev?.ToFirstUpper();
            // Fresh table each time, so re-registering a noun drops all of its earlier forms.
            string[,] tvarySkloneni = new string[2, 7];
            if (slovo != null)
            {
                var elementySklonovani = slovo.Elements("sklonovani");
                if (elementySklonovani != null)
                    foreach (var el in elementySklonovani)
                    {
                        var cislo = DejCislo(el);
                        var pad = DejPad(el);
                        // Each child fills one cell chosen by its cislo and pad attributes; a
                        // second child with the same pair overwrites the first, and unrecognised
                        // values land in singular case 1.
                        tvarySkloneni[(int)cislo, (int)pad - 1] = el.Value.ToFirstUpper();
                    }
            }

            // Fills every missing cell with the capitalised name. For example, a noun with only a
            // plural case-4 form gets that single cell plus 13 copies of the name.
            for (int i = 0; i < 2; i++)
                for (int j = 0; j < 7; j++)
                    if (tvarySkloneni[i, j] == null)
                        tvarySkloneni[i, j] = nazevUpper;

            // Existing entries are replaced, so the last registration of an id wins.
            if (!SklonovaniPodstatnychJmen.ContainsKey(slovoid))
                SklonovaniPodstatnychJmen.Add(slovoid, tvarySkloneni);
            else
                SklonovaniPodstatnychJmen[slovoid] = tvarySkloneni;
        }

        /// <summary>
        /// Merges declension data into the static tables in two passes. First, every persistent
        /// class of the data session is registered by its local name, unless an entry already
        /// exists. Then the XML slovo elements are applied, so XML nouns overwrite the generic
        /// entries from the first pass.
        /// </summary>
        public static void NactiSlova(XElement xml)
        {
            // The session is needed only to enumerate class metadata and is disposed at the end of
            // the method.
            using var session = SupervisorCore.GetSession();
            // Classes already present keep their forms, so repeated loads do not reset forms
            // supplied by earlier XML.
            foreach (var t in session.Dictionary.Classes)
            {
                if (t.IsPersistent)
                {
                    var nazev = t.ClassType.GetLocalName();
                    if (nazev != null && !SklonovaniPodstatnychJmen.ContainsKey(nazev.ToLower()))
                        PridejPodstatneJmeno(nazev);
                }
            }

            // With no XML, only the class-name nouns from the loop above are registered.
            if (xml == null)
                return;

            // Only direct children named "slovo" are read; the typ attribute decides noun or
            // adjective, and any other value is skipped.
            foreach (var el in xml.Elements("slovo"))
            {
                var typSlova = el.Attribute("typ")?.Value;
                if (typSlova == "podstatneJmeno")
                {
                    var id = el.Attribute("id")?.Value;
                    if (id != null)
                    {
                        // Readable names found in Slovnik are swapped for their identifier, so "dp
                        // banky" is stored under "druhpohybubanky"; ids not in the map are used as
                        // written.
                        if (Slovnik.TryGetValue(id.ToLower(), out var slovId))
                            id = slovId;

                        // Registration lowercases the id and replaces any entry made for the same
                        // class in the first pass.
                        PridejPodstatneJmeno(id, el);
                    }
                }
                if (typSlova == "pridavneJmeno")
                {
                    var id = el.Attribute("id")?.Value;
                    // For adjectives the first definition of an id wins; later duplicates, even
                    // from another load, are ignored.
                    if (id != null)
                        if (!SklonovaniPridavnychJmen.ContainsKey(id))
                        {
                            // One slot per gender; a gender without a sklonovani child stays null.
                            string[] tvarySkloneni = new string[3];
                            foreach (var el2 in el.Elements("sklonovani"))
                            {
                                var rod = DejRod(el2);
                                tvarySkloneni[(int)rod] = el2.Value;
                            }
                            SklonovaniPridavnychJmen.Add(id, tvarySkloneni);
                        }
                }
            }
        }

        /// <summary>
        /// Maps the rod attribute to a gender: exactly "zensky" or "stredni" (case-sensitive) give
        /// feminine or neuter, and anything else, including a missing attribute, gives masculine.
        /// </summary>
        private static RodEnum DejRod(XElement zPrvku)
        {
            var rodAttr = zPrvku.Attribute("rod");
            if (rodAttr != null)
                switch (rodAttr.Value)
                {
                    case "zensky":
                        {
                            return RodEnum.Zensky;
                        }
                    case "stredni":
                        {
                            return RodEnum.Stredni;
                        }
                    default:
                        {
                            return RodEnum.Muzsky;
                        }
                }
            return RodEnum.Muzsky;
        }

        /// <summary>
        /// Reads the pad attribute case-insensitively, accepting a digit 1–7 or one of several
        /// spellings of the case question. Unrecognised or missing values give case 1, so such
        /// forms go to the nominative column.
        /// </summary>
        private static PadovaOtazkaEnum DejPad(XElement zPrvku)
        {
            var padAttr = zPrvku.Attribute("pad");
            if (padAttr != null)
            {
                // XAttribute.Value is not null for an existing attribute, so in practice the
                // lowercase matching below decides the result.
                if (padAttr.Value == null)
                    return PadovaOtazkaEnum.KdoCo;
                var str = padAttr.Value.ToLower();
                if (str.IsAnyOf("kdoco", "1"))
                    return PadovaOtazkaEnum.KdoCo;
                if (str.IsAnyOf("kohoceho", "bezkohoceho", "2"))
                    return PadovaOtazkaEnum.BezKohoCeho;
                if (str.IsAnyOf("komucemu", "kekomucemu", "3"))
                    return PadovaOtazkaEnum.KomuCemu;
                if (str.IsAnyOf("kohoco", "4"))
                    return PadovaOtazkaEnum.KohoCo;
                if (str.IsAnyOf("oslovujeme", "oslovujemevolame", "5"))
                    return PadovaOtazkaEnum.OslovujemeVolame;
                if (str.IsAnyOf("okomocem", "komcem", "6"))
                    return PadovaOtazkaEnum.OKomOCem;
                // Several spellings map to case 7, e.g. "skymcim" and "kymcim" both give SKymCim.
                if (str.IsAnyOf("skymcim", "skymscim", "kymcim", "7"))
                    return PadovaOtazkaEnum.SKymCim;
            }
            return PadovaOtazkaEnum.KdoCo;
        }

        /// <summary>
        /// Only the exact value "mnozne" selects plural; any other value or a missing cislo
        /// attribute means singular.
        /// </summary>
        private static CisloEnum DejCislo(XElement zPrvku)
        {
            var cisloAttr = zPrvku.Attribute("cislo");
            if (cisloAttr != null)
            {
                switch (cisloAttr.Value)
                {
                    case "mnozne":
                        {
                            return CisloEnum.Mnozne;
                        }
                    default:
                        {
                            return CisloEnum.Jednotne;
                        }
                }
            }
            return CisloEnum.Jednotne;
        }

        /// <summary>
        /// Chooses which name to decline for a record type. The display name is used when its
        /// nominative form, after stripping diacritics, differs from the data type name's;
        /// otherwise the data type name is used.
        /// </summary>
        private static string dejzaklad(AXMetadata metadata)
        {
            // Both names go through the noun table, so a display name whose nominative equals the
            // type's form counts as the same and the type name is returned.
            if (VysklonujPodstaneJmeno(metadata?.DisplayName).RemoveDiacritics() != VysklonujPodstaneJmeno(metadata?.DataType?.Name).RemoveDiacritics())
                return metadata?.DisplayName;
            return metadata?.DataType?.Name;
        }

        public static string DejTextZalozeniDat(AXMetadata metadata)
        {
            return DejTextZalozeniDat(dejzaklad(metadata));
        }

        /// <summary>
        /// Builds the "create new" caption by pairing the adjective "nový" with the noun in
        /// singular nominative, then capitalising the whole phrase; a null name gives just "Nový".
        /// </summary>
        public static string DejTextZalozeniDat(string proNazev)
        {
            if (proNazev == null)
                return "Nový";
            // Gender agreement comes from the noun's registered gender, so an unregistered noun
            // gets the masculine form of the adjective.
            var prb = SlozPridavneAPodstatnejmeno(proNazev, "nový", 1, CisloEnum.Jednotne);
            // SlozPridavneAPodstatnejmeno returns null only for a null noun, which the check above
            // already excludes.
            if (prb == null)
                return null;
            return prb.ToFirstUpper();
        }

        public static string DejTextOpravyDat(AXMetadata metadata)
        {
            return DejTextOpravyDat(dejzaklad(metadata));
        }

        public static string DejTextKopieDat(AXMetadata metadata)
        {
            return DejTextKopieDat(dejzaklad(metadata));
        }

        /// <summary>
        /// Edit caption: the verb followed by the noun in case 4 with a lowercased first letter, or
        /// the bare verb for a null name.
        /// </summary>
        public static string DejTextOpravyDat(string proNazev)
        {
            if (proNazev == null)
                return "Opravit";
            return string.Format("Opravit {0}", VysklonujPodstaneJmeno(proNazev, PadovaOtazkaEnum.KohoCo)?.ToFirstLower());
        }

        /// <summary>
        /// Copy caption: "kopii" requires the genitive, so the noun is declined in case 2 rather
        /// than 4.
        /// </summary>
        public static string DejTextKopieDat(string proNazev)
        {
            if (proNazev == null)
                return "Vytvořit kopii";
            return string.Format("Vytvořit kopii {0}", VysklonujPodstaneJmeno(proNazev, PadovaOtazkaEnum.BezKohoCeho)?.ToFirstLower());
        }

        public static string DejTextZobrazeniDat(AXMetadata metadata)
        {
            return DejTextZobrazeniDat(dejzaklad(metadata));
        }

        public static string DejTextZobrazeniDat(string proNazev)
        {
            if (proNazev == null)
                return "Zobrazit";
            return string.Format("Zobrazit {0}", VysklonujPodstaneJmeno(proNazev, PadovaOtazkaEnum.KohoCo)?.ToFirstLower());
        }

        public static string DejTextTiskuDat(AXMetadata metadata)
        {
            return DejTextTiskuDat(dejzaklad(metadata));
        }

        public static string DejTextTiskuDat(string proNazev)
        {
            if (proNazev == null)
                return "Tisknout";
            return string.Format("Tisknout {0}", VysklonujPodstaneJmeno(proNazev, PadovaOtazkaEnum.KohoCo)?.ToFirstLower());
        }

        /// <summary>
        /// Uses the display name directly instead of dejzaklad, so the chosen base can differ from
        /// the other caption helpers.
        /// </summary>
        public static string DejTextEmailuDat(AXMetadata metadata)
        {
            return DejEmailuTiskuDat(metadata?.DisplayName);
        }

        public static string DejEmailuTiskuDat(string proNazev)
        {
            if (proNazev == null)
                return "Odeslat e-mailem";
            return string.Format("Odeslat e-mailem {0}", VysklonujPodstaneJmeno(proNazev, PadovaOtazkaEnum.KohoCo)?.ToFirstLower());
        }

        /// <summary>
        /// Takes the data type's local name rather than dejzaklad; a null metadata short-circuits
        /// the whole ?. chain to null and yields plain "Vymazat".
        /// </summary>
        public static string DejTextVymazuDat(AXMetadata metadata, CisloEnum vCisle = CisloEnum.Jednotne)
        {
            return DejTextVymazuDat(metadata?.DataType.GetLocalName(), vCisle);
        }

        /// <summary>
        /// Number is passed through, so a plural request uses row 1 of the noun table in case 4.
        /// </summary>
        public static string DejTextVymazuDat(string proNazev, CisloEnum vCisle = CisloEnum.Jednotne)
        {
            if (proNazev == null)
                return "Vymazat";
            return string.Format("Vymazat {0}", VysklonujPodstaneJmeno(proNazev, PadovaOtazkaEnum.KohoCo, vCisle)?.ToFirstLower());
        }

        /// <summary>
        /// Like the delete caption, it declines the data type's local name; null metadata gives
        /// plain "Vyhledat".
        /// </summary>
        public static string DejTextVyhledaniDat(AXMetadata metadata)
        {
            return DejTextVyhledaniDat(metadata?.DataType.GetLocalName());
        }

        /// <summary>
        /// Search caption: the noun in case 4 after "Vyhledat", or the bare verb when no name is
        /// given.
        /// </summary>
        public static string DejTextVyhledaniDat(string proNazev)
        {
            if (proNazev == null)
                return "Vyhledat";
            return string.Format("Vyhledat {0}", VysklonujPodstaneJmeno(proNazev, PadovaOtazkaEnum.KohoCo)?.ToFirstLower());
        }
    }
}
