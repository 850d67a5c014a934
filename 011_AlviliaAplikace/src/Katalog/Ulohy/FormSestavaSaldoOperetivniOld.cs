/*
 * Builds a receivables and liabilities report over PolozkaSaldokonta items. Init registers the
 * filter conditions and adds three option controls, and DejData reads those controls when it
 * filters the query for the chosen variant. Item-level variants return one flat record per item.
 * Per-subject variants group the items by Subjekt and sum their amounts. DejObjektPopisu supplies
 * the report header data, so both methods depend on Init having created the controls first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using DevExpress.Utils.Menu;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
	/// <summary>
	/// Podminky, ZvolenaVarianta, DejQuery and DejPopisCriteria are not declared in this class and
	/// come from the inherited FormSestavaTyp2 form.
	/// </summary>
	public class FormSestavaSaldoOperetivniOld : FormSestavaTyp2<PolozkaSaldokonta>
	{
		#region - Layout -

		private AXComboEdit comboVariantaUhrazene;
		private AXCheckBoxControl checkHotove;
		private AXCheckBoxControl checkMzdoveZavazky;
		/// <summary>
		/// Assigned only in Init, to today's date, and read only by DejObjektPopisu.
		/// </summary>
		private DateTime SplatnostKeDni;

		#endregion

		public FormSestavaSaldoOperetivniOld(AXFormTask task = null) : base(task) { }

        #region - Init -

        protected override void Init()
        {
			base.Init();

			// The first argument is the key a condition is looked up by, as the handler below does
			// with DluznikSubjekt. The second reads as a property path on the item, such as
			// Subjekt.Firma.Ico for the IČO condition.
			Podminky.PridejPodminku<string>("KodPolozky", "Polozka", "Položka");
			// The subject condition gets a handler that replaces its criteria, so it also matches
			// items whose Subjekt.PravniSubjekt is the chosen subject.
			Podminky.PridejPodminku<Subjekt>("DluznikSubjekt", "Subjekt", "Subjekt").CustomCriteria += FormSestavaSaldoOperativni_CustomCriteria;
			Podminky.PridejPodminku<string>("DluznikNazev", "NazevSubjektu", "Obchodní název");
			Podminky.PridejPodminku<string>("DluznikIco", "Subjekt.Firma.Ico", "Ičo");
			Podminky.PridejPodminku<DateTime>("DatumZapisu", "DatumZapisu", "Ze dne");
			Podminky.PridejPodminku<DateTime>("DatumSplatnosti", "DatumSplatnosti", "Datum splatnosti");
			Podminky.PridejPodminku<Ucet>("Ucet", "Ucet", "Účet");
			Podminky.PridejPodminku<Mena>("Mena", "Mena", "Měna položky");
			comboVariantaUhrazene = new AXComboEdit(this, "comboVariantaUhrazene") { Caption = "Podle úhrady", Enabled = true };
			comboVariantaUhrazene.Items.Add("Neuhrazené");
			comboVariantaUhrazene.Items.Add("Uhrazené");
			comboVariantaUhrazene.Items.Add("Všechny");
			Add(comboVariantaUhrazene);
			// DejData compares this text exactly against the same strings, so an item renamed here
			// must also be renamed in both switch statements.
			comboVariantaUhrazene.Data = "Neuhrazené";

            checkHotove = new AXCheckBoxControl(this,"checkHotove") {Caption = "Zahrnout hotovostni platby", Enabled = true, Checked = false};
			Add(checkHotove);

			checkMzdoveZavazky = new AXCheckBoxControl(this,"checkMzdoveZavazky"){Caption = "Zahrnout mzdové závazky", Enabled = true, Checked = false };
			Add(checkMzdoveZavazky);

			SplatnostKeDni = DateTime.Today;
		}

		/// <summary>
		/// The criteria stay untouched when the subject condition is not selected or its value is
		/// null. Otherwise they become Subjekt = sub OR Subjekt.PravniSubjekt = sub.
		/// </summary>
		private void FormSestavaSaldoOperativni_CustomCriteria(object sender, CustomCriteriaEventArgs e)
		{
			if (Podminky.JePodminkaVybrana("DluznikSubjekt"))
			{
				var sub = Podminky.DejHotnotuPodminy<Subjekt>("DluznikSubjekt");
				if (sub != null)
				{
					e.Criteria = new DevExpress.Data.Filtering.BinaryOperator("Subjekt", sub) | new DevExpress.Data.Filtering.BinaryOperator("Subjekt.PravniSubjekt", sub );
					// With the "not equal" operator the whole OR is negated, so any item where
					// either path equals the subject is excluded.
					if (sender is IPodminkaSestavy && ((IPodminkaSestavy)sender).TypOperatoru == OperatorPodminkyEnum.NeRovnaSe)
					{
						e.Criteria = e.Criteria.Not();
					}
				}
			}
		}

		#endregion

		#region - Operace -

		public override List<string> DejVarianty()
		{
			// DejData matches these names literally, and a name it does not handle leaves its
			// result null.
			return new List<string>() { "Pohledávky položkově", "Pohledávky za dlužníka", "Závazky položkově", "Závazky za věřitele", "Saldo položkově", "Saldo za subjekt" };
		}

		public override IList DejData()
		{
			// This stays null and is returned as null if ZvolenaVarianta matches neither branch.
			IList returnList = null;
			IQueryable<PolozkaSaldokonta> query;
			if (ZvolenaVarianta == "Saldo položkově" || ZvolenaVarianta == "Pohledávky položkově" || ZvolenaVarianta == "Závazky položkově")
			{
				// Item-level variants exclude JeJineSaldo items and the two document kinds before
				// any variant-specific filter is applied.
				query = DejQuery().Where(p => !p.JeJineSaldo && p.Druh != TypSaldokonta.PokladniDokladFinancni && p.Druh != TypSaldokonta.PrijatyVydajovyDoklad);


				if (ZvolenaVarianta == "Pohledávky položkově")
				{
					query = query.Where(x => x.JePohledavka);
				}
				else if (ZvolenaVarianta == "Závazky položkově")
				{
					query = query.Where(x => x.JeZavazek);
				}
				else
				{
                    query = query.Where(x => !x.JeJineSaldo);

				}
				if (!checkHotove.Checked)
				{
					// Items with no payment method are kept; only those whose method is flagged
					// JeUhradaHotoveKartou are dropped.
					query = query.Where(x => x.ZpusobUhrady == null || !x.ZpusobUhrady.JeUhradaHotoveKartou);
				}

				if (!checkMzdoveZavazky.Checked)
				{
					query = query.Where(x => x.Druh != TypSaldokonta.MzdovyZavazek);
				}

				// "Všechny" matches no case, so no payment-state filter is added.
				switch ((comboVariantaUhrazene.Data as string))
				{
					case "Neuhrazené":
						// An item with 1500 to pay and 500 paid has 1000 remaining, so it appears
						// under "Neuhrazené" but not under "Uhrazené".
						query = query.Where(x => x.CastkaZbyvaUhradit != 0);
						break;
					case "Uhrazené":
						query = query.Where(x => x.CastkaZbyvaUhradit == 0);
						break;
				}

				// ToList runs the query. The Kc fields carry the NarMena amounts alongside the
				// amounts in the item's own currency given by Mena.
				returnList = query.Select(p => new
				{
					PolozkaOid = p.Oid,
					PolozkaKod = p.Polozka,
					VS = p.VariabilniSymbol,
					PolozkaNazev = p.Text,
					JePohledavka = p.JePohledavka,
					JeZavazek = p.JeZavazek,
					Typ = p.Typ,
					SubjektNazev = p.NazevSubjektu,
					SubjektOid = p.Subjekt.Oid,
					SubjektIco = p.Subjekt.Firma.Ico,
					SubjektDic = p.Subjekt.Firma.Dic,
					SubjektUlice = p.Subjekt.Sidlo.Ulice,
					SubjektPSC = p.Subjekt.Sidlo.PSC,
					SubjektObec = p.Subjekt.Sidlo.Obec,
					SubjektZeme = p.Subjekt.Sidlo.Zeme.Kod,
					CastkaKUhrade = p.CastkaKUhrade,
					castkaKUhradeKc = p.CastkaKUhradeNarMena,
					CastkaUhrazeno = p.CastkaUhrazeno,
					CastkaZbyvaUhradit = p.CastkaZbyvaUhradit,
					CastkaZbyvaUhraditKc = p.CastkaZbyvaUhraditNarMena,
					Mena = p.Mena.Kod,
					ZeDne = p.DatumZapisu,
					Splatna = p.DatumSplatnosti,
					DatumUhrady = p.DatumUhrady

				}).ToList();
			}
			else if (ZvolenaVarianta == "Saldo za subjekt" || ZvolenaVarianta == "Pohledávky za dlužníka" || ZvolenaVarianta == "Závazky za věřitele")
			{
				// Unlike the item branch, JeJineSaldo items are excluded only for "Saldo za
				// subjekt", through the else below.
				query = DejQuery().Where(p => p.Druh != TypSaldokonta.PokladniDokladFinancni && p.Druh != TypSaldokonta.PrijatyVydajovyDoklad);

				if (ZvolenaVarianta == "Pohledávky za dlužníka")
				{
					query = query.Where(x => x.JePohledavka);
				}
				else if (ZvolenaVarianta == "Závazky za věřitele")
				{
					query = query.Where(x => x.JeZavazek);
				}
				else
				{
                    query = query.Where(x => !x.JeJineSaldo);

				}
				if (!checkHotove.Checked)
				{
					query = query.Where(x => x.ZpusobUhrady == null || !x.ZpusobUhrady.JeUhradaHotoveKartou);
				}

				if (!checkMzdoveZavazky.Checked)
				{
					query = query.Where(x => x.Druh != TypSaldokonta.MzdovyZavazek);
				}

				switch ((comboVariantaUhrazene.Data as string))
				{
					case "Neuhrazené":
						query = query.Where(x => x.CastkaZbyvaUhradit != 0);
						break;
					case "Uhrazené":
						query = query.Where(x => x.CastkaZbyvaUhradit == 0);
						break;
				}

				if (ZvolenaVarianta == "Saldo za subjekt")
				{
					// Grouping is by the Subjekt reference. Max selects one text value per group,
					// because NazevSubjektu is stored on each item and can differ between items.
					returnList = query.GroupBy(p => new { p.Subjekt })
						.Select(g => new
						{
							SubjektNazev = g.Max(x => x.NazevSubjektu),
							SubjektIco = g.Max(x => x.Subjekt.Firma.Ico),
							SubjektObec = g.Max(x => x.Subjekt.Sidlo.Obec),
							CastkaKUhrade = g.Sum(x => x.CastkaKUhrade),
							CastkaKUhradeKc = g.Sum(x => x.CastkaKUhradeNarMena),
							CastkaUhrazeno = g.Sum(x => x.CastkaUhrazeno),
							CastkaUhrazenoKc = g.Sum(x => x.CastkaUhrazenoNarMena),
							CastkaZbyvaUhraditP = g.Sum(x => x.JePohledavka ? x.CastkaZbyvaUhradit : 0),
							CastkaZbyvaUhraditKcP = g.Sum(x => x.JePohledavka ? x.CastkaZbyvaUhraditNarMena : 0),
							CastkaZbyvaUhraditZ = g.Sum(x => x.JeZavazek ? x.CastkaZbyvaUhradit : 0),
							CastkaZbyvaUhraditKcZ = g.Sum(x => x.JeZavazek ? x.CastkaZbyvaUhraditNarMena : 0)
						}).ToList();
				}
				else
				{
					returnList = query.GroupBy(p => new { p.Subjekt })
						.Select(g => new
						{
							SubjektNazev = g.Max(x => x.NazevSubjektu),
							SubjektIco = g.Max(x => x.Subjekt.Firma.Ico),
							SubjektObec = g.Max(x => x.Subjekt.Sidlo.Obec),
							CastkaKUhrade = g.Sum(x => x.CastkaKUhrade),
							CastkaKUhradeKc = g.Sum(x => x.CastkaKUhradeNarMena),
							CastkaUhrazeno = g.Sum(x => x.CastkaUhrazeno),
							CastkaUhrazenoKc = g.Sum(x => x.CastkaUhrazenoNarMena),
							CastkaZbyvaUhradit = g.Sum(x => x.CastkaZbyvaUhradit),
							CastkaZbyvaUhraditKc = g.Sum(x => x.CastkaZbyvaUhraditNarMena)
						}).ToList();
				}
			}

			return returnList;
		}

        public override object DejObjektPopisu()
        {
			// Splatnost always carries the date set in Init, not a value the user chose.
			return new { PopisCriteria = DejPopisCriteria(), TypUhrady = comboVariantaUhrazene.Data.ToString(), Splatnost = SplatnostKeDni };
        }

		#endregion
	}
}
