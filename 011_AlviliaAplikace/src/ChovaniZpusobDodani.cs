/*
 * Narrows the finder for ZpusobDodani: with no member given, the existing criteria are combined
 * with JePlatny = true before the base setup runs.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(ZpusobDodani))]
	public class ChovaniZpusobDodani : ChovaniDatVAplikaci
	{
		public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
		{
			if (jakoClen == null)
			{
				info.Criteria &= new BinaryOperator("JePlatny", true);
			}
			base.NastavHledacek(info, zPrvku, jakoClen, data);
		}
	}
}
