/*
 * Holds the validation and workflow logic for received orders (ObjednavkaDosla), plus static batch
 * jobs that run over selected order keys. OnChanged reacts to edits of an order. It resets
 * approval, recomputes VAT groups and prices in lines, copies flags to lines and rebuilds the
 * template rows, which naplnSablonu and doplnCenyNaSablonu fill while
 * pozastavitSynchronizaciSablony is set. After a save, the order's state is pushed to the Mall
 * partner API. The batch jobs open their own DatovyProstor and lock orders for editing around
 * their changes where they need it. They revalidate orders, reserve stock, create delivery notes
 * with follow-up issued invoices, or close an order. The API-marked batch methods forward to the
 * server through API.GET when API.IsConnected. Otherwise they run locally and return a text
 * protocol of counts and errors.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Komunikace;
using BalikoBot;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{

    [AXProxy(typeof(ObjednavkaDosla))]
    public partial class ObjednavkaDoslaValidace : DokladValidace<ObjednavkaDosla>
    {
        /// <summary>
        /// Logic name passed to DatovyProstor by both bulk dispatch methods and by
        /// VytvorDLZObjednavky, so all three open their data space under the same validation logic.
        /// </summary>
        public const string NazevLogikyVychystaniObjenavek = "vybaveniobjednavek";

        #region OVERRIDES

        /// <summary>
        /// Runs the base after-save handling first, then starts the Mall partner sync for the order
        /// that was just saved.
        /// </summary>
        public override void AfterSaved(ObjednavkaDosla data, IEnumerable<IAXObject> allObjectsInTransaction)
        {
            base.AfterSaved(data, allObjectsInTransaction);

            // Started without awaiting, so the save returns without waiting for network calls. The
            // called method returns at once for orders outside series "MAL" and logs its own
            // exceptions.
            AktualizujMallPartneraAsync(data.Oid);
        }

        /// <summary>
        /// Revalidates the open received orders (replenishment, assembly, dispatch) that have lines of the
        /// given stock products, so their states follow the stock movements just saved.
        /// </summary>
        public static async Task AktualizujStavyObjenavekDoslych(int[] produktyOids)
        {
            // The query and the save run on a thread-pool thread, and the data space is created
            // and disposed inside that delegate.
            await Task.Run(() =>
            {
                using var datovyProstor = new DatovyProstor<ObjednavkaDosla>("Workflow");
                // Selects only orders in state Vyskladnění, Kompletace or Doplnění that have at
                // least one line whose product Oid is in the array. An empty array matches no
                // order, so nothing is saved.
                var objednavky = datovyProstor.Query<ObjednavkaDosla>().Where(x =>
                    (x.Stav.SystemovyStav == SystemoveStavyObjednavkyEnum.Vyskladnění ||
                    x.Stav.SystemovyStav == SystemoveStavyObjednavkyEnum.Kompletace ||
                    x.Stav.SystemovyStav == SystemoveStavyObjednavkyEnum.Doplnění) &&
                    x.PozadavkyNaProdukt.Any(y => y.Produkt != null && produktyOids.Contains(y.Produkt.Oid))).ToList();
                // Forces validation on every order found, then all of them are written by the one
                // save below.
                foreach (var item in objednavky)
                    item.ForceObjectValidation();
                // A failed save is logged through SupervisorCore and not thrown, so the caller's
                // task completes normally.
                if (!datovyProstor.Save(true))
                    SupervisorCore.LogException(datovyProstor.Exception);
            });
        }

        /// <summary>
        /// Resends the state of recently delivered orders in series "MAL" whose state code is
        /// "done" to the Mall partner API.
        /// </summary>
        [GodFunction]
        public static async Task AktualizujMallPartneraStavDoruceni()
        {
            try
            {
                using (var session = new DatovyProstor<ObjednavkaDosla>())
                {
                    // The cutoff is today minus 21 days. A line's delivery document date must be
                    // strictly later than this, so a note dated exactly 21 days ago no longer
                    // qualifies.
                    var dorucenePo = DateTime.Today.AddDays(-21);
                    var s = session.Query<ObjednavkaDosla>().Where(x => x.Rada.Rada == "MAL" && x.Stav.Kod == "done" && x.PozadavkyNaProdukt.Any(y => dorucenePo < y.DodanoRadek.Doklad.Datum)).Select(x => x.Oid);

                    // Orders are synced one after another. Each call opens its own data space, and
                    // this session only supplies the Oids.
                    foreach (int oid in s)
                    {
                        await AktualizujMallPartneraAsync(oid);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception stops the loop for the remaining orders and is only logged.
                SupervisorCore.LogException(ex);
            }
        }

        /// <summary>
        /// Maps the local order state to a Mall order update and sends it. The checks run in order:
        /// the series must be "MAL", an importing Mall e-shop must exist, and that e-shop must have
        /// a token. Only then is any remote call made.
        /// </summary>
        public static async Task AktualizujMallPartneraAsync(int oid)
        {
            try
            {
                // A local copy of the key is captured by the query lambdas below.
                int oidelem = oid;
                using (var session = new DatovyProstor<ObjednavkaDosla>())
                {
                    // An existence query with the series filter runs before the object is loaded
                    // by key, so orders of other series are never loaded.
                    if (session.Query<ObjednavkaDosla>().Any(x => x.Oid == oidelem && x.Rada.Rada == "MAL"))
                    {
                        var obj = session.Session.GetObjectByKey<ObjednavkaDosla>(oidelem);
                        // Needs an Eshop of type Mall with Importovat set. The first such e-shop
                        // supplies the token and the API URL.
                        if (session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Mall && x.Importovat).Any() && obj.Rada.Rada == "MAL")
                        {
                            var eshop = session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Mall && x.Importovat).FirstOrDefault();

                            string token = eshop?.Token;
                            string apiUrl = eshop?.APIUrlImport;
                            // A missing token throws here. The catch below logs it, so no update
                            // is sent.
                            if (string.IsNullOrEmpty(token)) throw new Exception("Token pro MALL API partner není nasataven !!!");

                            var api = new MallPartnerAPI(token, apiUrl);
                            var status = obj.Stav.SystemovyStav;

                            DateTime? odeslano = null;
                            var upOrder = new MallPartnerAPI.OrderUpdate();
                            // For a cancelled order, the remote order is read first. Status is set
                            // to cancelled only when the remote status differs; otherwise Status
                            // stays unset and only Confirmed is sent.
                            if (obj.Stav.SystemovyStav == SystemoveStavyObjednavkyEnum.Zrušeno)
                            {
                                if ((await api.GetOrderAsync(Convert.ToInt64(obj.CiziID))).Data.Status != MallPartnerAPI.OrderStatus.cancelled.ToString()) upOrder.Status = MallPartnerAPI.OrderStatus.cancelled.ToString();
                            }
                            else
                            {
                                // Progress is reported only when every line has a delivery line,
                                // or when dispatch is allowed for the order. The later checks
                                // overwrite Status in the order shipping, shipped, delivered,
                                // returned. Example: if all delivery notes are exported to the
                                // carrier and every package reports final delivery, the result is
                                // delivered.
                                if (obj.PozadavkyNaProdukt.All(x => x.DodanoRadek != null) || obj.PovolenoVyskladnit)
                                {
                                    upOrder.Status = MallPartnerAPI.OrderStatus.shipping.ToString(); //odeslaná do dopravy
                                    // Shipped needs every line's delivery document to be a
                                    // DodaciList with VyexportovanoPreprSpol true. A line without
                                    // a delivery document counts as false.
                                    if (obj.PozadavkyNaProdukt.All(x => ((x.DodanoRadek?.Doklad as DodaciList)?.VyexportovanoPreprSpol ?? false)))
                                    {
                                        upOrder.Status = MallPartnerAPI.OrderStatus.shipped.ToString();
                                        // Tracking URL and number come from the first line whose
                                        // document has a TrackingURL on every Balikobot package.
                                        // With no such line, both stay null.
                                        upOrder.TrackingUrl = obj.PozadavkyNaProdukt.FirstOrDefault(x => x.DodanoRadek?.Doklad.Balikobot.All(y => y.TrackingURL != null) ?? false)?.PrepravaTrackingURL;
                                        upOrder.TrackingNumber = obj.PozadavkyNaProdukt.FirstOrDefault(x => x.DodanoRadek?.Doklad.Balikobot.All(y => y.TrackingURL != null) ?? false)?.PrepravaIDBaliku;
                                    }

                                    // Delivered needs every line's packages to report final
                                    // delivery. A line with no delivery line yields false through
                                    // the null-coalescing, so the whole check fails.
                                    if (obj.PozadavkyNaProdukt.All(x => x.DodanoRadek?.Doklad.Balikobot.All(y => y.StatusBalikobot == BalikobotEnums.TrackPackageStatusFinalDelivered) ?? false))
                                    {
                                        //uvedmesi datum dodani jako datum toho posledniho dodaneho elementu
                                        var dodBaliku = (obj.PozadavkyNaProdukt.FirstOrDefault(x => x.DodanoRadek?.Doklad.Balikobot.All(y => y.StatusBalikobot == BalikobotEnums.TrackPackageStatusFinalDelivered) ?? false)?.DodanoRadek?.Doklad as DodaciList);
                                        if (dodBaliku != null)
                                        {
                                            // Tracking is fetched for the first qualifying
                                            // delivery note. The date of its first tracking item
                                            // with StatusId 1 becomes the delivery date, with the
                                            // time dropped through .Date.
                                            var trackInfo = await DodaciList.DejTrackAsync(dodBaliku);
                                            DateTime? lastTrack = trackInfo?.Items?.FirstOrDefault(x => x.StatusId == 1)?.Date.Date;
                                            if (lastTrack != null) odeslano = lastTrack;
                                        }
                                        // Falls back to today when no tracking date was found, and
                                        // marks the value as local time.
                                        if (odeslano == null) odeslano = DateTime.SpecifyKind(DateTime.Today.Date, DateTimeKind.Local);

                                        upOrder.Status = MallPartnerAPI.OrderStatus.delivered.ToString();
                                        // The value is a date with no time part, so the formatted
                                        // text always ends in 00:00:00.
                                        upOrder.DeliveredAt = ((DateTime)odeslano).ToString("yyyy-MM-dd HH:mm:ss");

                                    }
                                    // Returned is checked last. When every line's packages report
                                    // not delivered, it overrides any status set above.
                                    if (obj.PozadavkyNaProdukt.All(x => x.DodanoRadek?.Doklad?.Balikobot.All(y => y.StatusBalikobot == BalikobotEnums.TrackPackageStatusNotDelivered) ?? false))
                                    {
                                        upOrder.Status = MallPartnerAPI.OrderStatus.returned.ToString();
                                    }



                                }
                            }
                            // Confirmed is set on every update that reaches this point, cancelled
                            // orders included.
                            upOrder.Confirmed = true;
                            // CiziID is converted to Int64 synchronously, so a non-numeric value
                            // throws into the catch below. The update task itself is started and
                            // not awaited.
                            _ = api.UpdateOrderAsync(Convert.ToInt64(obj.CiziID), upOrder);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
            }
        }

        /// <summary>
        /// Povolí vyskladnění vybraných objednávek mobilním skladníkem: každou zablokuje k opravě, předá ji (s řádky)
        /// mobilnímu skladníkovi, načte stavy k dispozici a uloží; chyby ukáže najednou.
        /// </summary>
        public async Task PovolitVyskladnitOD(int[] klice)
        {
            // Error lines from all orders are collected here and shown once at the end.
            var chyby = "";
            foreach (var oid in klice)
            {
                // Each order gets its own data space, disposed at the end of its iteration, so one
                // order's failed save does not block the next.
                using var prostor = new DatovyProstor<ObjednavkaDosla>("povolit vyskladnit");
                var objednavka = prostor.Session.GetObjectByKey<ObjednavkaDosla>(oid);
                // Orders that are missing or cannot be locked are reported and skipped. The
                // message falls back to the key when the object is null.
                if (objednavka == null || !objednavka.ZablokujKOprave())
                {
                    chyby += $"Objednávku {objednavka?.ThisString ?? oid.ToString()} se nepodařilo zablokovat k opravě{Environment.NewLine}";
                    continue;
                }
                objednavka.PovolenoVyskladnit = true;
                objednavka.MobilniSkladnik = true;
                // Availability is loaded and awaited before the save, so the loaded values are
                // written together with the two flags.
                await objednavka.NactiKdispozici(true);
                if (!prostor.Save(true))
                    chyby += $"Chyba při zápisu objednávky {objednavka.ThisString}{Environment.NewLine}   {prostor.Exception?.Message}{Environment.NewLine}";
                // The order is unlocked whether the save succeeded or not.
                objednavka.OdblokujCislo(false);
            }
            // The dialog appears only when at least one order failed.
            if (chyby.Length > 0)
                SupervisorCore.ShowDialogMessage(chyby);
        }

        /// <summary>
        /// Reserves products for the selected orders that are in state Kompletace. Each order is
        /// locked, reserved and saved, and the method returns a text protocol with counts and error
        /// details.
        /// </summary>
        [ApiAttribute]
        public static string HromadnaRezervaceObjednavek(IEnumerable<object> klice)
        {
            // A connected client does not touch data locally. It calls the server method of the
            // same name with the same keys and returns that text.
            if (API.IsConnected)
            {
                return API.GET<string>($"{nameof(HromadnaRezervaceObjednavek)}",
                                       klice);
            }

            // Checked only on the local path, after the API forward.
            if (!klice.Any()) return "Nevybrány žadné objednávky";

            string chyba = null;
            using (var session = new DatovyProstor<ObjednavkaDosla>("hromadna rezervace"))
            {

                // Limits the query to the selected Oids through an IN criterion added with
                // AddWherePart.
                CriteriaOperator where = new InOperator(nameof(ObjednavkaDosla.Oid), klice);

                var chyby = "";
                var rezervovanoOK = 0;
                var rezervovanoCelkem = 0;
                int pocetChyb = 0;


                // Selected orders in other states are counted in "Označeno" but not in "K
                // rezervaci", and they produce no error.
                var s = session.Query<ObjednavkaDosla>()
                               .AddWherePart(where)
                               .Where(x => x.Stav.SystemovyStav == SystemoveStavyObjednavkyEnum.Kompletace)
                               .Select(x => new { id = x.Oid, doklad = x.ThisString });

                bool vse = true;
                foreach (var d in s)
                {
                    rezervovanoCelkem++;
                    var dokl = session.Session.GetObjectByKey<ObjednavkaDosla>(d.id);
                    // An order that cannot be locked is counted as an error and is not reserved.
                    if (dokl.ZablokujKOprave())
                    {

                        // RezervujProdukty writes its messages into chyby by ref and returns false
                        // on failure.
                        if (dokl.RezervujProdukty(ref chyby))
                        {
                            // Each order is saved on its own, so earlier successful orders stay
                            // saved when a later one fails.
                            if (session.Save(true))
                            {
                                // For personal pickup, the pickup notice is sent and saved a
                                // second time. A failure of this second save is only logged, and
                                // the order still counts as OK.
                                if (dokl.ZpusobDodani.Typ == TypDodaniEnum.Osobní_odběr)
                                {
                                    dokl.OdesliVyzvuKVyzvednuti();
                                    if (session.Save(true) == false && session.Exception != null)
                                    {
                                        SupervisorCore.LogException(session.Exception);
                                    }
                                }
                                rezervovanoOK++;
                            }
                            else
                            {
                                chyby += $"Chyba při zápisu objednávky {d.doklad}{Environment.NewLine}   {session.Exception?.Message}";
                                vse = false;

                                pocetChyb++;
                            }
                        }
                        else
                        {
                            chyby += $"Objednávka {d.doklad}{Environment.NewLine}   {chyby}";
                            vse = false;
                            pocetChyb++;
                        }

                        // Unlocks the order after the attempt, whether the reservation succeeded
                        // or not.
                        dokl.OdblokujCislo(false);
                    }
                    else
                    {
                        chyby += $"Objednávka {d.doklad}{Environment.NewLine}   Nezdařila se blokace dokladu";
                        vse = false;
                        pocetChyb++;
                    }
                    // Separates the messages of consecutive orders.
                    chyby += Environment.NewLine;
                }

                if (chyba == null) chyba = "";

                // Example: 5 keys selected, 3 of them in Kompletace, 2 saved and 1 failed gives
                // Označeno 5, K rezervaci 3, OK 2, Chyby 1.
                chyba += $"Označeno {klice.Count()}{Environment.NewLine}K rezervaci {rezervovanoCelkem}{Environment.NewLine}OK {rezervovanoOK}{Environment.NewLine}Chyby {pocetChyb}{Environment.NewLine}";
                // The collected error text is appended only when at least one order failed.
                if (!vse)
                {
                    chyba += $"CHYBY{Environment.NewLine}{Environment.NewLine}{chyby}";
                }

                return chyba;
            }
        }



        /// <summary>
        /// Creates one delivery note per selected order and, for carrier deliveries, an issued
        /// invoice from that note. It returns the Oids of the created documents and a protocol.
        /// </summary>
        [ApiAttribute]
        public static VysledekVychystaniObjednavek HromadneVybaveniObjednavekDodacimiListy(int[] klice, int? zeskladu = null)
        {
            // An empty selection is answered locally before any server call.
            if (klice.Any() == false) return new VysledekVychystaniObjednavek { protokol = "Nevybrány žadné objednávky" };

            // On a connected client, a wait window is shown and the work is forwarded to the
            // server method of the same name.
            if (API.IsConnected)
            {
                SupervisorCore.ShowWaitWindow("Probíha vyskladněnní " + klice.Length + " objednávek.");
                var vysledekoff = API.GET<VysledekVychystaniObjednavek>($"{nameof(HromadneVybaveniObjednavekDodacimiListy)}",
                                                                  klice, zeskladu
                                                                  );
                return vysledekoff;
            }
            //no zatím je to provázané dodací listy a faktura, tak díky tomu se do to udělá všechno najednou (aby se k tomu nemusel zpětně vracet)  (do stejné session)

            string chyba = null;
            // These lists collect the saved documents whose Oids make up the result.
            List<FakturaVystavena> fvs = new List<FakturaVystavena>();
            List<DodaciList> dls = new List<DodaciList>();

            // One data space serves all orders, so each delivery note and its invoice are saved
            // through the same session. SuspendAfterSaved and NotifyCalculatedFields are turned
            // off for the batch.
            using (var session = new DatovyProstor(NazevLogikyVychystaniObjenavek, false) { NotifyCalculatedFields = false, SuspendAfterSaved = true })
            {
                session.Editable = true;

                string chybaOb = "ESHOP";
                CriteriaOperator where = new InOperator(nameof(ObjednavkaDosla.Oid), klice);

                var chyby = "";

                // Map from template Oid to delivery-note series code, loaded once for all orders.
                // It holds only templates that have such a code.
                var pomObj = session.Query<SablonaObjednavkaDosla>().Where(x => x.KodRadyDLHodnota != null).Select(x => new { id = x.Oid, koddl = x.KodRadyDLHodnota }).ToList();

                var pomsJine = session.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);

                string invoiceNumber = "";
                int dlCount = 0;
                int objCount = 0;
                int fvCount = 0;

                bool ok = true; //zápis proběhl bez chyb?

                // Takes orders in state Vyskladnění or Kompletace that have a delivery method
                // whose code is not "OSOBNĚ". Orders are not locked by this method.
                var objednavky = session.Query<ObjednavkaDosla>()
                                    .AddWherePart(where)
                                    .Where(x => (x.Stav.SystemovyStav == SystemoveStavyObjednavkyEnum.Vyskladnění ||
                                                 x.Stav.SystemovyStav == SystemoveStavyObjednavkyEnum.Kompletace) &&
                                           x.ZpusobDodani != null && x.ZpusobDodani.Kod != "OSOBNĚ")
                                    .Select(x => new // ok v XP Linq - tak je tu úmyslně
                                    {
                                        id = x.Oid,
    	                                doklad = x.ThisString,
    	                                mena = x.Mena.Kod,
    	                                sablona = x.Sablona.Oid,
    	                                pocetbaliku = x.PocetBaliku
                                    });
                foreach (var pomOD in objednavky)
                {
                    objCount++;
                    #region DL
                    // The series code comes from the order's template. It is null when the
                    // template has no code.
                    var kod = pomObj.FirstOrDefault(x => x.id == pomOD.sablona)?.koddl;
                    // The series is looked up by document type, the accounting year of today, and
                    // the code.
                    var rada = RadaDokladu.DejRadu(typeof(DodaciList), UcetniRok.DejRokProDatum(DateTime.Today, session), kod, session);

                    // An order without a matching delivery-note series is skipped with a message.
                    // It does not clear ok, so the message reaches the protocol only if another
                    // order fails.
                    if (rada == null || rada.TypDokladu?.ObjectDataType != typeof(DodaciList))
                    {
                        chyby += $"Nenalezena řada dokladů DL pro kód řady {kod}{Environment.NewLine}";
                        continue;
                    }

                    var dlDo = Doklad.Poridit(rada);
                    DodaciList dl = dlDo as DodaciList;
                    if (dl == null)
                    {
                        chyby += $"Objednávka {pomOD.doklad} - DL  nejde pořídit (neočekávána chyba){Environment.NewLine}";
                        ok = false;
                        continue;
                    }
                    invoiceNumber = "";
                    var oids = new List<int>();
                    oids.Add(pomOD.id);
                    // EUR orders get 2 rounding decimals, all other currencies get 0.
                    int pocDese = pomOD.mena == "EUR" ? 2 : 0;
                    dl.DesetinnychMistZaokrohleni = pocDese;
                    // Loads movements from this single order into the note, optionally from the
                    // given warehouse. Messages come back through invoiceNumber.
                    dl.NactiPohybyZObjednavekDoslych(oids, ref invoiceNumber, zeskladu);
                    dl.PocetBaliku = pomOD.pocetbaliku;
                    #endregion DL

                    #region FV


                    // The delivery note is saved before the invoice is created, and the invoice
                    // then reads its movements from this note.
                    if (session.Save(true))
                    {
                        dls.Add(dl);

                        chyby += $"Objednávka {pomOD.doklad}, DL {dl.ThisString}";

                        dlCount++;


                        // An invoice is made only when the note's delivery type is Přepravce and
                        // its template sets an invoice series.
                        if (dl.ZpusobDodani != null && dl.ZpusobDodani.Typ == TypDodaniEnum.Přepravce)
                        {
                            var sablonaDL = (dl.Sablona as SablonaDodaciList);
                            if (sablonaDL != null && sablonaDL.RadaFakturHodnota != null)
                            {
                                var fvDo = Doklad.Poridit(sablonaDL.RadaFakturHodnota);
                                FakturaVystavena fv2 = fvDo as FakturaVystavena;
                                if (fv2 == null)
                                {
                                    chyby += $" FV nejde pořídit (neočekávána chyba)";
                                    ok = false;
                                    continue;
                                }
                                fv2.DesetinnychMistZaokrohleni = pocDese;
                                invoiceNumber = "";
                                var oidsDL = new List<int>();
                                oidsDL.Add(dl.Oid);
                                // When the invoice cannot be filled from the note, the message in
                                // invoiceNumber is reported and Prerusit(false) discards the
                                // pending invoice changes.
                                if (!fv2.NactiPohybyZDodacichListu(dl, ref invoiceNumber))
                                {
                                    ok = false;
                                    chyby += $" FV nejde vytvořit{Environment.NewLine} {invoiceNumber}";
                                    session.Prerusit(false);
                                }
                                else if (session.Save(true))
                                {
                                    fvs.Add(fv2);
                                    chyby += $" FV {fv2.ThisString}";
                                    fvCount++;
                                }
                                else
                                {
                                    ok = false;
                                    chyby += $"FV nejde uložit{Environment.NewLine} {session.Exception?.Message}";
                                    session.Prerusit(false);
                                }
                                

                            }
                        }

                        chyby += Environment.NewLine;
                    }
                    else
                    {
                        chyby += $"Objednávka {pomOD.doklad} - DL nejde uložit{Environment.NewLine} {session.Exception?.Message}{Environment.NewLine}";
                        ok = false;
                    }
                    #endregion FV

                }
                // Final save of anything still pending. A failure here is only logged, and the
                // protocol does not show it.
                if (!session.Save(true))
                {
                    SupervisorCore.LogException(session.Exception);
                }

                if (chyba == null) chyba = "";

                // Protocol counts: keys selected, orders in scope, notes saved and invoices saved.
                // Error details follow only when ok was cleared.
                chyba += $"Označeno {klice.Count()}{Environment.NewLine}K vybaveni {objCount}{Environment.NewLine}Dl {dlCount}{Environment.NewLine}FV {fvCount}{Environment.NewLine}";
                if (!ok)
                {
                    chyba += $"{Environment.NewLine}{Environment.NewLine}CHYBY:{chyby}";
                }

                // Result Oids are read after the final save from the documents saved above.
                return new VysledekVychystaniObjednavek
                {
                    dodaky = dls.Select(x => x.Oid).ToArray(),
                    faktury = fvs.Select(x => x.Oid).ToArray(),
                    protokol = chyba
                };
            }
        }

        /// <summary>
        /// Adds exactly one workflow name to the base list, chosen by the licence flags checked in
        /// order JeBrirovan, JeNordadex, JeFendevan, with "OD25" when none is set.
        /// </summary>
        public override IList<string> GetWorkflowDefinitions(AXDataObject data)
        {
            var roztCenik = SupervisorKlasikCore.FirmaMajiteleLicence?.Ico;
            var src = base.GetWorkflowDefinitions(data);

            if (SupervisorKlasikCore.JeBrirovan)
            {
                // For JeBrirovan, the choice depends on the database type: "OD_F1" for MsSql,
                // "OD21BriroVan" otherwise.
                if (SupervisorCore.DatabaseType == SupervisorCore.AXDatabaseTypeEnum.MsSql)
                {
                    src.Add("OD_F1");
                }
                else
                {
                    src.Add("OD21BriroVan");
                }
            }
            else if (SupervisorKlasikCore.JeNordadex)
            {
                // A template name starting with "servis", compared in lower case, selects "OD21".
                // A missing template or name selects "OD22".
                if (data is ObjednavkaDosla objDosla && (objDosla.Sablona?.Nazev?.ToLower().StartsWith("servis") ?? false))
                {
                    src.Add("OD21");
                }
                else
                {
                    src.Add("OD22");
                }
            }
            else if (SupervisorKlasikCore.JeFendevan)
            {
                src.Add("ODFendeVan");
            }
            else
            {
                src.Add("OD25");
            }
            return src;
        }

        public ObjednavkaDoslaValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        /// <summary>
        /// Loads the order lines and then the stock cards that the order's reservation logic uses,
        /// after the base prefetch.
        /// </summary>
        public override async Task OnPrefetchAsync(ObjednavkaDosla data)
        {
            await base.OnPrefetchAsync(data);
            await data.PozadavkyNaProdukt.LoadAsync();
            await BLRezervace.DejBLRezervaci(data).PrednactiSkladoveKartyAsync(data);

        }

        /// <summary>
        /// Set only by NereagovatNaZmenuCeniku and never reset in this class. While true, the
        /// prompt to refill prices after a price-list change is skipped.
        /// </summary>
        bool nereagovatNaZmenuCeniku { get; set; } = false;

        public void NereagovatNaZmenuCeniku()
        {
            nereagovatNaZmenuCeniku = true;
        }

        public override void OnChanged(ObjednavkaDosla data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // Runs only when the order becomes editable inside a data space whose determining type
            // is ObjednavkaDosla, so orders edited under other logic keep their approval and
            // template.
            if (e.BecomeEditable && data.DatovyProstor.UrcujiciTypDatLogiky == typeof(ObjednavkaDosla))
            {
                // An order still in state Zápis goes back to undecided approval when it is opened
                // for editing.
                if (data.SystemovyStav == SystemoveStavyObjednavkyEnum.Zápis)
                {
                    data.Schvaleni = SchvaleniDokladuEnum.Nerozhodnuto;
                }
                // For saved orders that use template rows, the rows are rebuilt and repriced, and
                // a change of RadkySablony is signalled so bound views refresh.
                if (!data.IsNew && data.PouzitSablonuRadku)
                {
                    naplnSablonu(data);
                    doplnCenyNaSablonu(data);
                    data.TriggerPropertyChanged("RadkySablony");
                }
            }

            // On save, or on a Stav change, Vybaveno takes the value of Vybaveno2 in states
            // Vybaveno and Zrušeno and is cleared in every other state.
            if (e.Reason == IAXObjectChangedReasonEnum.ObjectSaving || (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && e.PropertyName == "Stav"))
            {
                if (data.SystemovyStav == SystemoveStavyObjednavkyEnum.Vybaveno || data.SystemovyStav == SystemoveStavyObjednavkyEnum.Zrušeno)
                {
                    data.Vybaveno = data.Vybaveno2;
                }
                else
                {
                    data.Vybaveno = null;
                }
            }
            // On save, or on a Schvaleno change, a checked order is approved through Schvalit. Any
            // messages it produces are shown in one dialog.
            if (e.Reason == IAXObjectChangedReasonEnum.ObjectSaving || (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && e.PropertyName == "Schvaleno"))
            {
                var chyby = "";
                if (data.Schvaleno)
                {
                    data.Schvalit(ref chyby);
                }
                if (!string.IsNullOrWhiteSpace(chyby))
                {
                    SupervisorCore.ShowDialogMessage(chyby);
                }
            }


            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged)
            {
                if (e.PropertyName == "Datum" && !data.IsDeleted)
                {
                    // A new order date is copied to every line, unless the order is being deleted.
                    foreach (var x in data.PozadavkyNaProdukt) { x.Datum = data.Datum; }
                }
                // A change of the price list or of the VAT-inclusive flag asks the user whether to
                // refill line prices. The prompt is skipped for deleted orders, for orders without
                // lines, and when nereagovatNaZmenuCeniku is set.
                if ((e.PropertyName == "Cenik" && data.Cenik != null) || e.PropertyName == "JsouCenySDPH")
                {
                    if (!data.IsDeleted &&
                        data.PozadavkyNaProdukt.Count > 0 &&
                        !nereagovatNaZmenuCeniku &&
                        SupervisorCore.ShowDialogMessage("Změnily se podklady ke stanovení ceny." + Environment.NewLine + "Doplnit znovu ceny v řádcích?", "Změna ceníku", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Question) == SupervisorCore.AXDialogResultEnum.Yes)
                    {
                        // With no price list and a toggled VAT-inclusive flag, the old flag value
                        // is passed, so prices are refilled relative to how they were entered.
                        if (e.PropertyName == "JsouCenySDPH" && data.Cenik == null && e.OldValue is bool b)
                        {
                            data.DoplnProdejniCeny(b);
                        }
                        else
                        {
                            data.DoplnProdejniCeny();
                        }
                    }
                }

                if (e.PropertyName == "Subjekt" && data.Subjekt != null && data.Subjekt != null)
                {
                    // The payment method is taken from the subject, or else from its legal
                    // subject. It is left unchanged when both are null.
                    if ((data.Subjekt.ZpusobUhrady ?? data.Subjekt.PravniSubjekt?.ZpusobUhrady) is ZpusobUhrady z)
                    {
                        data.ZpusobUhrady = z;
                    }
                }

                if (e.PropertyName == "MistoPlneni")
                {
                    // A change of the place of supply recomputes the VAT group of each line with a
                    // product, without asking.
                    var skupiny = new XPCollection<SkupinaDPH>(data.Session);
                    var KDatumu = (data.DatumDo ?? data.Datum);
                    // The VAT date is DatumDo, else Datum. Any year before 2000 is treated as
                    // unset and replaced by today.
                    if (KDatumu.Year < 2000) { KDatumu = DateTime.Today; }
                    foreach (var x in data.PozadavkyNaProdukt.Where(x => x.Produkt != null))
                    {
                        x.SkupinaDPH = SkupinaDPH.DejSkupinuProdejPodleProduktu(x.Produkt, data.PrenesenaDanovaPovinnost, data.MistoPlneni, data.RegistracekDPH, KDatumu, skupiny, data);
                    }
                }
                // Same recomputation as for the place of supply, run for a reverse-charge change,
                // but skipped for deleted orders.
                if (e.PropertyName == "PrenesenaDanovaPovinnost")
                {
                    if (!data.IsDeleted)
                    {
                        var skupiny = new XPCollection<SkupinaDPH>(data.Session);
                        var KDatumu = (data.DatumDo ?? data.Datum);
                        if (KDatumu.Year < 2000) { KDatumu = DateTime.Today; }
                        foreach (var x in data.PozadavkyNaProdukt.Where(x => x.Produkt != null))
                        {
                            x.SkupinaDPH = SkupinaDPH.DejSkupinuProdejPodleProduktu(x.Produkt, data.PrenesenaDanovaPovinnost, data.MistoPlneni, data.RegistracekDPH, KDatumu, skupiny, data);
                        }
                    }
                }

                // Only a date change that crosses into another year is checked. Lines already
                // dispatched are left alone.
                if (e.PropertyName == "Datum")
                {
                    if (e.OldValue is DateTime d)
                    {
                        if (d.Year != data.Datum.Year && data.PozadavkyNaProdukt.Count > 0)
                        {
                            var skupiny = new XPCollection<SkupinaDPH>(data.Session);
                            bool seZmenilaNejakaSazbaDPH = false;
                            var KDatumu = (data.DatumDo ?? data.Datum);
                            if (KDatumu.Year < 2000) { KDatumu = DateTime.Today; }
                            foreach (var x in data.PozadavkyNaProdukt.Where(x => x.Produkt != null && !x.Vybaveno))
                            {
                                var skupina = SkupinaDPH.DejSkupinuProdejPodleProduktu(x.Produkt, data.PrenesenaDanovaPovinnost, data.MistoPlneni, data.RegistracekDPH, data.Datum, skupiny, data);
                                // Compares by reference, so only a different group object counts
                                // as a change.
                                if (!ReferenceEquals(skupina, x.SkupinaDPH))
                                {
                                    seZmenilaNejakaSazbaDPH = true;
                                }
                            }
                            // The user is asked only if at least one undispatched line would get a
                            // different VAT group.
                            if (seZmenilaNejakaSazbaDPH && SupervisorCore.ShowDialogMessage("Změnily se podklady pro stanovení DPH." + Environment.NewLine + "Doplnit znovu skupiny DPH v řádcích?", "Změna DPH", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Question) == SupervisorCore.AXDialogResultEnum.Yes)
                            {
                                foreach (var x in data.PozadavkyNaProdukt.Where(x => x.Produkt != null && !x.Vybaveno))
                                {
                                    x.SkupinaDPH = SkupinaDPH.DejSkupinuProdejPodleProduktu(x.Produkt, data.PrenesenaDanovaPovinnost, data.MistoPlneni, data.RegistracekDPH, data.Datum, skupiny, data);
                                }
                            }
                        }
                    }
                }

                // A change of DatumDo runs the same check and prompt, using DatumDo or its
                // fallback as the VAT date.
                if (e.PropertyName == "DatumDo" && data.PozadavkyNaProdukt.Count > 0)
                {
                    var skupiny = new XPCollection<SkupinaDPH>(data.Session);
                    bool seZmenilaNejakaSazbaDPH = false;
                    var KDatumu = (data.DatumDo ?? data.Datum);
                    if (KDatumu.Year < 2000) { KDatumu = DateTime.Today; }
                    foreach (var x in data.PozadavkyNaProdukt.Where(x => x.Produkt != null && !x.Vybaveno))
                    {
                        var skupina = SkupinaDPH.DejSkupinuProdejPodleProduktu(x.Produkt, data.PrenesenaDanovaPovinnost, data.MistoPlneni, data.RegistracekDPH, KDatumu, skupiny, data);
                        if (!ReferenceEquals(skupina, x.SkupinaDPH))
                        {
                            seZmenilaNejakaSazbaDPH = true;
                        }
                    }
                    if (seZmenilaNejakaSazbaDPH && SupervisorCore.ShowDialogMessage("Změnily se podklady pro stanovení DPH." + Environment.NewLine + "Doplnit znovu skupiny DPH v řádcích?", "Změna DPH", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Question) == SupervisorCore.AXDialogResultEnum.Yes)
                    {
                        foreach (var x in data.PozadavkyNaProdukt.Where(x => x.Produkt != null && !x.Vybaveno))
                        {
                            x.SkupinaDPH = SkupinaDPH.DejSkupinuProdejPodleProduktu(x.Produkt, data.PrenesenaDanovaPovinnost, data.MistoPlneni, data.RegistracekDPH, KDatumu, skupiny, data);
                        }
                    }
                }

                // The dispatch permission is copied to the mobile-picker flag of lines that have
                // no delivery document yet. Dispatched lines keep their value.
                if (e.PropertyName == "PovolenoVyskladnit")
                {
                    foreach (var x in data.PozadavkyNaProdukt)
                    {
                        if (x.DodanoDoklad == null) //pokud se uz vyskladnilo, tak se ponecha puvodni
                        {
                            x.MobilniSkladnik = data.PovolenoVyskladnit;
                        }
                    }
                }

                if (e.PropertyName == "Schvaleno")
                {
                    // Availability is reloaded when approval changes. The returned task is not
                    // awaited.
                    data.NactiKdispozici(false);
                }

                // Switching template rows on rebuilds them. Switching them off leaves the rows as
                // they are.
                if (e.PropertyName == "PouzitSablonuRadku" && data.PouzitSablonuRadku == true)
                {
                    naplnSablonu(data);
                }
                // A new price list reprices the template rows, but only when template rows are in
                // use.
                if (e.PropertyName == "Cenik" && data.Cenik != null && data.PouzitSablonuRadku)
                {
                    doplnCenyNaSablonu(data);
                }

                if (e.PropertyName == "Linka")
                {
                    // Choosing a delivery route that has a driver copies that driver to the order.
                    // A route without a driver leaves the current driver.
                    if (data.Linka is RozvozovaLinka l && l.Ridic != null)
                    {
                        data.Ridic = l.Ridic;
                    }
                }

            }
        }

        public void SynchronizujRadkyPodleSablonyRadkuPredUlozenim(ObjednavkaDosla data)
        {
        }

        /// <summary>
        /// After the base template handling, copies approval, invoicing after delivery,
        /// template-row use and rounding decimals from a received-order template. Other template
        /// types change nothing here.
        /// </summary>
        public override void NastavHodnotyPodleSablony(ObjednavkaDosla data)
        {
            base.NastavHodnotyPodleSablony(data);

            if (data.Sablona is SablonaObjednavkaDosla)
            {
                var sab = data.Sablona as SablonaObjednavkaDosla;
                data.Schvaleno = sab.SchvalenoHodnota;
                data.FakturaceAzPoDoruceni = sab.FakturaceAzPoDoruceni;
                data.PouzitSablonuRadku = sab.PouzitSablonuRadku;
                data.DesetinnychMistZaokrohleni = sab.ZaokrouhleniDesMist;
            }
        }
        #endregion OVERRIDES

        #region HELPERS

        /// <summary>
        /// Reads the note and the template's auto-approve-with-note flag. The flag is false when
        /// data is null or the template is of another type.
        /// </summary>
        public static bool MuzeAutomatickySchvalitSPoznamkou(ObjednavkaDosla data, bool splnujeOstatniPodminky)
        {
            return MuzeAutomatickySchvalitSPoznamkou(data?.Poznamka, (data?.Sablona as SablonaObjednavkaDosla)?.AutomatickySchvalitSPoznamkou ?? false, splnujeOstatniPodminky);
        }

        public static bool MuzeAutomatickySchvalitSPoznamkou(string poznamka, bool automatickySchvalitSPoznamkou, bool splnujeOstatniPodminky)
        {
            // True only when the other conditions hold and either the note is blank or whitespace,
            // or the template allows approving with a note. Example: note "x" with the flag false
            // gives false.
            return splnujeOstatniPodminky && (string.IsNullOrWhiteSpace(poznamka) || automatickySchvalitSPoznamkou);
        }

        #endregion HELPERS

        /// <summary>
        /// Adds these order properties to the base list. Union removes duplicates, and a new
        /// collection is built on every read.
        /// </summary>
        public override Collection<string> PropertiesToValidate => new Collection<string>(
            base.PropertiesToValidate.Union(new string[] { nameof(ObjednavkaDosla.Stav), nameof(ObjednavkaDosla.Schvaleno), nameof(ObjednavkaDosla.MistoPlneni), nameof(ObjednavkaDosla.PovolenoVyskladnit), nameof(ObjednavkaDosla.DatumDo), nameof(ObjednavkaDosla.PrenesenaDanovaPovinnost), nameof(ObjednavkaDosla.PouzitSablonuRadku), nameof(ObjednavkaDosla.Linka) })
                     .ToList());

        #region DOPLNUJICI FCE

        /// <summary>
        /// Result of the bulk dispatch methods: Oids of issued invoices, Oids of delivery notes,
        /// and the protocol text.
        /// </summary>
        public struct VysledekVychystaniObjednavek
        {
            public int[] faktury { get; set; }

            public int[] dodaky { get; set; }

            public string protokol { get; set; }
        }

        /// <summary>
        /// All orders are locked before any document is made; if one lock fails, none are
        /// processed. Orders locked by this run are unlocked at the end.
        /// </summary>
        public static VysledekVychystaniObjednavek HromadneVybaveniObjednavekZALBENO(int[] klice, int? zeskladu = null)
        {
            if (klice.Any() == false) return new VysledekVychystaniObjednavek { protokol = "Nevybrány žadné objednávky" };

            //no zatím je to provázané dodací listy a faktura, tak díky tomu se do to udělá všechno najednou (aby se k tomu nemusel zpětně vracet)  (do stejné session)
            string chyba = null;
            List<FakturaVystavena> fvs = new List<FakturaVystavena>();
            List<DodaciList> dls = new List<DodaciList>();

            // Opened for delivery notes, with the issued-invoice logic added, so both document
            // types are validated in this one session.
            using (var session = new DatovyProstor<DodaciList>(NazevLogikyVychystaniObjenavek) { NotifyCalculatedFields = false, SuspendAfterSaved = true })
            {

                session.PridejValidacniLogiku(typeof(FakturaVystavena));
                session.Editable = true;

                string chybaOb = "ESHOP";
                CriteriaOperator where = new InOperator(nameof(ObjednavkaDosla.Oid), klice);

                var chyby = "";
                // Lists the processed documents for the protocol. Any later failure clears the
                // text gathered so far.
                var zpracovano = $"{Environment.NewLine}ZPRACOVÁNO:{Environment.NewLine}";

                var pomObj = session.Query<SablonaObjednavkaDosla>().Where(x => x.KodRadyDLHodnota != null).Select(x => new { id = x.Oid, koddl = x.KodRadyDLHodnota }).ToList();

                var pomsJine = session.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);

                string invoiceNumber = "";
                int dlCount = 0;
                int objCount = 0;
                int fvCount = 0;

                bool ok = true; //zápis proběhl bez chyb?

                // In scope are orders in state Uživatelský whose delivery method code is "0",
                // "PREPRAVA" or "ALZA".
                var objednavky = session.Query<ObjednavkaDosla>()
                                    .AddWherePart(where)
                                    .Where(x => x.Stav.SystemovyStav == SystemoveStavyObjednavkyEnum.Uživatelský && (x.ZpusobDodani.Kod == "0" || x.ZpusobDodani.Kod == "PREPRAVA" || x.ZpusobDodani.Kod == "ALZA"))
                                    .Select(x => new // ok v XP Linq - tak je tu úmyslně
                                    {
                                        id = x.Oid,
                                        doklad = x.ThisString,
                                        mena = x.Mena.Kod,
                                        sablona = x.Sablona.Oid,
                                        zaokrouhleni = x.DesetinnychMistZaokrohleni,
                                        pocetbaliku = x.PocetBaliku
                                    });

                // Objects already loaded in the session are reused, and the remaining keys are
                // loaded in one query. Every selected key is locked, even keys that are out of
                // scope for the filter above.
                var objs = new List<ObjednavkaDosla>();
                foreach (var k in klice)
                {
                    var obj = session.Session.GetLoadedObjectByKey<ObjednavkaDosla>(k);
                    if (obj != null) objs.Add(obj);
                }

                var kliceObj = klice.Except(objs.Select(x => x.Oid).ToArray());

                objs.AddRange(session.Session.Query<ObjednavkaDosla>().Where(x => kliceObj.Contains(x.Oid)).ToList());

                bool vse = true;
                var zablokovane = new List<ObjednavkaDosla>();
                // Stops at the first order that cannot be locked. chyby is replaced with that one
                // message.
                foreach (var ob in objs)
                {
                    if (!ob.ZablokujKOprave())
                    {
                        chyby = "Nejde zablokovat Obj " + ob.ThisString; vse = false;
                        break;
                    }
                    zablokovane.Add(ob);
                }

                // After a failed lock no document is created, and ok is cleared so the message
                // appears in the protocol.
                if (!vse)
                {
                    foreach (var dl in dls) dl.OdblokujCislo(false);
                    ok = false;
                }
                else
                {

                    foreach (var pomOD in objednavky)
                    {
                        objCount++;
                        #region DL
                        var kod = pomObj.FirstOrDefault(x => x.id == pomOD.sablona)?.koddl;
                        var rada = RadaDokladu.DejRadu(typeof(DodaciList), UcetniRok.DejRokProDatum(DateTime.Today, session), kod, session);

                        if (rada == null || rada.TypDokladu?.ObjectDataType != typeof(DodaciList))
                        {
                            chyby += $"Nenalezena řada dokladů DL pro kód řady {kod}{Environment.NewLine}";
                            continue;
                        }

                        var dlDo = Doklad.Poridit(rada);
                        DodaciList dl = dlDo as DodaciList;
                        if (dl == null)
                        {
                            chyby += $"Objednávka {pomOD.doklad} - DL  nejde pořídit (neočekávána chyba){Environment.NewLine}";
                            ok = false;
                            continue;
                        }
                        invoiceNumber = "";
                        var oids = new List<int>();
                        oids.Add(pomOD.id);
                        // Rounding is taken from the order itself and reused for the invoice
                        // below.
                        var zao = pomOD.zaokrouhleni;
                        dl.DesetinnychMistZaokrohleni = zao;
                        dl.NactiPohybyZObjednavekDoslych(oids, ref invoiceNumber, zeskladu);
                        dl.PocetBaliku = pomOD.pocetbaliku;
                        #endregion DL

                        #region FV


                        if (session.Save(true))
                        {
                            dls.Add(dl);

                            chyby += $"Objednávka {pomOD.doklad}, DL {dl.ThisString}";
                            zpracovano += $"obj {pomOD.doklad}, dl {dl.ThisString}, ";
                            dlCount++;

                            // Notes in series "T7" get no invoice, even for carrier delivery.
                            if (dl.ZpusobDodani != null && dl.Rada.Rada != "T7" && dl.ZpusobDodani.Typ == TypDodaniEnum.Přepravce)
                            {
                                var sablonaDL = (dl.Sablona as SablonaDodaciList);
                                if (sablonaDL != null && sablonaDL.RadaFakturHodnota != null)
                                {
                                    var fvDo = Doklad.Poridit(sablonaDL.RadaFakturHodnota);
                                    FakturaVystavena fv2 = fvDo as FakturaVystavena;
                                    if (fv2 == null)
                                    {
                                        chyby += $" FV nejde pořídit (neočekávána chyba)";
                                        zpracovano = "";
                                        ok = false;
                                        continue;
                                    }
                                    fv2.DesetinnychMistZaokrohleni = zao;
                                    invoiceNumber = "";
                                    var oidsDL = new List<int>();
                                    oidsDL.Add(dl.Oid);
                                    if (!fv2.NactiPohybyZDodacichListu(dl, ref invoiceNumber))
                                    {
                                        ok = false;
                                        chyby += $" FV nejde vytvořit - {invoiceNumber}{Environment.NewLine}";
                                        zpracovano = "";
                                        session.Prerusit(false);
                                    }
                                    else if (session.Save(true))
                                    {
                                        fvs.Add(fv2);
                                        chyby += $" FV {fv2.ThisString}";
                                        zpracovano += $"fv {fv2.ThisString}{Environment.NewLine}";
                                        fvCount++;
                                    }
                                    else
                                    {
                                        ok = false;
                                        chyby += $" FV nejde uložit - {session.Exception?.Message}{Environment.NewLine}";
                                        zpracovano = "";
                                        session.Prerusit(false);
                                    }
                                }
                            }

                            chyby += Environment.NewLine;
                        }
                        else
                        {
                            chyby += $"Objednávka {pomOD.doklad} - DL nejde uložit - {session.Exception?.Message}{Environment.NewLine}{Environment.NewLine}";
                            ok = false;
                            zpracovano = "";
                            // A note that cannot be saved is reported, and Prerusit(false)
                            // discards the pending changes before the next order.
                            session.Prerusit(false);
                        }
                        #endregion FV
                    }
                }

                // Every order locked above is unlocked before the final save, including after a
                // failed lock.
                foreach (var ob in zablokovane) ob.OdblokujCislo(false);

                if (!session.Save(true))
                {
                    SupervisorCore.LogException(session.Exception);
                }


                if (chyba == null) chyba = "";

                chyba += $"Označeno {klice.Count()}{Environment.NewLine}K vybaveni {objCount}{Environment.NewLine}DL {dlCount}{Environment.NewLine}FV {fvCount}{Environment.NewLine}";
                if (!ok)
                {
                    chyba += $"{Environment.NewLine}{Environment.NewLine}CHYBY:{chyby}";
                }
                if (!string.IsNullOrEmpty(zpracovano))
                {
                    chyba += $"{zpracovano}";
                }

                return new VysledekVychystaniObjednavek
                {
                    dodaky = dls.Select(x => x.Oid).ToArray(),
                    faktury = fvs.Select(x => x.Oid).ToArray(),
                    protokol = chyba
                };
            }
        }

        /// <summary>
        /// Template rows: one per product and unit of this order's lines and of the customer's earlier
        /// received orders, sorted by product name. Rows of this order's lines carry their line, quantity
        /// (in the second unit) and price. Template sync is paused while the rows are built.
        /// </summary>
        public virtual void naplnSablonu(ObjednavkaDosla data)
        {
            data.pozastavitSynchronizaciSablony = true;
            // Without a subject, the Oid is 0 and no earlier lines are used.
            var subjektOid = data.Subjekt?.Oid ?? 0;
            // The query keeps other documents of the same subject that have a product. The
            // ObjednavkaDosla type check runs in memory after ToList.
            var drivejsi = subjektOid == 0 ? new List<PozadavekNaProdukt>()
                : data.Session.Query<PozadavekNaProdukt>().Where(x => x.Doklad.Subjekt.Oid == subjektOid && x.Doklad.Oid != data.Oid && x.Produkt != null).ToList().Where(x => x.Doklad is ObjednavkaDosla).ToList();
            // The grouping key is the product Oid plus the second unit's Oid, with 0 when there is
            // none. The same product in two units gives two rows.
            var radky = data.PozadavkyNaProdukt.Where(x => x.Produkt != null && !x.IsDeleted).Concat(drivejsi)
                .GroupBy(x => (x.Produkt.Oid, x.Jednotka2?.Oid ?? 0))
                .Select(g =>
                {
                    // This order's own line is preferred as the pattern. Otherwise the first
                    // earlier line supplies product, unit and price, and the quantity stays null.
                    var vlastni = g.FirstOrDefault(x => x.Doklad == data);
                    var vzor = vlastni ?? g.First();
                    return new ObjednavkaDosla.RadekSablonyCursor
                    {
                        Objednavka = data,
                        Produkt = vzor.Produkt,
                        Jednotka2 = vzor.Jednotka2,
                        Pozadavek = vlastni,
                        Mnozstvi = vlastni == null ? (double?)null : Jednotka.PrepoctiJednotky(vlastni.Jednotka, vlastni.Jednotka2, vlastni.Mnozstvi),
                        Cena = vzor.CenaVynos,
                        CenaA = vzor.CenaVynos,
                        KlicRazeni = vzor.Produkt.Nazev,
                    };
                }).OrderBy(x => x.KlicRazeni).ToList();
            // The rows are replaced while synchronisation is paused, so the line sync does not
            // react to each add.
            data.RadkySablony.Clear();
            foreach (var radek in radky)
                data.RadkySablony.Add(radek);
            data.pozastavitSynchronizaciSablony = false;
        }

        /// <summary>
        /// Reprices the template rows from the most recent period of the order's price list. It
        /// does nothing when the order has no price list.
        /// </summary>
        public virtual void doplnCenyNaSablonu(ObjednavkaDosla data)
        {
            var aktCenik = data.Cenik;
            if (aktCenik != null)
            {
                data.pozastavitSynchronizaciSablony = true;
                SupervisorCore.ShowWaitWindow("Aktualizují se ceny");
                // Najdi poslední platný ceník
                var cenikPosl = data.Session.Query<CenikNaObdobi>().Where(x => x.Cenik.Oid == aktCenik.Oid)
                    .OrderByDescending(x => x.PlatnyDo).FirstOrDefault();

                // Prices of that period are keyed by product Oid. ToDictionary throws if one
                // product appears twice in the same period.
                var ceny = data.Session.Query<CenaProduktu>().Where(x => x.CenikNaObdobi.Oid == cenikPosl.Oid).ToDictionary(x => x.Produkt.Oid);

                foreach (var x in data.RadkySablony)
                {
                    // A row whose product has no price, or a price that is not above zero, gets 0.
                    var poz = ceny.Find(x.Produkt.Oid);
                    if (poz != null && poz.Cena > 0)
                    {
                        x.Cena = poz.Cena;
                    }
                    else
                    {
                        x.Cena = 0;
                    }
                }
                // Refreshes the row collection once after all prices are set, then resumes sync
                // and closes the wait window.
                data.RadkySablony.AktualizujKolekci();
                data.pozastavitSynchronizaciSablony = false;
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Rejects a null order, then delegates by Oid so the order is loaded again in the new
        /// session.
        /// </summary>
        public static DodaciList VytvorDLZObjednavky(ObjednavkaDosla obj, int? zeskladu, out string chyba)
        {
            chyba = null;

            if (obj == null)
            {
                chyba = "Objednávka nenalezena";
                return null;
            }

            return VytvorDLZObjednavky(obj.Oid, zeskladu, out chyba);
        }

        /// <summary>
        /// Creates and saves one delivery note for one order. It returns null with a message in
        /// chyba when the order is missing, has no lines to dispatch, cannot be locked, has no
        /// series, or fails to load or save.
        /// </summary>
        public static DodaciList VytvorDLZObjednavky(int oidObjednavky, int? zeskladu, out string chyba)
        {
            chyba = null;

            using (var session = new DatovyProstor<DodaciList>(NazevLogikyVychystaniObjenavek) { NotifyCalculatedFields = false, SuspendAfterSaved = true })
            {
                var obj = session.Query<ObjednavkaDosla>().FirstOrDefault(x => x.Oid == oidObjednavky);
                if (obj == null)
                {
                    chyba = "Objednávka nenalezena";
                    return null;
                }

                // Checked before locking, so an order with nothing to dispatch is never locked.
                if (!ObjednavkaDosla.ExistujeRadekKVybaveni(new[] { obj }, session.Session))
                {
                    chyba = "Objednávka " + obj.ThisString + " nemá řádky k vystavení DL";
                    return null;
                }

                if (!obj.ZablokujKOprave())
                {
                    chyba = "Nelze zablokovat " + obj.ThisString;
                    return null;
                }

                // The finally block unlocks the order on every return path after a successful
                // lock.
                try
                {
                    // The delivery-note series code comes from the order's own template.
                    string kod = session.Query<SablonaObjednavkaDosla>().Where(x => x.KodRadyDLHodnota != null && x.Oid == obj.Sablona.Oid).Select(x => x.KodRadyDLHodnota).FirstOrDefault();
                    if (string.IsNullOrEmpty(kod))
                    {
                        chyba = "Objednávka " + obj.ThisString + " nemá nastavenou řadu DL";
                        return null;
                    }
                    // Unlike the bulk methods, which use today, the accounting year is taken from
                    // the order date.
                    var rada = RadaDokladu.DejRadu(typeof(DodaciList), UcetniRok.DejRokProDatum(obj.Datum, session), kod, session);
                    if (rada == null)
                    {
                        chyba = "Nenalezena řada DL pro " + obj.ThisString;
                        return null;
                    }

                    var dl = Doklad.Poridit(rada) as DodaciList;
                    if (dl == null)
                    {
                        chyba = "DL nelze pořídit";
                        return null;
                    }

                    // The note takes the order's date, rounding and package count.
                    dl.Datum = obj.Datum;
                    dl.DesetinnychMistZaokrohleni = obj.DesetinnychMistZaokrohleni;
                    dl.PocetBaliku = obj.PocetBaliku;

                    string invoiceNumber = "";

                    dl.NactiPohybyZObjednavekDoslych(new List<int>() { obj.Oid }, ref invoiceNumber, zeskladu);
                    // Any text returned in invoiceNumber is treated as an error. The method
                    // returns null without saving.
                    if (!string.IsNullOrEmpty(invoiceNumber))
                    {
                        chyba = invoiceNumber;
                        return null;
                    }

                    // Unlocking before the save makes the unlock part of the saved changes. The
                    // finally block repeats it.
                    obj.OdblokujCislo(false);
                    if (!session.Save(true))
                    {
                        chyba = session.Exception?.Message ?? "DL se nepodařilo uložit";
                        return null;
                    }

                    return dl;
                }
                finally
                {
                    obj.OdblokujCislo(false);
                }
            }
        }

        /// <summary>
        /// Closes one order through Uzavrit and saves it. It returns false with a message when the
        /// order is missing, closing is refused, or the save fails.
        /// </summary>
        public static bool UzavritObjednavku(int oidObjednavky, out string chyba)
        {
            chyba = null;
            using (var session = new DatovyProstor<ObjednavkaDosla>())
            {
                var obj = session.Query<ObjednavkaDosla>().FirstOrDefault(x => x.Oid == oidObjednavky);
                if (obj == null)
                {
                    chyba = "Objednávka nenalezena";
                    return false;
                }

                // Uzavrit reports its reason through chyba by ref.
                if (!obj.Uzavrit(ref chyba)) return false;
                if (!session.Save(true))
                {
                    // The message may stay null when the data space holds no exception.
                    chyba = session.Exception?.Message;
                    return false;
                }
                return true;
            }
        }

        #endregion DOPLNUJICI FCE
    }
}
