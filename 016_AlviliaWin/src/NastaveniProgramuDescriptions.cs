/*
 * Builds a short Czech explanation for one application setting, given its reflected property plus
 * the display name and category shown to the user. GetDescription first looks for hand-written
 * text keyed by the exact property name in SpecificDescriptions. If there is none, it tests an
 * ordered chain of name-prefix, substring and type rules, where the first matching rule decides
 * the sentence. It ends with a generic sentence, so some text is always returned. The category
 * only picks the context phrase and the night-job wording, and the display name is inserted
 * verbatim between Czech quotation marks.
 */
using System.Reflection;

namespace Alvilia.Win;

/// <summary>
/// Poskytuje stručné vysvětlivky k nastavením programu.
/// </summary>
internal static class NastaveniProgramuDescriptions
{
    /// <summary>
    /// Returns exactly one sentence for the given property and never returns null on its own.
    /// property is dereferenced right away, so it must not be null. category may be null or blank,
    /// because both the context phrase and the equality tests accept it. A null displayName
    /// produces empty quotes. The order of the checks below is the contract: moving a rule changes
    /// the text for every name that matches more than one rule.
    /// </summary>
    public static string GetDescription(PropertyInfo property, string displayName, string category)
    {
        // The lookup is ordinal and case-sensitive, and an exact key beats every generic rule
        // below. For example, "PocetSekundNaDotaz" would otherwise fall into the Pocet prefix rule
        // and get a vague numeric sentence. "IntervalOdesilaniEmailu", if it is a string, would
        // get the e-mail address wording. A name that differs only in letter case from a key does
        // not match and goes through the generic rules.
        if (SpecificDescriptions.TryGetValue(property.Name, out string? specificDescription))
        {
            // Hand-written text is returned as stored; displayName and category are ignored for
            // these entries.
            return specificDescription;
        }

        // A null, empty or whitespace category, or exactly "Obecné" (ordinal ==), gives
        // "programu". Any other category gives "oblasti „Sklad“" for category "Sklad". The phrase
        // is built to follow the preposition "v" in the templates, so "v oblasti „Sklad“" reads
        // correctly.
        string contextName = string.IsNullOrWhiteSpace(category) || category == "Obecné"
            ? "programu"
            : $"oblasti „{category}“";
        // Unwraps Nullable<T> so that bool?, int? or an enum? are classified like their underlying
        // types further down. For a non-nullable type GetUnderlyingType returns null and the
        // declared type is kept.
        Type propertyType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;

        // Checked before the category test, so an Akce_ property in the night-job category still
        // gets the action wording. The prefix test is ordinal, so "akce_" in lower case does not
        // match.
        if (property.Name.StartsWith("Akce_", StringComparison.Ordinal))
        {
            // The sentence ignores the context phrase, because every Akce_ setting is described as
            // an action on a received order.
            return $"Určuje, zda je uživateli dostupná akce „{displayName}“ nad objednávkou došlou.";
        }

        // Exact, case-sensitive match on the category. It runs before all name rules, so any
        // property in this category (other than an Akce_ one or a dictionary key) gets the
        // schedule wording whatever its name or type.
        if (category == "Noční úlohy")
        {
            // Neither the property type nor its name affects this text; only displayName varies.
            return $"Určuje plán automatického spouštění noční úlohy „{displayName}“.";
        }

        // Two ordinal prefixes select the account wording. It runs before the type checks, so a
        // string or numeric "UcetX" still reads as an account code.
        if (property.Name.StartsWith("KodUctu", StringComparison.Ordinal) ||
            property.Name.StartsWith("Ucet", StringComparison.Ordinal))
        {
            // Example: property "KodUctuTrzby" with display name "Tržby" in category "Obecné"
            // yields "… účtu „Tržby“ používaný při účtování v programu."
            return $"Určuje kód účtu „{displayName}“ používaný při účtování v {contextName}.";
        }

        // Movement-type codes are tested after account codes, so a name matching both families is
        // described by the account rule above.
        if (property.Name.StartsWith("KodDP", StringComparison.Ordinal) ||
            property.Name.StartsWith("KodDPrijem", StringComparison.Ordinal))
        {
            // Uses the same context phrase as the account rule, which is derived from the
            // category.
            return $"Určuje kód druhu pohybu „{displayName}“ používaný v {contextName}.";
        }

        // A name starting with "Rada" anywhere in the settings, not only in document series, is
        // described as a series code. Dictionary keys are exempt because they were resolved
        // earlier.
        if (property.Name.StartsWith("KodRady", StringComparison.Ordinal) ||
            property.Name.StartsWith("Rada", StringComparison.Ordinal))
        {
            // The verb form "používané" agrees with the feminine noun "řady", whereas the
            // neighbouring templates use masculine forms.
            return $"Určuje kód dokladové řady „{displayName}“ používané v {contextName}.";
        }

        // Price-list prefix rule. A name like "KodCenikProdej" lands here, because no earlier
        // prefix matches it.
        if (property.Name.StartsWith("KodCenik", StringComparison.Ordinal))
        {
            // Context again comes from the category phrase.
            return $"Určuje kód ceníku „{displayName}“ používaného v {contextName}.";
        }

        // Product-code prefix rule. Its sentence is fixed to automatic document creation and does
        // not use the category.
        if (property.Name.StartsWith("KodProduktu", StringComparison.Ordinal))
        {
            // Example: "KodProduktuDopravy" with display name "Doprava" gives "Určuje kód produktu
            // „Doprava“ používaného při automatickém vytváření dokladů."
            return $"Určuje kód produktu „{displayName}“ používaného při automatickém vytváření dokladů.";
        }

        // Central-warehouse prefix rule, tested only after the generic code rules above have
        // failed.
        if (property.Name.StartsWith("KodCentralniSklad", StringComparison.Ordinal))
        {
            // The sentence always names the rental module, regardless of category.
            return $"Určuje kód centrálního skladu „{displayName}“ používaného v půjčovně.";
        }

        // Processing-purpose prefix rule. It needs no type check, because the wording only names
        // the purpose.
        if (property.Name.StartsWith("UcelZpracovani", StringComparison.Ordinal))
        {
            // The category is ignored here as well.
            return $"Určuje výchozí účel zpracování osobních údajů pro volbu „{displayName}“.";
        }

        // Substring test that ignores letter case, so "ApiKey", "APIKEY" or "SmsApiKeyTest" all
        // match. It comes before the e-mail rule, so a name containing both words gets the API-key
        // sentence.
        if (property.Name.Contains("APIKey", StringComparison.OrdinalIgnoreCase))
        {
            // The display name is used as the integration name in this sentence.
            return $"Přístupový API klíč používaný integrací „{displayName}“.";
        }

        // Both conditions must hold. A bool or numeric setting whose name contains "Email" skips
        // this rule and is later described by its type, e.g. a bool gets the on/off sentence.
        if (property.Name.Contains("Email", StringComparison.OrdinalIgnoreCase) &&
            propertyType == typeof(string))
        {
            // The category is not used, because only the address purpose is described.
            return $"E-mailová adresa používaná pro volbu „{displayName}“.";
        }

        // Rate rule by substring, case-insensitive and independent of type. A string property
        // named "SazbaText" would still be described as a rate.
        if (property.Name.Contains("Sazba", StringComparison.OrdinalIgnoreCase) ||
            property.Name.Contains("Promile", StringComparison.OrdinalIgnoreCase))
        {
            // Example: "PromileZtrat" with category "Sklad" gives "… sazbu „…“ používanou při
            // výpočtech v oblasti „Sklad“."
            return $"Určuje sazbu „{displayName}“ používanou při výpočtech v {contextName}.";
        }

        // Any name containing "Delka" in any case and position, e.g. "MaxDelkaKodu", is treated as
        // a length setting.
        if (property.Name.Contains("Delka", StringComparison.OrdinalIgnoreCase))
        {
            // This is the only generic rule that names neither the category nor a module.
            return $"Určuje požadovanou délku hodnoty „{displayName}“.";
        }

        // Ordinal prefixes for durations, periods and counts. Because this runs before the type
        // checks, a string property named "PocetX" also gets the numeric sentence. Names like
        // "PocetSekundNaDotaz" avoid it only through the dictionary.
        if (property.Name.StartsWith("Doba", StringComparison.Ordinal) ||
            property.Name.StartsWith("Perioda", StringComparison.Ordinal) ||
            property.Name.StartsWith("Pocet", StringComparison.Ordinal))
        {
            // The text is identical to the primitive fallback below, so these names read as
            // numbers regardless of their type.
            return $"Určuje číselnou hodnotu „{displayName}“ používanou v {contextName}.";
        }

        // Type rules start here and apply only when no name rule matched. Thanks to the unwrapping
        // above, a bool? reaches this branch too.
        if (propertyType == typeof(bool))
        {
            // Example: bool "Zobrazovat" with display name "Náhled" and a blank category gives
            // "Zapíná nebo vypíná volbu „Náhled“ v programu."
            return $"Zapíná nebo vypíná volbu „{displayName}“ v {contextName}.";
        }

        // Enum settings, including nullable enums, are described as choosing a procedure variant.
        // The specific enum values are not listed.
        if (propertyType.IsEnum)
        {
            // The display name is used as the name of the variant.
            return $"Určuje variantu postupu „{displayName}“ v {contextName}.";
        }

        // Strings that matched none of the name rules receive a neutral value sentence.
        if (propertyType == typeof(string))
        {
            // This has the same shape as the final fallback but omits the word "nastavení".
            return $"Určuje hodnotu „{displayName}“ používanou v {contextName}.";
        }

        // decimal is not a .NET primitive type, so it is added explicitly. int, long, double and
        // other primitives pass IsPrimitive, and bool never reaches this line because it was
        // handled above.
        if (propertyType.IsPrimitive || propertyType == typeof(decimal))
        {
            // Same wording as the Doba/Perioda/Pocet rule.
            return $"Určuje číselnou hodnotu „{displayName}“ používanou v {contextName}.";
        }

        // Reached by every other type, such as DateTime, TimeSpan, classes or arrays. Because this
        // final return needs no condition, the method always yields text.
        return $"Určuje hodnotu nastavení „{displayName}“ v {contextName}.";
    }

    /// <summary>
    /// Keys are the property names of the settings; they were nameof of a NastaveniProgramu that had them all,
    /// and now stand in its settings sections, so they are written out. Entries use indexer assignment, so a repeated key
    /// does not throw; the later text overwrites the earlier one.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, string> SpecificDescriptions =
        new Dictionary<string, string>(StringComparer.Ordinal)
        {
            ["OteviratPouzeJednuInstanciDat"] =
                "Zabrání otevření stejného datového záznamu ve více editačních oknech současně.",
            ["PocetVyhledanychVetHledacku"] =
                "Určuje maximální počet záznamů načtených jedním vyhledáním v hledáčku.",
            ["StartovaciUloha"] =
                "Určuje identifikátor úlohy, která se má otevřít po přihlášení do programu.",
            ["UkazovatSklademACenu"] =
                "Určuje, zda se mají v rychlých přehledech produktů zobrazovat skladová dostupnost a cena.",
            ["VychoziPravoKRadam"] =
                "Nastavuje výchozí přístupové právo nově vytvořených dokladových řad.",
            ["NovaProdejkaPouzePresZaplatit"] =
                "Povolí založení nové prodejky pouze prostřednictvím akce Zaplatit, aby se neobcházelo dokončení platby.",
            ["TypVychoziAkce"] =
                "Určuje, zda výchozí rychlá akce nad záznamem provede otevření, opravu nebo použije standardní chování formuláře.",
            ["TemaVzhledu"] =
                "Název DevExpress skinu použitého pro vzhled celé aplikace.",
            ["BarevneSchema"] =
                "Barevná paleta použitá uvnitř zvoleného vektorového tématu.",
            ["PocetSekundNaDotaz"] =
                "Časový limit databázového dotazu v sekundách; po jeho překročení může být dotaz ukončen chybou timeoutu.",
            ["RezimTabletu"] =
                "Zapne dotykové ovládání, větší ovládací prvky a posouvání vhodné pro tablet.",
            ["MaleRozliseni"] =
                "Přizpůsobí rozložení programu obrazovkám s malým rozlišením.",
            ["ViceZalozekStejneUlohy"] =
                "Povolí otevřít stejnou úlohu ve více záložkách současně.",
            ["FullTextBezCTRL"] =
                "Spustí fulltextové hledání psaním bez nutnosti držet klávesu Ctrl.",
            ["AutomatickaSirkaSloupcu"] =
                "Automaticky přizpůsobuje šířku sloupců tabulek dostupnému prostoru.",
            ["PouzivatAnimace"] =
                "Zapíná animace DevExpress a hardwarově akcelerované vykreslování uživatelského rozhraní.",
            ["TypIkon"] =
                "Určuje sadu a styl ikon používaných v programu.",
            ["VetsiOdsazeniURadkuTabulek"] =
                "Zvětší svislé odsazení řádků tabulek pro lepší čitelnost nebo dotykové ovládání.",
            ["BarevneRozliseniRadkuTabulek"] =
                "Zapne barevné odlišení řádků tabulek podle jejich stavu a pravidel vzhledu.",
            ["ObarvovatFormularePodleBarvyTypu"] =
                "Obarví formuláře podle barvy typu datového objektu; funguje pouze u podporovaných témat.",
            ["VelikostPisma"] =
                "Velikost výchozího písma aplikace v bodech; program ji omezuje na rozsah 8 až 12 bodů.",
            ["DotazNaUzavreniProgramu"] =
                "Před ukončením aplikace zobrazí potvrzovací dotaz.",
            ["DruhPisma"] =
                "Název výchozího fontu používaného v uživatelském rozhraní.",
            ["StylProgramu"] =
                "Určuje styl hlavního ribbonu a celkové navigace programu.",
            ["HamburgerMenu"] =
                "Použije pro hlavní navigaci kompaktní hamburger menu.",
            ["EmailovyKlient"] =
                "Určuje klienta nebo způsob, kterým aplikace otevírá a odesílá e-maily.",
            ["OdesilatEmailyNaPozadi"] =
                "Odesílá e-maily na pozadí, aby jejich zpracování neblokovalo uživatelské rozhraní.",
            ["DocumentsPath"] =
                "Kořenová cesta k podnikovému úložišti dokumentů.",
            ["Exporty"] =
                "Výchozí adresář pro soubory vytvářené exportními funkcemi.",
            ["Importy"] =
                "Výchozí adresář, ze kterého se vybírají soubory pro import.",
            ["WinklasikDataPath"] =
                "Cesta k datům původního systému WinKlasik používaná při migraci nebo integraci.",
            ["WinklasikDataSkladPath"] =
                "Cesta ke skladovým datům původního systému WinKlasik.",
            ["WinklasikSQLAnalysisServicesDatabase"] =
                "Název databáze SQL Analysis Services používané pro analytická data WinKlasik.",
            ["DruhEET"] =
                "Určuje režim evidence tržeb EET: bez evidence, zkušební nebo ostrý provoz.",
            ["CisloCerifikatuEET"] =
                "Sériové číslo certifikátu použitého pro elektronickou evidenci tržeb.",
            ["REGTrzebSK"] =
                "Zapíná podporu slovenské registrace tržeb.",
            ["UzivatelskaKnihovna"] =
                "Cesta nebo identifikátor podnikové uživatelské knihovny rozšiřující funkce aplikace.",
            ["CisloCerifikatuPodpisu"] =
                "Sériové číslo certifikátu používaného pro elektronický podpis dokumentů.",
            ["IcoMajiteleLicence"] =
                "IČO subjektu, pro který je licence aplikace vystavena.",
            ["ObchodniRejstrik"] =
                "Text zápisu společnosti v obchodním rejstříku používaný na výstupech.",
            ["LicenceJmeno"] =
                "Přihlašovací jméno k Torravio účtu používanému pro ověření licence.",
            ["LicenceHeslo"] =
                "Heslo k Torravio účtu používanému pro ověření licence.",
            ["TypPristupuKDokumentum"] =
                "Určuje typ úložiště a způsob přístupu k podnikovým dokumentům.",
            ["StorageKey"] =
                "Přístupový klíč k Azure Storage účtu s podnikovými dokumenty.",
            ["StorageName"] =
                "Název Azure Storage účtu s podnikovými dokumenty.",
            ["Container"] =
                "Název Azure Blob kontejneru, do kterého se ukládají dokumenty.",
            ["APIUrl"] =
                "Základní URL adresa podnikového Torravio API; prázdná hodnota použije standardní konfiguraci.",
            ["SignalR"] =
                "Zapíná komunikaci v reálném čase přes SignalR pro události poskytované podnikovým API.",
            ["KontrolovatPripominky"] =
                "Při práci v programu kontroluje a zobrazuje splatné uživatelské připomínky.",
            ["OdesilatEmailyPresSMTP"] =
                "Použije pro odesílání e-mailů přímo nakonfigurovaný SMTP server.",
            ["SMTPServer"] =
                "Název nebo IP adresa SMTP serveru pro odchozí poštu.",
            ["SMTPServerPort"] =
                "Síťový port SMTP serveru pro odchozí poštu.",
            ["EmailOdesilateleSMTP"] =
                "Uživatelské jméno a současně výchozí adresa odesílatele pro SMTP.",
            ["HesloOdesilateleSMTP"] =
                "Heslo účtu použitého pro přihlášení k SMTP serveru.",
            ["IntervalOdesilaniEmailu"] =
                "Interval v milisekundách mezi zpracováním položek fronty odchozích e-mailů.",
            ["CreditCheckLogin"] =
                "Přihlašovací jméno ke službě CreditCheck.",
            ["CreditCheckHeslo"] =
                "Heslo ke službě CreditCheck.",
            ["AdresaProRegistraci"] =
                "URL registrační stránky služby CreditCheck.",
            ["DaktelaLogin"] =
                "Přihlašovací jméno k integraci kontaktního centra Daktela.",
            ["DaktelaHeslo"] =
                "Heslo k integraci kontaktního centra Daktela.",
            ["DaktelaApi"] =
                "Základní URL adresa API kontaktního centra Daktela.",
            ["OdesilatSmsPresBranu"] =
                "Zapíná odesílání SMS prostřednictvím nakonfigurované SMS brány.",
            ["OpenVOXUrl"] =
                "URL adresa SMS brány OpenVOX.",
            ["OpenVOXLogin"] =
                "Přihlašovací jméno k SMS bráně OpenVOX.",
            ["OpenVOXHeslo"] =
                "Heslo k SMS bráně OpenVOX.",
            ["LoginSMSConnect"] =
                "Přihlašovací jméno ke službě SMS Connect.",
            ["HesloSMSConnect"] =
                "Heslo ke službě SMS Connect.",
            ["MaximalniPocetZnakuSMS"] =
                "Maximální počet znaků jedné odesílané SMS zprávy.",
            ["DatovaSchrankaMaterskeFirmy"] =
                "Identifikátor datové schránky mateřské společnosti.",
            ["GenerovatVychoziBaliky"] =
                "Při validaci dodacího listu automaticky vytvoří výchozí balíky pro expedované položky.",
            ["OdesilatMetriky"] =
                "Povolí odesílání provozních a diagnostických metrik aplikace.",
            ["KontrolovatFulltext"] =
                "Při fulltextovém hledání ověřuje dostupnost a správnou konfiguraci fulltextových indexů.",
            ["VkladatPopisDoKlicovychSlov"] =
                "Při změně popisu produktu vloží jeho obsah také do klíčových slov produktu.",
            ["TypSeskupeni"] =
                "Určuje způsob seskupování produktů při plnění datového skladu.",
            ["Synchronizovat"] =
                "Zapíná synchronizaci aktivit s navazujícími službami programu.",
            ["UpozornovatNaNevyplnenouVazbuAktivit"] =
                "Upozorní uživatele, pokud aktivita nemá vyplněnou požadovanou vazbu na datový objekt.",
            ["VychoziBezpecnostAktivit"] =
                "Nastavuje výchozí úroveň přístupových práv nově vytvářených aktivit.",
            ["TypRizenehoSkladu"] =
                "Určuje způsob práce řízeného skladu, například evidenci po paletách nebo jako společnou hromadu.",
            ["NekopirovatKN"] =
                "Při kopírování produktu nepřenese jeho klíčová slova.",
            ["NacitatStavyRadkuOD"] =
                "U objednávek došlých průběžně načítá dostupnost a stav jejich řádků.",
            ["NacitatCenyKPorovnaniNaPrijemce"] =
                "Na příjemce načte dodavatelské ceny z ceníku subjektu pro porovnání s pořizovací cenou.",
            ["NacitatProdejniCenyNaPrijemce"] =
                "Na příjemce doplní prodejní ceny podle nastaveného prodejního ceníku.",
            ["BankaDoplnitCastkuCiziMeny"] =
                "Při párování banky dopočítá částku v měně položky salda, pokud doklad používá národní měnu.",
            ["BankaPrepocistCastkuPodleCastkyMenySalda"] =
                "Při párování banky dovolí přepočítat částku dokladu z částky v měně párovaného salda.",
            ["BankaDeleteFirstZeroFromVS"] =
                "Před párováním bankovního dokladu odstraní z variabilního symbolu vedoucí nuly.",
            ["BankaZamenaStranyDobropisu"] =
                "Při párování dobropisu zamění stranu příjmu a výdeje bankovního dokladu.",
            ["AktualizovatStavyObjednavekPoZmenachVDokladech"] =
                "Po změně skladových dokladů přepočítá navazující stavy objednávek.",
            ["DetailniParovani"] =
                "Zapíná řádkové párování faktur došlých s příjemkami a produkty namísto pouze souhrnného párování.",
            ["ZObjednavkyVyrobniPrevodka"] =
                "Při vytvoření skladového dokladu z objednávky použije výrobní převodku.",
            ["AktualniDatumPokladnihoDokladuzDLFV"] =
                "Pokladnímu dokladu vytvořenému z dodacího listu nebo faktury nastaví aktuální datum.",
            ["PosilatFakturyNaFirmu"] =
                "Při odesílání faktury použije e-mailovou adresu firmy.",
            ["PosilatFakturyNaFirmuaPobocku"] =
                "Při odesílání faktury zahrne e-mail firmy i příslušné pobočky.",
            ["F12UloziAPoridiNovyDoklad"] =
                "Klávesa F12 uloží aktuální doklad a ihned založí nový doklad stejného typu.",
            ["PotvrditPlatceDPH"] =
                "Při práci s dokladem vyžádá potvrzení nebo kontrolu stavu plátce DPH.",
            ["NeprimaKotace"] =
                "Používá kurzy měn v nepřímé kotaci, tedy jako množství cizí měny za jednotku národní měny.",
            ["PovolitDuplicitniSerioveCislo"] =
                "Povolí evidovat stejné sériové číslo u více skladových položek.",
            ["SkladoveCenyZaSerie"] =
                "Počítá skladovou cenu samostatně pro jednotlivé série produktu.",
            ["ZuctovatVydejSNulovouCenou"] =
                "Povolí účetní zpracování výdeje, jehož skladová cena je nulová.",
            ["ZuctovatRadkySamostatne"] =
                "Vytváří účetní zápisy samostatně za jednotlivé řádky skladového dokladu.",
            ["InventurniPrebytkyPrijemkou"] =
                "Pro inventurní přebytky vytváří samostatnou příjemku.",
            ["KumulovatRadkyFV"] =
                "Při vytváření faktury vydané slučuje shodné řádky do jedné položky.",
            ["SumarDPHnaTiskuDL"] =
                "Na tisku dodacího listu zobrazí souhrn DPH.",
            ["DoplnitAnalytikuKUctuPorizeni"] =
                "Při účtování majetku doplní analytickou část účtu pořízení.",
            ["UzavritDrobnySDlouhodobym"] =
                "Při uzávěrce dlouhodobého majetku současně uzavře také drobný majetek.",
            ["StrojDefaultVlastni"] =
                "Nově založený stroj označí ve výchozím stavu jako vlastní.",
            ["PujcovneBezJistiny"] =
                "Povolí vytvořit zápůjčku bez převzetí peněžní jistiny.",
            ["PujcovneNaDny"] =
                "Omezuje účtování půjčovného na celé dny.",
            ["PujcovneFakturovatTydny"] =
                "Při výpočtu půjčovného používá také týdenní sazby.",
            ["PujcovnaProtokoly"] =
                "Při výdeji a vrácení zápůjčky vytváří předávací a vratné protokoly.",
            ["ZastupceOdberatejeKontaktniOsoba"] =
                "Použije zástupce odběratele na zápůjčce jako kontaktní osobu.",
            ["JmenoZamestanceNaZavazku"] =
                "Do závazku vytvořeného ze mzdy doplní jméno zaměstnance.",
            ["ZakladniDokladPoDnech"] =
                "Vytváří základní mzdový doklad rozepsaný po jednotlivých dnech.",
            ["AktualizovatNarokDovolene"] =
                "Při zpracování mezd aktualizuje vypočtený nárok zaměstnance na dovolenou.",
            ["VytvaretDokladZakonnePojisteni"] =
                "Při zpracování mezd vytváří účetní doklad zákonného pojištění.",
            ["PouzivatNoveZadavaniMzdovychDokladu"] =
                "Zapíná novou variantu pořizování mzdových dokladů."
        };
}
