/*
 * Sets the finder filter for ZpusobUhrady. A plain lookup shows only records with JePlatny true. A
 * lookup for BankovniUcet shows only records whose Subjekt.Oid equals that of
 * SupervisorKlasikCore.FirmaMajiteleLicence.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System.Data.Common;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(ZpusobUhrady))]
	public class ChovaniZpusobUhrady : ChovaniDatVAplikaci
	{
		public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
		{
			if (jakoClen == null)
			{
				info.Criteria &= new BinaryOperator("JePlatny", true);
			}
			if (jakoClen == "BankovniUcet")
			{
				CriteriaOperator criteria = new BinaryOperator("Subjekt.Oid", SupervisorKlasikCore.FirmaMajiteleLicence.Oid);
				// Assigned, not combined, so any criteria set before are dropped.
				info.Criteria = criteria;
			}
			base.NastavHledacek(info, zPrvku, jakoClen, data);
		}
	}
}
