/*
 * Persists a company record and builds sales summaries for it from DS_PohybProduktu movements
 * whose type code starts with "5". AktualizujNapocetProdejuZDS fills ProdejeNahled for one
 * company, and AktualizujNapocetProdej fills its two yearly totals. The static
 * AktualizujNapocetProdejuAdresare does the same for every company from one grouped query and
 * saves once at the end. Related collections are built on first access and cached in fields, and
 * changes to the Pobocky collection are mirrored into Podsubjekty links. Static helpers split a
 * Slovak tax identifier into its local number, its two-letter prefix and the digits after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Company entity, derived from Subjekt and loaded through a DevExpress XPO Session; the
    /// attributes register its data name, modules and icon.
    /// </summary>
    [DataInfo("Firma")]
    [Moduly(ModulEnum.ALL)]
    [Obrazek("home")]
    public class Firma : Subjekt
    {
        /// <summary>
        /// The order of members matters: the alias on NespolehlivyPlatceDPH compares against the
        /// value 2, which is Nespolehlivý_plátce (Neprovedena = 0, Spolehlivý_plátce = 1).
        /// </summary>
        public enum VysledekKontrolyDPHEnum { Neprovedena, Spolehlivý_plátce, Nespolehlivý_plátce, Platce_nenalezen }

        public Firma(Session session) : base(session) { }

        /// <summary>
        /// Backing field for ProdejeNahled: one integer sales total per month, each followed by
        /// ";", oldest month first, or null when every month is zero.
        /// </summary>
        private string _ProdejeNahled;
        /// <summary>
        /// Mutable and shared by all instances; it sets both how far back the sales window reaches
        /// and how many entries the ProdejeNahled string gets.
        /// </summary>
        public static int PocetMesicuNahledProdeju = 48;

        string _Ico;
        [AXBindable("Ičo")]
        [FastLookup()]
        public string Ico { get { return GetMemberValue(ref _Ico); } set { SetMemberValue(value, ref _Ico); } }

        private bool _NenactenaZAresu;
        [AXBindable("Nenačtena z ARES?")]
        public bool NenactenaZAresu { get { return GetMemberValue(ref _NenactenaZAresu); } set { SetMemberValue(value, ref _NenactenaZAresu); } }

        private DateTime? _DatumNacteniZAresu;
        [AXBindable("Poslední načtení z ARES")]
        public DateTime? DatumNacteniZAresu { get { return GetMemberValue(ref _DatumNacteniZAresu); } set { SetMemberValue(value, ref _DatumNacteniZAresu); } }

        /// <summary>
        /// Start of the sales window: the first day of the current month minus
        /// PocetMesicuNahledProdeju months. With 48, if today is in month M, the window begins at
        /// the first day of M-48.
        /// </summary>
        static DateTime ProdejeNahledOd { get { return new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-PocetMesicuNahledProdeju); } }
        /// <summary>
        /// First day of the current month, used as an exclusive upper bound.
        /// </summary>
        static DateTime ProdejeNahledDoBez { get { return new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1); } }

        /// <summary>
        /// načítá výsledky z uložených pohybů do databáze DS. Tím se výrazně zvyšuje výkon a snižuje se datový tok, než posouvat celé seznamy až na místo načtení (databázové úlohy)
        /// </summary>
        public void AktualizujNapocetProdejuZDS()
        {
            // Any failure is reported through SupervisorCore.ShowException and not rethrown. If
            // the failure comes before the assignment, ProdejeNahled keeps its previous value.
            try
            {
                DateTime prvniho = ProdejeNahledOd;
                // Companies with a blank Ico are skipped entirely, so their ProdejeNahled is left
                // unchanged.
                if (!string.IsNullOrWhiteSpace(this.Ico))
                {
                    // Grouped and summed by the query provider, so only one row per month comes
                    // back. The match is on the trimmed Ico of the branch's company.
                    var polozky = from p in this.Session.Query<DS_PohybProduktu>()
                                  where (p.Pobocka.Firma.Ico == this.Ico.Trim() && p.DruhPohybu.Kod.StartsWith("5") && p.Datum.Datum >= prvniho)
                                  group p by p.Datum.Mesic into g
                                  orderby g.Key
                                  select new { Datum = g.Key, Prodej = g.Sum(p => p.Castka) };

           
                    var mesicni = polozky.ToList();

                    string szResult = null;
                    for (int i = 0; i < Firma.PocetMesicuNahledProdeju; i++)
                    {
                        // Last day of the i-th month of the window. For i = 0 this is the last day
                        // of the first month. For i = 47 it is the last day of the month before
                        // the current one, so the current month never appears.
                        DateTime datum = prvniho.AddMonths(i + 1).AddDays(-1).Date;
                        // Builds the month key the group key must equal: year minus 2000, times
                        // 100, plus the month. For example, year 2025 and month 7 give 25*100+7 =
                        // 2507.
                        int mesic = (datum.Year - 2000) * 100 + datum.Month;
                        var polozka = mesicni.FirstOrDefault(n => n.Datum == mesic);
                        // A month without a group writes "0". Convert.ToInt32 rounds the decimal
                        // sum, and a sum outside the int range throws, which lands in the catch.
                        szResult += ((polozka == null) ? "0" : Convert.ToInt32(polozka.Prodej).ToString()) + ";";
                    }
                    // Removing every "0;" leaves an empty string only when all months are zero, so
                    // an all-zero history is stored as null. A count of 0 also leaves szResult
                    // null.
                    if (szResult != null && !String.IsNullOrWhiteSpace(szResult.Replace("0;", "")))
                        this.ProdejeNahled = szResult;
                    else
                        this.ProdejeNahled = null;
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
        }


        private XPCollection<Aktivita> _AktivityVcetnePodsubjektu;
        [MemberDesignTimeVisibility(true)]
        public XPCollection<Aktivita> AktivityVcetnePodsubjektu
        {
            get
            {
                // Built once per object and then cached, so the criteria keep the Oid that was
                // current at first access.
                if (_AktivityVcetnePodsubjektu == null)
                {
                    _AktivityVcetnePodsubjektu = new XPCollection<Aktivita>(Session);
                    // Activities whose priority is not Nizká and that have at least one linked
                    // object whose Subjekt belongs to this company.
                    _AktivityVcetnePodsubjektu.Criteria = new BinaryOperator("Priorita", Aktivita.PrioritaEnum.Nizká).Not() & new ContainsOperator("Objekty", new BinaryOperator("Subjekt.Firma.Oid", this.Oid));
                }
                return _AktivityVcetnePodsubjektu;
            }
        }

        private XPCollection<Ukol> _UkolyVcetnePodsubjektu;
        [MemberDesignTimeVisibility(true)]
        public XPCollection<Ukol> UkolyVcetnePodsubjektu
        {
            get
            {
                if (_UkolyVcetnePodsubjektu == null)
                {
                    // Runs immediately and captures the Oids of VazbaOsoby links whose Nadsubjekt
                    // belongs to this company. Links added later are not seen by the cached
                    // collection.
                    var seznamOsobFirmy = this.Session.Query<VazbaOsoby>().Where(x => x.Nadsubjekt.Firma.Oid == this.Oid).Select(x => x.Oid).ToList();
                    _UkolyVcetnePodsubjektu = new XPCollection<Ukol>(Session);
                    // Tasks having at least one linked object whose Subjekt Oid is in the captured
                    // list.
                    _UkolyVcetnePodsubjektu.Criteria = new ContainsOperator("Objekty", new InOperator("Subjekt.Oid", seznamOsobFirmy));
                }
                return _UkolyVcetnePodsubjektu;
            }
        }

        public void AktualizujNapocetProdej()
        {
            try
            {
                // Yearly windows end at the first day of the current month (exclusive). The last
                // year covers the 12 months before it, and the year before covers the 12 months
                // before that.
                DateTime posledniho = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                DateTime prvniho = posledniho.AddMonths(-12);
                DateTime predprvniho = prvniho.AddMonths(-12);

                // Reading Count loads the DS collection. A null collection (blank Ico) or an empty
                // one leaves both totals unchanged.
                if (this.DSPohybyProdeju != null && this.DSPohybyProdeju.Count > 0)
                {
                    var hloub = Session.Query<DS_PohybProduktu>().Where(p => p.Pobocka.Firma.Ico == Ico && p.DruhPohybu.Kod.StartsWith("5"));

                    // The last-year total comes from a fresh query on this session, filtered only
                    // by Ico and type code.
                    this.ProdejeZaPosledniRok = hloub.Where(p => p.Datum.Datum >= prvniho && p.Datum.Datum < posledniho).Sum(p => p.Castka);
                    // The previous-year total is summed in memory from the DSPohybyProdeju
                    // collection, which is already limited to dates from ProdejeNahledOd on.
                    this.ProdejeZaPredposledniRok = this.DSPohybyProdeju.Where(p => p.Datum.Datum >= predprvniho && p.Datum.Datum < prvniho).Sum(p => p.Castka);
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
        }

        private decimal _ProdejeZaPosledniRok;
        /// <summary>
        /// Written only by the sales recalculation methods; NeKopirovat is applied to both totals.
        /// </summary>
        [AXBindable("Prodeje za posl. rok", "n0")]
        [NeKopirovat]
        public decimal ProdejeZaPosledniRok { get { return GetMemberValue(ref _ProdejeZaPosledniRok); } set { SetMemberValue(value, ref _ProdejeZaPosledniRok); } }

        private decimal _ProdejeZaPredposledniRok;
        [AXBindable("Prodeje za předposl. rok", "n0")]
        [NeKopirovat]
        public decimal ProdejeZaPredposledniRok { get { return GetMemberValue(ref _ProdejeZaPredposledniRok); } set { SetMemberValue(value, ref _ProdejeZaPredposledniRok); } }

        [AXBindable("Meziroční nárust prodejů")]
        public double ZmenavProdejichVProcentech
        {
            get
            {
                // Returns 0 when there is no previous-year total, so the division below can never
                // divide by zero.
                if (ProdejeZaPredposledniRok == 0.0m)
                    return 0.0;
                // A ratio, not multiplied by 100: 120 against 100 gives (120-100)/100 = 0.2.
                var nak = (ProdejeZaPosledniRok - ProdejeZaPredposledniRok) / ProdejeZaPredposledniRok;
                return (double)nak;
            }
        }

        public static void AktualizujNapocetProdejuAdresare()
        {
            // Uses its own DatovyProstor, independent of any session the caller holds, and
            // validations are turned off for the bulk update.
            using (DatovyProstor ds = new DatovyProstor())
            {
                ds.PerformValidations = false;
                using (var firmy = new XPCollection<Firma>(ds))
                {
                    DateTime prvniho = ProdejeNahledOd;
                    int cnt = 1;
                    // One query for all companies, grouped by day and company Ico and materialised
                    // to a list. Per-company work after this runs in memory only.
                    var souhrnneMesicni = ds.Query<DS_PohybProduktu>().Where(p => p.DruhPohybu.Kod.StartsWith("5") && p.Datum.Datum >= prvniho)
                                                                .GroupBy(p => new { p.Datum.Datum, p.Pobocka.Firma.Ico })
                                                                .Select(g => new { Ico = g.Key.Ico, Datum = g.Key.Datum, Prodej = g.Sum(p => p.Castka) })
                                                                .ToList();
                    foreach (var firma in firmy)
                    {
                        // Both suppression flags are set on every company before its values
                        // change.
                        firma.PotlacitPopisy = true;
                        firma.PotlacitZaznamPosledniZmeny = true;
                        SupervisorCore.ShowWaitWindow($"Aktualizuji nápočty firem  {cnt} z {firmy.Count}");
                        try
                        {
                            // The company's Ico is trimmed but the grouped Ico is not, so a match
                            // needs the stored movement Ico to equal the trimmed value.
                            if (!string.IsNullOrWhiteSpace(firma.Ico) && souhrnneMesicni.Any(p => p.Ico == firma.Ico?.Trim()))
                            {
                                // Must be reset here because prvniho is overwritten below with the
                                // 12-month boundary. Without the reset, the next company's window
                                // would start at the wrong month.
                                prvniho = ProdejeNahledOd;
                                var mesicni = souhrnneMesicni.Where(p => p.Ico == firma.Ico.Trim()).OrderBy(p => p.Datum).Select(p => new { Datum = p.Datum, Prodej = p.Prodej }).ToList();
                                string szResult = null;
                                for (int i = 0; i < Firma.PocetMesicuNahledProdeju; i++)
                                {
                                    DateTime datum = prvniho.AddMonths(i + 1).AddDays(-1).Date;
                                    // Here the match is on the month of that date, so every day
                                    // with sales in that month adds to the month's sum.
                                    var polozky = mesicni.Where(n => n.Datum?.Year == datum.Year && n.Datum?.Month == datum.Month).ToList();
                                    // Days of the month are summed, and the sum is rounded to int.
                                    // A month with no rows writes "0".
                                    szResult += ((polozky.Count == 0) ? "0" : Convert.ToInt32(polozky.Sum(n => n.Prodej)).ToString()) + ";";
                                }
                                // Same rule as the per-company method: an all-zero history is
                                // stored as null.
                                if (szResult != null && !String.IsNullOrWhiteSpace(szResult.Replace("0;", "")))
                                    firma.ProdejeNahled = szResult;
                                else
                                    firma.ProdejeNahled = null;

                                DateTime posledniho = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                                prvniho = posledniho.AddMonths(-12);
                                DateTime predprvniho = prvniho.AddMonths(-12);

                                // Rows with a null date fail both comparisons and are not counted.
                                firma.ProdejeZaPosledniRok = mesicni.Where(p => p.Datum >= prvniho && p.Datum < posledniho).Sum(p => p.Prodej);
                                firma.ProdejeZaPredposledniRok = mesicni.Where(p => p.Datum >= predprvniho && p.Datum < prvniho).Sum(p => p.Prodej);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure for one company is reported and the loop continues with
                            // the next one.
                            SupervisorCore.ShowException(ex);
                        }
                        cnt++;
                    }
                    SupervisorCore.ShowWaitWindow($"Ukládám nápočty firem");
                    // A single save for all companies, so nothing is written until the loop ends.
                    // Any save error is taken from ds.Exception.
                    if (!ds.Save(true))
                    {
                        SupervisorCore.ShowException(ds.Exception);
                    }
                }
            }
        }

        [AXBindable("Pohyby prodejů (DS)")]
        [MemberDesignTimeVisibility]
        public XPCollection<DS_PohybProduktu> DSPohybyProdeju
        {
            get { 
                // Stays null while Ico is blank, and callers must handle null. Once built, it is
                // cached with the Ico and window start taken at that moment.
                if((!string.IsNullOrWhiteSpace(this.Ico)) && _DSPohybyProduktu == null)
                {
                    _DSPohybyProduktu = new XPCollection<DS_PohybProduktu>(Session); // úmyslně nepoužívám GUID, protože platnost adresaře je v tomto případě důležitější, než konzistence a mohlo by se to protlačit skrze aktualizaci
                    // Movements of this company's branches, dated from the start of the sales
                    // window, with a type code starting with "5".
                    _DSPohybyProduktu.Criteria = new BinaryOperator("Pobocka.Firma.Ico", this.Ico) & new BinaryOperator("Datum.Datum", ProdejeNahledOd, BinaryOperatorType.GreaterOrEqual) & new FunctionOperator(FunctionOperatorType.StartsWith, new OperandProperty("DruhPohybu.Kod"), "5");
                }
                return _DSPohybyProduktu;  
            }
        }

        private XPCollection<DS_PohybProduktu> _DSPohybyProduktu;
        private XPCollection<DS_PohybProduktu> _DSPohybyNakupu;
        [AXBindable("Pohyby nákupů (DS)")]
        [MemberDesignTimeVisibility]
        public XPCollection<DS_PohybProduktu> DSPohybyNakupu
        {
            get
            {
                // Also null while Ico is blank.
                if((!string.IsNullOrWhiteSpace(this.Ico)) && _DSPohybyNakupu == null)
                {
                    _DSPohybyNakupu = new XPCollection<DS_PohybProduktu>(Session); // úmyslně nepoužívám GUID, protože platnost adresaře je v tomto případě důležitější než konzistence, a to i přes to, že se ukládá do lokální DB
                    // Unlike sales movements, purchases are matched on the movement's own
                    // Firma.Ico, have no date limit, and use the type codes "10" and "11".
                    _DSPohybyNakupu.Criteria = new BinaryOperator("Firma.Ico", this.Ico) & new InOperator("DruhPohybu.Kod", new object[] {"10","11"});
                }
                return _DSPohybyNakupu;
            }
        }
        /// <summary>
        /// Latest DatumDo among linked activities that start no later than tomorrow and whose
        /// subject's Nadsubjekt is this company.
        /// </summary>
        [AXBindable("Posl. aktivita")]
        [PersistentAlias("[<VazbaAktivityNaGUID>][Aktivita is not null AND  Aktivita.DatumOd <= LocalDateTimeTomorrow() and Subjekt is not null AND Subjekt.Nadsubjekt.Oid = ^.Oid].Max(Aktivita.DatumDo)")]
        public DateTime DatumPosledniAktivity { get { return AXEvaluateAlias<DateTime>(nameof(DatumPosledniAktivity), true, false); } }

        [AXBindable("Prodeje")]
        [NeKopirovat]
        [Size(SizeAttribute.Unlimited)]
        public string ProdejeNahled { get { return GetMemberValue(ref _ProdejeNahled); } set { SetMemberValue(value, ref _ProdejeNahled); } }

        /// <summary>
        /// Parsed from ProdejeNahled on every read, and null when there is no stored string.
        /// </summary>
        [NonPersistent]
        [MemberDesignTimeVisibility]
        [AXBindable("Prodeje za 36 měsíců")]
        public double[] ProdejeValues
        {
            get
            {
                if (this.ProdejeNahled != null)
                    return AXExtensionsCore.ToArray<double>(this.ProdejeNahled);
                return null;
            }
        }

        private Osoba _KontaktniOsoba;
        [AXBindable("Kontaktní osoba")]
        public Osoba KontaktniOsoba { get { return GetMemberValue(ref _KontaktniOsoba); } set { SetMemberValue(value, ref _KontaktniOsoba); } }


        string _Dic;
        [AXBindable("Dič")]
        public string Dic { get { return GetMemberValue(ref _Dic); } set { SetMemberValue(value, ref _Dic); } }

        string _DIClokalni;
        [AXBindable("DIČ lokální (není VAT ID)", ShortDisplayName = "DIČ lokální")]
        public string DicLokalni { get { return GetMemberValue(ref _DIClokalni); } set { SetMemberValue(value, ref _DIClokalni); } }

        /// <summary>
        /// Slovak local tax number derived from Dic and DicLokalni through DejDIC_SK.
        /// </summary>
        [AXBindable("DIČ Slovensko", ShortDisplayName = "DIČ Slovensko")]
        [NonPersistent()]
        [AXCalculated(nameof(Dic))]
        public string SK_DIC { get { return DejDIC_SK(Dic, DicLokalni); } }

        /// <summary>
        /// VAT identifier derived from Dic through DejICDPH_SK; it is null when Dic starts with a
        /// digit.
        /// </summary>
        [AXBindable("IČ DPH")]
        [NonPersistent()]
        [AXCalculated(nameof(Dic))]
        public string SK_ICDPH { get { return DejICDPH_SK(Dic, DicLokalni); } }

        string _Nazev;
        [AXBindable("Název")]
        [FulltextIndex()]
        [Size(512)]
        public string Nazev { get { return GetMemberValue(ref _Nazev); } set { SetMemberValue(value, ref _Nazev); } }

        string _Nazev1;
        [AXBindable("Nazev1")]
        public string Nazev1 { get { return GetMemberValue(ref _Nazev1); } set { SetMemberValue(value, ref _Nazev1); } }

        /// <summary>
        /// Removes contacts that have no synchronisation records. Postal addresses and contacts
        /// attached to an Osoba are kept.
        /// </summary>
        [GodFunction()]
        public static void VzmazKontaktyZeStarehoCRM()
        {
            using (DatovyProstor ds = new DatovyProstor())
            {
                // Loads every contact into memory, then deletes matching ones and commits them
                // together at the end.
                var vse = ds.Query<KontakBase>().ToList();
                foreach (var kontakt in vse)
                {
                    if (kontakt is PostovniAdresa) continue;
                    if (kontakt.NaKoho is Osoba) continue; // osoby zatím necháme protože mají vyřešeny vazby
                    if (kontakt.GUID.Synchronizace.Count == 0)
                    {
                        kontakt.Delete();
                    }
                }
                ds.CommitChanges();
            }
        }

        string _ObchodniRejstrik;
        [AXBindable("Obchodní rejstřík")]
        public string ObchodniRejstrik { get { return GetMemberValue(ref _ObchodniRejstrik); } set { SetMemberValue(value, ref _ObchodniRejstrik); } }

        bool _PlatceDPH;
        [AXBindable("Plátce DPH?")]
        public bool PlatceDPH { get { return GetMemberValue(ref _PlatceDPH); } set { SetMemberValue(value, ref _PlatceDPH); } }

        bool? _PotvrzenyPlatceDPH;
        [AXBindable("Poslední výsledek ověření plátce DPH")]
        public bool? PotvrzenyPlatceDPH { get { return GetMemberValue(ref _PotvrzenyPlatceDPH); } set { SetMemberValue(value, ref _PotvrzenyPlatceDPH); } }

        string _DicPosledniKontrolyDPH;
        [Size(32)]
        [AXBindable("DIČ poslední kontroly DPH")]
        public string DicPosledniKontrolyDPH { get { return GetMemberValue(ref _DicPosledniKontrolyDPH); } set { SetMemberValue(value, ref _DicPosledniKontrolyDPH); } }

        DateTime? _DatumOvereniDPH;
        [AXBindable("Datum ověření plátce DPH")]
        public DateTime? DatumOvereniDPH { get { return GetMemberValue(ref _DatumOvereniDPH); } set { SetMemberValue(value, ref _DatumOvereniDPH); } }

        /// <summary>
        /// Computed by BLAdresarCore.DejAktualniOvereniPlatceDPH from this company.
        /// </summary>
        [AXBindable("Aktuálně ověřený plátce DPH")]
        [NonPersistent()]
        [AXCalculated(nameof(Dic), nameof(PotvrzenyPlatceDPH), nameof(DicPosledniKontrolyDPH), nameof(DatumOvereniDPH))]
        public bool? OverenyPlatceDPH { get { return BLAdresarCore.DejAktualniOvereniPlatceDPH(this); } }

        XPCollection<Pobocka> pobocky;
        [AXBindable("Pobočky")]
        public XPCollection<Pobocka> Pobocky
        {
            get
            {
                // Created once and cached until ResetPobocky clears the field.
                if (this.pobocky == null)
                {
                    this.pobocky = new XPCollection<Pobocka>(this.Session);
                    // An unsaved company has no branches in the database, so loading is turned off
                    // and the collection holds only what is added in memory.
                    if (this.IsNew)
                    {
                        this.pobocky.LoadingEnabled = false;
                    }
                    else
                        this.pobocky.Criteria = new BinaryOperator("Firma.Oid", this.Oid);
                    // The handler keeps Podsubjekty in step with this collection. ResetPobocky
                    // removes it before dropping the collection.
                    this.pobocky.CollectionChanged += new XPCollectionChangedEventHandler(pobocky_CollectionChanged);
                }
                return this.pobocky;
            }
        }

        private void pobocky_CollectionChanged(object sender, XPCollectionChangedEventArgs e)
        {
            if (e.ChangedObject is Pobocka)
            {
                // přidání pobočky do podsubjektů
                Pobocka pob = (Pobocka)e.ChangedObject;
                // Adds a default VazbaOsoby link for a new branch only if no link to that branch
                // exists yet, which avoids duplicates.
                if (e.CollectionChangedType == XPCollectionChangedType.AfterAdd)
                {
                    if (!this.Podsubjekty.Any(x => x.Podsubjekt != null && x.Podsubjekt.Oid == pob.Oid))
                        this.Podsubjekty.Add(new VazbaOsoby(this.Session) { Podsubjekt = pob, Vychozi = true });
                }
                // odebrání pobočky z podsubjektů
                if (e.CollectionChangedType == XPCollectionChangedType.AfterRemove)
                {
                    // Only the first link pointing to the removed branch is removed.
                    VazbaOsoby vo = this.Podsubjekty.FirstOrDefault(x => x.Podsubjekt != null && x.Podsubjekt.Oid == pob.Oid);
                    if (vo != null)
                        this.Podsubjekty.Remove(vo);
                }
            }
        }

        private void ResetPobocky()
        {
            if (this.pobocky != null)
            {
                // Unsubscribing by a new delegate works because delegates to the same method on
                // the same instance compare equal.
                this.pobocky.CollectionChanged -= new XPCollectionChangedEventHandler(pobocky_CollectionChanged);
                this.pobocky = null;
            }
        }

        [AXBindable("NespolehlivyPlatceDPH")]
        [PersistentAlias("VysledekKontrolyDPH=2")]
        public bool NespolehlivyPlatceDPH { get { return this.AXEvaluateAlias<bool>("NespolehlivyPlatceDPH", true, false); } }

        public override string DejKratkyPopis()
        {
            // A non-blank Zkratka takes priority over Nazev.
            if (!string.IsNullOrWhiteSpace(Zkratka)) return Zkratka;
            return (Nazev);
        }
        public override string DejDlouhyPopis()
        {
            // Gives Nazev, a space, then ", Ič " and the Ico. When Ico is null, the result is
            // Nazev followed by a trailing space.
            return string.Format("{0} {1}", this.Nazev, this.Ico == null ? null : ", Ič " + this.Ico);
        }

        #region Domino
        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            // Extends the base list with Ico, Nazev and Nazev1. In detailed mode, every Podsubjekt
            // that is an Osoba is added too.
            var lst = base.DejObjektyKlicovychSlov(detailni);
            lst.AddRange(new object[] { this.Ico, this.Nazev, Nazev1 });
            if (detailni)
                // osoby
                lst.AddRange(from x in this.Podsubjekty where x.Podsubjekt is Osoba select x.Podsubjekt);
            return lst;
        }
        protected override void NastavObjektyKlicovychSlov(PomocnikSVyberemKlicovychSlov e)
        {
            base.NastavObjektyKlicovychSlov(e);
            // Nazev and Ico are registered as basic keywords, and VychoziVazba as a detailed one.
            e.PridejZakladniKlicovaSlova(Nazev, Ico);
            e.PridejDetailniKlicovaSlova(VychoziVazba);
        }
        #endregion      

        private VysledekKontrolyDPHEnum _VysledekKontrolyDPH;
        [AXBindable("VysledekKontrolyDPH")]
        public VysledekKontrolyDPHEnum VysledekKontrolyDPH { get { return GetMemberValue(ref _VysledekKontrolyDPH); } set { SetMemberValue(value, ref _VysledekKontrolyDPH); } }

        private DateTime? _PoslKontrolaDPH;
        [AXBindable("PoslKontrolaDPH")]
        public DateTime? PoslKontrolaDPH { get { return GetMemberValue(ref _PoslKontrolaDPH); } set { SetMemberValue(value, ref _PoslKontrolaDPH); } }

        /// <summary>
        /// A non-empty local number wins. Otherwise an "SK" prefix is stripped from Dic ("SK123"
        /// gives "123"), and a Dic starting with a digit is returned as is. Anything else gives
        /// null.
        /// </summary>
        public static string DejDIC_SK(string DIC, string DIClokalni = null)
        {
            string dic = null;
            if (!string.IsNullOrEmpty(DIClokalni))
                dic = DIClokalni;
            else if (DIC != null)
            {
                if (DIC.Length > 2 && DIC.Substring(0, 2) == "SK")
                    dic = DIC.Substring(2);
                else if (DIC.Length > 1 && (char.IsDigit(DIC[0])))
                    dic = DIC;
            }
            return dic;
        }

        public static string DejICDPH_SK(string DIC, string VATID = null)
        {
            string ic = null;
            // Returns Dic unchanged only when it is longer than two characters and starts with a
            // non-digit, so "SK123" is kept and "123" gives null.
            if (( DIC != null) && DIC.Length > 2 && !char.IsDigit(DIC[0]))
                ic = DIC;
            return ic;
        }

        public static string DejICDPH_SK_Kod(string DIC)
        {
            string icK = null;
            // The two-character prefix of such an identifier; "SK123" gives "SK".
            if (DIC != null && DIC.Length > 2 && !char.IsDigit(DIC[0]))
                icK = DIC.Substring(0,2);
            return icK;
        }

        public static string DejICDPH_SK_Cislo(string DIC)
        {
            // Defaults to the input, so a null value or one starting with a digit is returned
            // unchanged. Otherwise the first two characters are dropped.
            string icN = DIC;
            if (DIC != null && DIC.Length > 2 && !char.IsDigit(DIC[0]))
                icN = DIC.Substring(2);
            return icN;
        }


    }
}
