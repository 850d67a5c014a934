using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
  /// <summary>
  /// Жестко типизированная форма для работы с объектом <see cref="PozadavekNaProdukt"/>.
  /// </summary>
  public class FormSestavaObjednavkyDosle : FormSestavaTyp2<PozadavekNaProdukt>
  {

    private Torravio.Framework.Application.AXDateTimeDataField datetimeEditControlOd;
    private Torravio.Framework.Application.AXDateTimeDataField datetimeEditControlDo;
    private Torravio.Framework.Application.AXComboEdit comboVariantaVybavene;

    public FormSestavaObjednavkyDosle() : base(null)
    {
    }

    /// <summary>
    /// Инициализирует все элементы, базовые объекты и описания классов которые можно использовать в форме.
    /// </summary>
    protected override void Init()
    {
      base.Init();
      #region Init controller - DatetimeEditControlOd
      datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne");
      datetimeEditControlOd.Caption = "Ode dne";
      datetimeEditControlOd.Enabled = true;
      #endregion


      this.Add(datetimeEditControlOd);
      datetimeEditControlOd.DataChanged += new EventHandler(DatetimeEditControlOd_DataChanged);
      #region Init controller - DatetimeEditControlDo
      datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen");
      datetimeEditControlDo.Caption = "Po den";
      datetimeEditControlDo.Data = DateTime.Now.Date;
      datetimeEditControlDo.Enabled = true;
      #endregion


      this.Add(datetimeEditControlDo);
      PodminkaSestavy<Produkt> podminkaProdukt = Podminky.PridejPodminku<Produkt>("Produkt", "Produkt", "Produkt", VariantaPodminkySestavyEnum.Where);
      PodminkaSestavy<String> podminkaProduktNazev = Podminky.PridejPodminku<String>("ProduktNazev", "Produkt.Nazev", "Název produktu", VariantaPodminkySestavyEnum.Where);
      PodminkaSestavy<MaterialovaSkupina> podminkaProduktMS = Podminky.PridejPodminku<MaterialovaSkupina>("ProduktMS", "Produkt.MS", "MS", VariantaPodminkySestavyEnum.Where);
      PodminkaSestavy<TypProduktu> podminkaProduktTyp = Podminky.PridejPodminku<TypProduktu>("ProduktTyp", "Produkt.Typ", "Typ produktu", VariantaPodminkySestavyEnum.Where);
      PodminkaSestavy<Subjekt> podminkaProduktDodavatel = Podminky.PridejPodminku<Subjekt>("ProduktDodavatel", "Produkt.Dodavatel", "Dodavatel", VariantaPodminkySestavyEnum.Where);
      podminkaProduktDodavatel.CustomCriteria += new CustomCriteriaHandler(this.SestavaDodavatelSubjekt_CustomCriteri);
      PodminkaSestavy<Subjekt> podminkaPohybOdberatel = Podminky.PridejPodminku<Subjekt>("PohybOdberatel", "Doklad.Subjekt", "Odběratel subjekt", VariantaPodminkySestavyEnum.Where);
      podminkaPohybOdberatel.CustomCriteria += new CustomCriteriaHandler(this.SestavaSubjekt_CustomCriteria);
      PodminkaSestavy<String> podminkaPohybJmenoOdberatele = Podminky.PridejPodminku<String>("PohybJmenoOdberatele", "Doklad.PravniSubjektJmeno", "Jméno odběratele", VariantaPodminkySestavyEnum.Where);
      PodminkaSestavy<ObchodniZastupce> podminkaPohybObchodniZastupce = Podminky.PridejPodminku<ObchodniZastupce>("PohybObchodniZastupce", "Doklad.ObchodniZastupce", "Obch. zástupce", VariantaPodminkySestavyEnum.Where);
      PodminkaSestavy<Mena> podminkaDokladMena = Podminky.PridejPodminku<Mena>("Mena", "Doklad.Mena", "Měna", VariantaPodminkySestavyEnum.Where);
      PodminkaSestavy<Sklad> podminkaSklad = Podminky.PridejPodminku<Sklad>("SKlad", "Sklad", "Sklad", VariantaPodminkySestavyEnum.Where);
      PodminkaSestavy<SkupinaSkladu> podminkaSkupinaSkladu = Podminky.PridejPodminku<SkupinaSkladu>("SkladSkupina", "Sklad.Skupina", "Skupina skladů", VariantaPodminkySestavyEnum.Where);
      PodminkaSestavy<int> podminkaCislo = Podminky.PridejPodminku<int>("ČísloDokladu", "Doklad.Cislo", "Číslo objednávky", VariantaPodminkySestavyEnum.Where);
      PodminkaSestavy<RadaDokladu> podminkaDokladRada = Podminky.PridejPodminku<RadaDokladu>("RadaDokladu", "Doklad.Rada", "Řada objednávek", VariantaPodminkySestavyEnum.Where);
      PodminkaSestavy<String> podminkaDokladKodRady = Podminky.PridejPodminku<String>("KodRadyDokladu", "Doklad.Rada.Rada", "Kód řady objednávek", VariantaPodminkySestavyEnum.Where);
      PodminkaSestavy<Zakazka> podminkaZakazka = Podminky.PridejPodminku<Zakazka>("Zakazka", "Zakazka", "Zakázka", VariantaPodminkySestavyEnum.Where);
      PodminkaSestavy<RozvozovaLinka> podminkaLinka = Podminky.PridejPodminku<RozvozovaLinka>("Linka", "OD.Linka", "Linka", VariantaPodminkySestavyEnum.Where);
      PodminkaSestavy<StavObjednavkyDosle> podminkaStavObjednavky = Podminky.PridejPodminku<StavObjednavkyDosle>("StavObjednávky", "StavObjDosle", "Stav objednávky", VariantaPodminkySestavyEnum.Where);

      #region Init controller - ComboVariantaVybavene
      comboVariantaVybavene = new AXComboEdit(this, "comboVariantaVybavene");
      comboVariantaVybavene.Caption = "Varianta";
      comboVariantaVybavene.Enabled = true;
      #endregion

      this.comboVariantaVybavene.Items.Add("Nevybavené");
      this.comboVariantaVybavene.Items.Add("Vybavené");
      this.comboVariantaVybavene.Items.Add("Všechny");
      this.comboVariantaVybavene.Data = "Nevybavené";

      this.Add(comboVariantaVybavene);
    }

    void SestavaSubjekt_CustomCriteria(object sender, Torravio.Framework.CustomCriteriaEventArgs e)
    {
      if (Podminky.JePodminkaVybrana("PohybOdberatel"))
      {
        Subjekt subjekt = Podminky.DejHotnotuPodminy<Subjekt>("PohybOdberatel");
        if (subjekt != null)
        {
          e.Criteria = new BinaryOperator("Doklad.Subjekt", subjekt) | new BinaryOperator("Doklad.Subjekt.PravniSubjekt", subjekt);
          if ((sender as IPodminkaSestavy)?.TypOperatoru == OperatorPodminkyEnum.NeRovnaSe)
          {
            e.Criteria = e.Criteria.Not();
          }
        }
      }
    }

    void SestavaDodavatelSubjekt_CustomCriteri(object sender, Torravio.Framework.CustomCriteriaEventArgs e)
    {
      if (Podminky.JePodminkaVybrana("ProduktDodavatel"))
      {
        Subjekt subjekt = Podminky.DejHotnotuPodminy<Subjekt>("ProduktDodavatel");
        if (subjekt != null)
        {
          e.Criteria = new BinaryOperator("Produkt.Dodavatel", subjekt) | new BinaryOperator("Produkt.Dodavatel.PravniSubjekt", subjekt);
          if ((sender as IPodminkaSestavy)?.TypOperatoru == OperatorPodminkyEnum.NeRovnaSe)
          {
            e.Criteria = e.Criteria.Not();
          }
        }
      }
    }


    private void DatetimeEditControlOd_DataChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Возвращает список вариантов формирования отчета
    /// </summary>
    public override List<string> DejVarianty()
    {
      return new List<string> { "Za produkt", "Za odběratele", "Za řádek dokladu" };
    }

    /// <summary>
    /// Возвращает данные для объектов описания отчета. Данные отчета.
    /// </summary>
    public override IList DejData()
    {
      var data = new {
        datumOd             = this.datetimeEditControlOd.Data as DateTime? ?? new DateTime(1900, 1, 1),
        datumDo             = this.datetimeEditControlDo.Data as DateTime? ?? DateTime.MaxValue
      };

      switch (this.ZvolenaVarianta)
      {
        case "Za produkt":
          var a = DejQuery();
          a = a.Where(po => po.Doklad is ObjednavkaDosla && po.Doklad.Datum.Date >= data.datumOd.Date && po.Doklad.Datum.Date <= data.datumDo.Date);
          switch (this.comboVariantaVybavene.Data.ToString())
          {
            case "Nevybavené":
              a = a.Where(x => x.DodanoRadek == null && !x.Uzavreno);
              break;
            case "Vybavené":
              a = a.Where(x => x.DodanoRadek != null || x.Uzavreno);
              break;
          }
          var platba = a
            .GroupBy(p => new { ProduktOid = p.Produkt.Oid }).Select(g => new
            {
              ProduktOid       = g.Key.ProduktOid,
              ProduktKod       = g.Max(x => x.Produkt.Kod),
              ProduktNazev     = g.Max(x => x.Produkt.Nazev),
              JednotkaKod      = g.Max(x => x.Produkt.Jednotka.Kod),
              MSKod            = g.Max(x => x.Produkt.MS.Kod),
              MSNazev          = g.Max(x => x.Produkt.MS.Nazev),
              MSUcetKod        = g.Max(x => x.Produkt.MS.Ucet.Kod),
              TypKod           = g.Max(x => x.Produkt.Typ.Kod),
              TypNazev         = g.Max(x => x.Produkt.Typ.Nazev),
              DodavatelNazev   = g.Max(x => x.Produkt.Dodavatel.ThisString),
              PotvrzeneMnozstvi   = g.Sum(x => x.PotvrzeneMnozstvi),
              Mnozstvi            = g.Sum(x => x.Mnozstvi),
              CastkaVynos      = g.Sum(x => x.CastkaBezDph)
            }).ToList();
          return platba;
        case "Za odběratele":
          var b = DejQuery();
          b = b.Where(po => po.Doklad is ObjednavkaDosla && po.Doklad.Datum.Date >= data.datumOd.Date && po.Doklad.Datum.Date <= data.datumDo.Date);
          switch (this.comboVariantaVybavene.Data.ToString())
          {
            case "Nevybavené":
              b = b.Where(x => x.DodanoRadek == null && !x.Uzavreno);
              break;
            case "Vybavené":
              b = b.Where(x => x.DodanoRadek != null || x.Uzavreno);
              break;
          }
          var odberatel = b
            .GroupBy(p => new { Jmeno = p.Doklad.PravniSubjektJmeno, Ico = p.Doklad.Ico}).Select(g => new
            {
              OdberatelJmeno   = g.Key.Jmeno,
              Ico              = g.Key.Ico,
              PotvrzeneMnozstvi   = g.Sum(x => x.PotvrzeneMnozstvi),
              OdberatelUlice   = g.Max(x => x.Doklad.SubjektSidlo.Ulice),
              OdberatelPsc     = g.Max(x => x.Doklad.SubjektSidlo.PSC),
              OdberatelObec    = g.Max(x => x.Doklad.SubjektSidlo.Obec),
              OdberatelZemeKod = g.Max(x => x.Doklad.SubjektSidlo.Zeme.Kod),
              OdberatelZemeNazev = g.Max(x => x.Doklad.SubjektSidlo.Zeme.Nazev),
              Mnozstvi            = g.Sum(x => x.Mnozstvi),
              CastkaVynos      = g.Sum(x => x.CastkaBezDph)
            }).ToList();
          return odberatel;
        case "Za řádek dokladu":
          var c = DejQuery();
          c = c.Where(p => p.Doklad is ObjednavkaDosla && p.Doklad.Datum.Date >= data.datumOd.Date && p.Doklad.Datum.Date <= data.datumDo.Date);
          switch (this.comboVariantaVybavene.Data.ToString())
          {
            case "Nevybavené":
              c = c.Where(x => x.DodanoRadek == null && !x.Uzavreno);
              break;
            case "Vybavené":
              c = c.Where(x => x.DodanoRadek != null || x.Uzavreno);
              break;
          }
          var radekDokladu = from p in c
            join obj in this.DatovyProstor.Session.Query<ObjednavkaDosla>() on p.Doklad.Oid equals obj.Oid select new
              {
                Doklad           = p.Doklad.ThisString,
                DokladCislo      = p.Doklad.Cislo,
                DatumPorizeni    = p.Doklad.DatumPorizeni,
                Datum            = p.Doklad.Datum,
                DatumDo          = p.Doklad.DatumDo,
                DokladHSObj      = p.Doklad.HS_Obj,
                DokladMena       = p.Doklad.Mena.Kod,
                SubjektNazev     = p.Doklad.Subjekt.ThisString,
                OdberatelNazev   = p.Doklad.PravniSubjektJmeno,
                OdberatelIco     = p.Doklad.Ico,
                OdberatelUlice   = p.Doklad.SubjektSidlo.Ulice,
                OdberatelPsc     = p.Doklad.SubjektSidlo.PSC,
                OdberatelObec    = p.Doklad.SubjektSidlo.Obec,
                OdberatelZemeKod = p.Doklad.SubjektSidlo.Zeme.Kod,
                OdberatelZemeNazev = p.Doklad.SubjektSidlo.Zeme.Nazev,
                ProduktKod       = p.Produkt.Kod,
                ProduktNazev     = p.Produkt.Nazev,
                ProduktText1     = p.Produkt.Text1,
                ProduktText2     = p.Produkt.Text2,
                Jednotka         = p.Jednotka.Kod,
                JednotkaTyp      = p.Jednotka.Typ,
                ProduktVaha      = p.Jednotka.Typ == Jednotka.TypJednotkyEnum.Hmotnost ? p.PotvrzeneMnozstvi : p.PotvrzeneMnozstvi * p.Produkt.VahaKg,
                Text1            = p.Text1,
                Text2            = p.Text2,
                Poznamka         = p.Poznamka,
                Mnozstvi            = p.Mnozstvi,
                PotvrzeneMnozstvi   = p.PotvrzeneMnozstvi,
                CenaVynos        = p.CenaVynos,
                MenaKod          = p.Doklad.Mena.Kod,
                Sleva            = p.Sleva,
                Sleva2           = p.Sleva2,
                CastkaVynos      = p.CastkaBezDph,
                ObchodniZastupceJmeno = p.Doklad.ObchodniZastupce.Nazev,
                StrediskoKod     = p.Stredisko.Kod,
                SkladKod         = p.Sklad.Kod,
                LinkaKod               = obj.Linka.Kod
              };
          return radekDokladu.ToList();
        default:
          return null;
      }
    }

    /// <summary>
    /// Метод возвращает данные для объекта описания условий выборки данных для отчета.
    /// Вовзращает критерии отчета Criteria
    /// </summary>
    public override object DejObjektPopisu()
    {
      return new
        {
        Podm      = this.DejPopisCriteria(),
        datumOd   = (DateTime?)this.datetimeEditControlOd.Data,
        datumDo   = (DateTime?)this.datetimeEditControlDo.Data
        };
    }
  }
}
