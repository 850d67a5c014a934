/*
 * Builds a report of sale movements of products that carry a recycling fee, limited to a date
 * range taken from two date fields. Init creates those fields and registers filter conditions
 * whose paths start with "pohyb". That prefix matches the property name of the joined object in
 * DejData, so the criteria from DejCriteria resolve against the join. DejData reads the dates,
 * joins movements to fees, applies the criteria and projects flat rows. Init must run before
 * DejData or DejObjektPopisu, because it creates the date fields.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Model;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
	public class FormSestavaRecyklacniPoplatek : FormSestavaTyp2<PohybProduktu>
	{
		AXDateTimeDataField datetimeEditControlOd;
		AXDateTimeDataField datetimeEditControlDo;

		public FormSestavaRecyklacniPoplatek() : base(null)
		{
		}

		protected override void Init()
		{
			base.Init();
			// Both date fields start at today, so unchanged dates cover only documents from the
			// current day.
			datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne") { Caption = "Ode dne", Data = DateTime.Now.Date, Enabled = true };
			this.Add(datetimeEditControlOd);
			datetimeEditControlOd.DataChanged += DatetimeEditControlOd_DataChanged;

			datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen") { Caption = "Po den", Data = DateTime.Now.Date, Enabled = true };
			this.Add(datetimeEditControlDo);

			Podminky.PridejPodminku<RecyklacniPoplatek>("RecyklacniPoplatek", "pohyb.Produkt.poplatek", "Recyklační poplatek");
			Podminky.PridejPodminku<Produkt>("Produkt", "pohyb.Produkt", "Produkt");
			Podminky.PridejPodminku<string>("ProduktNazev", "pohyb.Produkt.Nazev", "Název produktu");
			Podminky.PridejPodminku<MaterialovaSkupina>("ProduktMS", "pohyb.Produkt.MS", "MS");
			Podminky.PridejPodminku<TypProduktu>("ProduktTyp", "pohyb.Produkt.Typ", "Typ produktu");
			Podminky.PridejPodminku<Sklad>("SKlad", "pohyb.Sklad", "Sklad");
			Podminky.PridejPodminku<SkupinaSkladu>("SkladSkupina", "pohyb.Sklad.Skupina", "Skupina skladů");
			Podminky.PridejPodminku<DruhPohybuMaterialu>("DP", "pohyb.DP", "Druh pohybu");

			// The subject condition builds its own criteria in SestavaSubjekt_CustomCriteria
			// rather than a plain equality on the path.
			Podminky.PridejPodminku<Subjekt>("Subjekt", "pohyb.Doklad.Subjekt", "Subjekt dokladu").CustomCriteria += SestavaSubjekt_CustomCriteria;
			Podminky.PridejPodminku<DataInfo>("datainfo", "pohyb.Doklad.Datainfo", "Typ dokladu").CustomLookupCriteria += typ_CustomLookupCriteria;
			Podminky.PridejPodminku<int>("cislo", "pohyb.Doklad.Cislo", "Číslo", 0);
		}

		private void DatetimeEditControlOd_DataChanged(object sender, EventArgs e)
		{
		}

		private void SestavaSubjekt_CustomCriteria(object sender, CustomCriteriaEventArgs e)
		{
			if (Podminky.JePodminkaVybrana("Subjekt"))
			{
				var zakaznik = Podminky.DejHotnotuPodminy<Subjekt>("Subjekt");
				if (zakaznik != null)
				{
					// With subject S chosen, a document matches when its subject is S or when its
					// subject's PravniSubjekt is S.
					e.Criteria = new BinaryOperator("pohyb.Doklad.Subjekt", zakaznik) | new BinaryOperator("pohyb.Doklad.Subjekt.PravniSubjekt", zakaznik);

					// For the NeRovnaSe operator the whole OR is negated, so neither the subject
					// nor its PravniSubjekt may be S.
					if (sender is IPodminkaSestavy x && x.TypOperatoru == OperatorPodminkyEnum.NeRovnaSe)
					{
						e.Criteria = e.Criteria.Not();
					}
				}
			}
		}

		private void typ_CustomLookupCriteria(object sender, CustomCriteriaEventArgs e)
		{
			// The lookup offers only DataInfo entries whose ObjectDataType is Doklad or derives
			// from it; this is ANDed onto the existing lookup criteria.
			var typyDokladu = SupervisorKlasikCore.DejDataInfos().Where(x => typeof(Doklad).IsAssignableFrom(x.ObjectDataType)).Select(x => x.Oid).ToList();
			e.Criteria = e.Criteria & new InOperator("Oid", typyDokladu);
		}

		public override List<string> DejVarianty()
		{
			// DejData compares ZvolenaVarianta with this exact text, so both places must change
			// together or DejData returns null.
			return new List<string> { "Za řádek dokladu" };
		}

		public override IList DejData()
		{
			IList data = null;

			// The casts expect both fields to hold a DateTime; an empty field would throw here.
			DateTime datumOd = (DateTime)datetimeEditControlOd.Data;
			DateTime datumDo = (DateTime)datetimeEditControlDo.Data;

			// When no rights object exists for PohybProduktu, read access to CenaNaklad counts as
			// granted.
			var right = DataSpace.GetIAXObjectRights(typeof(PohybProduktu))?.HasDataRight(RightEnum.Read, nameof(PohybProduktu.CenaNaklad)) ?? (ActionResult)true;

			if (ZvolenaVarianta == "Za řádek dokladu")
			{
				// Only the date part is compared, so both bounds are inclusive whole days: with
				// both set to the same day, every document from that day counts regardless of
				// time.
				var pohybyProduktu = DataSpace.Query<PohybProduktu>().Where(x => x.Doklad.Datum.Date >= datumOd && x.Doklad.Datum.Date <= datumDo && x.Produkt.poplatek != null && x.DP.JeProdej == true );

				var recyklacniPoplatky = DataSpace.Query<RecyklacniPoplatek>();

				// The join key is the fee Oid. Naming the left side pohyb lets condition paths
				// like pohyb.Sklad apply through AddWherePart.
				var join = pohybyProduktu.Join(recyklacniPoplatky, a => a.Produkt.poplatek.Oid, b => b.Oid, (a, b) => new { pohyb = a, poplatek = b })
					.AddWherePart(DejCriteria())
					.Where(x=> x.pohyb != null && x.poplatek != null)?.Select(x => new 
						{
							poplatek = x.poplatek.Kod,
							poplatekNazev = x.poplatek.Nazev,
							poplatekJednotkaKod = x.poplatek.Jednotka.Kod,
							poplatekCastka = x.poplatek.Castka,
							doklad = x.pohyb.Doklad.ThisString,
							dpKod = x.pohyb.DP.Kod,
							dpNazev = x.pohyb.DP.Nazev,
							datum = x.pohyb.Doklad.Datum.Date,
							ProduktKod = x.pohyb.Produkt.Kod,
							ProduktNazev = x.pohyb.Produkt.Nazev,
							ProduktJednotka = x.pohyb.Produkt.Jednotka.Kod,
							ProduktVaha = x.pohyb.Produkt.VahaKg,
							Mnozstvi = x.pohyb.Mnozstvi,
							Vaha = Math.Round(x.pohyb.Mnozstvi * x.pohyb.Produkt.VahaKg, 3)
						});

				data = join?.ToList();
			}

			// Null is returned for any variant other than "Za řádek dokladu".
			return data;
		}

		public override object DejObjektPopisu()
		{
			var ret = new
			{
				Criteria = DejPopisCriteria(),
				datetimeEditControlOd = (DateTime)datetimeEditControlOd.Data,
				datetimeEditControlDo = (DateTime)datetimeEditControlDo.Data
			};

			return ret;
		}
	}

}
