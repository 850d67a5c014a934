/*
 * Shows one employee's shifts for a chosen month, read-only, and gives each shift up to today a
 * running monthly balance. It also builds the single summary row for the monthly attendance print
 * report. Changes to the month or year controls are combined into one month-year date field, and a
 * change there reloads the data. A change of employee reloads the data directly. UpdateData sets
 * the collection filter and loads it. GetReportData then reads that same loaded collection, so the
 * report always reflects the last filter applied. For report names containing "Upravená" it first
 * rebuilds each shift's attendance and work items.
 */
using System.Collections;
using DevExpress.Data.Filtering;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

/// <summary>
/// Zobrazuje měsíční docházku zvoleného zaměstnance za daný měsíc a připravuje data pro tiskovou sestavu s měsíčním saldem.
/// </summary>
public class MesicniDochazkaForm : FormCiselnik<PracovniSmena>
{
    /// <summary>
    /// Employee whose shifts are shown. When it is empty, the logged-in employee's Oid is used
    /// instead.
    /// </summary>
    private AXLookUpControl zamestnanecLookUpControl;
    private AXMonthControl mesicMonthControl;
    /// <summary>
    /// Year input, a spin control despite its name.
    /// </summary>
    private AXSpinControl rokMonthControl;
    /// <summary>
    /// Combined month-year value that drives loading. Only its Year and Month are read, and the day
    /// is always replaced by 1.
    /// </summary>
    private AXDateTimeDataField mesicrokControl;

    /// <summary>
    /// Zobrazuje docházku zaměstnance za zadaný měsíc.
    /// </summary>
    /// <param name="task">Úloha, která tuto formu spustila.</param>
    /// <param name="space">Prostor dat (nepoužívá se).</param>
    public MesicniDochazkaForm(AXFormTask task = null, AXSpace space = null) : base(task)
    {
    }

    protected override void Init()
    {
        base.Init();

        // The form only displays data, so it is read-only and the view, edit and action toolbars
        // are hidden.
        this.DataSpace.ReadOnly = true;
        this.ZobrazovateToolbarZobrazeni = false;
        this.ZobrazovateToolbarEditace = false;
        this.ZobrazovateToolbarAkce = false;
        this.IgnorovatNeulozenadata = true;
        // Loading stays off until UpdateData has set the month and employee criteria, which keeps
        // the collection from loading without a filter first.
        this.Collection.LoadingEnabled = false;

        zamestnanecLookUpControl = new AXLookUpControl(this, "zamestnanecLookUpControl");
        zamestnanecLookUpControl.DataMemberInfo = typeof(Zamestnanec);
        zamestnanecLookUpControl.Caption = "Zaměstnanec";
        // Starts on the logged-in employee, and only an administrator may pick someone else.
        zamestnanecLookUpControl.Data = this.DataSpace.Session.GetObjectByKey<Zamestnanec>(Zamestnanec.OidPrihlasenehoZamestnance);
        zamestnanecLookUpControl.EditableBase = Uzivatel.PrihlasenehyUzivatel.IsAdmin;
        zamestnanecLookUpControl.DataChanged += zamestnanecLookUpControl_DataChanged;
        this.Add(zamestnanecLookUpControl);

        mesicMonthControl = new AXMonthControl(this, "mesicMonthControl");
        mesicMonthControl.DataMemberInfo = typeof(Int32);
        mesicMonthControl.Caption = "Měsíc";
        mesicMonthControl.Data = DateTime.Today.Month;
        mesicMonthControl.DataChanged += this.mesicMonthControl_DataChanged;
        this.Add(mesicMonthControl);

        rokMonthControl = new AXSpinControl(this, "rokMonthControl");
        rokMonthControl.DataMemberInfo = typeof(Int32);
        rokMonthControl.Caption = "Rok";
        rokMonthControl.Data = DateTime.Today.Year;
        rokMonthControl.DataChanged += this.rokMonthControl_DataChanged;
        this.Add(rokMonthControl);

        mesicrokControl = new AXDateTimeDataField(this, "mesicrokMonthControl");
        mesicrokControl.DataMemberInfo = typeof(DateTime);
        mesicrokControl.Caption = "Měsíc";
        mesicrokControl.Data = DateTime.Today;
        mesicrokControl.Mask = "MMMM yyyy";
        // The combined month-year field reuses the year handler, which reloads the data when the
        // combined field itself changes.
        mesicrokControl.DataChanged += this.rokMonthControl_DataChanged;
        this.Add(mesicrokControl);
    }

    protected override void OnAfterLoaded(object sender, EventArgs e)
    {
        base.OnAfterLoaded(sender, e);
        // After loading, the previous month is selected, so in January the form shows December of
        // the prior year. Only the combined field is set here, and the separate month and year
        // controls keep their values.
        mesicrokControl.Data = DateTime.Now.AddMonths(-1);
    }

    private void zamestnanecLookUpControl_DataChanged(object sender, EventArgs e)
    {
        UpdateData();
    }

    private void mesicMonthControl_DataChanged(object sender, EventArgs e)
    {
        NastavMesicRok();
    }

    private void rokMonthControl_DataChanged(object sender, EventArgs e)
    {
        // A change to the year control only rebuilds the combined date. Any other sender, which
        // means the combined field, triggers the reload.
        if (sender == rokMonthControl)
        {
            NastavMesicRok();
        }
        else
        {
            UpdateData();
        }
    }

    private void NastavMesicRok()
    {
        // Setting the combined field reloads the data through its DataChanged.
        if (mesicMonthControl.Data != null && rokMonthControl.Data != null)
        {
            // Builds the first day of the chosen month. Nothing happens until both the month and
            // the year have a value.
            mesicrokControl.Data = new DateTime(Convert.ToInt32(rokMonthControl.Data), Convert.ToInt32(mesicMonthControl.Data), 1);
        }
    }

    private void UpdateData()
    {
        // An empty field falls back to DateTime.MinValue, which gives January of year 1.
        DateTime mesicrok = mesicrokControl.Data as DateTime? ?? DateTime.MinValue;
        DateTime prvniho = new DateTime(mesicrok.Year, mesicrok.Month, 1);
        int zamoid = zamestnanecLookUpControl.Data is Zamestnanec zam ? zam.Oid : Zamestnanec.OidPrihlasenehoZamestnance;
        // Filters one employee's shifts over a half-open range. For month 3, that is from day 1 of
        // month 3 up to but excluding day 1 of month 4, so the last day is included and the next
        // month is not.
        this.Collection.Criteria = new BinaryOperator("Zamestnanec.Oid", zamoid) & new BinaryOperator("ZakladniDobaOd", prvniho, BinaryOperatorType.GreaterOrEqual) &
                                  new BinaryOperator("ZakladniDobaOd", prvniho.AddMonths(1), BinaryOperatorType.Less);
        this.Collection.UpdateData(false, false);

        // Loading is enabled only now, after the criteria are in place.
        this.Collection.LoadingEnabled = true;
        TimeSpan mesicnisaldo = TimeSpan.Zero;

        this.Collection.LoadData();
        // A separate collection built from the loaded one is sorted by shift start, so the balance
        // accumulates in chronological order. Its sorting is cleared again before it is disposed.
        using (XPCollection pracovnismena = new XPCollection((XPBaseCollection)this.Collection.Collection))
        {
            pracovnismena.Sorting.Add(new SortProperty("ZakladniDobaOd", DevExpress.Xpo.DB.SortingDirection.Ascending));
            foreach (PracovniSmena smena in pracovnismena)
            {
                // Future shifts are skipped and keep whatever MesicniSaldo they already had.
                if (smena.ZakladniDobaOd.Date <= DateTime.Today)
                {
                    // Each day adds its reported time without NV minus its daily fund in hours.
                    // For example, days of 9 h and 7 h against an 8 h fund give balances of +1 h
                    // and then 0 h.
                    mesicnisaldo += smena.VykaznoBezNV - TimeSpan.FromHours(smena.DenniFond);
                    smena.MesicniSaldo = mesicnisaldo;
                }
            }
            pracovnismena.Sorting.Clear();
        }
    }

    /// <summary>
    /// Připraví data pro tiskovou sestavu měsíční docházky.
    /// </summary>
    /// <param name="reportName">Název sestavy. U upravené sestavy se směny před výpočtem přepočítají.</param>
    /// <returns>Seznam s jedním souhrnným záznamem za měsíc.</returns>
    public override IList GetReportData(string reportName = null)
    {
        DateTime mesicrok = mesicrokControl.Data as DateTime? ?? DateTime.MinValue;
        DateTime prvniho = new DateTime(mesicrok.Year, mesicrok.Month, 1);
        int mesic = prvniho.Month;
        int rok = prvniho.Year;
        int zamoid = zamestnanecLookUpControl.Data is Zamestnanec zam ? zam.Oid : Zamestnanec.OidPrihlasenehoZamestnance;
        // This month's record holds the hours carried over (PrevodHodin). When no record exists,
        // the carry-over counts as zero further down.
        var zamestnanecMesic = this.DataSpace.Session.Query<ZamestnanecMesic>().FirstOrDefault(z => z.Mesic == mesic && z.Rok == rok && z.Zamestnanec.Oid == zamoid);
        // AddMonths(-1) also moves the year back, so January looks up December of the previous
        // year.
        var zamestnanecMesicPredchozi = this.DataSpace.Session.Query<ZamestnanecMesic>().FirstOrDefault(z => z.Mesic == prvniho.AddMonths(-1).Month && z.Rok == prvniho.AddMonths(-1).Year && z.Zamestnanec.Oid == zamoid);

        TimeSpan fond = TimeSpan.Zero;
        TimeSpan vykazana_prace = TimeSpan.Zero;
        TimeSpan dochazka = TimeSpan.Zero;
        TimeSpan pracovneowc = TimeSpan.Zero;
        TimeSpan dennisaldo = TimeSpan.Zero;
        Double dovolena = 0;
        Double nahradnivolno = 0;
        Double svatky = 0;
        Double volnodnu = 0;
        // Work types are found by code, and the base type by its Vychozi flag. Each is null if no
        // match exists.
        PolozkaPrace pracoviste_dovolena = this.DataSpace.Session.Query<PolozkaPrace>().FirstOrDefault(p => p.Kod == "DOV");
        PolozkaPrace pracoviste_nahradnivolno = this.DataSpace.Session.Query<PolozkaPrace>().FirstOrDefault(p => p.Kod == "NVO");
        PolozkaPrace pracoviste_statnisvatek = this.DataSpace.Session.Query<PolozkaPrace>().FirstOrDefault(p => p.Kod == "SVA");
        PolozkaPrace pracoviste_zakladni = this.DataSpace.Session.Query<PolozkaPrace>().FirstOrDefault(p => p.Vychozi);
        TypPrichodOdchod prichod = this.DataSpace.Session.Query<TypPrichodOdchod>().FirstOrDefault(p => p.Kod == "SM");
        TypPrichodOdchod odchod = this.DataSpace.Session.Query<TypPrichodOdchod>().FirstOrDefault(p => p.Kod == "OB");
        // Used to spread reconstructed start times by up to 30 minutes either way and end times by
        // under a minute.
        Random rnd = new Random();
        foreach (PracovniSmena smena in this.Collection.Collection)
        {
            // Shifts are rewritten only for report names containing "Upravená". Other reports only
            // sum the existing values.
            if (reportName != null && reportName.Contains("Upravená"))
            {
                var vld = this.DataSpace.GetIAXObjectRules(typeof(PracovniSmena));
                if (vld is PracovniSmenaValidace psv)
                {
                    // Turns off OmezitObed in the shift validation's attendance logic, but only
                    // when the rules are PracovniSmenaValidace.
                    psv.LogikaDochazky.OmezitObed = false;
                }

                if (smena.DenniFond > 0)
                {
                    // Only past days with a positive fund are rebuilt. Today, future days and days
                    // with no fund have all attendance and work items deleted.
                    if (smena.ZakladniDobaOd.Date < DateTime.Today)
                    {
                        // Looks for the first work item whose type is not NVO or RE1. Its Dny
                        // value decides the target span, which defaults to 8 h 30 min.
                        PohybPrace cele = smena.PohybyPrace.FirstOrDefault(v => v.Prace != null && v.Prace.Kod != "NVO" && v.Prace.Kod != "RE1");
                        var denmimopaus = new TimeSpan(8, 30, 0);
                        if (cele != null)
                        {
                            // More than half a day on that item makes it the whole day. It is set
                            // to 8 h, and the attendance and all other items are deleted. A zero
                            // span then skips the rebuild below.
                            if (cele.Dny > 0.5)
                            {
                                cele.Doba = new TimeSpan(8, 0, 0);
                                this.DataSpace.Session.Delete(smena.Dochazka);
                                foreach (var pp in smena.PohybyPrace.ToList())
                                {
                                    if (pp != cele)
                                    {
                                        pp.Delete();
                                    }
                                }
                                cele.Doba = new TimeSpan(8, 0, 0);
                                denmimopaus = TimeSpan.Zero;
                            }
                            // A half day or less shrinks the span to be rebuilt to 4 h.
                            if (cele.Dny > 0 && cele.Dny <= 0.5)
                            {
                                denmimopaus = new TimeSpan(4, 0, 0);
                            }
                        }

                        if (denmimopaus > TimeSpan.Zero)
                        {
                            this.DataSpace.Session.Delete(smena.PohybyPrace);
                            var obed = smena.Dochazka.FirstOrDefault(z => z.TypDochazky != null && z.TypDochazky.Kod == "OB");
                            var první = smena.Dochazka.FirstOrDefault(z => z.JeZacatekSmeny);
                            // The start comes from the existing shift-start record. If there is
                            // none, it is the planned start shifted by a random offset between -30
                            // and +30 minutes.
                            DateTime začátek = první?.Cas ?? smena.ZakladniDobaOd.AddMinutes(60 * rnd.NextDouble() - 30);
                            DateTime konec = začátek.AddHours(4.5).AddMinutes(rnd.NextDouble());
                            // An existing lunch record less than 5 h 30 min after the start
                            // becomes the end of the morning part. Otherwise the morning part
                            // lasts 4 h 30 min.
                            if (obed != null && obed.Cas - začátek < new TimeSpan(5, 30, 0))
                            {
                                konec = obed.Cas;
                            }

                            this.DataSpace.Session.Delete(smena.Dochazka);
                            ZaznamDochazky prichodSkutecny = new ZaznamDochazky(this.DataSpace.Session)
                            {
                                Smena = smena,
                                TypDochazky = prichod,
                                Cas = začátek,
                                JeZacatekSmeny = true,
                                JePrichod = true
                            };

                            // Only the 8 h 30 min span reaches this branch. It writes arrival,
                            // leaving at konec, return 30 minutes later, and the end of the shift.
                            if (denmimopaus.TotalHours > 5.5)
                            {

                                ZaznamDochazky odchodSkutecny = new ZaznamDochazky(this.DataSpace.Session)
                                {
                                    Smena = smena,
                                    TypDochazky = odchod,
                                    Cas = konec,
                                    JeOdchod = true
                                };
                                ZaznamDochazky navratSkutecny = new ZaznamDochazky(this.DataSpace.Session)
                                {
                                    Smena = smena,
                                    TypDochazky = prichod,
                                    Cas = konec.AddMinutes(30),
                                    JePrichod = true
                                };
                                ZaznamDochazky konecSkutecny = new ZaznamDochazky(this.DataSpace.Session)
                                {
                                    Smena = smena,
                                    Cas = konec.AddMinutes(30) + (denmimopaus - ((konec.AddMinutes(30)) - (začátek < smena.ZakladniDobaOd.Date.AddHours(6) ? smena.ZakladniDobaOd.Date.AddHours(6) : začátek))),
                                    JeOdchod = true,
                                    JeKonecSmeny = true
                                };
                                smena.PohybyPrace.Add(new PohybPrace(this.DataSpace.Session)
                                {
                                    Prace = pracoviste_zakladni,
                                    Zamestnanec = smena.Zamestnanec,
                                    Doba = new TimeSpan(8, 0, 0)
                                });
                            }
                            else
                            {
                                // The 4 h branch writes the arrival and an end 4 h later. It books
                                // 4 h of base work and 4 h of the DOV type.
                                ZaznamDochazky konecSkutecny = new ZaznamDochazky(this.DataSpace.Session)
                                {
                                    Smena = smena,
                                    Cas = začátek + denmimopaus,
                                    JeOdchod = true,
                                    JeKonecSmeny = true,
                                };
                                smena.PohybyPrace.Add(new PohybPrace(this.DataSpace.Session)
                                {
                                    Prace = pracoviste_zakladni,
                                    Zamestnanec = smena.Zamestnanec,
                                    Doba = new TimeSpan(4, 0, 0)
                                });
                                smena.PohybyPrace.Add(new PohybPrace(this.DataSpace.Session)
                                {
                                    Prace = pracoviste_dovolena,
                                    Zamestnanec = smena.Zamestnanec,
                                    Doba = new TimeSpan(4, 0, 0)
                                });
                            }
                        }
                    }
                    else
                    {
                        this.DataSpace.Session.Delete(smena.Dochazka);
                        this.DataSpace.Session.Delete(smena.PohybyPrace);
                    }
                }
                else
                {
                    this.DataSpace.Session.Delete(smena.Dochazka);
                    this.DataSpace.Session.Delete(smena.PohybyPrace);
                }

                // Both recalculation flags are set before Validate runs on the rewritten shift.
                smena.PrepocistDochazku = true;
                smena.PrepocistVykazanouPraci = true;
                smena.Validate();
            }


            // Totals cover every loaded shift, including future ones, unlike the running balance
            // in UpdateData.
            fond += TimeSpan.FromHours(smena.DenniFond);
            vykazana_prace += smena.DenniVykazanaPrace;
            dochazka += smena.DenniDochazkaPrace;
            pracovneowc += smena.DenniVykazanaAbsence;
            dennisaldo += smena.VykaznoBezNV;
            dovolena += smena.PohybyPrace.Where(v => v.Prace == pracoviste_dovolena).Sum(v => v.Dny);
            nahradnivolno += smena.PohybyPrace.Where(v => v.Prace == pracoviste_nahradnivolno).Sum(v => v.Dny);
            svatky += smena.PohybyPrace.Where(v => v.Prace == pracoviste_statnisvatek).Sum(v => v.Dny);
            // Days with more than 0 and up to 4 h of reported work count as half a day, and longer
            // days count as a full day. So 4 h adds 0.5 and 4 h 1 min adds 1.
            if (smena.DenniVykazanaPrace > TimeSpan.Zero && smena.DenniVykazanaPrace <= TimeSpan.FromHours(4))
            {
                volnodnu += 0.5;
            }
            if (smena.DenniVykazanaPrace > TimeSpan.FromHours(4))
            {
                volnodnu += 1;
            }
        }

        TimeSpan prevod = zamestnanecMesic == null ? TimeSpan.Zero : zamestnanecMesic.PrevodHodin;
        TimeSpan prevodpredchozi = zamestnanecMesicPredchozi == null ? TimeSpan.Zero : zamestnanecMesicPredchozi.PrevodHodin;
        // cas names the month after this month's record, and cil names the previous month's
        // record. Both are null when their record is missing.
        String cas = zamestnanecMesic == null ? null : new DateTime(zamestnanecMesic.Rok, zamestnanecMesic.Mesic, 1).AddMonths(1).ToString("MMMM yyyy");
        String cil = zamestnanecMesicPredchozi == null ? null : new DateTime(zamestnanecMesicPredchozi.Rok, zamestnanecMesicPredchozi.Mesic, 1).ToString("MMMM yyyy");
        // For example, a previous carry-over of 2 h, this month's 1 h, 170 h reported without NV
        // and a 168 h fund give 2 − 1 + 170 − 168 = 3 h.
        TimeSpan dan = (prevodpredchozi - prevod + dennisaldo - fond);
        ArrayList datareportu = new ArrayList();

        // The list always holds exactly one anonymous object. It combines the base report data
        // with the monthly totals, which the report reads by these property names.
        datareportu.Add(new
        {
            sestavenijedendokument = base.GetReportData(),
            fond,
            vykazana_prace,
            dochazka,
            pracovneowc,
            dan,
            prevod,
            prevodpredchozi,
            cas,
            cil,
            svatky,
            nahradnivolno,
            dovolena,
            volnodnu,
        });

        return datareportu;
    }
}
