/*
 * Turns bank statement files into import data. The STA/MT940 helpers split a ":86:" detail line
 * into two-digit keyed segments and, for each bank variant, copy them into the text, note, symbol
 * and account fields of a RadekBankovnihoVypisu. NactiVypisStaDvoufazoveCore runs a parsed STA
 * file through account, currency and duplicate checks before the importer is called.
 * NactiGpcSoubor reads fixed-width GPC lines in order: a 074 header opens a statement, each 075
 * adds a transaction to it, and 076/078/079 details fill in the last transaction. Errors collect
 * in vysledek.Chyby with their line number while reading goes on, and the variant predicates
 * choose offsets, lengths and account-number layout.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Alvilia.Aplikace
{
    public static partial class BLBanka
    {
        #region Import výpisů STA/MT940

        /// <summary>
        /// True only for the ING Platební styky variant when all three markers hold together: zero
        /// amount, code "S940" and reference "NONREF".
        /// </summary>
        private static bool JeInformacniZaznamIngPlSta(RadekBankovnihoVypisu transakce, VariantaSta varianta)
        {
            return varianta == VariantaSta.IngPlatebniStyky
                && transakce.Castka == 0m
                && transakce.KodTransakce == "S940"
                && transakce.IDBankovniTransakce == "NONREF";
        }

        /// <summary>
        /// Checks a four-character transaction code at pozice: the first character must be N, S or
        /// F, and the other three must be uppercase ASCII letters or digits. Example: "NTRF"
        /// passes, "ntrf" and "XTRF" fail. Text too short to hold four characters from pozice
        /// returns false instead of throwing.
        /// </summary>
        private static bool JePlatnyKodTransakceSta(string obsah, int pozice)
        {
            if (pozice < 0 || obsah.Length < pozice + 4) return false;
            if (obsah[pozice] != 'N' && obsah[pozice] != 'S' && obsah[pozice] != 'F') return false;

            for (int i = pozice + 1; i < pozice + 4; i++)
            {
                char znak = obsah[i];
                if ((znak < 'A' || znak > 'Z') && (znak < '0' || znak > '9')) return false;
            }
            return true;
        }

        /// <summary>
        /// Reads a six-digit YYMMDD value and always places it in the 2000s. NumberStyles.None
        /// rejects signs and spaces. An impossible date such as "240230" (30 February) makes the
        /// DateTime constructor throw, and that is turned into false.
        /// </summary>
        private static bool ZkusNacistDatumSeStoletimSta(string hodnota, out DateTime datum)
        {
            datum = default(DateTime);
            int rok;
            int mesic;
            int den;

            if (hodnota.Length != 6
                    || !int.TryParse(hodnota.Substring(0, 2), NumberStyles.None, CultureInfo.InvariantCulture, out rok)
                    || !int.TryParse(hodnota.Substring(2, 2), NumberStyles.None, CultureInfo.InvariantCulture, out mesic)
                    || !int.TryParse(hodnota.Substring(4, 2), NumberStyles.None, CultureInfo.InvariantCulture, out den))
            {
                return false;
            }

            try
            {
                datum = new DateTime(2000 + rok, mesic, den);
                return true;
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns up to delka characters from zacatek, cut at the end of the string, or null when
        /// zacatek lies outside the string. Example: ("ABCDE", 3, 5) gives "DE".
        /// </summary>
        private static string DejBezpecnyUsekSta(string hodnota, int zacatek, int delka)
        {
            if (zacatek < 0 || zacatek >= hodnota.Length) return null;
            return hodnota.Substring(zacatek, Math.Min(delka, hodnota.Length - zacatek));
        }

        private static void NactiDetailTransakceSta(string radek, VariantaSta varianta, RadekBankovnihoVypisu transakce)
        {
            // Unicredit uses '?' as its separator and drops a longer prefix, so it has its own
            // parser. The ING variants share the '~' split and differ only in how keys map to
            // fields.
            if (varianta == VariantaSta.Unicredit)
            {
                NactiDetailUnicreditSta(radek, transakce);
                return;
            }

            var segmenty = RozdelSegmentySta(radek, '~');
            if (varianta == VariantaSta.IngPlatebniStyky)
                NactiDetailIngPlSta(segmenty, transakce);
            else
                NactiDetailIngCzSta(segmenty, transakce);
        }

        private static List<KeyValuePair<string, string>> RozdelSegmentySta(string radek, char oddelovac)
        {
            // Removes a leading ":86:" tag so that the first segment begins right after it.
            string obsah = radek.StartsWith(":86:", StringComparison.Ordinal) ? radek.Substring(4) : radek;
            string[] casti = obsah.Split(new char[] { oddelovac }, StringSplitOptions.RemoveEmptyEntries);
            var segmenty = new List<KeyValuePair<string, string>>();

            for (int i = 0; i < casti.Length; i++)
            {
                string cast = casti[i].Trim();
                // Only parts that begin with two digits count as segments; anything else is
                // silently dropped. Example: "20Platba~xx~21 FV12" gives ("20","Platba") and
                // ("21","FV12"). Repeated keys are all kept in their original order.
                if (cast.Length < 2 || !char.IsDigit(cast[0]) || !char.IsDigit(cast[1])) continue;
                segmenty.Add(new KeyValuePair<string, string>(cast.Substring(0, 2), cast.Substring(2).Trim()));
            }

            return segmenty;
        }

        private static void NactiDetailIngPlSta(IEnumerable<KeyValuePair<string, string>> segmenty, RadekBankovnihoVypisu transakce)
        {
            foreach (var segment in segmenty)
            {
                switch (segment.Key)
                {
                    // Keys 20–28 are all added to the text. Each one is also searched for a
                    // variable symbol, so a symbol found in a later segment replaces one found
                    // earlier.
                    case "20": case "21": case "22": case "23": case "24": case "25": case "26": case "27": case "28":
                        transakce.Text = SpojTextSta(transakce.Text, segment.Value);
                        string variabilni = DejVariabilniSymbolIngPlSta(segment.Value);
                        if (!string.IsNullOrWhiteSpace(variabilni)) transakce.VariabilniSymbol = variabilni;
                        break;

                    case "29":
                        // Key 29 always sets the counter-account, while key 31 only fills it when
                        // it is still empty, so 29 wins whichever of the two comes first.
                        transakce.CisloBU = segment.Value;
                        break;

                    case "31":
                        if (string.IsNullOrWhiteSpace(transakce.CisloBU)) transakce.CisloBU = segment.Value;
                        break;

                    case "32": case "33":
                        transakce.Poznamka = SpojTextSta(transakce.Poznamka, segment.Value);
                        break;

                    case "38":
                        transakce.IBAN = segment.Value;
                        break;

                    case "60":
                        transakce.Poznamka = SpojTextSta(transakce.Poznamka, segment.Value);
                        break;
                }
            }
        }

        private static string DejVariabilniSymbolIngPlSta(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;

            // "FS-" is searched first and "FV" only when "FS-" is absent, both ignoring case. The
            // text from the marker onward goes to GetNumberFromString with 10.
            int zacatek = text.IndexOf("FS-", StringComparison.OrdinalIgnoreCase);
            if (zacatek < 0) zacatek = text.IndexOf("FV", StringComparison.OrdinalIgnoreCase);
            return zacatek >= 0 ? GetNumberFromString(text.Substring(zacatek), 10) : null;
        }

        private static void NactiDetailIngCzSta(IEnumerable<KeyValuePair<string, string>> segmenty, RadekBankovnihoVypisu transakce)
        {
            foreach (var segment in segmenty)
            {
                // Codes PA and RE switch on the symbol gathering from keys 27–29 below.
                bool poplatek = transakce.KodTransakce == "PA" || transakce.KodTransakce == "RE";
                // Key 25 counts as text only for code AC. The continue then keeps it out of the
                // note.
                if (segment.Key == "20" || segment.Key == "21" || segment.Key == "22"
                        || (transakce.KodTransakce == "AC" && segment.Key == "25"))
                {
                    transakce.Text = SpojTextSta(transakce.Text, segment.Value);
                    continue;
                }

                // Keys that are neither text nor listed here, such as 30, are ignored.
                string[] poznamkove = new string[] { "23", "24", "25", "26", "27", "28", "29", "31", "32", "33", "60" };
                if (!poznamkove.Contains(segment.Key)) continue;
                transakce.Poznamka = SpojTextSta(transakce.Poznamka, segment.Value);

                // For PA/RE the number taken from each of keys 27, 28 and 29 is appended to the
                // variable symbol in segment order rather than replacing it. Example: "1234" from
                // key 27 and "5678" from key 28 give "12345678".
                if (poplatek && (segment.Key == "27" || segment.Key == "28" || segment.Key == "29"))
                {
                    string castSymbolu = GetNumberFromString(segment.Value, 10);
                    if (!string.IsNullOrWhiteSpace(castSymbolu))
                        transakce.VariabilniSymbol = (transakce.VariabilniSymbol ?? string.Empty) + castSymbolu;
                }
            }
        }

        private static void NactiDetailUnicreditSta(string radek, RadekBankovnihoVypisu transakce)
        {
            // A line longer than eight characters that starts with ":86:" loses its first eight
            // characters, the tag and the four after it. The rest is split on '?'.
            string obsah = radek.StartsWith(":86:", StringComparison.Ordinal) && radek.Length > 8 ? radek.Substring(8) : radek;
            var segmenty = RozdelSegmentySta(obsah, '?');

            foreach (var segment in segmenty)
            {
                switch (segment.Key)
                {
                    case "00": case "20":
                        transakce.Text = SpojTextSta(transakce.Text, segment.Value);
                        break;

                    case "22":
                        // Key 22 overwrites the variable symbol; it is not combined with earlier
                        // values.
                        transakce.VariabilniSymbol = GetNumberFromString(segment.Value, 10);
                        break;

                    case "24": case "25": case "32":
                        transakce.Poznamka = SpojTextSta(transakce.Poznamka, segment.Value);
                        break;
                }
            }
        }

        private static string SpojTextSta(string puvodni, string dalsi)
        {
            // Blank or null dalsi leaves puvodni exactly as it was, without trimming. A blank or
            // null puvodni gives the trimmed dalsi. Otherwise both parts are trimmed and joined by
            // one space. Example: ("A ", " B") gives "A B".
            if (string.IsNullOrWhiteSpace(dalsi)) return puvodni;
            if (string.IsNullOrWhiteSpace(puvodni)) return dalsi.Trim();
            return puvodni.Trim() + " " + dalsi.Trim();
        }

        private static bool NactiVypisStaDvoufazoveCore(BankovniDoklad doklad, string jmenoSouboru, VariantaSta varianta, ref string protokol)
        {
            // Every step below adds its outcome to protokol, which the caller gets back by
            // reference, including when false is returned.
            protokol = PripojDoProtokolu(protokol, $"Načtení bankovního výpisu STA/MT940{Environment.NewLine}Zdrojový soubor: {jmenoSouboru}{Environment.NewLine}");

            // Parse errors stop the import before any comparison with the document.
            NacteniImportu<DataBankovnihoVypisu> vysledek = NactiStaSoubor(jmenoSouboru, varianta);
            if (!vysledek.JePlatne)
            {
                PridejChybyVstupuDoProtokolu(vysledek.Chyby, ref protokol);
                return false;
            }

            // The account from the file is compared with the document's bank account. When the
            // document has no bank account, null is passed on.
            if (!ShodujeSeCisloUctuGpc(vysledek.Data.CisloUctu, doklad.BankovniUcet?.Cislo))
            {
                protokol = PripojDoProtokolu(protokol, $"Číslo účtu ve vstupu '{vysledek.Data.CisloUctu}' nesouhlasí s účtem bankovního dokladu '{doklad.BankovniUcet?.Cislo}'.");
                return false;
            }

            // ShodujeSeMenaVypisu receives protokol itself, so no message is added here when the
            // currency check fails.
            if (!ShodujeSeMenaVypisu(vysledek.Data.KodMeny, doklad, ref protokol)) return false;
            // The import is only reached after account, currency and duplicate number have all
            // passed, in that order.
            if (!PotvrdDuplicituVypisu(doklad, vysledek.Data.CisloVypisu))
            {
                protokol = PripojDoProtokolu(protokol, "Import byl ukončen kvůli duplicitnímu číslu výpisu.");
                return false;
            }

            return ImportujDataBankovnihoVypisu(doklad, vysledek.Data, jmenoSouboru, ref protokol, true, false);
        }

        #endregion

        #region GPC

        internal static NacteniImportu<GpcSoubor> NactiGpcSoubor(string jmenoSouboru, VariantaGpc varianta, string kodBanky)
        {
            // Reading never stops at a bad line. Problems are added to Chyby and the caller
            // decides using the collected errors.
            var vysledek = new NacteniImportu<GpcSoubor>(new GpcSoubor());

            // GPC ABO je textový formát ve Windows-1250. Prázdné řádky neřeším jako chybu.
            string[] radky = File.ReadAllLines(jmenoSouboru, Encoding.GetEncoding(1250));
            // The current statement and transaction hold parsing state across lines. Each detail
            // record is attached to whichever 075 came last.
            GpcVypis aktualniVypis = null;
            GpcTransakce aktualniTransakce = null;

            for (int i = 0; i < radky.Length; i++)
            {
                // Line numbers in errors start at one and include blank lines, so they match the
                // line numbers of the file.
                int cisloRadku = i + 1;
                string radek = radky[i];

                if (string.IsNullOrWhiteSpace(radek))
                {
                    continue;
                }
                else if (radek.Length < 3)
                {
                    // Three characters are the minimum needed for the record-type Substring below.
                    vysledek.Chyby.Add(new ChybaVstupu("Řádek je kratší než tříznakový kód záznamu.", cisloRadku));
                    continue;
                }

                string typZaznamu = radek.Substring(0, 3);

                switch (typZaznamu)
                {
                    case "074":
                        // A new header clears the current transaction so that details after it
                        // cannot attach to the previous statement. A rejected header leaves
                        // aktualniVypis null, and every 075 up to the next valid 074 is then
                        // reported.
                        aktualniVypis = NactiHlavickuGpc(radek, cisloRadku, varianta, kodBanky, vysledek);
                        aktualniTransakce = null;
                        if (aktualniVypis != null) vysledek.Data.Vypisy.Add(aktualniVypis);
                        break;

                    case "075":
                        if (aktualniVypis == null)
                        {
                            vysledek.Chyby.Add(new ChybaVstupu("Transakce 075 nemá předcházející platnou hlavičku 074.", cisloRadku));
                            break;
                        }
                        // A rejected 075 sets aktualniTransakce to null, so its 076/078/079
                        // details are reported rather than attached to an earlier transaction.
                        aktualniTransakce = NactiTransakciGpc(radek, cisloRadku, varianta, aktualniVypis, vysledek);
                        if (aktualniTransakce != null)
                        {
                            aktualniVypis.Transakce.Add(aktualniTransakce);
                            // The statement currency is set from each accepted transaction, and
                            // any problem goes into the same error list.
                            NastavMenuVypisuGpc(aktualniVypis, aktualniTransakce.Mena, cisloRadku, vysledek.Chyby);
                        }
                        break;

                    case "076":
                        NactiDetail076Gpc(radek, cisloRadku, varianta, aktualniTransakce, vysledek);
                        break;

                    case "078":
                        NactiDetail078Gpc(radek, cisloRadku, varianta, aktualniTransakce, vysledek);
                        break;

                    case "079":
                        NactiDetail079Gpc(radek, cisloRadku, varianta, aktualniTransakce, vysledek);
                        break;

                    default:
                        vysledek.Chyby.Add(new ChybaVstupu($"Nepodporovaný typ GPC záznamu '{radek.Substring(0, 3)}'.", cisloRadku));
                        break;
                }
            }

            // An error with no line number concerns the whole file.
            if (vysledek.Data.Vypisy.Count == 0)
            {
                vysledek.Chyby.Add(new ChybaVstupu("Soubor neobsahuje žádnou platnou hlavičku výpisu 074.", null));
            }
            else if (varianta == VariantaGpc.Standard)
            {
                // Only the Standard variant requires at least one transaction across all
                // statements. Other variants accept headers with no 075 lines.
                if (vysledek.Data.Vypisy.All(x => x.Transakce.Count == 0))
                    vysledek.Chyby.Add(new ChybaVstupu("Soubor neobsahuje žádnou platnou transakci 075.", null));
            }
            return vysledek;
        }

        private static GpcVypis NactiHlavickuGpc(string radek, int cisloRadku, VariantaGpc varianta, string kodBanky, NacteniImportu<GpcSoubor> vysledek)
        {
            bool datovaPlatnost = true;
            // After the exact 128-character check, every fixed offset below fits inside the line.
            if (!ZkontrolujPresnouDelkuGpc(radek, 128, "074", cisloRadku, vysledek.Chyby)) return null;

            // The 16-character account field starts at offset 3 and, for some variants, is
            // reordered first (see PrevedVnitrniCisloUctuKb).
            string cisloUctu = NactiCisloUctuGpc(radek, 3, varianta);

            int cisloVypisu;
            DateTime datumOd;
            DateTime datumDo;
            decimal pocatecniZustatek;
            decimal konecnyZustatek;

            // &= does not short-circuit, so every faulty field of the header is reported, not only
            // the first. Offsets are zero-based: number at 105–107, dates at 39 and 108, balances
            // at 45–58 and 60–73 with their sign characters at 59 and 74.
            datovaPlatnost &= ZkusNacistCeleCisloGpc(radek.Substring(105, 3), "číslo výpisu", cisloRadku, vysledek.Chyby, out cisloVypisu);
            datovaPlatnost &= ZkusNacistDatumGpc(radek, 39, cisloRadku, "počáteční datum výpisu", vysledek.Chyby, out datumOd);
            datovaPlatnost &= ZkusNacistDatumGpc(radek, 108, cisloRadku, "koncové datum výpisu", vysledek.Chyby, out datumDo);
            datovaPlatnost &= ZkusNacistCastkuGpc(radek.Substring(45, 14), radek[59], "počáteční zůstatek", cisloRadku, vysledek.Chyby, out pocatecniZustatek);
            datovaPlatnost &= ZkusNacistCastkuGpc(radek.Substring(60, 14), radek[74], "konečný zůstatek", cisloRadku, vysledek.Chyby, out konecnyZustatek);
            if (!datovaPlatnost) return null;

            // A start date earlier than the end date moves forward one day, while equal dates stay
            // as they are. Example: 31 January to 28 February becomes 1 February to 28 February.
            if (datumOd < datumDo)
            {
                datumOd = datumOd.AddDays(1);
            }

            // The first six account characters become the prefix and the next ten the number, both
            // trimmed.
            return new GpcVypis
            {
                PredcisliUctu = cisloUctu.Substring(0, 6).Trim(),
                CisloUctu = cisloUctu.Substring(6, 10).Trim(),
                KodBanky = kodBanky,
                CisloVypisu = cisloVypisu,
                DatumOd = datumOd,
                DatumDo = datumDo,
                PocatecniZustatek = pocatecniZustatek,
                KonecnyZustatek = konecnyZustatek
            };
        }

        private static GpcTransakce NactiTransakciGpc(string radek, int cisloRadku, VariantaGpc varianta, GpcVypis vypis, NacteniImportu<GpcSoubor> vysledek)
        {
            // The length rule depends on the variant (see ZkontrolujDelkuTransakceGpc).
            if (!ZkontrolujDelkuTransakceGpc(radek, varianta, cisloRadku, vysledek.Chyby)) return null;

            bool datovaPlatnost = true;

            string cisloUctu = NactiCisloUctuGpc(radek, 3, varianta);

            // A mismatched account is reported but parsing goes on, so date, amount, symbol,
            // posting code and currency errors on the same line are still reported.
            if (!ShodujeSeCisloUctuGpc(cisloUctu, vypis.PredcisliUctu + vypis.CisloUctu))
            {
                vysledek.Chyby.Add(new ChybaVstupu("Číslo účtu transakce 075 nesouhlasí s předcházející hlavičkou 074.", cisloRadku));
                datovaPlatnost = false;
            }
            DateTime datum;
            decimal castka;
            datovaPlatnost &= ZkusNacistDatumGpc(radek, 122, cisloRadku, "datum transakce", vysledek.Chyby, out datum);
            // The amount at 48–59 is always read with '+'. Direction comes from the posting code
            // at 60.
            datovaPlatnost &= ZkusNacistCastkuGpc(radek.Substring(48, 12), '+', "částku transakce", cisloRadku, vysledek.Chyby, out castka);

            string specifickySymbol = NormalizujSpecifickySymbolGpc(radek.Substring(81, 10), cisloRadku, vysledek.Chyby, ref datovaPlatnost);

            char kodUctovani = radek[60];
            // Posting codes 1 (debit) and 5 (cancelled credit) mean an outgoing payment, 2 (credit) and 4 (cancelled debit) an incoming one.
            if (kodUctovani != '1' && kodUctovani != '2' && kodUctovani != '4' && kodUctovani != '5')
            {
                vysledek.Chyby.Add(new ChybaVstupu($"Neplatný kód účtování '{kodUctovani}', očekáváno 1, 2, 4 nebo 5.", cisloRadku));
                datovaPlatnost = false;
            }

            MenaGpc mena = NactiMenuGpc(radek, varianta, cisloRadku, vysledek.Chyby, ref datovaPlatnost);
            // All checks run before this point, so one invalid field drops the whole transaction
            // and the details that follow it.
            if (!datovaPlatnost) return null;

            string variabilniSymbol = radek.Substring(61, 10).Trim();
            // Standard passes the field at 61–70 through GetNumberFromString. The other variants
            // keep the trimmed text only when it parses as a long, for example "0000012345" is
            // kept with its zeros and "12A" becomes null.
            if (varianta == VariantaGpc.Standard) variabilniSymbol = GetNumberFromString(variabilniSymbol, 10);
            else
            {
                long pomocne;
                if (!long.TryParse(variabilniSymbol, NumberStyles.Integer, CultureInfo.InvariantCulture, out pomocne))
                {
                    variabilniSymbol = null;
                }
            }

            // Counter-account from offset 19 and its bank code from 73–76.
            string cisloUctuProtiUctu19 = NactiCisloUctuGpc(radek, 19, varianta);
            string bankaProtiUctu = radek.Substring(73, 4).Trim();
            // Only Standard treats an all-zero or blank counter-account and bank code as "no
            // counter-account", which also marks a foreign payment. In other variants such a value
            // is still formatted.
            bool nemaProtiUcet = varianta == VariantaGpc.Standard
                && cisloUctuProtiUctu19.All(x => x == '0' || x == ' ')
                && bankaProtiUctu.All(x => x == '0' || x == ' ');

            // CisloBU has the form prefix-number/bank, with zeros kept. Example: "000019",
            // "0123456789", "0800" give "000019-0123456789/0800". The constant symbol is 77–80 for
            // Standard and 71–80 otherwise.
            return new GpcTransakce
            {
                Datum = datum,
                Strana = (kodUctovani == '1' || kodUctovani == '5')
                    ? StranaBankovniTransakceEnum.Výdej
                    : StranaBankovniTransakceEnum.Příjem,
                Castka = castka,
                VariabilniSymbol = variabilniSymbol,
                SpecifickySymbol = specifickySymbol,
                Mena = mena,
                KonstantniSymbol = varianta == VariantaGpc.Standard
                    ? radek.Substring(77, 4).Trim()
                    : radek.Substring(71, 10).Trim(),
                CisloBU = nemaProtiUcet
                    ? null
                    : cisloUctuProtiUctu19.Substring(0, 6).Trim() + "-" + cisloUctuProtiUctu19.Substring(6, 10).Trim() + "/" + bankaProtiUctu,
                Text = radek.Substring(97, 20).Trim(),
                IDBankovniTransakce = radek.Substring(35, 13).Trim(),
                JeZahranicniPlatba = nemaProtiUcet
            };
        }

        private static void NactiDetail076Gpc(string radek, int cisloRadku, VariantaGpc varianta, GpcTransakce transakce, NacteniImportu<GpcSoubor> vysledek)
        {
            // Details are only accepted after a valid 075; otherwise they are reported and
            // skipped.
            if (transakce == null)
            {
                vysledek.Chyby.Add(new ChybaVstupu("Detail 076 nemá předcházející platnou transakci 075.", cisloRadku));
                return;
            }
            if (!ZkontrolujPresnouDelkuGpc(radek, 128, "076", cisloRadku, vysledek.Chyby)) return;

            if (varianta == VariantaGpc.Standard)
            {
                // In Standard, a non-blank bank reference at 3–28 replaces the identifier taken
                // from 075.
                string referenceBanky = radek.Substring(3, 26).Trim();
                if (!string.IsNullOrWhiteSpace(referenceBanky)) transakce.IDBankovniTransakce = referenceBanky;
            }

            // KB layouts read the description from 35 to the end of the line (93 characters).
            // Others read 92 characters and leave the last one out. Several 076 lines are appended
            // to one note.
            int delkaPopisu = PouzivaRozlozeniKbGpc(varianta) ? 93 : 92;
            transakce.Poznamka = SpojTextSta(transakce.Poznamka, radek.Substring(35, delkaPopisu).Trim());
        }

        private static void NactiDetail078Gpc(string radek, int cisloRadku, VariantaGpc varianta, GpcTransakce transakce, NacteniImportu<GpcSoubor> vysledek)
        {
            if (transakce == null)
            {
                vysledek.Chyby.Add(new ChybaVstupu("Detail 078 nemá předcházející platnou transakci 075.", cisloRadku));
                return;
            }
            if (!ZkontrolujDelkuDetailuGpc(radek, varianta, "078", cisloRadku, vysledek.Chyby)) return;

            // Parts A and B are the fixed 35-character fields at 3–37 and 38–72.
            transakce.Detail078A = radek.Substring(3, 35).Trim();
            transakce.Detail078B = radek.Substring(38, 35).Trim();

            if (varianta == VariantaGpc.Standard)
            {
                // The BIC (73–83) and part C (73–126) overlap. C holds the whole rest of the line,
                // including the BIC.
                transakce.BicZDetailu078 = radek.Substring(73, 11).Trim();
                transakce.Detail078C = radek.Substring(73, 54).Trim();
                // A valid IBAN in part B overrides what 075 derived: the payment becomes foreign
                // and the domestic counter-account is cleared.
                if (JePlatnyIbanGpc(transakce.Detail078B))
                {
                    transakce.JeZahranicniPlatba = true;
                    transakce.CisloBU = null;
                }
            }
        }

        private static bool JePlatnyIbanGpc(string hodnota)
        {
            // Spaces are removed and letters uppercased before checking. Length must be 15–34,
            // with two letters followed by two digits.
            string normalizovane = new string((hodnota ?? string.Empty).Where(x => !char.IsWhiteSpace(x)).Select(char.ToUpperInvariant).ToArray());
            if (normalizovane.Length < 15 || normalizovane.Length > 34
                || !JeAsciiPismenoGpc(normalizovane[0]) || !JeAsciiPismenoGpc(normalizovane[1])
                || !JeAsciiCisliceGpc(normalizovane[2]) || !JeAsciiCisliceGpc(normalizovane[3]))
            {
                return false;
            }

            // Moves the first four characters to the end, then computes mod 97 digit by digit so
            // that no large number is built.
            string prevedene = normalizovane.Substring(4) + normalizovane.Substring(0, 4);
            int mod97 = 0;
            foreach (char znak in prevedene)
            {
                // A digit adds one decimal place and a letter two, with A=10 to Z=35. Example:
                // remainder 5 followed by 'C' gives (5*100+12)%97 = 27. Any other character fails.
                if (JeAsciiCisliceGpc(znak)) mod97 = (mod97 * 10 + (znak - '0')) % 97;
                else if (JeAsciiPismenoGpc(znak)) mod97 = (mod97 * 100 + (znak - 'A' + 10)) % 97;
                else return false;
            }
            // The IBAN rule: the remainder of the rearranged number must be exactly 1.
            return mod97 == 1;
        }

        private static bool JeAsciiPismenoGpc(char znak)
        {
            return znak >= 'A' && znak <= 'Z';
        }

        private static bool JeAsciiCisliceGpc(char znak)
        {
            return znak >= '0' && znak <= '9';
        }

        private static void NactiDetail079Gpc(string radek, int cisloRadku, VariantaGpc varianta, GpcTransakce transakce, NacteniImportu<GpcSoubor> vysledek)
        {
            if (transakce == null)
            {
                vysledek.Chyby.Add(new ChybaVstupu("Detail 079 nemá předcházející platnou transakci 075.", cisloRadku));
                return;
            }
            if (!ZkontrolujDelkuDetailuGpc(radek, varianta, "079", cisloRadku, vysledek.Chyby)) return;

            transakce.Detail079A = radek.Substring(3, 35).Trim();
            transakce.Detail079B = radek.Substring(38, 35).Trim();

            if (varianta == VariantaGpc.Standard)
            {
                // Part C is 73–107 and part D is 109–126; the character at 108 is not read.
                transakce.Detail079C = radek.Substring(73, 35).Trim();
                // The padding check uses JeZahranicniPlatba as set by 075 and by any 078 already
                // read, so a 079 placed before its 078 is checked without the IBAN result.
                transakce.Detail079D = radek.Substring(109, 18).Trim();

                // U tuzemské platby musí být výplň pozic 110–127 prázdná.
                if (!transakce.JeZahranicniPlatba && !string.IsNullOrWhiteSpace(transakce.Detail079D))
                    vysledek.Chyby.Add(new ChybaVstupu("Výplň záznamu 079 na pozicích 110–127 musí být prázdná.", cisloRadku));
            }
        }

        /// <summary>
        /// Lengths are counted after File.ReadAllLines has removed line endings, which is why the
        /// message says without CRLF.
        /// </summary>
        private static bool ZkontrolujPresnouDelkuGpc(string radek, int ocekavanaDelka, string typZaznamu, int cisloRadku, ICollection<ChybaVstupu> chyby)
        {
            if (radek.Length == ocekavanaDelka) return true;

            chyby.Add(new ChybaVstupu($"Záznam {typZaznamu} má délku {radek.Length}, očekáváno přesně {ocekavanaDelka} znaků bez CRLF.", cisloRadku));
            return false;
        }

        private static bool ZkontrolujDelkuTransakceGpc(string radek, VariantaGpc varianta, int cisloRadku, ICollection<ChybaVstupu> chyby)
        {
            // The ABO and Česká spořitelna variants accept 075 lines of 128 characters or longer;
            // every other variant needs exactly 128.
            if ((varianta == VariantaGpc.AboEdicni || varianta == VariantaGpc.AboVnitrni
                || varianta == VariantaGpc.CeskaSporitelnaEdicni || varianta == VariantaGpc.CeskaSporitelnaVnitrni)
                && radek.Length >= 128) return true;

            return ZkontrolujPresnouDelkuGpc(radek, 128, "075", cisloRadku, chyby);
        }

        private static bool ZkontrolujDelkuDetailuGpc(string radek, VariantaGpc varianta, string typZaznamu, int cisloRadku, ICollection<ChybaVstupu> chyby)
        {
            // Air Bank ponechává v detailu na pozicích 74–128 prázdnou výplň.
            if (varianta == VariantaGpc.AirBank)
            {
                // Air Bank needs exactly 128 characters, and everything from index 73 must be
                // whitespace.
                if (radek.Length == 128 && radek.Substring(73).All(char.IsWhiteSpace)) return true;
                chyby.Add(new ChybaVstupu($"Záznam {typZaznamu} má neplatnou délku nebo výplň, Air Bank očekává 128 znaků s prázdnou výplní od pozice 74.", cisloRadku));
                return false;
            }

            // Standard details have 128 characters and other variants 73. ABO variants also accept
            // 128 with a blank tail.
            int ocekavanaDelka = varianta == VariantaGpc.Standard ? 128 : 73;
            if (radek.Length == ocekavanaDelka) return true;

            // ABO formáty mohou exportovat detail jako celý záznam 128 znaků s prázdnou pozicí 74–128.
            if ((varianta == VariantaGpc.AboEdicni || varianta == VariantaGpc.AboVnitrni)
                && radek.Length == 128 && radek.Substring(73).All(char.IsWhiteSpace)) return true;

            // The message names both lengths that ABO accepts.
            string ocekavano = (varianta == VariantaGpc.AboEdicni || varianta == VariantaGpc.AboVnitrni) ? "73 nebo 128" : ocekavanaDelka.ToString(CultureInfo.InvariantCulture);
            chyby.Add(new ChybaVstupu($"Záznam {typZaznamu} má délku {radek.Length}, očekáváno přesně {ocekavano} znaků bez CRLF.", cisloRadku));
            return false;
        }

        private static string PrevedVnitrniCisloUctuKb(string vnitrniCislo)
        {
            // Result character i is input[indexyKlasickeho[i]]. Example: "ABCDEFGHIJKLMNOP"
            // becomes "KLMNOPEFGHIDJBCA". The first six characters then become the prefix and the
            // last ten the number in NactiHlavickuGpc.
            int[] indexyKlasickeho = new int[] { 10, 11, 12, 13, 14, 15, 4, 5, 6, 7, 8, 3, 9, 1, 2, 0 };

            // Any value that is not exactly 16 characters is returned unchanged.
            if (vnitrniCislo.Length != 16) return vnitrniCislo;
            return new string(indexyKlasickeho.Select(x => vnitrniCislo[x]).ToArray());
        }

        private static string NactiCisloUctuGpc(string radek, int zacatek, VariantaGpc varianta)
        {
            // Substring with 16 throws when the line is shorter than zacatek+16, so callers check
            // the length first.
            string pole = radek.Substring(zacatek, 16);
            return PouzivaVnitrniCisloUctuGpc(varianta) ? PrevedVnitrniCisloUctuKb(pole) : pole;
        }

        private static bool PouzivaVnitrniCisloUctuGpc(VariantaGpc varianta)
        {
            // KB layouts and the "Vnitrni" variants store the account in the order that
            // PrevedVnitrniCisloUctuKb rearranges.
            return PouzivaRozlozeniKbGpc(varianta)
                || varianta == VariantaGpc.AboVnitrni
                || varianta == VariantaGpc.CeskaSporitelnaVnitrni
                || varianta == VariantaGpc.RaiffeisenbankVnitrni;
        }

        private static bool PouzivaRozlozeniKbGpc(VariantaGpc varianta)
        {
            return varianta == VariantaGpc.Kb || varianta == VariantaGpc.MonetaAboKb;
        }

        /// <summary>
        /// True for both Česká spořitelna variants.
        /// </summary>
        private static bool JeGpcCeskeSporitelny(VariantaGpc varianta)
        {
            return varianta == VariantaGpc.CeskaSporitelnaEdicni || varianta == VariantaGpc.CeskaSporitelnaVnitrni;
        }

        private static bool PouzivaDruhDatAboGpc(VariantaGpc varianta)
        {
            // True for the listed KB, Moneta, Unicredit Gemini, Air Bank, Raiffeisenbank and ABO
            // variants. Standard and the Česká spořitelna variants are not in the list.
            return varianta == VariantaGpc.Kb
                || varianta == VariantaGpc.MonetaAboIpb
                || varianta == VariantaGpc.MonetaAboKb
                || varianta == VariantaGpc.UnicreditGemini
                || varianta == VariantaGpc.AirBank
                || varianta == VariantaGpc.RaiffeisenbankEdicni
                || varianta == VariantaGpc.RaiffeisenbankVnitrni
                || varianta == VariantaGpc.AboEdicni
                || varianta == VariantaGpc.AboVnitrni;
        }

        #endregion
    }
}
