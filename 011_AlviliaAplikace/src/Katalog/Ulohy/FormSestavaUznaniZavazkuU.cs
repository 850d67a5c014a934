/*
 * Builds a report of open receivables per saldo item from accounting entries (UcetniZapis) and
 * supplies the values printed in its header. Init adds two date fields, a memo, five filter
 * conditions and a checkbox. The subject condition is not a plain comparison:
 * FormSestavaSaldoUcetni_CustomCriteria builds its criteria. DejData reads the cut-off date and
 * the checkbox, filters the base query, groups entries by saldo item and sums debits and credits.
 * It keeps only items whose amounts in CZK do not balance. DejObjektPopisu passes the condition
 * description, the memo text and both dates to the report.
 */
using Torravio;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data;

using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    /// <summary>
    /// A report form over UcetniZapis rows with a single variant. The controls created in Init are
    /// read again in DejData and DejObjektPopisu, so Init must run before either of them.
    /// </summary>
    public class FormSestavaUznaniZavazkuU : FormSestavaTyp2<UcetniZapis>
    {
        /// <summary>
        /// Set to today's date by default. It is only read in DejObjektPopisu, where it becomes the
        /// Odeslano value.
        /// </summary>
        private AXDateTimeDataField dateControlOdeslani;
        private AXDateTimeDataField dateControlKeDni;
        private AXMemoDataField memoPoznamka;
        /// <summary>
        /// Chooses which final filter DejData applies: checked keeps every unbalanced item,
        /// unchecked keeps only items with an unpaid remainder.
        /// </summary>
        private AXCheckBoxControl checkMinusy;

        public FormSestavaUznaniZavazkuU(AXFormTask task = null) : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();
            // Both date fields are later unboxed with a cast to DateTime, so clearing either one
            // makes DejData or DejObjektPopisu throw.
            this.dateControlOdeslani = new AXDateTimeDataField((AXForm)this, nameof(dateControlOdeslani))
            {
                Caption = "Datum odeslání uznání",
                Data = DateTime.Today,
                Enabled = true
            };
            this.Add(this.dateControlOdeslani);

            // Vrací se o jeden rok zpět - jelikož platí, do kdy se vygenerují data.
            // Pro období, které se startuje neuznáct bude potřeba pole vyplnit
            this.dateControlKeDni = new AXDateTimeDataField((AXForm)this, nameof(dateControlKeDni))
            {
                Caption = "K neuhrazeným pohledávkám ke dni",
                Data = new DateTime(DateTime.Today.Year, 1, 1).AddDays(-1),
                Enabled = true
            };
            // The default is the last day of the previous year, because AddDays(-1) moves back
            // from 1 January of the current year.
            this.Add(this.dateControlKeDni);
            this.memoPoznamka = new AXMemoDataField((AXForm)this, nameof(memoPoznamka))
            {
                Caption = "Doplňkový text do uznání",
                Data = "",
            };
            this.Add(this.memoPoznamka);


            // The path given here is not used as a plain equality test; the CustomCriteria handler
            // replaces it with a match on either the subject or its legal subject.
            Podminky.PridejPodminku<Subjekt>("DluznikSubjekt", "PolozkaSalda.Subjekt", "Subjekt").CustomCriteria += FormSestavaSaldoUcetni_CustomCriteria;
            // These paths are relative to UcetniZapis, so the date, due-date and currency
            // conditions filter by the saldo item's values, while Ucet filters by the entry's own
            // account.
            Podminky.PridejPodminku<DateTime>("DatumZapisu", "PolozkaSalda.DatumZapisu", "Ze dne");
            Podminky.PridejPodminku<DateTime>("DatumSplatnosti", "PolozkaSalda.DatumSplatnosti", "Datum splatnosti");
            Podminky.PridejPodminku<Ucet>("Ucet", "Ucet", "Účet");
            Podminky.PridejPodminku<Mena>("Mena", "PolozkaSalda.Mena", "Měna položky");

            // Defaults to unchecked, so by default DejData returns only items where less has been
            // paid than is owed.
            this.checkMinusy = new AXCheckBoxControl((AXForm)this, nameof(checkMinusy))
            {
                Caption = "Zahrnout dobropisy a přeplatky?",
                Enabled = true,
                Checked = false
            };
            this.Add(this.checkMinusy);

        }

        /// <summary>
        /// Only acts when the subject condition is selected and has a non-null value; in any other
        /// case e.Criteria is left as the framework set it.
        /// </summary>
        private void FormSestavaSaldoUcetni_CustomCriteria(object sender, Torravio.Framework.CustomCriteriaEventArgs e)
        {

            if (Podminky.JePodminkaVybrana("DluznikSubjekt"))
            {
                Subjekt subjekt = Podminky.DejHotnotuPodminy<Subjekt>("DluznikSubjekt");

                if (subjekt != null)
                {
                    // The OR matches entries of the chosen subject and also entries of subjects
                    // whose PravniSubjekt is the chosen subject, so picking a parent subject
                    // covers its dependants too.
                    e.Criteria = new BinaryOperator("PolozkaSalda.Subjekt", subjekt) | new BinaryOperator("PolozkaSalda.Subjekt.PravniSubjekt", subjekt);
                    var p1 = sender as IPodminkaSestavy;
                    // The negation covers the whole OR, so "not equal" excludes both the subject
                    // and every subject that points to it as PravniSubjekt.
                    if (p1 != null && p1.TypOperatoru == OperatorPodminkyEnum.NeRovnaSe)
                        e.Criteria = e.Criteria.Not();
                }
            }



        }


        /// <summary>
        /// The report has one variant only, so the variant list never gives a choice.
        /// </summary>
        public override List<string> DejVarianty()
        {
            var vyberDokladu = new List<string>()
            {
                "Položka",
            };
            return vyberDokladu;
        }

        public override IList DejData()
        {

            // An unboxing cast, so an empty date field throws here before any query runs.
            DateTime stavKeDni = (System.DateTime)dateControlKeDni.Data;



            // Only entries dated on or before the cut-off day are counted, and only those tied to
            // a saldo item that is a receivable and whose Druh is neither VZ nor PF. Payments
            // dated after the cut-off are ignored, so an item paid later still shows as open.
            var preFilter = DejQuery().Where(z => z.Datum.Date <= stavKeDni.Date
                                                && z.PolozkaSalda != null
                                                 && z.PolozkaSalda.JePohledavka
                                                 && z.PolozkaSalda.Druh != Druh.VZ && z.PolozkaSalda.Druh != Druh.PF
             );

                if (checkMinusy.Checked)
            {
                // Grouping by PolozkaSalda.Oid gives one row per saldo item. Because every entry
                // in a group shares that item, Max just picks the item's own field values. Sums
                // split entries by Strana: 1 counts as owed, -1 as paid. An entry whose currency
                // differs from the item's currency adds 0 to both sums. The remainders are
                // computed after ToList, in memory. For example, with 1000 owed and 400 paid, the
                // remainder is 600.
                return preFilter.GroupBy(z => new
                {
                    PolozkaOid = z.PolozkaSalda.Oid
                })
                    .Select(
                    p => new
                    {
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

                        CastkaKUhrade = p.Sum(x => (x.Strana == 1 && x.PolozkaSalda.Mena.Oid == x.Mena.Oid) ? x.Castka : 0),
                        castkaKUhradeKc = p.Sum(x => (x.Strana == 1 && x.PolozkaSalda.Mena.Oid == x.Mena.Oid) ? x.CastkaKC : 0),

                        CastkaUhrazeno = p.Sum(x => (x.Strana == -1 && x.PolozkaSalda.Mena.Oid == x.Mena.Oid) ? x.Castka : 0),
                        CastkaUhrazenoKc = p.Sum(x => (x.Strana == -1 && x.PolozkaSalda.Mena.Oid == x.Mena.Oid) ? x.CastkaKC : 0),

                        Mena = p.Max(x => x.PolozkaSalda.Mena.Kod),
                        ZeDne = p.Max(x => x.PolozkaSalda.DatumZapisu),
                        Splatna = p.Max(x => x.PolozkaSalda.DatumSplatnosti),
                        DatumUhrady = p.Max(x => x.PolozkaSalda.DatumUhrady),
                        Doklad = p.Max(x => x.PolozkaSalda.Doklad.ThisString),
                        DokladCislo = p.Max(x => x.PolozkaSalda.Doklad.Cislo)
                    }).ToList().Select(p =>
                    new {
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
                        p.CastkaUhrazenoKc,
                        CastkaKUhrade_CastkaUhrazeno = p.CastkaKUhrade - p.CastkaUhrazeno,
                        castkaKUhradeKc_CastkaUhrazenoKc = p.castkaKUhradeKc - p.CastkaUhrazenoKc,
                        p.Mena,
                        p.ZeDne,
                        p.Splatna,
                        p.DatumUhrady,
                        p.Doklad,
                        DokladPopis = p.Doklad
                    }
                    ).Where(t => t.CastkaUhrazenoKc != t.castkaKUhradeKc).ToList();;
                //Zde se rovněž kontrolují přeplatky
            }
                else
            {
                // The grouping and projection are the same as in the checked branch; only the
                // final filter differs. DokladPopis carries the same text as Doklad in both
                // branches.
                return preFilter.GroupBy(z => new
                {
                    PolozkaOid = z.PolozkaSalda.Oid
                })
                    .Select(
                    p => new
                    {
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

                        CastkaKUhrade = p.Sum(x => (x.Strana == 1 && x.PolozkaSalda.Mena.Oid == x.Mena.Oid) ? x.Castka : 0),
                        castkaKUhradeKc = p.Sum(x => (x.Strana == 1 && x.PolozkaSalda.Mena.Oid == x.Mena.Oid) ? x.CastkaKC : 0),

                        CastkaUhrazeno = p.Sum(x => (x.Strana == -1 && x.PolozkaSalda.Mena.Oid == x.Mena.Oid) ? x.Castka : 0),
                        CastkaUhrazenoKc = p.Sum(x => (x.Strana == -1 && x.PolozkaSalda.Mena.Oid == x.Mena.Oid) ? x.CastkaKC : 0),

                        Mena = p.Max(x => x.PolozkaSalda.Mena.Kod),
                        ZeDne = p.Max(x => x.PolozkaSalda.DatumZapisu),
                        Splatna = p.Max(x => x.PolozkaSalda.DatumSplatnosti),
                        DatumUhrady = p.Max(x => x.PolozkaSalda.DatumUhrady),
                        Doklad = p.Max(x => x.PolozkaSalda.Doklad.ThisString),
                        DokladCislo = p.Max(x => x.PolozkaSalda.Doklad.Cislo)
                    }).ToList().Select(p =>
                    new {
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
                        p.CastkaUhrazenoKc,
                        CastkaKUhrade_CastkaUhrazeno = p.CastkaKUhrade - p.CastkaUhrazeno,
                        castkaKUhradeKc_CastkaUhrazenoKc = p.castkaKUhradeKc - p.CastkaUhrazenoKc,
                        p.Mena,
                        p.ZeDne,
                        p.Splatna,
                        p.DatumUhrady,
                        p.Doklad,
                        DokladPopis = p.Doklad
                    }
                    ).Where(t => t.CastkaUhrazenoKc < t.castkaKUhradeKc).ToList(); ;
                //Zde se nekontrolují přeplatky...
            }
        }

        /// <summary>
        /// Dates are cut to Date so the report receives them without a time part. The memo's Data
        /// is converted with ToString, so it must not be null.
        /// </summary>
        public override object DejObjektPopisu() =>
            new
            {
                podminky = DejPopisCriteria(),
                DoplnekText = memoPoznamka.Data.ToString(),
                Keden = ((DateTime)dateControlKeDni.Data).Date,
                Odeslano = ((DateTime)dateControlOdeslani.Data).Date
            };
            
            
    }
}
