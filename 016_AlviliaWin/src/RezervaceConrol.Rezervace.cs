/*
 * Turns loan rows (RadekZapujcky) of a query into Reservation objects, either from the planned
 * reservation dates or from the actual loan and return dates. Each branch first projects the
 * needed fields into an anonymous type inside the query, then materialises it with ToArray and
 * maps the rows to Reservation in memory. Missing start dates become DateTime.MinValue and missing
 * end dates DateTime.MaxValue, while Start2 and End2 keep the nullable source values.
 */
using Torravio.Framework;
using Torravio.Win;
using DevExpress.Spreadsheet;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;
using Alvilia.Aplikace;
using Torravio.Win.Controls;
using StavZapujckyStrojeEnum = Alvilia.Aplikace.StavZapujckyStrojeEnum;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace Alvilia.Win;

public partial class RezervaceConrol : XtraUserControl, IAXCustomGrid
{
    private AXGridView? cRucniProcessView;
    private AXGridView? cCelkemProcessView;
    private Zapujcka cZapujcka;
    private bool locked = false;

    /// <summary>
    /// The query runs once at ToArray, but the following Select is deferred, so new Reservation
    /// objects are built each time the result is enumerated. Value takes the loaned quantity only
    /// when the product's Jednotka2.Typ, cast to int, equals 5; otherwise it is 1. For example, 3
    /// loaned with that type gives 3, and any other type gives 1. Transport is "DOPRAVA HR" when
    /// any row of the same loan has a product name starting with "doprava".
    /// </summary>
    private IEnumerable<Reservation> GetReservations(IQueryable<RadekZapujcky> query, bool rezervace)
    {
        // In the reservation branch the dates come from the loan's DatumRezervaceOd and
        // DatumRezervaceDo, and Plan is always Rezervace. A null DatumRezervaceOd gives Start =
        // DateTime.MinValue and Start2 = null.
        if (rezervace)
            return query.Select(x => new {
                DocumentId = x.Zapujcka.Oid,
                Kod = x.Zapujcka.Kod,
                LabelId = x.Zapujcka.Stredisko.Oid,
                LabelName = x.Zapujcka.Stredisko.Nazev,
                Location = x.Zapujcka.ProvozovnaAdresa.Obec,
                ResourceId = x.Produkt.GUID.GUID,
                Value = (int)x.Produkt.Jednotka2.Typ == 5 ? x.Zapujceno : 1,
                Subject = x.Zapujcka.NazevOdberatele,
                Popis = x.Zapujcka.Popis,
                Barva = x.Zapujcka.Stredisko.Barva,
                DatumZalozeni = x.Zapujcka.GUID.DatumZalozeni,
                DatumRezervaceOd = x.Zapujcka.DatumRezervaceOd,
                DatumRezervaceDo = x.Zapujcka.DatumRezervaceDo,
                doprava = x.Zapujcka.Radky.Any(y => y.Produkt.Nazev.StartsWith("doprava")),
                Cislo = x.Serie.Cislo,
                SerieOid = x.Serie.Oid
            }).ToArray()
            .Select(x => new Reservation()
            {
                DocumentId = x.DocumentId,
                Start = x.DatumRezervaceOd ?? DateTime.MinValue,
                Start2 = x.DatumRezervaceOd,
                End2 = x.DatumRezervaceDo,
                End = x.DatumRezervaceDo ?? DateTime.MaxValue,
                LabelId = x.LabelId,
                LabelName = x.LabelName,
                Location = x.Location,
                ResourceId = x.ResourceId,
                Value = x.Value,
                Subject = x.Subject,
                Description = x.Popis,
                Color = x.Barva.ToColor(),
                FromDate = x.DatumZalozeni,
                DocumentName = x.Kod,
                Plan = RezervationTypEnum.Rezervace,
                Transport = x.doprava ? "DOPRAVA HR" : null,
                SerialNumber = x.Cislo,
                SerialId = x.SerieOid,
            });

        // In the other branch the start is DatumZapujcky, then the loan's DatumZahajeni, then
        // DateTime.MinValue. The end is DatumVratky, then DatumVratkyPlan, then DateTime.MaxValue.
        // Plan becomes SchvalenaRezervace only when the row's Stav is Schvalena.
        return query.Select(x => new
        {
            DocumentId = x.Zapujcka.Oid,
            DatumZahajeni = x.Zapujcka.DatumZahajeni,
            DatumZapujcky = x.DatumZapujcky,
            DatumVratky = x.DatumVratky,
            DatumVratkyPlan = x.DatumVratkyPlan,
            Kod = x.Zapujcka.Kod,
            DatumUkonceni = x.Zapujcka.DatumUkonceni,
            LabelId = x.Zapujcka.Stredisko.Oid,
            LabelName = x.Zapujcka.Stredisko.Nazev,
            Location = x.Zapujcka.ProvozovnaAdresa.Obec,
            ResourceId = x.Produkt.GUID.GUID,
            Value = (int)x.Produkt.Jednotka2.Typ == 5 ? x.Zapujceno : 1,
            Subject = x.Zapujcka.NazevOdberatele,
            Popis = x.Zapujcka.Popis,
            Barva = x.Zapujcka.Stredisko.Barva,
            DatumZalozeni = x.Zapujcka.GUID.DatumZalozeni,
            doprava = x.Zapujcka.Radky.Any(y => y.Produkt.Nazev.StartsWith("doprava")),
            Cislo = x.Serie.Cislo,
            SerieOid = x.Serie.Oid,

            x.Zapujcka.VariantaVypockuCastky,
            x.Stav
        }).ToArray().Select(x => new Reservation()
        {
            DocumentId = x.DocumentId,
            DocumentName = x.Kod,
            Start2 = x.DatumZapujcky ?? x.DatumZahajeni,
            Start = x.DatumZapujcky ?? x.DatumZahajeni ?? DateTime.MinValue,
            End2 = x.DatumVratky ?? x.DatumVratkyPlan,
            End = x.DatumVratky ?? x.DatumVratkyPlan ?? DateTime.MaxValue,
            LabelId = x.LabelId,
            LabelName = x.LabelName,
            Location = x.Location,
            ResourceId = x.ResourceId,
            Value = x.Value,
            Subject = x.Subject,
            Description = x.Popis,
            Color = x.Barva.ToColor(),
            FromDate = x.DatumZalozeni,
            Transport = x.doprava ? "DOPRAVA HR" : null,
            SerialNumber = x.Cislo,
            SerialId = x.SerieOid,

            Plan = x.Stav == StavZapujckyStrojeEnum.Schvalena ? RezervationTypEnum.SchvalenaRezervace : RezervationTypEnum.Rezervace
        });

    }
}
