/*
 * Imports bank statements and payment breakdowns into bank documents and their rows. Most public
 * entry points pass a log label and a lambda to SpustImport. The lambda calls a Core parser, and
 * the protocol text travels by ref from the caller to the parser and back. When a parser returns
 * false, the protocol is logged as invalid input. GPC imports pick a parser variant, and an
 * optional second variant, from the account's ABO type. The MT940 reader suspends the document's
 * row change events while it adds rows and resumes them in a finally block.
 */
using Torravio.Framework;
using DevExpress.Pdf;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using System.Drawing.Imaging;


namespace Alvilia.Aplikace;

public static partial class BLBanka
{
    /// <summary>
    /// Text that the MT940 core appends to protokol reaches the caller's Protokol, because
    /// SpustImport passes it along by ref. The first string is only the label used in the log entry
    /// on failure.
    /// </summary>
    public static bool NactiVypisPKO(BankovniDoklad bankovniDoklad, string jmenoSouborMT940, ref string Protokol)
        => SpustImport(
            "NactiVypisPKO",
            ref Protokol,
            (ref string protokol) => NactiVypisPKOCore(
                bankovniDoklad,
                jmenoSouborMT940,
                ref protokol));


    /// <summary>
    /// Shares the two-phase STA core with the ING CZ and Unicredit imports; only the VariantaSta
    /// argument differs.
    /// </summary>
    public static bool NactiVypisIngPl(BankovniDoklad bankovniDoklad, string jmenoSouborSTA, ref string Protokol)
        => SpustImport(
            "NactiVypisIngPl",
            ref Protokol,
            (ref string protokol) => NactiVypisStaDvoufazoveCore(
                bankovniDoklad,
                jmenoSouborSTA,
                VariantaSta.IngPl,
                ref protokol));

    /// <summary>
    /// Same STA core as the ING PL import, with the IngCz variant.
    /// </summary>
    public static bool NactiVypisIngCz(BankovniDoklad bankovniDoklad, string jmenoSouborSTA, ref string Protokol)
        => SpustImport(
            "NactiVypisIngCz",
            ref Protokol,
            (ref string protokol) => NactiVypisStaDvoufazoveCore(
                bankovniDoklad,
                jmenoSouborSTA,
                VariantaSta.IngCz,
                ref protokol));

    /// <summary>
    /// Same STA core, with the Unicredit variant. The Unicredit GPC import further down is a
    /// separate path.
    /// </summary>
    public static bool NactiVypisUnicredit(BankovniDoklad bankovniDoklad, string jmenoSouborSTA, ref string Protokol)
        => SpustImport(
            "NactiVypisUnicredit",
            ref Protokol,
            (ref string protokol) => NactiVypisStaDvoufazoveCore(
                bankovniDoklad,
                jmenoSouborSTA,
                VariantaSta.Unicredit,
                ref protokol));

    /// <summary>
    /// Santander CSV statements have their own two-phase core.
    /// </summary>
    public static bool NactiVypisSantanderPL(BankovniDoklad bankovniDoklad, string jmenoSouborCSV, ref string Protokol)
        => SpustImport(
            "NactiVypisSantanderPL",
            ref Protokol,
            (ref string protokol) => NactiVypisSantanderPLDvoufazoveCore(
                bankovniDoklad,
                jmenoSouborCSV,
                ref protokol));

    /// <summary>
    /// Calls its own CSOB core rather than NactiVypisGpc, so the account's ABO type is not
    /// consulted here.
    /// </summary>
    public static bool NactiVypisCSOB(BankovniDoklad bankovniDoklad, string jmenoSouborGPC, ref string Protokol)
        => SpustImport(
            "NactiVypisCSOB",
            ref Protokol,
            (ref string protokol) => NactiVypisCSOBCore(
                bankovniDoklad,
                jmenoSouborGPC,
                ref protokol));

    /// <summary>
    /// Forwards to NactiVypisGpc. The parser is therefore chosen by the account's ABO type, not by
    /// which entry point was called, and failures are logged as "NactiVypisGpc".
    /// </summary>
    public static bool NactiVypisMoneta(BankovniDoklad bankovniDoklad, string jmenoSouborGPC, ref string Protokol)
        => NactiVypisGpc(bankovniDoklad, jmenoSouborGPC, ref Protokol);

    /// <summary>
    /// Same as the Moneta entry point: the ABO type of the account decides the GPC variant.
    /// </summary>
    public static bool NactiVypisUnicreditGpc(BankovniDoklad bankovniDoklad, string jmenoSouborGPC, ref string Protokol)
        => NactiVypisGpc(bankovniDoklad, jmenoSouborGPC, ref Protokol);

    /// <summary>
    /// CITFIN CSV statements go through their own two-phase core.
    /// </summary>
    public static bool NactiVypisCITFIN(BankovniDoklad bankovniDoklad, string jmenoSouborCSV, ref string Protokol)
        => SpustImport(
            "NactiVypisCITFIN",
            ref Protokol,
            (ref string protokol) => NactiVypisCitfinDvoufazoveCore(
                bankovniDoklad,
                jmenoSouborCSV,
                ref protokol));

    /// <summary>
    /// Another alias of NactiVypisGpc, with the same account-driven choice of variant.
    /// </summary>
    public static bool NactiVypisKB(BankovniDoklad bankovniDoklad, string jmenoSouborGPC, ref string Protokol)
        => NactiVypisGpc(bankovniDoklad, jmenoSouborGPC, ref Protokol);

    /// <summary>
    /// The file format is left entirely to NactiVypisPlatebCore.
    /// </summary>
    public static bool NactiVypisPlateb(BankovniDoklad bankovniDoklad, string jmenoSouboru, ref string Protokol)
        => SpustImport(
            "NactiVypisPlateb",
            ref Protokol,
            (ref string protokol) => NactiVypisPlatebCore(
                bankovniDoklad,
                jmenoSouboru,
                ref protokol));

    /// <summary>
    /// Resolves both GPC variants before the import starts, then hands them to the GPC core inside
    /// SpustImport.
    /// </summary>
    public static bool NactiVypisGpc(BankovniDoklad bankovniDoklad, string jmenoSouborGPC, ref string Protokol)
    {
        // With no bank account on the document, the type defaults to ABO_GPC_AUTOMATICKY. That
        // yields AboEdicni first and AboVnitrni as the second variant.
        TypABOEnum typAbo = bankovniDoklad.BankovniUcet?.TypABO ?? TypABOEnum.ABO_GPC_AUTOMATICKY;
        // This runs outside SpustImport. An ABO type with no mapping throws here, and nothing is
        // logged through ZalogujChybuVstupu.
        VariantaGpc variantaGpc = DejVariantuGpcPodleTypuAbo(typAbo);
        // Null for every type that has no second variant. The core receives it unchanged.
        VariantaGpc? zalozniVariantaGpc = DejZalozniVariantuGpcPodleTypuAbo(typAbo);

        return SpustImport(
            "NactiVypisGpc",
            ref Protokol,
            (ref string protokol) => NactiVypisGpcCore(
                bankovniDoklad,
                jmenoSouborGPC,
                variantaGpc,
                zalozniVariantaGpc,
                ref protokol));
    }

    /// <summary>
    /// Maps an account's ABO type to a GPC parser variant. The automatic and edition types of one
    /// bank share the edition variant, and Test_KM is treated like generic ABO automatic.
    /// </summary>
    internal static VariantaGpc DejVariantuGpcPodleTypuAbo(TypABOEnum typAbo)
    {
        switch (typAbo)
        {
            case TypABOEnum.KB_KM:
                return VariantaGpc.Kb;
            case TypABOEnum.CSOB_KM:
                return VariantaGpc.Csob;
            case TypABOEnum.FIO_GPC:
                return VariantaGpc.Fio;
            case TypABOEnum.MONETA_ABO_IPB:
                return VariantaGpc.MonetaAboIpb;
            case TypABOEnum.MONETA_ABO_KB:
                return VariantaGpc.MonetaAboKb;
            case TypABOEnum.UNICREDIT_GPC:
                return VariantaGpc.UnicreditGemini;
            case TypABOEnum.CESKA_SPORITELNA_GPC_VNITRNI:
                return VariantaGpc.CeskaSporitelnaVnitrni;
            case TypABOEnum.CESKA_SPORITELNA_GPC_AUTOMATICKY:
            case TypABOEnum.CESKA_SPORITELNA_GPC_EDICNI:
                return VariantaGpc.CeskaSporitelnaEdicni;
            case TypABOEnum.AIR_BANK_GPC:
                return VariantaGpc.AirBank;
            case TypABOEnum.RAIFFEISENBANK_GPC_VNITRNI:
                return VariantaGpc.RaiffeisenbankVnitrni;
            case TypABOEnum.RAIFFEISENBANK_GPC_AUTOMATICKY:
            case TypABOEnum.RAIFFEISENBANK_GPC_EDICNI:
                return VariantaGpc.RaiffeisenbankEdicni;
            case TypABOEnum.ABO_GPC_VNITRNI:
                return VariantaGpc.AboVnitrni;
            case TypABOEnum.Test_KM:
            case TypABOEnum.ABO_GPC_AUTOMATICKY:
            case TypABOEnum.ABO_GPC_EDICNI:
                return VariantaGpc.AboEdicni;
            default:
                // Any ABO type not listed, including non-GPC types, ends the import attempt with
                // this exception.
                throw new ArgumentOutOfRangeException(nameof(typAbo), typAbo, "ABO typ nemá přiřazený GPC parser.");
        }
    }

    /// <summary>
    /// Gives the second GPC variant for the automatic types only. It is always the internal variant
    /// of the same bank, for example CESKA_SPORITELNA_GPC_AUTOMATICKY gives CeskaSporitelnaEdicni
    /// first and CeskaSporitelnaVnitrni second.
    /// </summary>
    internal static VariantaGpc? DejZalozniVariantuGpcPodleTypuAbo(TypABOEnum typAbo)
    {
        if (typAbo == TypABOEnum.CESKA_SPORITELNA_GPC_AUTOMATICKY)
        {
            return VariantaGpc.CeskaSporitelnaVnitrni;
        }

        if (typAbo == TypABOEnum.RAIFFEISENBANK_GPC_AUTOMATICKY)
        {
            return VariantaGpc.RaiffeisenbankVnitrni;
        }

        if (typAbo == TypABOEnum.Test_KM || typAbo == TypABOEnum.ABO_GPC_AUTOMATICKY)
        {
            return VariantaGpc.AboVnitrni;
        }

        // Explicit edition or internal types, and every other bank, get no second variant.
        return null;
    }

/// <summary>
/// Returns void, so SpustImport's result is discarded, but a false result from the core is still
/// logged. The optional transaction ID and new VS are passed through unchanged.
/// </summary>
public static void NactiPohybyFioXML(BankovniDoklad bankovniDoklad, string jmenoSouborXML, ref string Protokol, bool operativa, long CisloDokladuOperativy, string jenTransakceID = null, string novyVS = null)
        => SpustImport(
            "NactiPohybyFioXML",
            ref Protokol,
            (ref string protokol) => NactiPohybyFioXMLCore(
                bankovniDoklad,
                jmenoSouborXML,
                ref protokol,
                operativa,
                CisloDokladuOperativy,
                jenTransakceID,
                novyVS));
    /// <summary>
    /// Void wrapper over ZkusNacistPohybySBAXML that drops its bool result.
    /// </summary>
    public static void NactiPohybySBAXML(BankovniDoklad bankovniDoklad, string jmenoSouborXML, ref string Protokol)
        => ZkusNacistPohybySBAXML(bankovniDoklad, jmenoSouborXML, ref Protokol);

    /// <summary>
    /// Gives the caller the success flag. The log label matches the void wrapper's name, so both
    /// log failures the same way.
    /// </summary>
    public static bool ZkusNacistPohybySBAXML(BankovniDoklad bankovniDoklad, string jmenoSouborXML, ref string Protokol)
    {
        return SpustImport(
            "NactiPohybySBAXML",
            ref Protokol,
            (ref string protokol) => NactiPohybySBAXMLCore(
                bankovniDoklad,
                jmenoSouborXML,
                ref protokol));
    }

    /// <summary>
    /// Breakdown imports work on a single statement row rather than a whole document. Each one
    /// follows the same SpustImport pattern as the statement imports.
    /// </summary>
    public static bool NactiRozpisShenker(RadekBankovnihoDokladu radekBV, string jmenoSouborCSV, ref string Protokol)
        => SpustImport(
            "NactiRozpisShenker",
            ref Protokol,
            (ref string protokol) => NactiRozpisShenkerCore(
                radekBV,
                jmenoSouborCSV,
                ref protokol));

    /// <summary>
    /// GoPay XML breakdowns use a two-phase core.
    /// </summary>
    public static bool NactiRozpisGOPAY(RadekBankovnihoDokladu radekBV, string jmenoSouborXML, ref string Protokol)
        => SpustImport(
            "NactiRozpisGOPAY",
            ref Protokol,
            (ref string protokol) => NactiRozpisGoPayDvoufazoveCore(
                radekBV,
                jmenoSouborXML,
                ref protokol));

    /// <summary>
    /// A single entry point covers the PayU and PayPro formats, both served by the PayU core.
    /// </summary>
    public static bool NactiRozpisPAYU_PAYPRO(RadekBankovnihoDokladu radekBV, string jmenoSouborCSV, ref string Protokol)
        => SpustImport(
            "NactiRozpisPAYU_PAYPRO",
            ref Protokol,
            (ref string protokol) => NactiRozpisPayUDvoufazoveCore(
                radekBV,
                jmenoSouborCSV,
                ref protokol));

    /// <summary>
    /// PayPal CSV breakdown, with its own core.
    /// </summary>
    public static bool NactiRozpisPayPal(RadekBankovnihoDokladu radekBV, string jmenoSouborCSV, ref string Protokol)
        => SpustImport(
            "NactiRozpisPayPal",
            ref Protokol,
            (ref string protokol) => NactiRozpisPayPalCore(
                radekBV,
                jmenoSouborCSV,
                ref protokol));

    /// <summary>
    /// ComGate CSV breakdown, two-phase core.
    /// </summary>
    public static bool NactiRozpisComGate(RadekBankovnihoDokladu radekBV, string jmenoSouborCSV, ref string Protokol)
        => SpustImport(
            "NactiRozpisComGate",
            ref Protokol,
            (ref string protokol) => NactiRozpisComGateDvoufazoveCore(
                radekBV,
                jmenoSouborCSV,
                ref protokol));

    /// <summary>
    /// GLS CSV breakdown, two-phase core.
    /// </summary>
    public static bool NactiRozpisGLS(RadekBankovnihoDokladu radekBV, string jmenoSouborCSV, ref string Protokol)
        => SpustImport(
            "NactiRozpisGLS",
            ref Protokol,
            (ref string protokol) => NactiRozpisGlsDvoufazoveCore(
                radekBV,
                jmenoSouborCSV,
                ref protokol));

    /// <summary>
    /// InPost CSV breakdown, two-phase core.
    /// </summary>
    public static bool NactiRozpisInPost(RadekBankovnihoDokladu radekBV, string jmenoSouborCSV, ref string Protokol)
        => SpustImport(
            "NactiRozpisInPost",
            ref Protokol,
            (ref string protokol) => NactiRozpisInPostDvoufazoveCore(
                radekBV,
                jmenoSouborCSV,
                ref protokol));

    /// <summary>
    /// Global Payment flat-file breakdown.
    /// </summary>
    public static bool NactiRozpisGlobalPayment(RadekBankovnihoDokladu radekBV, string jmenoSouborFLAT, ref string Protokol)
        => SpustImport(
            "NactiRozpisGlobalPayment",
            ref Protokol,
            (ref string protokol) => NactiRozpisGlobalPaymentCore(
                radekBV,
                jmenoSouborFLAT,
                ref protokol));

    /// <summary>
    /// KB SmartPay CSV breakdown, two-phase core.
    /// </summary>
    public static bool NactiRozpisKBSmartPay(RadekBankovnihoDokladu radekBV, string jmenoSouborCSV, ref string Protokol)
        => SpustImport(
            "NactiRozpisKBSmartPay",
            ref Protokol,
            (ref string protokol) => NactiRozpisKbSmartPayDvoufazoveCore(
                radekBV,
                jmenoSouborCSV,
                ref protokol));

    /// <summary>
    /// CSOB card XML breakdown.
    /// </summary>
    public static bool NactiRozpisCSOBCards(RadekBankovnihoDokladu radekBV, string jmenoSouborXML, ref string Protokol)
        => SpustImport(
            "NactiRozpisCSOBCards",
            ref Protokol,
            (ref string protokol) => NactiRozpisCSOBCardsCore(
                radekBV,
                jmenoSouborXML,
                ref protokol));

    /// <summary>
    /// The EMAG spreadsheet import and the two Hungarian EMAG parts each have their own core and
    /// their own log label.
    /// </summary>
    public static bool NactiRozpis_EMAG(RadekBankovnihoDokladu radekBV, string jmenoSouborXLS, ref string Protokol)
        => SpustImport(
            "NactiRozpis_EMAG",
            ref Protokol,
            (ref string protokol) => NactiRozpisEmagDvoufazoveCore(
                radekBV,
                jmenoSouborXLS,
                ref protokol));

    /// <summary>
    /// First part of the Hungarian EMAG breakdown. It is separate from part 2, and the caller
    /// decides which part a file belongs to.
    /// </summary>
    public static bool NactiRozpis_EMAG_HU_part1(RadekBankovnihoDokladu radekBV, string jmenoSouborXLS, ref string Protokol)
        => SpustImport(
            "NactiRozpis_EMAG_HU_part1",
            ref Protokol,
            (ref string protokol) => NactiRozpisEmagHu1DvoufazoveCore(
                radekBV,
                jmenoSouborXLS,
                ref protokol));

    /// <summary>
    /// Second part of the Hungarian EMAG breakdown.
    /// </summary>
    public static bool NactiRozpis_EMAG_HU_part2(RadekBankovnihoDokladu radekBV, string jmenoSouborXLS, ref string Protokol)
        => SpustImport(
            "NactiRozpis_EMAG_HU_part2",
            ref Protokol,
            (ref string protokol) => NactiRozpisEmagHu2DvoufazoveCore(
                radekBV,
                jmenoSouborXLS,
                ref protokol));

    /// <summary>
    /// Kaufland CSV breakdown.
    /// </summary>
    public static bool NactiRozpis_Kaufland(RadekBankovnihoDokladu radekBV, string jmenoSouborCSV, ref string Protokol)
        => SpustImport(
            "NactiRozpis_Kaufland",
            ref Protokol,
            (ref string protokol) => NactiRozpis_KauflandCore(
                radekBV,
                jmenoSouborCSV,
                ref protokol));

    /// <summary>
    /// Generic CSV breakdown, with the layout handled by NactiRozpis_CSVCore.
    /// </summary>
    public static bool NactiRozpis_CSV(RadekBankovnihoDokladu radekBV, string jmenoSouborCSV, ref string Protokol)
        => SpustImport(
            "NactiRozpis_CSV",
            ref Protokol,
            (ref string protokol) => NactiRozpis_CSVCore(
                radekBV,
                jmenoSouborCSV,
                ref protokol));

    /// <summary>
    /// DPD spreadsheet breakdown, two-phase core.
    /// </summary>
    public static bool NactiRozpisDPD(RadekBankovnihoDokladu radekBV, string jmenoSouborXLS, ref string Protokol)
        => SpustImport(
            "NactiRozpisDPD",
            ref Protokol,
            (ref string protokol) => NactiRozpisDpdDvoufazoveCore(
                radekBV,
                jmenoSouborXLS,
                ref protokol));

    /// <summary>
    /// Public helpers from here on forward straight to their Core methods without SpustImport.
    /// Their handling of null or malformed input is that of the Core code, and their failures are
    /// not logged here.
    /// </summary>
    public static string GetNumberFromString(string sLongString, int iLimitNumbers)
        => GetNumberFromStringCore(sLongString, iLimitNumbers);

    public static string ZiskatVS(string text)
        => ZiskatVSCore(text);

    /// <summary>
    /// The MT940 reader uses this to cut variable symbols to 90 characters.
    /// </summary>
    public static string Truncate(string value, int length)
        => TruncateCore(value, length);

    /// <summary>
    /// Cell helpers take a DevExpress worksheet with row and column indexes as the Core methods
    /// expect them.
    /// </summary>
    public static string NactiBunkuJakoText(DevExpress.Spreadsheet.Worksheet ws, int row, int col)
        => NactiBunkuJakoTextCore(ws, row, col);

    public static bool NactiDatumZBunky(DevExpress.Spreadsheet.Worksheet ws, int row, int col, out DateTime datum)
        => NactiDatumZBunkyCore(ws, row, col, out datum);

    /// <summary>
    /// Returns false instead of throwing when the text is not a number; value is then whatever the
    /// Core method leaves in it.
    /// </summary>
    public static bool ParseDecimalSmart(string input, out decimal value)
        => ParseDecimalSmartCore(input, out value);

    /// <summary>
    /// The separator defaults to a semicolon.
    /// </summary>
    public static List<string> SplitCsvLineSmart(string line, char separator = ';')
        => SplitCsvLineSmartCore(line, separator);

    public static string GetLeadingInt(string input)
        => GetLeadingIntCore(input);

    /// <summary>
    /// The asynchronous imports below are plain forwards and bypass SpustImport, so no
    /// invalid-input log entry is written for them here.
    /// </summary>
    public static Task<PrubehBehuUlohy> ImportOperativniBanky2()
        => ImportOperativniBanky2Core();

    public static Task ImportOperativniBanky(PrubehBehuUlohy prubeh)
        => ImportOperativniBankyCore(prubeh);

    /// <summary>
    /// The optional statement ID and new VS are passed through to the Core method as given.
    /// </summary>
    public static Task<Tuple<BankovniDoklad, string>> Import_fio_xml(
        string url, string pdf, string kodradyBV, int vypisCislo, string idVypisu = null, string novyVS = null)
        => Import_fio_xmlCore(url, pdf, kodradyBV, vypisCislo, idVypisu, novyVS);

    /// <summary>
    /// Runs one import delegate and logs its failure. ImportFunction takes the protocol by ref,
    /// which is why every lambda declares ref string protokol. Exceptions from the delegate are not
    /// caught here and propagate to the caller unlogged.
    /// </summary>
    private static bool SpustImport(
        string nazevImportu,
        ref string protokol,
        ImportFunction import)
    {
        // The delegate may append to or replace protokol. What gets logged is the value after the
        // call.
        bool importOK = import(ref protokol);
        if (!importOK)
        {
            ZalogujChybuVstupu(nazevImportu, protokol);
        }

        return importOK;
    }

    /// <summary>
    /// Writes a SysVys event titled with the import name plus " - neplatná vstupní data", with the
    /// protocol as its detail. A null protocol is logged as an empty string.
    /// </summary>
    private static void ZalogujChybuVstupu(string nazevImportu, string? protokol)
    {
        Torravio.Framework.SupervisorCore.LogEvent(
            nazevImportu + " - neplatná vstupní data",
            protokol ?? string.Empty,
            LogSeverityEnum.SysVys);
    }

    /// <summary>
    /// Joins a message onto the protocol with a newline. An empty or whitespace-only protocol is
    /// dropped rather than kept: "" with "A" gives "A", and "X" with "A" gives "X", a newline, then
    /// "A".
    /// </summary>
    private static string PripojDoProtokolu(string protokol, string zprava)
    {
        if (string.IsNullOrWhiteSpace(protokol))
        {
            return zprava;
        }

        return protokol + Environment.NewLine + zprava;
    }

    /// <summary>
    /// Reads an MT940 statement line by line and fills in the header, balances and rows of the bank
    /// document. The method returns false when the statement belongs to another account or the
    /// user declines a duplicate statement, and true otherwise when no exception occurs.
    /// </summary>
    private static bool NactiVypisPKOCore(BankovniDoklad bankovniDoklad, string jmenoSouborMT940, ref string Protokol)
    {              
        // Set to true only right after the row events are suspended, so the finally block resumes
        // them only when they were actually suspended.
        bool ok = false;
        //Kontrola zdali se nenačetl stejný výpis 

        try
        {     
            DatovyProstor XPSpace = bankovniDoklad.DatovyProstor;

            // A null protocol is normalised to an empty string so the header below can be
            // appended.
            if (Protokol == null)
            {
                Protokol = "";
            }

            // The header names the source file and ends with a blank line before any later
            // messages.
            Protokol += string.Format("Načtení bankovního výpisu {0}Zdrojový soubor: {1}{2}", Environment.NewLine, jmenoSouborMT940, Environment.NewLine + Environment.NewLine);
            var druhCrPrijemHotove = XPSpace.Query<DruhPohybuBanky>().Where(x => x.Strana == StranaBankovniTransakceEnum.Příjem && x.JeUhradaSalda).FirstOrDefault();
            var druhDrVydejHotove = XPSpace.Query<DruhPohybuBanky>().Where(x => x.Strana == StranaBankovniTransakceEnum.Výdej && x.JeUhradaSalda).FirstOrDefault();

            // The statement is read as code page 852 text, line by line.
            using (StreamReader textReader = new StreamReader(jmenoSouborMT940, System.Text.Encoding.GetEncoding(852)))
            {
                string Data;
                // Collects the ~20 to ~27 text lines of the current row until the ~38 line copies
                // it into radek.Text.
                string sMT = "";
                decimal cast;
                int iDelka;
                int iRef;
                StranaBankovniTransakceEnum strana = default;
                DateTime datumTemp = DateTime.MinValue;
                // Set to "PKO" only by a ":20:" line whose remainder is exactly "MT940". If ":25:"
                // comes before it, the account check is skipped.
                string Uhrada = "";
                string sVS;
                string mujUcet;

                // The statement number from ":28C" is also used for the duplicate search below.
                int VypisCislo = 0;
                DateTime DatumPocatecniho, Datum;
                decimal Zustatek = 0, zustatekKonec = 0;

                // Row change events stay suspended while rows are added, until the finally block.
                bankovniDoklad.Radky.SuspendChangedEvents();
                ok = true;
                Torravio.Framework.SupervisorCore.ShowWaitWindow("Načítám pohyby z banky");
                // The current transaction row. The "~" lines that follow a ":61:" line are applied
                // to it.
                RadekBankovnihoDokladu radek = null;
                Mena mena = bankovniDoklad.Mena;
                // Stays empty for the national currency. For foreign currency it is filled once
                // the ":60F" line gives the statement date.
                var kurzovniListky = new List<KurzovniListek>();
                while (!textReader.EndOfStream)
                {
                    string line = textReader.ReadLine();
                    // Blank lines and lines under three characters are skipped. This guarantees at
                    // least three characters for the Data.Substring(0, 3) checks below.
                    if (string.IsNullOrWhiteSpace(line) || line.Length < 3)
                    {
                        continue;
                    }

                    // Data holds the first four characters, or all three of a three-character
                    // line. It serves as the tag, e.g. ":61:" or "~20".
                    if (line.Length < 4) Data = line.Substring(0, line.Length);
                    else Data = line.Substring(0, 4);
                    //Kontroluji zda je to platný soubor MT940
                    if (Data == ":20:" && line.SubstringEx(4) == "MT940") { Uhrada = "PKO"; }
                    if (Data == ":25:" && Uhrada == "PKO")                   //Je to můj účet?
                    {
                        // Only ":25:/" followed by the account is compared. A ":25:" line without
                        // the slash is accepted without any check.
                        if (line.Substring(4, 1) == "/")
                        {
                            mujUcet = line.Substring(5, line.Length - 5);
                            // When the IBAN does not match, the import stops and returns false.
                            if (mujUcet != null && bankovniDoklad.BankovniUcet.IBAN != mujUcet)
                            {                 //Jestliže ne, tak dobrý večer
                                return false;
                            }
                        }
                    }
                    // The tag ":28C:" takes five characters, so the number starts at position 5. A
                    // value that is not a number or exceeds Int16 throws out of the method.
                    if (Data == ":28C")       //Číslo bankovního výpisu
                    {
                        VypisCislo = Convert.ToInt16(line.SubstringEx(5));
                        bankovniDoklad.VypisCislo = VypisCislo;
                        if (bankovniDoklad.Rada != null && VypisCislo > 0)
                        {
                            // Looks for another document in the same series with the same
                            // statement number, excluding this document itself.
                            string cislo = bankovniDoklad.DatovyProstor.Session.Query<BankovniDoklad>().Where(x => x.VypisCislo == VypisCislo && x.Rada.Oid == bankovniDoklad.Rada.Oid && x.Oid != bankovniDoklad.Oid).FirstOrDefault()?.ThisString;
                            if (!string.IsNullOrWhiteSpace(cislo))
                            {

                                // Answering No stops the import and returns false.
                                if (Torravio.Framework.SupervisorCore.ShowDialogMessage(
                                        $"DUPLICITA!{Environment.NewLine}Bankovní výpis číslo {VypisCislo}{Environment.NewLine}již existuje na dokladu {cislo}{Environment.NewLine}Přesto načíst?",
                                        "Upozornění",
                                        Torravio.Framework.SupervisorCore.AXDialogButtons.YesNo, Torravio.Framework.SupervisorCore.AXDialogIcons.Warning
                                    ) == Torravio.Framework.SupervisorCore.AXDialogResultEnum.No)
                                    return false;
                            }
                        }
                    }
                    // Layout: position 5 is the C/D mark and positions 6–11 a YYMMDD date, with
                    // 2000 added to the year. The amount is read from position 15. An impossible
                    // date becomes DateTime.MinValue.
                    if (Data == ":60F")         //Datum počátečního zůstatku
                    {
                        int rok = Convert.ToInt16(line.Substring(6, 2)) + 2000;
                        int mesic = Convert.ToInt16(line.Substring(8, 2));
                        int den = Convert.ToInt16(line.Substring(10, 2));
                        try
                        {
                            DatumPocatecniho = new DateTime(rok, mesic, den);
                        }
                        catch
                        {
                            DatumPocatecniho = DateTime.MinValue;
                        }

                        bankovniDoklad.Datum = DatumPocatecniho;
                        if (!mena.JeNarodniMena)
                        {
                            // Loads once every rate list whose validity ends on or after the
                            // statement start. Each row later picks the list covering its own date
                            // from this list.
                            kurzovniListky = XPSpace.Query<KurzovniListek>().Where(x =>  x.DatumDo >= bankovniDoklad.Datum).ToList();
                        }
                        Zustatek = Convert.ToDecimal(line.SubstringEx(15));
                        // A "D" at position 5 marks a debit balance, which is stored as negative,
                        // for example 1500.00 becomes -1500.00.
                        if (line.Substring(5, 1) == "D") Zustatek = -Zustatek;
                        bankovniDoklad.PocatecniZustatek = Zustatek;
                    }

                    // Same layout as ":60F". It sets the end date and the closing balance, negated
                    // on "D".
                    if (Data == ":62F")         //Datum konečného zůstatku
                    {
                        int rok = Convert.ToInt16(line.Substring(6, 2)) + 2000;
                        int mesic = Convert.ToInt16(line.Substring(8, 2));
                        int den = Convert.ToInt16(line.Substring(10, 2));
                        try
                        {
                            Datum = new DateTime(rok, mesic, den);
                        }
                        catch
                        {
                            Datum = DateTime.MinValue;
                        }

                        bankovniDoklad.DatumDo = Datum;
                        // For a statement spanning several days, the start date moves one day
                        // forward, e.g. start D and end D+3 give start D+1. Row dates earlier than
                        // that are clamped to it below.
                        if (bankovniDoklad.Datum < bankovniDoklad.DatumDo)
                        {
                            bankovniDoklad.Datum = bankovniDoklad.Datum.AddDays(1);
                        }


                        zustatekKonec = Convert.ToDecimal(line.SubstringEx(15));
                        if (line.Substring(5, 1) == "D") zustatekKonec = -zustatekKonec;
                        bankovniDoklad.Konecnyzustatek = zustatekKonec;
                    }

                    // Layout: positions 4–9 hold the YYMMDD value date and position 14 the mark.
                    // "C" gives an income row and any other mark an expense. The amount runs from
                    // position 15 to the first "N".
                    if (Data == ":61:")             //Radek transakce
                    {
                        if (line.Substring(14, 1) == "C") strana = StranaBankovniTransakceEnum.Příjem; else strana = StranaBankovniTransakceEnum.Výdej;
                        // For a single-day statement every row takes the document date without
                        // parsing its own.
                        if (bankovniDoklad.Datum == bankovniDoklad.DatumDo)
                        {
                            datumTemp = bankovniDoklad.Datum;
                        }
                        else
                        {
                            int rok = Convert.ToInt16(line.Substring(4, 2)) + 2000;
                            int mesic = Convert.ToInt16(line.Substring(6, 2));
                            int den = Convert.ToInt16(line.Substring(8, 2));
                            try
                            {
                                datumTemp = new DateTime(rok, mesic, den);
                            }
                            catch
                            {
                                datumTemp = DateTime.MinValue;
                            }

                            // Rows dated before the (possibly shifted) start date are moved onto
                            // it.
                            if (datumTemp < bankovniDoklad.Datum)
                            {
                                datumTemp = bankovniDoklad.Datum;
                            }

                        }

                        iRef = line.IndexOf("N");
                        // Dots are replaced with commas before the conversion, e.g. "123.45"
                        // becomes "123,45".
                        cast = Convert.ToDecimal(line.Substring(15, iRef - 15).Replace(".", ","));
                        // Zero amounts produce no row. Any "~" lines that follow are then ignored.
                        if (cast == 0) { radek = null; continue; }

                        // The bank transaction ID is the text after the last "NONREF//" in the
                        // line.
                        iDelka = line.LastIndexOf("NONREF//");
                        // The row is created in the document's own data space and added at once,
                        // so the ~ lines that follow fill an attached row.
                        radek = new RadekBankovnihoDokladu((AXSpace)XPSpace);
                        bankovniDoklad.Radky.Add(radek);
                        radek.Datum = datumTemp;
                        // The rate comes from the first loaded list whose range covers the row
                        // date and has an entry for the document's currency. Without a match
                        // KurzMeny is left unset.
                        if (!mena.JeNarodniMena)
                        {
                            var kurzovniListek = kurzovniListky.Where(x => x.DatumOd.Date <= radek.Datum && x.DatumDo.Date >= radek.Datum).FirstOrDefault();
                            if (kurzovniListek != null)
                            {
                                var kurzMeny = kurzovniListek.Meny.Where(x => x.Mena != null && x.Mena.Oid == mena.Oid).FirstOrDefault();
                                if (kurzMeny != null)
                                {
                                    radek.KurzMeny = kurzMeny.KurzMeny;
                                }
                            }
                        }
                        radek.Strana = strana;
                        radek.Castka = cast;
                        radek.IDBankovniTransakce = line.SubstringEx(iDelka + 8);
                    }

                    // "~" lines with no current row are skipped.
                    if (radek == null) continue;

                    // "~20" restarts the collected text, so each row's text begins at its own ~20
                    // line. "~21" to "~25" append to it.
                    if (Data.Substring(0, 3) == "~20") sMT = line.SubstringEx(3);
                    if (Data.Substring(0, 3) == "~21") sMT += line.SubstringEx(3);
                    if (Data.Substring(0, 3) == "~22") sMT += line.SubstringEx(3);
                    if (Data.Substring(0, 3) == "~23") sMT += line.SubstringEx(3);
                    if (Data.Substring(0, 3) == "~24") sMT += line.SubstringEx(3);
                    if (Data.Substring(0, 3) == "~25") sMT += line.SubstringEx(3);
                    if (Data.Substring(0, 3) == "~26")
                    {
                        // "VS:" is searched anywhere in the line. Only its digits are kept, e.g.
                        // "VS:00123/X" gives "00123", or "123" when BankaDeleteFirstZeroFromVS is
                        // set. A digit run beyond Int64 throws on that conversion.
                        if (line.IndexOf("VS:") > 0)
                        {
                            sVS = new string(line.SubstringEx(line.IndexOf("VS:")).Where(char.IsDigit).ToArray());
                            if (sVS.Length > 0 && SupervisorKlasikCore.Nastaveni.BankaDeleteFirstZeroFromVS)
                            {
                                sVS = Convert.ToInt64(sVS).ToString();
                            }

                            // A row with a found VS is marked as a balance payment. The ~26 text
                            // is still appended to the collected text in full.
                            radek.JeUhradaSalda = true;
                            radek.VariabilniSymbol = Truncate(sVS, 90);
                        }

                        sMT += line.SubstringEx(3);
                    }
                    // An empty "~27" line adds nothing.
                    if (Data.Substring(0, 3) == "~27") if (line.SubstringEx(3).Length > 0) { sMT += line.SubstringEx(3); }
                    // "~32" and "~33" go to the row note rather than the text.
                    if (Data.Substring(0, 3) == "~32") radek.Poznamka = radek.Poznamka + line.SubstringEx(3);
                    if (Data.Substring(0, 3) == "~33") radek.Poznamka = radek.Poznamka + line.SubstringEx(3);
                    if (Data.Substring(0, 3) == "~38")
                    {
                        // A "~38" value with no slash is stored as IBAN, otherwise as the account
                        // number. Lines of four characters or fewer set neither.
                        if (line.Length > 4)
                            if (line.IndexOf("/") < 0)
                            {
                                var iban = line.SubstringEx(3);
                                if (iban != null)
                                {
                                    radek.IBAN = iban;
                                }
                            }
                            else
                            {
                                radek.CisloBU = line.SubstringEx(3);
                            }
                        // The row text is written only on a ~38 line and is cut to 250 characters,
                        // so a row whose block has no ~38 line gets no text.
                        if (sMT.Trim().Length > 250)
                        {
                            radek.Text = sMT.Trim().Substring(0, 250);
                        }
                        else
                        {
                            radek.Text = sMT.Trim();
                        }

                    }
                }
            };


            // The source file is recorded only when the whole file was read. The early returns
            // above skip this.
            bankovniDoklad.SouborSNactenymVypisem = jmenoSouborMT940;
            return true;
        }
        finally
        {
            if (ok)
            {
                // Runs on every exit after suspension, including the early false returns and
                // exceptions.
                bankovniDoklad.Radky.ResumeChangedEvents();
            }
        }
    }

}
