/*
 * Opens a finder over Vydejka records and, when the signed-in role has a Stredisko, narrows it to
 * records with a product movement into a warehouse of that Stredisko whose
 * VazbaNaPrimovyDokladString is null. Otherwise the base filter applies. When a value comes back
 * from a FormDoklad holding a ServisniZakazka, the keys of the selected rows are collected as
 * ints.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Model;
using Alvilia.Aplikace.Forms;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
	[AXProxy]
	public class AkceNacteniPrevodkyDoServisniZakazky : AkceOtevreniHledacku
	{
		public AkceNacteniPrevodkyDoServisniZakazky()
		{
			TypDat = typeof(Vydejka);
		}

		public override CriteriaOperator DejFiltrHledacku()
		{
			var stredisko = Role.RolePrihlasenehouzivatele.Stredisko;
			if (stredisko != null)
			{
				int oid = stredisko.Oid;
				// The int Oid is written straight into the criteria text, so Oid 7 gives the
				// condition NaSklad.Stredisko.Oid = 7.
				return CriteriaOperator.Parse($"PohybyProduktu[NaSklad.Stredisko.Oid = {oid} and VazbaNaPrimovyDokladString is null].exists()");
			}
			return base.DejFiltrHledacku();
		}

		public override void PredejVyhledanouHodnotu(object hodnota)
		{
			ServisniZakazka servisniZakazka = null;

			// The target contract is taken from the form that opened the finder, not from the
			// value passed in.
			if (Creator.Form is FormDoklad formDoklad && formDoklad.Data is ServisniZakazka sz)
			{
				servisniZakazka = sz;
			}

			if (servisniZakazka != null && InteractingObject is IAXDataSelectionProvider provider)
			{
				var vybraneOidy = new List<int>();
				foreach (var prvek in provider.SelectedDataObjects)
				{
					vybraneOidy.Add((int)prvek.Key);
				}

				int pocet = vybraneOidy.Count;
			}
		}
	}
}
