/*
 * Persists a configurator: a list of items, some of which wrap a further nested configurator,
 * forming a tree linked through Rodic up to one main configurator that the product points to. The
 * groups of a product are ordered by PoradiProKonfiguraci. Changing that order renumbers the
 * sibling groups and the main configurator's wrapper rows, and order 1 promotes a group to main by
 * swapping it with the current root. DejPolozkyKonfiguratoru flattens the tree into the selectable
 * options held in Moznosti, and NactiAktualniMnozstvi fills those options with received quantities
 * for one series. OpravKonfiguratory renumbers the rows of every configurator in a fresh data
 * space.
 */
namespace Alvilia.Aplikace
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;
    using DevExpress.Spreadsheet;
    using DevExpress.XtraPrinting;
    using DevExpress.Xpo.DB;
    using Torravio.Framework;

    [DataInfo("Konfigurator")]
    public class Konfigurator : DatovyObjekt
    {
        internal Serie moznostiBylyVygenerovanyProSerii;
        internal object moznostiBylyVygenerovanyProRadek;
        /// <summary>
        /// Set to true at the start of OnDeleting, before another group is promoted and before the
        /// wrapping item is deleted.
        /// </summary>
        internal bool JeMazan;

        Mena _Mena;
        [AXBindable("Mena")]
        public Mena Mena
        {
            get { return GetMemberValue(ref _Mena); }
            set { SetMemberValue(ref _Mena, value); }
        }
        public Konfigurator(Session session)
            : base(session)
        {

        }
        /// <summary>
        /// If this is the main configurator, the remaining group with the lowest order is promoted
        /// first, so the product still has a main configurator. The wrapping item in the parent, if
        /// known, is then deleted as well.
        /// </summary>
        protected override void  OnDeleting()
        {
            JeMazan = true;
 	         if (JeHlavniKonfiguratorNaProduktu && Produkt != null)
                Produkt.Skupiny.Where(x => x != this).OrderBy(x => x.PoradiProKonfiguraci).FirstOrDefault()?.ZmenKonfiguratorNaHlavni();
            if (Polozka != null)
                Polozka.Delete();
            base.OnDeleting();
        }
        /// <summary>
        /// Does nothing when this is already the main configurator or when no wrapping item is
        /// known. Otherwise it swaps places with the current root: the product points to this, the
        /// item that wrapped this now wraps the old root and becomes its Polozka, and this drops
        /// its parent and its wrapper.
        /// </summary>
        public void ZmenKonfiguratorNaHlavni()
        {
            if (!JeHlavniKonfiguratorNaProduktu && Polozka != null)
            {
                var hlavni = HlavniKonfiguratorNaProduktu;
                hlavni.Produkt.Konfigurator = this;
                Polozka.VnorenyKonfigurator = hlavni;
                hlavni.Polozka = Polozka;
                this.Rodic = null;
                this.Polozka = null;
                // The old root's nested-configurator items are copied with ToList first, because
                // adding one to this Polozky reassigns its association and can remove it from the
                // collection being enumerated. Each moved configurator is re-parented to this.
                foreach (var x in hlavni.Polozky.Where(x => x.VnorenyKonfigurator != null).ToList())
                {
                    Polozky.Add(x);
                    x.VnorenyKonfigurator.Rodic = this;
                }
                PoradiProKonfiguraci = 1;
            }
        }
        /// <summary>
        /// Order of this group among the product's groups. It is not persisted, so it exists only
        /// in memory.
        /// </summary>
        int poradiProKonfiguraci;
        [NonPersistent, AXBindable("Poradi")]
        public int PoradiProKonfiguraci
        {
            get { return poradiProKonfiguraci; }
            // Produkt.raditSkupinyKonfiguratoru works as a guard. It is cleared while sibling
            // orders are set below, so their setters only store the value and do not renumber
            // again, and it is restored afterwards.
            set
            {
                if (poradiProKonfiguraci == value)
                    return;
                if (SetMemberValue(ref poradiProKonfiguraci, value))
                {
                    if (Produkt?.raditSkupinyKonfiguratoru==true)
                    {
                        Produkt.raditSkupinyKonfiguratoru = false;
                        if (value == 1)
                            ZmenKonfiguratorNaHlavni();
                        {
                            // The block below runs for every new value, including 1 after the
                            // promotion. Example with four groups: setting 2 stays 2 after the cap
                            // at 4, and the other groups get 1, 3 and 4 in their current order,
                            // which leaves 2 free for this one.
                            value = Math.Min(value, Produkt.Skupiny.Count);
                            HlavniKonfiguratorNaProduktu.NastavPoradi(this, value);
                            int j = 1;
                            foreach (var pohKonf in Produkt.Skupiny.Where(x => x != this).OrderBy(x => x.PoradiProKonfiguraci).ToList())
                            {
                                pohKonf.PoradiProKonfiguraci = j < value ? j : j + 1;
                                j++;
                            }
                        }
                        Produkt.raditSkupinyKonfiguratoru = true;
                    }
                }
            }
        }
        /// <summary>
        /// Renumbers the main configurator's wrapper rows so that the row of vnorenyKonfigurator
        /// takes the slot matching poradi, while plain rows keep the first maxORadek numbers.
        /// Example with 3 plain rows and poradi 2 (1 after the decrement): the target row gets 4
        /// and the other wrapper rows get 5 and 6 in their current order. Default sorting on
        /// CisloRadku is stopped around the loop and restarted before the target row is set.
        /// </summary>
        void NastavPoradi(Konfigurator vnorenyKonfigurator, int poradi)
        {
            poradi--;
            int j = 1;
            int maxORadek = Polozky.Where(x => x.VnorenyKonfigurator == null).Count();
            DatovyObjekt.ZastavVychoziRazeni<PolozkaKonfiguratoru>(Session, "CisloRadku");
            foreach (var polKonf in Polozky.Where(x => x.VnorenyKonfigurator != null && x.VnorenyKonfigurator != vnorenyKonfigurator).OrderBy(x => x.CisloRadku))
            {
                polKonf.Nazev = polKonf.VnorenyKonfigurator.Nazev;
                if (j < poradi)
                    polKonf.CisloRadku = maxORadek + j;
                else
                    polKonf.CisloRadku = maxORadek + j + 1;
                j++;
            }
            DatovyObjekt.SpustVychoziRazeni<PolozkaKonfiguratoru>(Session, "CisloRadku");
            var nas = Polozky.FirstOrDefault(x=>x.VnorenyKonfigurator == vnorenyKonfigurator);
            if (nas != null)
                nas.CisloRadku = maxORadek + poradi;
        }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        [AXBindable("Kód")]
        public string Kod
        {
            get { return GetMemberValue(ref _Kod); }
            set { SetMemberValue(ref _Kod, value); }
        }
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue(ref _Nazev); }
            // A name change is copied to the wrapping item, so the parent's row carries the same
            // name.
            set
            {
                if (SetMemberValue(ref _Nazev, value))
                {
                    if (Polozka != null)
                        Polozka.Nazev = value;
                }
            }
        }
        [AXBindable("Typ")]
        public TypKonfiguratoruEnum Typ
        {
            get { return GetMemberValue(ref _Typ); }
            set { SetMemberValue(ref _Typ, value); }
        }

        /// <summary>
        /// Shows the product text when a product is known; otherwise it shows the series text
        /// stored by NactiAktualniMnozstvi.
        /// </summary>
        public string Popis => Produkt != null ? Produkt.ThisString : _Popis;
        /// <summary>
        /// Oid of the series last loaded; it stays 0 until the first load.
        /// </summary>
        int jiznacteno;
        /// <summary>
        /// Loads once per series: a repeat call for the series in jiznacteno returns at once, even
        /// if bezPohybu differs. Moznosti is reset first, so it is rebuilt from the tree before
        /// quantities are written into it.
        /// </summary>
        public void NactiAktualniMnozstvi(int proSerii, PohybProduktu bezPohybu = null)
        {
            if (proSerii != jiznacteno)
            {
                _Moznosti = null;
                var kfgSer = Session.Query<Serie>().Where(x => x.Oid == proSerii).Select(x => new { produkt = x.Produkt.Nazev, serie = x.Cislo }).FirstOrDefault();
                _Popis = kfgSer.produkt + " - " + kfgSer.serie;
                TriggerPropertyChanged("Popis");
                int bezPohybuOid = bezPohybu?.Oid ?? 0;
                var agkfg = Session.Query<PolozkaKonfigurace>().Select(x=>x);
                if (bezPohybu!=null)
                    agkfg = agkfg.Where(x => x.Konfigurace.PohybProduktu.Oid != bezPohybuOid);
                // Sums the quantities of received (Příjem) configuration lines in this series per
                // item Oid. Lines of the movement bezPohybu are left out, because its own
                // quantities are applied below as ZmenaMnozstvi.
                var aktMnozstKonfiguratoru = agkfg.Where(x => x.Konfigurace.PohybProduktu.Serie.Oid==proSerii && x.Konfigurace.Strana == DruhPrijemVydejEnum.Příjem).GroupBy(x => x.Polozka.Oid).Select(g => new { polozka = g.Key, mnozstvi = g.Sum(y => y.Mnozstvi) }).ToList();
                foreach (var p in Moznosti)
                {
                    // An option counts as selected when its received total is positive. With
                    // bezPohybu, that movement's line for the option overrides this: a zero change
                    // falls back to Vybran2Aktualni, and a non-zero change selects the option only
                    // if it is positive. Example: a total of 0 with a change of 3 gives selected,
                    // and a change of -2 gives not selected.
                    p.AktualniMnozstviPrijem = aktMnozstKonfiguratoru.FirstOrDefault(x => x.polozka == p.Oid)?.mnozstvi ?? 0;
                    p._Vybran2 = p.AktualniMnozstviPrijem > 0;
                    if (bezPohybu != null)
                    {
                        var x1 = bezPohybu.Konfigurace?.Polozky.FirstOrDefault(x => x.Polozka.Oid == p.Oid);
                        if (x1 != null)
                        {
                            p.ZmenaMnozstvi = x1.Mnozstvi;
                            if (p.ZmenaMnozstvi == 0)
                                p._Vybran2 = p.Vybran2Aktualni;
                            else
                                p._Vybran2 = p.ZmenaMnozstvi > 0;
                        }
                    }
                }
                jiznacteno = proSerii;
            }
        }
        [Association("Konfigurator-Polozka"), PevnaVazba]
        [AXBindable("Položky")]
        public XPCollection<PolozkaKonfiguratoru> Polozky
        {
            get { return GetCollection<PolozkaKonfiguratoru>("Polozky"); }
        }

        /// <summary>
        /// Snapshot of the plain items, taken on first access; later changes to Polozky do not
        /// reach it. Adding or removing through it sets or clears the item's Konfigurator through
        /// the handler below.
        /// </summary>
        XPCollection<PolozkaKonfiguratoru> _PolozkyBezVnorenychKonfiguratoru;
        [AXBindable("Položky bez konfigurátorů")]
        [MemberDesignTimeVisibility]
        public XPCollection<PolozkaKonfiguratoru> PolozkyBezVnorenychKonfiguratoru
        {
            get
            {
                if (_PolozkyBezVnorenychKonfiguratoru == null)
                {
                    _PolozkyBezVnorenychKonfiguratoru = new XPCollection<PolozkaKonfiguratoru>(Session) { LoadingEnabled = false };
                    _PolozkyBezVnorenychKonfiguratoru.AddRange((Polozky.Where(x => x.VnorenyKonfigurator == null)).ToArray());
                    _PolozkyBezVnorenychKonfiguratoru.CollectionChanged += _PolozkyBezVnorenychKonfiguratoru_CollectionChanged;
                }
                return _PolozkyBezVnorenychKonfiguratoru;
            }
        }
        private void _PolozkyBezVnorenychKonfiguratoru_CollectionChanged(object sender, XPCollectionChangedEventArgs e)
        {
            if (e.ChangedObject is PolozkaKonfiguratoru)
            {
                if (e.CollectionChangedType == XPCollectionChangedType.AfterAdd)
                    ((PolozkaKonfiguratoru)e.ChangedObject).Konfigurator = this;
                if (e.CollectionChangedType == XPCollectionChangedType.AfterRemove)
                    ((PolozkaKonfiguratoru)e.ChangedObject).Konfigurator = null;
            }
        }

        [NonPersistent]
        public bool JeHlavniKonfiguratorNaProduktu => this == HlavniKonfiguratorNaProduktu;
        [NonPersistent]
        public Konfigurator HlavniKonfiguratorNaProduktu => Rodic?.HlavniKonfiguratorNaProduktu ?? this;

        [GodFunction]
        public static void OpravKonfiguratory()
        {
            using (DatovyProstor nov = new DatovyProstor())
            {
                foreach (var x in nov.Query<Konfigurator>().ToList())
                {
                    x.OpravRazeniPolozek();
                }
                if (!nov.Save())
                {
                    SupervisorCore.LogException(nov.Exception);
                    throw nov.Exception;
                }
            }
        }

        /// <summary>
        /// Numbers plain rows 1..n in their current order, then wrapper rows from n+1 on, so
        /// wrapper rows always follow plain ones; it also resets each nested configurator's Rodic
        /// to this. Example: plain rows numbered 5 and 9 and a wrapper row numbered 3 become 1, 2
        /// and 3.
        /// </summary>
        internal void OpravRazeniPolozek()
        {
            int j = 1;
            foreach (var x in Polozky.Where(x => x.VnorenyKonfigurator == null).OrderBy(x => x.CisloRadku))
            {
                x.CisloRadku = j;
                j++;
            }
            foreach (var x in Polozky.Where(x => x.VnorenyKonfigurator != null).OrderBy(x => x.CisloRadku))
            {
                x.VnorenyKonfigurator.Rodic = this;
                x.CisloRadku = j;
                j++;
            }
        }

        Konfigurator _Rodic;
        [AXBindable("Rodic")]
        public Konfigurator Rodic
        {
            get { return GetMemberValue(ref _Rodic); }
            set { SetMemberValue(ref _Rodic, value); }
        }
        Produkt _Produkt;
        [NonPersistent]
        public Produkt Produkt
        {
            // Cached after the first non-null result. The product is taken from the parent or, for
            // a saved object (Oid > 0), queried as the product whose Konfigurator is this. A null
            // result is not cached, so the lookup repeats on the next access.
            get { 
                if ( _Produkt == null)
                {
                    if (Rodic != null)
                        _Produkt = Rodic.Produkt;
                    else if (Oid > 0)
                        _Produkt = Session.Query<Produkt>().Where(x => x.Konfigurator.Oid == Oid).FirstOrDefault();
                }
                return _Produkt; 
            }
            set { _Produkt = value; }
        }
        /// <summary>
        /// The parent's item that wraps this configurator; it is not persisted and is set only in
        /// memory.
        /// </summary>
        [NonPersistent]
        public PolozkaKonfiguratoru Polozka { get; set; }
        string _Kod;
        Konfigurator.TypKonfiguratoruEnum _Typ;
        string _Nazev;
        XPCollection<PolozkaKonfiguratoru> _Moznosti;
        string _Popis;
        [AXBindable("Možnosti")]
        [MemberDesignTimeVisibility(true)]
        public XPCollection<PolozkaKonfiguratoru> Moznosti
        {
            // Built lazily from DejPolozkyKonfiguratoru into a collection that does not load from
            // the database. NactiAktualniMnozstvi clears it to force a rebuild.
            get
            {
                if (_Moznosti == null)
                {
                    _Moznosti = new XPCollection<PolozkaKonfiguratoru>(Session)
                    {
                        LoadingEnabled = false,
                    };
                    _Moznosti.AddRange(DejPolozkyKonfiguratoru());
                }
                return _Moznosti;
            }
        }
        internal IEnumerable<PolozkaKonfiguratoru> DejPolozkyKonfiguratoru()
        {
            return DejPolozkyKonfiguratoru(this);
        }

        public IEnumerable<PolozkaKonfiguratoru> DejVsechnyPolozkyNaHlavnimKonfiguratoru()
        {
            return HlavniKonfiguratorNaProduktu.DejPolozkyVcetneVnorenychKonfiguratoru();
        }
        /// <summary>
        /// Flattens the tree depth-first, keeping plain items only. Each Union also drops
        /// duplicates from the list built so far whenever a nested configurator is merged in.
        /// </summary>
        public IEnumerable<PolozkaKonfiguratoru> DejPolozkyVcetneVnorenychKonfiguratoru()
        {
            var l1 = new List<PolozkaKonfiguratoru>();
            foreach (var x1 in Polozky)
            {
                if (x1.VnorenyKonfigurator == null)
                    l1.Add(x1);
                else
                    l1 = l1.Union(x1.VnorenyKonfigurator.DejPolozkyVcetneVnorenychKonfiguratoru()).ToList();
            }
            return l1;
        }
        /// <summary>
        /// Returns plain items and, in place of each nested-configurator row, that configurator's
        /// options, with rows marked Vychozi first; a null k yields an empty list. Each nested
        /// option gets the wrapping row's CisloRadku as PoradiProKonfiguraci, assigned again at
        /// each level, so the outermost row's number wins. If no option in a nested group is
        /// selected, the first default option in that group's list is selected.
        /// </summary>
        internal IEnumerable<PolozkaKonfiguratoru> DejPolozkyKonfiguratoru(Konfigurator k)
        {
            List<PolozkaKonfiguratoru> aa = new List<PolozkaKonfiguratoru>();
            if (k != null)
            {
                foreach (PolozkaKonfiguratoru x in k.Polozky.OrderBy(x => x.Vychozi ? 0 : 1))
                {
                    if (x.Typ == PolozkaKonfiguratoru.TypPolozkyKonfiguratoruEnum.Vnořený_konfigurátor)
                    {
                        IEnumerable<PolozkaKonfiguratoru> pkfg = DejPolozkyKonfiguratoru(x.VnorenyKonfigurator);
                        bool jevybrana = false;
                        foreach (var y in pkfg)
                        {
                            y.PoradiProKonfiguraci = x.CisloRadku;
                            if (y.Vybrana)
                                jevybrana = true;
                        }
                        if (!jevybrana)
                        {
                            var vychozi = pkfg.FirstOrDefault(y => y.Vychozi);
                            if (vychozi != null)
                                vychozi.Vybrana = true;
                        }
                        aa.AddRange(pkfg);
                    }
                    else
                        aa.Add(x);
                }
            }
            return aa;
        }

        public override string DejKratkyPopis()
        {
            return String.Format("{0}", this.Nazev);
        }
        public override string DejDlouhyPopis()
        {
            return String.Format("{0} {1}", this.Kod, this.Nazev);
        }
        public enum TypKonfiguratoruEnum
        {
            Libovolné_položky,
            Maximálně_jedna_položka,
            Právě_jedna_položka,
            Nadproduktový,
        }
    }
}
