/*
 * Replaces the DevExpress component localizers with Czech versions, which Install assigns once to
 * each component's static Active property. Each Czech localizer returns the library's base string
 * unless the current UI culture's language is Czech. Under Czech it returns a fixed string for
 * selected ids and sends every other id to TranslateFromResources. That method reads the Czech
 * satellite resource assembly beside the assembly that defines the id's enum, caching dictionaries
 * it loads and remembering keys that loaded nothing. When no satellite value exists, the base
 * string goes through Translate: whole-text lookup first, then prefix, suffix and word-by-word
 * rules, and otherwise the string is returned unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using DevExpress.XtraBars.Localization;
using DevExpress.XtraCharts.Designer.Localization;
using DevExpress.XtraCharts.Localization;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraLayout.Localization;
using DevExpress.XtraNavBar;
using DevExpress.XtraPivotGrid.Localization;
using DevExpress.XtraPrinting.Localization;
using DevExpress.XtraReports.Localization;
using DevExpress.XtraRichEdit.Localization;
using DevExpress.XtraScheduler.Localization;
using DevExpress.XtraSpellChecker.Localization;
using DevExpress.XtraSpreadsheet.Localization;
using DevExpress.XtraSpreadsheet;
using DevExpress.XtraTreeList.Localization;
using DevExpress.XtraVerticalGrid.Localization;
using DevExpress.XtraWizard.Localization;

namespace Torravio.Win.Localization;

/// <summary>
/// Holds the lookup state shared by every nested localizer and the translation helpers they call;
/// the localizer classes are private, so Install is the only way in.
/// </summary>
public static class DevExpressCzechLocalizer
{
    /// <summary>
    /// English UI text mapped to Czech. The ordinal comparer makes lookups case-sensitive, so both
    /// "OK" and "Ok" need their own keys. Only text that reaches Translate uses this table: ids
    /// with no explicit switch arm and no usable satellite value. Because it uses indexer
    /// initializers, a repeated key keeps its last value without throwing. Single words here also
    /// feed the prefix, suffix and word-by-word rules in TranslateByPattern, so adding a word
    /// widens what those rules can build.
    /// </summary>
    private static readonly Dictionary<string, string> CommonTranslations = new(StringComparer.Ordinal)
    {
        ["OK"] = "OK",
        ["Ok"] = "OK",
        ["Cancel"] = "Storno",
        ["&Cancel"] = "Storno",
        ["Apply"] = "Použít",
        ["&Apply"] = "Použít",
        ["Close"] = "Zavřít",
        ["Open"] = "Otevřít",
        ["Save"] = "Uložit",
        ["Save As"] = "Uložit jako",
        ["Save As..."] = "Uložit jako...",
        ["Delete"] = "Odstranit",
        ["&Delete"] = "Odstranit",
        ["Remove"] = "Odebrat",
        ["Clear"] = "Vymazat",
        ["Reset"] = "Obnovit",
        ["Rename"] = "Přejmenovat",
        ["Add"] = "Přidat",
        ["Edit"] = "Upravit",
        ["New"] = "Nový",
        ["Copy"] = "Kopírovat",
        ["&Copy"] = "Kopírovat",
        ["Cut"] = "Vyjmout",
        ["Cu&t"] = "Vyjmout",
        ["Paste"] = "Vložit",
        ["&Paste"] = "Vložit",
        ["Undo"] = "Zpět",
        ["Redo"] = "Znovu",
        ["Search"] = "Hledat",
        ["Find"] = "Najít",
        ["Replace"] = "Nahradit",
        ["Print"] = "Tisk",
        ["Quick Print"] = "Rychlý tisk",
        ["Preview"] = "Náhled",
        ["Export"] = "Exportovat",
        ["Import"] = "Importovat",
        ["Options"] = "Možnosti",
        ["Properties"] = "Vlastnosti",
        ["Settings"] = "Nastavení",
        ["Help"] = "Nápověda",
        ["Error"] = "Chyba",
        ["Warning"] = "Upozornění",
        ["Information"] = "Informace",
        ["Yes"] = "Ano",
        ["No"] = "Ne",
        ["None"] = "Žádné",
        ["All"] = "Vše",
        ["Default"] = "Výchozí",
        ["Auto"] = "Automaticky",
        ["Automatic"] = "Automaticky",
        ["Normal"] = "Normální",
        ["(All)"] = "(Vše)",
        ["(Select All)"] = "(Vybrat vše)",
        ["(Blanks)"] = "(Prázdné)",
        ["(Non blanks)"] = "(Neprázdné)",
        ["(Custom)"] = "(Vlastní)",
        ["Custom"] = "Vlastní",
        ["Customization"] = "Přizpůsobení",
        ["Appearance"] = "Vzhled",
        ["Behavior"] = "Chování",
        ["Filter"] = "Filtr",
        ["Clear Filter"] = "Vymazat filtr",
        ["Edit Filter"] = "Upravit filtr",
        ["Filter Editor"] = "Editor filtru",
        ["Filter Editor..."] = "Editor filtru...",
        ["Conditional Formatting"] = "Podmíněné formátování",
        ["Conditional Format Filters"] = "Filtry podmíněného formátování",
        ["Show Filter Editor"] = "Zobrazit editor filtru",
        ["Hide Filter Editor"] = "Skrýt editor filtru",
        ["Show Prefilter"] = "Zobrazit předfiltr",
        ["Hide Prefilter"] = "Skrýt předfiltr",
        ["Edit Prefilter"] = "Upravit předfiltr",
        ["Sort Ascending"] = "Seřadit vzestupně",
        ["Sort Descending"] = "Seřadit sestupně",
        ["Clear Sorting"] = "Zrušit řazení",
        ["Group By This Column"] = "Seskupit podle tohoto sloupce",
        ["Clear Grouping"] = "Zrušit seskupení",
        ["Column Chooser"] = "Výběr sloupců",
        ["Column"] = "Sloupec",
        ["Columns"] = "Sloupce",
        ["Row"] = "Řádek",
        ["Rows"] = "Řádky",
        ["Fields"] = "Pole",
        ["Bands"] = "Pásma",
        ["Best Fit"] = "Optimální šířka",
        ["Best Fit (all columns)"] = "Optimální šířka všech sloupců",
        ["Show"] = "Zobrazit",
        ["Hide"] = "Skrýt",
        ["Refresh"] = "Obnovit",
        ["Refresh Data"] = "Obnovit data",
        ["Reload Data"] = "Načíst data znovu",
        ["Show Field List"] = "Zobrazit seznam polí",
        ["Hide Field List"] = "Skrýt seznam polí",
        ["Next"] = "Další",
        ["Back"] = "Zpět",
        ["Previous"] = "Předchozí",
        ["Finish"] = "Dokončit",
        ["Page"] = "Stránka",
        ["Page Setup"] = "Nastavení stránky",
        ["Page range:"] = "Rozsah stránek:",
        ["Zoom"] = "Lupa",
        ["Zoom In"] = "Přiblížit",
        ["Zoom Out"] = "Oddálit",
        ["Font..."] = "Písmo...",
        ["Font"] = "Písmo",
        ["Paragraph..."] = "Odstavec...",
        ["Bookmark..."] = "Záložka...",
        ["Hyperlink..."] = "Hypertextový odkaz...",
        ["New Comment"] = "Nový komentář",
        ["Increase Indent"] = "Zvětšit odsazení",
        ["Decrease Indent"] = "Zmenšit odsazení",
        ["Bullets and Numbering..."] = "Odrážky a číslování...",
        ["Bold"] = "Tučné",
        ["Italic"] = "Kurzíva",
        ["Underline"] = "Podtržení",
        ["Strikethrough"] = "Přeškrtnutí",
        ["Justify"] = "Do bloku",
        ["Left"] = "Vlevo",
        ["Right"] = "Vpravo",
        ["Center"] = "Na střed",
        ["Top"] = "Nahoře",
        ["Bottom"] = "Dole",
        ["Near"] = "Blízko",
        ["Far"] = "Daleko",
        ["Header"] = "Záhlaví",
        ["Footer"] = "Zápatí",
        ["Today"] = "Dnes",
        ["Tomorrow"] = "Zítra",
        ["Yesterday"] = "Včera",
        ["File"] = "Soubor",
        ["Home"] = "Domů",
        ["Insert"] = "Vložit",
        ["View"] = "Zobrazení",
        ["Data"] = "Data",
        ["Format"] = "Formát",
        ["Design"] = "Návrh",
        ["Layout"] = "Rozložení",
        ["Data Source"] = "Zdroj dat",
        ["Add Data Source"] = "Přidat zdroj dat",
        ["Parameters"] = "Parametry",
        ["Parameter"] = "Parametr",
        ["Scripts"] = "Skripty",
        ["Printing"] = "Tisk",
        ["Export mode:"] = "Režim exportu:",
        ["Single file"] = "Jeden soubor",
        ["Single file page-by-page"] = "Jeden soubor po stránkách",
        ["Different files"] = "Samostatné soubory",
        ["Move Up"] = "Posunout nahoru",
        ["Move Down"] = "Posunout dolů",
        ["Run Designer"] = "Spustit návrhář",
        ["Report Designer"] = "Návrhář sestav",
        ["Enter text to search..."] = "Zadejte text k vyhledání...",
        ["Value"] = "Hodnota",
        ["Text"] = "Text",
        ["Size"] = "Velikost",
        ["Width"] = "Šířka",
        ["Height"] = "Výška",
        ["Weight"] = "Tloušťka",
        ["Line"] = "Čára",
        ["Area"] = "Plocha",
        ["Bar"] = "Pruh",
        ["Chart"] = "Graf",
        ["Series"] = "Řady",
        ["Argument"] = "Argument",
        ["Description"] = "Popis",
        ["Image"] = "Obrázek",
        ["Location"] = "Umístění",
        ["Styles"] = "Styly",
        ["Palette"] = "Paleta",
        ["Watermark"] = "Vodoznak",
        ["Background Color"] = "Barva pozadí",
        ["Hand Tool"] = "Nástroj ruka",
        ["Magnifier"] = "Lupa",
        ["Stretch"] = "Roztáhnout",
        ["Gantt"] = "Ganttův diagram",
        ["Annotations"] = "Anotace",
        ["Symbology"] = "Symbolika",
        ["Funnel"] = "Trychtýř",
        ["New Category"] = "Nová kategorie",
        ["Min"] = "Minimum",
        ["Max"] = "Maximum",
        ["Count"] = "Počet",
        ["Sum"] = "Součet",
        ["Average"] = "Průměr",
        ["And"] = "A zároveň",
        ["Or"] = "Nebo",
        ["Increase Vertical Spacing"] = "Zvětšit svislé rozestupy",
        ["Decrease Vertical Spacing"] = "Zmenšit svislé rozestupy",
        ["Remove Vertical Spacing"] = "Odebrat svislé rozestupy",
        ["Apply Equal Vertical Spacing"] = "Použít stejné svislé rozestupy",
        ["The specified expression contains invalid symbols (line {0}, character {1})."] = "Zadaný výraz obsahuje neplatné znaky (řádek {0}, znak {1}).",
        ["Compare the contribution of each value to a total across categories."] = "Porovnat podíl jednotlivých hodnot na celku napříč kategoriemi.",
    };

    /// <summary>
    /// Loaded satellite dictionaries, keyed by "&lt;enum assembly full name&gt;|&lt;resource base
    /// name&gt;". Localizers that name the same resource base but whose enums live in different
    /// assemblies therefore get separate entries. Only non-empty dictionaries are stored, and a
    /// stored one is not reloaded for the rest of the process.
    /// </summary>
    private static readonly Dictionary<string, Dictionary<string, string>> ResourceCache =
        new(StringComparer.Ordinal);

    /// <summary>
    /// Negative cache of cache keys whose load produced no string entries, so later lookups skip
    /// the file probe and go straight to Translate. Only key presence is tested; the stored value
    /// is always true. Nothing is ever removed, so a satellite file that appears later in the same
    /// run is not read for a key already marked.
    /// </summary>
    private static readonly Dictionary<string, bool> MissingResources = new(StringComparer.Ordinal);

    /// <summary>
    /// Becomes true only after every Active assignment in Install has succeeded.
    /// </summary>
    private static bool installed;

    /// <summary>
    /// Assigns a new Czech localizer to each of the 26 Active properties below, then sets installed
    /// so later calls return at once. The assignments do not depend on the current culture. Each
    /// localizer checks the UI culture on every lookup, so a thread whose UI culture is not Czech
    /// still gets the base strings after installation.
    /// </summary>
    public static void Install()
    {
        // A repeated call keeps the localizer instances from the first successful call.
        if (installed)
        {
            return;
        }

        GridLocalizer.Active = new CzechGridLocalizer();
        Localizer.Active = new CzechEditorLocalizer();
        BarLocalizer.Active = new CzechBarLocalizer();
        PreviewLocalizer.Active = new CzechPreviewLocalizer();
        LayoutLocalizer.Active = new CzechLayoutLocalizer();
        TreeListLocalizer.Active = new CzechTreeListLocalizer();
        DevExpress.XtraRichEdit.Localization.XtraRichEditLocalizer.Active = new CzechRichEditLocalizer();
        DevExpress.XtraRichEdit.Localization.RichEditExtensionsLocalizer.Active = new CzechRichEditExtensionsLocalizer();
        XtraSpreadsheetLocalizer.Active = new CzechSpreadsheetLocalizer();
        SchedulerLocalizer.Active = new CzechSchedulerLocalizer();
        DevExpress.XtraScheduler.Localization.SchedulerExtensionsLocalizer.Active = new CzechSchedulerExtensionsLocalizer();
        PivotGridLocalizer.Active = new CzechPivotGridLocalizer();
        VGridLocalizer.Active = new CzechVGridLocalizer();
        NavBarLocalizer.Active = new CzechNavBarLocalizer();
        WizardLocalizer.Active = new CzechWizardLocalizer();
        ChartLocalizer.Active = new CzechChartLocalizer();
        ChartDesignerLocalizer.Active = new CzechChartDesignerLocalizer();
        DevExpress.DashboardCommon.Localization.DashboardLocalizer.Active = new CzechDashboardLocalizer();
        SpellCheckerLocalizer.Active = new CzechSpellCheckerLocalizer();
        DevExpress.Diagram.Core.Localization.DiagramControlLocalizer.Active = new CzechDiagramLocalizer();
        DevExpress.Map.Localization.MapLocalizer.Active = new CzechMapLocalizer();
        DevExpress.XtraGauges.Core.Localization.GaugesCoreLocalizer.Active = new CzechGaugesCoreLocalizer();
        DevExpress.XtraGauges.Presets.Localization.GaugesPresetsLocalizer.Active = new CzechGaugesPresetsLocalizer();
        ReportLocalizer.Active = new CzechReportLocalizer();
        ReportDesignerLocalizer.Active = new CzechReportDesignerLocalizer();
        DevExpress.Office.Localization.OfficeLocalizer.Active = new CzechOfficeLocalizer();

        // Set only after the last assignment. An exception from any constructor above leaves the
        // flag false, so a later call runs the whole sequence again.
        installed = true;
    }

    /// <summary>
    /// Evaluated per lookup rather than cached, so the result follows the calling thread's current
    /// UI culture. Any culture with the two-letter language code "cs" qualifies, both the neutral
    /// "cs" and a specific culture such as "cs-CZ".
    /// </summary>
    private static bool IsCzechUiCulture()
    {
        return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "cs";
    }

    /// <summary>
    /// Finds the Czech text for an enum id in the satellite resources of the assembly that defines
    /// TEnum, and otherwise returns Translate(fallback). The resource key is the enum type name and
    /// member joined by a dot. Each cache key is loaded from disk once, and the result is stored in
    /// ResourceCache if it has entries or in MissingResources if it is empty. Callers pass the base
    /// localizer's string as fallback.
    /// </summary>
    private static string TranslateFromResources<TEnum>(TEnum id, string resourceName, string fallback) where TEnum : struct
    {
        Type enumType = typeof(TEnum);
        // Interpolating id uses the enum's ToString. A value with no named member formats as
        // digits, giving a key such as "GridStringId.9999" that misses in the dictionary and falls
        // through to the fallback.
        string resourceKey = $"{enumType.Name}.{id}";
        // The satellite is located through the enum's assembly, not the localizer's. Several
        // localizers pass the same resourceName (the rich edit, scheduler and report pairs), and
        // they share one cache entry only when their enums sit in the same assembly.
        string cacheKey = $"{enumType.Assembly.FullName}|{resourceName}";

        if (MissingResources.ContainsKey(cacheKey))
        {
            // A key already known to be missing skips the disk probe entirely.
            return Translate(fallback);
        }

        // On first use of a key the satellite is read from disk; later calls reuse the stored
        // dictionary.
        if (!ResourceCache.TryGetValue(cacheKey, out Dictionary<string, string>? values))
        {
            values = LoadResourceDictionary(enumType.Assembly, resourceName);
            // An empty result covers a missing satellite file, any load error and a satellite with
            // no string entries, and all three become a permanent miss for this key.
            if (values.Count == 0)
            {
                MissingResources[cacheKey] = true;
            }
            else
            {
                ResourceCache[cacheKey] = values;
            }
        }

        // A blank or whitespace value counts as absent. After an empty load, values is that empty
        // dictionary, so this lookup fails and the fallback path is taken.
        return values.TryGetValue(resourceKey, out string? value) && !string.IsNullOrWhiteSpace(value)
            ? value
            : Translate(fallback);
    }

    /// <summary>
    /// Reads string entries from the Czech satellite of sourceAssembly. It reads first the manifest
    /// resource named after resourceName and, if that yields nothing, every manifest resource in
    /// the satellite. Failures produce an empty dictionary rather than an exception.
    /// TranslateFromResources records every outcome in ResourceCache or MissingResources, so later
    /// lookups for the same cache key do not come back here.
    /// </summary>
    private static Dictionary<string, string> LoadResourceDictionary(Assembly sourceAssembly, string resourceName)
    {
        Dictionary<string, string> values = new(StringComparer.Ordinal);
        try
        {
            // Assembly.Location is empty for an assembly not loaded from a file, and
            // GetDirectoryName then returns null or empty; the application base directory replaces
            // it.
            string? directory = Path.GetDirectoryName(sourceAssembly.Location);
            if (string.IsNullOrEmpty(directory))
            {
                directory = AppDomain.CurrentDomain.BaseDirectory;
            }

            // Uses the satellite layout: a "cs" subfolder beside the assembly holding "<simple
            // assembly name>.resources.dll". Only the neutral "cs" folder is probed, not region
            // folders such as "cs-CZ".
            string satellitePath = Path.Combine(directory, "cs", sourceAssembly.GetName().Name + ".resources.dll");
            // A missing file returns the still-empty dictionary, which the caller records as a
            // miss.
            if (!File.Exists(satellitePath))
            {
                return values;
            }

            // Loads the satellite by path, so it is found even when the runtime's own
            // culture-based probing would not look for it.
            Assembly satelliteAssembly = Assembly.LoadFrom(satellitePath);
            // Satellite manifests put the culture before ".resources". For example,
            // "DevExpress.XtraGrid.LocalizationRes" is expected as
            // "DevExpress.XtraGrid.LocalizationRes.cs.resources".
            string expectedManifestName = resourceName + ".cs.resources";
            using Stream? stream = satelliteAssembly.GetManifestResourceStream(expectedManifestName);
            // GetManifestResourceStream returns null for a name that is not present; this read is
            // then skipped and the broad scan below runs.
            if (stream is not null)
            {
                ReadResourceStream(stream, values);
            }

            // Runs when the expected manifest is absent or held no string entries. Every manifest
            // resource in the satellite is merged into one dictionary, and a key repeated across
            // resources keeps the value read last. Lookups still use "EnumName.Member" keys, so
            // entries for other enums simply go unused.
            if (values.Count == 0)
            {
                foreach (string manifestName in satelliteAssembly.GetManifestResourceNames())
                {
                    using Stream? candidateStream = satelliteAssembly.GetManifestResourceStream(manifestName);
                    if (candidateStream is not null)
                    {
                        ReadResourceStream(candidateStream, values);
                    }
                }
            }
        }
        catch
        {
            // Any exception, such as a file that is not a valid assembly or a stream that is not
            // in resources format, discards entries already read. The caller then sees an empty
            // result and marks the key missing instead of caching a partial set.
            values.Clear();
        }

        return values;
    }

    /// <summary>
    /// Enumerates a .resources stream with ResourceReader and copies every entry whose key and
    /// value are both strings into values, overwriting an existing key. Entries of other types,
    /// such as images or byte arrays, are skipped.
    /// </summary>
    private static void ReadResourceStream(Stream stream, Dictionary<string, string> values)
    {
        using ResourceReader reader = new(stream);
        foreach (DictionaryEntry entry in reader)
        {
            if (entry.Key is string key && entry.Value is string value)
            {
                values[key] = value;
            }
        }
    }

    private static string Translate(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            // Null, empty and whitespace text is returned before any lookup; TryGetValue with a
            // null key would throw ArgumentNullException.
            return text;
        }

        // Every ampersand is removed, not just the first. The stripped form is tried only after
        // the exact text misses, so keys written with their ampersand, such as "&Copy" or "Cu&t",
        // match first.
        string plainText = text.Replace("&", string.Empty);
        // Example: "&Cancel" matches exactly and gives "Storno". "Sa&ve" misses, strips to "Save"
        // and gives "Uložit".
        if (CommonTranslations.TryGetValue(text, out string? translated)
            || CommonTranslations.TryGetValue(plainText, out translated))
        {
            return PreserveHotkey(text, translated);
        }

        // Pattern rules receive the stripped text. An empty result means no rule applied, and the
        // original text is returned unchanged, ampersands included.
        translated = TranslateByPattern(plainText);
        return string.IsNullOrEmpty(translated) ? text : PreserveHotkey(text, translated);
    }

    /// <summary>
    /// Builds a Czech phrase from known words for text that is not a whole dictionary key. It
    /// strips one trailing "..." or ":" and tries a direct lookup of the rest. Then it tries the
    /// verb prefixes, the "No " prefix, the Color, Size, Width and Height suffixes, and finally
    /// word-by-word translation. The first success is returned with the stripped marker added back.
    /// When nothing applies it returns an empty string, never null, and Translate then keeps the
    /// original.
    /// </summary>
    private static string TranslateByPattern(string text)
    {
        string suffix = string.Empty;
        string value = text;
        // At most one marker is stripped, and "..." is tested first. "Font...:" ends with a colon,
        // so only ":" is removed; "Font..." then matches directly and the result is "Písmo...:".
        if (value.EndsWith("...", StringComparison.Ordinal))
        {
            suffix = "...";
            // Drops the three dots, so "Export..." continues as "Export" with suffix "...".
            value = value[..^3];
        }
        else if (value.EndsWith(":", StringComparison.Ordinal))
        {
            suffix = ":";
            value = value[..^1];
        }

        // Catches marked forms of whole keys. "Refresh Data..." strips to "Refresh Data" and
        // returns "Obnovit data...".
        if (CommonTranslations.TryGetValue(value, out string? direct))
        {
            return direct + suffix;
        }

        // The prefix table is rebuilt on every call. No key is a prefix of another, so at most one
        // entry can match a given text and enumeration order cannot change the result. Each Czech
        // value keeps its trailing space so the translated rest can be appended directly.
        foreach (KeyValuePair<string, string> prefix in new Dictionary<string, string>(StringComparer.Ordinal)
        {
            ["Add "] = "Přidat ",
            ["Remove "] = "Odebrat ",
            ["Delete "] = "Odstranit ",
            ["Clear "] = "Vymazat ",
            ["Show "] = "Zobrazit ",
            ["Hide "] = "Skrýt ",
            ["Edit "] = "Upravit ",
            ["New "] = "Nový ",
            ["Open "] = "Otevřít ",
            ["Save "] = "Uložit ",
            ["Export "] = "Exportovat ",
            ["Import "] = "Importovat ",
            ["Move "] = "Přesunout ",
            ["Increase "] = "Zvětšit ",
            ["Decrease "] = "Zmenšit ",
            ["Apply "] = "Použít ",
        })
        {
            if (value.StartsWith(prefix.Key, StringComparison.Ordinal))
            {
                // The remainder is translated whole or word by word, and its first letter is
                // lowered. "Show Columns" takes the rest "Columns", which becomes "Sloupce" and
                // then "sloupce", giving "Zobrazit sloupce".
                string rest = TranslateWords(value[prefix.Key.Length..]);
                // If any word of the remainder is unknown, this rule yields nothing and the later
                // rules still run on the full value.
                if (!string.IsNullOrEmpty(rest))
                {
                    return prefix.Value + LowerFirst(rest) + suffix;
                }
            }
        }

        if (value.StartsWith("No ", StringComparison.Ordinal))
        {
            // "No Data" takes the rest "Data", which becomes "data", giving "Žádné data". The test
            // is case-sensitive, so "no data" does not match here.
            string rest = TranslateWords(value[3..]);
            if (!string.IsNullOrEmpty(rest))
            {
                return "Žádné " + LowerFirst(rest) + suffix;
            }
        }

        // These suffix rules apply only when the remainder translates. Example: "Xyz Color" is left
        // to the rules below, and "Background Color" is already matched whole in the dictionary
        // before this point.
        if (value.EndsWith(" Color", StringComparison.Ordinal))
        {
            // Slicing with ^6 removes the six characters of " Color". "Text Color" leaves "Text",
            // which gives "Barva text".
            string rest = TranslateWords(value[..^6]);
            if (!string.IsNullOrEmpty(rest))
            {
                return "Barva " + LowerFirst(rest) + suffix;
            }
        }

        // Prefix rules run first, so "Increase Font Size" never gets here. It becomes "Zvětšit
        // písmo Velikost" from its word-by-word remainder.
        if (value.EndsWith(" Size", StringComparison.Ordinal))
        {
            // Five characters cover " Size". "Page Size" leaves "Page", which gives "Velikost
            // stránka".
            string rest = TranslateWords(value[..^5]);
            if (!string.IsNullOrEmpty(rest))
            {
                return "Velikost " + LowerFirst(rest) + suffix;
            }
        }

        if (value.EndsWith(" Width", StringComparison.Ordinal))
        {
            // " Width" is six characters. "Line Width" leaves "Line", which gives "Šířka čára".
            string rest = TranslateWords(value[..^6]);
            if (!string.IsNullOrEmpty(rest))
            {
                return "Šířka " + LowerFirst(rest) + suffix;
            }
        }

        if (value.EndsWith(" Height", StringComparison.Ordinal))
        {
            // Seven characters cover " Height". "Row Height" leaves "Row", which gives "Výška
            // řádek".
            string rest = TranslateWords(value[..^7]);
            if (!string.IsNullOrEmpty(rest))
            {
                return "Výška " + LowerFirst(rest) + suffix;
            }
        }

        // Last resort: the whole value, or each of its words, must be a key. "Chart Series" gives
        // "Graf Řady", with each word keeping the capitalisation of its own entry. The suffix is
        // added back only on success, so an unknown phrase yields empty.
        string translatedValue = TranslateWords(value);
        return string.IsNullOrEmpty(translatedValue) ? string.Empty : translatedValue + suffix;
    }

    /// <summary>
    /// All-or-nothing translation. It returns the dictionary value for the whole text if present.
    /// Otherwise it joins the per-word translations with single spaces and gives up as soon as one
    /// word is unknown. Blank input returns empty, which every caller reads as "no translation".
    /// </summary>
    private static string TranslateWords(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return string.Empty;
        }

        if (CommonTranslations.TryGetValue(text, out string? whole))
        {
            return whole;
        }

        // Splitting on single spaces keeps empty parts. Text with doubled, leading or trailing
        // spaces therefore contains an empty word, which is not a key, so the whole translation
        // fails.
        string[] parts = text.Split(' ');
        List<string> translated = [];
        foreach (string part in parts)
        {
            if (CommonTranslations.TryGetValue(part, out string? item))
            {
                translated.Add(item);
            }
            else
            {
                // One unknown word aborts the phrase, so the output never mixes translated and
                // untranslated words.
                return string.Empty;
            }
        }

        return string.Join(" ", translated);
    }

    /// <summary>
    /// Lowers only the first character, using the current culture's casing rules, and leaves the
    /// rest as the dictionary gave it. A remainder such as "Sloupce" thus appears as "sloupce"
    /// after the leading Czech word. Empty input is returned unchanged.
    /// </summary>
    private static string LowerFirst(string text)
    {
        return string.IsNullOrEmpty(text)
            ? text
            : char.ToLower(text[0], CultureInfo.CurrentCulture) + text[1..];
    }

    private static string PreserveHotkey(string original, string translated)
    {
        return original.Contains("&") && !translated.Contains("&")
            ? translated
            : translated;
    }

    /// <summary>
    /// Grid localizer. Listed GridStringId values get fixed Czech text, other ids come from
    /// satellite resources or the Translate rules, and a UI culture other than Czech gets the base
    /// strings.
    /// </summary>
    private class CzechGridLocalizer : GridLocalizer
    {
        /// <summary>
        /// In the default arm, base.GetLocalizedString(id) is evaluated as an argument before
        /// TranslateFromResources runs. The library default is therefore computed even when the
        /// satellite supplies the text.
        /// </summary>
        public override string GetLocalizedString(GridStringId id)
        {
            // The culture check comes first, so for other cultures none of the Czech tables or
            // resource probes are touched.
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            // Explicit arms take precedence over both the satellite and the fallback rules; adding
            // or editing an arm changes one caption without affecting others. The default arm
            // looks up "GridStringId.<member>" in DevExpress.XtraGrid.LocalizationRes.
            return id switch
            {
                GridStringId.ColumnViewExceptionMessage => "Chcete hodnotu opravit?",
                GridStringId.FilterPanelCustomizeButton => "Upravit filtr",
                GridStringId.PopupFilterAll => "(Vše)",
                GridStringId.PopupFilterCustom => "(Vlastní)",
                GridStringId.PopupFilterBlanks => "(Prázdné)",
                GridStringId.PopupFilterNonBlanks => "(Neprázdné)",
                GridStringId.CustomFilterDialogFormCaption => "Vlastní automatický filtr",
                GridStringId.CustomFilterDialogCaption => "Zobrazit řádky, kde:",
                GridStringId.CustomFilterDialogRadioAnd => "A zároveň",
                GridStringId.CustomFilterDialogRadioOr => "Nebo",
                GridStringId.CustomFilterDialogOkButton => "OK",
                GridStringId.CustomFilterDialogClearFilter => "Vymazat filtr",
                GridStringId.CustomFilterDialog2FieldCheck => "Pole",
                GridStringId.CustomFilterDialogCancelButton => "Storno",
                GridStringId.CustomFilterDialogEmptyValue => "(Zadejte hodnotu)",
                GridStringId.CustomFilterDialogEmptyOperator => "(Vyberte operátor)",
                GridStringId.CustomFilterDialogHint => "Použijte ? pro nahrazení jednoho znaku, * pro nahrazení libovolného počtu znaků.",
                GridStringId.WindowErrorCaption => "Chyba",
                GridStringId.MenuFooterSum => "Součet",
                GridStringId.MenuFooterMin => "Minimum",
                GridStringId.MenuFooterMax => "Maximum",
                GridStringId.MenuFooterCount => "Počet",
                GridStringId.MenuFooterAverage => "Průměr",
                GridStringId.MenuFooterNone => "Žádné",
                GridStringId.MenuColumnSortAscending => "Seřadit vzestupně",
                GridStringId.MenuColumnSortDescending => "Seřadit sestupně",
                GridStringId.MenuColumnColumnCustomization => "Zobrazit tento sloupec",
                GridStringId.MenuColumnHideColumn => "Skrýt tento sloupec",
                GridStringId.MenuColumnGroup => "Seskupit podle tohoto sloupce",
                GridStringId.CustomizationFormText => "Výběr sloupců",
                GridStringId.CustomizationFormBandsTabCaption => "Výběr sloupců/pásem",
                GridStringId.MenuColumnBestFit => "Optimální šířka",
                GridStringId.MenuColumnBestFitAllColumns => "Optimální šířka všech sloupců",
                GridStringId.MenuColumnFilterEditor => "Povolit filtr",
                GridStringId.MenuColumnShowAutoFilterRow => "Zobrazit řádek filtru",
                GridStringId.MenuColumnClearFilter => "Vymazat filtr",
                GridStringId.MenuColumnUnsort => "Zrušit řazení",
                GridStringId.MenuColumnClearAllSorting => "Zrušit všechna řazení",
                GridStringId.MenuColumnClearSummarySortInfo => "Zrušit řazení souhrnů",
                GridStringId.GridGroupSortBySummaryOfCaption => "Řadit podle souhrnu",
                GridStringId.ColumnGroupIntervalCaption => "Interval seskupení",
                GridStringId.ColumnGroupIntervalNoneCaption => "Žádný",
                GridStringId.ColumnGroupIntervalDayCaption => "Den",
                GridStringId.ColumnGroupIntervalMonthCaption => "Měsíc",
                GridStringId.ColumnGroupIntervalYearCaption => "Rok",
                GridStringId.ColumnGroupIntervalAutomaticCaption => "Automaticky",
                GridStringId.MenuColumnGroupSummaryEditor => "Editor souhrnů skupin...",
                GridStringId.MenuColumnExpressionEditor => "Editor výrazu...",
                GridStringId.MenuColumnConditionalFormatting => "Podmíněné formátování",
                GridStringId.MenuColumnConditionalFormatFilters => "Filtry podmíněného formátování",
                GridStringId.MenuGroupPanelFilterEditor => "Editor filtru...",
                GridStringId.FilteringHideAutoFilterRow => "Skrýt řádek automatického filtru",
                GridStringId.FilteringShowAutoFilterRow => "Zobrazit řádek automatického filtru",
                GridStringId.MenuColumnFindFilterHide => "Skrýt panel hledání",
                GridStringId.MenuColumnFindFilterShow => "Zobrazit panel hledání",
                GridStringId.MenuColumnFilterMode => "Režim filtru",
                GridStringId.MenuColumnFilterModeValue => "Hodnota",
                GridStringId.MenuColumnFilterModeDisplayText => "Zobrazený text",
                GridStringId.MenuGroupClear => "Zrušit seskupení",
                GridStringId.MenuGroupPanelShow => "Zobrazit panel seskupení",
                GridStringId.MenuGroupPanelHide => "Skrýt panel seskupení",
                GridStringId.GroupPanelCaption => "Panel seskupení",
                GridStringId.GroupPanelText => "Přetažením záhlaví sloupce sem seskupíte podle tohoto sloupce",
                GridStringId.GridNewRowText => "Kliknutím sem přidáte nový řádek",
                GridStringId.CardViewNewCardCaption => "Nová karta",
                GridStringId.FilteringCaption => "Filtr",
                GridStringId.SortingCaption => "Řazení",
                GridStringId.FilterBuilderCaption => "Editor filtru",
                GridStringId.FilterBuilderApplyButton => "Použít",
                GridStringId.FilterBuilderCancelButton => "Storno",
                GridStringId.LayoutViewButtonApply => "Použít",
                GridStringId.LayoutViewButtonCancel => "Storno",
                GridStringId.LayoutViewButtonMultipleCards => "Zobrazit více karet",
                GridStringId.LayoutViewButtonSaveLayout => "Uložit rozložení",
                _ => TranslateFromResources(id, "DevExpress.XtraGrid.LocalizationRes", base.GetLocalizedString(id)),
            };
        }
    }

    /// <summary>
    /// Localizer for editor and filter-control strings keyed by StringId. It follows the same order
    /// as the grid localizer: culture check, explicit Czech arms, then
    /// DevExpress.XtraEditors.LocalizationRes with Translate as the last step.
    /// </summary>
    private class CzechEditorLocalizer : Localizer
    {
        public override string GetLocalizedString(StringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            // Several Czech texts here are templates with {0}, {1} or {2}. Keep the same numbered
            // placeholders when editing them, because string.Format throws FormatException for an
            // index that has no matching argument.
            return id switch
            {
                StringId.Error => "Chyba",
                StringId.InvalidValueText => "Neplatná hodnota",
                StringId.Checked => "Zaškrtnuto",
                StringId.Unchecked => "Nezaškrtnuto",
                StringId.PopupFindPrompt => "Zadejte text k vyhledání...",
                StringId.Clear => "Vymazat",
                StringId.Cancel => "Storno",
                StringId.PrevPage => "Předchozí stránka",
                StringId.NextPage => "Další stránka",
                StringId.RemoveAction => "Odstranit",
                StringId.EditAction => "Upravit",
                StringId.EndEditAction => "Ukončit úpravy",
                StringId.CancelEditAction => "Zrušit úpravy",
                StringId.ImageListChooserDelete => "Odstranit",
                StringId.ImageListChooserSave => "Uložit",
                StringId.ImageListChooserOpen => "Otevřít",
                StringId.ImageListChooserSaveAs => "Uložit jako",
                StringId.ImageListChooserOpenError => "Chyba při otevírání",
                StringId.ImageListChooserNoData => "Žádná obrazová data",
                StringId.ColorPickCustom => "Vlastní",
                StringId.ExpressionEditorCalculationError => "Chyba výpočtu",
                StringId.DocumentManagerClose => "Zavřít",
                StringId.DocumentManagerShowWindowsList => "Zobrazit seznam oken",
                StringId.DocumentManagerFormCancelButton => "Storno",
                StringId.SimpleButtonRolloutArrowIconToolTip => "Tuto zprávu již nezobrazovat",
                StringId.TokenEdit_RemoveButtonToolTip => "Odstranit",
                StringId.TokenEdit_SelectAllItemText => "Vybrat vše",
                StringId.TokenEdit_SelectedItemsHeaderText => "(Vybrat vše)",
                StringId.FilterControlAnd => "A zároveň",
                StringId.FilterControlOr => "Nebo",
                StringId.FilterControlNotAnd => "Neplatí zároveň",
                StringId.FilterControlNotOr => "Neplatí nebo",
                StringId.FilterControlIsAnyOf => "Je některá z hodnot",
                StringId.FilterControlBeginsWith => "Začíná na",
                StringId.FilterControlBetween => "Je mezi",
                StringId.FilterControlAnd2 => "a",
                StringId.FilterControlContains => "Obsahuje",
                StringId.FilterControlEndsWith => "Končí na",
                StringId.FilterControlEquals => "Rovná se",
                StringId.FilterControlIsGreaterThan => "Je větší než",
                StringId.FilterControlIsGreaterThanOrEqualTo => "Je větší nebo rovno",
                StringId.FilterControlIsInTheRange => "Je v rozsahu",
                StringId.FilterControlIsNotInTheRange => "Není v rozsahu",
                StringId.FilterControlRangeStartDisplayFormat => "od",
                StringId.FilterControlRangeEndDisplayFormat => "do",
                StringId.FilterControlIsNotNull => "Není null",
                StringId.FilterControlIsNull => "Je null",
                StringId.FilterControlIsNotNullOrEmpty => "Není prázdné",
                StringId.FilterControlIsNullOrEmpty => "Je prázdné",
                StringId.FilterControlIsLessThan => "Je menší než",
                StringId.FilterControlIsLessThanOrEqualTo => "Je menší nebo rovno",
                StringId.FilterControlLike => "Odpovídá vzoru",
                StringId.FilterControlIsNotOneOf => "Není žádná z hodnot",
                StringId.FilterControlIsNotBetween => "Není mezi",
                StringId.FilterControlDoesNotContain => "Neobsahuje",
                StringId.FilterControlDoesNotEquals => "Nerovná se",
                StringId.FilterControlDoesNotLike => "Neodpovídá vzoru",
                StringId.FilterControlIconIconTextFormat => "Má ikonu",
                StringId.FilterControlIconColorAndNoIcon => "Má barvu",
                StringId.FilterControlIconTop => "Horních %",
                StringId.FilterControlIconBottom => "Dolních %",
                StringId.FilterControlIconUseAnExpression => "Odpovídá výrazu",
                StringId.FilterControlIsBetween => "Je v rozsahu dat",
                StringId.FilterControlIsNotBetween2 => "Není v rozsahu dat",
                StringId.FilterControlIsInRange => "Je v časovém rozsahu",
                StringId.FilterControlIsNotInRange => "Je mimo časový rozsah",
                StringId.FilterControlAnyOperand => "<zadejte hodnotu>",
                StringId.FilterParameterNameNewParameterName => "<zadejte název parametru>",
                StringId.FilterControlAddConditionItem => "Přidat parametr...",
                StringId.FilterControlCriterionNew => "Přidat podmínku",
                StringId.FilterControlGroupNew => "Přidat skupinu",
                StringId.FilterControlNewCriterionBySql => "Přidat vlastní výraz",
                StringId.FilterControlClearAll => "Vymazat vše",
                StringId.FilterControllGroupDelete => "Odstranit skupinu",
                StringId.FilterControlOperationsBetweenDates => "Operátory data a času",
                StringId.FilterControlOperationsBetweenDatesLight => "Rozšířené operátory data a času",
                StringId.FilterControlColumnRowAnd => "A zároveň",
                StringId.FilterControlColumnRowOr => "Nebo",
                StringId.FilterControlIsNull2 => "Je null",
                StringId.FilterControlDoesNot => "Není",
                StringId.FilterControlEquals2 => "Rovná se",
                StringId.FilterControlIsGreaterThan2 => "Je větší než",
                StringId.FilterControlIsGreaterThanOrEqualTo2 => "Je větší nebo rovno",
                StringId.FilterControlIsLessThan2 => "Je menší než",
                StringId.FilterControlIsLessThanOrEqualTo2 => "Je menší nebo rovno",
                StringId.FilterControlLike2 => "Odpovídá vzoru",
                StringId.FilterControlDoesNotEquals2 => "Nerovná se",
                StringId.FilterControlBetween2 => "Mezi",
                StringId.FilterControlIsAnyOf2 => "Je v seznamu",
                StringId.FilterControlIsNotNull2 => "Není null",
                StringId.FilterControlDoesNotLike2 => "Neodpovídá vzoru",
                StringId.ContentAlignmentNone => "Žádné",
                StringId.CustomFilterDialog_FilterTagName => "Vlastní",
                StringId.RemoveTagActionDescription => "Odebrat",
                StringId.IconSetTypeNames_4ArrowsColored => "Maximum",
                StringId.IconSetTypeNames_4ArrowsGray => "Minimum",
                StringId.FilterControlIconBeginsWithAny => "Začíná na",
                StringId.FilterControlIconEndsWithAny => "Končí na",
                StringId.FilterControlIconContainsAny => "Obsahuje",
                StringId.ConditionalFormattingFormatRuleTextIconSet => "{0} má ikonu {1}",
                StringId.ConditionalFormattingFormatRuleTextColor => "{0} má barvu {1}",
                StringId.ConditionalFormattingFormatRuleTextValueHigherStatAverage => "{0} nad průměrem",
                StringId.ConditionalFormattingFormatRuleTextValueLowerStatAverage => "{0} pod průměrem",
                StringId.ConditionalFormattingFormatRuleTextValueEqOrHigherStatAverage => "{0} rovno průměru nebo nad ním",
                StringId.ConditionalFormattingFormatRuleTextValueEqOrLowerStatAverage => "{0} rovno průměru nebo pod ním",
                StringId.ConditionalFormattingFormatRuleTextValueAnyOf => "{0} obsahuje některou z hodnot",
                StringId.ConditionalFormattingFormatRuleTextValueTop => "{0} horních {1}",
                StringId.ConditionalFormattingFormatRuleTextValueBottom => "{0} dolních {1}",
                StringId.ConditionalFormattingFormatRuleTextValueTopPercent => "{0} horních {1} %",
                StringId.ConditionalFormattingFormatRuleTextValueBottomPercent => "{0} dolních {1} %",
                StringId.ConditionalFormattingFormatRuleTextValueUnique => "{0} jedinečné hodnoty",
                StringId.ConditionalFormattingFormatRuleTextValueDuplicate => "{0} duplicitní hodnoty",
                StringId.ConditionalFormattingFormatRuleTextValueCustomized => "{0} má formátování",
                StringId.ConditionalFormattingFormatRuleTextValueEqualTo => "{0} rovno {1}",
                StringId.ConditionalFormattingFormatRuleTextValueNotEqualTo => "{0} nerovno {1}",
                StringId.ConditionalFormattingFormatRuleTextValueInRange => "{0} mezi {1} a {2}",
                StringId.ConditionalFormattingFormatRuleTextValueNotInRange => "{0} není mezi {1} a {2}",
                StringId.ConditionalFormattingFormatRuleTextValueGreaterThan => "{0} větší než {1}",
                StringId.ConditionalFormattingFormatRuleTextValueLessThan => "{0} menší než {1}",
                StringId.ConditionalFormattingFormatRuleTextValueGreaterThanOrEqualTo => "{0} větší nebo rovno {1}",
                StringId.ConditionalFormattingFormatRuleTextValueLessThanOrEqualTo => "{0} menší nebo rovno {1}",
                StringId.ConditionalFormattingFormatRuleTextCustom => "{0} {1}",
                StringId.ConditionalFormattingFormatRuleTextDateOccurring => "{0} odpovídá časovému výrazu",
                StringId.FilterExpressionValidatorMessageInvalidSymbols => "Zadaný výraz obsahuje neplatné znaky (řádek {0}, znak {1}).",
                StringId.FilterExpressionValidatorMessageInvalidFilter => "Zadaný výraz je neplatný. {0}",
                StringId.FilterControllerApplyButton => "Použít",
                StringId.FilterControlCustomFilterFunction => "Vlastní funkce",
                _ => TranslateFromResources(id, "DevExpress.XtraEditors.LocalizationRes", base.GetLocalizedString(id)),
            };
        }
    }

    /// <summary>
    /// Toolbar, ribbon and menu-customization strings keyed by BarString; unlisted ids are read
    /// from DevExpress.XtraBars.LocalizationRes.
    /// </summary>
    private class CzechBarLocalizer : BarLocalizer
    {
        public override string GetLocalizedString(BarString id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            // Resource keys for the default arm take the form "BarString.<member>", built from the
            // enum type name rather than from this class's name.
            return id switch
            {
                BarString.None => "Žádné",
                BarString.AddOrRemoveButtons => "Přidat nebo odebrat",
                BarString.Visible => "Viditelné",
                BarString.ResetPopupMenuCaption => "Obnovit panel",
                BarString.MenuCloseCaption2 => "Obnovit panel",
                BarString.ResetCommand => "Obnovit",
                BarString.CustomizeCaptionButton => "Přizpůsobit",
                BarString.CancelCaption => "Storno",
                BarString.ToolbarCaptionFormat => "Panel nástrojů",
                BarString.RenameToolBarCaption => "Název panelu",
                BarString.NewToolBarCaption => "Nový panel nástrojů",
                BarString.BarNameFormatString => "Vlastní {0}",
                BarString.CaptionRename => "Přejmenovat panel",
                BarString.ButtonCustomization => "Přizpůsobení",
                BarString.TopRibbonQAToolbarMenuCaption => "Zobrazit panel Rychlý přístup nad pásem karet",
                BarString.BottomRibbonQAToolbarMenuCaption => "Zobrazit panel Rychlý přístup pod pásem karet",
                BarString.AddItemToRibbonQAToolbarMenuCaption => "Přidat na panel Rychlý přístup",
                BarString.RemoveItemFromRibbonQAToolbarMenuCaption => "Odebrat z panelu Rychlý přístup",
                BarString.MinimizeRibbonMenuCaption => "Minimalizovat pás karet",
                BarString.MenuCustomizationRootCaption => "Filtr",
                BarString.MenuCustomizationNoCommandsCaption => "Žádný",
                BarString.MenuCustomizationCloseCaption => "Zavřít",
                BarString.MenuCustomizationMinimizeCaption => "Minimalizovat",
                BarString.MenuCustomizationMaximizeCaption => "Maximalizovat",
                BarString.MenuCustomizationRestoreCaption => "Obnovit",
                BarString.MenuCustomizationContextHelpCaption => "Nápověda",
                BarString.MenuCustomizationFullscreenCaption => "Celá obrazovka",
                BarString.MoreComandsCaption => "Další příkazy...",
                BarString.CustomizeRibbonMenuCaption => "Přizpůsobit pás karet...",
                BarString.CustomizeRibbonQAToorbarMenuCaption => "Přizpůsobit panel Rychlý přístup...",
                BarString.CustomizeOtherToolbarMenuCaption => "Přizpůsobit panel nástrojů",
                BarString.RenameCommand => "Přejmenovat",
                BarString.RemoveCommand => "Odebrat",
                BarString.AddCommand => "Přidat",
                BarString.MoveDownCommand => "Dolů",
                BarString.MoveUpCommand => "Nahoru",
                BarString.NavigationItemCaptionAutomatic => "Automaticky",
                BarString.NavigationItemDropDownSearch => "Hledat",
                _ => TranslateFromResources(id, "DevExpress.XtraBars.LocalizationRes", base.GetLocalizedString(id)),
            };
        }
    }

    /// <summary>
    /// Print-preview strings. The default arm reads DevExpress.Data.Printing.LocalizationRes from
    /// the satellite of whichever assembly defines PreviewStringId, because TranslateFromResources
    /// locates satellites through the enum's assembly.
    /// </summary>
    private class CzechPreviewLocalizer : PreviewLocalizer
    {
        public override string GetLocalizedString(PreviewStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            // Unlisted preview ids, including other export formats, fall through to the resource
            // lookup and then to Translate on their base text.
            return id switch
            {
                PreviewStringId.Button_Cancel => "Storno",
                PreviewStringId.Button_Ok => "OK",
                PreviewStringId.Button_Help => "Nápověda",
                PreviewStringId.Button_Apply => "Použít",
                PreviewStringId.MenuItem_NoPages => "Náhled",
                PreviewStringId.MenuItem_Print => "Tisk",
                PreviewStringId.MenuItem_QuickPrint => "Rychlý tisk",
                PreviewStringId.MenuItem_PageSetup => "Nastavení stránky",
                PreviewStringId.MenuItem_Zoom => "Přiblížit",
                PreviewStringId.MenuItem_ZoomOut => "Oddálit",
                PreviewStringId.MenuItem_Magnifier => "Lupa",
                PreviewStringId.MenuItem_Find => "Hledat",
                PreviewStringId.MenuItem_FirstPage => "První stránka",
                PreviewStringId.MenuItem_PrevPage => "Předchozí stránka",
                PreviewStringId.MenuItem_NextPage => "Další stránka",
                PreviewStringId.MenuItem_LastPage => "Poslední stránka",
                PreviewStringId.MenuItem_MultiplePages => "Více stránek",
                PreviewStringId.MenuItem_ClosePreview => "Zavřít náhled",
                PreviewStringId.MenuItem_ExportTo => "Exportovat",
                PreviewStringId.MenuItem_Send => "Odeslat",
                PreviewStringId.MenuItem_Open => "Otevřít",
                PreviewStringId.MenuItem_Save => "Uložit",
                PreviewStringId.MenuItem_Pdf => "Dokument PDF",
                PreviewStringId.MenuItem_Text => "Textový dokument",
                PreviewStringId.MenuItem_Csv => "Dokument CSV",
                PreviewStringId.MenuItem_Xls => "Dokument XLS",
                PreviewStringId.MenuItem_Xlsx => "Dokument XLSX",
                PreviewStringId.MenuItem_Rtf => "Dokument RTF",
                PreviewStringId.MenuItem_Docx => "Dokument DOCX",
                PreviewStringId.MsgErrorBox_Caption => "Chyba",
                PreviewStringId.Msg_CreatingDocument => "Vytvářím dokument...",
                PreviewStringId.Msg_Printing => "Tisknu...",
                PreviewStringId.Msg_Exporting => "Exportuji...",
                PreviewStringId.Msg_NoPagesInDocument => "Dokument neobsahuje žádné stránky.",
                _ => TranslateFromResources(id, "DevExpress.Data.Printing.LocalizationRes", base.GetLocalizedString(id)),
            };
        }
    }

    /// <summary>
    /// Layout-control customization strings; unlisted ids fall back to
    /// DevExpress.XtraLayout.LocalizationRes and then to Translate on the base text.
    /// </summary>
    private class CzechLayoutLocalizer : LayoutLocalizer
    {
        public override string GetLocalizedString(LayoutStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            // CMenuRollback and MSGText share one Czech text, but the arms are independent, so
            // editing one leaves the other unchanged.
            return id switch
            {
                LayoutStringId.CustomizationForm => "Přizpůsobení rozložení",
                LayoutStringId.CustomizationFormHiddenItems => "Skryté položky",
                LayoutStringId.CustomizationFormTreeView => "Strom",
                LayoutStringId.CMenuRename => "Přejmenovat vybrané",
                LayoutStringId.CMenuHideItem => "Skrýt položku",
                LayoutStringId.CMenuLockItemSize => "Uzamknout velikost položky",
                LayoutStringId.CMenuUnlockItemSize => "Odemknout velikost položky",
                LayoutStringId.CMenuGroupItems => "Seskupit položky",
                LayoutStringId.CMenuUngroupItems => "Zrušit seskupení",
                LayoutStringId.CMenuCreateTabbedGroup => "Vytvořit skupinu se záložkami",
                LayoutStringId.CMenuAddTab => "Přidat záložku",
                LayoutStringId.CMenuUngroupTabbedGroup => "Zrušit skupinu se záložkami",
                LayoutStringId.CMenuShowCustomization => "Zobrazit přizpůsobení",
                LayoutStringId.CMenuHideCustomization => "Skrýt přizpůsobení",
                LayoutStringId.CMenuRollback => "Obnovit rozložení",
                LayoutStringId.MenuRenameCaption => "Přejmenovat",
                LayoutStringId.TextPositionCaption => "Umístění textu",
                LayoutStringId.TextPositionLeft => "Vlevo",
                LayoutStringId.TextPositionRight => "Vpravo",
                LayoutStringId.TextPositionTop => "Nahoře",
                LayoutStringId.TextPositionBottom => "Dole",
                LayoutStringId.CMenuShowText => "Zobrazit text",
                LayoutStringId.CMenuHideText => "Skrýt text",
                LayoutStringId.CMenuShowPlaceholder => "Zobrazit místo",
                LayoutStringId.CMenuHidePlaceholder => "Skrýt místo",
                LayoutStringId.LockSizeCaption => "Uzamknout velikost",
                LayoutStringId.LockWidthCaption => "Uzamknout šířku",
                LayoutStringId.LockHeightCaption => "Uzamknout výšku",
                LayoutStringId.SmartSizeCommandCaption => "Optimální velikost",
                LayoutStringId.TooltipUndo => "Zpět",
                LayoutStringId.TooltipRedo => "Znovu",
                LayoutStringId.TooltipLoad => "Načíst",
                LayoutStringId.TooltipSave => "Uložit",
                LayoutStringId.QuestionDoYouWantToRollback => "Opravdu chcete obnovit rozložení?",
                LayoutStringId.MSGText => "Obnovit rozložení",
                LayoutStringId.CMenuAddItem => "Přidat položku",
                _ => TranslateFromResources(id, "DevExpress.XtraLayout.LocalizationRes", base.GetLocalizedString(id)),
            };
        }
    }

    /// <summary>
    /// Tree list menus, filter dialogs and search-panel strings; unlisted ids use
    /// DevExpress.XtraTreeList.LocalizationRes.
    /// </summary>
    private class CzechTreeListLocalizer : TreeListLocalizer
    {
        public override string GetLocalizedString(TreeListStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            // Footer summary and sort captions repeat the grid localizer's wording. The two
            // classes keep separate arms, so a wording change must be made in both to stay
            // consistent.
            return id switch
            {
                TreeListStringId.CaptionCommandColumnSave => "Uložit",
                TreeListStringId.CaptionCommandColumnCancel => "Storno",
                TreeListStringId.MenuFooterSum => "Součet",
                TreeListStringId.MenuFooterMin => "Minimum",
                TreeListStringId.MenuFooterMax => "Maximum",
                TreeListStringId.MenuFooterCount => "Počet",
                TreeListStringId.MenuFooterAverage => "Průměr",
                TreeListStringId.MenuFooterNone => "Žádné",
                TreeListStringId.MenuColumnSortAscending => "Seřadit vzestupně",
                TreeListStringId.MenuColumnSortDescending => "Seřadit sestupně",
                TreeListStringId.MenuColumnClearSorting => "Zrušit řazení",
                TreeListStringId.MenuColumnColumnCustomization => "Výběr sloupců",
                TreeListStringId.MenuColumnBestFit => "Optimální šířka",
                TreeListStringId.MenuColumnBestFitAllColumns => "Optimální šířka všech sloupců",
                TreeListStringId.TextNewColumn => "Přetáhněte sem sloupec, který chcete zobrazit",
                TreeListStringId.HeaderPanelFilterButtonFilterTitle => "Upravit filtr",
                TreeListStringId.HeaderPanelFilterButtonFilterErrorTitle => "Chyba",
                TreeListStringId.HeaderPanelFilterButtonFilterOk => "OK",
                TreeListStringId.HeaderPanelFilterButtonFilterCancel => "Storno",
                TreeListStringId.HeaderPanelFilterButtonFilterApply => "Použít",
                TreeListStringId.HeaderPanelFilterButtonFilterBuilder => "Editor filtru",
                TreeListStringId.MenuColumnHideAutoFilterRow => "Skrýt řádek automatického filtru",
                TreeListStringId.MenuColumnShowAutoFilterRow => "Zobrazit řádek automatického filtru",
                TreeListStringId.MenuFilterEditor => "Editor filtru...",
                TreeListStringId.MenuColumnClearFilter => "Vymazat filtr",
                TreeListStringId.MenuColumnAllCustomFilter => "(Vše)",
                TreeListStringId.MenuColumnBlanksCustomFilter => "(Prázdné)",
                TreeListStringId.MenuColumnNonBlanksCustomFilter => "(Neprázdné)",
                TreeListStringId.CaptionHeaderSearchPanel => "Skrýt panel hledání",
                TreeListStringId.CaptionShowHeaderSearchPanel => "Zobrazit panel hledání",
                TreeListStringId.CaptionFindButton => "Najít",
                TreeListStringId.CaptionClearButton => "Vymazat",
                TreeListStringId.NextButton => "Další",
                TreeListStringId.PreviousButton => "Předchozí",
                TreeListStringId.FindControlExpressionEditorTitle => "Editor výrazu...",
                TreeListStringId.FindControlNullValuePrompt => "Zadejte text k vyhledání...",
                TreeListStringId.MenuItemExpandAll => "Rozbalit vše",
                TreeListStringId.MenuItemCollapseAll => "Sbalit vše",
                TreeListStringId.MenuItemExpand => "Rozbalit",
                TreeListStringId.MenuItemCollapse => "Sbalit",
                TreeListStringId.MenuItemAddNode => "Přidat uzel",
                TreeListStringId.MenuItemAddChildNode => "Přidat podřízený uzel",
                TreeListStringId.MenuItemEditNewRow => "Kliknutím sem přidáte nový řádek",
                _ => TranslateFromResources(id, "DevExpress.XtraTreeList.LocalizationRes", base.GetLocalizedString(id)),
            };
        }
    }

    /// <summary>
    /// Rich-text editor command captions and descriptions. A command's item caption and its
    /// description are separate ids, so changing its wording means editing both arms.
    /// </summary>
    private class CzechRichEditLocalizer : DevExpress.XtraRichEdit.Localization.XtraRichEditLocalizer
    {
        public override string GetLocalizedString(DevExpress.XtraRichEdit.Localization.XtraRichEditStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            // Command ids without an arm here, including their descriptions, are looked up as
            // "XtraRichEditStringId.<member>" in DevExpress.XtraRichEdit.LocalizationRes.
            return id switch
            {
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.CuteTextCommandItemCaption => "Vyjmout",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.CuteTextCommandDescription => "Vyjmout vybraný obsah",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.CopyCommandItemCaption => "Kopírovat",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.CopyCommandDescription => "Kopírovat vybraný obsah",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.PasteCommandItemCaption => "Vložit",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.PasteCommandDescription => "Vložit obsah ze schránky",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.PasteUnformattedTextCommandItemCaption => "Vložit jako prostý text",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.PasteSpecialRtfCommandItemCaption => "Vložit text RTF",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.PasteSpecialHtmlTextCommandItemCaption => "Vložit HTML text",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.PasteSpecialPicturesCommandItemCaption => "Vložit obrázek",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.IncreaseIndentCommandItemCaption => "Zvětšit odsazení",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.IncreaseIndentCommandDescription => "Zvětšit odsazení odstavce",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.DecreaseIndentCommandItemCaption => "Zmenšit odsazení",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.DecreaseIndentCommandDescription => "Zmenšit odsazení odstavce",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.ChangeParagraphLeftIndentCommandItemCaption => "Zvětšit levé odsazení",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.ChangeParagraphLeftIndentByDecrementCommandItemCaption => "Zmenšit levé odsazení",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.FontFormattingCommandItemCaption => "Písmo...",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.FontFormattingCommandDescription => "Změnit písmo a formát znaků",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.ParagraphFormattingCommandItemCaption => "Odstavec...",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.ParagraphFormattingCommandDescription => "Změnit nastavení odstavce",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.ToggleBulletedListCommandItemCaption => "Odrážky",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.ToggleBulletedListCommandDescription => "Vytvořit seznam s odrážkami",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.ToggleNumberingListCommandItemCaption => "Číslování",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.ToggleNumberingListCommandDescription => "Vytvořit číslovaný seznam",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.BulletedNumberedListFormattingCommandItemCaption => "Odrážky a číslování...",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.BulletedNumberedListFormattingCommandDescription => "Změnit odrážky a číslování",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.ToggleMultiLevelListCommandItemCaption => "Víceúrovňový seznam",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.ToggleMultiLevelListCommandDescription => "Vytvořit víceúrovňový seznam",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.InsertBookmarkCommandItemCaption => "Záložka...",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.InsertBookmarkCommandDescription => "Vložit nebo upravit záložku",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.InsertHyperlinkCommandItemCaption => "Hypertextový odkaz...",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.InsertHyperlinkCommandDescription => "Vložit nebo upravit hypertextový odkaz",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.InsertCommentCommandItemCaption => "Nový komentář",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.InsertCommentCommandDescription => "Přidat komentář",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.SelectAllCommandItemCaption => "Vybrat vše",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.SelectAllCommandDescription => "Vybrat celý dokument",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.UndoCommandItemCaption => "Zpět",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.RedoCommandItemCaption => "Znovu",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.ClearUndoCommandItemCaption => "Vymazat historii změn",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.ToggleFontBoldCommandItemCaption => "Tučné",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.ToggleFontItalicCommandItemCaption => "Kurzíva",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.ToggleFontUnderlineCommandItemCaption => "Podtržení",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.ToggleFontStrikeoutCommandItemCaption => "Přeškrtnutí",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.ToggleSuperscriptCommandItemCaption => "Horní index",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.ToggleSubscriptCommandItemCaption => "Dolní index",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.ToggleParagraphAlignmentLeftCommandDescription => "Zarovnat vlevo",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.ToggleParagraphAlignmentCenterCommandDescription => "Zarovnat na střed",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.ToggleParagraphAlignmentRightCommandDescription => "Zarovnat vpravo",
                DevExpress.XtraRichEdit.Localization.XtraRichEditStringId.ToggleParagraphAlignmentJustifyCommandDescription => "Zarovnat do bloku",
                _ => TranslateFromResources(id, "DevExpress.XtraRichEdit.LocalizationRes", base.GetLocalizedString(id)),
            };
        }
    }

    /// <summary>
    /// Has no explicit arms, so in a Czech culture every id goes straight to the satellite lookup.
    /// It names the same resource base as CzechRichEditLocalizer, and the two share a cache entry
    /// only if both enums live in one assembly.
    /// </summary>
    private class CzechRichEditExtensionsLocalizer : DevExpress.XtraRichEdit.Localization.RichEditExtensionsLocalizer
    {
        public override string GetLocalizedString(DevExpress.XtraRichEdit.Localization.RichEditExtensionsStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            // The base text is computed first and is used only when the satellite has no non-blank
            // value and Translate finds no match.
            return TranslateFromResources(id, "DevExpress.XtraRichEdit.LocalizationRes", base.GetLocalizedString(id));
        }
    }

    /// <summary>
    /// Resource-only spreadsheet localizer. Without a Czech satellite, every id falls through to
    /// Translate on its base text.
    /// </summary>
    private class CzechSpreadsheetLocalizer : XtraSpreadsheetLocalizer
    {
        public override string GetLocalizedString(XtraSpreadsheetStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            return TranslateFromResources(id, "DevExpress.XtraSpreadsheet.LocalizationRes", base.GetLocalizedString(id));
        }
    }

    /// <summary>
    /// Resource-only scheduler localizer reading DevExpress.XtraScheduler.LocalizationRes with keys
    /// of the form "SchedulerStringId.&lt;member&gt;".
    /// </summary>
    private class CzechSchedulerLocalizer : SchedulerLocalizer
    {
        public override string GetLocalizedString(SchedulerStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            return TranslateFromResources(id, "DevExpress.XtraScheduler.LocalizationRes", base.GetLocalizedString(id));
        }
    }

    /// <summary>
    /// Reads the same resource base as the scheduler localizer but builds keys from
    /// SchedulerExtensionsStringId, so only satellite entries named with that prefix are found.
    /// </summary>
    private class CzechSchedulerExtensionsLocalizer : DevExpress.XtraScheduler.Localization.SchedulerExtensionsLocalizer
    {
        public override string GetLocalizedString(DevExpress.XtraScheduler.Localization.SchedulerExtensionsStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            return TranslateFromResources(id, "DevExpress.XtraScheduler.LocalizationRes", base.GetLocalizedString(id));
        }
    }

    /// <summary>
    /// Pivot grid localizer. A few prefilter, filter-editor and customization-form captions are
    /// fixed here; the rest come from DevExpress.XtraPivotGrid.LocalizationRes.
    /// </summary>
    private class CzechPivotGridLocalizer : PivotGridLocalizer
    {
        public override string GetLocalizedString(PivotGridStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            // ShowCustomizationForm and HideCustomizationForm are separate ids with their own
            // arms, so the show and hide captions are edited independently.
            return id switch
            {
                PivotGridStringId.PopupMenuRefreshData => "Načíst data znovu",
                PivotGridStringId.ShowCustomizationForm => "Výběr sloupců",
                PivotGridStringId.HideCustomizationForm => "Skrýt Výběr sloupců",
                PivotGridStringId.ShowPrefilter => "Zobrazit předfiltr",
                PivotGridStringId.HidePrefilter => "Skrýt předfiltr",
                PivotGridStringId.ShowFilterEditor => "Zobrazit editor filtru",
                PivotGridStringId.HideFilterEditor => "Skrýt editor filtru",
                PivotGridStringId.EditPrefilter => "Upravit předfiltr",
                PivotGridStringId.EditFilter => "Upravit filtr",
                PivotGridStringId.FilterEditorPrefilter => "Editor předfiltru",
                PivotGridStringId.FilterEditor => "Editor filtru",
                _ => TranslateFromResources(id, "DevExpress.XtraPivotGrid.LocalizationRes", base.GetLocalizedString(id)),
            };
        }
    }

    /// <summary>
    /// Resource-only. Its resource base name has an extra ".Localization" segment, so the expected
    /// manifest is "DevExpress.XtraVerticalGrid.Localization.LocalizationRes.cs.resources". If that
    /// name is absent, the scan of all manifests still runs.
    /// </summary>
    private class CzechVGridLocalizer : VGridLocalizer
    {
        public override string GetLocalizedString(VGridStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            return TranslateFromResources(id, "DevExpress.XtraVerticalGrid.Localization.LocalizationRes", base.GetLocalizedString(id));
        }
    }

    /// <summary>
    /// Resource-only navigation bar localizer using DevExpress.XtraNavBar.LocalizationRes and keys
    /// of the form "NavBarStringId.&lt;member&gt;".
    /// </summary>
    private class CzechNavBarLocalizer : NavBarLocalizer
    {
        public override string GetLocalizedString(NavBarStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            return TranslateFromResources(id, "DevExpress.XtraNavBar.LocalizationRes", base.GetLocalizedString(id));
        }
    }

    /// <summary>
    /// Resource-only wizard localizer. Its button and page captions come from
    /// DevExpress.XtraWizard.LocalizationRes or, failing that, from Translate; "Next", "Back",
    /// "Finish" and "Cancel" are table keys.
    /// </summary>
    private class CzechWizardLocalizer : WizardLocalizer
    {
        public override string GetLocalizedString(WizardStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            return TranslateFromResources(id, "DevExpress.XtraWizard.LocalizationRes", base.GetLocalizedString(id));
        }
    }

    /// <summary>
    /// Resource-only chart localizer using DevExpress.XtraCharts.LocalizationRes.
    /// </summary>
    private class CzechChartLocalizer : ChartLocalizer
    {
        public override string GetLocalizedString(ChartStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            // Chart words such as "Series", "Area" or "Palette" are translated through
            // CommonTranslations only when the satellite has no entry for the id.
            return TranslateFromResources(id, "DevExpress.XtraCharts.LocalizationRes", base.GetLocalizedString(id));
        }
    }

    /// <summary>
    /// Chart designer strings, keyed by ChartDesignerStringId and read from
    /// DevExpress.XtraCharts.Designer.LocalizationRes in the satellite of the assembly that defines
    /// that enum.
    /// </summary>
    private class CzechChartDesignerLocalizer : ChartDesignerLocalizer
    {
        public override string GetLocalizedString(ChartDesignerStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            return TranslateFromResources(id, "DevExpress.XtraCharts.Designer.LocalizationRes", base.GetLocalizedString(id));
        }
    }

    /// <summary>
    /// Resource-only dashboard localizer reading DevExpress.DashboardCommon.LocalizationRes.
    /// </summary>
    private class CzechDashboardLocalizer : DevExpress.DashboardCommon.Localization.DashboardLocalizer
    {
        public override string GetLocalizedString(DevExpress.DashboardCommon.Localization.DashboardStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            return TranslateFromResources(id, "DevExpress.DashboardCommon.LocalizationRes", base.GetLocalizedString(id));
        }
    }

    /// <summary>
    /// Resource-only spell-checker localizer reading DevExpress.XtraSpellChecker.LocalizationRes.
    /// </summary>
    private class CzechSpellCheckerLocalizer : SpellCheckerLocalizer
    {
        public override string GetLocalizedString(SpellCheckerStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            return TranslateFromResources(id, "DevExpress.XtraSpellChecker.LocalizationRes", base.GetLocalizedString(id));
        }
    }

    /// <summary>
    /// Resource-only diagram localizer reading DevExpress.Diagram.Core.LocalizationRes.
    /// </summary>
    private class CzechDiagramLocalizer : DevExpress.Diagram.Core.Localization.DiagramControlLocalizer
    {
        public override string GetLocalizedString(DevExpress.Diagram.Core.Localization.DiagramControlStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            return TranslateFromResources(id, "DevExpress.Diagram.Core.LocalizationRes", base.GetLocalizedString(id));
        }
    }

    /// <summary>
    /// Resource-only map localizer reading DevExpress.Map.LocalizationRes.
    /// </summary>
    private class CzechMapLocalizer : DevExpress.Map.Localization.MapLocalizer
    {
        public override string GetLocalizedString(DevExpress.Map.Localization.MapStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            return TranslateFromResources(id, "DevExpress.Map.LocalizationRes", base.GetLocalizedString(id));
        }
    }

    /// <summary>
    /// Resource-only gauges localizer for GaugesCoreStringId, reading
    /// DevExpress.XtraGauges.Core.LocalizationRes.
    /// </summary>
    private class CzechGaugesCoreLocalizer : DevExpress.XtraGauges.Core.Localization.GaugesCoreLocalizer
    {
        public override string GetLocalizedString(DevExpress.XtraGauges.Core.Localization.GaugesCoreStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            return TranslateFromResources(id, "DevExpress.XtraGauges.Core.LocalizationRes", base.GetLocalizedString(id));
        }
    }

    /// <summary>
    /// Resource-only localizer for gauge presets, reading
    /// DevExpress.XtraGauges.Presets.LocalizationRes; it is cached separately from the gauges core
    /// resources because the base names differ.
    /// </summary>
    private class CzechGaugesPresetsLocalizer : DevExpress.XtraGauges.Presets.Localization.GaugesPresetsLocalizer
    {
        public override string GetLocalizedString(DevExpress.XtraGauges.Presets.Localization.GaugesPresetsStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            return TranslateFromResources(id, "DevExpress.XtraGauges.Presets.LocalizationRes", base.GetLocalizedString(id));
        }
    }

    /// <summary>
    /// Resource-only report localizer with keys of the form "ReportStringId.&lt;member&gt;" in
    /// DevExpress.XtraReports.LocalizationRes.
    /// </summary>
    private class CzechReportLocalizer : ReportLocalizer
    {
        public override string GetLocalizedString(ReportStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            return TranslateFromResources(id, "DevExpress.XtraReports.LocalizationRes", base.GetLocalizedString(id));
        }
    }

    /// <summary>
    /// Overrides the lookup for ReportBoxDesignerStringId and reads the same resource base as
    /// CzechReportLocalizer; its keys start with "ReportBoxDesignerStringId.", so the two enums
    /// never read each other's entries.
    /// </summary>
    private class CzechReportDesignerLocalizer : ReportDesignerLocalizer
    {
        public override string GetLocalizedString(ReportBoxDesignerStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            // A report designer id with no satellite entry falls back to Translate on its base
            // text, as in every other localizer here.
            return TranslateFromResources(id, "DevExpress.XtraReports.LocalizationRes", base.GetLocalizedString(id));
        }
    }

    /// <summary>
    /// Resource-only localizer for shared office strings, reading
    /// DevExpress.Office.LocalizationRes.
    /// </summary>
    private class CzechOfficeLocalizer : DevExpress.Office.Localization.OfficeLocalizer
    {
        public override string GetLocalizedString(DevExpress.Office.Localization.OfficeStringId id)
        {
            if (!IsCzechUiCulture())
            {
                return base.GetLocalizedString(id);
            }

            // If both the satellite and Translate miss, the base library string is returned
            // unchanged.
            return TranslateFromResources(id, "DevExpress.Office.LocalizationRes", base.GetLocalizedString(id));
        }
    }
}
