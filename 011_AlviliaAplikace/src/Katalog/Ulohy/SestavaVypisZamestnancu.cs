/*
 * Provides a task that opens an employee-listing report form. The form adds a "to date" date field
 * and an active-employees checkbox to the base form, and registers employee, centre, exit-date and
 * start-date conditions. When data is requested, it keeps employees who started on or before the
 * chosen date and maps each one to a flat row. If the checkbox is ticked, it also drops rows whose
 * end date is before that date. The description object pairs the criteria text with the same date.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Core;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy;

public class SestavaVypisZamestnancu : Uloha
{
    protected override object GetFormInternal()
    {
        return new FormSestavaVypisZamestnancu();
    }
}

public class FormSestavaVypisZamestnancu : FormSestavaTyp2<Zamestnanec>
{
    private AXDateTimeDataField ControlKeDni;
    private AXCheckBoxControl AktivniZamestnanci;

    public FormSestavaVypisZamestnancu() : base(null)
    {
    }

    /// <summary>
    /// The date field defaults to the current moment and the checkbox starts unticked, so by
    /// default every employee who has already started is listed.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        ControlKeDni = new AXDateTimeDataField(this, "kedni")
        {
            Caption = "Ke dni",
            Data = DateTime.Now,
            Enabled = true
        };
        Add(ControlKeDni);

        AktivniZamestnanci = new AXCheckBoxControl(this, nameof(AktivniZamestnanci))
        {
            Caption = "Aktivní zaměstnanci",
            Enabled = true,
            Checked = false
        };
        Add(AktivniZamestnanci);
        
        // "This" as the path makes the condition select the employee record itself rather than one
        // of its properties.
        Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "This", "Zaměstnanec");
        Podminky.PridejPodminku<Stredisko>("Stredisko", "Stredisko", "Středisko");
        
        Podminky.PridejPodminku<DateTime>("DatumUkonceni", "DatumUkonceni", "Datum výstupu");
        Podminky.PridejPodminku<DateTime>("DatumNastupu", "DatumNastupu", "Datum nástupu");
    }
    private void ZamestnanecHledacek_CustomCriteria(object sender, CustomCriteriaEventArgs e)
    {
    }

    /// <summary>
    /// The start-date filter is part of the query. The active-employee filter runs in memory after
    /// ToList. For example, when the box is ticked, an employee who left the day before the chosen
    /// date is dropped, but one leaving on that day stays.
    /// </summary>
    public override System.Collections.IList DejData()
    {
        System.Collections.IList collection = null;
        // The cast requires the field to hold a DateTime, and it is read again in DejObjektPopisu.
        var den = (DateTime)ControlKeDni.Data;
        var d = DejQuery().Where(p => p.DatumNastupu <= den).Select(p => new
        {
            ZamestnanecCislo = p.OsobniCislo,
            ZamestnanecJmeno = p.Osoba.Jmeno,
            ZamestnanecPrijmeni = p.Osoba.Prijmeni,
            DatumNastupu = p.DatumNastupu,
            DatumUkonceni = p.DatumUkonceni,
            DruhPomeru = p.VydelecnaCinnost.DejKratkyPopis(),
            Stredisko = p.Stredisko
        });
        if (AktivniZamestnanci.Checked)
        {
            // A row counts as active when it has no end date, or its end date is on or after the
            // chosen moment, time of day included.
            collection =
                d.ToList().Where(x => !x.DatumUkonceni.HasValue || x.DatumUkonceni.HasValue && x.DatumUkonceni.Value >= den).ToList();
        }
        else
        {
            collection = d.ToList();
        }
        return collection;
    }

    public override object DejObjektPopisu()
    {
        return new
        {
            Popis = DejPopisCriteria(),
            DatumKe = (DateTime)ControlKeDni.Data
        };
    }
}
