/*
 * Builds an acknowledgement-of-debt report listing receivables still open at a chosen cut-off
 * date, worked out from ledger movements. Init creates the date, note and checkbox fields and
 * registers the filter conditions. The debtor condition gets its own criteria handler, which also
 * matches subjects through their PravniSubjekt. DejData groups movements per ledger item, totals
 * the payments made up to the cut-off and keeps items by the checkbox rule. It then computes
 * home-currency amounts in memory, while DejObjektPopisu hands the note and both dates to the
 * report header, so both methods depend on Init having created these fields.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy
{
    using Torravio.Framework;
    using Torravio.Framework.Application;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;
    using Alvilia.Aplikace.Forms;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class FormSestavaUznaniZavazku : FormSestavaTyp2<PohybSaldokonta>
    {
        /// <summary>
        /// These input fields are created in Init and stay null until it has run.
        /// </summary>
        private AXDateTimeDataField dateControlOdeslani;
        private AXDateTimeDataField dateControlKeDni;
        private AXMemoDataField memoPoznamka;
        private AXCheckBoxControl checkMinusy;

        public FormSestavaUznaniZavazku(AXFormTask task = null) : base(task) { }

        protected override void Init()
        {
            base.Init();

            dateControlOdeslani = new AXDateTimeDataField(this, nameof(dateControlOdeslani) ) {  Caption = "Datum odeslání uznání",  Data = DateTime.Today,  Enabled = true  };
            this.Add(this.dateControlOdeslani);
            // The default cut-off is the last day of the previous year: when today falls in year
            // Y, January 1 of Y minus one day gives December 31 of Y-1.
            dateControlKeDni = new AXDateTimeDataField(this, nameof(dateControlKeDni) ) {  Caption = "K neuhrazeným pohledávkám ke dni",  Data = new DateTime(DateTime.Today.Year, 1,1).AddDays(-1),  Enabled = true  };
            this.Add(this.dateControlKeDni);
            memoPoznamka = new AXMemoDataField(this, nameof(memoPoznamka) ) {  Caption = "Doplňkový text do uznání"  };
            // The note starts as an empty string, which DejObjektPopisu later turns into text with
            // ToString.
            this.memoPoznamka.Data = "";
            this.Add(this.memoPoznamka);
            // The debtor condition subscribes a handler that replaces its criteria, so choosing a
            // subject also matches items whose subject belongs to it as PravniSubjekt.
            Podminky.PridejPodminku<Subjekt>("DluznikSubjekt", "PolozkaSalda.Subjekt", "Subjekt", VariantaPodminkySestavyEnum.Where).CustomCriteria += FormSestavaSaldoUcetni_CustomCriteria;
            Podminky.PridejPodminku<DateTime>("DatumZapisu", "PolozkaSalda.DatumZapisu", "Ze dne", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<DateTime>("DatumSplatnosti", "PolozkaSalda.DatumSplatnosti", "Datum splatnosti", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Ucet>("Ucet", "PolozkaSalda.Ucet", "Účet", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Mena>("Mena", "PolozkaSalda.Mena", "Měna položky", VariantaPodminkySestavyEnum.Where);

            checkMinusy = new AXCheckBoxControl(this, nameof(checkMinusy)) {  Caption = "Zahrnout dobropisy a přeplatky?", Enabled = true, Checked = false };
            this.Add(this.checkMinusy);
        }

        /// <summary>
        /// The handler only acts when the debtor condition is selected and its value is a Subjekt;
        /// otherwise it leaves e.Criteria as it was.
        /// </summary>
        private void FormSestavaSaldoUcetni_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            if (Podminky.JePodminkaVybrana("DluznikSubjekt"))
            {
                if (Podminky.DejHotnotuPodminy<Subjekt>("DluznikSubjekt") is Subjekt objekt)
                {
                    // The two subject paths are joined with OR, so an item matches either when its
                    // own subject equals the chosen one or when its subject's PravniSubjekt does.
                    e.Criteria = new BinaryOperator("PolozkaSalda.Subjekt", objekt) | new BinaryOperator("PolozkaSalda.Subjekt.PravniSubjekt", objekt);

                    if (sender is IPodminkaSestavy podminka)
                    {
                        // With the not-equal operator the whole OR is negated, so the report
                        // excludes the chosen subject and every item under it as PravniSubjekt.
                        if (podminka.TypOperatoru == OperatorPodminkyEnum.NeRovnaSe)
                            e.Criteria = e.Criteria.Not();
                    }
                }
            }
        }
        
        /// <summary>
        /// The report offers one variant only.
        /// </summary>
        public override List<string> DejVarianty() => 
            new List<string> { "Položka" };

        public override System.Collections.IList DejData()
        {
            // The unboxing cast requires the field to hold a DateTime; only the date part is
            // compared below.
            var stavKeDni = (DateTime)this.dateControlKeDni.Data;

            // Keeps receivable items recorded on or before the cut-off, skipping items of kind
            // VyrovnaniMeziMenami or NoveImport and items whose payment method has
            // JeUhradaHotoveKartou set, then groups the movements per ledger item Oid.
            var query = from z in DejQuery()
                        where z.PolozkaSalda.JePohledavka && z.PolozkaSalda.Druh != Entity.DruhPohybuEnum.VyrovnaniMeziMenami && z.PolozkaSalda.Druh != Entity.DruhPohybuEnum.NoveImport && (z.PolozkaSalda.ZpusobUhrady == null || !z.PolozkaSalda.ZpusobUhrady.JeUhradaHotoveKartou)
                        && z.PolozkaSalda.DatumZapisu.Date <= stavKeDni.Date
                        group z by new { PolozkaOid = z.PolozkaSalda.Oid } into p
                        select new
                        {
                            // Every movement in a group shares one ledger item, so Max just takes
                            // that item's values. CastkaUhrazeno sums only Uhrada,
                            // VyrovnaniMeziMenami and NoveImport movements dated up to the
                            // cut-off. For example, with 300 paid before and 200 after it, the
                            // result is 300.
                            PolozkaOid = p.Key.PolozkaOid,
                            PolozkaKod = p.Max(x => x.PolozkaSalda.Polozka),
                            VS = p.Max(x => x.PolozkaSalda.VariabilniSymbol),
                            PolozkaNazev = p.Max(x => x.PolozkaSalda.Text),
                            Typ = p.Max(x => x.PolozkaSalda.Typ),
                            SubjektNazev = p.Max(x => x.PolozkaSalda.NazevSubjektu),
                            SubjektOid = p.Max(x => x.PolozkaSalda.Subjekt.Oid),
                            PravniSubjektOid = p.Max(x => x.PolozkaSalda.Subjekt.PravniSubjekt.Oid),
                            PravniSubjektNazev = p.Max(x => x.PolozkaSalda.Subjekt.PravniSubjekt.ThisString),
                            SubjektIco = p.Max(x => x.PolozkaSalda.Subjekt.Firma.Ico),
                            SubjektDic = p.Max(x => x.PolozkaSalda.Subjekt.Firma.Dic),
                            SubjektUlice = p.Max(x => x.PolozkaSalda.Subjekt.Sidlo.Ulice),
                            SubjektPSC = p.Max(x => x.PolozkaSalda.Subjekt.Sidlo.PSC),
                            SubjektObec = p.Max(x => x.PolozkaSalda.Subjekt.Sidlo.Obec),
                            SubjektZeme = p.Max(x => x.PolozkaSalda.Subjekt.Sidlo.Zeme.Kod),
                            CastkaKUhrade = p.Max(x => x.PolozkaSalda.CastkaPredpis),
                            castkaKUhradeKc = p.Max(x => x.PolozkaSalda.CastkaPredpisNarMena),
                            CastkaUhrazeno = p.Sum(x => (x.Datum.Date <= stavKeDni.Date && (x.Druh == Entity.DruhPohybuEnum.Uhrada || x.Druh == Entity.DruhPohybuEnum.VyrovnaniMeziMenami || x.Druh == Entity.DruhPohybuEnum.NoveImport))? x.Castka : 0),
                            Mena = p.Max(x => x.PolozkaSalda.Mena.Kod),
                            KurzMeny = p.Max(x => x.PolozkaSalda.KurzMeny),
                            ZeDne = p.Max(x => x.PolozkaSalda.DatumZapisu),
                            Splatna = p.Max(x => x.PolozkaSalda.DatumSplatnosti),
                            DatumUhrady = p.Max(x => x.PolozkaSalda.DatumUhrady),
                            Doklad = p.Max(x => x.PolozkaSalda.Doklad.ThisString),
                            DokladCislo = p.Max(x => x.PolozkaSalda.Doklad.Cislo)
                        };

            // Checked keeps every item whose paid total differs from the amount due, which covers
            // overpayments and negative items. Unchecked keeps only underpaid ones. For example,
            // an amount due of 1000 with 1200 paid, or of -500 with 0 paid, appears only when the
            // box is checked.
            if (checkMinusy.Checked)
                query = query.Where(p => p.CastkaUhrazeno != p.CastkaKUhrade);
            else
                query = query.Where(p => p.CastkaUhrazeno < p.CastkaKUhrade);

            // ToList runs the grouped query, and the home-currency values are then computed in
            // memory. With NeprimaKotace set, the paid amount is divided by the rate; otherwise it
            // is multiplied, then rounded to 2 places. With 100 paid at a rate of 25, that gives 4
            // or 2500.
            var data = query.ToList().Select(
                   p => new
                   {
                       p.PolozkaOid,
                       p.PolozkaKod,
                       p.VS,
                       p.PolozkaNazev,
                       p.Typ,
                       p.SubjektNazev,
                       p.SubjektOid,
                       p.PravniSubjektOid,
                       p.PravniSubjektNazev,
                       p.SubjektIco,
                       p.SubjektDic,
                       p.SubjektUlice,
                       p.SubjektPSC,
                       p.SubjektObec,
                       p.SubjektZeme,
                       p.CastkaKUhrade,
                       p.castkaKUhradeKc,
                       p.CastkaUhrazeno,
                       CastkaUhrazenoKc = (SupervisorKlasikCore.Nastaveni.NeprimaKotace ? AXMath.Round(p.CastkaUhrazeno / Convert.ToDecimal(p.KurzMeny), 2) : AXMath.Round(p.CastkaUhrazeno * Convert.ToDecimal(p.KurzMeny), 2)),
                       CastkaNeuhrazeno = p.CastkaKUhrade - p.CastkaUhrazeno,
                       castkaNeuhrazenoKc = p.castkaKUhradeKc -(SupervisorKlasikCore.Nastaveni.NeprimaKotace ? AXMath.Round(p.CastkaUhrazeno / Convert.ToDecimal(p.KurzMeny), 2) : AXMath.Round(p.CastkaUhrazeno * Convert.ToDecimal(p.KurzMeny), 2)),
                       p.Mena,
                       p.KurzMeny,
                       p.ZeDne,
                       p.Splatna,
                       p.DatumUhrady,
                       p.Doklad,
                       DokladCislo = p.DokladCislo
                   }).ToList();

            // The list of anonymous rows is returned as the non-generic IList the base form
            // expects.
            return data;
        }

        
        /// <summary>
        /// The header object carries the condition description, the note text and the date parts of
        /// both date fields, so both fields must hold DateTime values.
        /// </summary>
        public override object? DejObjektPopisu()
        {
            return new
            {
                Kriteria = DejPopisCriteria(),
                Poznamka = this.memoPoznamka.Data.ToString(),
                keDni = ((DateTime)dateControlKeDni.Data).Date,
                datumOdeslani = ((DateTime)dateControlOdeslani.Data).Date
            };
        }
    }
}
