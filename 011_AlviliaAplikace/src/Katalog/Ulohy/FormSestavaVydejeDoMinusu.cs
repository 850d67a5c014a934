/*
 * Builds a report of stock movements that pushed a product's quantity below zero within a
 * warehouse group. Init adds the two date fields and the filter conditions. DejData sums movements
 * before the calculation start into an opening balance per product and warehouse group. It then
 * replays the later movements in a fixed order and records each drop from non-negative to
 * negative. When stock prices are recalculated by months, the calculation start moves back to the
 * first day of the start month, and DejObjektPopisu reports that shift in the header text.
 */
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.XtraReports.UI;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
	public class FormSestavaVydejeDoMinusu : FormSestavaTyp2<PohybProduktu>
	{

		AXCheckBoxControl checkbox;
		AXDateTimeDataField datetimeEditControlOd;
		AXDateTimeDataField datetimeEditControlDo;

		public FormSestavaVydejeDoMinusu(Torravio.Framework.AXFormTask task = null)
			: base(task)
		{


		}


		protected override void Init()
		{
			base.Init();

			var datumUzaverky = UzaverkaZasob.KompletneUzavrenoPoDatum;
			// With no closure date (MinValue) the default start is today; otherwise it is the day
			// after the closure, so a closure on 31 March gives 1 April.
			var vychoziDatum = datumUzaverky == DateTime.MinValue ? DateTime.Today.Date : datumUzaverky.Date.AddDays(1);

			this.datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne")
			{
				Caption = "Ode dne",
				Data = vychoziDatum,
				Enabled = true,
			};
			this.Add(this.datetimeEditControlOd);
			this.datetimeEditControlOd.DataChanged += this.DatetimeEditControlOd_DataChanged;

			this.datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen")
			{
				Caption = "Po den",
				Data = DateTime.Today.Date,
				Enabled = true,
			};
			this.Add(this.datetimeEditControlDo);

			Podminky.PridejPodminku<Produkt>("Produkt", "Produkt", "Produkt");
			Podminky.PridejPodminku<string>("ProduktNazev", "Produkt.Nazev", "Název produktu");
			Podminky.PridejPodminku<MaterialovaSkupina>("ProduktMS", "Produkt.MS", "MS");
			Podminky.PridejPodminku<TypProduktu>("ProduktTyp", "Produkt.Typ", "Typ produktu");
			Podminky.PridejPodminku<SkupinaSkladu>("SkladSkupina", "Sklad.Skupina", "Skupina skladů");

			this.checkbox = new AXCheckBoxControl(this, "pokus")
			{
				Caption = "pokus",
				Enabled = true,
			};
			this.Add(this.checkbox);
		}
		void DatetimeEditControlOd_DataChanged(object sender, EventArgs e)
		{
		}



		public override List<string> DejVarianty()
		{
			return new List<string>()
			{
				"Výdeje do mínusu",
			};
		}

		public override IList DejData()
		{
			var tohle = new List<VydejeDoMinusu>();

			// Both fields are cast to DateTime and cut to the date, so the end date includes its
			// whole day.
			var datumOd = ((DateTime)this.datetimeEditControlOd.Data).Date;
			var datumDo = ((DateTime)this.datetimeEditControlDo.Data).Date;


			var variantaPrepoctu = SupervisorKlasikCore.Nastaveni.VariantaPrepoctuSkladovychCen;

			// In monthly mode a start of 17 May becomes 1 May, so movements from 1 to 16 May are
			// replayed too and can appear in the report.
			var datumOdProVypocet = variantaPrepoctu == PrepocetSkladovychCenVariantaEnum.Po_měsících
				? new DateTime(datumOd.Year, datumOd.Month, 1)
				: datumOd;


			// Any other variant name leaves the list empty.
			if (this.ZvolenaVarianta == "Výdeje do mínusu")
			{
                // Both passes share this filter: stock items and stock movements only, with a
                // document, product and warehouse group present, up to the end date inclusive.
                var zakladniPrvotniPohyby = this.DejQuery()
  					.Where(p => p.Doklad != null
						&& p.Produkt != null
						&& p.Sklad != null
						&& p.Sklad.Skupina != null
						&& p.Doklad.Datum.Date <= datumDo
						&& p.Produkt.JeSkladovaPolozka
						&& !p.NeskladovyPohyb);

				// Receipts add and every other side subtracts; Max only picks the code and name
				// text shared by the group.
				var query = zakladniPrvotniPohyby
					.Where(p => p.Doklad.Datum.Date < datumOdProVypocet)
					.GroupBy(p => new { ProduktOid = p.Produkt.Oid, SkupinaSkladuOid = p.Sklad.Skupina.Oid })
					.Select(g => new
					{
						ProduktOid = g.Key.ProduktOid,
						SkupinaSkladuOid = g.Key.SkupinaSkladuOid,
						ProduktKod = g.Max(x => x.Produkt.Kod),
						ProduktNazev = g.Max(x => x.Produkt.Nazev),
						SkupinaSkladuKod = g.Max(x => x.Sklad.Skupina.Kod),
						SkupinaSkladuNazev = g.Max(x => x.Sklad.Skupina.Nazev),
						Mnozstvi = g.Sum(x => x.Strana == DruhPrijemVydejEnum.Příjem ? x.Mnozstvi : -x.Mnozstvi),
					});

				var vysledekSPohyby = query.ToList();

				// Balances are rounded to three decimals so float residue is not read as negative;
				// keys are unique because they are the grouping key.
				Dictionary<(int,int), double> vystup = vysledekSPohyby.ToDictionary(x => (x.ProduktOid, x.SkupinaSkladuOid), x => AXMath.Round( x.Mnozstvi ,3));


				// Pairs already negative at the start get one opening-state row, dated the day
				// before the calculation start, with equal before and after values.
				foreach (var sr in vysledekSPohyby.Where(x => AXMath.Round(x.Mnozstvi,3) < 0))
				{
					var mn = AXMath.Round(sr.Mnozstvi, 3);
					tohle.Add(new VydejeDoMinusu()
					{
						SkupinaSkladuKod = sr.SkupinaSkladuKod,
						SkupinaSkladuNazev = sr.SkupinaSkladuNazev,
						ProduktKod = sr.ProduktKod,
						ProduktNazev = sr.ProduktNazev,
						ZustatekPred = mn,
						ZustatekPo = mn,
						datum = datumOdProVypocet.AddDays(-1),
						doklad = "Počáteční stav",
					});
				}

				var novePohyby = zakladniPrvotniPohyby
					.Where(p => p.Doklad.Datum.Date >= datumOdProVypocet);

				var drives = novePohyby
					.Select(p => new
					{
						p.Oid,
						ProduktOid = p.Produkt.Oid,
						SkupinaSkladuOid = p.Sklad.Skupina.Oid,
						ProduktKod = p.Produkt.Kod,
						ProduktNazev = p.Produkt.Nazev,
						SkupinaSkladuKod = p.Sklad.Skupina.Kod,
						SkupinaSkladuNazev = p.Sklad.Skupina.Nazev,
						Datum = p.Doklad.Datum.Date,
						p.PoradiPrepocetCen,
						p.Strana,
						p.Mnozstvi,
						Doklad = p.Doklad.ThisString,

					})
					.ToList();

				// Within a day (or a whole month in monthly mode) receipts sort before issues, so
				// a receipt in the same period can cover an issue; in monthly mode the day ranks
				// below side, recalculation order and product.
				var novePohybySerazene = variantaPrepoctu == PrepocetSkladovychCenVariantaEnum.Po_měsících
					? drives.OrderBy(x => x.Datum.Year).ThenBy(x => x.Datum.Month).ThenBy(x => DejPoradiStranyPohybu(x.Strana)).ThenBy(x => x.PoradiPrepocetCen).ThenBy(x => x.ProduktOid).ThenBy(x => x.Datum.Day).ThenBy(x => x.Oid).ToList()
					: drives.OrderBy(x => x.Datum).ThenBy(x => DejPoradiStranyPohybu(x.Strana)).ThenBy(x => x.PoradiPrepocetCen).ThenBy(x => x.ProduktOid).ThenBy(x => x.Oid).ToList();

				foreach (var pohyb in novePohybySerazene)
				{
					var indexProduktSklad = (pohyb.ProduktOid, pohyb.SkupinaSkladuOid);

					// Pairs with no earlier movement start from zero.
					double zustatekPred = vystup.TryGetValue(indexProduktSklad, out double byloTrevniho) ? byloTrevniho : 0;

					var kvant = pohyb.Strana == DruhPrijemVydejEnum.Příjem ? +1 : -1;

					var mnozstvi = AXMath.Round(kvant * pohyb.Mnozstvi, 3);

					var zustatekPo = AXMath.Round(zustatekPred + mnozstvi, 3);

					// The running balance is stored so the next movement of the same pair
					// continues from it.
					vystup[indexProduktSklad] = zustatekPo;

					// Only the crossing is reported: a balance of 2 and an issue of 5 gives -3 and
					// a row; a further issue of 1 goes from -3 to -4 and adds nothing until the
					// balance returns to zero or above.
					if (zustatekPred >= 0 && zustatekPo < 0)
					{
						tohle.Add(new VydejeDoMinusu()
						{
							SkupinaSkladuKod = pohyb.SkupinaSkladuKod,
							SkupinaSkladuNazev = pohyb.SkupinaSkladuNazev,
							ProduktKod = pohyb.ProduktKod,
							ProduktNazev = pohyb.ProduktNazev,
							ZustatekPred = zustatekPred,
							ZustatekPo = zustatekPo,
							datum = pohyb.Datum,
							doklad = pohyb.Doklad,
						});
					}
				}


			}

			return tohle.OrderBy(x => x.SkupinaSkladuKod).ThenBy(x => x.ProduktKod).ThenBy(x => x.datum).ThenBy(x => x.doklad).ToList();

		}

		static int DejPoradiStranyPohybu(DruhPrijemVydejEnum strana)
		{
			// Receipts get 0 and issues 1 in the sort.
			return strana == DruhPrijemVydejEnum.Příjem ? 0 : 1;
		}

		public override object DejObjektPopisu()
		{
			var od = ((DateTime)this.datetimeEditControlOd.Data).Date;
			var kDatu = (DateTime)this.datetimeEditControlDo.Data;
			var datovaOblast = $"Za období {od.ToShortDateString()} - {kDatu.ToShortDateString()}";

			var variantaPrepoctu = SupervisorKlasikCore.Nastaveni.VariantaPrepoctuSkladovychCen;
			var textPrepoctu = variantaPrepoctu == PrepocetSkladovychCenVariantaEnum.Po_měsících ? "Po měsících" : "Po dnech";
			var datumOdProVypocet = variantaPrepoctu == PrepocetSkladovychCenVariantaEnum.Po_měsících
				? new DateTime(od.Year, od.Month, 1)
				: od;

			// If the start was shifted, this line states the range actually computed; otherwise it
			// repeats the period text.
			string vypocetOd = datumOdProVypocet == od
				? datovaOblast
				: $"Výpočet od {datumOdProVypocet.ToShortDateString()} do {kDatu.ToShortDateString()}";

			// The tuple holds the filter description, the period, the recalculation variant and
			// the calculation range.
			return (this.DejPopisCriteria(), datovaOblast,
				$"Varianta přepočtu skladových cen: {textPrepoctu}",
				vypocetOd);
		}

	}

}
