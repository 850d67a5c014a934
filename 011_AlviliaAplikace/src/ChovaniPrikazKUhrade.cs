/*
 * Limits the bank account lookup on payment orders to the licence owner's own accounts.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(PrikazKUhrade))]
	public class ChovaniPrikazKUhrade : ChovaniDokladu
	{
		public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
		{
			if (jakoClen == nameof(PrikazKUhrade.BankovniUcet))
			{
				// Accounts flagged Nenabizet are excluded and the list is sorted by Poradi; other
				// members get only the base setup.
				info.Criteria = new BinaryOperator($"{nameof(Doklad.Subjekt)}.{nameof(DatovyObjekt.Oid)}", SupervisorKlasikCore.FirmaMajiteleLicence?.Oid) & !new BinaryOperator("Nenabizet", true);
				info.KdeRadit = "Poradi";
			}

			base.NastavHledacek(info, zPrvku, jakoClen, data);
		}
	}
}
