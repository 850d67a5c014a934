/*
 * After a receipt with a subject is inserted, that subject becomes the supplier of the series on
 * each line of kind "10" that has a series.
 */
using System.Linq;
using Torravio.Framework;
using Alvilia.Aplikace;

namespace Alvilia.ZalriVel.Data
{
	[AXProxy(typeof(Aplikace.Prijemka))]
	public class ValidacePrijemkaSolrozo : PrijemkaValidace
	{
		public ValidacePrijemkaSolrozo(AXSpace dataSpace) : base(dataSpace)
		{
		}
		
		public override void OnChanged(Aplikace.Prijemka data, IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);

			if (e.Reason == IAXObjectChangedReasonEnum.Inserted && data.Subjekt != null)
			{
				// doplňuje dodavatele pro sérii
				foreach (var r in data.PohybyProduktu.Where(x=>x.DP is { Kod: "10" } && x.Serie is not null))
				{
					// Any supplier already on the series is overwritten.
					r.Serie.Dodavatel = data.Subjekt;
				}
			}
		}
	}
}
