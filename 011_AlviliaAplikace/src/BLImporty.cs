/*
 * Imports data into the application's persistent objects: persons from a semicolon-separated text
 * file, storage location codes from the first column of a spreadsheet, and product data from a
 * spreadsheet whose header is checked first. Each import opens a DatovyProstor unit of work, loads
 * existing records into in-memory dictionaries, matches or creates objects, and saves once at the
 * end. A second group of private helpers serves an initial-stock spreadsheet. First the header row
 * is read into a column map whose missing columns stay -1, then each data row is read into a row
 * record through cell readers that give null or an empty value for such columns. The remaining
 * helpers build trimmed, case-insensitive lookups and load collections into the session ahead of
 * validation.
 */
using Torravio.Framework;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public partial class BLImporty
    {
        /// <summary>
        /// Holds the zero-based column index of each recognised header of the initial-stock sheet.
        /// -1 marks a header that was not found, and every cell reader below returns null or
        /// CellValue.Empty for a negative index, so files without that column still load.
        /// </summary>
        private sealed class ImportSloupcePocatecnichStavu
        {
            public int Kod { get; set; } = -1;
            public int Nazev { get; set; } = -1;
            public int Nazev2 { get; set; } = -1;
            public int MaterialovaSkupina { get; set; } = -1;
            public int Jednotka { get; set; } = -1;
            public int Ean { get; set; } = -1;
            public int Typ { get; set; } = -1;
            public int KombinovanaNomenklatura { get; set; } = -1;
            public int SazbaDph { get; set; } = -1;
            public int TrzbovyUcet { get; set; } = -1;
            public int ZemePuvodu { get; set; } = -1;
            public int VahaKg { get; set; } = -1;
            public int SpalneTeplo { get; set; } = -1;
            public int IcoDodavatele { get; set; } = -1;
            public int KodDodavatele { get; set; } = -1;
            public int Sklad { get; set; } = -1;
            public int Lokace { get; set; } = -1;
            public int ZustatekMnozstvi { get; set; } = -1;
            public int ZustatekCena { get; set; } = -1;
            public int Serie { get; set; } = -1;
            public int VyrobniCislo { get; set; } = -1;
            public int DalsiCleneni { get; set; } = -1;
            public int Stroj { get; set; } = -1;
            public int PoznamkaSerie { get; set; } = -1;
            public int RzStroje { get; set; } = -1;
            /// <summary>
            /// Maps a price-list period code (the header text after the price prefix) to its
            /// column, compared case-insensitively.
            /// </summary>
            public Dictionary<string, int> Ceny { get; } = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// One data row of the initial-stock sheet as read, before any code is resolved to an
        /// object. Text properties keep the cell text; numeric properties are null when the column
        /// is missing or the cell is not numeric.
        /// </summary>
        private sealed class ImportRadekZasobXls
        {
            public string Kod { get; set; }
            public string Nazev { get; set; }
            public string Nazev2 { get; set; }
            public string KodMaterialoveSkupiny { get; set; }
            public string KodJednotky { get; set; }
            public string Ean { get; set; }
            public string KodTypu { get; set; }
            public string KodKombinovaneNomenklatury { get; set; }
            public string KodSazbyDph { get; set; }
            /// <summary>
            /// Filled from the same column as KodSazbyDph: a text cell goes to KodSazbyDph, a
            /// numeric cell goes here, so at most one of the two is set.
            /// </summary>
            public double? SazbaDph { get; set; }
            public string KodTrzbovehoUctu { get; set; }
            public string KodZemePuvodu { get; set; }
            public double? VahaKg { get; set; }
            public double? SpalneTeplo { get; set; }
            public string IcoDodavatele { get; set; }
            public string KodDodavatele { get; set; }
            public string KodSkladu { get; set; }
            public string KodLokace { get; set; }
            public string CisloSerie { get; set; }
            public string VyrobniCislo { get; set; }
            public string KodDalsihoCleneni { get; set; }
            public string NazevStroje { get; set; }
            public string PoznamkaSerie { get; set; }
            public string RzStroje { get; set; }
            public double? ZustatekMnozstvi { get; set; }
            public decimal? ZustatekCena { get; set; }
            /// <summary>
            /// Holds only prices greater than zero, keyed by period code.
            /// </summary>
            public Dictionary<string, decimal> Ceny { get; } =
                new Dictionary<string, decimal>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Matches each CSV row to an existing Osoba by external id first, then by e-mail, then by
        /// normalised name, and creates a person when nothing matches and the row has a name. A
        /// matched person takes the row's external id when it differs, but gets the e-mail only
        /// when it has none. Everything is saved in one call at the end; a failed save is logged,
        /// not thrown.
        /// </summary>
        [GodFunction()]
        public static void ImportOsobGarvedex()
        {
            // Decomposes to FormD so an accented letter becomes its base letter plus combining
            // marks, drops those NonSpacingMark characters and recomposes; e.g. "Černá" becomes
            // "Cerna". Null or blank text comes back unchanged.
            string RemoveDiacritics(string text)
            {
                if (string.IsNullOrWhiteSpace(text)) return text;

                var normalized = text.Normalize(NormalizationForm.FormD);
                var sb = new StringBuilder(normalized.Length);
                foreach (var ch in normalized)
                {
                    var category = CharUnicodeInfo.GetUnicodeCategory(ch);
                    if (category != UnicodeCategory.NonSpacingMark)
                        sb.Append(ch);
                }

                return sb.ToString().Normalize(NormalizationForm.FormC);
            }

            // Builds the name-matching key: diacritics removed, lowercased, trimmed and each
            // whitespace run collapsed to one space, e.g. "  Černá   Hora " gives "cerna hora".
            // Null or blank input gives an empty key.
            string NormalizeNameKey(string input)
            {
                if (string.IsNullOrWhiteSpace(input)) return string.Empty;
                var ascii = RemoveDiacritics(input);
                var collapsed = Regex.Replace(ascii.ToLowerInvariant().Trim(), "\\s+", " ");
                return collapsed;
            }

            // Callers check for blank input first, as Trim on a null string would throw.
            string NormalizeEmailKey(string email)
            {
                return email.Trim().ToLowerInvariant();
            }

            // Rows of the CSV after its header line: external id; name and surname; e-mail.
            List<Tuple<string, string, string>> getZaznam(string cesta)
            {
                // Splits on ';' without quote handling, so a field containing a semicolon shifts
                // the later fields. Lines with fewer than three fields are dropped and extra
                // fields ignored; the first line is skipped as the header.
                return File.ReadAllLines(cesta).Skip(1).Select(x => x.Split(';')).Where(x => x.Length >= 3)
                    .Select(x => Tuple.Create(x[0].Trim(), x[1].Trim(), x[2].Trim())).ToList();
            }

            // The private contact of the person (SoukromaVazba) with its e-mail address, created when missing.
            void ensureOsobniKontakt(Osoba osoba)
            {
                // Both steps run before a caller assigns SoukromaVazba.Email.Email.
                osoba.CreateIfNull(nameof(Osoba.SoukromaVazba));
                osoba.SoukromaVazba.CreateIfNull(nameof(VazbaOsoby.Email));
            }

            // A new person: the first word is the first name, the rest the surname.
            Osoba createMissingPerson(Session session, string jmenoAPrijmeni, string email, string cizOid)
            {
                // Splits into at most two parts with empty entries removed, so "A  B C" gives
                // Jmeno "A" and Prijmeni "B C", and a single word gives a null Prijmeni. The
                // caller passes only non-blank names, so casti[0] exists.
                var casti = jmenoAPrijmeni.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                var osoba = new Osoba(session) { Jmeno = casti[0], Prijmeni = casti.Length > 1 ? casti[1].Trim() : null, CiziOid = string.IsNullOrWhiteSpace(cizOid) ? null : cizOid };
                if (!string.IsNullOrWhiteSpace(email))
                {
                    ensureOsobniKontakt(osoba);
                    osoba.SoukromaVazba.Email.Email = email;
                }
                return osoba;
            }

            SupervisorCore.Mute();
            using (var dp = new DatovyProstor<Osoba>())
            {
                // All persons are loaded once. The three indexes are built from this list and kept
                // current as rows create or change persons, so a later row in the same file can
                // match a person created or updated by an earlier one.
                var zaznamy = dp.Session.Query<Osoba>().ToList();

                // External ids match case-sensitively, e-mails case-insensitively. The name index
                // holds lists because several persons can share one name key.
                var byCiziOid = new Dictionary<string, Osoba>(StringComparer.Ordinal);
                var byEmail = new Dictionary<string, Osoba>(StringComparer.OrdinalIgnoreCase);
                var byNormName = new Dictionary<string, List<Osoba>>(StringComparer.Ordinal);

                // For the id and e-mail keys the first indexed person wins, as existing keys are
                // never replaced here. Every person with both names is appended under its name
                // key.
                void IndexPerson(Osoba person)
                {
                    if (!string.IsNullOrWhiteSpace(person.CiziOid) && !byCiziOid.ContainsKey(person.CiziOid))
                        byCiziOid[person.CiziOid] = person;

                    var email = person.SoukromaVazba?.Email?.Email;
                    if (!string.IsNullOrWhiteSpace(email))
                    {
                        var emailKey = NormalizeEmailKey(email);
                        if (!byEmail.ContainsKey(emailKey))
                            byEmail[emailKey] = person;
                    }

                    if (!string.IsNullOrWhiteSpace(person.Jmeno) && !string.IsNullOrWhiteSpace(person.Prijmeni))
                    {
                        // The key is surname followed by first name, so a CSV name matches only
                        // when written in that order.
                        var keyA = NormalizeNameKey(person.Prijmeni + " " + person.Jmeno);
                        if (!byNormName.TryGetValue(keyA, out var listA))
                        {
                            listA = new List<Osoba>();
                            byNormName[keyA] = listA;
                        }
                        listA.Add(person);
                    }
                }

                foreach (var item in zaznamy)
                    IndexPerson(item);

                var radky = getZaznam("c:\\zrus\\garvedex.csv");
                foreach (var row in radky)
                {
                    var jmenoAPrijmeni = row.Item2;
                    var email = row.Item3;
                    var cizOid = row.Item1;

                    // Rows blank in all three fields are ignored.
                    if (string.IsNullOrWhiteSpace(cizOid) && string.IsNullOrWhiteSpace(jmenoAPrijmeni) && string.IsNullOrWhiteSpace(email))
                        continue;

                    var zaznam = null as Osoba;

                    // Each later lookup runs only when the earlier ones found nothing, which gives
                    // id precedence over e-mail and e-mail over name.
                    if (!string.IsNullOrWhiteSpace(cizOid))
                        byCiziOid.TryGetValue(cizOid, out zaznam);

                    if (zaznam == null && !string.IsNullOrWhiteSpace(email))
                    {
                        var emailKey = NormalizeEmailKey(email);
                        byEmail.TryGetValue(emailKey, out zaznam);
                    }

                    if (zaznam == null && !string.IsNullOrWhiteSpace(jmenoAPrijmeni))
                    {
                        var nameKey = NormalizeNameKey(jmenoAPrijmeni);
                        // With several persons on one key, the earliest indexed is taken: database
                        // order first, then persons created during this import.
                        if (byNormName.TryGetValue(nameKey, out var byName))
                            zaznam = byName.FirstOrDefault();
                    }

                    if (zaznam == null)
                    {
                        // A row without a name creates nothing, even when it carries an id or
                        // e-mail.
                        if (string.IsNullOrWhiteSpace(jmenoAPrijmeni))
                            continue;

                        zaznam = createMissingPerson(dp.Session, jmenoAPrijmeni, email, cizOid);
                        if (zaznam == null)
                            continue;

                        // Indexing the new person makes a repeated row later in the file match it
                        // instead of creating a second person.
                        zaznamy.Add(zaznam);
                        IndexPerson(zaznam);
                    }

                    // The old id's key stays in byCiziOid and still points to this person.
                    if (!string.IsNullOrWhiteSpace(cizOid) && !string.Equals(zaznam.CiziOid, cizOid, StringComparison.Ordinal))
                    {
                        zaznam.CiziOid = cizOid;
                        byCiziOid[cizOid] = zaznam;
                    }

                    // An existing e-mail is never overwritten; a different address in the file is
                    // ignored for a person who already has one.
                    if (!string.IsNullOrWhiteSpace(email))
                    {
                        var stavajiciEmail = zaznam.SoukromaVazba?.Email?.Email;
                        if (string.IsNullOrWhiteSpace(stavajiciEmail))
                        {
                            ensureOsobniKontakt(zaznam);
                            zaznam.SoukromaVazba.Email.Email = email;
                            var emailKey = NormalizeEmailKey(email);
                            byEmail[emailKey] = zaznam;
                        }
                    }

                }

                // A single save covers every created and changed person.
                if (!dp.Save())
                    SupervisorCore.LogException(dp.Exception);
            }
        }

        /// <summary>
        /// Lets the user pick a spreadsheet, accepts it only when its header cells match, builds
        /// dictionaries of existing products and packages keyed by the pairing field, then saves
        /// and shows the result text. The pairing type is fixed to Nazev, so only that branch runs,
        /// keyed by the product Kod.
        /// </summary>
        [GodFunction()]
        public static void ImportProduktuFreeportXLS()
        {
            string fn = "";
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    fn = ofd.FileName;
                }
            }

            // A cancelled dialog leaves fn empty and the method ends without any message.
            if (string.IsNullOrWhiteSpace(fn)) return;
            string vysledek = "";

            using (DatovyProstor dp = new DatovyProstor<Produkt>())
            {
                var workbook = new Workbook();
                workbook.LoadDocument(fn);
                var sheet = workbook.Worksheets[0];
                if (sheet != null)
                {
                    // Cells take a zero-based row and column, so [1, 0] is A2 and [2, 1] is B3.
                    // err ends true only when A2 is exactly "kód" and B3 exactly "A", compared
                    // case- and accent-sensitively.
                    var hl = sheet.Cells[1, 0].Value;
                    var err = false;
                    if (hl.IsText && hl.TextValue == "kód")
                    {
                        err = true;
                    }
                    if (err)
                    {
                        err = false;
                        hl = sheet.Cells[2, 1].Value;
                        if (hl.IsText && hl.TextValue == "A")
                        {
                            err = true;
                        }
                    }
                    if (!err)
                    {
                        SupervisorCore.ShowDialogMessage("Chybná struktura souboru XLS", "Chyba", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Error);
                        // Returning here leaves the using block without saving and without the
                        // result dialog.
                        return;
                    }

                    var xPairingType = TypParovaniProduktuEnum.Nazev;

                    switch (xPairingType)
                    {
                        case TypParovaniProduktuEnum.EAN:
                            var hashSetEan = dp.Query<Produkt>()
                                .ToDictionary(x => x.EAN);

                            var dictBaleniEan = dp.Query<BaleniProduktu>()
                                .ToLookup(x => x.Produkt.EAN);
                            break;

                        case TypParovaniProduktuEnum.Dodavatelský_kód:
                            var hashSetPlu = dp.Query<Produkt>()
                                .ToDictionary(x => x.KodDodavatele);

                            var dictBaleniPlu = dp.Query<BaleniProduktu>()
                                .ToLookup(x => x.Produkt.KodDodavatele);
                            break;

                        case TypParovaniProduktuEnum.Nazev:
                            // ToDictionary throws ArgumentException when two products share a Kod
                            // and ArgumentNullException for a null key, so such data stops the
                            // import before the save.
                            var hashSetNazev = dp.Query<Produkt>()
                                .ToDictionary(x => x.Kod);

                            var dictBaleniNazev = dp.Query<BaleniProduktu>()
                                .ToLookup(x => x.Produkt.Kod);

                            break;
                    }

                    // The result text gets "OK" or the save error message and is shown in one
                    // dialog below.
                    if (dp.Save())
                    {
                        vysledek += $"OK{Environment.NewLine}";
                    }
                    else
                    {
                        vysledek += $"Chyba při uložení dat{Environment.NewLine}{dp.Exception.Message}";
                    }
                }
                else
                {
                    vysledek += $"Chyba při otevření souboru";
                }

                SupervisorCore.ShowDialogMessage(vysledek);
            }
        }

        /// <summary>
        /// Reads the first column of the first worksheet and creates an UlozneMisto for every code
        /// not yet stored; existing locations are left unchanged. A failed save is logged and its
        /// exception rethrown.
        /// </summary>
        [GodFunction()]
        public static void ImportLokaci()
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    Workbook workbook = new Workbook();
                    workbook.LoadDocument(ofd.FileName);

                    Worksheet ws = workbook.Worksheets[0];
                    if (ws == null) return;

                    SupervisorCore.ShowWaitWindow("Importují se karty lokaci");

                    using (var dp = new DatovyProstor<UlozneMisto>())
                    {
                        var vsechnyLokace = dp.Query<UlozneMisto>().ToArray();
                        // Locations without a code are dropped and, for a repeated code, the first
                        // one is kept. The dictionary uses the default comparer, so codes "a1" and
                        // "A1" differ.
                        var vsechnyLokaceDict = vsechnyLokace.GroupBy(x => x.Kod).Where(x => x.Key != null).ToDictionary(x => x.Key, x => x.First());

                        // Rows start at index 0, so the first row is read as data, not as a
                        // header.
                        for (int i = 0; i < ws.Cells.RowCount; i++)
                        {
                            string kod = null;
                            CellValue val = ws.Cells[i, 0].Value;
                            // Numeric cells are converted with the current culture, e.g. 12 gives
                            // "12", while 1.5 gives "1,5" under a Czech culture.
                            if (val.IsText)
                                kod = val.TextValue;
                            else if (val.IsNumeric)
                                kod = val.NumericValue.ToString();

                            if (!string.IsNullOrWhiteSpace(kod))
                            {
                                if (!vsechnyLokaceDict.TryGetValue(kod, out var ulozneMisto))
                                {
                                    var nove = new UlozneMisto(dp)
                                    {
                                        Kod = kod
                                    };
                                    // Adding the new location to the dictionary keeps a code
                                    // repeated in the sheet from creating a second record.
                                    vsechnyLokaceDict.Add(kod, nove);
                                }
                            }
                        }

                        if (!dp.Save())
                        {
                            SupervisorCore.LogException(dp.Exception);
                            throw dp.Exception;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads row 0 across the used columns and records where each known header sits. Headers
        /// are uppercased, so matching ignores case, but they are not trimmed, so " KOD" is not
        /// recognised. A repeated plain header keeps its last column, while a repeated price header
        /// keeps its first. Price periods found are also added to the caller's obdobi dictionary.
        /// </summary>
        private static ImportSloupcePocatecnichStavu NactiSloupcePocatecnichStavu(Worksheet ws, IDictionary<string, CenikNaObdobi> posledniObdobiPodleCeniku, IDictionary<string, CenikNaObdobi> obdobi)
        {
            var sloupce = new ImportSloupcePocatecnichStavu();
            var posledniSloupec = ws.GetUsedRange().RightColumnIndex;

            for (var sloupec = 0; sloupec <= posledniSloupec; sloupec++)
            {
                var hodnota = ws.Cells[0, sloupec].Value;
                if (!hodnota.IsText)
                    continue;

                var text = hodnota.TextValue.ToUpper();
                if (string.IsNullOrWhiteSpace(text))
                    continue;

                // A header for which AXExtensionsCore.Trim(text, 5) gives "CENA_" is a price
                // column; the trimmed text after its fifth character is the period code, e.g.
                // "cena_ abc" gives "ABC". It counts only when that code is in
                // posledniObdobiPodleCeniku.
                if (AXExtensionsCore.Trim(text, 5) == "CENA_")
                {
                    if (text.Length > 5)
                    {
                        var kodObdobi = text.Substring(5).Trim();
                        if (posledniObdobiPodleCeniku.TryGetValue(kodObdobi, out var obdobiNaSklade))
                        {
                            if (!obdobi.ContainsKey(kodObdobi))
                                obdobi.Add(kodObdobi, obdobiNaSklade);

                            if (!sloupce.Ceny.ContainsKey(kodObdobi))
                                sloupce.Ceny.Add(kodObdobi, sloupec);
                        }
                    }

                    // Price-prefixed headers never reach the switch below, including those with an
                    // unknown period or nothing after the prefix.
                    continue;
                }

                switch (text)
                {
                    case "KOD":
                        sloupce.Kod = sloupec;
                        break;
                    case "NAZEV":
                        sloupce.Nazev = sloupec;
                        break;
                    case "NAZEV2":
                        sloupce.Nazev2 = sloupec;
                        break;
                    case "MS":
                        sloupce.MaterialovaSkupina = sloupec;
                        break;
                    case "JEDNOTKA":
                        sloupce.Jednotka = sloupec;
                        break;
                    case "EAN":
                        sloupce.Ean = sloupec;
                        break;
                    case "TYP":
                        sloupce.Typ = sloupec;
                        break;
                    case "KN":
                        sloupce.KombinovanaNomenklatura = sloupec;
                        break;
                    case "SAZBADPH":
                        sloupce.SazbaDph = sloupec;
                        break;
                    case "TRZBOVYUCET":
                        sloupce.TrzbovyUcet = sloupec;
                        break;
                    case "ZEMEPUVODU":
                        sloupce.ZemePuvodu = sloupec;
                        break;
                    case "VAHAKG":
                        sloupce.VahaKg = sloupec;
                        break;
                    case "SPALNETEPLO":
                        sloupce.SpalneTeplo = sloupec;
                        break;
                    case "ICODODAVATELE":
                        sloupce.IcoDodavatele = sloupec;
                        break;
                    case "KODDODAVATELE":
                        sloupce.KodDodavatele = sloupec;
                        break;
                    case "SKLAD":
                        sloupce.Sklad = sloupec;
                        break;
                    case "LOKACE":
                        sloupce.Lokace = sloupec;
                        break;
                    case "ZUSTATEKMN":
                        sloupce.ZustatekMnozstvi = sloupec;
                        break;
                    case "ZUSTATEKCENA":
                        sloupce.ZustatekCena = sloupec;
                        break;
                    case "SERIE":
                        sloupce.Serie = sloupec;
                        break;
                    case "VYRCISLO":
                        sloupce.VyrobniCislo = sloupec;
                        break;
                    case "DALSICLENENI":
                        sloupce.DalsiCleneni = sloupec;
                        break;
                    case "STROJ":
                        sloupce.Stroj = sloupec;
                        break;
                    case "POZNAMKA_SERIE":
                        sloupce.PoznamkaSerie = sloupec;
                        break;
                    case "RZ_STROJE":
                        sloupce.RzStroje = sloupec;
                        break;
                }
            }

            return sloupce;
        }

        private static List<ImportRadekZasobXls> NactiRadkyPocatecnichStavu(Worksheet ws, ImportSloupcePocatecnichStavu sloupce)
        {
            var radky = new List<ImportRadekZasobXls>();
            // An exclusive bound: with the used range ending at row index 10, rows 1 to 10 are
            // read and header row 0 is skipped.
            var poslederRadek = ws.GetUsedRange().BottomRowIndex + 1;

            for (var radek = 1; radek < poslederRadek; radek++)
            {
                // Rows without a code are skipped. Only the code is trimmed here; the other text
                // fields keep what dejHodnotuStringZBunky returns.
                var kod = DejTextZBunky(ws, radek, sloupce.Kod)?.Trim();
                if (string.IsNullOrEmpty(kod))
                    continue;

                var zaznam = new ImportRadekZasobXls
                {
                    Kod = kod,
                    Nazev = DejTextZBunky(ws, radek, sloupce.Nazev),
                    Nazev2 = DejTextZBunky(ws, radek, sloupce.Nazev2),
                    KodMaterialoveSkupiny = DejTextZBunky(ws, radek, sloupce.MaterialovaSkupina),
                    KodJednotky = DejTextZBunky(ws, radek, sloupce.Jednotka),
                    Ean = DejTextZBunky(ws, radek, sloupce.Ean),
                    KodTypu = DejTextZBunky(ws, radek, sloupce.Typ),
                    KodKombinovaneNomenklatury = DejTextZBunky(ws, radek, sloupce.KombinovanaNomenklatura),
                    KodTrzbovehoUctu = DejTextZBunky(ws, radek, sloupce.TrzbovyUcet),
                    KodZemePuvodu = DejTextZBunky(ws, radek, sloupce.ZemePuvodu),
                    IcoDodavatele = DejTextZBunky(ws, radek, sloupce.IcoDodavatele),
                    KodDodavatele = DejTextZBunky(ws, radek, sloupce.KodDodavatele),
                    KodSkladu = DejTextZBunky(ws, radek, sloupce.Sklad),
                    KodLokace = DejTextZBunky(ws, radek, sloupce.Lokace),
                    CisloSerie = DejTextZBunky(ws, radek, sloupce.Serie),
                    VyrobniCislo = DejTextZBunky(ws, radek, sloupce.VyrobniCislo),
                    KodDalsihoCleneni = DejTextZBunky(ws, radek, sloupce.DalsiCleneni),
                    NazevStroje = DejTextZBunky(ws, radek, sloupce.Stroj),
                    PoznamkaSerie = DejTextZBunky(ws, radek, sloupce.PoznamkaSerie),
                    RzStroje = DejTextZBunky(ws, radek, sloupce.RzStroje),
                    VahaKg = DejCisloZBunky(ws, radek, sloupce.VahaKg),
                    SpalneTeplo = DejCisloZBunky(ws, radek, sloupce.SpalneTeplo),
                    ZustatekMnozstvi = DejCisloZBunky(ws, radek, sloupce.ZustatekMnozstvi),
                    ZustatekCena = DejDecimalZBunky(ws, radek, sloupce.ZustatekCena),
                };

                // A missing VAT column yields CellValue.Empty, which is neither text nor numeric,
                // so both VAT properties stay null.
                var hodnotaSazbyDph = DejHodnotuZBunky(ws, radek, sloupce.SazbaDph);
                if (hodnotaSazbyDph.IsText)
                {
                    zaznam.KodSazbyDph = hodnotaSazbyDph.TextValue;
                }
                else if (hodnotaSazbyDph.IsNumeric)
                {
                    zaznam.SazbaDph = hodnotaSazbyDph.NumericValue;
                }

                foreach (var cena in sloupce.Ceny)
                {
                    var hodnota = DejDecimalZBunky(ws, radek, cena.Value);
                    // A null value compares false with 0m, so empty, non-numeric, zero and
                    // negative prices are all left out.
                    if (hodnota > 0m)
                        zaznam.Ceny[cena.Key] = hodnota.Value;
                }

                radky.Add(zaznam);
            }

            return radky;
        }

        /// <summary>
        /// A negative column means the header was not found.
        /// </summary>
        private static CellValue DejHodnotuZBunky(Worksheet ws, int radek, int sloupec)
        {
            if (sloupec < 0)
                return CellValue.Empty;

            return ws.Cells[radek, sloupec].Value;
        }

        private static string DejTextZBunky(Worksheet ws, int radek, int sloupec)
        {
            if (sloupec < 0)
                return null;

            return dejHodnotuStringZBunky(ws.Cells[radek, sloupec].Value, true);
        }

        private static double? DejCisloZBunky(Worksheet ws, int radek, int sloupec)
        {
            if (sloupec < 0)
                return null;

            var hodnota = ws.Cells[radek, sloupec].Value;
            // Numbers stored as text are not numeric cells and give null.
            return hodnota.IsNumeric ? hodnota.NumericValue : null;
        }

        private static decimal? DejDecimalZBunky(Worksheet ws, int radek, int sloupec)
        {
            var hodnota = DejCisloZBunky(ws, radek, sloupec);
            // Convert.ToDecimal throws OverflowException for doubles beyond the decimal range.
            return hodnota.HasValue ? Convert.ToDecimal(hodnota.Value) : null;
        }

        private static string KlicProVyhledani(string hodnota)
        {
            // Null becomes an empty key and surrounding spaces are removed, so " AB " and "AB"
            // meet on one key.
            return hodnota?.Trim() ?? string.Empty;
        }

        /// <summary>
        /// Keys are trimmed and compared case-insensitively, and items with blank keys are skipped.
        /// On a repeated key the later item replaces the value while the first spelling of the key
        /// stays, e.g. items keyed "AB" then " ab" leave one entry "AB" holding the second item.
        /// </summary>
        private static Dictionary<string, T> VytvorLookup<T>(IEnumerable<T> polozky, Func<T, string> dejKlic)
        {
            var lookup = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);
            foreach (var polozka in polozky)
            {
                var klic = KlicProVyhledani(dejKlic(polozka));
                if (!string.IsNullOrWhiteSpace(klic))
                    lookup[klic] = polozka;
            }

            return lookup;
        }

        /// <summary>
        /// Reading Count makes XPO load every T into the session; only that load matters, and the
        /// value is discarded.
        /// </summary>
        private static void PrednactiKolekci<T>(Session session) where T : XPBaseObject
        {
            var collection = new XPCollection<T>(session);
            var pocet = collection.Count;
            _ = pocet;
        }

        /// <summary>
        /// Only products with Oid above zero are prefetched, and Distinct keeps a product passed
        /// twice from being listed twice. PreFetch loads the three named collections for all of
        /// them together instead of one object at a time.
        /// </summary>
        private static void PrednactiDataProValidaceProduktu(DatovyProstor datovyProstor, IEnumerable<Produkt> produkty)
        {
            var existujiciProdukty = produkty
                .Where(x => x.Oid > 0)
                .Distinct()
                .ToArray();

            if (existujiciProdukty.Any())
            {
                datovyProstor.Session.PreFetch(existujiciProdukty,
                    nameof(Produkt.SkladoveZustatky),
                    nameof(Produkt.HodnotyParametru),
                    nameof(Produkt.CaroveKody));
            }

            // Warehouses that create an empty stock card get their Skupina reference loaded too.
            var skladySPrazdnouKartou = datovyProstor
                .Query<Sklad>()
                .Where(x => x.ZalozitPrazdnouSkladovouKartu)
                .ToArray();

            if (skladySPrazdnouKartou.Any())
                datovyProstor.Session.PreFetch(skladySPrazdnouKartou, nameof(Sklad.Skupina));
        }

        /// <summary>
        /// Stock prices are loaded only when the rules object registered for PohybProduktu is a
        /// PohybyProduktuValidace. VazbaStrediskoCinnost is loaded only when the PovinnaCinnost
        /// setting is on.
        /// </summary>
        private static void PrednactiDataProValidacePohybu(DatovyProstor datovyProstor)
        {
            if (datovyProstor.GetIAXObjectRules(typeof(PohybProduktu)) is PohybyProduktuValidace pohybyValidace)
                pohybyValidace.NactiSkladoveCeny(datovyProstor.Session);

            PrednactiKolekci<SkladovaKarta>(datovyProstor.Session);
            PrednactiKolekci<SkladovaKartaSkupiny>(datovyProstor.Session);
            PrednactiKolekci<VazbaDPMS>(datovyProstor.Session);

            if (SupervisorKlasikCore.Nastaveni.PovinnaCinnost)
                PrednactiKolekci<VazbaStrediskoCinnost>(datovyProstor.Session);

            PrednactiKolekci<PosledniEAN>(datovyProstor.Session);
            PrednactiKolekci<ParametrProduktu>(datovyProstor.Session);
        }

        /// <summary>
        /// Runs only for a non-null receipt whose PohybyProduktu collection is already loaded; the
        /// null-conditional access compared with true covers both cases.
        /// </summary>
        private static void PrednactiRezervacePrijemky(DatovyProstor datovyProstor, Prijemka prijemka)
        {
            if (prijemka?.PohybyProduktu.IsLoaded == true)
                BLRezervace.DejBLRezervaci(datovyProstor, prijemka);
        }

        /// <summary>
        /// Releases the stock card cache only when this data space already has a reservation
        /// object.
        /// </summary>
        private static void UvolniCacheRezervaciPoUlozeni(DatovyProstor datovyProstor)
        {
            if (BLRezervace.TryGetRezervaci(datovyProstor, out var blRezervace))
                blRezervace.UvolniCacheSkladovychKaret();
        }
    }
}
