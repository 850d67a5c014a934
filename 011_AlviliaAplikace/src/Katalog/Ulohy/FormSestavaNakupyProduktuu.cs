/*
 * Builds a purchases report from product movements on receipt documents (Prijemka) within a chosen
 * date range, in one of three layouts. Init adds two date fields and registers the filter
 * conditions the user can apply. DejData reads both dates, checks the read right on cost, and runs
 * the query for the selected variant. DejObjektPopisu feeds the dates and criteria to the report
 * description. Init must run before DejData or DejObjektPopisu, since both cast the date fields'
 * Data.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.XtraPrinting.Native;
using Alvilia.Aplikace.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using System.Collections;

namespace Alvilia.Aplikace.Katalog.Ulohy
{

    /// <summary>
    /// Sestava nakupy z produktů
    /// </summary>
    public class FormSestavaNakupyProduktuu : FormSestavaTyp2<PohybProduktu>
    {
        /// <summary>
        /// Inclusive lower bound of the range, compared against the date part of the document date;
        /// datetimeEditControlDo is the inclusive upper bound.
        /// </summary>
        private AXDateTimeDataField datetimeEditControlOd;
		private AXDateTimeDataField datetimeEditControlDo;


        public FormSestavaNakupyProduktuu() : base(null)
        {
        }


		protected override void Init()
        {
            // Base initialisation runs first, before the date fields and Podminky are used.
            base.Init();

            datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne");
            datetimeEditControlOd.Caption = "Ode dne";
            // Both fields default to today, so an unchanged form reports a single day.
            datetimeEditControlOd.Data = DateTime.Now.Date;
            datetimeEditControlOd.Enabled = true;
            Add(datetimeEditControlOd);
            // The handler is empty, so changing the start date triggers nothing beyond storing the
            // value.
            datetimeEditControlOd.DataChanged += DatetimeEditControlOd_DataChanged;


            datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen");
            datetimeEditControlDo.Caption = "Po den";
            datetimeEditControlDo.Data = DateTime.Now.Date;
            datetimeEditControlDo.Enabled = true;
            Add(datetimeEditControlDo);


			// Each condition takes a key, a property path on PohybProduktu, a caption and the
			// Where variant; "Produkt.Dodavatel" filters by the supplier on the product card,
			// while "Doklad.Subjekt" filters by the supplier on the document.
			Podminky.PridejPodminku<Produkt>("Produkt", "Produkt", "Produkt", VariantaPodminkySestavyEnum.Where);

			Podminky.PridejPodminku<string>("ProduktNazev", "Produkt.Nazev", "Název produktu", VariantaPodminkySestavyEnum.Where);

			Podminky.PridejPodminku<MaterialovaSkupina>("ProduktMS", "Produkt.MS", "MS", VariantaPodminkySestavyEnum.Where);

			Podminky.PridejPodminku<TypProduktu>("ProduktTyp", "Produkt.Typ", "Typ produktu", VariantaPodminkySestavyEnum.Where);

			Podminky.PridejPodminku<Subjekt>("ProduktDodavatel", "Produkt.Dodavatel", "Dodavatel z karty", VariantaPodminkySestavyEnum.Where);

			Podminky.PridejPodminku<Subjekt>("PohybDodavatel", "Doklad.Subjekt", "Dodavatel z dokladu", VariantaPodminkySestavyEnum.Where);

			Podminky.PridejPodminku<string>("PohybJmenoDodavatele", "Doklad.PravniSubjektJmeno", "Jméno dodavatele", VariantaPodminkySestavyEnum.Where);

			Podminky.PridejPodminku<ObchodniZastupce>("PohybObchodniZastupce", "Doklad.ObchodniZastupce", "Obch. zástupce", VariantaPodminkySestavyEnum.Where);

			Podminky.PridejPodminku<Sklad>("SKlad", "Sklad", "Sklad", VariantaPodminkySestavyEnum.Where);

			Podminky.PridejPodminku<SkupinaSkladu>("SkladSkupina", "Sklad.Skupina", "Skupina skladů", VariantaPodminkySestavyEnum.Where);

			Podminky.PridejPodminku<int>("ČísloDokladu", "Doklad.Cislo", "Číslo DL/prodejky", VariantaPodminkySestavyEnum.Where);

			Podminky.PridejPodminku<DruhPohybuMaterialu>("DP", "DP", "Druh pohybu", VariantaPodminkySestavyEnum.Where);
		}


        private void DatetimeEditControlOd_DataChanged(object? sender, EventArgs e)
        {
			
        }

        /// <summary>
        /// These strings must match the literals compared in DejData exactly, or no branch runs.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string> { "Za produkt", "Za dodavatele", "Za řádek dokladu" };
        }


		public override IList DejData()
		{
            // Casts assume the fields hold a DateTime; a null Data would throw here.
            DateTime datumOd = (DateTime)datetimeEditControlOd.Data;
            DateTime datumDo = (DateTime)datetimeEditControlDo.Data;

			IList data = null;

			// nákladová cena má vlastní právo
			var dataRight = DataSpace.GetIAXObjectRights(typeof(PohybProduktu));
			// With no rights object the right defaults to true; without the right, cost values
			// become 0 while the rows are still returned.
			bool pravoNaSkladovouCenu = dataRight?.HasDataRight(RightEnum.Read, "CenaNaklad") ?? true;

			#region Za produkt
			// All three variants share this filter: receipt documents only, document date within
			// the range, non-stock movements excluded. Since the time part is dropped, with Od =
			// 1st and Do = 3rd a receipt dated the 3rd at 18:00 is still included.
			if (ZvolenaVarianta == "Za produkt")
			{
				// One row per product Oid; descriptive fields use Max because they are the same
				// within a group, while quantity and cost are summed.
				data = DejQuery()
					.Where(p => p.Doklad is Prijemka && p.Doklad.Datum.Date >= datumOd && p.Doklad.Datum.Date <= datumDo && !p.NeskladovyPohyb)
					.GroupBy(p => new { p.Produkt.Oid })
					.Select(g => new
					{
						ProduktOid = g.Key.Oid,
						ProduktKod = g.Max(x => x.Produkt.Kod),
						ProduktNazev = g.Max(x => x.Produkt.Nazev),
						ProduktVaha = g.Max(x => x.Produkt.VahaKg),
						JednotkaKod = g.Max(x => x.Produkt.Jednotka.Kod),
						MSKod = g.Max(x => x.Produkt.MS.Kod),
						MSNazev = g.Max(x => x.Produkt.MS.Nazev),
						MSUcetKod = g.Max(x => x.Produkt.MS.Ucet.Kod),
						TypKod = g.Max(x => x.Produkt.Typ.Kod),
						TypNazev = g.Max(x => x.Produkt.Typ.Nazev),
						DodavatelNazev = g.Max(x => x.Produkt.Dodavatel.ThisString),
						Mnozstvi = g.Sum(x => x.Mnozstvi),
						CastkaNaklad = g.Sum(x => pravoNaSkladovouCenu ? x.CastkaNaklad : 0),
					}
					)
					.ToList();
			}
			#endregion

			#region Za dodavatele
			// Groups by the name and ICO stored on the document, so one supplier written under two
			// names forms two rows. Weight is quantity times product weight, e.g. 10 units at 2.5
			// kg give 25, and 0 for movements without a product.
			if (ZvolenaVarianta == "Za dodavatele")
			{
				data = DejQuery()
					.Where(p => p.Doklad is Prijemka && p.Doklad.Datum.Date >= datumOd && p.Doklad.Datum.Date <= datumDo && !p.NeskladovyPohyb)
					.GroupBy(p => new { p.Doklad.PravniSubjektJmeno, p.Doklad.Ico })
					.Select(g => new
					{
						DodavatelJmeno = g.Key.PravniSubjektJmeno,
						Ico = g.Key.Ico,
						DodavatelUlice = g.Max(x => x.Doklad.SubjektSidlo.Ulice),
						DodavatelPsc = g.Max(x => x.Doklad.SubjektSidlo.PSC),
						DodavatelObec = g.Max(x => x.Doklad.SubjektSidlo.Obec),
						Mnozstvi = g.Sum(x => x.Mnozstvi),
						VahaKg = g.Sum(x => x.Produkt != null ? x.Mnozstvi * x.Produkt.VahaKg : 0),
						CastkaNaklad = g.Sum(x => pravoNaSkladovouCenu ? x.CastkaNaklad : 0),
					}
					)
					.ToList();
			}
			#endregion

			// One row per movement with no grouping; CenaNakup is taken from CenaVynos and
			// CastkaVynos from CastkaBezDphKc.
			if (ZvolenaVarianta == "Za řádek dokladu")
			{
				data = DejQuery()
					.Where(p => p.Doklad is Prijemka && p.Doklad.Datum.Date >= datumOd && p.Doklad.Datum.Date <= datumDo && !p.NeskladovyPohyb)
					.Select(p => new
					{
						Doklad = p.Doklad.ThisString,
						DokladCislo = p.Doklad.Cislo,
						Datum = p.Doklad.Datum,
						DodavatelNazev = p.Doklad.PravniSubjektJmeno,
						DodavatelIco = p.Doklad.Ico,
						DodavatelUlice = p.Doklad.SubjektSidlo.Ulice,
						DodavatelPsc = p.Doklad.SubjektSidlo.PSC,
						DodavatelObec = p.Doklad.SubjektSidlo.Obec,
						DodavatelZemeKod = p.Doklad.SubjektSidlo.Zeme.Kod,
						DodavatelZemeNazev = p.Doklad.SubjektSidlo.Zeme.Nazev,
						ProduktKod = p.Produkt.Kod,
						ProduktNazev = p.Produkt.Nazev,
						ProduktVaha = p.Produkt.VahaKg,
						Jednotka = p.Jednotka.Kod,
						Text1 = p.Text1,
						Text2 = p.Text2,
						Mnozstvi = p.Mnozstvi,
						CenaNaklad = pravoNaSkladovouCenu ? p.CenaNaklad : 0,
						CastkaNaklad = pravoNaSkladovouCenu ? p.CastkaNaklad : 0,
						CenaNakup = p.CenaVynos,
						MenaKod = p.Doklad.Mena.Kod,
						Sleva = p.Sleva,
						Sleva2 = p.Sleva2,
						CastkaVynos = p.CastkaBezDphKc,
						ObchodniZastupceJmeno = p.Doklad.ObchodniZastupce.Nazev,
						StrediskoKod = p.Stredisko.Kod,
						Cinnost = p.Cinnost.Kod,
						DPKod = p.DP.Kod,
						SkladKod = p.Sklad.Kod,
					}
					)
					.ToList();
			}

			// Stays null when the selected variant matches none of the three names.
			return data;
        }


        public override object DejObjektPopisu()
        {
            // The dates are cast again here, so the same DateTime requirement applies to the
            // report description.
            return new { Criteria = DejPopisCriteria(), datumOd = (DateTime)datetimeEditControlOd.Data, datumDo = (DateTime)datetimeEditControlDo.Data };
        }


    }

}
