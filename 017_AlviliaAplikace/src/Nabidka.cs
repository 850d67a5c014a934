/*
 * Models an offer document and the rules around it. Nabidka holds a state record, winner fields, a
 * collection of offer lines and several computed aliases. Its methods approve, rework or cancel
 * the offer, recompute totals from lines and work requests, and fill the header and lines from
 * incoming orders. NabidkaRights makes the product requests read-only once the offer is ordered or
 * cancelled. NabidkaValidace reacts to property changes: it keeps the approval flags in step,
 * dates the offer from its template, asks the user before refilling prices or VAT groups, and
 * creates lines from a template.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("Nabídka")]
    [Zkratka("NA")]
    public class Nabidka : Doklad
    {
        public Nabidka(Session session) : base(session) { }
        public Nabidka(AXSpace dataSpace) : base(dataSpace) { }

        /// <summary>
        /// Member names returned in a fixed order, with the lines (Radky) last, after the customer,
        /// price list, currency and header amounts.
        /// </summary>
        public override string[] DejPoradiKopirovanychClenu()
        {
            return new string[] { "Subjekt", "Cenik", "Mena", "MistoPlneni", "CastkaBezDPH", "CastkaDPH", "CastkaZaokrouhleni", "Radky" };
        }

        /// <summary>
        /// The stored state record; the SystemovyStav alias below is read through it.
        /// </summary>
        StavNabidky _Stav;
        [AXBindable("Stav")]
        [NeKopirovat]
        public StavNabidky Stav
        {
            get => GetMemberValue(nameof(Stav), ref _Stav);
            set => SetMemberValue(nameof(Stav), value, ref _Stav);
        }
        /// <summary>
        /// The alias yields -1 while Stav is null and the state record's own system state
        /// otherwise. The setter works the other way: Neurčeno clears Stav, and any other value
        /// picks a state record that carries it. If no such record exists in the session, nothing
        /// changes.
        /// </summary>
        [AXBindable("Systémový stav")]
        [PersistentAlias("Iif(Stav is null,-1,Stav.SystemovyStav)")]
        public SystemoveStavNabidkyEnum SystemovyStav
        {
            get => AXEvaluateAlias<SystemoveStavNabidkyEnum>();
            set
            {
                if (value == SystemoveStavNabidkyEnum.Neurčeno)
                {
                    this.Stav = null;
                }
                else
                {
                    // When several state records share the same system state, the first one the
                    // query returns is taken.
                    StavNabidky stav = Session.Query<StavNabidky>().FirstOrDefault(x => x.SystemovyStav == value);
                    if (stav != null)
                    {
                        Stav = stav;
                        // Clears cached values so that the next read of the alias reflects the new
                        // Stav rather than an earlier result.
                        ResetCachedValues();
                    }
                }
            }
        }

        string _Vyhodnoceni;
        [AXBindable("Vyhodnocení")]
        public string Vyhodnoceni
        {
            get => GetMemberValue(nameof(Vyhodnoceni), ref _Vyhodnoceni);
            set => SetMemberValue(nameof(Vyhodnoceni), value, ref _Vyhodnoceni);
        }

        decimal _ViteznaCena;
        [AXBindable("Vítězná cena")]
        public decimal ViteznaCena
        {
            get => GetMemberValue(nameof(ViteznaCena), ref _ViteznaCena);
            set => SetMemberValue(nameof(ViteznaCena), value, ref _ViteznaCena);
        }

        string _ViteznaFirma;
        [AXBindable("Vítězná firma")]
        public string ViteznaFirma
        {
            get => GetMemberValue(nameof(ViteznaFirma), ref _ViteznaFirma);
            set => SetMemberValue(nameof(ViteznaFirma), value, ref _ViteznaFirma);
        }

        Subjekt _ViteznySubjekt;
        [AXBindable("ViteznySubjekt")]
        public Subjekt ViteznySubjekt
        {
            get => GetMemberValue(nameof(ViteznySubjekt), ref _ViteznySubjekt);
            set => SetMemberValue(nameof(ViteznySubjekt), value, ref _ViteznySubjekt);
        }

        Sklad _defaultSklad;
        /// <summary>
        /// NonPersistent: kept only in memory on this object and not stored with the offer.
        /// </summary>
        [AXBindable("defaultSklad"), NonPersistent]
        public Sklad defaultSklad
        {
            get => GetMemberValue(nameof(defaultSklad), ref _defaultSklad);
            set => SetMemberValue(nameof(defaultSklad), value, ref _defaultSklad);
        }

        FormaPredaniEnum? _FormaPredani;
        [AXBindable("Předání")]
        public FormaPredaniEnum? FormaPredani
        {
            get => GetMemberValue(nameof(FormaPredani), ref _FormaPredani);
            set => SetMemberValue(nameof(FormaPredani), value, ref _FormaPredani);
        }

        /// <summary>
        /// Returns true in every case. Setting Schvaleni is picked up in NabidkaValidace.OnChanged,
        /// which derives Schvaleno from it; a change of Schvaleno in turn clears JeRozpracovan.
        /// </summary>
        public bool Schvalit(ref string chyby)
        {
            bool vysledek = true;

            this.Schvaleni = SchvaleniDokladuEnum.Schváleno;

            return vysledek;
        }
        /// <summary>
        /// Goes through the SystemovyStav setter, so Neurčeno sets Stav to null and the offer is
        /// left with no state record. Returns true in every case.
        /// </summary>
        public bool Prepracovat(ref string chyby)
        {
            bool vysledek = true;

            this.SystemovyStav = SystemoveStavNabidkyEnum.Neurčeno;

            return vysledek;
        }

        /// <summary>
        /// Lines that already point to an order document (ObjednanoDoklad) keep their state, and
        /// all other lines are marked cancelled. An offer with no lines gets one new line with the
        /// text "Storno" that carries the cancellation. Returns true in every case.
        /// </summary>
        public override bool Stornovat(ref string chyby, bool stornozaloh = true)
        {
            bool result = true;

            bool jeNejakyRadkaZJiz = false;
            //To nemuselo když měli mít storno celou danou nabídku tak se řádky zašouvaj dál a do pole stornovaného nemůžeme zapsat stornování,
            //proto je strono ještě i v řádku (VIZ. nerealzováno v nabídce)
            foreach (RadekNabidky radek in this.Radky)
            {
                // Set on the first pass of the loop, so after the loop it only tells whether the
                // offer has any lines at all.
                jeNejakyRadkaZJiz = true;
                if (radek.ObjednanoDoklad== null)
                {
                    radek.Stornovano = true;
                }
            }
            if (!jeNejakyRadkaZJiz)
            {
                RadekNabidky radek = new RadekNabidky(Session);
                Radky.Add(radek);
                radek.Text1 = "Storno";
                radek.Stornovano = true;
            }


            return result;
        }

        Priorita _Priorita;
        [AXBindable("Priorita2")]
        public Priorita Priorita
        {
            get => GetMemberValue(nameof(Priorita), ref _Priorita);
            set => SetMemberValue(nameof(Priorita), value, ref _Priorita);
        }

        /// <summary>
        /// Yields null when Mnozstvi is 0. Otherwise it counts the product requests for stock items
        /// that already have a delivery line.
        /// </summary>
        [AXBindable("Dodáno položek"), PersistentAlias("Iif(Mnozstvi = 0, null, PozadavkyNaProdukt[Produkt.JeSkladovaPolozka and DodanoRadek is not null].Count())")]
        public int PolozekDodano
        {
            get => AXEvaluateAlias<int>();
        }

        /// <summary>
        /// Sums DodanoMnozstvi over the product requests for stock items only; requests for
        /// non-stock products are left out.
        /// </summary>
        [AXBindable("Objednáno"), PersistentAlias("PozadavkyNaProdukt[Produkt.JeSkladovaPolozka].Sum(DodanoMnozstvi)")]
        public double ObjednanoMnozstvi
        {
            get => AXEvaluateAlias<double>();
        }

        const string collectionRadky = nameof(Radky);
        [Association("Nabidka-NabidkyProduktu"), AXBindable("Řádky"), PevnaVazba]
        public XPCollection<RadekNabidky> Radky
        {
            get
            {
                return GetCollection<RadekNabidky>(collectionRadky);
            }
        }

        /// <summary>
        /// The line numbered 1 of this offer; ^.Oid refers to the outer object, that is, this
        /// offer.
        /// </summary>
        [AXBindable("Řádek"), PersistentAlias("[<RadekNabidky>][Nabidka.Oid=^.Oid and CisloRadku=1].Single()")]
        public RadekNabidky Radek
        {
            get
            {
                return AXEvaluateAlias<RadekNabidky>();
            }
        }

        bool _Nerealizovano;
        [AXBindable("Nerealizováno")]
        [NeKopirovat]
        public bool Nerealizovano
        {
            get => GetMemberValue(nameof(Nerealizovano), ref _Nerealizovano);
            set => SetMemberValue(nameof(Nerealizovano), value, ref _Nerealizovano);
        }

        /// <summary>
        /// In detailed mode each line's Text1, Produkt, Serie, Text2 and Poznamka are added to the
        /// base objects. Union drops duplicates by default equality, so a product used on three
        /// lines appears once. In non-detailed mode only the base list is returned.
        /// </summary>
        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            if (detailni)
            {

                var xpCollection = Radky;

                return base.DejObjektyKlicovychSlov(detailni)
                    .Union(xpCollection.Select(x => x.Text1))
                    .Union(xpCollection.Select(x => x.Produkt))
                    .Union(xpCollection.Select(x => x.Serie))
                    .Union(xpCollection.Select(x => x.Text2))
                    .Union(xpCollection.Select(x => x.Poznamka))
                    .ToList();
            }
            return base.DejObjektyKlicovychSlov(detailni);
        }

        /// <summary>
        /// Amounts before and after discount come from the lines only. Net and VAT also include the
        /// work requests. Example: lines with net 100 and 200 and gross 121 and 242 give
        /// CastkaBezDPH 300 and CastkaDPH 63. One work request with net revenue 50 and gross 60.5
        /// raises these to 350 and 73.5.
        /// </summary>
        public override void PrepoctiDoklad()
        {
            CastkaPredSlevou = Radky.Sum(p => p.CastkaPredSlevou);
            CastkaPoSleve = Radky.Sum(p => p.Castka);
            CastkaBezDPH = Radky.Sum(x => x.CastkaBezDph);
            CastkaDPH = Radky.Sum(x => x.CastkaSDph - x.CastkaBezDph);
            if (PozadavkyNaPraci.Count() > 0)
            {
                CastkaBezDPH += PozadavkyNaPraci.Sum(x => x.CastkaVynosBezDph);
                CastkaDPH += PozadavkyNaPraci.Sum(x => x.CastkaVynosSDph - x.CastkaVynosBezDph);
            }
        }

        /// <summary>
        /// Reads the product requests of the documents whose Oid is in the key list, in order of
        /// document number and then line number, skipping those with no product. The first one
        /// fills the header. Requests are merged into lines by product. Messages go to textChyby,
        /// where a later message replaces an earlier one.
        /// </summary>
        public void NactiPohybyZObjednavekDoslych(IEnumerable<int> KliceObjenavekKNacteni, ref string textChyby)
        {
            Torravio.Framework.SupervisorCore.ShowWaitWindow("Načítám podklady k vyskladnění");

            // Change events of the lines stay suspended while many lines are added and edited;
            // they are resumed after the catch.
            Radky.SuspendChangedEvents();
            try
            {
                bool jePrvniDoklad = true;
                //tady kontrolujeme, aby na jeden doklad nebyly požadavky od různých odběratelů, rozdílné ceny a podobně. Protože pokud se to povolí,
                //tak se to chová špatně a je potřeba to obkecat.

                foreach (var radek in Session.Query<PozadavekNaProdukt>().Where(x => KliceObjenavekKNacteni.Contains(x.Doklad.Oid)).OrderBy(x => x.Doklad.Cislo).ThenBy(x => x.CisloRadku).Where(x => x.Produkt != null))
                {
                    // The header branch runs for the first request, and again for later ones while
                    // PravniSubjekt is still null. Only an ObjednavkaDosla copies header data.
                    if (PravniSubjekt == null || jePrvniDoklad)
                    {
                        if (radek.Doklad is ObjednavkaDosla)
                        {
                            ObjednavkaDosla objednavka = (ObjednavkaDosla)radek.Doklad;
                            objednavka.Rozdelit = false;// odškrtnu i u objednávky, aby si to dosplávala tento doklad, jinak se mi totiž na objednávce nastaví rozděleno = skrtnuto a doklad se pak nepropíše na správný odkaz.

                            // NacitaniObjednavky is raised only around the header copy below and
                            // lowered at the end of this block.
                            DodaciListValidace dscdf = DejValidace<DodaciListValidace>();
                            if (dscdf != null)
                                dscdf.NacitaniObjednavky = true;


                            this.Subjekt = objednavka.Subjekt;

                            this.PravniSubjektJmeno = objednavka.PravniSubjektJmeno;
                            this.PravniSubjektJmeno2 = objednavka.PravniSubjektJmeno2;

                            this.ProvozovnaJmeno = objednavka.ProvozovnaJmeno;

                            this.ZkopirujSidloZ(objednavka);

                            // A delivery-note template decides separately whether the footer and
                            // the header text are taken from the order.
                            if(Sablona is SablonaDodaciList sbl)
                            {
                                if (sbl.PrebiratZapatiZOD) Zapati = objednavka.Zapati;
                                if (sbl.PrebiratZahlaviZOD) Zahlavi = objednavka.Zahlavi;
                            }

                            // When the order's delivery address matches, only the flag is copied;
                            // otherwise each address field is copied one by one.
                            if (objednavka.DodaciAdresaShodna)
                            {
                                this.DodaciAdresaShodna = true;
                            }
                            else
                            {
                                this.DodaciAdresaShodna = false;
                                this.ProvozovnaAdresa.Adresat1 = objednavka.ProvozovnaAdresa.Adresat1;
                                this.ProvozovnaAdresa.Adresat2 = objednavka.ProvozovnaAdresa.Adresat2;
                                this.ProvozovnaAdresa.Ulice = objednavka.ProvozovnaAdresa.Ulice;
                                this.ProvozovnaAdresa.PSC = objednavka.ProvozovnaAdresa.PSC;
                                this.ProvozovnaAdresa.Obec = objednavka.ProvozovnaAdresa.Obec;
                                this.ProvozovnaAdresa.Zeme = objednavka.ProvozovnaAdresa.Zeme;
                                this.ProvozovnaAdresa.ExterniIdProvozovny = objednavka.ProvozovnaAdresa.ExterniIdProvozovny;
                            }

                            this.Cenik = objednavka.Cenik;

                            this.ZpusobDodani = objednavka.ZpusobDodani;
                            this.ZpusobUhrady = objednavka.ZpusobUhrady;

                            this.ProvozovnaKontaktniOsoba = objednavka.ProvozovnaKontaktniOsoba;
                            this.ProvozovnaKontaktniEmail = objednavka.ProvozovnaKontaktniEmail;
                            this.ProvozovnaKontaktniJmeno = objednavka.ProvozovnaKontaktniJmeno;
                            this.ProvozovnaKontaktniTelefon = objednavka.ProvozovnaKontaktniTelefon;

                            this.ObchodniZastupce = objednavka.ObchodniZastupce;

                            this.DopravniDispozice = objednavka.DopravniDispozice;

                            this.HS_Obj = objednavka.HS_Obj;

                            this.Mena = objednavka.Mena;

                            // A contract already set on this offer is kept when the order has
                            // none.
                            if (objednavka.Zakazka != null)
                            {
                                this.Zakazka = objednavka.Zakazka;
                            }

                            if (dscdf != null)
                                dscdf.NacitaniObjednavky = false;

                        }
                    }
                    else if (this.PravniSubjekt != radek.Doklad.PravniSubjekt)
                    {
                        // A request from an order with a different customer is skipped entirely;
                        // no line is created or updated for it.
                        textChyby = String.Format("U objednávky {0} je jiný odběratel", radek.Doklad);
                        continue;
                    }

                    if (JsouCenySDPH != radek.Doklad.JsouCenySDPH) // kontrola jestli - bereme cenu od od (a to je zda-s nebo bez dph) - nutné konzistentní ceny
                    {
                        // The first request sets this offer's VAT-inclusive mode. A later mismatch
                        // only sets the message, and that request is still merged into the lines.
                        if (jePrvniDoklad)
                        {
                            JsouCenySDPH = radek.Doklad.JsouCenySDPH;
                        }
                        else
                        {
                            textChyby = "Rozdílné způsoby výpočtu DPH";
                        }
                    }


                    // From here on, the header branch runs only while PravniSubjekt is null.
                    jePrvniDoklad = false;

                    // Matching is by product Oid, so each product ends up on one line. Quantity,
                    // texts, series and VAT group come from the first request for that product.
                    var radekNabidka = Radky.FirstOrDefault(x => x.Produkt?.Oid == radek.Produkt?.Oid);
                    if (radekNabidka == null)
                    {
                        radekNabidka = new RadekNabidky(Session);
                        Radky.Add(radekNabidka);

                        radekNabidka.Produkt = radek.Produkt;
                        radekNabidka.Text1 = radek.Text1;
                        radekNabidka.Text2 = radek.Text2;
                        radekNabidka.Poznamka = radek.Poznamka;

                        if (radek.Serie != null)
                        {
                            radekNabidka.Serie = radek.Serie;
                        }

                        if (radek.Produkt?.JeSkladovaPolozka == true)
                        {
                            radekNabidka.Mnozstvi = radek.PotvrzeneMnozstvi;
                        }
                        else
                        {
                            radekNabidka.Mnozstvi = radek.PotvrzeneMnozstvi;
                        }

                        radekNabidka.SkupinaDPH = radek.SkupinaDPH;
                    }
                    // These values are overwritten for new and existing lines alike. Example: two
                    // requests for one product priced 10 and then 12 give a single line with price
                    // 12.
                    radekNabidka.Cena = radek.CenaVynos;
                    radekNabidka.Sleva = radek.Sleva;
                    radekNabidka.Sleva2 = radek.Sleva2;
                    radekNabidka.Castka = radek.CastkaVynos;
                    radekNabidka.Poznamka = radek.Poznamka;
                }
            }
            catch (Exception ex)
            {
                // The exception is shown and not rethrown; lines added before it stay on the
                // offer.
                SupervisorCore.ShowException(ex);
            }
            // Runs after the catch, so the wait window is hidden and line events resumed whether
            // or not an exception was caught.
            Torravio.Framework.SupervisorCore.HideWaitForm();
            Radky.ResumeChangedEvents();
        }
    }

    [AXProxy(typeof(Nabidka))]
    public class NabidkaMetadata : DokladMetadataBase<Nabidka>
    {
        /// <summary>
        /// Returns only Nabidka, whatever property name is passed.
        /// </summary>
        public override IList<Type> GetAssignableDataTypes(string propertyName = null)
        {
            return [
            typeof(Nabidka),
            ];
        }
    }

    [AXProxy(typeof(Nabidka))]
    class NabidkaRights : PravaKDokladu
    {
        public NabidkaRights(AXSpace dataSpace) : base(dataSpace) { }

        /// <summary>
        /// Only PozadavkyNaProdukt on an offer in state Objednáno or Zrušeno is limited to read
        /// access. Every other property, state or data object gets full rights.
        /// </summary>
        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            RightEnum rte = RightEnum.All;

            if (data is Nabidka nabidka)
            {
                if (propertyName == nameof(nabidka.PozadavkyNaProdukt))
                {
                    if (nabidka.SystemovyStav == SystemoveStavNabidkyEnum.Objednáno || nabidka.SystemovyStav == SystemoveStavNabidkyEnum.Zrušeno)
                    {
                        rte = RightEnum.Read;
                    }
                    else
                    {
                        rte = RightEnum.All;
                    }
                }
            }
            else
            {
                rte = RightEnum.All;
            }

            return rte;
        }
    }

    [AXProxy(typeof(Nabidka))]
    public class NabidkaValidace : DokladValidace<Nabidka>
    {
        public NabidkaValidace(AXSpace dataSpace) : base(dataSpace) { }

        /// <summary>
        /// The same single workflow definition name is returned for every object.
        /// </summary>
        public override IList<string> GetWorkflowDefinitions(AXDataObject data)
        {
            return new List<string> { "NA1" };
        }

        public override void OnChanged(Nabidka data, IAXObjectChangedEventArgs e)
        {
            // Base handling runs first; the rules below add to it.
            base.OnChanged(data, e);

            // Applies only when the data space is determined by Nabidka itself. Approval goes back
            // to undecided, and an unsaved offer is also marked as in progress.
            if (e.BecomeEditable && data.DatovyProstor.UrcujiciTypDatLogiky == typeof(Nabidka))
            {
                data.Schvaleni = SchvaleniDokladuEnum.Nerozhodnuto;
                if (data.IsNew)
                {
                    data.JeRozpracovan = true;
                }
            }

            // Any property change on an unsaved offer sets the acquisition date to today.
            if (e.Reason == Torravio.Framework.IAXObjectChangedReasonEnum.PropertyChanged && data.IsNew)
            {
                data.DatumPorizeni = DateTime.Today;
            }

            // Keeps Schvaleno equal to "Schvaleni is Schváleno"; the next rule then clears
            // JeRozpracovan.
            if (e.PropertyName == nameof(data.Schvaleni))
            {
                data.Schvaleno = data.Schvaleni == SchvaleniDokladuEnum.Schváleno;
            }
            if (e.PropertyName == nameof(data.Schvaleno))
            {
                data.JeRozpracovan = false;
            }

            // Triggers when a non-null price list is set or the VAT-inclusive flag changes. It
            // acts only on a live offer with lines, and only after the user confirms.
            if ((e.PropertyName == nameof(data.Cenik) && data.Cenik != null) || e.PropertyName == nameof(data.JsouCenySDPH))
            {
                if (!data.IsDeleted && data.Radky.Count > 0)
                {
                    if (SupervisorCore.ShowDialogMessage(String.Format("Změnily se podklady ke stanovení ceny.{0}Doplnit znovu ceny v řádcích?", Environment.NewLine), "Změna ceníku",
                        SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.Yes)
                    {
                        // Only a VAT-flag change on an offer without a price list passes the
                        // previous flag value. A price-list change uses the parameterless call.
                        if (e.PropertyName == nameof(data.JsouCenySDPH) && data.Cenik == null && e.OldValue is bool)
                        {
                            data.DoplnProdejniCeny((bool?)e.OldValue);
                        }
                        else
                        {
                            data.DoplnProdejniCeny();
                        }
                    }
                }
            }

            if (e.PropertyName == nameof(data.Subjekt))
            {
                // The customer's payment method is tried first, then its legal subject's. If both
                // are null, the current ZpusobUhrady is kept.
                if ((data.Subjekt?.ZpusobUhrady ?? data.Subjekt?.PravniSubjekt?.ZpusobUhrady) is { } zpusobUhrady)
                {
                    data.ZpusobUhrady = zpusobUhrady;
                }
            }

            if (e.PropertyName == nameof(data.DatumPorizeni))
            {
                if (data.Sablona is SablonaNabidka sablona)
                {
                    // Example: with PlatnostDnu 14, Datum becomes the acquisition date plus 14
                    // days, with the time part dropped.
                    data.Datum = data.DatumPorizeni.Date.AddDays(sablona.PlatnostDnu);
                }
            }

            if (e.PropertyName == nameof(data.PrenesenaDanovaPovinnost) && !data.IsDeleted && data.Radky.Count > 0)
            {
                // One collection of VAT groups is shared by every lookup below.
                var spravneSkupiny = new XPCollection<SkupinaDPH>(data.Session);
                // The user is asked only if at least one product line would get a different VAT
                // group. Lines without a product are never checked or changed.
                if (data.Radky.Where(x => x.Produkt != null).Any(x => SkupinaDPH.DejSkupinuPdpPodleProduktu(x.Produkt, data.PrenesenaDanovaPovinnost, data.MistoPlneni, data.DUZP, spravneSkupiny) != x.SkupinaDPH))
                {
                    if (SupervisorCore.ShowDialogMessage(String.Format("Změnily se podklady pro stanovení DPH.{0}Doplnit znovu skupiny DPH v řádcích?", Environment.NewLine), "Změna DPH",
                        SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.Yes)
                    {
                        foreach (var radek in data.Radky.Where(x => x.Produkt != null))
                        {
                            radek.SkupinaDPH = SkupinaDPH.DejSkupinuPdpPodleProduktu(radek.Produkt, data.PrenesenaDanovaPovinnost, data.MistoPlneni, data.DUZP, spravneSkupiny);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds four names to the base list on each read.
        /// </summary>
        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get
            {
                var list = base.PropertiesToValidate;
                list.AddRange(new string[] {
                    nameof(Nabidka.Schvaleni),
                    nameof(Nabidka.Schvaleno),
                    nameof(Nabidka.PrenesenaDanovaPovinnost),
                    nameof(Nabidka.DatumPorizeni)
                     });
                return list;
            }
        }

        /// <summary>
        /// After the base handling, only a SablonaNabidka template applies. It sets Schvaleno and
        /// raises a change notice for DatumPorizeni. Each template line then becomes a new offer
        /// line. Product, quantity, Text1 and price are copied only when set (non-null, non-zero or
        /// non-blank); otherwise the new line keeps its own values.
        /// </summary>
        public override void NastavHodnotyPodleSablony(Nabidka data)
        {
            base.NastavHodnotyPodleSablony(data);

            if (!(data.Sablona is SablonaNabidka)) return;
            SablonaNabidka sablonaObecna = (SablonaNabidka)data.Sablona;

            if (sablonaObecna != null)
            {
                data.Schvaleno = sablonaObecna.SchvalenoHodnota;
                data.TriggerPropertyChanged(nameof(Nabidka.DatumPorizeni));
                if (sablonaObecna.Radky.Count > 0)
                {
                    foreach (var sablonaRadek in sablonaObecna.Radky)
                    {
                        RadekNabidky nabidkaRadek = new RadekNabidky(data.Session);
                        data.Radky.Add(nabidkaRadek);
                        if (sablonaRadek.Produkt != null)
                        {
                            nabidkaRadek.Produkt = sablonaRadek.Produkt;
                        }

                        if (sablonaRadek.Mnozstvi != 0)
                        {
                            nabidkaRadek.Mnozstvi = sablonaRadek.Mnozstvi;
                        }

                        if (!string.IsNullOrWhiteSpace(sablonaRadek.Text1))
                        {
                            nabidkaRadek.Text1 = sablonaRadek.Text1;
                        }

                        if (sablonaRadek.Cena != 0)
                        {
                            nabidkaRadek.Cena = sablonaRadek.Cena;
                        }
                    }
                }
            }
        }
    }
}
