/*
 * Builds a sales report from delivery notes (DodaciList) of type Prodejka that fall within a date
 * range set in two date fields. Init creates those fields, both defaulting to today, and registers
 * the report's filter conditions. Custom criteria handlers replace the default matching for the
 * customer condition and the lookup list for document series. DejData reads both dates and
 * projects each document, or each document and VAT row, according to the chosen variant.
 * DejObjektPopisu returns the same date range together with a description of the criteria.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using DevExpress.Data.Filtering;
using System.Data.OleDb;
using System.Linq;
using DevExpress.Xpo;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
  public class FormSestavaTrzby : FormSestavaTyp2<DodaciList>
  {
    private AXDateTimeDataField datetimeEditControlOd;
    private AXDateTimeDataField datetimeEditControlDo;

    public FormSestavaTrzby()
      : base(null)
    {
    }

    #region Init
    protected override void Init()
    {
      base.Init();
      // Both date fields start at today's date, so before the user changes them the report covers
      // a single day.
      this.datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne");
      this.datetimeEditControlOd.Caption = "Ode dne";
      this.datetimeEditControlOd.Data = DateTime.Now.Date;
      this.datetimeEditControlOd.Enabled = true;
      this.Add(datetimeEditControlOd);
      datetimeEditControlOd.DataChanged += DatetimeEditControlOd_DataChanged;

      this.datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen");
      this.datetimeEditControlDo.Caption = "Po den";
      this.datetimeEditControlDo.Data = DateTime.Now.Date;
      this.datetimeEditControlDo.Enabled = true;
      this.Add(datetimeEditControlDo);

      // The customer condition uses its own criteria handler, so the filter is built by
      // SestavaOdberatelSubjekt_CustomCriteria.
      this.Podminky.PridejPodminku<Subjekt>("PohybOdberatel", "Subjekt", "Odběratel subjekt").CustomCriteria += SestavaOdberatelSubjekt_CustomCriteria;
      this.Podminky.PridejPodminku<string>("PohybJmenoOdberatele", "PravniSubjektJmeno", "Jméno odběratele");
      this.Podminky.PridejPodminku<Mena>("MenaDokladu", "Mena", "Měna");
      this.Podminky.PridejPodminku<int>("ČísloDokladu", "Cislo", "Číslo DL/prodejky");
      // The series lookup is narrowed by FormSestavaTrzby_CustomLookupCriteria, so it offers only
      // series whose document type key belongs to DodaciList.
      this.Podminky.PridejPodminku<RadaDokladu>("RadaDokladu", "Rada", "Řada DL/prodejek").CustomLookupCriteria += FormSestavaTrzby_CustomLookupCriteria;
      this.Podminky.PridejPodminku<string>("KodRadyDokladu", "Rada.Rada", "Kód řady DL/prodejek");
    }

    private void FormSestavaTrzby_CustomLookupCriteria(object sender, CustomCriteriaEventArgs e)
    {
      int klicTypuDokladu;
      klicTypuDokladu = SupervisorKlasikCore.DejKlicDataInfa(typeof(DodaciList));
      e.Criteria = new BinaryOperator("TypDokladu.Oid", klicTypuDokladu);
    }

    void SestavaOdberatelSubjekt_CustomCriteria(object sender, CustomCriteriaEventArgs e)
    {
      if (this.Podminky.JePodminkaVybrana("PohybOdberatel"))
      {
        // If the condition is selected but has no value, e.Criteria is left unchanged.
        if (this.Podminky.DejHotnotuPodminy<Subjekt>("PohybOdberatel") != null)
        {
          Subjekt odberatel = this.Podminky.DejHotnotuPodminy<Subjekt>("PohybOdberatel");
          // Matches documents whose Subjekt is the chosen subject, or whose Subjekt has it as
          // PravniSubjekt. Choosing a legal entity therefore also matches documents issued to
          // subjects that belong to it.
          e.Criteria = new BinaryOperator("Subjekt", odberatel)
            | new BinaryOperator("Subjekt.PravniSubjekt", odberatel);
          IPodminkaSestavy podminka = sender as IPodminkaSestavy;
          // For NeRovnaSe the whole OR is negated, so a document passes only when neither of the
          // two paths matches.
          if (podminka != null && podminka.TypOperatoru == OperatorPodminkyEnum.NeRovnaSe)
          {
            e.Criteria = e.Criteria.Not();
          }
        }
      }
    }
    /// <summary>
    /// Follows the same pattern for the product supplier, matching Produkt.Dodavatel directly or
    /// through its PravniSubjekt. It has no negation for NeRovnaSe.
    /// </summary>
    void SestavaDodavatelSubjekt_CustomCriteria(object sender, CustomCriteriaEventArgs e)
    {
      if (this.Podminky.JePodminkaVybrana("ProduktDodavatel"))
      {
        if (this.Podminky.DejHotnotuPodminy<Subjekt>("ProduktDodavatel") != null)
        {
          Subjekt dodavatel = this.Podminky.DejHotnotuPodminy<Subjekt>("ProduktDodavatel");
          e.Criteria = new BinaryOperator("Produkt.Dodavatel", dodavatel)
            | new BinaryOperator("Produkt.Dodavatel.PravniSubjekt", dodavatel);
        }
      }
    }

    private void DatetimeEditControlOd_DataChanged(object sender, EventArgs e)
    {
      if (datetimeEditControlOd.Data is DateTime)
      {
        DateTime cislo = (DateTime)datetimeEditControlOd.Data;
      }
    }

    #endregion Init

    #region Varianty, data
    public override List<string> DejVarianty()
    {
      List<string> promenne = new List<string>();
      promenne.Add("Tržby za doklad");
      return promenne;
    }
    public override IList DejData()
    {
      DateTime datumOd;
      DateTime datumDo;
      IList vystup = null;

      // Both fields must hold a DateTime, because the unboxing casts throw on null or any other
      // type.
      datumOd = (DateTime)datetimeEditControlOd.Data;
      datumDo = (DateTime)datetimeEditControlDo.Data;


      switch (this.ZvolenaVarianta)
      {
        case "Tržby za doklad":
          // Both ends of the range are inclusive on the calendar date. With Od = 1st and Do = 3rd,
          // a sale at 23:59 on the 3rd is included.
          vystup = (from doklad in this.DejQuery()
                    where doklad.Datum.Date >= datumOd.Date && doklad.Datum.Date <= datumDo.Date && doklad.Typ == TypDodacihoListuEnum.Prodejka
                    select new
                    {
                      // Produces one row per document. Hotove and Kartou sum the payments by
                      // Platidlo, and each zakladNN/danNN pair sums the ZakladCM and
                      // DanPovinnostCM of the VAT rows with one DruhSazby. zaklad0/dan0 combine
                      // Není_předmětem_DPH and Osvobozeno, while zaklad/dan total every VAT row. A
                      // document with no matching rows gets 0 in that column, because Sum returns
                      // 0 for an empty sequence.
                      DL = doklad.ThisString,
                      Datum = doklad.Datum,
                      Castka = doklad.Castka,
                      Zaokrouhleni = doklad.CastkaZaokrouhleni,
                      MenaKod = doklad.Mena.Kod,
                      RadaKod = doklad.Rada.Rada,
                      Zaloha = doklad.CastkaOdpocetZalohy,
                      Hotove = doklad.Platby.Where(x => x.Druh.Platidlo == SystemoveDruhyPlatbyEnum.Hotovost).Sum(x => x.Castka),
                      Kartou = doklad.Platby.Where(x => x.Druh.Platidlo == SystemoveDruhyPlatbyEnum.Platební_karta).Sum(x => x.Castka),
                      zaklad21 = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba).Sum(x => x.ZakladCM),
                      dan21 = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba).Sum(x => x.DanPovinnostCM),
                      zaklad15 = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba).Sum(x => x.ZakladCM),
                      dan15 = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba).Sum(x => x.DanPovinnostCM),
                      zaklad10 = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba).Sum(x => x.ZakladCM),
                      dan10 = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba).Sum(x => x.DanPovinnostCM),
                      zaklad0 = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Není_předmětem_DPH || x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Osvobozeno).Sum(x => x.ZakladCM),
                      dan0 = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Není_předmětem_DPH || x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Osvobozeno).Sum(x => x.DanPovinnostCM),
                      zaklad = doklad.RadkyDPH.Sum(x => x.ZakladCM),
                      dan = doklad.RadkyDPH.Sum(x => x.DanPovinnostCM),
                      dph = (from dph in doklad.RadkyDPH
                             select new
                             {
                               // Nested list with one entry per VAT row, keeping the code and rate
                               // alongside the amounts.
                               Kod = dph.SkupinaDPH.Kod,
                               Sazba = dph.SkupinaDPH.Sazba,
                               ZakladCM = dph.ZakladCM,
                               DanPovinnostCM = dph.DanPovinnostCM,
                             }),

                    }).ToList();
          break;
        case "Tržby za doklad, sazbu DPH":
          // Left-joins each document to its VAT rows, which are pre-filtered to DodaciList
          // documents in the same date range. This gives one row per VAT row, and a single row for
          // a document that has none. Document-level values repeat on every row. For example, a
          // document with two VAT rows yields two rows with the same castka, Hotove and Kartou.
          var abc = (from doklad in this.DejQuery()
                     where doklad.Datum.Date >= datumOd.Date && doklad.Datum.Date <= datumDo.Date && doklad.Typ == TypDodacihoListuEnum.Prodejka
                     join dph in this.DataSpace.Query<RadekDPH>().Where(x => x.Doklad is DodaciList && x.Doklad.Datum.Date >= datumOd.Date && x.Doklad.Datum.Date <= datumDo.Date) on doklad equals dph.Doklad into soucin
                     from radek in soucin.DefaultIfEmpty()
                     select new
                     {
                       DL = doklad.ThisString,
                       castka = doklad.Castka,
                       Hotove = doklad.Platby.Where(x => x.Druh.Platidlo == SystemoveDruhyPlatbyEnum.Hotovost).Sum(x => x.Castka),
                       Kartou = doklad.Platby.Where(x => x.Druh.Platidlo == SystemoveDruhyPlatbyEnum.Platební_karta).Sum(x => x.Castka),
                       datum = doklad.Datum,
                       skupina = radek.SkupinaDPH.Text,
                       sazba = radek.SkupinaDPH.Sazba,
                       zaklad = radek.ZakladCM,
                       dan = radek.DanPovinnostCM
                     }).ToList();
          // Returns directly, unlike the first case, which breaks and returns through vystup.
          return abc;
      }
      // Any variant other than the two handled cases returns null.
      return vystup;
    }
    /// <summary>
    /// Public and empty by default. Whatever it holds is passed unchanged into the description
    /// object.
    /// </summary>
    public string vuciCene = "";
    /// <summary>
    /// Unboxes both date fields the same way DejData does, so it needs them to hold DateTime values
    /// as well.
    /// </summary>
    public override object DejObjektPopisu()
    {
      return new
      {
        Podminky = this.DejPopisCriteria(),
        dataOd = (DateTime)this.datetimeEditControlOd.Data,
        dataDo = (DateTime)this.datetimeEditControlDo.Data,
        vuciCene = this.vuciCene,
      };
    }
    #endregion Varianty, data

  }
}
