/*
 * Builds a vacation report from payroll items in one of two variants: the vacation days and hours
 * drawn by each employee, or each employee's remaining vacation. Init creates the year and month
 * spinners, the filter checkboxes and the report conditions, and the two employment-type
 * checkboxes switch each other off. DejData branches on the chosen variant. The drawing variant
 * aggregates payroll items per employee and month, splits them around the from-month and then adds
 * entitlement and daily workload from the yearly and monthly employee records. The balance variant
 * selects employees, works out the last processed month from the current payroll closing and lets
 * BLMzdy compute each balance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using Alvilia.Aplikace.Forms;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq.Helpers;

namespace Alvilia.Aplikace.Katalog.Ulohy;

/// <summary>
/// Report form over payroll items whose two variants return lists of different row types,
/// MujZamestnanec or BLMzdy.DovolenaZamestnance.
/// </summary>
public class FormSestavaCerpaniDovolene : FormSestavaTyp2<MzdovaSlozka>
{
    //Podmínky sestavy
    PodminkaSestavy<Zamestnanec>? podminkaZamestnanec;
    /// <summary>
    /// Like the other conditions, these stay null until Init registers them.
    /// </summary>
    PodminkaSestavy<Stredisko>? podminkaStredisko;
    PodminkaSestavy<DruhVydelecneCinnosti>? podminkaVydelecnaCinnost;

    //Controly
    private AXSpinControl ControlRok;
    /// <summary>
    /// In the balance variant only the to-month is read, to build the cut-off date.
    /// </summary>
    private AXSpinControl ControlMesicOd;
    private AXSpinControl ControlMesicDo;
    private AXCheckBoxControl JenAktivni;
    /// <summary>
    /// JenPRP and JenDPPaDPC are kept mutually exclusive by their DataChanged handlers.
    /// </summary>
    private AXCheckBoxControl JenPRP;
    private AXCheckBoxControl JenDPPaDPC;

    //Pomocné proměnné
    public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;
    /// <summary>
    /// Both values are read from the current payroll closing when the form object is created and
    /// seed the spinners in Init.
    /// </summary>
    public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;

    //Objekt sestavy
    public List<MujZamestnanec> MojiZamestnanci = new();

    public FormSestavaCerpaniDovolene() : base(null)
    {
    }

    /// <summary>
    /// Base initialisation runs first, before the controls are added and the conditions registered
    /// on Podminky.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        // The year spinner sets no range, unlike the month spinners, which are limited to 1 to 12.
        ControlRok = new AXSpinControl(this, "controlrok")
        {
            Caption = "Rok",
            Data = AktualniRok,
            Enabled = true
        };
        Add(ControlRok);

        ControlMesicOd = new AXSpinControl(this, "controlmesicod")
        {
            Caption = "Měsíc Od",
            Data = AktualniMesic,
            Enabled = true,
            MinValue = 1,
            MaxValue = 12,
        };
        Add(ControlMesicOd);

        ControlMesicDo = new AXSpinControl(this, "controlmesicdo")
        {
            Caption = "Měsíc Do",
            Data = AktualniMesic,
            Enabled = true,
            MinValue = 1,
            MaxValue = 12,
        };        
        Add(ControlMesicDo);

        JenAktivni = new AXCheckBoxControl(this, "JenAktivni")
        {
            Caption = "Jen aktivní",
            Enabled = true,
            Checked = true,
        };
        Add(JenAktivni);

        JenPRP = new AXCheckBoxControl(this, "JenPRP")
        {
            Caption = "Jen pracovní poměr",
            Enabled = true,
            Checked = false,

        };
        // The handler is attached before Add, so the check state set in the initializer raises no
        // change event through it.
        JenPRP.DataChanged += JenPRP_DataChanged;
        Add(JenPRP);


        JenDPPaDPC = new AXCheckBoxControl(this, "JenDPPaDPC")
        {
            Caption = "Jen DPP a DPČ",
            Enabled = true,
            Checked = false,

        };
        JenDPPaDPC.DataChanged += JenDPPaDPC_DataChanged;
        Add(JenDPPaDPC);

        //Nastavuji podmínky
        podminkaZamestnanec = Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "SkupinaDokladu.Zamestnanec", "Zaměstnanec", VariantaPodminkySestavyEnum.Where);
        // Each condition is registered under a payroll-item path that leads through SkupinaDokladu
        // to the employee.
        podminkaStredisko = Podminky.PridejPodminku<Stredisko>("Stredisko", "SkupinaDokladu.Zamestnanec.Stredisko", "Středisko", VariantaPodminkySestavyEnum.Where);
        podminkaVydelecnaCinnost = Podminky.PridejPodminku<DruhVydelecneCinnosti>("VydelecnaCinnost", "SkupinaDokladu.Zamestnanec.VydelecnaCinnost", "Výdělečná činnost", VariantaPodminkySestavyEnum.Where);
        podminkaVydelecnaCinnost.Enabled = true;
        // Restricts the values offered for this condition to the three employment codes.
        podminkaVydelecnaCinnost.CustomLookupCriteria += PodminkaVydelecnaCinnost_CustomCriteria;
    }

    /// <summary>
    /// Unchecking this box leaves the other one as it is; only checking it clears JenPRP.
    /// </summary>
    private void JenDPPaDPC_DataChanged(object sender, EventArgs e)
    {
        if (JenDPPaDPC.Checked)
        {
            JenPRP.Checked = false;
        }
    }

    private void JenPRP_DataChanged(object sender, EventArgs e)
    {
        if (JenPRP.Checked)
        {
            JenDPPaDPC.Checked = false;
        }
    }

    private void PodminkaVydelecnaCinnost_CustomCriteria(object sender, CustomCriteriaEventArgs e)
    {
        // The three equality tests are joined with OR, so the lookup lists records whose Kod is
        // PRP, DPP or DPČ.
        e.Criteria = new BinaryOperator("Kod", "PRP") | new BinaryOperator("Kod", "DPP") | new BinaryOperator("Kod", "DPČ");
    }

    /// <summary>
    /// The two names returned here are the exact strings matched by PriZmeneVarianty and DejData.
    /// </summary>
    public override List<string> DejVarianty()
    {
        List<string> Temp = new()
        {
            "Čerpání dovolené",
            "Zůstatek dovolené",
        };
        return Temp;
    }

    protected override void PriZmeneVarianty()
    {
        base.PriZmeneVarianty();

        if (ZvolenaVarianta == "Čerpání dovolené")
        {
            ControlMesicOd.Enabled = true;
            ControlMesicDo.Enabled = true;
        }

        // The from-month is disabled in this variant because the balance branch of DejData never
        // reads it.
        if (ZvolenaVarianta == "Zůstatek dovolené")
        {
            ControlMesicOd.Enabled = false;
            ControlMesicDo.Enabled = true;
        }
    }

    /// <summary>
    /// Returns a MujZamestnanec list for the drawing variant, a DovolenaZamestnance list for the
    /// balance variant, or null when no closing or no employee is found.
    /// </summary>
    public override IList? DejData()
    {
        IList? Ret = null;

        // Cleared on every call because the first variant returns this same list instance, so a
        // previous result would otherwise be extended.
        MojiZamestnanci.Clear();

        #region Proměnné a načtení controlů
        int rok = (int)ControlRok.Data!;
        int mesicOd = (int)ControlMesicOd.Data!;
        int mesicDo = (int)ControlMesicDo.Data!;
        #endregion

        switch (ZvolenaVarianta)
        {
            case "Čerpání dovolené":
                {
                    #region Výpočet datasetu
                    // Starts from the base form's payroll-item query and has no lower month bound,
                    // so months before mesicOd are loaded too and are counted below as drawing
                    // since the start of the year.
                    var query = DejQuery()
                        .Where(ms => ms.SkupinaDokladu.Doklad.Rok == rok && ms.SkupinaDokladu.Doklad.Mesic <= mesicDo && ms.SkupinaDokladu.Zamestnanec != null);

                    var grouped = query
                        .GroupBy(ms => new
                        {
                            CisloZamestnance = ms.SkupinaDokladu.Zamestnanec.OsobniCislo,
                            Mesic = ms.SkupinaDokladu.Doklad.Mesic
                        });

                    // Only items whose wage type has CerpaniDovolene equal to 1 or 2 and a
                    // positive amount are counted; items of 8 and -8 hours in one month sum to 8,
                    // not 0.
                    var data = grouped
                        .Select(grouped => new
                        {
                            CisloZamestnance = grouped.Key.CisloZamestnance,
                            Mesic = grouped.Key.Mesic,
                            Jmeno = grouped.Max(x => x.SkupinaDokladu.Zamestnanec.Osoba.Jmeno),
                            Prijmeni = grouped.Max(x => x.SkupinaDokladu.Zamestnanec.Osoba.Prijmeni),
                            Hodiny = grouped.Sum(x => ((int)x.DruhMzdy.CerpaniDovolene == 1 || (int)x.DruhMzdy.CerpaniDovolene == 2) && x.Hodiny > 0 ? x.Hodiny : 0),
                            Dny = grouped.Sum(x => ((int)x.DruhMzdy.CerpaniDovolene == 1 || (int)x.DruhMzdy.CerpaniDovolene == 2) && x.Dny > 0 ? x.Dny : 0),
                            Rok = grouped.Max(x => x.SkupinaDokladu.Doklad.Rok),
                            DatumUkonceni = grouped.Max(x => x.SkupinaDokladu.Zamestnanec.DatumUkonceni),
                            DruhVydelecneCinnosti = grouped.Max(x => x.SkupinaDokladu.Zamestnanec.VydelecnaCinnost.Kod),
                        })
                        .AsQueryable();

                    // These filters run on the per-month rows, using the highest end date and
                    // employment code found in each group.
                    if (JenAktivni.Checked)
                    {
                        // An employee whose end date falls in the chosen year counts as active
                        // only if it is in MesicOd or later; an end date in a later year keeps
                        // them and one in an earlier year excludes them.
                        data = data.Where(x => x.DatumUkonceni == null || x.DatumUkonceni.Value.Year > rok || x.DatumUkonceni.Value.Year == rok && x.DatumUkonceni.Value.Month >= mesicOd);
                    }

                    if (JenPRP.Checked)
                    {
                        data = data.Where(x => x.DruhVydelecneCinnosti == "PRP");
                    }

                    if (JenDPPaDPC.Checked)
                    {
                        data = data.Where(x => x.DruhVydelecneCinnosti == "DPP" || x.DruhVydelecneCinnosti == "DPČ");
                    }

                    // Materialising here lets the monthly rows be grouped by employee in memory.
                    var myGroupedData = data.ToList()
                        .GroupBy(x => x.CisloZamestnance)
                        .ToList();

                    foreach (var gd in myGroupedData)
                    {
                        MujZamestnanec mujZam = new();
                        // Each group holds at least one row, so FirstOrDefault returns a row here
                        // and the name comes from the employee's first month row.
                        mujZam.Jmeno = gd.FirstOrDefault().Jmeno;
                        mujZam.Prijmeni = gd.FirstOrDefault().Prijmeni;
                        mujZam.OsobniCislo = gd.FirstOrDefault().CisloZamestnance;

                        // With mesicOd 4 and mesicDo 6, months 1 to 3 add to the since-start
                        // totals and months 4 to 6 to the period totals.
                        mujZam.CerpaniOdZacatkuRokuDny = gd.Sum(x => x.Mesic < mesicOd ? x.Dny : 0);
                        mujZam.CerpaniOdZacatkuRokuHodiny = gd.Sum(x => x.Mesic < mesicOd ? x.Hodiny : 0);

                        mujZam.CerpaniVDanemOndobiDny = gd.Sum(x => x.Mesic >= mesicOd ? x.Dny : 0);
                        mujZam.CerpaniVDanemOndobiHodiny = gd.Sum(x => x.Mesic >= mesicOd ? x.Hodiny : 0);
                        
                        MojiZamestnanci.Add(mujZam);
                    }
                    #endregion

                    #region Vyplnění dalších údajů
                    List<int> CislaZamestnancu = new();

                    // The employee numbers limit the next two queries through Contains.
                    CislaZamestnancu = MojiZamestnanci.Select(x => x.OsobniCislo).ToList();

                    //Denní nárok na dovolenou
                    var zamestnanciRok = DatovyProstor.Session.Query<ZamestnanecRok>()
                        .Where(zam_rok => zam_rok.Rok == rok && CislaZamestnancu.Contains(zam_rok.Zamestnanec.OsobniCislo))
                        .Select(zam_rok => new
                        {
                            CisloZamestnance = zam_rok.Zamestnanec.OsobniCislo,
                            DovolenaNarokDny = zam_rok.DovolenaNarokDny,
                            DovolenaNarokHodiny = zam_rok.DovolenaNarokHodin,
                            DovolenaPrevodDny = zam_rok.DovolenaPrevodDny,
                            DovolenaPrevodHodiny = zam_rok.DovolenaPrevodHodin
                        })
                        .ToList();

                    // The monthly records of the whole year are fetched and grouped by employee so
                    // that one workload value can be picked per employee.
                    var zamestnanciMesic = DatovyProstor.Session.Query<ZamestnanecMesic>()
                        .Where(zam_mesic => zam_mesic.Rok == rok && CislaZamestnancu.Contains(zam_mesic.Zamestnanec.OsobniCislo))
                        .Select(zam_mesic => new
                        {
                            CisloZamestnance = zam_mesic.Zamestnanec.OsobniCislo,
                            DenniUvazek = zam_mesic.DenniUvazek
                        })
                        .ToList()
                        .GroupBy(x => x.CisloZamestnance)
                        .ToList();

                    foreach (var zam in MojiZamestnanci)
                    {
                        // An employee without a yearly record keeps the default 0 for all four
                        // entitlement fields.
                        if (zamestnanciRok.Where(x => x.CisloZamestnance == zam.OsobniCislo).Select(x => x).FirstOrDefault() != null)
                        {
                            zam.NarokCelkovyDny = zamestnanciRok.Where(x => x.CisloZamestnance == zam.OsobniCislo).Select(x => x).FirstOrDefault().DovolenaNarokDny;
                            zam.NarokCelkovyHodiny = zamestnanciRok.Where(x => x.CisloZamestnance == zam.OsobniCislo).Select(x => x).FirstOrDefault().DovolenaNarokHodiny;

                            zam.NarokStaryDny = zamestnanciRok.Where(x => x.CisloZamestnance == zam.OsobniCislo).Select(x => x).FirstOrDefault().DovolenaPrevodDny;
                            zam.NarokStaryHodiny = zamestnanciRok.Where(x => x.CisloZamestnance == zam.OsobniCislo).Select(x => x).FirstOrDefault().DovolenaPrevodHodiny;
                        }

                        if(zamestnanciMesic.Where(x => x.Key == zam.OsobniCislo).Select(x => x).FirstOrDefault() != null)
                        {
                            // Takes the workload of the last row in the employee's group, in the
                            // order the query returned the rows.
                            zam.DenniUvazek = zamestnanciMesic.Where(x => x.Key == zam.OsobniCislo).Select(x => x).FirstOrDefault().Select(y => y.DenniUvazek).LastOrDefault();
                        }
                    }
                    #endregion

                    Ret = MojiZamestnanci;
                    break;
                }
            case "Zůstatek dovolené":
                {
                    // The balance variant needs the current payroll closing; without one it shows
                    // a message and leaves the result null.
                    var uzaverka = UzaverkaMezd.AktualniUzaverka;

                    if(uzaverka == null)
                    {
                        SupervisorCore.ShowDialogMessage("Nenalezeno období zpracování");
                        break;
                    }

                    // PomocnyMesic is the last month passed to DejDovolenou as processed; a
                    // closing from a later year keeps 12 and one from an earlier year gives 0.
                    int PomocnyMesic = 12;
                    if (uzaverka.Rok == rok)
                    {
                        PomocnyMesic = uzaverka.Mesic;
                        // Closing month 6 of the chosen year gives 5 while the closing is below
                        // Zúčtováno and 6 once it has reached it.
                        if (uzaverka.Stav < StavUzaverkyMezdEnum.Zúčtováno)
                        {
                            PomocnyMesic--;
                        }
                    }
                    else if (uzaverka.Rok < rok)
                    {
                        PomocnyMesic = 0;
                    }

                    var kriterium = Podminky.DejHotnotuPodminy<DruhVydelecneCinnosti>("VydelecnaCinnost");
                    var binaryCriteria = Podminky.DejCriteriaPodminky("VydelecnaCinnost") as BinaryOperator;

                    List<BLMzdy.DovolenaZamestnance> myList = new();
                    List<Zamestnanec> mojiZam = new();

                    var zamestnanci = DatovyProstor.Session.Query<Zamestnanec>();
                    var query = zamestnanci.AsQueryable();

                    // Unlike the drawing variant, this test checks only the end year, so anyone
                    // who left during the chosen year is still included.
                    if (JenAktivni.Checked)
                    {
                        query = zamestnanci.Where(x => x.DatumUkonceni == null || x.DatumUkonceni.Value.Year >= rok);
                    }

                    if (JenPRP.Checked)
                    {
                        query = query.Where(x => x.VydelecnaCinnost.Kod == "PRP");
                    }

                    if (JenDPPaDPC.Checked)
                    {
                        query = query.Where(x => x.VydelecnaCinnost.Kod == "DPP" || x.VydelecnaCinnost.Kod == "DPČ");
                    }

                    // The conditions name the payroll item's paths, so here they are applied to the
                    // employee's own members; employee and centre compare by the number and code
                    // that their value lists use.
                    query = query.AppendWhere(new DevExpress.Data.Linq.CriteriaToExpressionConverter(), podminkaZamestnanec.DejCriteria("OsobniCislo", x => (x as Zamestnanec)?.OsobniCislo ?? x) & podminkaStredisko.DejCriteria("Stredisko.Kod", x => (x as Stredisko)?.Kod ?? x) & podminkaVydelecnaCinnost.DejCriteria("VydelecnaCinnost")) as IQueryable<Zamestnanec>;

                    var PomocnaPromenna = query
                        .Select(zam => zam)
                        .ToList();

                    // For years before 2024 only employees with code PRP are kept, whatever the
                    // checkboxes chose.
                    if (rok < 2024)
                    {
                        mojiZam = query
                        .Distinct()
                        .Where(x => x.VydelecnaCinnost.Kod == "PRP")
                        .ToList();
                    }
                    else
                    {
                        mojiZam = query
                        .Distinct()
                        .ToList();
                    }

                    // An empty employee selection returns null rather than an empty list.
                    if (mojiZam.Count > 0)
                    {
                        #region Výpočet datasetu
                        // Payroll data and drawing records are loaded once for all selected
                        // employees and then passed to each DejDovolenou call.
                        List<BLMzdy.TridaVyberuZeMzdovychSlozek> mzdy = BLMzdy.DejDataZeMzdovychSlozekProVypocetDovolene(mojiZam, rok);
                        List<BLMzdy.TridaProCerpaniDovolene> cerpani = BLMzdy.DejCerpaniDovoleneProVypocetDovolene(mojiZam, rok);

                        // Loads the yearly, monthly and sickness collections of all selected
                        // employees in one batch instead of one employee at a time in the loop.
                        DatovyProstor.Session.PreFetch(mojiZam, "RocniUdaje", "MesicniUdaje", "Nemocenske");

                        foreach (var zam in mojiZam)
                        {
                            BLMzdy.DovolenaZamestnance item = new();
                            // The yearly records are reloaded before each computation and read
                            // again below for the base hours entitlement.
                            zam.RocniUdaje.Reload();
                            // The cut-off date is the last day of the to-month, for example 29
                            // February for 2024 and month 2.
                            item = BLMzdy.DejDovolenou(zam, rok, PomocnyMesic, new DateTime(rok, mesicDo, DateTime.DaysInMonth(rok, mesicDo)), mzdy, cerpani);

                            var zamestnanecRok = zam.RocniUdaje.ToList()
                                .Where(x => x.Rok == rok)
                                .ToList()
                                .FirstOrDefault();

                            item.Jmeno = zam.Osoba.Jmeno;
                            item.Prijmeni = zam.Osoba.Prijmeni;
                            item.KodVydelecneCinnosti = zam.VydelecnaCinnost?.Kod;
                            // An employee without a record for the chosen year gets 0 here.
                            item.DovolenaVERP = zamestnanecRok != null ? zamestnanecRok.DovolenaNarokHodinZaklad : 0;
                            myList.Add(item);
                        }

                        Ret = myList;
                        #endregion
                    }
                    else
                    {
                        Ret = null;
                    }

                    break;
                }
        }
        return Ret;
    }

    /// <summary>
    /// Supplies the report header values: the condition description, the chosen year and months and
    /// the same last-day-of-month date that the balance variant uses.
    /// </summary>
    public override object? DejObjektPopisu()
    {
        return new
        {
            ObjektSestavy = DejPopisCriteria(),
            Rok = (int)ControlRok.Data!,
            MesicOd = (int)ControlMesicOd.Data!,
            MesicDo = (int)ControlMesicDo.Data!,
            KDatu = new DateTime((int)ControlRok.Data!, (int)ControlMesicDo.Data!, DateTime.DaysInMonth((int)ControlRok.Data!, (int)ControlMesicDo.Data!)),
        };
    }

    /// <summary>
    /// One result row of the drawing variant, filled by DejData from the per-month payroll totals
    /// and the employee's yearly and monthly records.
    /// </summary>
    public class MujZamestnanec
    {
        public string Jmeno { get; set; }
        public string Prijmeni { get; set; }
        public int OsobniCislo { get; set; }

        /// <summary>
        /// The Stary values hold the transferred entitlement taken from the yearly record's Prevod
        /// fields.
        /// </summary>
        public decimal NarokStaryDny { get; set; }
        public decimal NarokCelkovyDny { get; set; }
        public decimal CerpaniOdZacatkuRokuDny { get; set; }
        public decimal CerpaniVDanemOndobiDny { get; set; }

        public decimal NarokStaryHodiny { get; set; }
        public decimal NarokCelkovyHodiny { get; set; }
        public decimal CerpaniOdZacatkuRokuHodiny { get; set; }
        public decimal CerpaniVDanemOndobiHodiny { get; set; }

        /// <summary>
        /// Filled from the employee's monthly records and left at 0 when there are none for the
        /// chosen year.
        /// </summary>
        public decimal DenniUvazek { get; set; }
    }
}
