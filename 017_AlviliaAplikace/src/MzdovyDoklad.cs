/*
 * Represents one employee's payroll document for a single month (Rok, Mesic) and turns its wage
 * components into accounting entries and receivable/payable ledger items. Wage rows live in
 * Skupiny, each group holding Radky of wage components, and the day, hour and amount totals are
 * sums over those groups. Wage-loading operations pass the document to a MzdovyDokladValidace
 * object and pick the variant from application settings. ZuctujDoklad deletes the existing
 * UcetniZapisy and calls ZuctujMzdoveSlozky, which collects one posting cursor per component. It
 * then creates or updates saldo items from the collected cursors, groups the cursors, and writes a
 * main entry plus one counter entry per group. DejPolozkuSalda derives the saldo item code and
 * payee data from the wage type's pattern.
 */
using Alvilia.Aplikace;
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Mzdový doklad
    /// </summary>
    [DataInfo("Mzdový doklad")]
    [Zkratka("MZ")]
    [Mzdy]
    public class MzdovyDoklad : Doklad
    {
        public MzdovyDoklad(Session session) : base(session) { }

        /// <summary>
        /// Rok and Mesic together choose the payroll month. ZuctujMzdoveSlozky builds a DateTime
        /// from them, so before posting they must form a valid year and a month from 1 to 12. The
        /// ZamestnanecMesic getter treats either value being 0 as no month chosen.
        /// </summary>
        int _Rok;
        [AXBindable("Rok")]
        public int Rok
        {
            get
            {
                return GetMemberValue<int>("Rok", ref _Rok);
            }
            set
            {
                SetMemberValue<int>("Rok", value, ref _Rok);
            }
        }

        int _Mesic;
        [AXBindable("Měsíc")]
        public int Mesic
        {
            get
            {
                return GetMemberValue<int>("Mesic", ref _Mesic);
            }
            set
            {
                SetMemberValue<int>("Mesic", value, ref _Mesic);
            }
        }

        Zamestnanec _Zamestnanec;
        [AXBindable("Zaměstnanec")]
        public Zamestnanec Zamestnanec
        {
            get
            {
                return GetMemberValue<Zamestnanec>("Zamestnanec", ref _Zamestnanec);
            }
            set
            {
                SetMemberValue<Zamestnanec>("Zamestnanec", value, ref _Zamestnanec);
            }
        }

        MzdovyFormular _Formular;
        [AXBindable("Formulář")]
        public MzdovyFormular Formular
        {
            get
            {
                return GetMemberValue<MzdovyFormular>("Formular", ref _Formular);
            }
            set
            {
                SetMemberValue<MzdovyFormular>("Formular", value, ref _Formular);
            }
        }

        /// <summary>
        /// Non-persistent cache of the employee's monthly record. The getter re-queries only when
        /// the cache is empty or belongs to another employee, so changing only Rok or Mesic while
        /// the employee stays the same keeps the cached record. When the query finds nothing, the
        /// cache stays null and every read repeats the query and the average calculation.
        /// </summary>
        ZamestnanecMesic _ZamestnanecMesic;
        [AXBindable("ZemestnanecMesic")]
        [NonPersistent()]
        public ZamestnanecMesic ZamestnanecMesic
        {
            get
            {
                // Without an employee or with a zero month or year, the cache is cleared and no
                // averages are computed.
                if (Zamestnanec == null || Mesic == 0 || Rok == 0)
                {
                    _ZamestnanecMesic = null;
                }
                else if (_ZamestnanecMesic == null || _ZamestnanecMesic.Zamestnanec != Zamestnanec)
                {
                    // Takes the first ZamestnanecMesic that matches this employee, year and month.
                    // Each re-query also recomputes the three averages below as a side effect of
                    // reading this property.
                    _ZamestnanecMesic = (from x in Session.Query<ZamestnanecMesic>() where x.Zamestnanec == Zamestnanec && x.Rok == Rok && x.Mesic == Mesic select x).FirstOrDefault();
                    // These receive the averages from DejPrumery by reference and stay 0 if it
                    // leaves them unchanged.
                    decimal p1 = 0, p2 = 0, p3 = 0;
                    MzdoveParametry mzdoveParametry = MzdoveParametry;
                    // Parameters assigned to the document take precedence. Otherwise the latest
                    // parameter set of the same year whose month is not after Mesic is used. For
                    // example, with sets for months 1 and 7 and Mesic 9, month 7 is taken, and
                    // with Mesic 5, month 1.
                    if (mzdoveParametry == null)
                        // fix 19.6.2020
                        mzdoveParametry = (from x in Session.Query<MzdoveParametry>() where x.Rok == Rok && x.Mesic <= Mesic orderby x.Mesic descending select x).FirstOrDefault();
                    
                    // DejPrumery fills the hourly, daily and sickness-compensation averages in
                    // that order, matching the three ref arguments.
                    BLMzdyZalnovio.DejPrumery(Zamestnanec, Rok, Mesic, ref p1, ref p2, ref p3, Session, mzdoveParametry);
                    // Assigning through the properties, not the fields, goes through
                    // SetMemberValue so bound views see the new averages.
                    PrumerHodinovy = p1;
                    PrumerDenni = p2;
                    PrumerNemNahr = p3;
                }
                return _ZamestnanecMesic;
            }
        }

        /// <summary>
        /// The three averages are not stored in the database; they are only filled when
        /// ZamestnanecMesic reloads the monthly record.
        /// </summary>
        decimal _PrumerHodinovy;
        [AXBindable("Průměr hod.")]
        [NonPersistent()]
        public decimal PrumerHodinovy
        {
            get
            {
                return GetMemberValue<decimal>("PrumerHodinovy", ref _PrumerHodinovy);
            }
            set
            {
                SetMemberValue<decimal>("PrumerHodinovy", value, ref _PrumerHodinovy);
            }
        }

        decimal _PrumerDenni;
        [AXBindable("Průměr den.")]
        [NonPersistent()]
        public decimal PrumerDenni
        {
            get
            {
                return GetMemberValue<decimal>("PrumerDenni", ref _PrumerDenni);
            }
            set
            {
                SetMemberValue<decimal>("PrumerDenni", value, ref _PrumerDenni);
            }
        }

        decimal _PrumerNemNahr;
        [AXBindable("Průměr náhr. nem.")]
        [NonPersistent()]
        public decimal PrumerNemNahr
        {
            get
            {
                return GetMemberValue<decimal>("PrumerNemNahr", ref _PrumerNemNahr);
            }
            set
            {
                SetMemberValue<decimal>("PrumerNemNahr", value, ref _PrumerNemNahr);
            }
        }

        /// <summary>
        /// Optional non-persistent override for the parameter set used by the average calculation.
        /// When null, the ZamestnanecMesic getter looks one up by Rok and Mesic.
        /// </summary>
        MzdoveParametry _MzdoveParametry;
        [AXBindable("MzdoveParametry")]
        [NonPersistent()]
        public MzdoveParametry MzdoveParametry
        {
            get
            {
                return GetMemberValue<MzdoveParametry>("MzdoveParametry", ref _MzdoveParametry);
            }
            set
            {
                SetMemberValue<MzdoveParametry>("MzdoveParametry", value, ref _MzdoveParametry);
            }
        }

        /// <summary>
        /// Wage component groups of the document, linked through the MD-SkupinyMD association.
        /// Every total property and both posting routines iterate these groups and their Radky.
        /// </summary>
        [AXBindable("Skupiny")]
        [NeKopirovat]
        [PevnaVazba]
        [Association("MD-SkupinyMD")]
        public XPCollection<SkupinaMzdovehoDokladu> Skupiny
        {
            get { return GetCollection<SkupinaMzdovehoDokladu>("Skupiny"); }
        }

        /// <summary>
        /// The collection instance is created once and only refilled by AktualizujSumarDM, so views
        /// bound to it keep the same object. It starts empty until that method runs.
        /// </summary>
        ObservableCollection<CursorSumarDruhuMzdyNaDokladu> _SumarDruhuMzdy = new ObservableCollection<CursorSumarDruhuMzdyNaDokladu>();
        [AXBindable("Sumář DM")]
        [NonPersistent()]
        public ObservableCollection<CursorSumarDruhuMzdyNaDokladu> SumarDruhuMzdy
        {
            get
            {
                return _SumarDruhuMzdy;
            }
        }

        /// <summary>
        /// Each total has two forms. The PersistentAlias lets queries compute the sum on the
        /// database side over groups whose Doklad is this document, while the getter sums the
        /// loaded Skupiny in memory. An empty collection gives 0.
        /// </summary>
        [AXBindable("PD", "n2")]
        [PersistentAlias("[<SkupinaMzdovehoDokladu>][Doklad.Oid = ^.Oid].sum(DnyPracovni)")]
        public decimal DnyPracovni
        {
            get
            {
                return Skupiny.Sum(x => x.DnyPracovni);
            }
        }

        [AXBindable("KD", "n2")]
        [PersistentAlias("[<SkupinaMzdovehoDokladu>][Doklad.Oid = ^.Oid].sum(DnyKalendarni)")]
        public decimal DnyKalendarni
        {
            get
            {
                return Skupiny.Sum(x => x.DnyKalendarni);
            }
        }

        [AXBindable("Hodiny", "n2")]
        [PersistentAlias("[<SkupinaMzdovehoDokladu>][Doklad.Oid = ^.Oid].sum(HodinyPracovni)")]
        public decimal HodinyPracovni
        {
            get
            {
                return Skupiny.Sum(x => x.HodinyPracovni);
            }
        }

        [AXBindable("Mzda celkem", "n2")]
        [PersistentAlias("[<SkupinaMzdovehoDokladu>][Doklad.Oid = ^.Oid].sum(Castka)")]
        public decimal CastkaCelkem
        {
            get
            {
                return Skupiny.Sum(x => x.Castka);
            }
        }

        [AXBindable("Základ", "n2")]
        [PersistentAlias("[<SkupinaMzdovehoDokladu>][Doklad.Oid = ^.Oid].sum(CastkaZaklad)")]
        public decimal CastkaZaklad
        {
            get
            {
                return Skupiny.Sum(x => x.CastkaZaklad);
            }
        }

        [AXBindable("Prémie", "n2")]
        [PersistentAlias("[<SkupinaMzdovehoDokladu>][Doklad.Oid = ^.Oid].sum(CastkaPremie)")]
        public decimal CastkaPremie
        {
            get
            {
                return Skupiny.Sum(x => x.CastkaPremie);
            }
        }

        [AXBindable("Příplatky", "n2")]
        [PersistentAlias("[<SkupinaMzdovehoDokladu>][Doklad.Oid = ^.Oid].sum(CastkaPriplatky)")]
        public decimal CastkaPriplatky
        {
            get
            {
                return Skupiny.Sum(x => x.CastkaPriplatky);
            }
        }


        [AXBindable("Ostatní", "n2")]
        [PersistentAlias("[<SkupinaMzdovehoDokladu>][Doklad.Oid = ^.Oid].sum(CastkaOstatni)")]
        public decimal CastkaOstatni
        {
            get
            {
                return Skupiny.Sum(x => x.CastkaOstatni);
            }
        }

        /// <summary>
        /// JeUcetniDoklad always ends as true. JeZuctovan then shows whether accounting entries
        /// exist: it is false when UcetniZapisy is empty and true otherwise.
        /// </summary>
        public override void NastavUcetniDoklad()
        {
            JeUcetniDoklad = true;
            if (JeUcetniDoklad)
            {
                if (UcetniZapisy.Count == 0)
                {
                    JeZuctovan = false;
                    return;
                }
                JeZuctovan = true;
            }
        }

        /// <summary>
        /// Like the other loaders here, this forwards to the validation object. When DejValidace
        /// returns null, nothing happens and chyba is left as it was.
        /// </summary>
        public void NactiMzduZVykazuPrace(int zamestnanecOId, ref string chyba)
        {
            this.DejValidace<MzdovyDokladValidace>()?.NactiMzduZVykazuPrace(this, zamestnanecOId, ref chyba);
        }

        /// <summary>
        /// Three mutually exclusive paths chosen by settings: per-day basic wage, the older entry
        /// method, or the new entry method. Only the new method shows errors in a dialog. The other
        /// two return them to the caller through chyba.
        /// </summary>
        public void NactiZakladniMzdu(Zamestnanec zamestnanec, ref string chyba)
        {
            // Per-day loading takes precedence over the PouzivatNoveZadavaniMzdovychDokladu
            // setting and returns at once.
            if (SupervisorKlasikCore.Nastaveni.ZakladniDokladPoDnech)
            {
                this.DejValidace<MzdovyDokladValidace>()?.NactiZakladniMzduPoDNech(this, zamestnanec, ref chyba);
                return;
            }

            if (!SupervisorKlasikCore.Nastaveni.PouzivatNoveZadavaniMzdovychDokladu)
            {
                this.DejValidace<MzdovyDokladValidace>()?.NactiZakladniMzdu(this, zamestnanec, ref chyba);
                return;
            }

            // The new entry method first adds holiday and sick-leave rows. Any error stops the
            // method before the document is completed.
            this.DejValidace<MzdovyDokladValidace>()?.DoplnDovoleneANemocenske(this, zamestnanec, ref chyba);

            if (!string.IsNullOrEmpty(chyba))
            {                
                SupervisorCore.ShowDialogMessage(chyba, "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Exclamation);
                return;
            }
            else if (ZamestnanecMesic != null && (DnyKalendarni != ZamestnanecMesic.KalendarniDny || DnyPracovni != ZamestnanecMesic.PracovniDny))
            {
                // DoplnMzdovyDoklad is called only when the monthly record exists and its calendar
                // or working days differ from the sums over Skupiny. For example, 20 working days
                // recorded against 18 on the document triggers it, while equal day counts skip it.
                this.DejValidace<MzdovyDokladValidace>()?.DoplnMzdovyDoklad(this, Zamestnanec, ref chyba);

                if (!string.IsNullOrEmpty(chyba))
                    SupervisorCore.ShowDialogMessage(chyba, "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Exclamation);
            }
        }

        /// <summary>
        /// Skipped in per-day mode, matching NactiZakladniMzdu, which never adds these rows on that
        /// path.
        /// </summary>
        public void DoplnDovoleneANemocenske(Zamestnanec zamestnanec, ref string chyba)
        {
            if (!SupervisorKlasikCore.Nastaveni.ZakladniDokladPoDnech)
                this.DejValidace<MzdovyDokladValidace>()?.DoplnDovoleneANemocenske(this, zamestnanec, ref chyba);
        }

        public void NactiZakladniMzduPodleSmen(Zamestnanec zamestnanec, ref string chyba)
        {
            this.DejValidace<MzdovyDokladValidace>()?.NactiZakladniMzduPodleSmen(this, zamestnanec, ref chyba);
        }

        /// <summary>
        /// The per-day variant is chosen only when KumulaceMDdleVP is Po_dnech. Every other level
        /// uses the plain variant.
        /// </summary>
        public void NactiZakladniMzduPodleVP(Zamestnanec zamestnanec, ref string chyba)
        {
            if (SupervisorKlasikCore.Nastaveni.KumulaceMDdleVP == UrovenKumulaceMDdleVPEnum.Po_dnech)
                this.DejValidace<MzdovyDokladValidace>()?.NactiZakladniMzduPodleVPPoDnech(this, zamestnanec, ref chyba);
            else
                this.DejValidace<MzdovyDokladValidace>()?.NactiZakladniMzduPodleVP(this, zamestnanec, ref chyba);
        }

        public void NactiRZD(ref string chyba)
        {
            this.DejValidace<MzdovyDokladValidace>()?.NactiRZD(this, ref chyba);
        }

        /// <summary>
        /// Rebuilds the postings from scratch: existing entries are deleted first, so running it
        /// twice does not double them. JeZuctovan reflects the result of ZuctujMzdoveSlozky.
        /// </summary>
        public override bool ZuctujDoklad(ref string chyby)
        {
            // The caller's PotlacitDoplneniUcetnichZapisu value is saved, forced to true while
            // entries are rebuilt, and restored before returning.
            bool jPUCZ = PotlacitDoplneniUcetnichZapisu;
            PotlacitDoplneniUcetnichZapisu = true;
            chyby = "";
            bool res = true;

            // Deletes every entry of the document before new ones are added to UcetniZapisy. This
            // also happens when ZuctujMzdoveSlozky later returns false because no accounting
            // period is found.
            Session.Delete(UcetniZapisy);
            res = ZuctujMzdoveSlozky(ref chyby);

            PrepoctiModryUcetniZapis(-1);
            JeZuctovan = res;

            PotlacitDoplneniUcetnichZapisu = jPUCZ;

            return res;
        }

        /// <summary>
        /// Builds one summary row per wage type across all groups and then replaces the contents of
        /// SumarDruhuMzdy. For example, two rows of one wage type with 5 and 3 days give one
        /// summary row with Dny 8.
        /// </summary>
        public void AktualizujSumarDM()
        {
            List<CursorSumarDruhuMzdyNaDokladu> l = new List<CursorSumarDruhuMzdyNaDokladu>();
            foreach(var s in Skupiny)
            {
                // Rows without a wage type are skipped. Rows whose days and hours are not positive
                // and whose amount is zero are also skipped, while a negative amount alone keeps a
                // row.
                foreach (var ms in s.Radky.Where(x => x.DruhMzdy != null
                    && (x.Dny > 0 || x.Hodiny > 0 || x.Castka != 0)))
                {
                    // Summary rows are matched by wage type object, so each type appears once in
                    // first-seen order.
                    var c = l.FirstOrDefault(x => x.DruhMzdy == ms.DruhMzdy);
                    if (c == null)
                    {
                        c = new CursorSumarDruhuMzdyNaDokladu { DruhMzdy = ms.DruhMzdy, };
                        l.Add(c);
                    }
                    c.Dny += ms.Dny;
                    c.Hodiny += ms.Hodiny;
                    // Days and hours count toward PD and PH only for wage types flagged as working
                    // days, and toward KD only for those flagged as calendar days. A type with
                    // both flags adds its days to both totals.
                    if (ms.DruhMzdy.PracovniDny)
                    {
                        c.PD += ms.Dny;
                        c.PH += ms.Hodiny;
                    }
                    if (ms.DruhMzdy.KalendarniDny)
                        c.KD += ms.Dny;
                    c.Castka += ms.Castka;
                }
            }
            // Clearing and refilling the existing collection, rather than replacing it, raises
            // change notifications for bound views.
            SumarDruhuMzdy.Clear();
            foreach (var c in l) SumarDruhuMzdy.Add(c);
        }

        /// <summary>
        /// Posts the document's wage components in three passes. The first collects one cursor per
        /// component with an amount and notes saldo items by code. The second creates or updates a
        /// PolozkaSaldokonta for each noted code. The third groups the cursors and writes main
        /// entries with counter entries.
        /// </summary>
        public bool ZuctujMzdoveSlozky(ref string chyby)
        {
            // Last day of the payroll month. For Mesic 2 in a non-leap year this is the first of
            // March minus one day, the 28th. An invalid Rok or Mesic makes the DateTime
            // constructor throw.
            DateTime keDni = new DateTime(Rok, Mesic, 1).AddMonths(1).AddDays(-1);

            // The due date comes from the UzaverkaMezd with the highest Oid. When none exists, the
            // month end is used.
            DateTime datumSplatnosti = (from x in Session.Query<UzaverkaMezd>() orderby x.Oid descending select x).FirstOrDefault()?.DatumSplatnosti ?? keDni;

            bool res = true;

            // Needs the MěsíčníObrat accounting month whose date range covers the month end.
            // Without it, an error is appended and nothing is posted.
            var ucObdobi = (from x in Session.Query<UcetniMesic>() where x.DatumOd.Date <= keDni && x.DatumDo.Date >= keDni
                          && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat select x).FirstOrDefault();
            if (ucObdobi == null)
            {
                chyby += string.Format("Nenalezeno účetní období pro datum {0}", keDni);
                return false;
            }
            // Every entry is posted in national currency at rate 1, so Castka and CastkaKC of
            // counter entries are equal.
            Mena menaNarodni = Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);
            // Payment methods are found by Kod. PRE goes to non-Jiné saldo items, HOT to
            // Jiné_saldokonto items. Either may be null when no such method exists.
            ZpusobUhrady defZpUhr = (from x in Session.Query<ZpusobUhrady>() where x.Kod == "PRE" select x).FirstOrDefault();
            ZpusobUhrady defZpUhrHot = (from x in Session.Query<ZpusobUhrady>() where x.Kod == "HOT" select x).FirstOrDefault();

            // Saldo item cursors keyed by Kod. The first cursor with a given code is kept, and
            // later lookups by code always find that one.
            var saldouctnlist = new List<CursorSaldokontoMzdy>();
            var lucz = new List<CursorZuctovaniMzdy>();

            #region promítnutí mzdových složek do zúčtování
            // A group's employee may be null, in which case its rows are posted with the employee
            // accounts.
            foreach (var s in Skupiny)
            {
                var spolec = false;
                if (s.Zamestnanec is not null)
                    spolec = s.Zamestnanec.Spolecnik;
                // Components with a zero amount produce no entries.
                foreach (var ms in s.Radky.Where(x => x.Castka != 0))
                {
                    // The employee account pair must be set even when partner accounts are used
                    // below. A missing partner account then skips the row.
                    if (ms.DruhMzdy.MDZamestnanec != null && ms.DruhMzdy.DalZamestnanec != null)
                    {
                        CursorZuctovaniMzdy cucz = new CursorZuctovaniMzdy();
                        Ucet uct = null;
                        Ucet ucp = null;

                        // Partners are posted to the partner accounts of the wage type. Everyone
                        // else is posted to the employee accounts.
                        if (!spolec)
                        {
                            uct = ms.DruhMzdy.MDZamestnanec;
                            ucp = ms.DruhMzdy.DalZamestnanec;
                        }
                        else
                        {
                            uct = ms.DruhMzdy.MDSpolecnik;
                            ucp = ms.DruhMzdy.DalSpolecnik;
                        }
                        if (uct == null || ucp == null)
                            continue;

                        // druh mzdy 760 v prosinci se účtuje na účet zák. pojištění příštích období
                        var koducetnpo = SupervisorKlasikCore.Nastaveni.UcetZakPojPristichObdobi;
                        if (ms.DruhMzdy.Kod == "760" && Mesic == 12 && koducetnpo != null)
                        {
                            var ucpp = (from x in Session.Query<Ucet>() where x.Kod == koducetnpo select x).FirstOrDefault();
                            if (ucpp != null)
                                uct = ucpp;
                        }

                        // Deductions and the tax and insurance group make the debit account the
                        // main side, with Strana MD. All other wage groups make the credit account
                        // the main side, with Strana Dal. The other account goes into the P fields
                        // as the counter account.
                        bool casframmd = false;
                        if (ms.DruhMzdy.Skupina == SkupinaDruhuMezdEnum.SrážkyZeMzdy || ms.DruhMzdy.Skupina == SkupinaDruhuMezdEnum.DaněSociálníZdravotní)
                            casframmd = true;

                        if (casframmd)
                        {
                            cucz.Strana = StranaObratuUctuEnum.MD;
                        }
                        else
                        {
                            cucz.Strana = StranaObratuUctuEnum.Dal;
                        }

                        CursorSaldokontoMzdy cps = null;
                        // The debit account asks DejPolozkuSalda for its MD-side pattern. A null
                        // cursor means no saldo item for this side.
                        if (uct.JeSaldokontni)
                        {
                            cps = DejPolozkuSalda(ms, uct, StranaObratuUctuEnum.MD);
                            if (cps != null)
                            {
                                var ePoS = saldouctnlist.FirstOrDefault(x => x.Kod == cps.Kod);
                                if (ePoS == null)
                                {
                                    ePoS = cps;
                                    saldouctnlist.Add(ePoS);
                                }
                            }
                        }

                        // The debit account fills the main fields when it is the main side and the
                        // P fields otherwise. Cost objects (centre, activity, order, machine) are
                        // copied only to result accounts.
                        if (casframmd)
                        {
                            cucz.Ucet = uct;
                            cucz.KodSalda = cps?.Kod;
                            cucz.PolozkaSalda = cps;
                            if (uct.JeVysledkovy)
                            {
                                cucz.Stredisko = ms.Stredisko;
                                cucz.Cinnost = ms.Cinnost;
                                cucz.Zakazka = ms.Zakazka;
                                cucz.Stroj = ms.Stroj;
                            }
                        }
                        else
                        {
                            cucz.UcetP = uct;
                            cucz.KodSaldaP = cps?.Kod;
                            cucz.PolozkaSaldaP = cps;
                            if (uct.JeVysledkovy)
                            {
                                cucz.StrediskoP = ms.Stredisko;
                                cucz.CinnostP = ms.Cinnost;
                                cucz.ZakazkaP = ms.Zakazka;
                                cucz.StrojP = ms.Stroj;
                            }
                        }

                        // Reset so that a saldo cursor from the debit side never carries over to
                        // the credit side.
                        cps = null;
                        // The credit account is handled the same way, with its Dal-side pattern,
                        // and fills whichever of the main or P fields the debit account left free.
                        if (ucp.JeSaldokontni)
                        {
                            cps = DejPolozkuSalda(ms, ucp, StranaObratuUctuEnum.Dal);
                            if (cps != null)
                            {
                                var ePoS = saldouctnlist.FirstOrDefault(x => x.Kod == cps.Kod);
                                if (ePoS == null)
                                {
                                    ePoS = cps;
                                    saldouctnlist.Add(ePoS);
                                }
                            }
                        }

                        if (!casframmd)
                        {
                            cucz.Ucet = ucp;
                            cucz.KodSalda = cps?.Kod;
                            cucz.PolozkaSalda = cps;
                            if (ucp.JeVysledkovy)
                            {
                                cucz.Stredisko = ms.Stredisko;
                                cucz.Cinnost = ms.Cinnost;
                                cucz.Zakazka = ms.Zakazka;
                                cucz.Stroj = ms.Stroj;
                            }
                        }
                        else
                        {
                            cucz.UcetP = ucp;
                            cucz.KodSaldaP = cps?.Kod;
                            cucz.PolozkaSaldaP = cps;
                            if (ucp.JeVysledkovy)
                            {
                                cucz.StrediskoP = ms.Stredisko;
                                cucz.CinnostP = ms.Cinnost;
                                cucz.ZakazkaP = ms.Zakazka;
                                cucz.StrojP = ms.Stroj;
                            }
                        }

                        // The signed component amount is kept as is; sign and side are resolved
                        // only when entries are written.
                        cucz.Castka = ms.Castka;
                        lucz.Add(cucz);
                    }
                }
            }
            #endregion

            #region vyreseni poloz saldokont
            // Each distinct saldo code gets exactly one PolozkaSaldokonta, reused when one with
            // that Polozka already exists, so reposting updates the same item.
            foreach (var item in saldouctnlist)
            {
                PolozkaSaldokonta polsal = (from x in Session.Query<PolozkaSaldokonta>() where x.Polozka == item.Kod select x).FirstOrDefault();

                if (polsal == null)
                {
                    polsal = new PolozkaSaldokonta(Session);
                    polsal.Polozka = item.Kod;
                }

                // Record date is the end of the accounting month and due date the value found
                // above, set again on every posting.
                polsal.DatumZapisu = ucObdobi.DatumDo;
                polsal.DatumSplatnosti = datumSplatnosti;

                // Receivable and payable items get payee, bank account, symbols and this document
                // as their source, with the PRE method. Jiné_saldokonto items get only kind, text
                // and the HOT method.
                if (item.Druh != DruhPolozkySaldaEnum.Jiné_saldokonto)
                {
                    polsal.Subjekt = item.Subjekt;
                    polsal.CisloBU = item.CisloBU;
                    polsal.VariabilniSymbol = item.VS;
                    polsal.KonstantniSymbol = item.KS;
                    polsal.SpecifickySymbol = item.SS;
                    polsal.Druh = item.Druh;
                    polsal.Text = item.Popis;

                    polsal.Doklad = this;
                    polsal.ZpusobUhrady = defZpUhr;
                }
                else
                {
                    polsal.Druh = item.Druh;
                    polsal.Text = item.Popis;
                    polsal.ZpusobUhrady = defZpUhrHot;
                }

                // Stores the item on the cursor so the posting loop can attach entries to it by
                // code.
                item.PolozkaSaldokonta = polsal;
            }
            #endregion

            // Groups cursors that share side, both accounts, both saldo codes and all cost objects
            // by Oid, summing their amounts. Dal groups sort first because false orders before
            // true. Ties are broken by account code, saldo code and cost object codes. Since the
            // key fixes each Oid, Max just returns the group's shared object, or null.
            var luczg = from x in lucz
                        select x
                    into g
                        group g by new
                        {
                            g.Strana,
                            uctoid = g.Ucet.Oid,
                            g.KodSalda,
                            strediskooid = g.Stredisko?.Oid,
                            cinnostoid = g.Cinnost?.Oid,
                            zakazkaooid = g.Zakazka?.Oid,
                            strojoid = g.Stroj?.Oid,
                            puctoid = g.UcetP.Oid,
                            g.KodSaldaP,
                            strediskooidp = g.StrediskoP?.Oid,
                            cinnostoidp = g.CinnostP?.Oid,
                            zakazkaoidp = g.ZakazkaP?.Oid,
                            strojoidp = g.StrojP?.Oid
                        }
                        into g
                        orderby g.Key.Strana != StranaObratuUctuEnum.Dal, g.Max(ucz => ucz.Ucet)?.Kod ?? "", g.Key.KodSalda, g.Max(ucz => ucz.Stredisko)?.Kod ?? "", g.Max(ucz => ucz.Cinnost)?.Kod ?? "", g.Max(ucz => ucz.Zakazka)?.Kod ?? "", g.Max(ucz => ucz.Stroj)?.Kod ?? ""
                        select new { g.Key.Strana, ucet = g.Max(ucz => ucz.Ucet), polozka = g.Key.KodSalda, stredisko = g.Max(ucz => ucz.Stredisko), cinnost = g.Max(ucz => ucz.Cinnost), zakazka = g.Max(ucz => ucz.Zakazka), stroj = g.Max(ucz => ucz.Stroj), pucet = g.Max(ucz => ucz.UcetP), ppolozka = g.Key.KodSaldaP, pstredisko = g.Max(ucz => ucz.StrediskoP), pcinnost = g.Max(ucz => ucz.CinnostP), pzakazka = g.Max(ucz => ucz.ZakazkaP), pstroj = g.Max(ucz => ucz.StrojP), castka = g.Sum(ucz => ucz.Castka) };

            // uz is the current main entry and uz2 the counter entry created for each group. Zapis
            // numbers the main entries from 1, and btradek numbers counter rows within one main
            // entry from 1.
            UcetniZapis uz = null;
            UcetniZapis uz2 = null;
            int zapis = 0;
            int btradek = 1;

            foreach (var item in luczg)
            {
                // Consecutive groups with the same side, main account, saldo code and centre share
                // one main entry. Groups differing only in activity, order or machine also share
                // it and keep the first group's values. For example, two Dal groups on one account
                // with different counter accounts give Zapis 1 with counter rows 1 and 2.
                if (uz != null && uz.Strana == item.Strana && uz.Ucet.Oid == item.ucet.Oid && (uz.PolozkaSalda?.Polozka == item.polozka && ((uz.Stredisko?.Oid == item.stredisko?.Oid))))
                {
                }
                else
                {
                    zapis++;
                    uz = new UcetniZapis(Session);
                    uz.Zapis = zapis;
                    uz.Strana = item.Strana;
                    uz.UcetniMesic = ucObdobi;
                    uz.Datum = keDni;
                    uz.Mena = menaNarodni;
                    uz.KurzMeny = 1;
                    uz.Ucet = item.ucet;
                    // The saldo item is attached to the main entry only for a saldo account with a
                    // non-blank code. It is then marked as this document's PRE item on that
                    // account.
                    if (item.ucet.JeSaldokontni && !string.IsNullOrWhiteSpace(item.polozka))
                    {
                        uz.PolozkaSalda = saldouctnlist.FirstOrDefault(x => x.Kod == item.polozka)?.PolozkaSaldokonta;
                        var ps = uz.PolozkaSalda;
                        if (ps is not null)
                        {
                            ps.Doklad = this;
                            ps.ZpusobUhrady = defZpUhr;
                            ps.Ucet = item.ucet;
                            uz.VlastniPohybSalda = true;
                        }
                    }
                    if (item.ucet.JeVysledkovy)
                    {
                        uz.Stredisko = item.stredisko;
                        uz.Cinnost = item.cinnost;
                        uz.Zakazka = item.zakazka;
                        uz.Stroj = item.stroj;
                    }
                    UcetniZapisy.Add(uz);
                    // Counter row numbering restarts for each new main entry.
                    btradek = 1;
                }

                // Each group yields exactly one counter entry under the current Zapis number, on
                // the side opposite to the main entry.
                uz2 = new UcetniZapis(Session);
                uz2.Zapis = zapis;
                if (uz.Strana == StranaObratuUctuEnum.MD)
                    uz2.Strana = StranaObratuUctuEnum.Dal;
                else
                    uz2.Strana = StranaObratuUctuEnum.MD;
                uz2.UcetniMesic = ucObdobi;
                uz2.Datum = keDni;
                uz2.Mena = menaNarodni;
                uz2.KurzMeny = 1;
                uz2.Radek = btradek;
                uz2.Ucet = item.pucet;
                // When the counter account keeps a saldo, the counter entry owns the ledger
                // movement. Otherwise the main entry's saldo item is updated from this group
                // further down.
                if (uz2.Ucet.JeSaldokontni)
                {
                    if (!string.IsNullOrWhiteSpace(item.ppolozka))
                    {
                        uz2.PolozkaSalda = saldouctnlist.FirstOrDefault(x => x.Kod == item.ppolozka)?.PolozkaSaldokonta;
                        var ps = uz2.PolozkaSalda;
                        if (ps is not null)
                        {
                            ps.Doklad = this;
                            ps.Ucet = item.pucet;
                            // Payable items accumulate their prescribed amount from every counter
                            // entry. Receivable items do not change their prescribed amount here.
                            if (ps.Druh == DruhPolozkySaldaEnum.Závazek_z_mezd)
                            {
                                ps.CastkaPredpis += item.castka;
                                ps.ZpusobUhrady = defZpUhr;
                            }

                            // Each counter entry on a receivable or payable item gets its own
                            // movement. Receivables from wages are marked as paid, all other kinds
                            // as delivered, with this document's GUID as the object.
                            if (ps.Druh != DruhPolozkySaldaEnum.Jiné_saldokonto)
                            {
                                var ph = new PohybSaldokonta(Session);
                                ph.PolozkaSalda = ps;
                                if (ps.Druh == DruhPolozkySaldaEnum.Pohledávka_z_mezd)
                                    ph.Druh = DruhPohybuSaldaOperativniEnum.Uhrazeno;
                                else
                                    ph.Druh = DruhPohybuSaldaOperativniEnum.Dodáno;
                                ph.Castka = item.castka;
                                ph.Strana = StranaPohybuSaldokonta.Oni;
                                ph.MenaDokladu = ps.Mena;
                                ph.KurzDokladu = ps.KurzMeny;
                                ph.KurzMeny = ps.KurzMeny;
                                ph.Datum = keDni;
                                ph.Objekt = GUID;

                                uz2.VlastniPohybSalda = true;
                                uz2.PohybSalda = ph;
                            }
                        }
                    }
                }
                else if (uz.Ucet.JeSaldokontni)
                {
                    // aktualizace položky salda ze zápisu na protistraně
                    var ps = uz.PolozkaSalda;
                    if (ps is not null)
                    {
                        if (ps.Druh == DruhPolozkySaldaEnum.Závazek_z_mezd)
                        {
                            ps.CastkaPredpis += item.castka;
                        }
                        if (ps.Druh != DruhPolozkySaldaEnum.Jiné_saldokonto)
                        {
                            // When the main account holds the saldo, one movement is created per
                            // main entry. Its amount grows with every group merged into that
                            // entry. For example, 1000 and 500 give one movement of 1500.
                            if (uz.PohybSalda is null)
                            {
                                var ph = new PohybSaldokonta(Session);
                                ph.PolozkaSalda = ps;
                                if (ps.Druh == DruhPolozkySaldaEnum.Pohledávka_z_mezd)
                                    ph.Druh = DruhPohybuSaldaOperativniEnum.Uhrazeno;
                                else
                                    ph.Druh = DruhPohybuSaldaOperativniEnum.Dodáno;
                                ph.Strana = StranaPohybuSaldokonta.Oni;
                                ph.MenaDokladu = ps.Mena;
                                ph.KurzDokladu = ps.KurzMeny;
                                ph.KurzMeny = ps.KurzMeny;
                                ph.Datum = keDni;
                                ph.Objekt = GUID;

                                uz.PohybSalda = ph;
                            }

                            uz.PohybSalda.Castka += item.castka;
                            uz.VlastniPohybSalda = true;
                        }
                    }
                }
                // Cost objects on the counter entry are copied only for result accounts, mirroring
                // the main entry.
                if (item.pucet.JeVysledkovy)
                {
                    uz2.Stredisko = item.pstredisko;
                    uz2.Cinnost = item.pcinnost;
                    uz2.Zakazka = item.pzakazka;
                    uz2.Stroj = item.pstroj;
                }
                // The counter entry carries the group amount in both currency fields because the
                // rate is 1.
                uz2.Castka = item.castka;
                uz2.CastkaKC = item.castka;
                UcetniZapisy.Add(uz2);
                btradek++;
            }

            return res;
        }

        /// <summary>
        /// Builds a saldo item cursor for one wage component on one side of the posting, or null
        /// when the wage type has no pattern for that side or the account keeps no saldo. The code
        /// is derived from the pattern's characters, and payee data comes from deductions.
        /// </summary>
        private CursorSaldokontoMzdy DejPolozkuSalda(MzdovaSlozka slozka, Ucet ucet, StranaObratuUctuEnum strana)
        {
            int rr = Rok;
            int me = Mesic;
            DatovyProstor ds = slozka.DatovyProstor;
            CursorSaldokontoMzdy vysl = null;
            string polozkaS = "";

            // Pattern and variant both come from the side being posted, so the debit and credit
            // accounts of one wage type can lead to different items.
            VariantaSaldaZeMzdyEnum pomvarsal = VariantaSaldaZeMzdyEnum.Není_saldokontní;

            if (strana == StranaObratuUctuEnum.MD)
            {
                polozkaS = slozka.DruhMzdy.PolozkaSaldaMD;
                pomvarsal = slozka.DruhMzdy.VariantaSaldaMD;
            }
            else
            {
                polozkaS = slozka.DruhMzdy.PolozkaSaldaDal;
                pomvarsal = slozka.DruhMzdy.VariantaSaldaDal;
            }

            if (polozkaS != null)
            {
                // Each pattern character is either a placeholder replaced by data or copied
                // literally.
                char[] lp = polozkaS.ToArray();
                var zam = slozka.SkupinaDokladu.Zamestnanec;

                if (ucet.JeSaldokontni)
                {
                    ZamestnanecMesic zamestnanecMesic = null;
                    // The employee's monthly record for the document month supplies the centre and
                    // health insurer. Without it, those placeholders add nothing.
                    if (zam != null)
                        zamestnanecMesic = zam.MesicniUdaje.FirstOrDefault(x => x.Rok == rr && x.Mesic == me);

                    vysl = new CursorSaldokontoMzdy();
                    string pomtext = "";

                    // Jiné_saldokonto codes start with JM. x is ignored, s adds the centre code, m
                    // adds the year and month, and c adds the personal number and sets Popis to
                    // the employee text. For example, pattern cm with number 42, Rok 2031 and
                    // Mesic 3 gives JM000423103.
                    if (ucet.TypSaldokonta == TypSaldokontnihoUctuEnum.Jiné_saldokonto)
                    {
                        pomtext = $"JM";
                        foreach (var c in lp)
                        {
                            switch (c)
                            {
                                case 'x':
                                    break;
                                case 's':
                                    pomtext += zamestnanecMesic?.Stredisko?.Kod;
                                    break;
                                case 'm':
                                    // Substring(2, 2) keeps the last two digits of a four-digit
                                    // year, for example 2031 gives 31. Adding 100 pads the month,
                                    // for example 3 gives 103 and then 03.
                                    pomtext += $"{rr.ToString().Substring(2, 2)}{(me + 100).ToString().Substring(1, 2)}";
                                    break;
                                case 'c':
                                    if (zam != null)
                                    {
                                        // Adding 100000 and dropping the first digit pads personal
                                        // numbers below 100000 to five digits, for example 42
                                        // gives 00042.
                                        pomtext += (zam.OsobniCislo + 100000).ToString().Substring(1, 5);
                                        vysl.Popis = zam.ThisString;
                                    }
                                    break;
                                default:
                                    pomtext += c;
                                    break;
                            }
                        }
                        vysl.Kod = pomtext;
                        vysl.Druh = DruhPolozkySaldaEnum.Jiné_saldokonto;
                    }
                    else
                    {
                        // Receivable codes start with PM and payable codes with ZM, followed by
                        // the year and month. Here c, m and x add nothing, s adds the centre and z
                        // adds the health insurer code. For example, a payable for Rok 2031, Mesic
                        // 3 and pattern "-z" with insurer code 111 gives ZM3103-111.
                        if (ucet.TypSaldokonta == TypSaldokontnihoUctuEnum.Pohledávka)
                        {
                            pomtext = $"PM{rr.ToString().Substring(2, 2)}{(me + 100).ToString().Substring(1, 2)}";
                        }
                        else
                        {
                            pomtext = $"ZM{rr.ToString().Substring(2, 2)}{(me + 100).ToString().Substring(1, 2)}";
                        }

                        foreach (var c in lp)
                        {
                            switch (c)
                            {
                                case 'c':
                                    break;
                                case 'm':
                                    break;
                                case 'x':
                                    break;
                                case 's':
                                    pomtext += zamestnanecMesic?.Stredisko?.Kod;
                                    break;
                                case 'z':
                                    pomtext += zamestnanecMesic?.ZdravotniPojistovna?.Kod;
                                    break;
                                default:
                                    pomtext += c;
                                    break;
                            }
                        }
                        ZakonnaSrazkaZeMzdy srazka;

                        srazka = null;
                        // For employee deductions, a bulk deduction adds its recipient code and
                        // payee data. An individual deduction adds the five-digit personal number
                        // and two-digit row, for example row 7 gives 07. The code is set even when
                        // the component has no deduction.
                        if (pomvarsal == VariantaSaldaZeMzdyEnum.Srážka_ze_mzdy && zam is not null)
                        {
                            var zsrz = slozka.Srazka;
                            if (zsrz is not null)
                            {
                                var hsrz = zsrz.HromadnaSrazka;
                                if (hsrz is not null)
                                {
                                    pomtext += $"{hsrz.KodPrijemce}";
                                    vysl.Subjekt = hsrz.Prijemce;
                                    vysl.CisloBU = hsrz.BU.CisloBUKomplet;
                                    vysl.VS = hsrz.VariabilniSymbol;
                                    vysl.KS = hsrz.KonstantniSymbol;
                                    vysl.SS = hsrz.SpecifickySymbol;
                                    vysl.Popis = hsrz.Poznamka;
                                }
                                else
                                {
                                    pomtext += $"{(zam.OsobniCislo + 100000).ToString().Substring(1, 5)}{(zsrz.Radek + 100).ToString().Substring(1, 2)}";
                                    vysl.Subjekt = zsrz.Subjekt;
                                    vysl.CisloBU = zsrz.BU?.CisloBUKomplet;
                                    vysl.VS = zsrz.VariabilniSymbol;
                                    vysl.KS = zsrz.KonstantniSymbol;
                                    vysl.SS = zsrz.SpecifickySymbol;
                                }
                            }

                            vysl.Kod = pomtext;
                            // With this setting on, the employee text replaces any deduction note
                            // as the description.
                            if (SupervisorKlasikCore.Nastaveni.JmenoZamestanceNaZavazku)
                                vysl.Popis = zam.ThisString;
                        }
                        else
                        {
                            // Other variants take payee data from the statutory deduction with the
                            // matching Kod in the component's data space. Health insurance also
                            // requires the employee's insurer to match KodPrijemce.
                            if (pomvarsal == VariantaSaldaZeMzdyEnum.Zálohavá_daň)
                                srazka = ds.Query<ZakonnaSrazkaZeMzdy>().FirstOrDefault(x => x.Kod == "D1");
                            else if (pomvarsal == VariantaSaldaZeMzdyEnum.Srážková_daň)
                                srazka = ds.Query<ZakonnaSrazkaZeMzdy>().FirstOrDefault(x => x.Kod == "D2");
                            else if (pomvarsal == VariantaSaldaZeMzdyEnum.Sociální)
                                srazka = ds.Query<ZakonnaSrazkaZeMzdy>().FirstOrDefault(x => x.Kod == "SP");
                            else if (pomvarsal == VariantaSaldaZeMzdyEnum.Zdravotní && zamestnanecMesic?.ZdravotniPojistovna != null)
                                srazka = ds.Query<ZakonnaSrazkaZeMzdy>().FirstOrDefault(x => x.Kod == "ZP" && x.KodPrijemce == zamestnanecMesic.ZdravotniPojistovna.Kod);
                            else if (pomvarsal == VariantaSaldaZeMzdyEnum.Zák_poj_zaměstnavatele)
                                srazka = ds.Query<ZakonnaSrazkaZeMzdy>().FirstOrDefault(x => x.Kod == "ZPOZ");

                            // Only a found deduction sets Kod. Otherwise Kod stays null, and the
                            // posting loop attaches no saldo item for this side because it skips
                            // blank codes.
                            if (srazka != null)
                            {
                                vysl.Kod = pomtext;
                                vysl.Subjekt = srazka.Prijemce;
                                vysl.CisloBU = srazka.BU.CisloBUKomplet;
                                vysl.VS = srazka.VariabilniSymbol;
                                vysl.KS = srazka.KonstantniSymbol;
                                vysl.SS = srazka.SpecifickySymbol;
                                vysl.Popis = srazka.Poznamka;
                            }
                        }

                        // The item kind follows the account's saldo type: receivable accounts give
                        // receivables from wages, all others payables from wages.
                        if (ucet.TypSaldokonta == TypSaldokontnihoUctuEnum.Pohledávka)
                            vysl.Druh = DruhPolozkySaldaEnum.Pohledávka_z_mezd;
                        else
                            vysl.Druh = DruhPolozkySaldaEnum.Závazek_z_mezd;
                    }
                }
            }

            return vysl;
        }

    }
}
