/*
 * Represents a delivery note or cash sale document and builds its product lines from other
 * documents. It merges receipt lines by product and series, hands order lines to the validation
 * object, and creates a return as a negated copy of an earlier note. Its display title, short
 * label, cash-on-delivery amount and variable symbol are worked out from its own fields or its
 * invoice. It also finds the bank receipt that paid the advances on the linked orders. Static
 * methods open their own sessions to send parcels to carriers through Balikobot, mark notes as
 * exported, and withdraw packages already submitted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using Torravio.WMS;
using System.Data.SqlTypes;
using BalikoBot;
using System.Threading.Tasks;
using System.ServiceModel;
using Torravio.Shared;
using Torravio.Framework;


namespace Alvilia.Aplikace
{
    [DataInfo("dodacilist"), Zkratka("DL")]
    public partial class DodaciList : Doklad
    {
        Zamestnanec _ZodpovednaOsoba;

        StavDodacihoListu _Stav;

        string _CisloPrepravy;
        int _PocetBaliku;
        DruhPohybuMaterialu _defaultDP;
        Sklad _defaultSklad;

        TypDodacihoListuEnum _Typ;
        bool _Nezaokrouhlovat;

        

        /// <summary>
        /// Backing field for DatumPoslZmeny, which is read and written only through GetMemberValue
        /// and SetMemberValue so that change tracking applies.
        /// </summary>
        DateTime _DatumPoslZmeny;
        /// <summary>
        /// Backing field for PotlacitLimitPohledavek; that property is NonPersistent, so the value
        /// lives only on the loaded object and is never stored.
        /// </summary>
        bool _PotlacitLimitPohledavek;

        string _TrackURL;
        SkupinaFakturyVystavene _SkupinaFaktury;
        double _VahaBaliku;

        bool _VyexportovanoPrepravniSpolecnosti;
        string _StavPrepravyBalikobot;
        StavPrepravy _StavPrepravyTorravio;
        string _PoznamkaPrepravci;
        bool _SMSAvizoPrepravce;
        bool _EmailAvizoPrepravce;
        bool _TelefonAvizoPrepravce;
        Rozvoz _Rozvoz;
        int? _RozvozPoradi;
        DateTime? _RozvozPredpokladanyCasVykladky;
        DodaciList _PuvodniDL;
        CiziZakazka _CiziZakazka;
        TypDodavkyEnum? _TypDodavky;
        RozvozovaLinka _Linka;
        bool _FakturaceAzPoDoruceni;
        /// <summary>
        /// Both constructors pass straight to Doklad: one works inside an XPO Session, the other
        /// inside a framework data space.
        /// </summary>
        public DodaciList(Session session) : base(session) { }

        public DodaciList(Torravio.Framework.AXSpace dataSpace) : base(dataSpace) { }
    
        /// <summary>
        /// The short label is built only when the series, its document type and its fiscal year are
        /// all set; otherwise it falls back to the bare number. For example, a cash sale numbered
        /// 123 in fiscal year R gives "P" + R + "-00000123", and any other type gives "DL" + R +
        /// "-00000123".
        /// </summary>
        public override string DejKratkyPopis()
        {
            if (Rada != null && Rada.TypDokladu != null && Rada.UcetniRok != null)
            {
                string prefix = "DL";
                if (Typ == TypDodacihoListuEnum.Prodejka) prefix = "P";
                return string.Format("{0}{1}-{2}", prefix,Rada.UcetniRok.Rok, Cislo.ToString("00000000"));
            }
            return Cislo.ToString();
        }


        /// <summary>
        /// The array lists Typ and Nezaokrouhlovat first, then party, price list, currency and
        /// place of supply, and the three amount members last.
        /// </summary>
        public override string[] DejPoradiKopirovanychClenu()
        {
            return new string[] {"Typ" , "Nezaokrouhlovat" , "Subjekt" , "Cenik" , "Mena" , "MistoPlneni" , 
                "CastkaBezDPH" , "CastkaDPH","CastkaZaokrouhleni" };
        }
        [AXBindable("OznaciJakoDanovyDoklad"), DevExpress.Xpo.NonPersistent]
        public bool OznacitDanovyDoklad
        {
            get
            {
                // The result is true when a tax ID is present, whatever the amount, or when the
                // amount is below 10000. For example, no tax ID with Castka 9999.99 gives true,
                // while no tax ID with Castka 10000 gives false.
                return !string.IsNullOrWhiteSpace(DIC) || Castka < 10000;
            }

        }
        [AXBindable("NazevDokladu"), DevExpress.Xpo.NonPersistent]
        public string NazevDokladu
        {
            get
            {
                // Every type other than a cash sale keeps this default title. A cash sale switches
                // to the tax-document title exactly when OznacitDanovyDoklad is true.
                string eetTyp = "DODACÍ LIST";
                if (Typ == TypDodacihoListuEnum.Prodejka)
                {

                    if (this.OznacitDanovyDoklad)
                    {
                        eetTyp = "PRODEJKA - DAŇOVÝ DOKLAD";
                    }
                    else
                    {
                        eetTyp = "PRODEJKA";
                    }
                }



                return eetTyp;

            }
        }

        [AXBindable("DatumPoslZmeny")]
        public DateTime DatumPoslZmeny
        {
            get
            {
                return GetMemberValue(nameof(DatumPoslZmeny), ref _DatumPoslZmeny);
            }
            set
            {
                SetMemberValue(nameof(DatumPoslZmeny), value, ref _DatumPoslZmeny);
            }
        }


        [AXBindable("Potlacit limit pohledávek"), NonPersistent]
        public bool PotlacitLimitPohledavek
        {
            get
            {
                return GetMemberValue(nameof(PotlacitLimitPohledavek), ref _PotlacitLimitPohledavek);
            }
            set
            {
                SetMemberValue(nameof(PotlacitLimitPohledavek), value, ref _PotlacitLimitPohledavek);
            }
        }

        /// <summary>
        /// An explicit cash-on-delivery amount wins. If none is set, the invoice's amount after the
        /// advance deduction is used, and the result is null when both are missing. The
        /// PersistentAlias repeats the same expression so that criteria and sorting on this member
        /// can be evaluated by XPO.
        /// </summary>
        [AXBindable("Částka dobírky vypočtená")]
        [PersistentAlias("isnull(CastkaDobirky,Faktura.CastkaPoOdpoctuZalohy)")]
        public decimal? CastkaDobirkyVypoctena { get => CastkaDobirky ?? Faktura?.CastkaPoOdpoctuZalohy; }
        /// <summary>
        /// Same fallback as the amount above: the explicit variable symbol first, then the
        /// invoice's variable symbol, otherwise null.
        /// </summary>
        [AXBindable("VS dobírky vypočtená")]
        [PersistentAlias("isnull(VSDobirky,Faktura.VariabilniSymbol)")]
        public string VSDobirkyVypoctena { get => VSDobirky ?? Faktura?.VariabilniSymbol; }


        public void NactiPohybyZObjednavekDoslych(IEnumerable<int> KliceObjenavekKNacteni, ref string textChyby, int? zeskladu = null)
        {
            // All the work is done by the validation object. When DejValidace returns null,
            // nothing happens and textChyby is left as passed in.
            var val = this.DejValidace<DodaciListValidace>();
            val?.NactiPohybyZObjednavekDoslych(this, KliceObjenavekKNacteni, ref textChyby, zeskladu);
        }

        /// <summary>
        /// Načte pohyby produktu pro více dokladů
        /// </summary>
        /// <param name="kliceObjenavekKNacteni" cref="IEnumerable{int}"></param>
        /// <param name="textChyby" cref="string"></param>
        public void NactiPohybyZPrijemek(IEnumerable<int> kliceObjenavekKNacteni, ref string textChyby)
        {
            // Any exception is logged and swallowed. Lines merged before the failure stay on the
            // note, and textChyby is never written here.
            try
            {
                // This query stays deferred. It is run once by the loop below and again by
                // FirstOrDefault inside it, both times ordered by line number.
                var pohyby = Session.Query<PohybProduktu>().Where(x => kliceObjenavekKNacteni.Contains(x.Doklad.Oid)).OrderBy(x => x.CisloRadku);

                // The reservation object is created lazily on the first line that has a product,
                // so source documents with no product lines never create one.
                BLRezervace _slSklObj = null;

                foreach (var radek in pohyby.Where(x => x.Produkt != null))
                {
                    if (_slSklObj == null)
                    {
                        _slSklObj = BLRezervace.DejBLRezervaci(Space, (Doklad)null);
                        // Stock cards are loaded once, for the document of the first line by line
                        // number, even if that line has no product or the keys name several
                        // documents.
                        _slSklObj.NactiSkladoveKartyProDoklad(pohyby.FirstOrDefault()?.Doklad);
                    }


                    PohybProduktu novypohyb;
                    // A source line merges into an existing line of this note with the same
                    // product and series, compared by Oid; two missing series count as equal. For
                    // example, receipt lines for product A with no series and quantities 3 and 2
                    // end up as one line with 5.
                    var stejnyPohyb = PohybyProduktu.FirstOrDefault(x =>
                                        x.Produkt?.Oid == radek.Produkt?.Oid
                                          && x.Serie?.Oid == radek.Serie?.Oid
                        );

                    if (stejnyPohyb == null)
                    {
                        // A new line takes warehouse, product, both texts and series from the
                        // source line. Its quantity is added below in the same way as for a reused
                        // line.
                        novypohyb = new PohybProduktu(Session);
                        PohybyProduktu.Add(novypohyb);
                        novypohyb.Sklad = radek.Sklad;
                        novypohyb.Produkt = radek.Produkt;
                        novypohyb.Text1 = radek.Text1;
                        novypohyb.Text2 = radek.Text2;
                        novypohyb.Serie = radek.Serie;
                    }
                    else
                    {
                        novypohyb = stejnyPohyb;
                    }

                    novypohyb.Mnozstvi += radek.Mnozstvi;

                }


            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
            }

        }


        public void VytvorVratku(int KlicPuvodnihoDL, ref string textChyby)
        {
            DodaciList idlist = null;
            // Only top-level lines are copied: a line with no set parent, or the set head that
            // points to itself. Component lines inside a set are skipped.
            foreach (var radek in Session.Query<PohybProduktu>().Where(x => x.Doklad.Oid == KlicPuvodnihoDL)
            .OrderBy(x => x.CisloRadku).Where(x => x.RadekSady == null || x.RadekSady == x))
            {
                // Header data is taken once, from the first line whose document is a delivery
                // note. Later lines only add rows.
                if (radek.Doklad is DodaciList && idlist == null)
                {
                    idlist = (DodaciList)radek.Doklad;
                    Subjekt = idlist.Subjekt;
                    PravniSubjektJmeno = idlist.PravniSubjektJmeno;
                    PravniSubjektJmeno2 = idlist.PravniSubjektJmeno2;
                    ProvozovnaJmeno = idlist.ProvozovnaJmeno;

                    ZkopirujSidloZ(idlist);

                    // When the original used a shared delivery address only the flag is copied.
                    // Otherwise each address field is copied one by one into this note's own
                    // address.
                    if (idlist.DodaciAdresaShodna)
                        DodaciAdresaShodna = idlist.DodaciAdresaShodna;
                    else
                    {
                        DodaciAdresaShodna = false;
                        ProvozovnaAdresa.Adresat1 = idlist.ProvozovnaAdresa.Adresat1;
                        ProvozovnaAdresa.Adresat2 = idlist.ProvozovnaAdresa.Adresat2;
                        ProvozovnaAdresa.Ulice = idlist.ProvozovnaAdresa.Ulice;
                        ProvozovnaAdresa.PSC = idlist.ProvozovnaAdresa.PSC;
                        ProvozovnaAdresa.Obec = idlist.ProvozovnaAdresa.Obec;
                        ProvozovnaAdresa.Zeme = idlist.ProvozovnaAdresa.Zeme;
                        ProvozovnaAdresa.Telefon = idlist.ProvozovnaAdresa.Telefon;
                        ProvozovnaAdresa.Email = idlist.ProvozovnaAdresa.Email;
                    }
                    Cenik = idlist.Cenik;
                    ZpusobDodani = idlist.ZpusobDodani;
                    ProvozovnaKontaktniOsoba = idlist.ProvozovnaKontaktniOsoba;
                    ProvozovnaKontaktniEmail = idlist.ProvozovnaKontaktniEmail;
                    ProvozovnaKontaktniJmeno = idlist.ProvozovnaKontaktniJmeno;
                    ProvozovnaKontaktniTelefon = idlist.ProvozovnaKontaktniTelefon;
                    HS_Obj = idlist.HS_Obj;
                    JsouCenySDPH = idlist.JsouCenySDPH;
                    DUZP = idlist.DUZP;
                }

                // Each copied line reverses the original quantity; for example, 4 pieces become
                // -4. Price, discounts, VAT group and cost-allocation fields are kept unchanged.
                PohybProduktu dodPLpohyb = new PohybProduktu(Session);
                PohybyProduktu.Add(dodPLpohyb);

                dodPLpohyb.NeskladovyPohyb = radek.NeskladovyPohyb;
                dodPLpohyb.Sklad = radek.Sklad;
                dodPLpohyb.DP = radek.DP;
                dodPLpohyb.Produkt = radek.Produkt;
                dodPLpohyb.SkupinaDPH = radek.SkupinaDPH;
                dodPLpohyb.Serie = radek.Serie;
                dodPLpohyb.Mnozstvi = -radek.Mnozstvi;
                dodPLpohyb.CenaVynos = radek.CenaVynos;
                dodPLpohyb.Sleva = radek.Sleva;
                dodPLpohyb.Sleva2 = radek.Sleva2;
                dodPLpohyb.Stredisko = radek.Stredisko;
                dodPLpohyb.Cinnost = radek.Cinnost;
                dodPLpohyb.Zakazka = radek.Zakazka;
                dodPLpohyb.Stroj = radek.Stroj;
            }

            // PuvodniDL stays null when the key matched no lines. The totals are recalculated
            // once, after every line has been added.
            PuvodniDL = idlist;
            PrepoctiDoklad();
        }


        public RadekBankovnihoDokladu dejRadekUhradyZalohyBankou()
        {
            RadekBankovnihoDokladu UhradaZaloh = null;
            List<int> kliceObj = new List<int>();


            // Lines are walked to reach the received orders behind their requests. The balance
            // item of each advance is collected once, even when several lines share an order.
            foreach (var p in this.PohybyProduktu.OrderBy(x => x.CisloRadku))
            {
                if (p?.Pozadavek?.Doklad is ObjednavkaDosla oda)
                    foreach (var zaloha in oda.Zalohy)
                    {
                        var ps = zaloha?.PolozkaSalda;
                        if (ps != null && !kliceObj.Contains(ps.Oid))
                            kliceObj.Add(ps.Oid);

                    }
            }

            // The query runs only when at least one advance balance item was found; otherwise the
            // method returns null. Among incoming bank lines with an IBAN, the one with the
            // largest amount is chosen. For example, payments of 1000 and 500 give the 1000 line.
            if (kliceObj.Count > 0)
            {
                UhradaZaloh = Session.Query<RadekBankovnihoDokladu>().Where(x => kliceObj.Contains(x.PolozkaSalda.Oid) && x.Strana == StranaBankovniTransakceEnum.Příjem
                    && x.IBAN != null).OrderByDescending(x => x.Castka).FirstOrDefault();
            }

            return UhradaZaloh;
        }


        public static async Task OznacDLJakoOdeslanyDopravci(BalikoBot.Carriers carrierId, int vydejniMistoOid)
        {
            using (var s = SupervisorCore.GetSession())
            {
                // This query is deferred: Any, Contains and string.Join each run it again. It
                // selects notes not yet exported that have a package for the given carrier at the
                // given dispatch point.
                var oids = s.Query<DodaciList>()
                    .Where(x => !x.VyexportovanoPreprSpol && x.Balikobot.Any(y => (int)y.CarrierBalikobot == (int)carrierId)
                    && x.VydejniMisto.Oid == vydejniMistoOid)
                    .Select(x => x.Oid);

                if (oids.Any())
                {
                    // ToArray runs this lookup before the update. After the update the same filter
                    // on the export flag would match no notes, so the order of these steps
                    // matters.
                    var objednavkyCIDs = s.Query<PozadavekNaProdukt>()
                        .Where(x => oids.Contains(x.DodanoRadek.Doklad.Oid))
                        .Select(x => x.Doklad.Oid).ToArray().Distinct();
                    // The export flag is set with a direct SQL update on the table rather than
                    // through the objects.
                    s.ExecuteNonQuery($"update DodaciList set {nameof(VyexportovanoPreprSpol)} = 1 where Oid in ({string.Join<int>(",", oids)})");

                    // Orders are refreshed one after another; each call is awaited before the next
                    // starts.
                    foreach (var cid in objednavkyCIDs)
                    {
                        await ObjednavkaDoslaValidace.AktualizujMallPartneraAsync(cid);
                    }
                }

             
            }
        }


        /// <summary>
        /// Pro všechna výdejní místa s účtem Balíkobot odešle data dopravcům.
        /// </summary>
        /// <returns></returns>
        [GodFunction]
        public static async Task AutomatOdeslatDataprepravci()
        {
            try
            {
                // The wait window is closed in the finally block, whether sending succeeds or
                // fails.
                SupervisorCore.ShowWaitWindow("Odesílám zásilky přepravcům ...", null);
                using (var prostor = new DatovyProstor("Odeslat data přepravcům"))
                {
                    // Only dispatch points with a Balikobot user name take part. Each one gets its
                    // own factory, disposed after all carriers are done.
                    var vydejnaMista = prostor.Query<VydejniMisto>().Where(x => !string.IsNullOrEmpty(x.BalikobotAPIUserName));
                    foreach (var vm in vydejnaMista)
                    {
                        using (var balikfact = new BalikobotFactory(vm))
                        {
                            // Every carrier value is tried. If the client or its Order2 task comes
                            // back null, that carrier is skipped and no notes are marked.
                            foreach (BalikoBot.Carriers carrier in Enum.GetValues(typeof(BalikoBot.Carriers)))
                            {
                                var a = balikfact?.GetClient(carrier)?.Order2();
                                if (a != null)
                                {
                                    await a;
                                    // Notes are marked only after the send task has completed, and
                                    // only for a dispatch point with a positive Oid.
                                    if (vm.Oid > 0)
                                    {
                                        await OznacDLJakoOdeslanyDopravci(carrier, vm.Oid);
                                    }
                                }

                            }

                        }
                    }


                }
            }
            catch (Exception ex)
            {

                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Potřebuji udělat drop vyexportace s packages Balikobot object
        /// </summary>
        /// <param name="dl"></param>
        /// <returns></returns>
        public static async Task PredejDopravciDrop(IAXDataDescription dl)
        {
            try
            {
                // The note is reloaded by key in a separate data space, so the save below covers
                // only changes made here.
                using (var prostor = new DatovyProstor<DodaciList>("balikobotdrop"))
                {
                    var dodak = await prostor.Session.GetObjectByKeyAsync<DodaciList>(dl.Key);

                    // A withdrawal is attempted only when the note has parcels, some Balikobot
                    // user name is set (test or production, since they are concatenated), and at
                    // least one package still has a carrier ID.
                    if (dodak.PocetBaliku > 0)
                    {
                        if (!string.IsNullOrWhiteSpace(dodak.VydejniMisto?.BalikobotAPIUserNameTEST + dodak.VydejniMisto?.BalikobotAPIUserName))
                        {

                            if (dodak.Balikobot.Any(x => x.PackageID > 0))
                            {
                                using (var balikfact = new BalikobotFactory(dodak.VydejniMisto))
                                {
                                    BalikoBotClient bbc = null;
                                    // The client is chosen by the carrier type of the delivery
                                    // method. A type not listed leaves bbc null, and then nothing
                                    // is sent or saved.
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.GLS) bbc = balikfact.GlsClient;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.Zásilkovna) bbc = balikfact.ZasilkovnaClient;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.DPD) bbc = balikfact.DpdClient;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.Česká_Pošta) bbc = balikfact.CpClient;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.Geis) bbc = balikfact.GeisClient;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.PPL) bbc = balikfact.PplClient;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.Kurier123) bbc = balikfact.Kurier123Client;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.FOFR) bbc = balikfact.FOFRClient;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.Schenker) bbc = balikfact.SchenkerClient;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.SDS) bbc = balikfact.SDSClient;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.QDL) bbc = balikfact.QDLClient;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.SPS) bbc = balikfact.SPSClient;



                                    if (bbc != null)
                                    {

                                        bool vseok = true;
                                        // Every package that still has a carrier ID is withdrawn
                                        // in one request; each result is matched to its package by
                                        // position, and the first non-200 status decides the
                                        // outcome for the whole note.
                                        var packages = dodak.Balikobot.OrderByDescending(x => x.Oid).Where(x => x.PackageID > 0);
                                        var poradi = packages.ToArray();
                                        // A missing result counts as status 0, so it is never
                                        // taken as a success.
                                        var vysledky = (await bbc.Drop(poradi.Select(x => x.PackageID).ToArray())).Select(x => x?.Status ?? 0).ToArray();
                                        // The first non-200 result decides the status; an empty
                                        // result list gives 0. For example, [200, 404] gives 404,
                                        // [200, 200] gives 200, and [] gives 0.
                                        var status = vysledky.Where(x => x != 200).DefaultIfEmpty(vysledky.Length > 0 ? 200 : 0).First();

                                        // Each package whose result is 200 has its carrier ID, label,
                                        // tracking link, carrier and status cleared and its change
                                        // time set to one shared timestamp, so it can be submitted
                                        // again later.
                                        if (vysledky.Contains(200))
                                        {
                                            var now = DateTime.Now;
                                            // Results are matched to packages by index. Packages
                                            // beyond the length of the result list are left
                                            // untouched.
                                            foreach (var bb in poradi.Where((x, i) => i < vysledky.Length && vysledky[i] == 200))
                                            {
                                                //                                                200  OK
                                                //260  partial_content Částečně úspěšný požadavek v rámci vícekusové zásilky
                                                //400  BAD_REQUEST Více než 1 balík s daným ID ve vícekusové zásilce
                                                //401  UNAUTHORIZED nelze odmazat, balík není ve zpracování
                                                //402  balík s daným ID nelze odmazat. Důvod: Je z vícekusové zásilky, ale požadavek neobsahuje všechny balíky a data z původní objednávky.
                                                //403  Balík ze vícekusové zásilky neodmazán, protože, není posledním balíkem
                                                //404  balík s daným ID buďto neexistuje, nebo byl již odeslán
                                                //406  balík s daným ID je vešpatném formátu nebo tam chybějí data
                                                bb.PackageID = 0;
                                                bb.LabelURL = null;
                                                bb.TrackURL = null;
                                                bb.CarrierID = null;
                                                bb.Status = null;
                                                bb.DatumZmenyStavu = now;
                                            }
                                        }
                                        if (status != 200)
                                        {
                                            // The package list is the deferred query filtered on
                                            // PackageID > 0. Because successful packages were
                                            // cleared just above, the message names only the IDs
                                            // still set.
                                            string ress = "Chyba balíkobot";
                                            if (status == 404)
                                            {
                                                ress = "Balík s daným ID buďto neexistuje, nebo byl již odeslán ke svozu.";
                                                SupervisorCore.ShowDialogMessage(ress + " (packageid = " + string.Join(", ", packages.Select(x => x.PackageID)) + ")");
                                            }
                                            else if (status == 402)
                                            {
                                                ress = "Balík s daným ID nelze odmazat, protože je z vícekusové zásilky a požadavek neobsahuje všechny její ID. Tato chyba platí jen pro Uloženku.";
                                                SupervisorCore.ShowDialogMessage(ress + " (packageid = " + string.Join(", ", packages.Select(x => x.PackageID)) + ")");
                                            }
                                            else if (status == 403)
                                            {
                                                ress = "Balík s daným ID nelze odmazat, protože je z vícekusové zásilky a není posledním balíkem.";
                                                SupervisorCore.ShowDialogMessage(ress + " (packageid = " + string.Join(", ", packages.Select(x => x.PackageID)) + ")");
                                            }
                                            else if (status == 406)
                                            {
                                                ress = "Balík s daným ID je vešpatném formátu nebo tam chybějí data.";
                                                SupervisorCore.ShowDialogMessage(ress + " (packageid = " + string.Join(", ", packages.Select(x => x.PackageID)) + ")");
                                            }
                                            else
                                            {
                                                SupervisorCore.ShowDialogMessage(ress + " (packageid = " + string.Join(", ", packages.Select(x => x.PackageID)) + ")");
                                            }

                                            vseok = false;
                                        }

                                        // Only when every result was 200 is the note marked as not
                                        // exported and its transport number cleared.
                                        if (vseok)
                                        {

                                            dodak.VyexportovanoPreprSpol = false;
                                            dodak.CisloPrepravy = null;
                                        }

                                        // The save runs whatever the status, so packages cleared
                                        // after a partial success are stored. A failed save throws
                                        // into the handler below.
                                        if (!prostor.Save()) throw prostor.Exception;
                                    }
                                }

                            }


                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from adding packages are shown together, one message per line, and also
                // logged. Any other exception is shown only.
                if (ex is BalikoBotAddException ex2)
                {
                    SupervisorCore.ShowDialogMessage(string.Join(Environment.NewLine, ex2.Errors.Select(x => x.Message)));
                    SupervisorCore.LogException(ex);
                }
                else
                    SupervisorCore.ShowException(ex);
            }
        }
    }
}
