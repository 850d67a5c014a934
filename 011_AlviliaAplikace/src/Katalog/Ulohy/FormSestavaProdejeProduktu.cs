/*
 * Builds a sales report over product movements that can be filtered and grouped in several ways.
 * Init creates a date range, a choice of price basis, a set of named filter conditions and a "Jen
 * vyfakturované" checkbox. OnDejCriteria adds the invoiced condition to the criteria, and two
 * CustomCriteria handlers rewrite the customer and supplier conditions so they also match through
 * the linked legal entity. DejData reads the dates, the price basis and the chosen variant, keeps
 * sale movements on DodaciList or Vydejka documents dated within the range, and shapes the rows.
 * It also stores the price-basis caption in vuciCene, which DejObjektPopisu then returns for the
 * report header.
 */
using System;
using System.Linq;
using System.Collections;
using System.Windows.Forms;

using Torravio.Framework;
using Torravio.Framework.Application;

using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;

using Alvilia.Aplikace;
using Alvilia.Aplikace.Core;

using DevExpress.XtraGrid.Columns;
using System.Collections.Generic;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using Torravio.Model;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class FormSestavaProdejeProduktu : FormSestavaTyp2<PohybProduktu>
    {

        /// <summary>
        /// Start of the date range. It defaults to today, and DejData and DejObjektPopisu cast its
        /// Data straight to DateTime, so it must hold a date when either runs.
        /// </summary>
        private AXDateTimeDataField datetimeEditControlOd;
        /// <summary>
        /// End of the date range, inclusive. DejData compares only the date part, so the whole of
        /// this day is included. With both fields left at today, the report covers a single day.
        /// </summary>
        private AXDateTimeDataField datetimeEditControlDo;

        /// <summary>
        /// Caption of the selected price basis, written by DejData on each call. It stays empty
        /// until DejData has run once, and DejObjektPopisu returns whatever was stored last.
        /// </summary>
        public  string vuciCene = "";

        /// <summary>
        /// Passes null to the base constructor. All controls and conditions are created in Init.
        /// </summary>
        public FormSestavaProdejeProduktu() : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();
            // Timing marker paired with the one at the end of Init, so the time spent building
            // this form's own controls can be measured.
            SupervisorCore.ShowTime("sestava prodeju baseinit");

            datetimeEditControlOd = new Torravio.Framework.Application.AXDateTimeDataField(this, "datetimeEditControlOdeDne");
            datetimeEditControlOd.Caption = "Ode dne";
            datetimeEditControlOd.Data = DateTime.Now.Date;
            datetimeEditControlOd.Enabled = true;
            this.Add(datetimeEditControlOd);
            datetimeEditControlOd.DataChanged += DatetimeEditControlOd_DataChanged;

            datetimeEditControlDo = new Torravio.Framework.Application.AXDateTimeDataField(this, "datetimeEditControlPoDen");
            datetimeEditControlDo.Caption = "Po den";
            datetimeEditControlDo.Data = DateTime.Now.Date;
            datetimeEditControlDo.Enabled = true;
            this.Add(datetimeEditControlDo);
    
            // The two captions double as the case labels of the first switch in DejData. If a
            // caption changes here without the matching case changing there, no case matches and
            // DejData keeps its initial setting, which prices cost at the last purchase price.
            var radioskcena = PridejRadio("vuciJakeCene",null, new string[] { "Skladová x prodejní cena", "Poslední nákupní x prodejní cena" });
            // A change of price basis sets VynutitVyber, as the checkbox does. Changes to the date
            // fields do not.
            radioskcena.DataChanged += FormSestavaProdejeProduktu_DataChanged;

            // Each condition takes a key, a property path relative to PohybProduktu, a caption and
            // a variant. The custom-criteria handlers look conditions up by the key strings
            // "ProduktDodavatel" and "PohybOdberatel", so those keys must not change on their own.
            Podminky.PridejPodminku<Produkt>("Produkt", "Produkt", "Produkt", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<string>("ProduktNazev", "Produkt.Nazev", "Název produktu", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<MaterialovaSkupina>("ProduktMS", "Produkt.MS", "MS", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<TypProduktu>("ProduktTyp", "Produkt.Typ", "Typ produktu", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Vyrobce>("Vyrobce", "Produkt.Vyrobce", "Výrobce", VariantaPodminkySestavyEnum.Where);
            // The supplier condition is rewritten by SestavaDodavatelSubjekt_CustomCriteria, so it
            // also matches suppliers linked through PravniSubjekt.
            var podminka = Podminky.PridejPodminku<Subjekt>("ProduktDodavatel", "Produkt.Dodavatel", "Dodavatel", VariantaPodminkySestavyEnum.Where);
            podminka.CustomCriteria += SestavaDodavatelSubjekt_CustomCriteria;
            // The customer condition gets two handlers. One rewrites the filter to match through
            // PravniSubjekt. The other limits the lookup list to subjects flagged JeOdberatel.
            var podminkaOdberatel =  Podminky.PridejPodminku<Subjekt>("PohybOdberatel", "Doklad.Subjekt", "Odběratel subjekt", VariantaPodminkySestavyEnum.Where);
            podminkaOdberatel.CustomCriteria += SestavaOdberatelSubjekt_CustomCriteria;
            podminkaOdberatel.CustomLookupCriteria +=odberatel_CustomLookupCriteria;
            Podminky.PridejPodminku<string>("PohybJmenoOdberatele", "Doklad.PravniSubjektJmeno", "Jméno odběratele", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<ObchodniZastupce>("PohybObchodniZastupce", "Doklad.ObchodniZastupce", "Obch. zástupce", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Sklad>("SKlad", "Sklad", "Sklad", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<SkupinaSkladu>("SkladSkupina", "Sklad.Skupina", "Skupina skladů", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<int>("ČísloDokladu", "Doklad.Cislo", "Číslo DL/prodejky", VariantaPodminkySestavyEnum.Where, default, 0);
            Podminky.PridejPodminku<RadaDokladu>("RadaDokladu", "Doklad.Rada", "Řada DL/prodejek", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<string>("KodRadyDokladu", "Doklad.Rada.Rada", "Kód řady DL/prodejek", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<DruhPohybuMaterialu>("DP", "DP", "Druh pohybu", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Stredisko>("Stredisko", "Stredisko", "Středisko", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Cinnost>("Cinnost", "Cinnost", "Činnost", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Zakazka>("Zakazka", "Zakazka", "Zakázka", VariantaPodminkySestavyEnum.Where);

            // OnDejCriteria reads this checkbox when it builds the criteria. Its DataChanged sets
            // VynutitVyber, the same as the price-basis radio.
            jenvyfakturovane = new AXCheckBoxControl(this, "jenvyfakturovane");
            jenvyfakturovane.Caption = "Jen vyfakturované";
            jenvyfakturovane.Data = false;
            jenvyfakturovane.Enabled = true;
            jenvyfakturovane.DataChanged += FormSestavaProdejeProduktu_DataChanged;
            this.Add(jenvyfakturovane);
            
            SupervisorCore.ShowTime("sestava prodeju init");
        }

        /// <summary>
        /// Restricts the objects offered in the customer lookup to those whose JeOdberatel is true.
        /// It only affects the choice list, not the report filter.
        /// </summary>
        private void odberatel_CustomLookupCriteria(object sender, CustomCriteriaEventArgs e)
        {
            e.Criteria  = CriteriaOperator.Parse("JeOdberatel = true");
        }

        /// <summary>
        /// Adds the invoiced condition to the incoming criteria with AND when the checkbox is
        /// ticked. Otherwise the criteria pass through unchanged.
        /// </summary>
        public override CriteriaOperator OnDejCriteria(CriteriaOperator criteria)
        {
            if (jenvyfakturovane.Checked)
            {
                return criteria & CriteriaOperator.Parse("JeVyfakturovan = true");
            }
            return criteria;
        }

        private AXCheckBoxControl jenvyfakturovane;

        /// <summary>
        /// Shared handler for the price-basis radio and the invoiced checkbox. Both set
        /// VynutitVyber.
        /// </summary>
        private void FormSestavaProdejeProduktu_DataChanged(object sender, EventArgs e)
        {
            VynutitVyber = true;
        }

        /// <summary>
        /// Replaces the customer filter so that it matches either the document's subject itself or
        /// that subject's PravniSubjekt. Picking a legal entity then also catches documents issued
        /// to subjects linked to it. Only a BinaryOperator criterion is rewritten, and any other
        /// form is left as it came.
        /// </summary>
        void SestavaOdberatelSubjekt_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            if (Podminky.JePodminkaVybrana("PohybOdberatel"))
            {
                Subjekt podminkavybranalookup = Podminky.DejHotnotuPodminy<Subjekt>("PohybOdberatel");
                if (podminkavybranalookup != null)
                {
                    BinaryOperator b = e.Criteria as BinaryOperator;
                    if (b != null)
                    {
                        // By De Morgan's law, "not equal" must hold for both paths, so the parts
                        // are joined with AND. Every other operator joins them with OR. Example
                        // with Oid 5: Equal gives Subjekt.Oid = 5 OR Subjekt.PravniSubjekt.Oid =
                        // 5, while NotEqual gives Subjekt.Oid <> 5 AND Subjekt.PravniSubjekt.Oid
                        // <> 5.
                        if (b.OperatorType == BinaryOperatorType.NotEqual)
                        {
                            e.Criteria = new BinaryOperator("Doklad.Subjekt.Oid", podminkavybranalookup.Oid, b.OperatorType) & new BinaryOperator("Doklad.Subjekt.PravniSubjekt.Oid", podminkavybranalookup.Oid, b.OperatorType);
                        } else {
                            e.Criteria = new BinaryOperator("Doklad.Subjekt.Oid", podminkavybranalookup.Oid, b.OperatorType) | new BinaryOperator("Doklad.Subjekt.PravniSubjekt.Oid", podminkavybranalookup.Oid, b.OperatorType);
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Replaces the supplier filter with an equality match on the product's supplier or that
        /// supplier's PravniSubjekt. Unlike the customer handler, it ignores the incoming operator.
        /// It always builds equality and negates the whole expression only when the condition's
        /// TypOperatoru is NeRovnaSe.
        /// </summary>
        void SestavaDodavatelSubjekt_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            if (Podminky.JePodminkaVybrana("ProduktDodavatel"))
            {
                Subjekt podminkavybranalookup = Podminky.DejHotnotuPodminy<Subjekt>("ProduktDodavatel");
                if (podminkavybranalookup != null)
                {
                    e.Criteria = new BinaryOperator("Produkt.Dodavatel.Oid", podminkavybranalookup.Oid) | new BinaryOperator("Produkt.Dodavatel.PravniSubjekt.Oid", podminkavybranalookup.Oid);
                    var podminkaSestavy = sender as IPodminkaSestavy;
                    if (podminkaSestavy != null)
                    {
                        if (podminkaSestavy.TypOperatoru == OperatorPodminkyEnum.NeRovnaSe)
                        {
                            e.Criteria = !e.Criteria;
                        }                        
                    }
                }
            }
        }


        private void DatetimeEditControlOd_DataChanged(object sender, EventArgs e)
        {
            if (datetimeEditControlOd.Data is DateTime)
            {
                DateTime AnkOd = (DateTime)datetimeEditControlOd.Data;
            }
        }

        /// <summary>
        /// These names must match the case labels of the variant switch in DejData character for
        /// character. A name without a case makes DejData return null.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string>() { "Za produkt", "Za odběratele", "Za řádek dokladu", "Za datum, skupinu DPH" };
        }



        public override IList DejData()
        {
            // Initial settings, used when the radio value matches neither caption. The later
            // assignments must repeat the same property names, types and order, because C# allows
            // reassignment only to the identical anonymous type. The stock-price right comes from
            // the read right on CenaNaklad, and it defaults to true when no rights object is
            // returned.
            var datalookup = new { datumOd = (DateTime)datetimeEditControlOd.Data, datumDo = (DateTime)datetimeEditControlDo.Data, pravoNaSkladovouCenu = (bool)(DataSpace.GetIAXObjectRights(typeof(PohybProduktu))?.HasDataRight(RightEnum.Cist, "CenaNaklad", null) ?? true), vuciNakupniCene = true, neprimakotace = SupervisorKlasikCore.Nastaveni.NeprimaKotace };                       
            IList dataVysledna = null;
            // Stored for DejObjektPopisu so the header shows the price basis the data was built
            // with.
            vuciCene = DejRadio("vuciJakeCene");

            switch (DejRadio("vuciJakeCene"))
            {
                case "Skladová x prodejní cena":
                    {
                        datalookup = new { datumOd = (DateTime)datetimeEditControlOd.Data, datumDo = (DateTime)datetimeEditControlDo.Data, pravoNaSkladovouCenu = (bool)(DataSpace.GetIAXObjectRights(typeof(PohybProduktu))?.HasDataRight(RightEnum.Cist, "CenaNaklad", null) ?? true), vuciNakupniCene = false, neprimakotace = SupervisorKlasikCore.Nastaveni.NeprimaKotace };
                        break;
                    }
                case "Poslední nákupní x prodejní cena":
                    {
                        datalookup = new { datumOd = (DateTime)datetimeEditControlOd.Data, datumDo = (DateTime)datetimeEditControlDo.Data, pravoNaSkladovouCenu = (bool)(DataSpace.GetIAXObjectRights(typeof(PohybProduktu))?.HasDataRight(RightEnum.Cist, "CenaNaklad", null) ?? true), vuciNakupniCene = true, neprimakotace = SupervisorKlasikCore.Nastaveni.NeprimaKotace };
                        break;
                    }
            }

            // Every variant applies the same base filter: the document is a DodaciList or Vydejka,
            // the movement type is a sale, and the document date falls inside the range by date
            // part only. Each result is materialised with ToList.
            switch (ZvolenaVarianta)
            {
                case "Za produkt":
                    {
                        // One row per product Oid. Max over the descriptive fields just picks the
                        // single value every row of the group shares. Cost is zero without the
                        // stock-price right. With the purchase basis it is the product's current
                        // PosledniNakupCena times quantity, not a price taken at the time of the
                        // movement. Otherwise it is the stored CastkaNaklad.
                        dataVysledna =                 (   from p in   DejQuery()
                                                               where   (p.Doklad is DodaciList || p.Doklad is Vydejka) &&  p.DP.JeProdej == true && 
                                                                       p.Doklad.Datum.Date >= datalookup.datumOd.Date &&
                                                                       p.Doklad.Datum.Date <= datalookup.datumDo.Date
                                                               group p by new { ProduktOid = p.Produkt.Oid, } into g
                                                               select new
                                                               {
                                                                   // In CastkaVynos, each line's net amount is divided
                                                                   // by the document rate under NeprimaKotace and
                                                                   // multiplied by it otherwise, then excise is
                                                                   // subtracted. Example: 100 at rate 25 gives 2500 −
                                                                   // 10 = 2490 directly, or 4 − 10 = −6 indirectly. A
                                                                   // line with rate 0 adds 0, which also avoids
                                                                   // dividing by zero. CastkaVynosCM sums the
                                                                   // unconverted net amounts.
                                                                   ProduktOid = g.Key.ProduktOid,
                                                                   ProduktKod = g.Max(x => x.Produkt.Kod),
                                                                   ProduktNazev = g.Max(x => x.Produkt.Nazev),
                                                                   JednotkaKod = g.Max(x => x.Produkt.Jednotka.Kod),
                                                                   ProduktVahaKg  = g.Max(x => x.Produkt.VahaKg),
                                                                   MSKod = g.Max(x => x.Produkt.MS.Kod),
                                                                   MSNazev = g.Max(x => x.Produkt.MS.Nazev),
                                                                   MSUcetKod = g.Max(x => x.Produkt.MS.Ucet.Kod),
                                                                   TypKod = g.Max(x => x.Produkt.Typ.Kod),
                                                                   TypNazev = g.Max(x => x.Produkt.Typ.Nazev),
                                                                   VyrobceKod = g.Max(x => x.Produkt.Vyrobce.Kod),
                                                                   VyrobceNazev = g.Max(x => x.Produkt.Vyrobce.Nazev),
                                                                   DodavatelNazev = g.Max(x => x.Produkt.Dodavatel.ThisString),
                                                                   Mnozstvi = g.Sum(x => x.Mnozstvi),


                                                                   CastkaNaklad =  g.Sum(x =>  datalookup.pravoNaSkladovouCenu ? 
                                                                                                (datalookup.vuciNakupniCene? 
                                                                                                          (x.Produkt.PosledniNakupCena * (decimal)x.Mnozstvi)
                                                                                                           :  x.CastkaNaklad) 
                                                                                                        : 0M),
                                                                   CastkaVynosOld = g.Sum(x => x.VynosKc),

                                                                   CastkaVynos =
                                                                   g.Sum(x => ((x.Doklad.KurzMeny == 0f) ? 0M : ((datalookup.neprimakotace ?
                                                                                                (Convert.ToDecimal(x.CastkaBezDph) / Convert.ToDecimal(x.Doklad.KurzMeny))
                                                                                                : (x.CastkaBezDph * Convert.ToDecimal(x.Doklad.KurzMeny))) - x.SpotrebniDan))),
                                                                                                  CastkaVynosCM = g.Sum(x => x.CastkaBezDph),
                                                               }).ToList();

                        break;
                    }

                case "Za odběratele":
                    {
                        // Groups by the name and Ico text stored on the document, not by a subject
                        // reference. The same name with two different Ico values therefore gives
                        // two rows. Unlike the product variant, the purchase-basis cost here uses
                        // each line's CastkaVNakupniCene, and there is no unconverted
                        // CastkaVynosCM column.
                        dataVysledna = (from p in DejQuery()
                                        where (p.Doklad is DodaciList || p.Doklad is Vydejka) && p.DP.JeProdej == true &&
                                              p.Doklad.Datum.Date >= datalookup.datumOd.Date && p.Doklad.Datum.Date <= datalookup.datumDo.Date
                                        group p by new { Jmeno = p.Doklad.PravniSubjektJmeno, Ico = p.Doklad.Ico } into g
                                        select new
                                        {
                                            OdberatelJmeno = g.Key.Jmeno,
                                            Ico = g.Key.Ico,
                                            Mnozstvi = g.Sum(x => x.Mnozstvi),
                                            CastkaNaklad = g.Sum(x => datalookup.pravoNaSkladovouCenu ?
                                                                            (datalookup.vuciNakupniCene ?
                                                                                       x.CastkaVNakupniCene
                                                                                        : x.CastkaNaklad)
                                                                                        : 0M),
                                            CastkaVynosOld = g.Sum(x => x.VynosKc),

                                            CastkaVynos = g.Sum(x => ((x.Doklad.KurzMeny == 0f) ? 0M 
                                                : ((datalookup.neprimakotace ? (Convert.ToDecimal(x.CastkaBezDph) / Convert.ToDecimal(x.Doklad.KurzMeny))
                                                : (x.CastkaBezDph * Convert.ToDecimal(x.Doklad.KurzMeny))) - x.SpotrebniDan))),
                                        }).ToList();
                        break;
                    }

                // One row per movement line with no grouping. Cost price and cost amount are zero
                // without the stock-price right.
                case "Za řádek dokladu":
                    {
                        dataVysledna = (from p in DejQuery()
                                        where (p.Doklad is DodaciList || p.Doklad is Vydejka) && p.DP.JeProdej == true &&
                                              p.Doklad.Datum.Date >= datalookup.datumOd.Date && p.Doklad.Datum.Date <= datalookup.datumDo.Date
                                        select new
                                        {
                                            // Purchase-basis cost is last purchase price times
                                            // quantity, as in the product variant. CastkaVynos
                                            // uses the same per-line rate conversion and zero-rate
                                            // rule. CenaVynos and both discounts are shown as
                                            // stored. MenaKod comes from the document, while Mena
                                            // comes from the movement itself.
                                            Doklad = p.Doklad.ThisString,
                                            DokladCislo = p.Doklad.Cislo,
                                            Datum = (DateTime)p.Doklad.Datum,
                                            OdberatelNazev = p.Doklad.PravniSubjektJmeno,
                                            OdberatelIco = p.Doklad.Ico,
                                            OdberatelUlice = p.Doklad.SubjektSidlo.Ulice,
                                            OdberatelPsc = p.Doklad.SubjektSidlo.PSC,
                                            OdberatelObec = p.Doklad.SubjektSidlo.Obec,
                                            OdberatelZemeKod = p.Doklad.SubjektSidlo.Zeme.Kod,
                                            OdberatelZemeNazev = p.Doklad.SubjektSidlo.Zeme.Nazev,
                                            ProduktKod = p.Produkt.Kod,
                                            ProduktNazev = p.Produkt.Nazev,
                                            TypKod = p.Produkt.Typ.Kod,
                                            TypNazev = p.Produkt.Typ.Nazev,
                                            Jednotka = p.Jednotka.Kod,
                                            Text1 = p.Text1,
                                            Text2 = p.Text2,
                                            Mnozstvi = p.Mnozstvi,
                                            CenaNaklad = datalookup.pravoNaSkladovouCenu ? p.CenaNaklad : 0M,
                                            CastkaNaklad = !datalookup.pravoNaSkladovouCenu ? 0M : datalookup.vuciNakupniCene
                                                            ? p.Produkt.PosledniNakupCena * Convert.ToDecimal(p.Mnozstvi)
                                                            : p.CastkaNaklad,
                                            CenaVynos = p.CenaVynos,
                                            MenaKod = p.Doklad.Mena.Kod,
                                            MenaKurz = p.Doklad.KurzMeny,
                                            Sleva = p.Sleva,
                                            Sleva2 = p.Sleva2,
                                            CastkaVynosOld = p.VynosKc,
                                            CastkaVynos = (p.Doklad.KurzMeny == 0f)
                                                        ? 0M
                                                        : ((datalookup.neprimakotace ? ((Convert.ToDecimal(p.CastkaBezDph) / Convert.ToDecimal(p.Doklad.KurzMeny)))
                                                                                          : p.CastkaBezDph * Convert.ToDecimal(p.Doklad.KurzMeny)) - p.SpotrebniDan), 
                                            CastkaVynosCM = p.CastkaBezDph, 
                                            Mena = p.Mena.Kod, 
                                            ObchodniZastupceJmeno = p.Doklad.ObchodniZastupce.Nazev,
                                            StrediskoKod = p.Stredisko.Kod,
                                            Cinnost = p.Cinnost.Kod,
                                            DPKod = p.DP.Kod,
                                            SkladKod = p.Sklad.Kod,
                                            SmlObj = p.Doklad.HS_Obj
                                        }).ToList();
                        break;
                    }
                case "Za datum, skupinu DPH":
                    {
                        // Groups by the full Doklad.Datum value, so documents of the same day with
                        // different time parts form separate rows. Amounts are summed as stored,
                        // with no stock-price right check and no currency conversion.
                        dataVysledna = (from p in DejQuery()
                                        where (p.Doklad is DodaciList || p.Doklad is Vydejka) && p.DP.JeProdej == true &&
                                              p.Doklad.Datum.Date >= datalookup.datumOd.Date && p.Doklad.Datum.Date <= datalookup.datumDo.Date
                                        group p by new { p.Doklad.Datum, p.SkupinaDPH } into g
                                        select new
                                        {
                                            Datum = g.Key.Datum,
                                            SkupinaDPH = g.Key.SkupinaDPH,
                                            Mnozstvi = g.Sum(x => x.Mnozstvi),
                                            CastkaZaklad = g.Sum(x => x.CastkaBezDph),
                                            CastkaSDPH = g.Sum(x => x.CastkaSDph)
                                        }).ToList();                        
                        break;
                    }
            }
            // Null when ZvolenaVarianta matches none of the cases above.
            return dataVysledna;
        }

        /// <summary>
        /// Header data for the report: a text description of the criteria, both dates cast to
        /// DateTime, and the price basis saved by the last DejData call.
        /// </summary>
        public override object DejObjektPopisu()
        {
            return new { CriteriaString = DejPopisCriteria(), datumOdLookup = (DateTime)datetimeEditControlOd.Data, datumDoLookup = (DateTime)datetimeEditControlDo.Data, vuciCene};
        }

    }
}
