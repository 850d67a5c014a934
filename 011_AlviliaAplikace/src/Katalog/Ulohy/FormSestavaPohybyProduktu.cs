/*
 * Builds a report of product stock movements over a chosen date range, in one of four layouts
 * picked by variant name. Init adds two date fields and registers the filter conditions,
 * DejVarianty lists the layouts, and DejData runs the matching query over DejQuery with the date
 * range applied. The last layout also computes a running balance through DejZustatek, which keeps
 * its place in private fields between calls. Those calls only give correct balances when rows
 * arrive sorted so that each product, series and warehouse group is contiguous and in date order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using Torravio.Framework.Application;
using DevExpress.XtraEditors;
using Alvilia.Aplikace;

using System.Linq;
using Alvilia.Aplikace.Forms;
using DevExpress.Xpo;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
  public class FormSestavaPohybyProduktu : FormSestavaTyp2<PohybProduktu>
  {
    public FormSestavaPohybyProduktu() : base(null)
    {
    }

    protected override void Init()
    {
      base.Init();

      // Both date fields start at today's date, so until the user changes them the report covers
      // only today's documents.
      this.datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne");
      this.datetimeEditControlOd.Caption = "Ode dne";
      this.datetimeEditControlOd.Data = DateTime.Now.Date;
      this.datetimeEditControlOd.Enabled = true;
      this.Add(this.datetimeEditControlOd);
      this.datetimeEditControlOd.DataChanged += DatetimeEditControlOd_DataChanged;

      this.datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen");
      this.datetimeEditControlDo.Caption = "Po den";
      this.datetimeEditControlDo.Data = DateTime.Now.Date; 
      this.datetimeEditControlDo.Enabled = true;
      this.Add(this.datetimeEditControlDo);

      // Each condition has a key, a property path starting from PohybProduktu, and a caption.
      // Dotted paths such as Produkt.MS filter movements through a property of the related product
      // or warehouse.
      Podminky.PridejPodminku<Produkt>("Produkt", "Produkt", "Produkt", VariantaPodminkySestavyEnum.Where, null, null);
      Podminky.PridejPodminku<String>("ProduktNazev", "Produkt.Nazev", "Název produktu", VariantaPodminkySestavyEnum.Where, null, null);
      Podminky.PridejPodminku<MaterialovaSkupina>("ProduktMS", "Produkt.MS", "MS", VariantaPodminkySestavyEnum.Where, null, null);
      Podminky.PridejPodminku<TypProduktu>("ProduktTyp", "Produkt.Typ", "Typ produktu", VariantaPodminkySestavyEnum.Where, null, null);
      Podminky.PridejPodminku<Subjekt>("ProduktDodavatel", "Produkt.Dodavatel", "Dodavatel", VariantaPodminkySestavyEnum.Where, null, null);
      Podminky.PridejPodminku<Sklad>("Sklad", "Sklad", "Sklad", VariantaPodminkySestavyEnum.Where, null, null);
      Podminky.PridejPodminku<SkupinaSkladu>("SkladSkupina", "Sklad.Skupina", "Skupina skladů", VariantaPodminkySestavyEnum.Where, null, null);
      Podminky.PridejPodminku<DruhPohybuMaterialu>("DP", "DP", "Druh pohybu", VariantaPodminkySestavyEnum.Where, null, null);
    }

    private AXDateTimeDataField datetimeEditControlOd; 
    private AXDateTimeDataField datetimeEditControlDo; 

    private void DatetimeEditControlOd_DataChanged(object sender, EventArgs e)
    {
      if (datetimeEditControlOd.Data is DateTime && datetimeEditControlDo.Data == null)
      {
      }
    }

    public override List<String> DejVarianty()
    {
      // These strings must match the case labels in DejData exactly; a variant name with no
      // matching case leaves the returned list null.
      return new List<String> { "Za produkt, DP", "Za produkt, sklad, DP", "Za řádek dokladu", "Za produkt, serii, datum, DP" };
    }

    public override IList DejData()
    {
      IList list = null;
      // Both date fields are unboxed directly, so each must hold a DateTime when the report runs.
      DateTime datumOd = (DateTime)this.datetimeEditControlOd.Data;
      DateTime datumDo = (DateTime)this.datetimeEditControlDo.Data; 
      switch (this.ZvolenaVarianta)
      {
        case "Za produkt, DP":
          // Dates are compared by their Date part, so documents timed at any hour on datumDo are
          // still included. Because Strana is part of the group key, incoming and outgoing
          // movements of the same product and movement type form separate rows. For example,
          // receipts of 10 and an issue of 4 give a "+" row with MnozstviPlusMinus 10 and a "-"
          // row with -4. Every row in a group shares the same product and movement type, so Max
          // simply returns their common code and name.
          list = (from p in DejQuery().Where(p => p.Doklad.Datum.Date >= datumOd && p.Doklad.Datum.Date <= datumDo)
              group p by new { ProduktOid = p.Produkt.Oid, DPOid = p.DP.Oid, Strana = p.Strana } into g
              select new
              {
                ProduktOid = g.Key.ProduktOid,
                ProduktKod = g.Max(x => x.Produkt.Kod),
                ProduktNazev = g.Max(x => x.Produkt.Nazev),
                DPKod = g.Max(x => x.DP.Kod),
                DPNazev = g.Max(x => x.DP.Nazev),
                JednotkaKod = g.Max(x => x.Produkt.Jednotka.Kod),
                MSKod = g.Max(x => x.Produkt.MS.Kod),
                MSNazev = g.Max(x => x.Produkt.MS.Nazev),
                MSUcetKod = g.Max(x => x.Produkt.MS.Ucet.Kod),
                TypKod = g.Max(x => x.Produkt.Typ.Kod),
                TypNazev = g.Max(x => x.Produkt.Typ.Nazev),
                DodavatelNazev = g.Max(x => x.Produkt.Dodavatel.ThisString),
                CastkaPlusMinus = g.Sum(x => (int)x.Strana == 1 ? x.CastkaNaklad : -x.CastkaNaklad),
                MnozstviPlusMinus = g.Sum(x => (int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi),
                Mnozstvi = g.Sum(x => x.Mnozstvi),
                StranaTxt = (int)g.Key.Strana == 1 ? "+" : "-",
                NakupniCena = g.Max(x => x.Produkt.PosledniNakupCena),
              }).ToList();
          break;

        // Same aggregation as the first variant, but warehouse is added to the group key, so each
        // warehouse gets its own rows and its code and name are added to the output.
        case "Za produkt, sklad, DP":
          var q2 = from p in DejQuery().Where(p => p.Doklad.Datum.Date >= datumOd && p.Doklad.Datum.Date <= datumDo)
                   select p;
          list = q2.GroupBy(p => new { ProduktOid = p.Produkt.Oid, SkladOid = p.Sklad.Oid, DPOid = p.DP.Oid, Strana = p.Strana }).Select(g => new
          {
            ProduktOid = g.Key.ProduktOid,
            ProduktKod = g.Max(x => x.Produkt.Kod),
            ProduktNazev = g.Max(x => x.Produkt.Nazev),
            DPKod = g.Max(x => x.DP.Kod),
            DPNazev = g.Max(x => x.DP.Nazev),
            SkladKod = g.Max(x => x.Sklad.Kod),
            SkladNazev = g.Max(x => x.Sklad.Nazev),
            JednotkaKod = g.Max(x => x.Produkt.Jednotka.Kod),
            MSKod = g.Max(x => x.Produkt.MS.Kod),
            MSNazev = g.Max(x => x.Produkt.MS.Nazev),
            MSUcetKod = g.Max(x => x.Produkt.MS.Ucet.Kod),
            TypKod = g.Max(x => x.Produkt.Typ.Kod),
            TypNazev = g.Max(x => x.Produkt.Typ.Nazev),
            DodavatelNazev = g.Max(x => x.Produkt.Dodavatel.ThisString),
            CastkaPlusMinus = g.Sum(x => (int)x.Strana == 1 ? x.CastkaNaklad : -x.CastkaNaklad),
            MnozstviPlusMinus = g.Sum(x => (int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi),
            Mnozstvi = g.Sum(x => x.Mnozstvi),
            StranaTxt = (int)g.Key.Strana == 1 ? "+" : "-",
          }).ToList();
          break;

        case "Za řádek dokladu":
          // One output row per movement, with no grouping. It carries document, customer address,
          // pricing and discount details next to the movement's own quantities.
          var q = from p in DejQuery().Where(p => p.Doklad.Datum.Date >= datumOd && p.Doklad.Datum.Date <= datumDo)
                  select p;
          list = q.Select(p => new
          {
            Doklad = p.Doklad.ThisString,
            DokladCislo = p.Doklad.Cislo,
            Datum = p.Doklad.Datum,
            OdberatelNazev = p.Doklad.PravniSubjektJmeno,
            OdberatelIco = p.Doklad.Ico,
            OdberatelUlice = p.Doklad.SubjektSidlo.Ulice,
            OdberatelPsc = p.Doklad.SubjektSidlo.PSC,
            OdberatelObec = p.Doklad.SubjektSidlo.Obec,
            OdberatelZemeKod = p.Doklad.SubjektSidlo.Zeme.Kod,
            OdberatelZemeNazev = p.Doklad.SubjektSidlo.Zeme.Nazev,
            HSObj = p.Doklad.HS_Obj,
            ProduktKod = p.Produkt.Kod,
            ProduktNazev = p.Produkt.Nazev,
            Jednotka = p.Jednotka.Kod,
            Text1 = p.Text1,
            Text2 = p.Text2,
            Mnozstvi = p.Mnozstvi,
            CenaNaklad = p.CenaNaklad,
            CastkaNaklad = p.CastkaNaklad,
            CenaVynos = p.CenaVynos,
            MenaKod = p.Doklad.Mena.Kod,
            Sleva = p.Sleva,
            Sleva2 = p.Sleva2,
            CastkaVynos = p.CastkaBezDphKc,
            ObchodniZastupceJmeno = p.Doklad.ObchodniZastupce.Nazev,
            StrediskoKod = p.Stredisko.Kod,
            Cinnost = p.Cinnost.Kod,
            DPKod = p.DP.Kod,
            DPNazev = p.DP.Nazev,
            SkladKod = p.Sklad.Kod,
            Strana = p.Strana,
            StranaTxt = (int)p.Strana == 1 ? "+" : "-"
          }).ToList();
          break;

        case "Za produkt, serii, datum, DP":
          // The opening balance per product, series and warehouse sums every stock movement dated
          // before datumOd, counting side 1 as plus and the other side as minus. Movements flagged
          // NeskladovyPohyb are excluded here and in q4, so the opening and period figures count
          // the same kinds of movement.
          var predchozi = from p in DejQuery().Where(p => p.Doklad.Datum.Date < datumOd && !p.NeskladovyPohyb)
                          select p;
          // Grouping by the same three-part key used in the later GroupJoin leaves at most one
          // opening balance per key. Each period row therefore produces exactly one output row.
          var result = predchozi.GroupBy(p => new
          {
            ProduktKod = p.Produkt.Kod,
            SerieCislo = p.Serie.Cislo,
            SkladKod = p.Sklad.Kod
          }).Select(g => new
          {
            ProduktKod = g.Key.ProduktKod,
            SerieCislo = g.Key.SerieCislo,
            SkladKod = g.Key.SkladKod,
            PocZustatek = g.Sum(x => (int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi),
          }).ToList();

          // Period movements use the same inclusive date range as the other variants, with
          // non-stock movements removed.
          var q4 = from p in DejQuery().Where(p => !p.NeskladovyPohyb && p.Doklad.Datum.Date >= datumOd && p.Doklad.Datum.Date <= datumDo)
                   select p;
          // Clearing the remembered key means the first row with a non-null key starts from its
          // own opening balance instead of continuing a total left by an earlier run.
          kodProduktu = null;
          cisloSerie = null;
          kodSkladu = null;
          // The projection is materialised first, so the sort runs in memory. The sort puts each
          // product, series and warehouse group together in order of date, then document,
          // descending movement type, and Oid. DejZustatek depends on this order, because it
          // resets the running total only when the key changes. The GroupJoin with DefaultIfEmpty
          // acts as a left join, so a key with no earlier movements gets an opening balance of 0.
          // Example: opening 10, then +5 and -3 gives Zustatek 15 and then 12.
          list = q4
            .Select(p => new
            {
              Oid = p.Oid,
              Doklad = p.Doklad.ThisString,
              DokladCislo = p.Doklad.Cislo,
              Datum = p.Doklad.Datum,
              OdberatelNazev = p.Doklad.PravniSubjektJmeno,
              OdberatelIco = p.Doklad.Ico,
              OdberatelUlice = p.Doklad.SubjektSidlo.Ulice,
              OdberatelPsc = p.Doklad.SubjektSidlo.PSC,
              OdberatelObec = p.Doklad.SubjektSidlo.Obec,
              OdberatelZemeKod = p.Doklad.SubjektSidlo.Zeme.Kod,
              OdberatelZemeNazev = p.Doklad.SubjektSidlo.Zeme.Nazev,
              ProduktKod = p.Produkt.Kod,
              ProduktNazev = p.Produkt.Nazev,
              ProduktJednotka = p.Produkt.Jednotka.Kod,
              SerieCislo = p.Serie.Cislo,
              VyrobniCislo = p.Serie.VyrobniCislo,
              Jednotka = p.Jednotka.Kod,
              Text1 = p.Text1,
              Text2 = p.Text2,
              Mnozstvi = p.Mnozstvi,
              CenaNaklad = p.CenaNaklad,
              CastkaNaklad = p.CastkaNaklad,
              CenaVynos = p.CenaVynos,
              MenaKod = p.Doklad.Mena.Kod,
              Sleva = p.Sleva,
              Sleva2 = p.Sleva2,
              CastkaVynos = p.CastkaBezDphKc,
              ObchodniZastupceJmeno = p.Doklad.ObchodniZastupce.Nazev,
              StrediskoKod = p.Stredisko.Kod,
              CinnostKod = p.Cinnost.Kod,
              ZakazkaKod = p.Zakazka.Kod,
              DPKod = p.DP.Kod,
              DPNazev = p.DP.Nazev,
              SkladKod = p.Sklad.Kod,
              NaSkladKod = p.NaSklad.Kod,
              Strana = p.Strana,
              StranaTxt = (int)p.Strana == 1 ? "+" : "-",
              MnozstviPlusMinus = (int)p.Strana == 1 ? p.Mnozstvi : -p.Mnozstvi,
            })
            .ToList()
            .OrderBy(x => x.ProduktKod)
            .ThenBy(x => x.SerieCislo)
            .ThenBy(x => x.SkladKod)
            .ThenBy(x => x.Datum)
            .ThenBy(x => x.Doklad)
            .ThenByDescending(x => x.DPKod)
            .ThenBy(x => x.Oid)
            .ToList()
            .GroupJoin(
                      result,
                      p => new { ProduktKod = p.ProduktKod, SerieCislo = p.SerieCislo, SkladKod = p.SkladKod },
                      s => new { ProduktKod = s.ProduktKod, SerieCislo = s.SerieCislo, SkladKod = s.SkladKod },
                      (p, gj) => new { p, gj })
            .SelectMany(a => a.gj.DefaultIfEmpty(), (a, g) => new
            {
              Oid = a.p.Oid,
              ProduktKod = a.p.ProduktKod,
              ProduktNazev = a.p.ProduktNazev,
              ProduktJednotka = a.p.ProduktJednotka,
              SerieCislo = a.p.SerieCislo,
              Datum = a.p.Datum,
              DPKod = a.p.DPKod,
              DPNazev = a.p.DPNazev,
              Doklad = a.p.Doklad,
              SkladKod = a.p.SkladKod,
              NaSkladKod = a.p.NaSkladKod,
              Strana = a.p.StranaTxt,
              StrediskoKod = a.p.StrediskoKod,
              CinnostKod = a.p.CinnostKod,
              ZakazkaKod = a.p.ZakazkaKod,
              Mnozstvi = a.p.Mnozstvi,
              MnozstviPlusMinus = a.p.MnozstviPlusMinus,
              PocZustatek = g == null ? 0 : g.PocZustatek,
              Zustatek = DejZustatek(a.p.ProduktKod, a.p.SerieCislo, a.p.SkladKod, g == null ? 0 : g.PocZustatek, a.p.MnozstviPlusMinus)
            })
            .ToList();
          break; 
      }
      return list; 
    }

    public override object DejObjektPopisu()
    {
      // Packs the description of the chosen conditions together with both date bounds into one
      // anonymous object; the dates are unboxed the same way as in DejData.
      return new { PodminkaCriteria = DejPopisCriteria(), Od = (DateTime)datetimeEditControlOd.Data, Do = (DateTime)datetimeEditControlDo.Data }; 
    }

    /// <summary>
    /// Running-balance state for the last variant, shared between DejData and DejZustatek and
    /// meaningful only while one result list is being built.
    /// </summary>
    private string kodProduktu; 
    private string cisloSerie; 
    private string kodSkladu; 
    private double prubeznyZustatek;

    /// <summary>
    /// Returns the balance after adding obrat for the given product, series and warehouse. When any
    /// part of the key differs from the previous call, the total is first reset to pocStav;
    /// otherwise it continues from the last value. Example: calls for key A with pocStav 10 and
    /// obrat 5, then A with -3, then B with pocStav 2 and obrat 1 return 15, 12 and 3.
    /// </summary>
    private double DejZustatek(string proProdukt, string proSarzi, string proSklad, double pocStav, double obrat)
    {
      if (proProdukt != kodProduktu || proSarzi!= cisloSerie || proSklad != kodSkladu)
      {
        kodProduktu = proProdukt;
        cisloSerie = proSarzi;
        kodSkladu = proSklad;
        prubeznyZustatek = pocStav; 
      }
      prubeznyZustatek += obrat; 
      return prubeznyZustatek;
    }
  }
}
