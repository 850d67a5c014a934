/*
 * Production order document whose PozadavkyNaProdukt lines are split by side into finished
 * products (Vyrobky) and components (Komponenty). Lines can be loaded from received orders, either
 * as whole orders or as chosen order lines. Both paths filter candidates, then
 * NactiRadkyObjednavek locks the source orders, creates one product line per order line, links the
 * order line back to it and fills the header from the first order. Copying skips the base list
 * copy and instead rebuilds only the product lines, fetched into the target session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using Torravio.Shared;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Výrobní příkaz")]
    [Zkratka("VP")]
    public class VyrobniPrikaz : Doklad
    {
        #region definice propertíes
        /// <summary>
        /// Filled in by the validation once every product line is done; whether it is set drives
        /// the order's state.
        /// </summary>
        private DateTime? _DatumDokonceni;
        [AXBindable("Skutečné datum dokončení")]
        public DateTime? DatumDokonceni
        {
            get { return GetMemberValue<DateTime?>(nameof(DatumDokonceni), ref _DatumDokonceni); }
            set { SetMemberValue<DateTime?>(nameof(DatumDokonceni), value, ref _DatumDokonceni); }
        }
        private StavVyrobnihoPrikazu _Stav;
        [AXBindable("Stav")]
        [NeKopirovat]
        public StavVyrobnihoPrikazu Stav
        {
            get { return GetMemberValue<StavVyrobnihoPrikazu>(nameof(Stav), ref _Stav); }
            set { SetMemberValue<StavVyrobnihoPrikazu>(nameof(Stav), value, ref _Stav); }
        }
        private Sklad _NaSklad;
        [AXBindable("Na sklad")]
        public Sklad NaSklad
        {
            get { return GetMemberValue<Sklad>(nameof(NaSklad), ref _NaSklad); }
            set { SetMemberValue<Sklad>(nameof(NaSklad), value, ref _NaSklad); }
        }
        private Sklad _ZeSkladu;
        [AXBindable("Ze skladu")]
        public Sklad ZeSkladu
        {
            get { return GetMemberValue<Sklad>(nameof(ZeSkladu), ref _ZeSkladu); }
            set { SetMemberValue<Sklad>(nameof(ZeSkladu), value, ref _ZeSkladu); }
        }

        private bool _ProduktyBezKusovniku;
        [AXBindable("Produkty bez kusovníku?")]
        public bool ProduktyBezKusovniku
        {
            get { return GetMemberValue<bool>(nameof(ProduktyBezKusovniku), ref _ProduktyBezKusovniku); }
            set { SetMemberValue<bool>(nameof(ProduktyBezKusovniku), value, ref _ProduktyBezKusovniku); }
        }
        private ObjednavkaDosla _ObjednavkaDosla;
        [AXBindable("Objednávka došlá")]
        [NeKopirovat]
        public ObjednavkaDosla ObjednavkaDosla
        {
            get { return GetMemberValue<ObjednavkaDosla>(nameof(ObjednavkaDosla), ref _ObjednavkaDosla); }
            set { SetMemberValue<ObjednavkaDosla>(nameof(ObjednavkaDosla), value, ref _ObjednavkaDosla); }
        }

        /// <summary>
        /// Series of the first product line, or null when there are no product lines; it is not
        /// stored.
        /// </summary>
        [AXBindable("Serie")]
        [NonPersistent]
        public Serie Serie
        {
            get { return Vyrobky.FirstOrDefault()?.Serie; }
        }
        #endregion

        #region definice funkcí propertíes
        /// <summary>
        /// Product-side view of PozadavkyNaProdukt. Alongside the filter it passes a lambda that
        /// sets Strana to Příjem for lines added through this view, which NactiRadkyObjednavek and
        /// ZkopirujSe rely on.
        /// </summary>
        [AXBindable("Výrobky")]
        public XPCollection<PozadavekNaProdukt> Vyrobky
        {
            get { return GetFilteredCollection<PozadavekNaProdukt>(nameof(Vyrobky), PozadavkyNaProdukt, x => x.Strana == DruhPrijemVydejEnum.Příjem, (PozadavekNaProdukt x) => x.Strana = DruhPrijemVydejEnum.Příjem); }
        }
        /// <summary>
        /// Component-side view of the same lines, filtered on Výdej.
        /// </summary>
        [AXBindable("Komponenty")]
        public XPCollection<PozadavekNaProdukt> Komponenty
        {
            get { return GetFilteredCollection<PozadavekNaProdukt>(nameof(Komponenty), PozadavkyNaProdukt, x => x.Strana == DruhPrijemVydejEnum.Výdej, (PozadavekNaProdukt x) => x.Strana = DruhPrijemVydejEnum.Výdej); }
        }
        /// <summary>
        /// Evaluated from the persistent alias: the product with the highest Oid among this
        /// document's lines that match the alias filter.
        /// </summary>
        [AXBindable("První výrobek")]
        [PersistentAlias("[<Produkt>][Oid = [<PozadavekNaProdukt>][Strana=1 and Doklad.Oid=^.^.Oid].Max(Produkt.Oid)].Single()")]
        public Produkt PrvniVyrobek
        {
            get { return AXEvaluateAlias<Produkt>(nameof(PrvniVyrobek)); }
        }
        #endregion definice funkcí propertíes

        public VyrobniPrikaz(Session session) : base(session) { }

        /// <summary>
        /// A production order is never an accounting document.
        /// </summary>
        public override void NastavUcetniDoklad()
        {
            JeUcetniDoklad = false;
        }

        public override void PrepoctiDoklad()
        {
        }

        public void NactiZObjednavekDoslych(IEnumerable<IAXDataDescription> KliceObjenavekKNacteni, ref string textChyby)
        {
            try
            {
                // Keys must be ints; any other key type fails the cast and ends in the catch.
                var objednavkyIds = KliceObjenavekKNacteni.Select(x => x.Key).Cast<int>();

                // Candidates are lines of the chosen orders that are not yet linked to a
                // production line, whose product has at least one bill of materials and whose
                // confirmed quantity is positive, in line-number order. Unlike the line-based
                // loader, this path does not exclude lines marked done.
                var radkyObjednavek = from so in Session.Query<PozadavekNaProdukt>()
                                      where objednavkyIds.Contains(so.Doklad.Oid) && so.VyrobaRadek == null
                                      && so.Produkt.Kusovniky.Any()
                                      where so.PotvrzeneMnozstvi > 0
                                      orderby so.CisloRadku
                                      select so;

                // With no candidates, the user gets a message and the order is left unchanged.
                if (!radkyObjednavek.Any())
                {
                    SupervisorCore.ShowDialogMessage("Nebyly nalezeny produkty k výrobě.");
                    return;
                }

                NactiRadkyObjednavek(radkyObjednavek);
            }
            catch (Exception chyba)
            {
                SupervisorCore.ShowException(chyba);
            }
        }

        public void NactiZRadkuObjednavekDoslych(IEnumerable<IAXDataDescription> KliceRadkuKNacteni, ref string textChyby)
        {
            try
            {
                // Loads chosen lines directly; here a bill of materials is not required, but the
                // product must be a stock item and the line neither done nor taken yet.
                var radkyIds = KliceRadkuKNacteni.Select(x => x.Key).Cast<int>();

                // ToArray fixes the candidate set once, so the check below and the loading work on
                // the same lines.
                var radkyObjednavek = (from so in Session.Query<PozadavekNaProdukt>()
                                       where
                                         radkyIds.Contains(so.Oid) && !so.Vybaveno && so.VyrobaRadek == null
                                         && so.Produkt != null && so.Produkt.JeSkladovaPolozka //tohle asi není nutné, ale pro jistotu se s tím opatrujeme
                                       where so.PotvrzeneMnozstvi > 0
                                       orderby so.CisloRadku
                                       select so).ToArray();

                if (!radkyObjednavek.Any())
                {
                    SupervisorCore.ShowDialogMessage("Nebyly nalezeny produkty k výrobě.");
                    return;
                }

                NactiRadkyObjednavek(radkyObjednavek);
            }
            catch (Exception chyba)
            {
                SupervisorCore.ShowException(chyba);
            }
        }

        /// <summary>
        /// All distinct source documents are locked before any line is created. A failed lock
        /// therefore throws to the caller's catch before anything has been copied.
        /// </summary>
        private bool NactiRadkyObjednavek(IEnumerable<PozadavekNaProdukt> radkyobjednavky)
        {
            // Stays true until a line from a received order is copied. The header is therefore
            // filled from the first such order only, and the method returns true when nothing was
            // copied.
            bool prvni = true;

            //zablokuj doklady
            foreach (var doklad in radkyobjednavky.Select(x => x.Doklad).Distinct())
            {
                if (!doklad.ZablokujKOprave())
                    throw new Exception("Objednávku se nepodařilo zablokovat pro úpravy!");
            }

            foreach (var radek in radkyobjednavky)
            {
                // Lines whose document is not a received order are skipped.
                var doklad = radek.Doklad as ObjednavkaDosla;
                if (doklad != null)
                {
                    var novyRadek = new PozadavekNaProdukt(Session);
                    // Added through the product view, so the new line is on the product side.
                    Vyrobky.Add(novyRadek);

                    // The back link marks the order line as taken, so both loading methods skip
                    // it next time.
                    radek.VyrobaRadek = novyRadek;

                    novyRadek.Sklad = radek.Sklad;
                    novyRadek.Produkt = radek.Produkt;
                    novyRadek.Serie = radek.Serie;
                    // Quantity comes from the confirmed quantity; a line confirmed at 8 gives a
                    // product line of 8.
                    novyRadek.Mnozstvi = radek.PotvrzeneMnozstvi;
                    novyRadek.Poznamka = radek.Poznamka;

                    if (prvni) //jen u první objednávek
                    {
                        // Header fields come from the first order in query order. If lines from
                        // orders A and B are sorted with A first, the header takes A's subject and
                        // note, and both dates are set to A's order date.
                        ObjednavkaDosla = doklad;
                        Datum = doklad.Datum;
                        DatumDo = doklad.Datum;
                        Poznamka = doklad?.SubjektSidlo?.ThisString;
                        Subjekt = doklad.Subjekt;

                        // HS_Obj is overwritten only when the order has a non-blank value.
                        if (!string.IsNullOrWhiteSpace(doklad.HS_Obj))
                        {
                            this.HS_Obj = doklad.HS_Obj;
                        }
                    }

                    prvni = false;
                }
            }

            return prvni;
        }

        protected override System.Collections.IEnumerable GetListToCopy(XPBaseCollection coll, DevExpress.Xpo.Metadata.XPMemberInfo info)
        {
            // Returning an empty sequence for the lines stops the base copy from duplicating them,
            // together with their links to order lines; ZkopirujSe rebuilds the product lines
            // instead.
            if (info.Name == "PozadavkyNaProdukt")
            {
                return coll.OfType<PozadavekNaProdukt>().Where(x => false); //nekopirovat vazby na objednávku dodavatelskou
            }
            return base.GetListToCopy(coll, info);
        }

        public override void ZkopirujSe(DatovyObjekt doObjektu)
        {
            // The base copy runs first; then only product-side lines are recreated, so components
            // and order links are not carried over.
            base.ZkopirujSe(doObjektu);

            var objekt = doObjektu as VyrobniPrikaz;
            if (objekt != null)
            {
                foreach (var req in PozadavkyNaProdukt.Where(x => x.Strana == DruhPrijemVydejEnum.Příjem))
                {
                    var novtyReq = new PozadavekNaProdukt(objekt.Session);
                    objekt.Vyrobky.Add(novtyReq);

                    // Each reference is fetched by Oid in the target's session, so the copy holds
                    // no objects from this order's session; null references stay unset.
                    if (req.Sklad != null)
                        novtyReq.Sklad = novtyReq.Session.GetObjectByKey<Sklad>(req.Sklad.Oid);

                    if (req.Produkt != null)
                        novtyReq.Produkt = novtyReq.Session.GetObjectByKey<Produkt>(req.Produkt.Oid);

                    if (req.Stredisko != null)
                        novtyReq.Stredisko = novtyReq.Session.GetObjectByKey<Stredisko>(req.Stredisko.Oid);

                    if (req.Cinnost != null)
                        novtyReq.Cinnost = novtyReq.Session.GetObjectByKey<Cinnost>(req.Cinnost.Oid);

                    if (req.Zakazka != null)
                        novtyReq.Zakazka = novtyReq.Session.GetObjectByKey<Zakazka>(req.Zakazka.Oid);

                    if (req.Stroj != null)
                        novtyReq.Stroj = novtyReq.Session.GetObjectByKey<Stroj>(req.Stroj.Oid);

                    // Of the plain values, only the quantity is copied; series and note are not.
                    novtyReq.Mnozstvi = req.Mnozstvi;
                }
            }
        }
    }
}
