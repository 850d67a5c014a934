/*
 * Builds a payroll report form that lists one chosen employee's income month by month over a
 * chosen year and month range. Init creates the year and month spin controls, the employee lookup
 * and the result table, and choosing another employee clears the table and stores that employee's
 * number. DejData reads the name and phone of whoever processed the newest payroll report header,
 * turns the range into month bounds per year, and groups payroll-sheet rows into one Prijem per
 * month. Those rows fill the table and are returned, and DejObjektPopisu hands the same range and
 * processor details to the report header.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.UI;
using Alvilia.Aplikace.Forms;
using static Alvilia.Aplikace.SupervisorKlasikCore;
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Linq.Expressions;
using System.Net.NetworkInformation;

namespace Alvilia.Aplikace.Katalog.Ulohy;
/// <summary>
/// Report form whose base query, DejQuery, yields ZamestnanecMzdovyList rows, each holding one
/// value for one payroll-sheet line of one employee in one month.
/// </summary>
public class FormPotvrzeniOCistychPrijmech : FormSestavaTyp2<ZamestnanecMzdovyList>
{
    /// <summary>
    /// One list instance that is cleared and refilled in place; the table and the return value of
    /// DejData both point at it.
    /// </summary>
    List<Prijem> ZamestnanecPrijmy = new();

    /// <summary>
    /// Filled only by DejData from the newest report header; they stay empty, or keep earlier
    /// values, when no header exists.
    /// </summary>
    public string ZpracovalJmeno = string.Empty;
    public string ZpracovalTelefon = string.Empty;
    /// <summary>
    /// Read from the current payroll closing when the form is built; they seed the spin controls
    /// and are the fallback whenever a control holds null.
    /// </summary>
    public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;
    public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;
    public FormPotvrzeniOCistychPrijmech()
        : base(null) { }

    AXLookUpControl ZamestnanecHledacek;

    AXSpinControl ControlRokOd;
    AXSpinControl ControlRokDo;
    AXSpinControl ControlMesicOd;
    AXSpinControl ControlMesicDo;

    AXViewerControl TabulkaZamestnanecPrijmy;

    /// <summary>
    /// Set by the lookup's DataChanged handler, with 0 meaning no employee; the query in DejData
    /// filters by this number.
    /// </summary>
    int ZamestnanecCislo;

    protected override void Init()
    {
        base.Init();

        // The year spins have no Min or Max limits, while the month spins are held to 1 through
        // 12.
        ControlRokOd = new AXSpinControl(this, "controlrokod") { Caption = "RokOd", Data = AktualniRok, Enabled = true };
        Add(ControlRokOd);

        ControlRokDo = new AXSpinControl(this, "controlrokdo") { Caption = "RokDo", Data = AktualniRok, Enabled = true };
        Add(ControlRokDo);

        ControlMesicOd = new AXSpinControl(this, "controlmesicod") { Caption = "Měsíc Od", Data = AktualniMesic, Enabled = true, MinValue = 1, MaxValue = 12 };
        Add(ControlMesicOd);

        ControlMesicDo = new AXSpinControl(this, "controlmesicdo") { Caption = "Měsíc Do", Data = AktualniMesic, Enabled = true, MinValue = 1, MaxValue = 12 };
        Add(ControlMesicDo);

        // Lookup over Zamestnanec records, shown by their ThisString text.
        ZamestnanecHledacek = new AXLookUpControl(this, "ZamestnanecHledacek") { Caption = "Zaměstnanec", DataMemberInfo = typeof(Zamestnanec), Mask = nameof(Zamestnanec.ThisString), AlwaysEditable = false };
        ZamestnanecHledacek.DataChanged += ZamestnanecHledacek_DataChanged;
        Add(ZamestnanecHledacek);


        TabulkaZamestnanecPrijmy = new AXViewerControl(this, "TabulkaZamestnanecPrijmy") { Caption = "Příjmy zaměstnance", Enabled = true };
        Add(TabulkaZamestnanecPrijmy);
    }

    /// <summary>
    /// Drops the previous employee's rows so the table never shows data for someone other than the
    /// current choice.
    /// </summary>
    private void ZamestnanecHledacek_DataChanged(object sender, EventArgs e)
    {
        ClearGUI();
        ZamestnanecPrijmy.Clear();

        TabulkaZamestnanecPrijmy.Data = null;
        TabulkaZamestnanecPrijmy.Update();

        if (ZamestnanecHledacek.Data is Zamestnanec z)
        {
            ZamestnanecCislo = z.OsobniCislo;
        }
        else
        {
            ZamestnanecCislo = 0;
        }
    }

    public void ClearGUI()
    {
        TabulkaZamestnanecPrijmy.Data = null;
        TabulkaZamestnanecPrijmy.Update();
    }

    public override List<string> DejVarianty()
    {
        return new() { "Příjmy zaměstnance" };
    }
    public override IList? DejData()
    {
        // Loads every header into memory, sorts by Rok and then Mesic descending, and takes the
        // first, which is the latest period.
        var Posledni = DatovyProstor.Session.Query<HlavickaHlaseniMzdy>().Select(p => p).ToList().OrderByDescending(x => x.Rok).ThenByDescending(x => x.Mesic).ToList().FirstOrDefault();
        if (Posledni != null)
        {
            ZpracovalJmeno = $"{Posledni.ZpracovalJmeno} {Posledni.ZpracovalPrijmeni}";
            ZpracovalTelefon = Posledni.KontaktniTelefon;
        }

        IList? Out = null;

        // The casts throw if a control holds something other than an int.
        var rokOd = (int)(ControlRokOd.Data ?? AktualniRok);
        var rokDo = (int)(ControlRokDo.Data ?? AktualniRok);
        var OdMesic = (int)(ControlMesicOd.Data ?? AktualniMesic);
        var DoMesic = (int)(ControlMesicDo.Data ?? AktualniMesic);

        // In a single year both bounds are the same pair. Across years, with year N month 10 to
        // year N+2 month 3, year N keeps months 10 to 12, year N+2 keeps months 1 to 3, and year
        // N+1 is matched whole by the third condition of the filter.
        int od1, do1, od2, do2 = 0;
        if (rokOd == rokDo)
        {
            od1 = OdMesic;
            do1 = DoMesic;
            od2 = OdMesic;
            do2 = DoMesic;
        }
        else
        {
            od1 = OdMesic;
            do1 = 12;
            od2 = 1;
            do2 = DoMesic;
        }


        ZamestnanecPrijmy.Clear();


        // With no employee chosen, a message is shown and null is returned without any query.
        if (ZamestnanecHledacek.Data is Zamestnanec myZamestnanec)
        {


            if (ZvolenaVarianta == "Příjmy zaměstnance")
            {
                // Street and number come from the private address and are computed once, then
                // joined with each month's Obec and PSC.
                string adresa = PostovniAdresa.UrciUliciACislo(myZamestnanec.Osoba?.SoukromaVazba?.Sidlo);

                // Groups rows into one result per Rok and Mesic. Max only picks the employee
                // details, since all rows share one personal number. Each Sum adds only the values
                // whose payroll-sheet line number matches, so one pass yields every amount.
                // Sorting happens in memory after ToList.
                var datatmp = DejQuery()
                          .Where(zml => zml.Zamestnanec.OsobniCislo == ZamestnanecCislo && ((zml.Rok == rokOd && zml.Mesic >= od1 && zml.Mesic <= do1) || (zml.Rok == rokDo && zml.Mesic >= od2 && zml.Mesic <= do2) || (zml.Rok > rokOd && zml.Rok < rokDo)))
                          .GroupBy(zml => new { zml.Rok, zml.Mesic })
                          .Select(grouped => new
                          {
                              Mesic = grouped.Key.Mesic,
                              Rok = grouped.Key.Rok,
                              CisloZamestnance = grouped.Max(x => x.Zamestnanec.OsobniCislo),
                              DruhCinnosti = grouped.Max(x => x.Zamestnanec.VydelecnaCinnost.Kod),
                              Jmeno = grouped.Max(x => x.Zamestnanec.Osoba.Jmeno),
                              Prijmeni = grouped.Max(x => x.Zamestnanec.Osoba.Prijmeni),
                              RodneCislo = grouped.Max(x => x.Zamestnanec.Osoba.RodneCislo),
                              HrubaMzda = grouped.Sum(x => x.RadekML.CisloRadku == 81 ? x.Hodnota : 0),
                              CistaMzda = grouped.Sum(x => x.RadekML.CisloRadku == 210 ? x.Hodnota : 0),
                              DPN = grouped.Sum(x => x.RadekML.CisloRadku == 63 ? x.Hodnota : 0),
                              DruhCinnostiNazev = grouped.Max(x => x.Zamestnanec.VydelecnaCinnost.Nazev),
                              ZamestnanOd = grouped.Max(x => x.Zamestnanec.DatumNastupu),
                              ZamestnanDo = grouped.Max(x => x.Zamestnanec.DatumUkonceni),
                              Pojistne = grouped.Sum(x => x.RadekML.CisloRadku == 103 || x.RadekML.CisloRadku == 121 || x.RadekML.CisloRadku == 124 ? x.Hodnota : 0),
                              Ulice = grouped.Max(x => x.Zamestnanec.Ulice),
                              Obec = grouped.Max(x => x.Zamestnanec.Obec),
                              PSC = grouped.Max(x => x.Zamestnanec.PSC),
                              RZD = grouped.Sum(x => x.RadekML.CisloRadku == 143 ? x.Hodnota : 0),
                              DanovyBonus = grouped.Sum(x => x.RadekML.CisloRadku == 146 ? x.Hodnota : 0)
                          })
                          .ToList()
                          .OrderBy(x => x.Rok)
                          .ThenBy(x => x.Mesic);


                foreach (var prijem in datatmp)
                {
                    var p = new Prijem();

                    p.Jmeno = prijem.Jmeno;
                    p.Prijmeni = prijem.Prijmeni;
                    p.RodneCislo = prijem.RodneCislo;
                    p.CisloZamestnance = prijem.CisloZamestnance;
                    p.DruhCinnosti = prijem.DruhCinnosti;
                    // Net income plus DPN, minus RZD, plus the tax bonus; for instance 20000 +
                    // 1500 - 300 + 1000 gives 22200.
                    p.Vydelek = prijem.CistaMzda + prijem.DPN - prijem.RZD + prijem.DanovyBonus;
                    // Month is not zero-padded, so month 3 of year N shows as "3/N".
                    p.Obdobi = $"{prijem.Mesic}/{prijem.Rok}";
                    p.CistaMzda = prijem.CistaMzda;
                    p.DPN = prijem.DPN;
                    p.ZamestnanOd = prijem.ZamestnanOd;
                    p.ZamestnanDo = prijem.ZamestnanDo;
                    // Sums Pojistne over every month in the range, so each row carries the same
                    // total rather than its own month's amount.
                    p.Pojistne = datatmp.Sum(x => x.Pojistne);
                    p.DruhCinnostiNazev = prijem.DruhCinnostiNazev;
                    // Joins only the non-blank parts with ", ", so a missing street leaves just
                    // the town and postal code.
                    p.Adresa = string.Join(", ", new[] { adresa, prijem.Obec, prijem.PSC }
                                            .Where(x => !string.IsNullOrWhiteSpace(x)));

                    p.RZD = prijem.RZD;
                    p.DanovyBonus = prijem.DanovyBonus;

                    ZamestnanecPrijmy.Add(p);
                }

                // Binds the filled list to the table and refreshes it before the same list is
                // returned to the report.
                TabulkaZamestnanecPrijmy.Data = ZamestnanecPrijmy;
                TabulkaZamestnanecPrijmy.Update();
                Out = ZamestnanecPrijmy;
            }
        }
        else
        {
            SupervisorCore.ShowDialogMessage("Není vybrán zaměstnanec");
            return Out;
        }


        return Out;
    }

    /// <summary>
    /// Uses the same null fallbacks as DejData, so the header shows the range the query used. The
    /// processor fields hold whatever the last DejData call set.
    /// </summary>
    public override object DejObjektPopisu()
    {
        return new
        {
            Popis = DejPopisCriteria(),
            RokOd = (int)(ControlRokOd.Data ?? AktualniRok),
            RokDo = (int)(ControlRokDo.Data ?? AktualniRok),
            MesicOd = (int)(ControlMesicOd.Data ?? AktualniMesic),
            MesicDo = (int)(ControlMesicDo.Data ?? AktualniMesic),
            ZpracovalJmeno,
            ZpracovalTelefon
        };
    }


    /// <summary>
    /// One report row per month for the selected employee; it derives from AXBindableObjectBase so
    /// the viewer table can bind to it.
    /// </summary>
    public class Prijem : AXBindableObjectBase
    {
        public string Jmeno { get; set; }
        public string Prijmeni { get; set; }
        public int CisloZamestnance { get; set; }
        public string RodneCislo { get; set; }
        public string DruhCinnosti { get; set; }
        public decimal Vydelek { get; set; }
        public string Obdobi { get; set; }
        public decimal CistaMzda { get; set; }
        public decimal Pojistne { get; set; }
        public decimal DPN { get; set; }
        public DateTime ZamestnanOd { get; set; }
        public DateTime? ZamestnanDo { get; set; }
        public string DruhCinnostiNazev { get; set; }
        public string Adresa { get; set; }

        public decimal RZD { get; set; }
        public decimal DanovyBonus { get; set; }
    }
}
