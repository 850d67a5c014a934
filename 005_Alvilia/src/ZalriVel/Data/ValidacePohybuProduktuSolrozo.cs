/*
 * When a movement's product changes, a movement of kind "10" whose product code starts with "30"
 * is switched to kind "33". The base handler runs first.
 */
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;
using Alvilia.Aplikace;

namespace Alvilia.ZalriVel.Data
{
	[AXProxy(typeof(Aplikace.PohybProduktu))]
	public class ValidacePohybuProduktuSolrozo : PohybyProduktuValidace
	{
		public ValidacePohybuProduktuSolrozo(AXSpace dataSpace) : base(dataSpace)
		{
		}
		
		protected override bool vypocetKoeficientuSadyPodleProdejniCeny => true;

		public override void OnChanged(PohybProduktu data, IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);

			if (e.IsPropertyChanged(nameof(data.Produkt)))
			{
				if (data.DP?.Kod == "10")
				{
					if (data.Produkt?.Kod?.StartsWith("30") == true)
					{
						// If no kind with code "33" exists, the movement keeps kind "10".
						var dp = data.Session.Query<DruhPohybuMaterialu>().FirstOrDefault(x => x.Kod == "33");
						if (dp != null)
						{
							data.DP = dp;
						}
					}
				}
			}
		}
	}
}
