/*
 * Gives payroll items keyboard navigation and a menu action on document forms. Navigation walks
 * the value columns that the item's form row enables, in the fixed order Dny, Hodiny, Mnozstvi,
 * Sazba, Castka. After the last of them it moves to the first enabled column of the next row of
 * the same form by row number. The menu action appears when a MzdovaSlozka is focused in a column
 * view of a FormDoklad, is enabled only while the form is creating or correcting data, and adds a
 * new group to the document, then focuses its Zamestnanec member.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(MzdovaSlozka))]
	public class ChovaniMzdoveSlozky : ChovaniDatVAplikaci
	{
		/// <summary>
		/// An empty result means the row enables no column, and KamSkocit then falls back to the
		/// base navigation.
		/// </summary>
		private LinkedList<string> GetMembers(MzdovyFormularRadek radek)
		{
			var memebers = new LinkedList<string>();

			if (radek.ZpristupnitDny)
				memebers.AddLast("Dny");

			if (radek.ZpristupnitHodiny)
				memebers.AddLast("Hodiny");

			if (radek.ZpristupnitMnozstvi)
				memebers.AddLast("Mnozstvi");

			if (radek.ZpristupnitSazbu)
				memebers.AddLast("Sazba");

			if (radek.ZpristupnitCastku)
				memebers.AddLast("Castka");

			return memebers;
		}

		public override NavigationDecision KamSkocit(DatovyObjekt data, string clen, IAXInteractive vPrvku)
		{
			if (data is MzdovaSlozka slozka && slozka.RadekFormulare != null)
			{
				var rf = slozka.RadekFormulare;
				LinkedList<string> members = GetMembers(rf);

				if (members.Any())
				{
					// A null or non-enabled member jumps to the first enabled one; e.g. with only
					// Hodiny and Castka enabled and clen "Dny", the result is "Hodiny".
					if (clen == null || !members.Contains(clen))
						return members.First.Value;

					LinkedListNode<string> curMemberNode = members.Find(clen);
					if (curMemberNode == members.Last)
					{
						// The next row is the one with the smallest Radek above the current one;
						// e.g. rows 1, 3 and 5, starting from row 1, give row 3.
						MzdovyFormularRadek newRf = slozka.RadekFormulare.Formular.Radky.Where(x => x.Radek > rf.Radek).OrderBy(x => x.Radek).FirstOrDefault();

						if (newRf != null)
						{
							var newMemebers = GetMembers(newRf);
							if (newMemebers.First != null)
								return new NavigationDecision(newMemebers.First.Value, true);
						}

						// If there is no later row, or that row enables nothing, focus stays on
						// the current member.
						return curMemberNode.Value;
					}

					// Otherwise focus moves to the next enabled member in the same row; e.g.
					// Hodiny is followed by Castka when only those two are enabled.
					return curMemberNode.Next.Value;
				}
			}

			return base.KamSkocit(data, clen, vPrvku);
		}

		public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
		{
			List<AXMenuItem> items = base.DejMenuAkci(proPrvek);
			FormDoklad form = proPrvek?.Form as FormDoklad;

			if (form != null && proPrvek is AXColumnsView columns)
			{
				if (columns.FocusedDataObject is MzdovaSlozka)
				{
					AXMenuButton buttonRozepsat = new AXMenuButton(proPrvek.Form)
					{
						Caption = "Nový řádek F9",
						ImageName = "Pen",
						ShortCut = "F9"
					};
					buttonRozepsat.Clicked += ButtonRozepsat_Clicked;
					buttonRozepsat.Enabled = (form.StavEditace == TypPraceSDatyEnum.Zalozeni
						|| form.StavEditace == TypPraceSDatyEnum.Oprava);
					buttonRozepsat.ForControl = proPrvek;
					items.Add(buttonRozepsat);
				}
			}

			return items;
		}

		private async void ButtonRozepsat_Clicked(object sender, EventArgs e)
		{
			if (sender is AXMenuItem menu)
			{
				AXForm form = menu.Form;
				if (form is FormData dForm && menu.ForControl is AXColumnsView cView)
				{
					if (cView.FocusedDataObject is MzdovaSlozka mzdovaSlozka)
					{
						// The first existing group only gates the action: if the document has no
						// groups, nothing is added.
						SkupinaMzdovehoDokladu novaKopieSkupiny = mzdovaSlozka.SkupinaDokladu.Doklad.Skupiny.FirstOrDefault();

						if (novaKopieSkupiny != null)
						{
							string clen = "Zamestnanec";
							if (clen != null)
							{
								SkupinaMzdovehoDokladu novaSKupina = new SkupinaMzdovehoDokladu(mzdovaSlozka.Session);

								// The new group uses the item's session and is put into the
								// document's groups before the form is asked to focus it.
								mzdovaSlozka.SkupinaDokladu.Doklad.Skupiny.Add(novaSKupina);
								await Task.Delay(100);
								dForm.ObjectMemberToBeFocused = clen;
								dForm.ObjectToBeFocused = novaSKupina;
							}
						}
					}
				}
			}
		}
	}
}
