/*
 * Reads a ';'-separated UTF-8 CSV breakdown into DataRozpisu rows, and both the PayU and Schenker
 * readers hand off to one header-driven parser. The first row maps trimmed column names to indexes
 * without regard to case. Datum and Castka must be present, or the method returns with errors
 * before reading any data. Each later row becomes either a RadekRozpisu tagged with the given
 * strana or an error carrying its line number. The collected result is passed to
 * ZkontrolujImportovatelneRadky before it is returned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// The PayU and Schenker breakdown readers: nothing in the files
    /// describes their CSV layouts, so both read a ';'-separated UTF-8 file whose header names the
    /// columns as the callers name the breakdown fields (Datum, Castka, VariabilniSymbol,
    /// IDBankovniTransakce, Text, Poznamka; the first two required).
    /// </summary>
    public static partial class BLBanka
    {
        private static NacteniImportu<DataRozpisu> NactiDataPayU(string jmenoSouborCSV, StranaBankovniTransakceEnum strana)
            => NactiRozpisPodleHlavicky(jmenoSouborCSV, strana);

        private static NacteniImportu<DataRozpisu> NactiDataSchenker(string jmenoSouborCSV, StranaBankovniTransakceEnum strana)
            => NactiRozpisPodleHlavicky(jmenoSouborCSV, strana);

        private static NacteniImportu<DataRozpisu> NactiRozpisPodleHlavicky(string jmenoSouborCSV, StranaBankovniTransakceEnum strana)
        {
            var vysledek = new NacteniImportu<DataRozpisu>(new DataRozpisu());
            var nacteniCsv = NactiCsvSoubor(jmenoSouborCSV, System.Text.Encoding.UTF8, ';');
            if (!nacteniCsv.JePlatne)
            {
                vysledek.Chyby.AddRange(nacteniCsv.Chyby);
                return vysledek;
            }
            // A file holding only the header row is rejected here, because the header itself is
            // not data.
            if (nacteniCsv.Data.Radky.Count < 2)
            {
                vysledek.Chyby.Add(new ChybaVstupu("Soubor neobsahuje žádná data."));
                return vysledek;
            }

            var indexy = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            var hlavicka = nacteniCsv.Data.Radky[0].Hodnoty;
            for (int i = 0; i < hlavicka.Count; i++)
            {
                string nazev = hlavicka[i]?.Trim();
                // The first occurrence of a repeated column name wins, and blank header cells are
                // ignored; for example, header "Datum;datum;Castka" maps Datum to 0 and Castka to
                // 2.
                if (!String.IsNullOrWhiteSpace(nazev) && !indexy.ContainsKey(nazev)) indexy.Add(nazev, i);
            }
            foreach (var nazev in new[] { nameof(RadekRozpisu.Datum), nameof(RadekRozpisu.Castka) })
            {
                if (!indexy.ContainsKey(nazev)) vysledek.Chyby.Add(new ChybaVstupu($"V hlavičce chybí sloupec '{nazev}'."));
            }
            // Both required columns are checked before this return, so a header missing both
            // reports two errors.
            if (!vysledek.JePlatne) return vysledek;

            foreach (var radek in nacteniCsv.Data.Radky.Skip(1))
            {
                // A row whose cells are all blank, such as a trailing empty line, is skipped
                // without an error.
                if (radek.Hodnoty.All(String.IsNullOrWhiteSpace)) continue;
                string hodnotaDatum = DejVolitelnouHodnotu(radek.Hodnoty, indexy, nameof(RadekRozpisu.Datum));
                string hodnotaCastka = DejVolitelnouHodnotu(radek.Hodnoty, indexy, nameof(RadekRozpisu.Castka));
                // The date is parsed with the current culture, so the accepted date formats depend
                // on the machine settings. The date is checked first, so a row with both a bad
                // date and a bad amount reports only the date error.
                if (!DateTime.TryParse(hodnotaDatum, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime datum))
                {
                    vysledek.Chyby.Add(new ChybaVstupu($"Neplatné datum '{hodnotaDatum}'.", radek.CisloRadku));
                }
                else if (!ParseDecimalSmartCore(hodnotaCastka, out decimal castka))
                {
                    vysledek.Chyby.Add(new ChybaVstupu($"Neplatná částka '{hodnotaCastka}'.", radek.CisloRadku));
                }
                else
                {
                    // The variable symbol is read into its own variable because it also sets
                    // JeUhradaSalda: a non-blank symbol marks the row as a settlement payment.
                    string vs = DejVolitelnouHodnotu(radek.Hodnoty, indexy, nameof(RadekRozpisu.VariabilniSymbol)).Trim();
                    vysledek.Data.Radky.Add(new RadekRozpisu()
                    {
                        Datum = datum,
                        Strana = strana,
                        Castka = castka,
                        IDBankovniTransakce = DejVolitelnouHodnotu(radek.Hodnoty, indexy, nameof(RadekRozpisu.IDBankovniTransakce)).Trim(),
                        VariabilniSymbol = vs,
                        Text = DejVolitelnouHodnotu(radek.Hodnoty, indexy, nameof(RadekRozpisu.Text)).Trim(),
                        Poznamka = DejVolitelnouHodnotu(radek.Hodnoty, indexy, nameof(RadekRozpisu.Poznamka)).Trim(),
                        JeUhradaSalda = !String.IsNullOrWhiteSpace(vs)
                    });
                }
            }

            ZkontrolujImportovatelneRadky(vysledek);
            return vysledek;
        }
    }
}
