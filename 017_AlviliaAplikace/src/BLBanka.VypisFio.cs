/*
 * Imports bank statements into BankovniDoklad documents. XML text is read from a local file or
 * downloaded. It is parsed into a DataVypisuFio (header from the Info element, one
 * TransakceVypisuFio per Transaction element), and input errors are collected rather than thrown.
 * A document of the matching series is then found or created, ImportujDataVypisuFio merges the
 * transactions into its rows, and one commit saves everything. Merging reuses rows that already
 * carry the transaction's bank ID, then rows without an ID matched by variable symbol and amount,
 * and only then creates new rows, counting each outcome for the log. The Stmt/Ntry format is read
 * from a file into DataVypisuSba by a parallel set of parsers.
 */
using Torravio.Framework;

using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{


    public static partial class BLBanka
    {
        private static string GetLeadingIntCore(string input)
        {
            // Trims the input and keeps the leading run of digits, dots, commas and minus signs,
            // stopping at the first other character. For example, " 12,50 CZK" gives "12,50" and
            // "abc" gives an empty string.
            return new string(input.Trim().TakeWhile(c => char.IsDigit(c) || c == '.' || c == ',' || c == '-').ToArray());
        }
        private static string? DejElementPodleNazvu(System.Xml.Linq.XElement xml, string name)
        {
            // Columns are matched by their "name" attribute, not by element name. Returns the text
            // of the first child whose name attribute equals the given value, or null when no
            // child has it.
            return xml.Elements().FirstOrDefault(x => x.Attributes().Any(y => y.Name == "name" && y.Value == name))?.Value;
        }

        private static System.Xml.Linq.XElement? DejElementPodleLocalName(System.Xml.Linq.XElement element, string localName)
        {
            // Matches on LocalName only, so a namespaced element is found without building the
            // full XName. Only direct children are searched, and null comes back when none
            // matches.
            return element.Elements().FirstOrDefault(x => x.Name.LocalName == localName);
        }

        private static Task<PrubehBehuUlohy> ImportOperativniBanky2Core()
        {
            // Hands ImportOperativniBanky to BeziciUloha.SpustUlohu with true and returns the
            // resulting progress object to the caller.
            return BeziciUloha.SpustUlohu(ImportOperativniBanky, true);
        }

        private static async Task ImportOperativniBankyCore(PrubehBehuUlohy prubeh)
        {
            try
            {
                // A single session serves only the account query. Each import opens its own
                // session inside Import_fio_xml.
                using (Session session = SupervisorCore.GetSession())
                {
                    //nalezeni všech účtů které mají token a mají kod řady pro banku

                    foreach (BankovniUcet ucet in session.Query<BankovniUcet>().Where(x => x.Subjekt.Oid == SupervisorKlasikCore.FirmaMajiteleLicence.Oid && x.Token != null && x.TypABO == TypABOEnum.Fio_XML && x.KodRadyBankovnichDokladu != null))
                    {
                        // The account's token is part of the request path, so an account needs a
                        // non-null Token to be selected above.
                        string url = "https://fioapi.fio.cz/v1/rest/last/" + ucet.Token + "/transactions.xml";
                        // Passing idVypisu as null selects operative mode. Each iteration replaces
                        // TextLogu, so after the loop it holds the message of the last imported
                        // account. An empty message means success.
                        prubeh.TextLogu = (await Import_fio_xml(url, "", ucet.KodRadyBankovnichDokladu, 0, null, null)).Item2;

                    }
                }
            }
            catch (Exception ex)
            {
                // The first failing account ends the loop. The exception is stored on the progress
                // object instead of being rethrown.
                prubeh.Chyba = ex;
            }
        }

        /// <summary>
        /// Returns the document and an empty string on success, or null and a Czech message on any
        /// rejected input. The url argument is treated as a file path when such a file exists;
        /// otherwise it is fetched over HTTP.
        /// </summary>
        private static async Task<Tuple<BankovniDoklad, string>> Import_fio_xmlCore(string url, string pdf, string kodradyBV, int vypisCislo, string idVypisu = null, string? novyVS = null)
        {
            using HttpClient wc = new HttpClient();
            string xmlText;

            if (System.IO.File.Exists(url))
            {
                xmlText = await System.IO.File.ReadAllTextAsync(url);
            }
            else
            {
                xmlText = await wc.GetStringAsync(url);
            }

            using (Session session = SupervisorCore.GetSession())
            {

                // These two flags give three modes. A null idVypisu means operative (update the
                // running statement). An empty string means a full statement looked up by its
                // number. A non-blank value like "123" means only the transaction with that ID.
                bool operativa = idVypisu == null;
                bool jenTransakceID = !string.IsNullOrWhiteSpace(idVypisu);

                // Parsing happens before any database lookup, so malformed XML or bad values
                // return early without touching the data space.
                NacteniImportu<DataVypisuFio> nacteni = NactiDataVypisuFio(xmlText, operativa, idVypisu, novyVS);
                if (nacteni.JePlatne == false)
                {
                    // Errors are joined one per line, and each error that carries a row number is
                    // prefixed with it.
                    return new Tuple<BankovniDoklad, string>(null, string.Join(Environment.NewLine, nacteni.Chyby.Select(x => (x.CisloRadku == null ? "" : "Řádek " + x.CisloRadku + ": ") + x.Zprava)));
                }

                DataVypisuFio dataVypisu = nacteni.Data;

                // All five header values are required, including the statement number. This check
                // also guarantees that the .Value reads on DatumDo and CisloVypisu further down
                // cannot fail.
                if (dataVypisu.DatumOd == null | dataVypisu.DatumDo == null | dataVypisu.PocatecniZustatek == null | dataVypisu.KonecnyZustatek == null | dataVypisu.CisloVypisu == null)
                {
                    return new Tuple<BankovniDoklad, string>(null, "Chybí základní data pro vytvoření výpisu v hlavičce.");
                }

                // DatovyProstor wraps the session. All later queries, new rows and the final
                // commit go through this one instance.
                DatovyProstor prostor = new DatovyProstor(session);
                // Stays 0 unless operative mode finds a running document. The value later selects
                // which document's rows may be moved or matched.
                long cisloOperativniho = 0;

                BankovniDoklad? bankovniDoklad;
                // Prefers the document series valid on the statement end date. Otherwise falls
                // back to any series with this code.
                DateTime datumDo = dataVypisu.DatumDo.Value;
                // ToList pulls the series into memory, so the type check and the fiscal-year
                // ordering run in LINQ to Objects. Ordering a bool descending puts true first, and
                // OrderBy is stable, so ties keep query order.
                RadaDokladu? rada = prostor.Query<RadaDokladu>().Where(x => x.Rada == kodradyBV).ToList()
                    .Where(x => x.TypDokladu == null || x.TypDokladu.ObjectDataType == typeof(BankovniDoklad))
                    .OrderByDescending(x => x.UcetniRok != null && x.UcetniRok.DatumOd <= datumDo && x.UcetniRok.DatumDo >= datumDo)
                    .FirstOrDefault();
                // Without a series no document can be found or created, so the import stops here.
                if (rada == null)
                {
                    return new Tuple<BankovniDoklad, string>(null, $"Chybí řada dokladů pro provedení importu");
                }
                if (operativa == true)
                {
                    //nalezení operativního výpisu pro stejnou řadu dokladů a aktualizace dat hlavičky  - podle POPLATKU - pokud podle popuatku bude existovat více operativních dokladů (např. banka bude účtovat poplatky pro spěšný platební styk zvlášť)  tady to nevidím 

                    // The running statement is the last numbered document of the series. When
                    // none exists, a new document is created below.
                    bankovniDoklad = prostor.Query<BankovniDoklad>().Where(x => x.Rada == rada).OrderByDescending(x => x.Cislo).FirstOrDefault();
                    // Records the running document's number so ImportujDataVypisuFio can recognise
                    // rows still sitting on that document.
                    cisloOperativniho = bankovniDoklad?.Cislo ?? 0;
                }
                else //import jen jedné konkrétní transakce z plné měsíční historie
                {
                    int cisloVypisu = dataVypisu.CisloVypisu.Value;
                    // Outside operative mode, the document is identified by the statement number
                    // from the header within the chosen series.
                    bankovniDoklad = prostor.Query<BankovniDoklad>().FirstOrDefault(x => x.Rada == rada && x.VypisCislo == cisloVypisu);
                }

                // Only single-transaction mode requires an existing document. Full-statement mode
                // with an empty ID falls through and may create one.
                if (bankovniDoklad == null && jenTransakceID)
                {
                    return new Tuple<BankovniDoklad, string>(null, "Pro zadané ID pohybu nenalezen bankovní doklad.");
                }

                string? log = null;

                // The account is found by series code alone, not by the account that triggered the
                // import. The first account of this type with that code is used.
                BankovniUcet ucetBanky = prostor.Query<BankovniUcet>().FirstOrDefault(x => x.TypABO == TypABOEnum.Fio_XML && x.KodRadyBankovnichDokladu != null && x.KodRadyBankovnichDokladu == kodradyBV);
                if (ucetBanky == null)
                {
                    return new Tuple<BankovniDoklad, string>(null, $"Chybí bankovní účet pro rádu kódů dokladů '{kodradyBV}'");
                }

                //operativ nenalezen - bude vytvořen nový
                if (bankovniDoklad == null)
                {
                    // A document of the series is made as this version makes one: numbered from the series.
                    bankovniDoklad = Doklad.Poridit<BankovniDoklad>(rada);
                    // A new document takes its currency and account from the bank account. The
                    // currency later decides whether exchange rates are looked up.
                    bankovniDoklad.Mena = ucetBanky.Mena;
                    bankovniDoklad.BankovniUcet = ucetBanky;
                    bankovniDoklad.VypisCislo = dataVypisu.CisloVypisu.Value;
                }

                // Header values and rows are applied in memory. Nothing is saved until the commit
                // below, so every earlier return leaves the database unchanged.
                ImportujDataVypisuFio(bankovniDoklad, dataVypisu, operativa, cisloOperativniho, ref log);

                prostor.CommitChanges();

                return new Tuple<BankovniDoklad, string>(bankovniDoklad, "");
            }
        }

        private static NacteniImportu<DataVypisuFio> NactiDataVypisuFio(string xmlText, bool operativa, string? jenTransakceID, string? novyVS)
        {
            // The result starts with an empty DataVypisuFio, so callers always get a data object
            // even when errors are present.
            NacteniImportu<DataVypisuFio> vysledek = new NacteniImportu<DataVypisuFio>(new DataVypisuFio());
            System.Xml.Linq.XElement xml;

            try
            {
                // Parse errors become a single input error and stop parsing. No header or
                // transactions are read.
                xml = System.Xml.Linq.XElement.Parse(xmlText);
            }
            catch (System.Xml.XmlException ex)
            {
                vysledek.Chyby.Add(new ChybaVstupu("Vstup neobsahuje platné XML: " + ex.Message));
                return vysledek;
            }

            // The header is read first; a missing or bad header only adds errors and leaves fields
            // null.
            NactiHlavickuVypisuFio(xml, vysledek);

            int cisloRadku = 0;
            // Transaction elements are found at any depth in document order. Because the counter
            // rises for skipped ones too, an error's row number gives the transaction's position
            // in the file.
            foreach (System.Xml.Linq.XElement transakce in xml.Descendants().Where(x => x.Name.LocalName == "Transaction"))
            {
                cisloRadku++;
                NactiTransakciVypisuFio(transakce, cisloRadku, operativa, jenTransakceID, novyVS, vysledek);
            }

            return vysledek;
        }

        private static void NactiHlavickuVypisuFio(System.Xml.Linq.XElement xml, NacteniImportu<DataVypisuFio> vysledek)
        {
            System.Xml.Linq.XElement? info = xml.Descendants().FirstOrDefault(x => x.Name.LocalName == "Info");
            // Without an Info element all header fields stay null, which the caller later rejects
            // as missing base data.
            if (info == null)
            {
                return;
            }

            // Each header field is parsed independently. A failure records an error without a row
            // number and leaves that field null.
            if (ZkusNacistDatum(DejXmlHodnotu(info, "dateStart"), "dateStart", null, vysledek.Chyby, out DateTime datumOd))
            {
                vysledek.Data.DatumOd = datumOd;
            }

            if (ZkusNacistDatum(DejXmlHodnotu(info, "dateEnd"), "dateEnd", null, vysledek.Chyby, out DateTime datumDo))
            {
                vysledek.Data.DatumDo = datumDo;
            }

            if (ZkusNacistDecimal(DejXmlHodnotu(info, "openingBalance"), "openingBalance", null, vysledek.Chyby, out decimal pocatecniZustatek))
            {
                vysledek.Data.PocatecniZustatek = pocatecniZustatek;
            }

            if (ZkusNacistDecimal(DejXmlHodnotu(info, "closingBalance"), "closingBalance", null, vysledek.Chyby, out decimal konecnyZustatek))
            {
                vysledek.Data.KonecnyZustatek = konecnyZustatek;
            }

            string? cisloVypisu = DejXmlHodnotu(info, "idList");
            if (!string.IsNullOrWhiteSpace(cisloVypisu))
            {
                // The statement number must be an invariant-culture integer. A blank value is
                // skipped silently, while a non-numeric one is reported.
                if (int.TryParse(cisloVypisu, NumberStyles.Integer, CultureInfo.InvariantCulture, out int vypis))
                {
                    vysledek.Data.CisloVypisu = vypis;
                }
                else
                {
                    vysledek.Chyby.Add(new ChybaVstupu($"Neplatná hodnota idList '{cisloVypisu}'."));
                }
            }
        }

        private static void NactiTransakciVypisuFio(System.Xml.Linq.XElement xml, int cisloRadku, bool operativa, string? jenTransakceID, string? novyVS, NacteniImportu<DataVypisuFio> vysledek)
        {
            string? idPohybu = DejElementPodleNazvu(xml, "ID pohybu");
            // The variable symbol is taken by element local name, unlike the other columns, which
            // are found by their name attribute.
            string? variabilniSymbol = xml.Elements().FirstOrDefault(x => x.Name.LocalName == "column_5")?.Value;

            // In operative mode, transactions without a movement ID are dropped silently because
            // they cannot be matched on later runs.
            if (operativa && string.IsNullOrWhiteSpace(idPohybu))
            {
                return;
            }

            if (!string.IsNullOrWhiteSpace(jenTransakceID))
            {
                // In single-transaction mode the ordinal comparison keeps exactly one movement.
                // For example, with "123" requested, a transaction with ID "1234" is skipped.
                if (!string.Equals(idPohybu, jenTransakceID, StringComparison.Ordinal))
                {
                    return;
                }

                if (string.IsNullOrWhiteSpace(variabilniSymbol))
                {
                    // The replacement variable symbol applies only to the requested transaction
                    // and only when the file has none.
                    variabilniSymbol = novyVS;
                }
            }

            // A transaction with an unreadable date or amount is dropped after its error is
            // recorded with its row number.
            if (!ZkusNacistDatum(DejElementPodleNazvu(xml, "Datum"), "Datum", cisloRadku, vysledek.Chyby, out DateTime datum))
            {
                return;
            }

            if (!ZkusNacistDecimal(DejElementPodleNazvu(xml, "Objem"), "Objem", cisloRadku, vysledek.Chyby, out decimal castka))
            {
                return;
            }

            string? nazevProtiuctu = DejElementPodleNazvu(xml, "Název protiúčtu");
            string? zpravaProPrijemce = DejElementPodleNazvu(xml, "Zpráva pro příjemce");
            string? komentar = DejElementPodleNazvu(xml, "Komentář");

            // The signed amount is kept here. The side and absolute value are derived when a row
            // is created.
            vysledek.Data.Transakce.Add(new TransakceVypisuFio
            {
                ID = idPohybu,
                Datum = datum,
                Castka = castka,
                VariabilniSymbol = variabilniSymbol,
                CisloProtiuctu = DejElementPodleNazvu(xml, "Protiúčet"),
                KodBanky = DejElementPodleNazvu(xml, "Kód banky"),
                Text = DejElementPodleNazvu(xml, "Typ"),
                Poznamka = SestavPoznamkuFio(nazevProtiuctu, zpravaProPrijemce, komentar)
            });
        }

        /// <summary>
        /// Joins counter-account name, message and comment with spaces, dropping a part that equals
        /// (ordinal, case-sensitive) an earlier one. For example, name "A", message "A", comment
        /// "B" gives "A B".
        /// </summary>
        private static string SestavPoznamkuFio(string? nazevProtiuctu, string? zprava, string? komentar)
        {
            string poznamka = nazevProtiuctu;

            if (!string.Equals(zprava, nazevProtiuctu, StringComparison.Ordinal))
            {
                poznamka += " " + zprava;
            }

            if (!string.Equals(komentar, nazevProtiuctu, StringComparison.Ordinal)
                && !string.Equals(komentar, zprava, StringComparison.Ordinal))
            {
                poznamka += " " + komentar;
            }

            return poznamka;
        }

        private static bool ZkusNacistDatum(string? hodnota, string nazev, int? cisloRadku, ICollection<ChybaVstupu> chyby, out DateTime datum)
        {
            // Tries the current culture first and falls back to the invariant culture, so either
            // style of date in the file is accepted. A null value fails both attempts and is
            // reported.
            if (DateTime.TryParse(hodnota, CultureInfo.CurrentCulture, DateTimeStyles.None, out datum)
                || DateTime.TryParse(hodnota, CultureInfo.InvariantCulture, DateTimeStyles.None, out datum))
            {
                return true;
            }

            chyby.Add(new ChybaVstupu($"Neplatná hodnota {nazev} '{hodnota}'.", cisloRadku));
            return false;
        }

        private static bool ZkusNacistDecimal(string? hodnota, string nazev, int? cisloRadku, ICollection<ChybaVstupu> chyby, out decimal cislo)
        {
            // Number parsing is delegated to ParseDecimalSmartCore, and this method only adds the
            // uniform error message on failure.
            if (ParseDecimalSmartCore(hodnota, out cislo))
            {
                return true;
            }

            chyby.Add(new ChybaVstupu($"Neplatná hodnota {nazev} '{hodnota}'.", cisloRadku));
            return false;
        }

        private static void ImportujDataVypisuFio(BankovniDoklad bankovniDoklad, DataVypisuFio data, bool operativa, long cisloDokladuOperativy, ref string? protokol)
        {
            // Work happens in the document's own data space, so new rows and queries share the
            // session that the caller commits.
            DatovyProstor prostor = bankovniDoklad.DatovyProstor;

            // The header is applied first because the document's Datum (statement start) is used
            // by the rate query and the date clamp below.
            AplikujHlavickuVypisuFio(bankovniDoklad, data);

            // The first movement kind per side flagged as a balance payment is preset on new rows.
            // Either may be null when none is configured.
            DruhPohybuBanky? prijemSaldo = prostor.Query<DruhPohybuBanky>().FirstOrDefault(x => x.Strana == StranaBankovniTransakceEnum.Příjem && x.JeUhradaSalda);
            DruhPohybuBanky? vydejSaldo = prostor.Query<DruhPohybuBanky>().FirstOrDefault(x => x.Strana == StranaBankovniTransakceEnum.Výdej && x.JeUhradaSalda);

            // Exchange rates are loaded only for a foreign-currency document in operative mode.
            // Only sheets ending on or after the statement start are loaded.
            List<KurzovniListek> kurzy = !bankovniDoklad.Mena.JeNarodniMena & operativa
                ? prostor.Query<KurzovniListek>().Where(x => x.DatumDo >= bankovniDoklad.Datum).ToList()
                : new List<KurzovniListek>();

            // One query fetches every existing row whose bank ID appears in this import, instead
            // of querying per transaction.
            Dictionary<string, List<RadekBankovnihoDokladu>> radkyPodleId = NactiRadkyFioPodleId(prostor, data.Transakce);

            // Candidate rows for matching: rows without a bank ID that are not split children, on
            // documents numbered cisloDokladuOperativy (0 outside operative mode).
            List<RadekBankovnihoDokladu> radkyBezId = prostor.Query<RadekBankovnihoDokladu>()
                .Where(x => x.Doklad != null && x.Doklad.Cislo == cisloDokladuOperativy && string.IsNullOrEmpty(x.IDBankovniTransakce) && x.RozpisParent == null)
                .ToList();


            // Numbering continues after the highest existing statement row, or from 0 on an empty
            // document. With rows up to 4, the next assigned number is 5.
            int radekVypisu = bankovniDoklad.Radky.Max(x => (int?)x.RadekVypisu) ?? 0;
            StatistikaImportuFio statistika = new StatistikaImportuFio();

            foreach (TransakceVypisuFio transakce in data.Transakce)
            {
                // Blank keys are never stored in the dictionary, so a transaction without an ID
                // always gets an empty list here.
                radkyPodleId.TryGetValue(transakce.ID ?? string.Empty, out List<RadekBankovnihoDokladu>? radkyPodleIdKonkretni);
                if (radkyPodleIdKonkretni == null)
                {
                    radkyPodleIdKonkretni = new List<RadekBankovnihoDokladu>();
                }

                PresunExistujiciRadkyFio(bankovniDoklad, radkyPodleIdKonkretni, cisloDokladuOperativy, statistika, ref radekVypisu);

                // Any row already carrying this bank ID, moved or left in place, means the
                // transaction is recorded. Skipping prevents a duplicate row on repeated imports.
                if (radkyPodleIdKonkretni.Count > 0)
                {
                    continue;
                }

                // Matching runs before creation, so rows entered by hand with the right variable
                // symbol and amount are adopted instead of duplicated.
                RadekBankovnihoDokladu? radek = NajdiRadekFioBezId(bankovniDoklad, radkyBezId, transakce);
                if (radek != null)
                {
                    AktualizujRadekFio(bankovniDoklad, radek, transakce, statistika);
                }
                else
                {
                    radek = VytvorRadekFio(bankovniDoklad, transakce, prijemSaldo, vydejSaldo, statistika);
                }

                // Numbering and date normalisation apply to matched and new rows alike. Rows moved
                // by ID keep the numbers given during the move.
                DokoncitRadekFio(radek, bankovniDoklad, kurzy, operativa, ref radekVypisu);
            }

            // The counters are appended to the protocol as one block, one line per outcome.
            protokol = PripojDoProtokolu(protokol, $"Existující na dokladu {statistika.ExistujiciNaDokladu}{Environment.NewLine}" +
                $"Přesunuté z operativy {statistika.PresunuteZOperativy}{Environment.NewLine}" +
                $"Nové bez VS {statistika.NoveBezVS}{Environment.NewLine}" +
                $"Nové VS nalezen {statistika.NoveVSNalezeno}{Environment.NewLine}" +
                $"Nové VS nenalezen {statistika.NoveVSNenalezeno}{Environment.NewLine}");
        }

        private static void AplikujHlavickuVypisuFio(BankovniDoklad doklad, DataVypisuFio data)
        {
            // Only values present in the parsed header overwrite the document. The document's
            // Datum becomes the statement start date.
            if (data.DatumOd.HasValue)
            {
                doklad.Datum = data.DatumOd.Value;
            }

            if (data.DatumDo.HasValue)
            {
                doklad.DatumDo = data.DatumDo.Value;
            }

            if (data.PocatecniZustatek.HasValue)
            {
                doklad.PocatecniZustatek = data.PocatecniZustatek.Value;
            }

            if (data.KonecnyZustatek.HasValue)
            {
                doklad.Konecnyzustatek = data.KonecnyZustatek.Value;
            }

            if (data.CisloVypisu.HasValue)
            {
                doklad.VypisCislo = data.CisloVypisu.Value;
            }
        }

        private static Dictionary<string, List<RadekBankovnihoDokladu>> NactiRadkyFioPodleId(DatovyProstor prostor, IEnumerable<TransakceVypisuFio> transakce)
        {
            // Blank IDs are removed and duplicates collapsed with ordinal comparison. When none
            // remain, the database is not queried at all.
            List<string> ids = transakce.Select(x => x.ID).Where(x => !string.IsNullOrWhiteSpace(x)).Distinct(StringComparer.Ordinal).ToList();
            if (ids.Count == 0)
            {
                return new Dictionary<string, List<RadekBankovnihoDokladu>>(StringComparer.Ordinal);
            }

            // Contains becomes an IN condition. After materialising, rows are ordered by Oid, so
            // each group's list runs from the oldest row to the newest.
            return prostor.Query<RadekBankovnihoDokladu>()
                .Where(x => ids.Contains(x.IDBankovniTransakce))
                .ToList()
                .OrderBy(x => x.Oid)
                .GroupBy(x => x.IDBankovniTransakce)
                .ToDictionary(x => x.Key, x => x.ToList(), StringComparer.Ordinal);
        }

        private static void PresunExistujiciRadkyFio(BankovniDoklad cilovyDoklad, IEnumerable<RadekBankovnihoDokladu> radky, long cisloDokladuOperativy, StatistikaImportuFio statistika, ref int radekVypisu)
        {
            foreach (RadekBankovnihoDokladu radek in radky)
            {
                if (radek?.Doklad == null)
                {
                    continue;
                }

                // Rows left in place are those already on the target, on a settled document, or on
                // a document other than the running one. They count as existing.
                if (radek.Doklad.Oid == cilovyDoklad.Oid
                    || radek.Doklad.JeZuctovan
                    || radek.Doklad.Cislo != cisloDokladuOperativy)
                {
                    statistika.ExistujiciNaDokladu++;
                    continue;
                }

                statistika.PresunuteZOperativy++;
                radek.Doklad = cilovyDoklad;
                // A split row takes the current counter without advancing it, sharing the number
                // of the row before it. With the counter at 7, a main row gets 8 and its split row
                // also gets 8.
                if (radek.JeRozpis)
                {
                    radek.RadekVypisu = radekVypisu;
                }
                else
                {
                    radek.RadekVypisu = ++radekVypisu;
                }
            }
        }

        private static RadekBankovnihoDokladu? NajdiRadekFioBezId(BankovniDoklad doklad, IEnumerable<RadekBankovnihoDokladu> operativniRadky, TransakceVypisuFio transakce)
        {
            // Stored amounts are absolute values, so the signed transaction amount is compared by
            // magnitude. For example, -250 matches a row of 250.
            decimal castka = Math.Abs(transakce.Castka);

            // Rows on the target document are preferred over the running document's rows. Variable
            // symbols must be exactly equal, so two null symbols also match. The filter reads the
            // current IDBankovniTransakce, so a row claimed earlier in this run is not matched
            // again.
            return doklad.Radky.FirstOrDefault(x =>
                       string.IsNullOrEmpty(x.IDBankovniTransakce)
                       && x.VariabilniSymbol == transakce.VariabilniSymbol
                       && x.Castka == castka
                       && x.RozpisParent == null)
                   ?? operativniRadky.FirstOrDefault(x =>
                       string.IsNullOrEmpty(x.IDBankovniTransakce)
                       && x.VariabilniSymbol == transakce.VariabilniSymbol && x.Castka == castka);
        }

        private static void AktualizujRadekFio(BankovniDoklad cilovyDoklad, RadekBankovnihoDokladu radek, TransakceVypisuFio transakce, StatistikaImportuFio statistika)
        {
            // Amount and variable symbol are left unchanged because they were the match criteria.
            // Only identifying and descriptive fields are taken from the bank.
            radek.IDBankovniTransakce = transakce.ID;
            radek.Datum = transakce.Datum;
            radek.Text = transakce.Text;
            radek.Poznamka = transakce.Poznamka;
            // A row already on the target counts as existing; one taken from the running document
            // is moved and counted as moved.
            if (radek.Doklad == cilovyDoklad)
            {
                statistika.ExistujiciNaDokladu++;
            }
            else
            {
                radek.Doklad = cilovyDoklad;
                statistika.PresunuteZOperativy++;
            }
        }

        private static RadekBankovnihoDokladu VytvorRadekFio(BankovniDoklad doklad, TransakceVypisuFio transakce, DruhPohybuBanky prijemSaldo, DruhPohybuBanky vydejSaldo, StatistikaImportuFio statistika)
        {
            // The side comes from the sign, so a zero amount is recorded as a receipt.
            StranaBankovniTransakceEnum strana = transakce.Castka < 0 ? StranaBankovniTransakceEnum.Výdej : StranaBankovniTransakceEnum.Příjem;

            RadekBankovnihoDokladu radek = new RadekBankovnihoDokladu(doklad.DatovyProstor);
            // The row is added to the document before its fields are set, so it belongs to the
            // document's collection from the start.
            doklad.Radky.Add(radek);
            radek.IDBankovniTransakce = transakce.ID;
            radek.Datum = transakce.Datum;
            radek.Strana = strana;
            // The counter account is stored as "number/bank code". A missing part leaves that side
            // of the slash empty.
            radek.CisloBU = transakce.CisloProtiuctu + "/" + transakce.KodBanky;
            radek.DP = strana == StranaBankovniTransakceEnum.Příjem ? prijemSaldo : vydejSaldo;
            radek.Castka = Math.Abs(transakce.Castka);
            radek.Text = transakce.Text;
            radek.Poznamka = transakce.Poznamka;
            // The variable symbol is stored only when it parses as a long, so a symbol with
            // letters leaves the row without one. With the setting on, "00123" is stored as "123";
            // otherwise the trimmed original text is kept. Both pass 90 to TruncateCore.
            if (long.TryParse(transakce.VariabilniSymbol, out long valueVs))
            {
                radek.VariabilniSymbol = SupervisorKlasikCore.Nastaveni.BankaDeleteFirstZeroFromVS ? TruncateCore(valueVs.ToString(), 90) : TruncateCore(transakce.VariabilniSymbol.Trim(), 90);
            }

            // A row with a linked balance item after these assignments counts as found. Otherwise
            // the preset movement kind is cleared, and the row counts as having no symbol or an
            // unmatched one.
            if (radek.PolozkaSalda != null)
            {
                statistika.NoveVSNalezeno++;
            }
            else
            {
                radek.DP = null;
                if (string.IsNullOrWhiteSpace(transakce.VariabilniSymbol))
                {
                    statistika.NoveBezVS++;
                }
                else
                {
                    statistika.NoveVSNenalezeno++;
                }
            }

            return radek;
        }

        private static void DokoncitRadekFio(RadekBankovnihoDokladu radek, BankovniDoklad doklad, IEnumerable<KurzovniListek> kurzy, bool operativa, ref int radekVypisu)
        {
            // A transaction dated before the statement start is moved to the start, and then the
            // time of day is dropped.
            if (radek.Datum < doklad.Datum)
            {
                radek.Datum = doklad.Datum;
            }

            radek.Datum = radek.Datum.Date;

            // The rate comes from the first sheet whose date range covers the row's date, using
            // that sheet's entry for the document currency. When none fits, KurzMeny is left as it
            // was.
            if (!doklad.Mena.JeNarodniMena & operativa)
            {
                KurzovniListekMena? kurz = kurzy.FirstOrDefault(x => x.DatumOd.Date <= radek.Datum && x.DatumDo.Date >= radek.Datum)?
                    .Meny.FirstOrDefault(x => x.Mena != null && x.Mena.Oid == doklad.Mena.Oid);
                if (kurz != null)
                {
                    radek.KurzMeny = kurz.KurzMeny;
                }
            }

            // Every row passing through here gets the next number, so newly matched and created
            // rows follow the existing and moved ones.
            radek.RadekVypisu = ++radekVypisu;
        }

        private static NacteniImportu<DataVypisuSba> NactiDataVypisuSba(string jmenoSouborXML)
        {
            NacteniImportu<DataVypisuSba> vysledek = new NacteniImportu<DataVypisuSba>(new DataVypisuSba());
            System.Xml.Linq.XElement xml;

            try
            {
                // The file is loaded directly. File-access and XML errors each become one input
                // error, and the method returns with no data.
                xml = System.Xml.Linq.XElement.Load(jmenoSouborXML);
            }
            catch (IOException ex)
            {
                vysledek.Chyby.Add(new ChybaVstupu("Soubor se nepodařilo načíst: " + ex.Message));
                return vysledek;
            }
            catch (UnauthorizedAccessException ex)
            {
                vysledek.Chyby.Add(new ChybaVstupu("Soubor nelze otevřít: " + ex.Message));
                return vysledek;
            }
            catch (System.Xml.XmlException ex)
            {
                vysledek.Chyby.Add(new ChybaVstupu("Soubor neobsahuje platné XML: " + ex.Message));
                return vysledek;
            }

            // The first Stmt element at any depth is the statement. Without one, parsing stops
            // with an error.
            System.Xml.Linq.XElement? vypis = xml.Descendants().FirstOrDefault(x => x.Name.LocalName == "Stmt");
            if (vypis == null)
            {
                vysledek.Chyby.Add(new ChybaVstupu("V XML chybí element Stmt."));
                return vysledek;
            }

            NactiHlavickuVypisuSba(vypis, vysledek);

            int cisloRadku = 0;
            // Only direct Ntry children of the statement are read, numbered from 1 for error
            // messages.
            foreach (System.Xml.Linq.XElement transakce in vypis.Elements().Where(x => x.Name.LocalName == "Ntry"))
            {
                cisloRadku++;
                NactiTransakciVypisuSba(transakce, cisloRadku, vysledek);
            }

            return vysledek;
        }

        private static void NactiHlavickuVypisuSba(System.Xml.Linq.XElement vypis, NacteniImportu<DataVypisuSba> vysledek)
        {
            // The statement number comes from LglSeqNb and must be an invariant-culture integer. A
            // blank value is skipped silently.
            string? cisloVypisu = DejElementPodleLocalName(vypis, "LglSeqNb")?.Value;
            if (!string.IsNullOrWhiteSpace(cisloVypisu))
            {
                if (int.TryParse(cisloVypisu, NumberStyles.Integer, CultureInfo.InvariantCulture, out int vypis2))
                {
                    vysledek.Data.CisloVypisu = vypis2;
                }
                else
                {
                    vysledek.Chyby.Add(new ChybaVstupu($"Neplatné číslo výpisu '{cisloVypisu}'."));
                }
            }

            // The period dates are read only when FrToDt exists, and each date fails independently
            // with its own error.
            System.Xml.Linq.XElement? frToDt = DejElementPodleLocalName(vypis, "FrToDt");
            if (frToDt != null)
            {
                if (ZkusNacistDatum(DejElementPodleLocalName(frToDt, "FrDtTm")?.Value, "FrDtTm", null, vysledek.Chyby, out DateTime datumOd))
                {
                    vysledek.Data.DatumOd = datumOd;
                }

                if (ZkusNacistDatum(DejElementPodleLocalName(frToDt, "ToDtTm")?.Value, "ToDtTm", null, vysledek.Chyby, out DateTime datumDo))
                {
                    vysledek.Data.DatumDo = datumDo;
                }
            }

            // Balances are taken from Bal elements whose first Cd descendant is PRCD (opening) or
            // CLBD (closing). Other codes are ignored, and a later Bal with the same code
            // overwrites an earlier one.
            foreach (System.Xml.Linq.XElement bal in vypis.Descendants().Where(x => x.Name.LocalName == "Bal"))
            {
                string? kod = bal.Descendants().FirstOrDefault(x => x.Name.LocalName == "Cd")?.Value;
                if (kod != "PRCD" && kod != "CLBD")
                {
                    continue;
                }

                // A missing Amt is parsed as "0", so such a balance becomes zero instead of an
                // error.
                if (!ZkusNacistDecimal(DejElementPodleLocalName(bal, "Amt")?.Value ?? "0", "Amt", null, vysledek.Chyby, out decimal castka))
                {
                    continue;
                }

                // A DBIT indicator makes the balance negative. For example, Amt 1500 with DBIT
                // gives -1500.
                if (string.Equals(DejElementPodleLocalName(bal, "CdtDbtInd")?.Value, "DBIT", StringComparison.Ordinal))
                {
                    castka = -castka;
                }

                if (kod == "PRCD")
                {
                    vysledek.Data.PocatecniZustatek = castka;
                }
                else
                {
                    vysledek.Data.KonecnyZustatek = castka;
                }
            }
        }
    }
}
