/*
 * Builds a stock-movement summary for products over a chosen date range, with opening balance,
 * receipts, issues and closing balance for each product. Init adds two date fields and a set of
 * filter conditions. DejData checks the dates, runs one of three query shapes chosen by
 * ZvolenaVarianta, and then attaches a turnover figure from ObratkovostZasob to each row.
 * DejVarianty supplies the variant names, and DejData's switch matches them by exact string.
 * DejObjektPopisu returns the same dates, truncated to whole days, together with the criteria
 * description.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using static System.Windows.Forms.DataFormats;
using Torravio.Graphics;



namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class FormSestavaObratyZasobProduktu : FormSestavaTyp2<PohybProduktu>
    {
        /// <summary>
        /// Calls base.Init first, then adds the date fields and conditions, so they are added after
        /// whatever the base form sets up.
        /// </summary>
        protected override void Init()
        {
            base.Init();


            // Both date fields default to today's date, so an untouched form reports a single day.
            datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne")
            { Caption = "Ode dne", Data = DateTime.Now.Date, Enabled = true };
            Add(datetimeEditControlOd);
            datetimeEditControlOd.DataChanged += DatetimeEditControlOd_DataChanged;

            datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen")
            { Caption = "Po den", Data = DateTime.Now.Date, Enabled = true };
            Add(datetimeEditControlDo);

            

            // Each condition is registered under a key with a property path on PohybProduktu,
            // built with nameof so the path follows property renames. Keys such as "SKlad" are
            // used exactly as written.
            Podminky.PridejPodminku<Produkt>("Produkt", nameof(PohybProduktu.Produkt), "Produkt", VariantaPodminkySestavyEnum.Where, null, null);
            Podminky.PridejPodminku<string>("ProduktNazev", nameof(PohybProduktu.Produkt) + "." + nameof(Produkt.Nazev), "Název produktu", VariantaPodminkySestavyEnum.Where, null, null);
            Podminky.PridejPodminku<MaterialovaSkupina>("ProduktMS", nameof(PohybProduktu.Produkt) + "." + nameof(Produkt.MS), "MS", VariantaPodminkySestavyEnum.Where, null, null);
            Podminky.PridejPodminku<TypProduktu>("ProduktTyp", nameof(PohybProduktu.Produkt) + "." + nameof(Produkt.Typ), "Typ produktu", VariantaPodminkySestavyEnum.Where, null, null);
            Podminky.PridejPodminku<Subjekt>("ProduktDodavatel", nameof(PohybProduktu.Produkt) + "." + nameof(Produkt.Dodavatel), "Dodavatel", VariantaPodminkySestavyEnum.Where, null, null);            
            Podminky.PridejPodminku<Sklad>("SKlad", nameof(PohybProduktu.Sklad), "Sklad", VariantaPodminkySestavyEnum.Where, null, null);
            Podminky.PridejPodminku<SkupinaSkladu>("SkladSkupina", nameof(PohybProduktu.Sklad) + "." + nameof(Sklad.Skupina), "Skupina skladů", VariantaPodminkySestavyEnum.Where, null, null);
        }

        private void DatetimeEditControlOd_DataChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Both fields are assigned only in Init, and DejData and DejObjektPopisu cast their Data
        /// to DateTime, so those methods need Init to have run first.
        /// </summary>
        private AXDateTimeDataField datetimeEditControlOd;
        private AXDateTimeDataField datetimeEditControlDo;

        public override IList DejData()
        {
            // Taking .Date drops any time part. datumOd is therefore midnight, and a comparison
            // like Doklad.Datum < datumOd means "on an earlier day".
            var od = (DateTime)datetimeEditControlOd.Data;
            var datumOd = od.Date;

            var @do = (DateTime)datetimeEditControlDo.Data;
            var datumDo = @do.Date;

            // Equal dates are allowed and give a one-day range. Only a start strictly after the
            // end throws.
            if( datumOd > datumDo)
            {
                throw new ArgumentException("Datum od nesmí být pozdější než datum do.");
            }

            // raw stays null if ZvolenaVarianta matches none of the cases. In that case the
            // turnover step below is skipped and null is returned.
            IList raw = null;

            switch (ZvolenaVarianta)
            {
                // All stock-item movements up to datumDo are grouped per product. Strana 1 adds
                // and Strana -1 subtracts. Movements before datumOd go into Pocatek, and later
                // ones go into Prijem or Vydej. Example: receive 10 before the range, then issue 4
                // inside it, giving PocatekMnozstvi 10, PrijemMnozstvi 0, VydejMnozstvi 4 and
                // ZustatekMnozstvi 6. Max is used only to carry product attributes into the
                // grouped row.
                case "Za produkt":
                    {
                        var query = DejQuery()
                                     .Where(p => p.Produkt.JeSkladovaPolozka
                                            && p.Doklad.Datum.Date <= datumDo
                                     )
                                     .GroupBy(p => new
                                     {
                                         p.Produkt.Oid
                                     })
                                     .Select(x => new RadekObratoveSoupisky
                                     {
                                         ProduktOid = x.Key.Oid,
                                         PolozkaKod = x.Max(x => x.Produkt.Kod),
                                         PolozkaNazev = x.Max(x => x.Produkt.Nazev),
                                         JednotkaKod = x.Max(x => x.Produkt.Jednotka.Kod),
                                         MSKod = x.Max(x => x.Produkt.MS.Kod),
                                         MSNazev = x.Max(x => x.Produkt.MS.Nazev),
                                         MSUcetKod = x.Max(x => x.Produkt.MS.Ucet.Kod),
                                         TypKod = x.Max(x => x.Produkt.Typ.Kod),
                                         TypNazev = x.Max(x => x.Produkt.Typ.Nazev),
                                         DodavatelNazev = x.Max(x => x.Produkt.Dodavatel.ThisString),

                                         PocatekCastka = (decimal)x.Sum(x => x.Doklad.Datum < datumOd ? ((int)x.Strana == 1 ? x.CastkaNaklad : -x.CastkaNaklad) : 0),
                                         PocatekMnozstvi = (x.Sum(x => x.Doklad.Datum < datumOd ? ((int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi) : 0)),
                                         PrijemCastka = (decimal)x.Sum(x => x.Doklad.Datum >= datumOd && ((int)x.Strana == 1) ? x.CastkaNaklad : 0),
                                         PrijemMnozstvi = (x.Sum(x => x.Doklad.Datum >= datumOd && ((int)x.Strana == 1) ? x.Mnozstvi : 0)),
                                         VydejCastka = (decimal)x.Sum(x => x.Doklad.Datum >= datumOd && ((int)x.Strana == -1) ? x.CastkaNaklad : 0),
                                         VydejMnozstvi = (x.Sum(x => x.Doklad.Datum >= datumOd && ((int)x.Strana == -1) ? x.Mnozstvi : 0)),
                                         ZustatekCastka = (decimal)x.Sum(x => (int)x.Strana == 1 ? x.CastkaNaklad : -x.CastkaNaklad),
                                         ZustatekMnozstvi = (x.Sum(x => (int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi)),
                                     })
                                     ;

                        raw = query.ToList();
                        break;
                    }
                // Same sums as "Za produkt", but also split by the storage group's Analytika. A
                // null Analytika becomes "", so the key matches the lookup after the switch, which
                // also maps null to "".
                case "Za účet, produkt":
                {
                        var query = DejQuery()
                                     .Where(p => p.Produkt.JeSkladovaPolozka
                                            && p.Doklad.Datum.Date <= datumDo
                                     )
                                     .GroupBy(p => new
                                     {
                                         p.Produkt.Oid, StrediskoKod = p.Sklad.Skupina.Analytika ?? ""
                                     })
                                     .Select(x => new RadekObratoveSoupisky
                                     {
                                         ProduktOid = x.Key.Oid,
                                         Analytika = x.Key.StrediskoKod,
                                         PolozkaKod = x.Max(x => x.Produkt.Kod),
                                         PolozkaNazev = x.Max(x => x.Produkt.Nazev),
                                         JednotkaKod = x.Max(x => x.Produkt.Jednotka.Kod),
                                         MSKod = x.Max(x => x.Produkt.MS.Kod),
                                         MSNazev = x.Max(x => x.Produkt.MS.Nazev),
                                         MSUcetKod = x.Max(x => x.Produkt.MS.Ucet.Kod),
                                         TypKod = x.Max(x => x.Produkt.Typ.Kod),
                                         TypNazev = x.Max(x => x.Produkt.Typ.Nazev),
                                         DodavatelNazev = x.Max(x => x.Produkt.Dodavatel.ThisString),

                                         PocatekCastka = (decimal)x.Sum(x => x.Doklad.Datum < datumOd ? ((int)x.Strana == 1 ? x.CastkaNaklad : -x.CastkaNaklad) : 0),
                                         PocatekMnozstvi = (x.Sum(x => x.Doklad.Datum < datumOd ? ((int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi) : 0)),
                                         PrijemCastka = (decimal)x.Sum(x => x.Doklad.Datum >= datumOd && ((int)x.Strana == 1) ? x.CastkaNaklad : 0),
                                         PrijemMnozstvi = (x.Sum(x => x.Doklad.Datum >= datumOd && ((int)x.Strana == 1) ? x.Mnozstvi : 0)),
                                         VydejCastka = (decimal)x.Sum(x => x.Doklad.Datum >= datumOd && ((int)x.Strana == -1) ? x.CastkaNaklad : 0),
                                         VydejMnozstvi = (x.Sum(x => x.Doklad.Datum >= datumOd && ((int)x.Strana == -1) ? x.Mnozstvi : 0)),
                                         ZustatekCastka = (decimal)x.Sum(x => (int)x.Strana == 1 ? x.CastkaNaklad : -x.CastkaNaklad),
                                         ZustatekMnozstvi = (x.Sum(x => (int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi)),
                                     })
                                     ;

                        raw = query.ToList();
                        break;
                }
                // Combines two reads: per-product totals up to datumDo, and the individual
                // in-range movements. These are joined on the product Oid, so each output row is
                // one movement carrying its product's totals.
                case "Za produkt, doklad":
                    {
                        // Only the opening and closing balances are summed here. In-range receipts
                        // and issues appear as separate movement rows with their own Strana,
                        // Mnozstvi and Castka.
                        var optimalizovanyPocet = DejQuery()
                                     .Where(p => p.Produkt.JeSkladovaPolozka
                                            && p.Doklad.Datum.Date <= datumDo
                                     )
                                     .GroupBy(p => p.Produkt.Oid)
                                     .Select(g => new
                                     {
                                         PolozkaOID = g.Key,
                                         ProduktKod = g.Max(x => x.Produkt.Kod),
                                         ProduktNazev = g.Max(x => x.Produkt.Nazev),
                                         JednotkaKod = g.Max(x => x.Produkt.Jednotka.Kod),
                                         MSKod = g.Max(x => x.Produkt.MS.Kod),
                                         MSNazev = g.Max(x => x.Produkt.MS.Nazev),
                                         TypKod = g.Max(x => x.Produkt.Typ.Kod),
                                         TypNazev = g.Max(x => x.Produkt.Typ.Nazev),
                                         DodavatelNazev = g.Max(x => x.Produkt.Dodavatel.ThisString),
                                         PocatekCastka = g.Sum(x => x.Doklad.Datum < datumOd ? ((int)x.Strana == 1 ? x.CastkaNaklad : -x.CastkaNaklad) : 0),
                                         PocatekMnozstvi = g.Sum(x => x.Doklad.Datum < datumOd ? (int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi : 0),
                                         ZustatekCastka = g.Sum(x => (int)x.Strana == 1 ? x.CastkaNaklad : -x.CastkaNaklad),
                                         ZustatekMnozstvi = g.Sum(x => (int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi)
                                     });



                        // Uses the same JeSkladovaPolozka filter as the totals, limited to
                        // movements dated from datumOd through datumDo. ToList fetches them before
                        // the in-memory join.
                        var doklady = DejQuery()
                            .Where(d =>
                                d.Produkt.JeSkladovaPolozka &&
                                d.Doklad.Datum.Date >= datumOd &&
                                d.Doklad.Datum.Date <= datumDo)
                            .Select(d => new
                            {
                                Produkt = d.Produkt.Oid,
                                Doklad = d.Doklad.ThisString,
                                DPKod = d.DP.Kod,
                                Datum = d.Doklad.Datum,
                                SkladKod = d.Sklad.Kod,
                                Strana = d.Strana,
                                Mnozstvi = d.Mnozstvi,
                                Cena = d.CenaNaklad,
                                Castka = d.CastkaNaklad
                            })
                            .ToList();

                        // The empty movement must have exactly the same property names, order and
                        // types as the elements of doklady. Only then is it the same anonymous
                        // type and can be passed as the movement-side default to FullOuterJoin.
                        var prazdnyDoklad = new
                        {
                            Produkt = 0,
                            Doklad = "",
                            DPKod = "",
                            Datum = DateTime.MinValue,
                            SkladKod = "",
                            Strana = DruhPrijemVydejEnum.Příjem,
                            Mnozstvi = 0d,
                            Cena = 0m,
                            Castka = 0m
                        };

                        // Totals from s are copied onto every row, so a product with several
                        // in-range movements repeats its Pocatek and Zustatek on each one.
                        // prazdnyDoklad is the movement-side default and null is the totals-side
                        // default.
                        raw = Torravio.Framework.AXExtensionsCore.FullOuterJoin(doklady, optimalizovanyPocet.ToList(), x => x.Produkt, x => x.PolozkaOID,
                            (d, s, k) => new RadekObratoveSoupisky
                            {
                                ProduktOid = s.PolozkaOID,
                                PolozkaKod = s.ProduktKod,
                                PolozkaNazev = s.ProduktNazev,
                                JednotkaKod = s.JednotkaKod,
                                MSKod = s.MSKod,
                                MSNazev = s.MSNazev,
                                TypKod = s.TypKod,
                                TypNazev = s.TypNazev,
                                DodavatelNazev = s.DodavatelNazev,
                                PocatekCastka = s.PocatekCastka,
                                PocatekMnozstvi = s.PocatekMnozstvi,
                                ZustatekCastka = s.ZustatekCastka,
                                ZustatekMnozstvi = s.ZustatekMnozstvi,

                                Doklad = d.Doklad,
                                Datum = d.Datum,
                                SkladKod = d.SkladKod,
                                DPKod = d.DPKod,
                                Strana = d.Strana,
                                Mnozstvi = d.Mnozstvi,
                                Cena = d.Cena,
                                Castka = d.Castka
                            },
                            prazdnyDoklad,
                            null
                        )
                        .ToList();



                        break;
                }
            }

            // The turnover calculation runs only when some rows were produced, which avoids a
            // second query for an empty report.
            if(raw != null && raw.Count > 0)
            {
                //Vypočteme obrátkovost zásob
                var GrOP = DejQuery();

                // The last argument tells Nacti whether to split by analytika, and it is true only
                // for the "Za účet, produkt" variant.
                var skJoin = ObratkovostZasob.Nacti(GrOP, datumOd, datumDo, ZvolenaVarianta == "Za účet, produkt");

                // The cast holds because every case fills raw with a List<RadekObratoveSoupisky>
                // via ToList.
                foreach (var item in (List<RadekObratoveSoupisky>)raw)
                {
                    // The key is (product Oid, analytika). Variants without analytika leave
                    // Analytika null, which becomes "". Rows with no matching entry keep
                    // VypocetObratkovosti unchanged.
                    if (skJoin.TryGetValue((item.ProduktOid, item.Analytika ?? ""), out var res))
                    {
                        item.VypocetObratkovosti = res;
                    }
                }
            }

            return raw;
        }

        /// <summary>
        /// Truncates the dates the same way DejData does but does not check their order, so it
        /// returns whatever range the fields hold.
        /// </summary>
        public override object DejObjektPopisu()
        {
            return new { Podminky = DejPopisCriteria(), DatumOd = ((DateTime)datetimeEditControlOd.Data).Date, DatumDo = ((DateTime)datetimeEditControlDo.Data).Date };
        }

        /// <summary>
        /// Each string must match a case label in DejData character for character, including
        /// diacritics and spacing. A name that does not match leads DejData to return null.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string>() { "Za produkt", "Za účet, produkt", "Za produkt, doklad" };
        }
    }
}
