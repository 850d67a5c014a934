/*
 * Defines a production-evaluation row type and a report form over product requests that gathers a
 * date range, an overhead value and filter conditions. Init adds a start date defaulting to 1
 * January of the current year, an end date defaulting to today, and a whole-number overhead field.
 * It then registers five Where conditions on product, name, MS, product type and manufacturer.
 * DejObjektPopisu packs the condition description and the three field values into one object.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using Alvilia.Aplikace.Forms;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
	/// <summary>
	/// Result row for one product and series; the nullable date, cost, hours, sale and overhead
	/// members allow values to be absent.
	/// </summary>
	public class CursorVyhodnoceniVyroby
	{
		public Produkt produkt { get; set; }
		public Serie serie { get; set; }
		public double mnozstvi { get; set; }
		public DateTime? datum { get; set; }
		public decimal? material { get; set; }
		public decimal? prace { get; set; }
		public double? hodin { get; set; }
		public decimal? prodej { get; set; }
		public decimal? rezie { get; set; }

		public bool isgood { get; set; }

	}

	public class FormSestavaVyhodnoceniVyroby : Alvilia.Aplikace.Forms.FormSestavaTyp2<PozadavekNaProdukt>
	{
		AXDateTimeDataField datetimeEditControlOd;
		AXDateTimeDataField datetimeEditControlDo;

		AXTextDataField rezieEdit;



		protected override void Init()
		{
			base.Init();
			// The start date is built from today's year, so any day in a given year yields 1
			// January of that same year.
			datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne")
			{
				Caption = "Ode dne",
				Data = new System.DateTime(System.DateTime.Today.Year, 1, 1),
				Enabled = true
			};
			Add(datetimeEditControlOd);
			datetimeEditControlOd.DataChanged += DatetimeEditControlOd_DataChanged;

			datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen")
			{
				Caption = "Po den",//caption
				Data = System.DateTime.Today, //dataForEdit
				Enabled = true
			};
			Add(datetimeEditControlDo);
			rezieEdit = new AXTextDataField(this, "rezie");
			// Typed as double with mask "n0", so the overhead is entered and shown as a whole
			// number with no decimals.
			rezieEdit.SetDataType(typeof(double));
			rezieEdit.Mask = "n0";

			Add(rezieEdit);
			{
				// Each condition gives a key, a property path, a caption and the Where variant;
				// the path "Produkt.Typ" reaches the type through the product reference.
				Podminky.PridejPodminku<Produkt>("Produkt", "Produkt", "Produkt", VariantaPodminkySestavyEnum.Where);
				Podminky.PridejPodminku<string>("ProduktNazev", "Nazev", "Název produktu", VariantaPodminkySestavyEnum.Where);
				Podminky.PridejPodminku<MaterialovaSkupina>("ProduktMS", "MS", "MS", VariantaPodminkySestavyEnum.Where);
				Podminky.PridejPodminku<TypProduktu>("ProduktTyp", "Produkt.Typ", "Typ produktu", VariantaPodminkySestavyEnum.Where);
				Podminky.PridejPodminku<Vyrobce>("Vyrobce", "Vyrobce", "Výrobce", VariantaPodminkySestavyEnum.Where);

			}
		}

		private void DatetimeEditControlOd_DataChanged(object sender, EventArgs e)
		{

		}

		public override List<string> DejVarianty()
		{
			// A single variant, "MRP", is the only one offered.
			return ["MRP"];
		}
		public override object DejObjektPopisu()
		{
			// The criteria description and the raw Data values of the three fields are returned
			// together as an anonymous object.
			return new
			{
				podminky = DejPopisCriteria(),
				datumOd = this.datetimeEditControlOd.Data,
				datumDo = this.datetimeEditControlDo.Data,
				rezie = this.rezieEdit.Data,
			};
		}

		public FormSestavaVyhodnoceniVyroby() : base(null)
		{
		}
	}




}
