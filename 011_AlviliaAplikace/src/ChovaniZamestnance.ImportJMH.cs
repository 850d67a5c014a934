/*
 * Imports supplementary employee data from an Excel workbook into the ERP. The click handler loads
 * the workbook and reads a settings flag that decides whether empty cells erase values. It then
 * reads five sheets, and each sheet merges its rows into one shared dictionary of staged updates,
 * keyed by personal number. The staged updates are then applied inside one data space and saved in
 * a single call. The Read* helpers turn cells into staged values or "clear" markers, and the
 * Apply* helpers check those markers first, so a marked field is reset and not written.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Torravio.Framework;
using DevExpress.Spreadsheet;

namespace Alvilia.Aplikace;

public partial class ChovaniZamestnance
{
    private void ImportJMHZzExcelu_Clicked(object sender, EventArgs e)
    {
        using var dialog = new OpenFileDialog();
        dialog.Filter = "Excel (*.xlsx)|*.xlsx";

        // Cancelling returns before the wait window is shown, so this path needs no cleanup.
        if (dialog.ShowDialog() != DialogResult.OK)
            return;

        // From here on every exit path reaches the finally block, including the early return after
        // a failed save and any exception, so the wait window is always hidden.
        SupervisorCore.ShowWaitWindow("Import dat do ERP.");

        try
        {
            var wb = new Workbook();
            wb.LoadDocument(dialog.FileName);

            // Keyed by the personal number text, so rows for the same employee on different sheets
            // merge into one update object. If that number repeats within one sheet, later rows
            // overwrite fields set by earlier ones, and a later blank cell can add a clear marker
            // that wins when applied.
            var updates = new Dictionary<string, MujZamestnanecUpdate>();
            var warnings = new List<string>();
            var notFound = new List<string>();

            // Must run before the sheet readers, because each of them needs the flag to decide
            // whether a blank cell marks its field for clearing.
            bool mazatPrazdne = NacistMazaniPrazdnychPol(wb, warnings);

            // A missing sheet only adds a warning, so the import goes on with whatever sheets
            // exist.
            ReadSheet_ZamestnanecDoplneni(wb, updates, warnings, mazatPrazdne);
            ReadSheet_Zamestnani(wb, updates, warnings, mazatPrazdne);
            ReadSheet_Rezidenstvi(wb, updates, warnings, mazatPrazdne);
            ReadSheet_ZahranicniDopInfo(wb, updates, warnings, mazatPrazdne);
            ReadSheet_NositelPojisteni(wb, updates, warnings, mazatPrazdne);

            using (var space = new DatovyProstor())
            {
                // notFound and warnings are filled during the apply step as well; only their
                // counts reach the user in the final message.
                ApplyUpdatesToErp(space, updates, notFound, warnings);

                // If the save fails, any exception the data space holds is logged as critical, and
                // the user sees only a generic failure message. The using block still disposes the
                // space.
                if (!space.Save(true))
                {
                    if (space.Exception != null)
                        SupervisorCore.LogException(space.Exception, LogSeverityEnum.Critical);

                    MessageBox.Show("Import se nezdařil.", "Chyba");
                    return;
                }
            }

            // updates.Count is the number of distinct personal numbers read from all sheets,
            // including ones later reported as not found in the ERP.
            MessageBox.Show(
                $"Import dokončen.\n\n" +
                $"Režim mazání prázdných polí: {(mazatPrazdne ? "ANO" : "NE")}\n" +
                $"Zpracováno zaměstnanců: {updates.Count}\n" +
                $"Nenalezeno v ERP: {notFound.Count}\n" +
                $"Varování: {warnings.Count}",
                "Hotovo",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            // Covers failures in loading the file, reading the sheets and applying the updates;
            // none of them is rethrown.
            SupervisorCore.ShowException(ex);
        }
        finally
        {
            SupervisorCore.HideWaitForm();
        }
    }

    /// <summary>
    /// Looks for the settings sheet under two spellings of its name and reads the flag from cell
    /// B3. The trimmed text is compared to "ANO" ignoring case, so " ano " gives true and "Ne",
    /// empty or any other text gives false. A missing sheet adds a warning and falls back to false.
    /// </summary>
    private bool NacistMazaniPrazdnychPol(Workbook wb, List<string>? warnings)
    {
        var wsSettings = FindWorksheetByName(wb, "NASTAVENÍ") ?? FindWorksheetByName(wb, "Nastavení");
        if (wsSettings == null)
        {
            warnings?.Add("Chybí list 'NASTAVENÍ'. Používám výchozí režim NE.");
            return false;
        }

        var value = wsSettings["B3"].Value.ToString().Trim();
        return string.Equals(value, "ANO", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Returns false only when the header is absent from the column map. In that case callers leave
    /// the field completely untouched, neither set nor cleared. When the column exists but the cell
    /// is empty, it returns true with an empty string. It uses the formatted display text, trimmed.
    /// </summary>
    private bool TryGetRawCellText(Worksheet ws, int row, Dictionary<string, int> h, string header, out string raw)
    {
        raw = string.Empty;

        if (!h.TryGetValue(header, out var c))
            return false;

        raw = ws.Cells[row, c].DisplayText?.Trim() ?? string.Empty;
        return true;
    }

    /// <summary>
    /// Three outcomes: non-blank text removes any clear marker and stages the value; a blank cell
    /// with empty-erasing mode on marks the field for clearing; a blank cell with the mode off does
    /// nothing. Any text is accepted, so this reader never adds a warning.
    /// </summary>
    private void ReadTextField(
        Worksheet ws, int row, Dictionary<string, int> h, string header,
        MujZamestnanecUpdate u, string fieldName, Action<string?> setter, bool mazatPrazdne)
    {
        if (!TryGetRawCellText(ws, row, h, header, out var raw))
            return;

        if (!string.IsNullOrWhiteSpace(raw))
        {
            // Unmarking first stops a blank cell from an earlier row or sheet from erasing this
            // value when it is applied.
            u.UnmarkClear(fieldName);
            setter(raw);
        }
        else if (mazatPrazdne)
        {
            u.MarkClear(fieldName);
        }
    }

    /// <summary>
    /// Same three-way logic as the text reader, but the cell must parse as a yes/no value. Text
    /// that does not parse adds a warning and leaves both the staged value and the clear marker as
    /// they were.
    /// </summary>
    private void ReadBoolField(
        Worksheet ws, int row, Dictionary<string, int> h, string header,
        MujZamestnanecUpdate u, string fieldName, Action<bool?> setter, bool mazatPrazdne,
        List<string>? warnings)
    {
        if (!TryGetRawCellText(ws, row, h, header, out var raw))
            return;

        if (!string.IsNullOrWhiteSpace(raw))
        {
            var v = GetAnoNeBool(ws, row, h, header);
            if (v.HasValue)
            {
                u.UnmarkClear(fieldName);
                setter(v);
            }
            else
            {
                // The row index is zero-based, so one is added to match the spreadsheet's row
                // numbers: index 4 is reported as row 5.
                warnings?.Add($"Neplatná hodnota '{raw}' ve sloupci '{header}', řádek {row + 1}.");
            }
        }
        else if (mazatPrazdne)
        {
            u.MarkClear(fieldName);
        }
    }

    /// <summary>
    /// Date version of the same pattern. The parse result comes from GetDate, and an unparsable
    /// non-blank cell only adds a warning.
    /// </summary>
    private void ReadDateField(
        Worksheet ws, int row, Dictionary<string, int> h, string header,
        MujZamestnanecUpdate u, string fieldName, Action<DateTime?> setter, bool mazatPrazdne,
        List<string>? warnings)
    {
        if (!TryGetRawCellText(ws, row, h, header, out var raw))
            return;

        if (!string.IsNullOrWhiteSpace(raw))
        {
            var v = GetDate(ws, row, h, header);
            if (v.HasValue)
            {
                u.UnmarkClear(fieldName);
                setter(v);
            }
            else
            {
                warnings?.Add($"Neplatné datum '{raw}' ve sloupci '{header}', řádek {row + 1}.");
            }
        }
        else if (mazatPrazdne)
        {
            u.MarkClear(fieldName);
        }
    }

    /// <summary>
    /// Integer version of the same pattern. It checks only that the cell parses as an integer;
    /// whether the number is a valid code is decided later, when it is applied.
    /// </summary>
    private void ReadIntField(
        Worksheet ws, int row, Dictionary<string, int> h, string header,
        MujZamestnanecUpdate u, string fieldName, Action<int?> setter, bool mazatPrazdne,
        List<string>? warnings)
    {
        if (!TryGetRawCellText(ws, row, h, header, out var raw))
            return;

        if (!string.IsNullOrWhiteSpace(raw))
        {
            var v = GetInt(ws, row, h, header);
            if (v.HasValue)
            {
                u.UnmarkClear(fieldName);
                setter(v);
            }
            else
            {
                warnings?.Add($"Neplatná číselná hodnota '{raw}' ve sloupci '{header}', řádek {row + 1}.");
            }
        }
        else if (mazatPrazdne)
        {
            u.MarkClear(fieldName);
        }
    }

    /// <summary>
    /// A clear marker wins and writes null. Otherwise only non-blank text is written, trimmed, so a
    /// blank staged value keeps the existing ERP value.
    /// </summary>
    private void ApplyTextField(
    MujZamestnanecUpdate u, string fieldName,
    string? value, Action<string?> setter)
    {
        if (u.ShouldClear(fieldName))
        {
            setter(null);
            return;
        }

        if (!string.IsNullOrWhiteSpace(value))
            setter(value.Trim());
    }

    /// <summary>
    /// The setter takes a plain bool, so clearing writes false instead of null.
    /// </summary>
    private void ApplyBoolField(
        MujZamestnanecUpdate u, string fieldName,
        bool? value, Action<bool> setter)
    {
        if (u.ShouldClear(fieldName))
        {
            setter(false);
            return;
        }

        if (value != null)
            setter(value.Value);
    }

    /// <summary>
    /// Clearing writes null; a null staged value leaves the target unchanged.
    /// </summary>
    private void ApplyNullableDateField(
        MujZamestnanecUpdate u, string fieldName,
        DateTime? value, Action<DateTime?> setter)
    {
        if (u.ShouldClear(fieldName))
        {
            setter(null);
            return;
        }

        if (value != null)
            setter(value.Value);
    }

    /// <summary>
    /// Clearing is checked before any lookup, so a cleared field never calls the finder. Otherwise
    /// the trimmed text is resolved through the caller's finder. When nothing is found, the
    /// caller's warning is added and the target keeps its current value.
    /// </summary>
    private void ApplyLookupField<T>(
        MujZamestnanecUpdate u, string fieldName,
        string? rawValue,
        Func<string, T?> finder,
        Action<T?> setter,
        List<string>? warnings,
        string warningMessage) where T : class
    {
        if (u.ShouldClear(fieldName))
        {
            setter(null);
            return;
        }

        if (string.IsNullOrWhiteSpace(rawValue))
            return;

        var obj = finder(rawValue.Trim());
        if (obj != null)
            setter(obj);
        else
            warnings?.Add(warningMessage);
    }

    /// <summary>
    /// Clearing writes default(TEnum), the zero value. A staged number is written only if the enum
    /// defines it. For example, 7 against an enum defining 0 to 3 adds a warning that names the
    /// label and personal number. An undefined 0 is skipped without a warning.
    /// </summary>
    private void ApplyEnumField<TEnum>(
        MujZamestnanecUpdate u, string fieldName,
        int? value,
        Action<TEnum> setter,
        List<string>? warnings,
        string label, string osobniText)
        where TEnum : struct, Enum
    {
        if (u.ShouldClear(fieldName))
        {
            setter(default!);
            return;
        }

        if (value == null)
            return;

        if (Enum.IsDefined(typeof(TEnum), value.Value))
        {
            setter((TEnum)Enum.ToObject(typeof(TEnum), value.Value));
        }
        else
        {
            if (value.Value != 0)
                warnings?.Add($"Neplatná hodnota {label}: {value.Value} (osobní číslo {osobniText}).");
        }
    }

    /// <summary>
    /// Resets a property found by name through reflection. A missing or read-only property is
    /// skipped silently, and a reference or Nullable property is set to null.
    /// </summary>
    private void ClearProperty(object target, string propertyName)
    {
        // Type.GetProperty(string) looks up public instance and static properties only, so a
        // non-public property counts as missing here.
        var prop = target.GetType().GetProperty(propertyName);
        if (prop == null || !prop.CanWrite) return;

        object? clearValue = null;

        // Pro neNullable value type (enumy atd.) nastavíme default
        if (prop.PropertyType.IsValueType && Nullable.GetUnderlyingType(prop.PropertyType) == null)
        {
            // Activator gives the zero value, so an enum or int property becomes 0 and a bool
            // becomes false.
            clearValue = Activator.CreateInstance(prop.PropertyType);
        }

        prop.SetValue(target, clearValue);
    }

    /// <summary>
    /// Reflection-based version of the enum apply for targets whose property is chosen by name. A
    /// clear marker resets the property through ClearProperty; otherwise the int is passed to
    /// SetEnumPropertyFromInt.
    /// </summary>
    private void ApplyEnumPropertyFromIntField(
        MujZamestnanecUpdate u, string fieldName,
        object target, string propertyName,
        int? value,
        List<string>? warnings, string osobniText)
    {
        if (u.ShouldClear(fieldName))
        {
            ClearProperty(target, propertyName);
            return;
        }

        SetEnumPropertyFromInt(target, propertyName, value, warnings, osobniText);
    }

    /// <summary>
    /// Same as the int variant, but the staged value is text and goes to SetEnumPropertyFromText.
    /// </summary>
    private void ApplyEnumPropertyFromTextField(
        MujZamestnanecUpdate u, string fieldName,
        object target, string propertyName,
        string value,
        List<string>? warnings, string osobniText)
    {
        if (u.ShouldClear(fieldName))
        {
            ClearProperty(target, propertyName);
            return;
        }

        SetEnumPropertyFromText(target, propertyName, value, warnings, osobniText);
    }

    #region Jednotlivé sheety

    /// <summary>
    /// Each sheet reader uses the same pattern. It maps header text to column indexes, treats row 0
    /// as the header row, and walks down to the last used row inclusive. Rows without a personal
    /// number are skipped.
    /// </summary>
    public void ReadSheet_ZamestnanecDoplneni(Workbook wb, Dictionary<string, MujZamestnanecUpdate> upd, List<string>? warnings, bool mazatPrazdne)
    {
        var ws = FindWorksheetByName(wb, "Zaměstnanec - doplnění");
        if (ws == null) { warnings?.Add("Chybí list 'Zaměstnanec - doplnění'."); return; }

        // With no used range the sheet adds nothing and no warning.
        var h = HeaderMap(ws); var r = ws.GetUsedRange(); if (r == null) return;

        for (int row = 1; row <= r.BottomRowIndex; row++)
        {
            var osoba = GetText(ws, row, h, "Osobní číslo (v Aplexu)");
            if (string.IsNullOrWhiteSpace(osoba)) continue;
            // Gets the employee's existing update or creates one, so this sheet adds to fields
            // that other sheets may already have staged.
            if (!upd.TryGetValue(osoba, out var u)) upd[osoba] = u = new MujZamestnanecUpdate { OsobniCislo = osoba };
            // The field name string is the key for clear markers. It must match the name the apply
            // step passes to ShouldClear, or a blank cell will never clear the ERP value.
            ReadTextField(ws, row, h, "OIČ", u, "OIC", v => u.OIC = v, mazatPrazdne);
            ReadTextField(ws, row, h, "IP PPV (IZ)", u, "IDPPV", v => u.IDPPV = v, mazatPrazdne);
            ReadTextField(ws, row, h, "Předchozí příjmení", u, "PredchoziPrijmeni", v => u.PredchoziPrijmeni = v, mazatPrazdne);
            ReadTextField(ws, row, h, "Stát narození", u, "StatNarozeni", v => u.StatNarozeni = v, mazatPrazdne);
            ReadBoolField(ws, row, h, "Předčasný důchod", u, "PredcasnyDuchod", v => u.PredcasnyDuchod = v, mazatPrazdne, warnings);

            ReadBoolField(ws, row, h, "Držitel karty ZTP", u, "DrzitelKartyZTP", v => u.DrzitelKartyZTP = v, mazatPrazdne, warnings);
            ReadBoolField(ws, row, h, "Zdravotní omezení", u, "ZdravotniOmezeni", v => u.ZdravotniOmezeni = v, mazatPrazdne, warnings);
            ReadDateField(ws, row, h, "Zdravotní omezení od", u, "ZdravOmezeniOd", v => u.ZdravOmezeniOd = v, mazatPrazdne, warnings);
            ReadDateField(ws, row, h, "Zdravotní omezení do", u, "ZdravOmezeniDo", v => u.ZdravOmezeniDo = v, mazatPrazdne, warnings);

            ReadTextField(ws, row, h, "CZICSE", u, "CZICSE", v => u.CZICSE = v, mazatPrazdne);
            ReadTextField(ws, row, h, "CZISCO", u, "CZISCO", v => u.CZISCO = v, mazatPrazdne);
            ReadBoolField(ws, row, h, "Vedoucí", u, "JeVedouci", v => u.JeVedouci = v, mazatPrazdne, warnings);
            ReadTextField(ws, row, h, "Název pozice", u, "NazevPozice", v => u.NazevPozice = v, mazatPrazdne);
            ReadTextField(ws, row, h, "Dřívější orgán nemocničního pojištění", u, "PredchoziOrganNemPoj", v => u.PredchoziOrganNemPoj = v, mazatPrazdne);
            ReadTextField(ws, row, h, "Současný orgán nemocničního pojištění", u, "SoucasnyOrganNemPoj", v => u.SoucasnyOrganNemPoj = v, mazatPrazdne);
        }
    }

    /// <summary>
    /// Reads the employment sheet: yes/no flags, the start date, three integer code columns, and
    /// place-of-work text.
    /// </summary>
    public void ReadSheet_Zamestnani(Workbook wb, Dictionary<string, MujZamestnanecUpdate> upd, List<string>? warnings, bool mazatPrazdne)
    {
        var ws = FindWorksheetByName(wb, "Zaměstnání");
        if (ws == null) { warnings?.Add("Chybí list 'Zaměstnání'."); return; }

        var h = HeaderMap(ws); var r = ws.GetUsedRange(); if (r == null) return;

        for (int row = 1; row <= r.BottomRowIndex; row++)
        {
            var osoba = GetText(ws, row, h, "Osobní číslo (v Aplexu)");
            if (string.IsNullOrWhiteSpace(osoba)) continue;
            if (!upd.TryGetValue(osoba, out var u)) upd[osoba] = u = new MujZamestnanecUpdate { OsobniCislo = osoba };
            ReadBoolField(ws, row, h, "Zaměstnání ukončeni smrtí", u, "ZamestnaniUkoncenoSmrti", v => u.ZamestnaniUkoncenoSmrti = v, mazatPrazdne, warnings);
            ReadBoolField(ws, row, h, "Zaměstnanec nenastoupil", u, "ZamestnanecNenastoupil", v => u.ZamestnanecNenastoupil = v, mazatPrazdne, warnings);
            ReadBoolField(ws, row, h, "Nepřetržitý provoz", u, "NepretrzityProvoz", v => u.NepretrzityProvoz = v, mazatPrazdne, warnings);
            ReadDateField(ws, row, h, "Vznik zaměstnání", u, "VznikZamestnani", v => u.VznikZamestnani = v, mazatPrazdne, warnings);
            ReadIntField(ws, row, h, "Práce probíhá převážně", u, "PraceProbihaPrevazne", v => u.PraceProbihaPrevazne = v, mazatPrazdne, warnings);
            ReadIntField(ws, row, h, "Pracovní režim", u, "PracovniRezim", v => u.PracovniRezim = v, mazatPrazdne, warnings);
            ReadIntField(ws, row, h, "Kategorizace rizika", u, "KategorizaceRizika", v => u.KategorizaceRizika = v, mazatPrazdne, warnings);
            ReadTextField(ws, row, h, "Místo výkonu uvedené v pracovní smlouvě", u, "MistoVykonuPraceVeSmlouve", v => u.MistoVykonuPraceVeSmlouve = v, mazatPrazdne);
            // The same "Obec" header appears on other sheets but stages a different field on each,
            // because every sheet has its own header map.
            ReadTextField(ws, row, h, "Obec", u, "Obec", v => u.Obec = v, mazatPrazdne);
        }
    }

    /// <summary>
    /// Reads the tax-residence address of a foreign employee, plus the residence type as an integer
    /// code.
    /// </summary>
    public void ReadSheet_Rezidenstvi(Workbook wb, Dictionary<string, MujZamestnanecUpdate> upd, List<string>? warnings, bool mazatPrazdne)
    {
        var ws = FindWorksheetByName(wb, "Zahraniční - Rezidenství");
        if (ws == null) { warnings?.Add("Chybí list 'Zahraniční - Rezidenství'."); return; }

        var h = HeaderMap(ws); var r = ws.GetUsedRange(); if (r == null) return;

        for (int row = 1; row <= r.BottomRowIndex; row++)
        {
            var osoba = GetText(ws, row, h, "Osobní číslo (v Aplexu)");
            if (string.IsNullOrWhiteSpace(osoba)) continue;
            if (!upd.TryGetValue(osoba, out var u)) upd[osoba] = u = new MujZamestnanecUpdate { OsobniCislo = osoba };
            ReadTextField(ws, row, h, "Stát", u, "StatRezidence", v => u.StatRezidence = v, mazatPrazdne);
            ReadTextField(ws, row, h, "PSČ", u, "PSCRezidence", v => u.PSCRezidence = v, mazatPrazdne);
            ReadTextField(ws, row, h, "Obec", u, "ObecRezidence", v => u.ObecRezidence = v, mazatPrazdne);
            ReadTextField(ws, row, h, "Ulice", u, "UliceRezidence", v => u.UliceRezidence = v, mazatPrazdne);
            ReadTextField(ws, row, h, "Číslo popisné", u, "CpRezidence", v => u.CpRezidence = v, mazatPrazdne);
            ReadTextField(ws, row, h, "Číslo orientační", u, "CoRezidence", v => u.CoRezidence = v, mazatPrazdne);
            // Only the integer parse is checked here; whether the number is valid for its target
            // is left to the apply step.
            ReadIntField(ws, row, h, "Typ daňové rezidence", u, "TypDanoveRezidence", v => u.TypDanoveRezidence = v, mazatPrazdne, warnings);
            ReadTextField(ws, row, h, "Daňový identifikátor ve státě rezidence", u, "DanovyIdentRezidence", v => u.DanovyIdentRezidence = v, mazatPrazdne);
        }
    }

    /// <summary>
    /// Reads the foreign work-permit and document details. The yes/no, integer and date columns go
    /// through validating readers that warn on bad input.
    /// </summary>
    public void ReadSheet_ZahranicniDopInfo(Workbook wb, Dictionary<string, MujZamestnanecUpdate> upd, List<string>? warnings, bool mazatPrazdne)
    {
        var ws = FindWorksheetByName(wb, "Zahraniční - doplňující info");
        if (ws == null) { warnings?.Add("Chybí list 'Zahraniční - doplňující info'."); return; }

        var h = HeaderMap(ws); var r = ws.GetUsedRange(); if (r == null) return;

        for (int row = 1; row <= r.BottomRowIndex; row++)
        {
            var osoba = GetText(ws, row, h, "Osobní číslo (v Aplexu)");
            if (string.IsNullOrWhiteSpace(osoba)) continue;
            if (!upd.TryGetValue(osoba, out var u)) upd[osoba] = u = new MujZamestnanecUpdate { OsobniCislo = osoba };
            ReadBoolField(ws, row, h, "Příslušnost k cizím státním předpisům", u, "PrislusnostKCizimPredpisum", v => u.PrislusnostKCizimPredpisum = v, mazatPrazdne, warnings);
            ReadTextField(ws, row, h, "Stát příslušnosti", u, "StatPrislusnosti", v => u.StatPrislusnosti = v, mazatPrazdne);
            ReadTextField(ws, row, h, "Stát, který doklad vydal", u, "StatDokladu", v => u.StatDokladu = v, mazatPrazdne);
            ReadTextField(ws, row, h, "Orgán, který doklad vydal", u, "OrganDokladu", v => u.OrganDokladu = v, mazatPrazdne);
            ReadIntField(ws, row, h, "Typ dokladu", u, "TypDokladu", v => u.TypDokladu = v, mazatPrazdne, warnings);
            ReadTextField(ws, row, h, "Číslo dokladu", u, "CisloDokladu", v => u.CisloDokladu = v, mazatPrazdne);
            ReadBoolField(ws, row, h, "Volný přístup na trh práce", u, "VolnyPristupNaTrhPrace", v => u.VolnyPristupNaTrhPrace = v, mazatPrazdne, warnings);
            ReadIntField(ws, row, h, "Důvod volného přístupu na trh práce", u, "DuvodProVolnyPristup", v => u.DuvodProVolnyPristup = v, mazatPrazdne, warnings);
            ReadIntField(ws, row, h, "Druh pracovního oprávnění", u, "DruhPracovnihoOpravneni", v => u.DruhPracovnihoOpravneni = v, mazatPrazdne, warnings);
            ReadTextField(ws, row, h, "Předpokládané místo výkonu práce", u, "PredpokladaneMistoVykonuPrace", v => u.PredpokladaneMistoVykonuPrace = v, mazatPrazdne);
            ReadDateField(ws, row, h, "Trvání oprávnění od", u, "TrvaniOpravneniOd", v => u.TrvaniOpravneniOd = v, mazatPrazdne, warnings);
            ReadDateField(ws, row, h, "Trvání oprávnění do", u, "TrvaniOpravneniDo", v => u.TrvaniOpravneniDo = v, mazatPrazdne, warnings);
            ReadTextField(ws, row, h, "Vydala krajská pobočka", u, "VydalaKrajskaPobocka", v => u.VydalaKrajskaPobocka = v, mazatPrazdne);
            ReadTextField(ws, row, h, "Identifikátor pracovního oprávnění", u, "IdentifikatorPracOpravneni", v => u.IdentifikatorPracOpravneni = v, mazatPrazdne);
            ReadTextField(ws, row, h, "Vzdělání požadované pro výkon profese", u, "VzdelaniPozadovaneProVykonProdese", v => u.VzdelaniPozadovaneProVykonProdese = v, mazatPrazdne);
        }
    }

    /// <summary>
    /// Reads the foreign insurance carrier's number, name, info and address. All columns are text,
    /// so this sheet can add warnings only when the sheet itself is missing.
    /// </summary>
    public void ReadSheet_NositelPojisteni(Workbook wb, Dictionary<string, MujZamestnanecUpdate> upd, List<string>? warnings, bool mazatPrazdne)
    {
        var ws = FindWorksheetByName(wb, "Zahraniční - Nositel pojištění");
        if (ws == null) { warnings?.Add("Chybí list 'Zahraniční - Nositel pojištění'."); return; }

        var h = HeaderMap(ws); var r = ws.GetUsedRange(); if (r == null) return;

        for (int row = 1; row <= r.BottomRowIndex; row++)
        {
            var osoba = GetText(ws, row, h, "Osobní číslo (v Aplexu)");
            if (string.IsNullOrWhiteSpace(osoba)) continue;
            if (!upd.TryGetValue(osoba, out var u)) upd[osoba] = u = new MujZamestnanecUpdate { OsobniCislo = osoba };
            ReadTextField(ws, row, h, "Číslo pojištění", u, "CizNositelCisloPojisteni", v => u.CizNositelCisloPojisteni = v, mazatPrazdne);
            ReadTextField(ws, row, h, "Název nositele pojištění", u, "CizNositelNazev", v => u.CizNositelNazev = v, mazatPrazdne);
            ReadTextField(ws, row, h, "Informace o nositeli pojištění", u, "CizNositelInfo", v => u.CizNositelInfo = v, mazatPrazdne);
            ReadTextField(ws, row, h, "Stát", u, "CizNositelStat", v => u.CizNositelStat = v, mazatPrazdne);
            ReadTextField(ws, row, h, "PSČ", u, "CizNositelPSC", v => u.CizNositelPSC = v, mazatPrazdne);
            ReadTextField(ws, row, h, "Obec", u, "CizNositelObec", v => u.CizNositelObec = v, mazatPrazdne);
            ReadTextField(ws, row, h, "Ulice", u, "CizNositelUlice", v => u.CizNositelUlice = v, mazatPrazdne);
            ReadTextField(ws, row, h, "Číslo popisné", u, "CizNositelCp", v => u.CizNositelCp = v, mazatPrazdne);
            ReadTextField(ws, row, h, "Číslo orientační", u, "CizNositelCo", v => u.CizNositelCo = v, mazatPrazdne);
        }
    }

    #endregion
}
