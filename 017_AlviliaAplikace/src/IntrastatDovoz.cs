/*
 * Builds a monthly Intrastat import report for one year, month and version, and exports it.
 * sestavitHlaseni selects that month's stock-item movements on receipts from EU-based partners and
 * rebuilds the Detail rows. Codes are taken from each receipt or, where it has none, from this
 * header's defaults. It then runs zkontrolovatHlaseni, which fills remaining gaps and writes
 * per-row error text, and aktualizovatSumar, which groups Detail into Sumar rows. The CSV, Slovak
 * XML and INSTAT XML exports read only Sumar, so they reflect the last summary rebuild.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Linq;
using System.Xml.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// One report header per period and version; it owns the Detail and Sumar rows and holds the
    /// defaults used when a receipt lacks a code.
    /// </summary>
    [DataInfo("Intrastat dovoz")]
    public class IntrastatDovoz : DatovyObjekt
    {
        /// <summary>
        /// Report year; sestavitHlaseni and zkontrolovatHlaseni treat values of 2000 or less as no
        /// period entered.
        /// </summary>
        int _KalendarniRok;
        [AXBindable("Kalendářní rok")]
        public int KalendarniRok { get { return GetMemberValue<int>("KalendarniRok", ref _KalendarniRok); } set { SetMemberValue<int>("KalendarniRok", value, ref _KalendarniRok); } }

        /// <summary>
        /// Report month; sestavitHlaseni does nothing unless it lies in 1 to 12.
        /// </summary>
        int _KalendarniMesic;
        [AXBindable("Kalendářní měsíc")]
        public int KalendarniMesic { get { return GetMemberValue<int>("KalendarniMesic", ref _KalendarniMesic); } set { SetMemberValue<int>("KalendarniMesic", value, ref _KalendarniMesic); } }

        int _Verze;
        /// <summary>
        /// The unique index spans year, month and version together, so a period may have several
        /// versions but never two with the same number.
        /// </summary>
        [Indexed("KalendarniRok;KalendarniMesic", Unique = true)]
        [AXBindable("Verze")]
        public int Verze { get { return GetMemberValue<int>("Verze", ref _Verze); } set { SetMemberValue<int>("Verze", value, ref _Verze); } }

        /// <summary>
        /// Short label in the form month/year v.version, e.g. month 7 and version 2 give "7/", the
        /// year, then " v.2".
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{KalendarniMesic}/{KalendarniRok} v.{Verze}";
        }

        /// <summary>
        /// Default transaction code, copied into detail rows whose receipt has none, both when
        /// building and when checking.
        /// </summary>
        TransakceIntrastat? _Transakce;
        [AXBindable("Transakce výchozí")]
        public TransakceIntrastat? Transakce
        {
            get
            {
                return GetMemberValue<TransakceIntrastat?>("Transakce", ref _Transakce);
            }
            set
            {
                SetMemberValue<TransakceIntrastat?>("Transakce", value, ref _Transakce);
            }
        }

        /// <summary>
        /// Default transport mode, applied the same way as the default transaction.
        /// </summary>
        DruhDopravyIntrastat? _DruhDopravy;
        [AXBindable("Druh dopravy výchozí")]
        public DruhDopravyIntrastat? DruhDopravy
        {
            get
            {
                return GetMemberValue<DruhDopravyIntrastat?>("DruhDopravy", ref _DruhDopravy);
            }
            set
            {
                SetMemberValue<DruhDopravyIntrastat?>("DruhDopravy", value, ref _DruhDopravy);
            }
        }

        /// <summary>
        /// Default delivery terms, applied the same way as the default transaction.
        /// </summary>
        DodaciPodminkyIntrastat? _DodaciPodminky;
        [AXBindable("Dodací podmínky výchozí")]
        public DodaciPodminkyIntrastat? DodaciPodminky
        {
            get
            {
                return GetMemberValue<DodaciPodminkyIntrastat?>("DodaciPodminky", ref _DodaciPodminky);
            }
            set
            {
                SetMemberValue<DodaciPodminkyIntrastat?>("DodaciPodminky", value, ref _DodaciPodminky);
            }
        }

        /// <summary>
        /// One row per qualifying stock movement; sestavitHlaseni deletes and recreates all of
        /// them, so hand edits do not survive a rebuild.
        /// </summary>
        [AXBindable("Detail")]
        [Association("IntrastatDovoz-Detail"), PevnaVazba]
        public XPCollection<IntrastatDovozDetail> Detail { get { return GetCollection<IntrastatDovozDetail>("Detail"); } }

        /// <summary>
        /// Grouped rows that every export reads; aktualizovatSumar deletes and recreates them from
        /// Detail.
        /// </summary>
        [AXBindable("Sumář")]
        [Association("IntrastatDovoz-Sumar"), PevnaVazba]
        public XPCollection<IntrastatDovozSumar> Sumar { get { return GetCollection<IntrastatDovozSumar>("Sumar"); } }

        /// <summary>
        /// XPO needs the session constructor to load and create the object.
        /// </summary>
        public IntrastatDovoz(Session session) : base(session)
        {
        }

        public void sestavitHlaseni()
        {
            // Returns without touching Detail when the period is invalid, so old rows stay in
            // place.
            if (KalendarniRok <= 2000) return;
            if (KalendarniMesic < 1 || KalendarniMesic > 12) return;

            DateTime OdeDne, PoDen;
            // The period runs from the 1st to the last day of the month: AddMonths(1).AddDays(-1)
            // on a February 1st of a leap year gives the 29th.
            OdeDne = new DateTime(KalendarniRok, KalendarniMesic, 1);
            PoDen = OdeDne.AddMonths(1).AddDays(-1);
            // Key of the receipt document type; the query filter on it is what the cast to
            // Prijemka in the loop relies on.
            int typPrijemka = SupervisorKlasikCore.DejKlicDataInfa(typeof(Prijemka));

            // Keeps only movements on documents in the period whose partner's seat country is
            // typed EU, whose product is a stock item and whose product is not marked as excluded
            // from Intrastat.
            var query = Session.Query<PohybProduktu>().Where(pohyb => pohyb.Doklad.Datum >= OdeDne && pohyb.Doklad.Datum <= PoDen
            && pohyb.Doklad.SubjektSidlo.Zeme.Typ == MistoPlneniDPHEnum.EU
            && pohyb.DP.Kod == "10" // Pouze tuzemska ekonomicka cinnost
            && pohyb.Produkt.MS.SystemovyDruhProduktu == DruhProduktuEnum.SkladováPoložka
            && !pohyb.Produkt.MS.NeniIntrastat
            && pohyb.Doklad.DataInfo.Oid == typPrijemka);

            // Loads documents, products and then product categories in bulk, so the loop and the
            // check's category fallbacks do not load them row by row.
            Session.PreFetch(query, ["Doklad", "Produkt"]);
            Session.PreFetch(query.Select(x => x.Produkt).ToArray(), ["Kategorie"]);

            // Change events stay suspended through the delete, the adds, the check and the
            // summary, and are resumed only at the end.
            Detail.SuspendChangedEvents();

            Session.Delete(Detail);
            IntrastatDovozDetail detail = null;
            foreach (var pohyb in query)
            {
                var doklad = (Prijemka)pohyb.Doklad;
                KombinovanaNomenklatura kN = pohyb.Produkt?.KombinovanaNomenklatura;

                detail = new IntrastatDovozDetail(Session);
                detail.Prijemka = doklad;
                detail.Produkt = pohyb.Produkt;
                detail.KombinovanaNomenklatura = kN;
                // Weight is kg per unit times quantity, rounded to 3 places, e.g. 0.25 kg × 12 =
                // 3.000; zkontrolovatHlaseni recomputes it anyway.
                detail.Vaha = Convert.ToDecimal(AXMath.Round(pohyb.Produkt.VahaKg * pohyb.Mnozstvi, 3));
                detail.Castka = pohyb.CastkaBezDphKc;

                // A code set on the receipt wins over the header default; the header value is used
                // only when the receipt's is null.
                if (doklad.Transakce != null) detail.Transakce = doklad.Transakce; else detail.Transakce = Transakce;
                if (doklad.DruhDopravy != null) detail.DruhDopravy = doklad.DruhDopravy; else detail.DruhDopravy = DruhDopravy;
                if (doklad.DodaciPodminky != null) detail.DodaciPodminky = doklad.DodaciPodminky; else detail.DodaciPodminky = DodaciPodminky;
                // Dispatch country comes from the supplier's seat on the receipt, origin country
                // from the product.
                detail.ZemeOdeslani = doklad.SubjektSidlo?.Zeme;
                detail.ZemePuvodu = pohyb.Produkt?.ZemePuvodu;

                detail.Mnozstvi = pohyb.Mnozstvi;

                Detail.Add(detail);
            }

            // The check must run before the summary so the defaults, KN codes and weights it fills
            // in are part of the grouping.
            zkontrolovatHlaseni();
            aktualizovatSumar();
            Detail.ResumeChangedEvents();
        }

        public void aktualizovatSumar()
        {
            // Groups Detail in memory on KN, both countries, transaction, delivery terms and
            // transport; rows differing in any of these stay separate, and weight, quantity and
            // amount are summed per group.
            var query = Detail.GroupBy(detail => new { detail.KombinovanaNomenklatura, detail.ZemeOdeslani, detail.ZemePuvodu, transakce = detail.Transakce, dodaciPodminky = detail.DodaciPodminky, druhDopravy = detail.DruhDopravy }).
                                          Select(g => new
                                          {
                                              kn = g.Key.KombinovanaNomenklatura,
                                              g.Key.ZemeOdeslani,
                                              g.Key.ZemePuvodu,
                                              g.Key.transakce,
                                              g.Key.dodaciPodminky,
                                              g.Key.druhDopravy,
                                              popisKN = g.Max(x => x.KombinovanaNomenklatura?.Popis),
                                              kodMJ = g.Max(x => x.KombinovanaNomenklatura?.KodMJ),
                                              vaha = g.Sum(x => x.Vaha),
                                              mnozstvi = g.Sum(x => x.Mnozstvi),
                                              castka = g.Sum(x => x.Castka)
                                          });




            // All old summary rows are deleted first, so calling this again after editing Detail
            // gives a fresh summary.
            Session.Delete(Sumar);
            // Ordered by KN code, then origin country code; groups with no KN or origin have null
            // keys, which sort first.
            foreach (var zaznam in query.OrderBy(x => x.kn?.Kod).ThenBy(x => x.ZemePuvodu?.Kod))
            {
                IntrastatDovozSumar dorucovaciListSumar = new IntrastatDovozSumar(Session);
                dorucovaciListSumar.KombinovanaNomenklatura = zaznam.kn;
                dorucovaciListSumar.ZemeOdeslani = zaznam.ZemeOdeslani;
                dorucovaciListSumar.ZemePuvodu = zaznam.ZemePuvodu;
                dorucovaciListSumar.Transakce = zaznam.transakce;
                dorucovaciListSumar.DruhDopravy = zaznam.druhDopravy;
                dorucovaciListSumar.DodaciPodminky = zaznam.dodaciPodminky;
                dorucovaciListSumar.ZemeOdeslani = zaznam.ZemeOdeslani;
                dorucovaciListSumar.ZemeOdeslani = zaznam.ZemeOdeslani;

                // Weight is rounded to 3 places, and weights of 1 or more are rounded again with
                // the overload that takes no digit count; 0.4567 becomes 0.457 and stays there.
                dorucovaciListSumar.Vaha = AXMath.Round(zaznam.vaha, 3);
                if (dorucovaciListSumar.Vaha >= 1) dorucovaciListSumar.Vaha = AXMath.Round(dorucovaciListSumar.Vaha);

                // Quantity is written as 0 when the group has no KN or the KN unit code is "ZZZ";
                // only unit "PCE" gets the second, digit-less rounding.
                if (zaznam.kn == null || zaznam.kn.KodMJ == "ZZZ")
                {
                    dorucovaciListSumar.Mnozstvi = 0;
                }
                else
                {
                    dorucovaciListSumar.Mnozstvi = AXMath.Round(zaznam.mnozstvi, 3);
                    if (zaznam.kn != null && zaznam.kn.KodMJ == "PCE") dorucovaciListSumar.Mnozstvi = AXMath.Round(dorucovaciListSumar.Mnozstvi);
                }
                // Amounts are rounded with the digit-less overload, as the CSV export does again.
                dorucovaciListSumar.Castka = AXMath.Round(zaznam.castka);
                Sumar.Add(dorucovaciListSumar);
            }
        }

        /// <summary>
        /// Fills missing values on each detail row from defaults or product data and stores what is
        /// still missing in the row's Chyby text; it skips the rows entirely when the period is not
        /// set.
        /// </summary>
        public void zkontrolovatHlaseni()
        {
            string vyjimka = "";
            if (KalendarniRok <= 2000 || KalendarniMesic < 0 || KalendarniMesic > 12)
            {
                vyjimka = "Nezadáno období";
                return;
            }

            // Each check first tries a fallback and only then records the value as missing, so a
            // row's message lists just what no source could supply.
            foreach (IntrastatDovozDetail zaznam in Detail)
            {
                string chyby = "";
                if (zaznam.Transakce == null) zaznam.Transakce = Transakce;
                if (zaznam.Transakce == null) chyby += $"chybí kód transakce";
                if (zaznam.DodaciPodminky == null) zaznam.DodaciPodminky = DodaciPodminky;
                if (zaznam.DodaciPodminky == null) chyby += $"chybí dodací podmínky";
                if (zaznam.DruhDopravy == null) zaznam.DruhDopravy = DruhDopravy;
                if (zaznam.DruhDopravy == null) chyby += $"chybí druh dopravy";
                // KN fallback order: the product's own KN, then the KN of the first linked
                // category that has one.
                if (zaznam.KombinovanaNomenklatura == null) zaznam.KombinovanaNomenklatura = zaznam.Produkt?.KombinovanaNomenklatura ?? zaznam.Produkt?.Kategorie?.FirstOrDefault(x => x.Kategorie.KombinovanaNomenklatura != null)?.Kategorie?.KombinovanaNomenklatura;
                if (zaznam.KombinovanaNomenklatura == null) chyby += $"chybí tarik(KN) ";
                // Weight is always recomputed from quantity. A zero product weight falls back to
                // the first KN-bearing category's weight per unit, e.g. 2 kg × 5 = 10.000; if that
                // is missing or 0 too, the row is flagged.
                if (zaznam.Produkt.VahaKg == 0)
                {
                    KategorieProduktu? k = zaznam.Produkt.Kategorie.FirstOrDefault(x => x.Kategorie.KombinovanaNomenklatura != null)?.Kategorie;
                    if (k != null && k.VahaKg > 0)
                        zaznam.Vaha = Convert.ToDecimal(AXMath.Round(k.VahaKg * zaznam.Mnozstvi, 3));
                    else
                        chyby += $"chybí váha ";


                }
                else
                    zaznam.Vaha = Convert.ToDecimal(AXMath.Round(zaznam.Produkt.VahaKg * zaznam.Mnozstvi, 3));


                if (zaznam.ZemeOdeslani == null) chyby += $"chybí země odeslání ";
                // An origin country with a blank code counts as missing; the product's origin is
                // tried first, then its producer's.
                if (zaznam.ZemePuvodu == null || string.IsNullOrWhiteSpace(zaznam.ZemePuvodu?.Kod)) zaznam.ZemePuvodu = zaznam.Produkt?.ZemePuvodu ?? zaznam.Produkt?.Vyrobce?.ZemePuvodu;
                if (zaznam.ZemePuvodu == null || string.IsNullOrWhiteSpace(zaznam.ZemePuvodu?.Kod)) chyby += $"chybí země původu ";

                // Rows with errors add a line naming the receipt and product code. Chyby is
                // written even when empty, which clears messages from an earlier check.
                if (!string.IsNullOrWhiteSpace(chyby))
                    vyjimka += $"Doklad {zaznam.Prijemka.ThisString} Produkt {zaznam.Produkt.Kod} : {chyby}";
                zaznam.Chyby = chyby;

            }
        }

        /// <summary>
        /// Builds one semicolon-separated line of 20 fields per summary row, ordered by KN code;
        /// the lines are joined with newlines and there is none after the last.
        /// </summary>
        public string ExporovatHlaseniDoCSV()
        {
            string vysledek = "";
            try
            {
                foreach (var zaznam in Sumar.OrderBy(x => x.KombinovanaNomenklatura?.Kod))
                {
                    // Slot 4 is never assigned and stays null; string.Join writes it as an empty
                    // field.
                    var radek = new string[20];
                    radek[00] = KalendarniMesic.ToString();
                    radek[1] = KalendarniRok.ToString();
                    radek[2] = SupervisorKlasikCore.FirmaMajiteleLicence?.Dic?.Trim();
                    radek[3] = "1";
                    radek[5] = zaznam.ZemeOdeslani?.Kod ?? "";
                    radek[6] = "";
                    radek[7] = zaznam.ZemePuvodu?.Kod ?? "";
                    radek[8] = zaznam.Transakce?.Kod ?? "";
                    radek[9] = zaznam.DruhDopravy?.Kod ?? "";
                    radek[10] = zaznam.DodaciPodminky?.Kod ?? "";
                    radek[11] = "ST";
                    radek[12] = zaznam.KombinovanaNomenklatura?.Kod ?? "";
                    radek[13] = "";
                    radek[14] = "";
                    // "f3" formats by the current culture, so a comma decimal separator is turned
                    // into a dot, e.g. "12,500" becomes "12.500".
                    radek[15] = AXMath.Round(zaznam.Vaha, 3).ToString("f3").Replace(",", ".");
                    radek[16] = AXMath.Round(zaznam.Mnozstvi, 3).ToString("f3").Replace(",", ".");
                    radek[17] = AXMath.Round(zaznam.Castka).ToString();
                    radek[18] = "";
                    radek[19] = "";
                    // A separator goes in only once text exists, so the output has no leading
                    // blank line.
                    if (!string.IsNullOrWhiteSpace(vysledek)) vysledek += Environment.NewLine;
                    vysledek += string.Join(";", radek);
                }
            }
            catch
            {

            }
            return vysledek;
        }

        /// <summary>
        /// Slovak XML: items are placed inside the HLASENIE header element. Weight, quantity and
        /// amount are rounded to whole numbers, while delivery terms, transport and trade type are
        /// fixed values instead of the summary row's codes.
        /// </summary>
        public XElement DejHlaseniXML_SK()
        {
            XElement hlaseni = new("INTRASTAT");
            XElement hlaseniHead = new("HLASENIE");
            string rok = KalendarniRok.ToString();
            // Keeps only the last two digits of a four-digit year; other lengths pass through
            // unchanged.
            if (rok?.Length == 4) rok = rok.Substring(2, 2);
            hlaseni.Add(hlaseniHead);
            hlaseniHead.Add(new XElement("MESIAC", KalendarniMesic));
            hlaseniHead.Add(new XElement("ROK", rok));
            hlaseniHead.Add(new XElement("DRUH_HLASENIA", 0));
            hlaseniHead.Add(new XElement("TYP_HLASENIA", "P"));
            // The version number serves as the report's number.
            hlaseniHead.Add(new XElement("CISLO", Verze));

            foreach (var zaznam in Sumar.OrderBy(x => x.KombinovanaNomenklatura?.Kod))
            {
                XElement polozka = new XElement("POLOZKA");
                polozka.Add(new XElement("KOD_TOVARU", zaznam.KombinovanaNomenklatura?.Kod ?? ""));
                polozka.Add(new XElement("OPIS_TOVARU", ""));
                polozka.Add(new XElement("KRAJINA_URCENIA", ""));

                polozka.Add(new XElement("KRAJINA_ODOSLANIA", zaznam.ZemeOdeslani?.Kod ?? ""));
                polozka.Add(new XElement("KRAJINA_POVODU", zaznam.ZemePuvodu?.Kod ?? ""));
                polozka.Add(new XElement("HMOTNOST", AXMath.Round(zaznam.Vaha, 0)));
                polozka.Add(new XElement("MNOZSTVO", AXMath.Round(zaznam.Mnozstvi, 0)));
                polozka.Add(new XElement("SUMA", AXMath.Round(zaznam.Castka, 0)));
                polozka.Add(new XElement("DODACIE_PODMIENKY", "CPT"));
                polozka.Add(new XElement("DRUH_DOPRAVY", "3"));
                polozka.Add(new XElement("DRUH_OBCHODU", "1,1"));
                polozka.Add(new XElement("REGION_URCENIA", ""));

                hlaseniHead.Add(polozka);
            }
            return hlaseni;
        }

        /// <summary>
        /// INSTAT XML: an envelope with a sender party and one Declaration, whose items follow the
        /// summary rows in KN code order.
        /// </summary>
        public XElement DejHlaseniXML_INSTAT()
        {
            // Takes the third and fourth characters of the year. The id is "AA", those digits, the
            // two-digit month and the unpadded version, so month 3 and version 1 end in "031".
            string rok = KalendarniRok.ToString().Substring(2, 2);
            string idHlaseni = $"AA{rok}{KalendarniMesic:D2}{Verze}";

            // Party ids, names and addresses all come from the licence owner's company.
            Firma firma = SupervisorKlasikCore.FirmaMajiteleLicence;
            XElement root = new("INSTAT");
            XElement env = new XElement("Envelope");
            root.Add(env);


            env.Add(new XElement("envelopeId", idHlaseni));
            // Date and time of generation; the "T" format follows the current culture's long time
            // pattern.
            XElement date = new XElement("Datetime",
                new XElement("date", $"{DateTime.Today:yyyy-MM-dd}"),
                new XElement("time", $"{DateTime.Now.ToString("T")}"));
            env.Add(date);
            XElement sender = new XElement("Party",
                new XAttribute("partyType", "PSI"),
                new XAttribute("partyRole", "sender")
                );
            sender.Add(new XElement("partyId", firma.SK_ICDPH ?? ""));
            sender.Add(new XElement("partyName", firma.Nazev ?? ""));
            // This element is later added to the PSI party as well; because it already has a
            // parent by then, LINQ to XML adds a copy there.
            XElement Address = new XElement("Address");
            Address.Add(new XElement("streetName", firma.Sidlo?.Ulice ?? ""));
            Address.Add(new XElement("postalCode", firma.Sidlo?.PSC ?? ""));
            Address.Add(new XElement("cityName", firma.Sidlo?.Obec ?? ""));
            sender.Add(Address);
            env.Add(sender);


            // Reference period as year, hyphen and two-digit month.
            string refPerioda = $"{KalendarniRok}-{KalendarniMesic.ToString("D2")}";

            XElement dec = new XElement("Declaration",
                new XElement("declarationId", Verze.ToString()),
                new XElement("referencePeriod", refPerioda),
                new XElement("PSIId", firma.SK_ICDPH ?? ""));
            XElement rec = new XElement("Party",
            new XAttribute("partyType", "PSI"),
            new XAttribute("partyRole", "PSI"));

            rec.Add(new XElement("partyId", firma.SK_ICDPH ?? ""));
            rec.Add(new XElement("partyName", firma.Nazev ?? ""));
            rec.Add(Address);



            // Contact block with fixed contact values; its street field joins street, postal code
            // and city into one string.
            XElement contactPerson = new("ContactPerson", new XElement("contactPersonName", "Jana Vzorová"));
            XElement contactPersonAdress = new("Address");
            contactPersonAdress.Add(new XElement("streetName", $"{firma.Sidlo?.Ulice} {firma.Sidlo?.PSC} {firma.Sidlo?.Obec}"));
            contactPersonAdress.Add(new XElement("phoneNumber", "0900000000"));
            contactPersonAdress.Add(new XElement("e-mail", "kontakt@firma.example")); 
            contactPerson.Add(contactPersonAdress);
            rec.Add(contactPerson);


            dec.Add(rec);



            // Function, declaration type, flow and currency are fixed for every export.
            XElement functionCode = new XElement("Function", new XElement("functionCode", "O"));

            dec.Add(functionCode);
            dec.Add(new XElement("declarationTypeCode", "1"));
            dec.Add(new XElement("flowCode", "A"));
            dec.Add(new XElement("currencyCode", "EUR"));
            env.Add(dec);

            // Items are numbered from 1, so after the loop the counter equals the number of
            // summary rows.
            int polozka = 0;
            foreach (var zaznam in Sumar.OrderBy(x => x.KombinovanaNomenklatura?.Kod))
            {
                polozka++;
                XElement polozkaInstat = new XElement(
                    "Item",
                    new XElement("itemNumber", polozka.ToString()));
                polozkaInstat.Add(new XElement(
                    "CN8",
                    new XElement("CN8Code", zaznam.KombinovanaNomenklatura?.Kod ?? "")
                    ));
                polozkaInstat.Add(new XElement("goodsDescription", ""));
                // The member-state field is filled from the dispatch country.
                polozkaInstat.Add(new XElement("MSConsDestCode", zaznam.ZemeOdeslani?.Kod ?? ""));
                polozkaInstat.Add(new XElement("countryOfOriginCode", zaznam.ZemePuvodu?.Kod ?? ""));
                // Net mass is rounded to 0 places, and the amount uses the digit-less rounding.
                polozkaInstat.Add(new XElement("netMass", $"{AXMath.Round(zaznam.Vaha, 0)}"));
                polozkaInstat.Add(new XElement("invoicedAmount", AXMath.Round(zaznam.Castka).ToString()));
                // Transaction nature, transport mode and delivery terms are the same fixed values
                // for every item.
                XElement natureOfTransaction = new XElement(
                    "NatureOfTransaction",
                    new XElement("natureOfTransactionACode", 1),
                    new XElement("natureOfTransactionBCode", 1));
                polozkaInstat.Add(natureOfTransaction);
                polozkaInstat.Add(new XElement("modeOfTransportCode", 3));
                polozkaInstat.Add(new XElement("regionCode", ""));
                XElement dodaciPodminky = new XElement("DeliveryTerms", new XElement("TODCode", "CPT"));
                polozkaInstat.Add(dodaciPodminky);
                dec.Add(polozkaInstat);
            }
            // Line totals are added after the items so the count is final; both totals use the
            // same value.
            dec.Add(new XElement("totalNumberLines", polozka),
            new XElement("totalNumberDetailedLines", polozka));
            // One envelope carries exactly one declaration.
            env.Add(new XElement("numberOfDeclarations", 1));


            return root;
        }
    }

}
