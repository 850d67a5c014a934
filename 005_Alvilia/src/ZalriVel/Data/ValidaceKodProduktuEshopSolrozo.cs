/*
 * Fills in a missing export name for eshop product codes of the DunlopEuro eshop, built from the
 * product's manufacturer and parameter values. The name is only written when the code has a
 * product, is marked for export and its Nazev is blank. All five of manufacturer and the profile,
 * width, height and diameter parameters must be non-blank. The li and si values are optional.
 */
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;
using Alvilia.Aplikace;
using System.Collections.ObjectModel;

namespace Alvilia.ZalriVel.Data
{
	[AXProxy(typeof(Aplikace.KodProduktuEshop))]
	public class ValidaceKodProduktuEshopSolrozo : Validace<KodProduktuEshop>
	{
		public ValidaceKodProduktuEshopSolrozo(AXSpace dataSpace) : base(dataSpace)
		{
		}

		public override void OnChanged(IAXObjectChangedEventArgs e)
		{
			base.OnChanged(e);
		}

		public override void OnChanged(KodProduktuEshop data, IAXObjectChangedEventArgs e)
		{
			if (data.Produkt != null && data.Exportovat)
			{
				if (data.Eshop?.Typ == EshopyEnum.DunlopEuro)
				{
					// Only a blank name is generated, so a name already entered is kept.
					if (string.IsNullOrWhiteSpace(data.Nazev))
					{
						var p = data.Produkt;
						var vyrobce = p.Vyrobce?.Nazev;
						// The variable names do not match the codes: sortiment holds the "profile"
						// parameter and profil holds "height".
						var sortiment =
							p.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "profile")?.Hodnota?.Trim();

						var sirka =
							p.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "width")?.Hodnota?.Trim();
						var profil =
							p.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "height")?.Hodnota?.Trim();
						var prumer =
							p.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "diameter")?.Hodnota?.Trim();

						var li =
							p.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "li")?.Hodnota?.Trim();
						var si =
							p.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "si")?.Hodnota?.Trim();
						if (!string.IsNullOrWhiteSpace(vyrobce) && !string.IsNullOrWhiteSpace(sortiment) && !string.IsNullOrWhiteSpace(sirka) && !string.IsNullOrWhiteSpace(profil) && !string.IsNullOrWhiteSpace(prumer))
						{
							// With vyrobce "M", profile "P", width 205, height 55, diameter 16, li
							// 91 and si V, this gives "M P 205/55 R16 91V"; a missing li or si
							// leaves nothing in its place.
							data.Nazev = $"{vyrobce} {sortiment} {sirka}/{profil} R{prumer} {li}{si}";
						}
					}
				}
			}
			// The base handler runs after the name has been filled in.
			base.OnChanged(data, e);
		}

		public override Collection<string> PropertiesToValidate
		{
			get
			{
				var z = base.PropertiesToValidate;
				// Adds Produkt and Exportovat, the inputs of the naming rule, to the base list.
				z.AddRange(
					"Produkt",
					"Exportovat"
				);
				return z;
			}
		}
	}
}
