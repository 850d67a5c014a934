/*
 * Builds a report of stock items that still have a quantity on hand but have had no issue movement
 * for a chosen number of days before a chosen date. Init creates the date and day-count inputs and
 * registers the filter conditions. DejData reads both inputs, derives the cutoff date and runs one
 * of two grouped queries over DejQuery, chosen by ZvolenaVarianta. The aggregation runs in the
 * query, and the results are then materialized with ToList. This lets dejPocetDnu, an instance
 * method, compute the idle-day count in memory. DejObjektPopisu passes the input values to the
 * report description.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using Newtonsoft.Json.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Sestavy;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Windows.Forms;
using System.Xml.Serialization;
using Alvilia.Komunikace.Core;
using Torravio.Model;
using System.Net.Http.Headers;
using Torravio.Framework.Core;
using Alvilia.Aplikace.Dokumenty;
using MimeKit;
using Octokit;
using Microsoft.Data.SqlClient;
using System.Data;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    /// <summary>
    /// Report form over product movements. In DejData, rows with Strana 1 add to stock and rows
    /// with Strana -1 subtract from it, as the signed sums show.
    /// </summary>
    public class FormSestavaBezobratkoveZasoby : FormSestavaTyp2<PohybProduktu>
    {
        /// <summary>
        /// Reference date of the report. DejData and KeDni unbox its Data as DateTime, so it must
        /// always hold a value.
        /// </summary>
        private AXDateTimeDataField datetimeEditControlKeDni;
        /// <summary>
        /// Number of idle days. DejData unboxes its Data as int, which relies on the
        /// SetDataType(typeof(int)) call in Init.
        /// </summary>
        private AXTextDataField textEditControlDnyBezObratky;

        protected override void Init()
        {
            base.Init();

            datetimeEditControlKeDni = new AXDateTimeDataField(this, "datetimeEditControlOdeDne");
            datetimeEditControlKeDni.Caption = "Ode dne";
            // Defaults to today without a time part, matching the .Date comparisons in DejData.
            datetimeEditControlKeDni.Data = DateTime.Now.Date;
            datetimeEditControlKeDni.Enabled = true;
            Add(datetimeEditControlKeDni);
            datetimeEditControlKeDni.DataChanged += new EventHandler(datetimeEditControlKeDni_DataChanged);

            textEditControlDnyBezObratky = new AXTextDataField(this, "textEditControlDnyBezObratky");
            textEditControlDnyBezObratky.Caption = "Bez obrátky dnů";
            // With the default of 100, the turnover cutoff is 100 days before the reference date.
            textEditControlDnyBezObratky.Data = 100;
            textEditControlDnyBezObratky.Enabled = true;
            Add(textEditControlDnyBezObratky);
            textEditControlDnyBezObratky.SetDataType(typeof(int));

            // Filter paths are relative to PohybProduktu (Produkt..., Sklad...), the same
            // navigation properties that DejData reads.
            Podminky.PridejPodminku<Produkt>("Produkt", "Produkt", "Produkt");
            Podminky.PridejPodminku<string>("ProduktNazev", "Produkt.Nazev", "Název produktu");
            Podminky.PridejPodminku<MaterialovaSkupina>("ProduktMS", "Produkt.MS", "MS");
            Podminky.PridejPodminku<TypProduktu>("ProduktTyp", "Produkt.Typ", "Typ produktu");
            Podminky.PridejPodminku<Subjekt>("ProduktDodavatel", "Produkt.Dodavatel", "Dodavatel");
            Podminky.PridejPodminku<Sklad>("Sklad", "Sklad", "Sklad");
            Podminky.PridejPodminku<SkupinaSkladu>("SkladSkupina", "Sklad.Skupina", "Skupina skladů");
        }

        private void datetimeEditControlKeDni_DataChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Unboxing throws if the field's Data is null.
        /// </summary>
        public DateTime KeDni
        {
            get
            {
                return (DateTime)datetimeEditControlKeDni.Data;
            }
        }

        /// <summary>
        /// Variant names must match the case labels in DejData exactly.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string>() { "Za produkt", "Za sklad, produkt" };
        }
        public override IList DejData()
        {
            IList resultList = null;

            DateTime keDni = (DateTime)datetimeEditControlKeDni.Data;
            int dnyBezObratky = (int)textEditControlDnyBezObratky.Data;
            // The cutoff splits the history in two. Movements dated before it form the opening
            // balance, and a product's last issue must fall on or before it. With 100 days, the
            // cutoff is the reference date minus 100 days.
            DateTime datumObratu = keDni.AddDays(-dnyBezObratky);
            // Typed null makes the Min below work on DateTime?, so a product with no receipts gets
            // null instead of a sentinel date.
            DateTime? nulDate = null;
            switch (ZvolenaVarianta)
            {
                case "Za produkt": // aby ukazovalo i pokud položka v době neměla žádný pohyb
                    // Aggregates only stock items, only movements dated on or before the reference
                    // day, and only movements with a DP. Grouping is per product, so this variant
                    // yields one row per product.
                    resultList = (from p in DejQuery().Where(p => p.Produkt.JeSkladovaPolozka && p.Doklad.Datum.Date <= keDni && p.DP != null)
                                  group p by new { ProduktOid = p.Produkt.Oid } into g
                                  select new
                                  {
                                      // Each group holds one product, so the Max calls on product
                                      // fields just pick that product's value in a form a grouped
                                      // query accepts. Last receipt and last issue fall back to
                                      // 1900-01-01 when no matching movement exists. Pocatek sums
                                      // signed movements before the cutoff, while Zustatek sums
                                      // every movement up to the reference day. BezObratuDnu is a
                                      // placeholder that is filled in after ToList.
                                      ProduktOid = g.Key.ProduktOid,
                                      PolozkaKod = g.Max(x => x.Produkt.Kod),
                                      PolozkaNazev = g.Max(x => x.Produkt.Nazev),
                                      JednotkaKod = g.Max(x => x.Produkt.Jednotka.Kod),
                                      MSKod = g.Max(x => x.Produkt.MS.Kod),
                                      MSNazev = g.Max(x => x.Produkt.MS.Nazev),
                                      MSUcetKod = g.Max(x => x.Produkt.MS.Ucet.Kod),
                                      TypKod = g.Max(x => x.Produkt.Typ.Kod),
                                      TypNazev = g.Max(x => x.Produkt.Typ.Nazev),
                                      DodavatelNazev = g.Max(x => x.Produkt.Dodavatel.ThisString),
                                      DatumPrvniPrijem = g.Min(x => ((int)x.Strana) == 1 && x.DP.JeObrat ? (DateTime?)x.Doklad.Datum : nulDate),
                                      DatumPosledniPrijem = g.Max(x => ((int)x.Strana) == 1 && x.DP.JeObrat ? x.Doklad.Datum : new DateTime(1900, 1, 1)),
                                      DatumPosledniVydej = g.Max(x => ((int)x.Strana) == -1 && x.DP.JeObrat ? x.Doklad.Datum : new DateTime(1900, 1, 1)),
                                      PocatekCastka = g.Sum((x => (x.Doklad.Datum) < datumObratu ? (((int)x.Strana) == 1 ? x.CastkaNaklad : -x.CastkaNaklad) : 0)),
                                      PocatekMnozstvi = g.Sum((x => (x.Doklad.Datum) < datumObratu ? (((int)x.Strana) == 1 ? x.Mnozstvi : -x.Mnozstvi) : 0)),
                                      ZustatekCastka = g.Sum((x => ((int)x.Strana) == 1 ? x.CastkaNaklad : -x.CastkaNaklad)),
                                      ZustatekMnozstvi = g.Sum((x => ((int)x.Strana) == 1 ? x.Mnozstvi : -x.Mnozstvi)),
                                      BezObratuDnu = 0
                                  })
                        .Where(x => x.DatumPosledniVydej.Date <= datumObratu.Date && x.PocatekMnozstvi > 0 && x.ZustatekMnozstvi > 0)
                        .ToList()
                        .Select(x => new
                        {
                            x.ProduktOid,
                            x.PolozkaKod,
                            x.PolozkaNazev,
                            x.JednotkaKod,
                            x.MSKod,
                            x.MSNazev,
                            x.MSUcetKod,
                            x.TypKod,
                            x.TypNazev,
                            x.DodavatelNazev,
                            x.DatumPrvniPrijem,
                            x.DatumPosledniPrijem,
                            x.DatumPosledniVydej,
                            x.PocatekCastka,
                            x.PocatekMnozstvi,
                            x.ZustatekCastka,
                            x.ZustatekMnozstvi,
                            BezObratuDnu = dejPocetDnu(KeDni, x.DatumPosledniVydej, x.DatumPrvniPrijem),
                            DatePosledniVydejNeboPrijem = x.DatumPosledniVydej.Year >= 2000 ? x.DatumPosledniVydej : x.DatumPrvniPrijem
                        }).ToList()
                        ;
                    break;
                case "Za sklad, produkt": // aby ukazovalo i pokud položka v době neměla žádný pohyb
                    // Same per-product aggregation as the first variant. It stays a deferred query
                    // until it is filtered and materialized in the join below.
                    var vysledek1 = (from p in DejQuery().Where(p => p.Produkt.JeSkladovaPolozka && p.Doklad.Datum.Date <= keDni && p.DP != null)
                                     group p by new { ProduktOid = p.Produkt.Oid } into g
                                     select new
                                     {
                                         ProduktOid = g.Key.ProduktOid,
                                         PolozkaKod = g.Max(x => x.Produkt.Kod),
                                         PolozkaNazev = g.Max(x => x.Produkt.Nazev),
                                         JednotkaKod = g.Max(x => x.Produkt.Jednotka.Kod),
                                         MSKod = g.Max(x => x.Produkt.MS.Kod),
                                         MSNazev = g.Max(x => x.Produkt.MS.Nazev),
                                         MSUcetKod = g.Max(x => x.Produkt.MS.Ucet.Kod),
                                         TypKod = g.Max(x => x.Produkt.Typ.Kod),
                                         TypNazev = g.Max(x => x.Produkt.Typ.Nazev),
                                         DodavatelNazev = g.Max(x => x.Produkt.Dodavatel.ThisString),
                                         DatumPrvniPrijem = g.Min(x => ((int)x.Strana) == 1 && x.DP.JeObrat ? (DateTime?)x.Doklad.Datum : nulDate),
                                         DatumPosledniPrijem = g.Max(x => ((int)x.Strana) == 1 && x.DP.JeObrat ? x.Doklad.Datum : new DateTime(1900, 1, 1)),
                                         DatumPosledniVydej = g.Max(x => ((int)x.Strana) == -1 && x.DP.JeObrat ? x.Doklad.Datum : new DateTime(1900, 1, 1)),
                                         PocatekCastka = g.Sum((x => (x.Doklad.Datum) < datumObratu ? (((int)x.Strana) == 1 ? x.CastkaNaklad : -x.CastkaNaklad) : 0)),
                                         PocatekMnozstvi = g.Sum((x => (x.Doklad.Datum) < datumObratu ? (((int)x.Strana) == 1 ? x.Mnozstvi : -x.Mnozstvi) : 0)),
                                         ZustatekCastka = g.Sum((x => ((int)x.Strana) == 1 ? x.CastkaNaklad : -x.CastkaNaklad)),
                                         ZustatekMnozstvi = g.Sum((x => ((int)x.Strana) == 1 ? x.Mnozstvi : -x.Mnozstvi)),
                                         BezObratuDnu = 0
                                     });

                    // Splits the quantity balance by product and warehouse. Warehouses with a zero
                    // balance are dropped, negative balances are kept, and the list is
                    // materialized here.
                    var vysledek2 = (from p in DejQuery().Where(p => p.Produkt.JeSkladovaPolozka && p.Doklad.Datum.Date <= keDni && p.DP != null)
                                     group p by new { ProduktOid = p.Produkt.Oid, SkladOid = p.Sklad.Oid } into g
                                     select new
                                     {
                                         ProduktOid = g.Key.ProduktOid,
                                         SkladOid = g.Key.SkladOid,
                                         SkladKod = g.Max(x => x.Sklad.Kod),
                                         SkladNazev = g.Max(x => x.Sklad.Nazev),
                                         ZustatekMnozstvi = (double)g.Sum((x => ((int)x.Strana) == 1 ? x.Mnozstvi : -x.Mnozstvi)),
                                     })
                        .Where(x => x.ZustatekMnozstvi != 0)
                        .ToList()
                        ;

                    // Products that pass the same idle-stock filter as the first variant are
                    // joined in memory with their warehouse balances, giving one row per product
                    // and warehouse. A product with no nonzero warehouse balance drops out of the
                    // result.
                    resultList = (from f in (from p in vysledek1
                                             where p.DatumPosledniVydej.Date <= datumObratu && p.PocatekMnozstvi > 0 && p.ZustatekMnozstvi > 0
                                             select p).ToList()
                                  join z in vysledek2 on f.ProduktOid equals z.ProduktOid
                                  select new
                                  {
                                      // ZustatekCastkaSkladu spreads the product's total cost by
                                      // quantity. For example, a total cost of 1000 over 50 units
                                      // gives 20 per unit, so a warehouse holding 10 units gets
                                      // 200. The zero check guards the division.
                                      f.ProduktOid,
                                      f.PolozkaKod,
                                      f.PolozkaNazev,
                                      f.JednotkaKod,
                                      f.MSKod,
                                      f.MSNazev,
                                      f.MSUcetKod,
                                      f.TypKod,
                                      f.TypNazev,
                                      f.DodavatelNazev,
                                      f.DatumPrvniPrijem,
                                      f.DatumPosledniPrijem,
                                      f.DatumPosledniVydej,
                                      f.PocatekCastka,
                                      f.PocatekMnozstvi,
                                      f.ZustatekCastka,
                                      f.ZustatekMnozstvi,
                                      BezObratuDnu = dejPocetDnu(KeDni, f.DatumPosledniVydej, f.DatumPrvniPrijem),
                                      DatePosledniVydejNeboPrijem = f.DatumPosledniVydej.Year >= 2000 ? f.DatumPosledniVydej : f.DatumPrvniPrijem,
                                      z.SkladKod,
                                      z.SkladNazev,
                                      QuantitySkladu = z.ZustatekMnozstvi,
                                      ZustatekCastkaSkladu = f.ZustatekMnozstvi != 0 ? f.ZustatekCastka / Convert.ToDecimal(f.ZustatekMnozstvi) * Convert.ToDecimal(z.ZustatekMnozstvi) : 0
                                  }).ToList()
                        ;
                    break;
            }
            // Stays null when ZvolenaVarianta matches neither case.
            return resultList;
        }
        /// <summary>
        /// Provides the filter criteria text, the reference date and the idle-day count for the
        /// report description.
        /// </summary>
        public override object DejObjektPopisu()
        {
			return new { 
				DoDne = DejPopisCriteria(),
				OdeDne = KeDni, 
				DnyBezObratky = (int)textEditControlDnyBezObratky.Data 
			};
        }
        /// <summary>
        /// Counts idle days since the last issue. When no issue from year 2000 on exists, it counts
        /// from the first receipt instead, and when neither date is usable it returns 999. For
        /// example, a last issue 120 days before the reference date gives 120, and a product with
        /// only a first receipt 150 days back gives 150.
        /// </summary>
        private int dejPocetDnu(DateTime datumZustatek, DateTime datumVydej, DateTime? datumPrijem)
        {
            int pocetDnu = 999;
            // The year test recognizes the 1900-01-01 fallback from the queries, so any real issue
            // dated before 2000 is also treated as absent.
            if (datumVydej.Year >= 2000)
            {
                // TimeSpan.Days counts whole days and drops any time-of-day remainder.
                pocetDnu = (datumZustatek - datumVydej).Days;
            }
            else
            {
                // The first receipt is null when the product had no receipt with DP.JeObrat, which
                // leaves the result at 999.
                if (datumPrijem != null)
                {
                    pocetDnu = (datumZustatek - (DateTime)datumPrijem).Days;
                }
            }
            return pocetDnu;
        }
        public FormSestavaBezobratkoveZasoby() :
           base(null)
        {
        }
    }
}
