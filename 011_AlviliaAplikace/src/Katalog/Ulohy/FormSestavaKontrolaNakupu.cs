/*
 * Builds a purchase-check report that pairs receipt documents (Prijemka) with received-invoice
 * lines for a chosen date range. Init adds two date fields, both set to today. DejData reads those
 * dates and sums the receipt stock movements and the invoice lines into groups keyed by receipt
 * and invoice. It then fills in invoice links that only the invoice lines know and
 * full-outer-joins the two sets, so amounts and currencies sit side by side. DejObjektPopisu
 * passes the same dates and the criteria text to the report header.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using Alvilia.Aplikace.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.XtraReports.UI;

public class FormSestavaKontrolaNakupu : FormSestavaTyp2<Produkt>
{
    /// <summary>
    /// Start and end of the range; DejData and DejObjektPopisu cast both Data values to DateTime,
    /// so each must hold a date when the report runs.
    /// </summary>
    private AXDateTimeDataField datetimeEditControlOd;
    private AXDateTimeDataField datetimeEditControlDo;

    protected override void Init()
    {
        base.Init();
        this.datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne") {
            Caption = "Ode dne",
            Data = DateTime.Now.Date,
            Enabled = true
        };
        this.Add((System.ComponentModel.IComponent) this.datetimeEditControlOd);
        this.datetimeEditControlOd.DataChanged += new EventHandler(this.DatetimeEditControlOd_DataChanged);
        this.datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen") {
            Caption = "Po den",
            Data = DateTime.Now.Date,
            Enabled = true
        };
        this.Add((System.ComponentModel.IComponent) this.datetimeEditControlDo);
    }

    private void DatetimeEditControlOd_DataChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Only one variant is offered; DejData builds rows only when ZvolenaVarianta equals this exact
    /// string.
    /// </summary>
    public override List<string> DejVarianty() => new List<string> {
        "PRxFD"
    };

    public override IList DejData()
    {
        IList data = (IList) null;
        // Both bounds are later compared through .Date, so the range covers whole days and
        // includes both end days.
        DateTime datumOd = (DateTime) this.datetimeEditControlOd.Data;
        DateTime datumDo = (DateTime) this.datetimeEditControlDo.Data;
        ActionResult actionResult = this.DataSpace.GetIAXObjectRights(typeof (PohybProduktu))?.HasDataRight(RightEnum.Read, "CenaNaklad");
        if (this.ZvolenaVarianta == "PRxFD")
        {
            // Receipt side: movements whose document is a receipt dated in the range, grouped by
            // invoice and receipt Oid, with 0 in place of a null reference; castka sums
            // CastkaVynos and the currency falls back to the document's when the movement has
            // none.
            IList<CursorKontrolaNakupuPR> list1 = this.DataSpace.Query<PohybProduktu>().Where<PohybProduktu>((Expression<Func<PohybProduktu, bool>>) (x => x.Doklad is Prijemka && x.Doklad.Datum.Date >= datumOd.Date && x.Doklad.Datum.Date <= datumDo.Date)).GroupBy(radek => new
            {
                fakturaOid = radek.FakturaDosla != null ? radek.FakturaDosla.Oid : 0,
                prijemkaOid = radek.Doklad != null ? radek.Doklad.Oid : 0
            }).Select(gradek => new CursorKontrolaNakupuPR {
                prijemkaOid = gradek.Key.prijemkaOid,
                fakturaOid = gradek.Key.fakturaOid,
                prijemkaKod = gradek.Max<PohybProduktu, string>(x => x.Doklad.ThisString),
                Datum = gradek.Max<PohybProduktu, DateTime?>(x => x.Doklad.Datum),
                fakturaKod = gradek.Max<PohybProduktu, string>(x => x.FakturaDosla.ThisString),
                castka = gradek.Sum<PohybProduktu>(x => x.CastkaVynos),
                mena = gradek.Max<PohybProduktu, string>(x => x.Mena != null ? x.Mena.Kod : x.Doklad.Mena.Kod)
            }).ToList<CursorKontrolaNakupuPR>();
            // Invoice side: lines filtered only by DatumPorizeni on or after the start date,
            // grouped by the same pair so the keys line up with the receipt groups.
            var listFD = this.DataSpace.Query<RadekFakturyDosle>().Where<RadekFakturyDosle>((Expression<Func<RadekFakturyDosle, bool>>) (x => x.Faktura.DatumPorizeni.Date >= datumOd.Date)).GroupBy(radek => new
            {
                fakturaOid = radek.Faktura != null ? radek.Faktura.Oid : 0,
                prijemkaOid = radek.Prijemka != null ? radek.Prijemka.Oid : 0
            }).Select(gradek => new
            {
                prijemkaOid = gradek.Key.prijemkaOid,
                fakturaOid = gradek.Key.fakturaOid,
                prijemkaKod = gradek.Max<RadekFakturyDosle, string>(x => x.Prijemka.ThisString),
                fakturaKod = gradek.Max<RadekFakturyDosle, string>(x => x.Faktura.ThisString),
                Datum = gradek.Max<RadekFakturyDosle, DateTime?>(x => x.Faktura.Datum),
                castka = gradek.Sum<RadekFakturyDosle>(x => x.Castka),
                mena = gradek.Max<RadekFakturyDosle, string>(x => x.Faktura.Mena.Kod)
            }).ToList();
            // Receipt groups with no invoice take the invoice from the first invoice group naming
            // the same receipt; the objects are the ones in list1, so the join sees the change.
            // Example: receipt group (receipt 5, invoice 0) and invoice group (receipt 5, invoice
            // 9) give key (5, 9), one paired row instead of two half-empty ones.
            foreach (CursorKontrolaNakupuPR cursorKontrolaNakupuPr in list1.Where<CursorKontrolaNakupuPR>((Func<CursorKontrolaNakupuPR, bool>) (x => x.fakturaOid == 0)).ToList<CursorKontrolaNakupuPR>())
            {
                var item = cursorKontrolaNakupuPr;
                var varFD = listFD.FirstOrDefault(fD => fD.prijemkaOid == item.prijemkaOid);
                if (varFD != null)
                {
                    item.fakturaOid = varFD.fakturaOid;
                    item.fakturaKod = varFD.fakturaKod;
                }
            }
            // Full outer join on (receipt, invoice); a missing receipt side gives null codes, date
            // and amount, a missing invoice side gives null codes and date with amount 0. The
            // final filter keeps only rows with a receipt code, which drops invoice groups with no
            // matching receipt.
            data = (IList) list1.FullOuterJoin(listFD, rPR => new { rPR.prijemkaOid, rPR.fakturaOid }, rFD => new { rFD.prijemkaOid, rFD.fakturaOid }, (rPR, rFD, klic) => new
            {
                prijemkaPR = rPR.prijemkaKod,
                fakturaPR = rPR.fakturaKod,
                datumPR = rPR.Datum,
                castkaPR = rPR.castka,
                menaPR = rPR.mena,
                prijemkaFD = rFD.prijemkaKod,
                datumFD = rFD.Datum,
                fakturaFD = rFD.fakturaKod,
                castkaFD = rFD.castka,
                menaFD = rFD.mena
            }, rFD => new CursorKontrolaNakupuPR()
            {
                prijemkaOid = 0,
                fakturaOid = 0,
                prijemkaKod = null,
                Datum = new DateTime?(),
                fakturaKod = null,
                castka = new Decimal?(),
                mena = null
            }, rPR => new
            {
                prijemkaOid = 0,
                fakturaOid = 0,
                prijemkaKod = (string) null,
                fakturaKod = (string) null,
                Datum = new DateTime?(),
                castka = new Decimal(),
                mena = (string) null
            }).Where(x => x.prijemkaPR != null).ToList();
        }
        // Stays null for any variant other than the one handled above.
        return data;
    }

    /// <summary>
    /// Header object holding the criteria text and the same two dates that DejData filtered on.
    /// </summary>
    public override object DejObjektPopisu() =>
        new { Popis = this.DejPopisCriteria(), DatumOd = (DateTime) this.datetimeEditControlOd.Data, DatumDo = (DateTime) this.datetimeEditControlDo.Data };

    public FormSestavaKontrolaNakupu()
      : base(null)
    {
    }
}
