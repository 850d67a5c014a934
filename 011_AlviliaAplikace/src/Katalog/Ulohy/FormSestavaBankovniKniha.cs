/*
 * Builds a report form for bank documents with pickers for a date range, a document series and an
 * accounting year, then produces the report rows. Init creates the controls, defaulting both dates
 * to today and the year to the current one, and preselects a bank-document series of that year.
 * Changing the year re-picks the series, and the series lookup is filtered by the bank-document
 * type and the chosen year. DejData totals line turnovers for the selected series up to the end
 * date and joins those totals onto each document in the date range.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;
using Torravio.Framework.Application;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Katalog.Ulohy;

/// <summary>
/// Tisková sestava Bankovní kniha / Deník bankovních obratů.
/// </summary>
public class FormSestavaBankovniKniha : FormSestavaTyp2<BankovniDoklad>
{
    #region Constructors

    public FormSestavaBankovniKniha() : base(null)
    {

    }

    #endregion

    #region Components

    private AXDateTimeDataField datetimeEditControlOd;

    private AXDateTimeDataField datetimeEditControlDo;

    private AXLookUpControl LookupControlRada;

    private AXLookUpControl LookupControlRok;

    #endregion
    #region Protected methods
    protected override void Init()
    {
        // The current year serves twice: as the year picker's default and as the filter for the
        // preselected series.
        var aktualniRok = UcetniRok.DejAktualniRok(DatovyProstor.Session);
        base.Init();

        datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne");
        datetimeEditControlOd.Caption = "Ode dne";
        datetimeEditControlOd.Data = System.DateTime.Now.Date;
        datetimeEditControlOd.Enabled = true;
        Add(datetimeEditControlOd);
        datetimeEditControlOd.DataChanged += DatetimeEditControlOd_DataChanged;

        datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen");
        datetimeEditControlDo.Caption = "Po den";
        datetimeEditControlDo.Data = System.DateTime.Now.Date;
        datetimeEditControlDo.Enabled = true;
        Add(datetimeEditControlDo);

        // Takes the first series of the current year whose document type key matches the bank
        // document class; with no such series this is null, the series picker starts empty and
        // DejData returns null.
        var pd = DatovyProstor.Query<RadaDokladu>().FirstOrDefault(x =>
            x.UcetniRok == aktualniRok
            && x.TypDokladu.Oid == SupervisorKlasikCore.DejKlicDataInfa(typeof(BankovniDoklad)));
        LookupControlRada = new AXLookUpControl(this, "LookupControlRada");
        LookupControlRada.Caption = "Řada bankovních dokladů";
        LookupControlRada.Enabled = true;
        LookupControlRada.LookupClassinfo = DatovyProstor.Session.GetClassInfo<RadaDokladu>();
        LookupControlRada.Data = pd;
        // The handler below narrows the lookup list each time it is queried, so the list follows
        // the year picked at that moment.
        LookupControlRada.CustomCriteria += LookupControlRada_CustomCriteria;
        Add(LookupControlRada);

        LookupControlRok = new AXLookUpControl(this, "LookupControlRok");
        LookupControlRok.Caption = "Účetní rok";
        LookupControlRok.Enabled = true;
        LookupControlRok.LookupClassinfo = DatovyProstor.Session.GetClassInfo<UcetniRok>();
        LookupControlRok.Data = aktualniRok;
        // Changing the year re-selects a matching series, so the series does not stay on one from
        // another year.
        LookupControlRok.DataChanged += LookupControlRok_DataChanged;
        Add(LookupControlRok);

        Podminky.PridejPodminku<short>("Cislo", "Cislo", "Číslo dokladu", VariantaPodminkySestavyEnum.Where);
    }

    #endregion
    #region Private methods

    private void LookupControlRok_DataChanged(object sender, System.EventArgs e)
    {
        // A cleared year is not an UcetniRok, so the current series selection is left as it is.
        if (LookupControlRok.Data is UcetniRok rok)
        {
            var pd = DatovyProstor.Query<RadaDokladu>().FirstOrDefault(x =>
                x.UcetniRok == rok
                && x.TypDokladu.Oid == SupervisorKlasikCore.DejKlicDataInfa(typeof(BankovniDoklad)));
            // Null when the new year has no bank series, which clears the series selection.
            LookupControlRada.Data = pd;
        }
    }

    private void LookupControlRada_CustomCriteria(object sender, CustomCriteriaEventArgs e)
    {
        // Assigning instead of combining discards any criteria the event arrived with.
        e.Criteria = new BinaryOperator("TypDokladu.Oid", SupervisorKlasikCore.DejKlicDataInfa(typeof(BankovniDoklad)));
        if (LookupControlRok.Data is UcetniRok uctRok)
        {
            // With no year chosen, bank series from every year are offered.
            e.Criteria &= new BinaryOperator("UcetniRok.Oid", uctRok.Oid);
        }
    }

    private void DatetimeEditControlOd_DataChanged(object sender, System.EventArgs e)
    {
        if (datetimeEditControlOd.Data is System.DateTime od)
        {
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// List variant tiskových sestav.
    /// </summary>
    public override List<string> DejVarianty()
    {
        // These captions must match the string DejData compares ZvolenaVarianta against.
        return new List<string>() {
            "Kniha bankovních dokladů",
            "Deník bankovních obratů",
        };
    }

    public override System.Collections.IList DejData()
    {
        System.Collections.IList result = null;
        // The casts require both date fields to hold a value.
        var datumOd = (System.DateTime)datetimeEditControlOd.Data;
        var datumDo = (System.DateTime)datetimeEditControlDo.Data;
        // Only the first variant with a series chosen builds data; otherwise the result stays null.
        var rada = LookupControlRada.Data as RadaDokladu;
        if (ZvolenaVarianta == "Kniha bankovních dokladů" && rada != null)
        {

            // The series filter leaves one group, holding only lines with no RozpisParent.
            // PocatekCastka sums turnovers before the start date, and ZustatekCastka sums all
            // turnovers up to the end date. Example: lines of 100 on 1.1, -30 on 5.1 and 50 on
            // 10.1, with a range of 5.1 to 10.1, give 100 and 120.
            var pcd = DataSpace.Session.Query<RadekBankovnihoDokladu>().Where(p => p.Datum.Date <= datumDo.Date
                && p.Doklad.Rada.Oid == rada.Oid
            && p.RozpisParent == null).GroupBy(p => p.Doklad.Rada.Oid)
                .Select(g => new
                {
                    RadaOid = g.Key,
                    PocatekCastka = g.Sum(x => (x.Datum < datumOd ? x.Obrat : 0)),
                    ZustatekCastka = g.Sum(x => x.Obrat)
                });

            // Kredit sums Castka of top-level lines with Strana 1 and Debet those with Strana -1,
            // computed per document.
            var data = (from d in DejQuery().Where(d => d.Rada.Oid == rada.Oid && d.Datum.Date >= datumOd && d.Datum.Date <= datumDo)
                        select new
                        {
                            // Series key kept only as the join key for the totals from the query
                            // above.
                            RadaOid = d.Rada.Oid,
                            d.Cislo,
                            Doklad = d.ThisString,
                            Vypis = d.VypisCislo,
                            d.Datum,
                            datumDo = d.DatumDo,
                            d.DatumPorizeni,
                            PocStavVypis = d.PocatecniZustatek,
                            KonStavVypis = d.Konecnyzustatek,
                            Kredit = d.Radky.Where(x => (int)x.Strana == 1 && x.RozpisParent == null).Sum(x => x.Castka),
                            Debet = d.Radky.Where(x => (int)x.Strana == -1 && x.RozpisParent == null).Sum(x => x.Castka),
                            Text = d.Popis,
                        }).ToList().Join(pcd.ToList(), x => x.RadaOid, s => s.RadaOid, (d, s) => new
                        {
                            RadaOid = s.RadaOid,
                            d.Doklad,
                            d.Cislo,
                            d.Vypis,
                            d.Datum,
                            d.datumDo,
                            d.DatumPorizeni,
                            d.Text,
                            d.PocStavVypis,
                            d.KonStavVypis,
                            PocCastka = s.PocatekCastka,
                            d.Kredit,
                            d.Debet,
                            ZustCastka = s.ZustatekCastka,
                            ZusDebet = d.Debet,
                            ZusKredit = d.Kredit
                        });
            // An inner join, so if the series has no lines up to the end date, every document
            // drops out and the list is empty.
            result = data.ToList();
        }
        return result;
    }

    /// <summary>
    /// Uses the same casts as DejData, so both dates must be set here as well.
    /// </summary>
    public override object DejObjektPopisu()
    {
        // The series caption is empty when no series is selected.
        return new
        {
            Filtr = this.DejPopisCriteria(),
            datumOd = (System.DateTime)datetimeEditControlOd.Data,
            datumDo = (System.DateTime)datetimeEditControlDo.Data,
            rada = (LookupControlRada.Data as RadaDokladu)?.ThisString,
        };
    }
    #endregion
}
