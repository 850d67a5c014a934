/*
 * When an issue-to-receipt link is inserted, a receipt document with no subject takes the subject
 * of the issuing warehouse.
 */
using Torravio.Framework;
using Alvilia.Aplikace;
using System.Collections.ObjectModel;

namespace Alvilia.ZalriVel.Data
{
	[AXProxy(typeof(Aplikace.VazbaRadkuPrevodky))]
	public class ValidaceVazbyPohybuProduktuSolrozo : Validace<VazbaRadkuPrevodky>
	{
		public ValidaceVazbyPohybuProduktuSolrozo(AXSpace dataSpace) : base(dataSpace)
		{
		}

		public override void OnChanged(VazbaRadkuPrevodky data, IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);

			switch (e.Reason)
			{
				case IAXObjectChangedReasonEnum.Inserted:

					if (data.Vydej != null && data.Prijem != null)
					{
						// A subject already set on the receipt's document is never replaced.
						if (data.Prijem.Doklad != null && data.Prijem.Doklad.Subjekt == null)
						{
							//přemapování subjektu pro upgrade, protože se první rychlý naskladnění nedělo na subjekt
							
							data.Prijem.Doklad.Subjekt = data.Vydej.Sklad?.Subjekt;
							// If the warehouse or its subject is null, both the subject and the
							// name stay null.
							data.Prijem.Doklad.PravniSubjektJmeno = data.Vydej.Sklad?.Subjekt?.ThisString;
						}
					}
					break;
			}
		}

		public override Collection<string> PropertiesToValidate
		{
			// Builds a new list holding only Vydej and Prijem instead of extending the base list.
			get { return new Collection<string> { "Vydej", "Prijem" }; }
		}
	}
}
