/*
 * Sets up a report form over RadekZmenaMajetku rows with a year lookup, two month lookups and five
 * extra filter conditions. Changing the year resets the month range, and both month lookups list
 * only months of the chosen year. The variant list gives the report three named options.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
	public partial class FormSestavaOdpisyMajetku : FormSestavaTyp2<RadekZmenaMajetku>
	{
		private AXLookUpControl hledacekRok;
		private AXLookUpControl hledacekMesicOd;
		private AXLookUpControl hledacekMesicDo;

		protected override void Init()
		{
			base.Init();

			hledacekRok = new AXLookUpControl(this, "hledacekRok");
			hledacekRok.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UcetniRok));
			hledacekRok.Caption = "Rok";
			hledacekRok.Data = UcetniRok.DejAktualniRok(DataSpace);
			hledacekRok.DataChanged += HledacekRok_DataChanged;
			hledacekRok.Enabled = true;
			Add(hledacekRok);

			hledacekMesicOd = new AXLookUpControl(this, "hledacekMesicOd");
			hledacekMesicOd.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UcetniMesic));
			hledacekMesicOd.Caption = "Měsíc od";
			// Picks the first month numbered 1 from any year; UpdateMesice overwrites it once a
			// year is set.
			hledacekMesicOd.Data = DataSpace.Query<UcetniMesic>().FirstOrDefault(x=>x.Cislo==1);
			hledacekMesicOd.Enabled = true;
			hledacekMesicOd.CustomCriteria += HledacekMesicOd_CustomCriteria;
			Add(hledacekMesicOd);

			hledacekMesicDo = new AXLookUpControl(this, "hledacekMesicDo");
			hledacekMesicDo.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UcetniMesic));
			hledacekMesicDo.Caption = "Měsíc do";
			hledacekMesicDo.Enabled = true;
			// Shares the From handler, so both month lookups are filtered by the same selected
			// year.
			hledacekMesicDo.CustomCriteria += HledacekMesicOd_CustomCriteria;
			Add(hledacekMesicDo);

			Podminky.PridejPodminku<Ucet>("MajetekUcet", "Majetek.Ucet", "Účet majetku", VariantaPodminkySestavyEnum.Where);
			Podminky.PridejPodminku<OdpisovaSkupinaMajetku>("OdpisovaSkupina", "Majetek.OdpisovaSkupina", "Odpisová skupina", VariantaPodminkySestavyEnum.Where);

			Podminky.PridejPodminku<Stredisko>("Stredisko", "Stredisko", "Středisko", VariantaPodminkySestavyEnum.Having);
			Podminky.PridejPodminku<Cinnost>("Cinnost", "Cinnost", "Činnost", VariantaPodminkySestavyEnum.Having);
			Podminky.PridejPodminku<Stroj>("Stroj", "Stroj", "Stroj", VariantaPodminkySestavyEnum.Having);

			// Must run after both month lookups exist, because UpdateMesice writes to both of
			// them.
			UpdateMesice();
		}

		private void HledacekRok_DataChanged(object sender, EventArgs e)
		{
			UpdateMesice();
		}

		private void UpdateMesice()
		{
			// With no year selected, both month values stay as they are.
			if (hledacekRok?.Data is UcetniRok)
			{
				var rok = ((UcetniRok)hledacekRok.Data).Oid;

				hledacekMesicOd.Data = DataSpace.Query<UcetniMesic>().FirstOrDefault(x => x.Cislo == 1 && x.UcetniRok.Oid == rok);
				// Uses the current calendar month, so in March this picks month 3 of the chosen
				// year; the value becomes null if that year has no such month.
				hledacekMesicDo.Data = DataSpace.Query<UcetniMesic>().FirstOrDefault(x => x.Cislo == DateTime.Now.Month && x.UcetniRok.Oid == rok);
			}
		}

		private void HledacekMesicOd_CustomCriteria(object sender, CustomCriteriaEventArgs e)
		{
			if (hledacekRok?.Data is UcetniRok)
			{
				// Limits the lookup's list to months whose UcetniRok.Oid equals the selected
				// year's Oid; otherwise the criteria are left unchanged.
				e.Criteria = new DevExpress.Data.Filtering.BinaryOperator("UcetniRok.Oid", ((UcetniRok)hledacekRok.Data).Oid);
			}
		}

		public override List<string> DejVarianty()
		{
			return new List<string>() { "Účetní odpisy", "Daňové odpisy", "Účetní a daňové odpisy" };
		}
	}
}
