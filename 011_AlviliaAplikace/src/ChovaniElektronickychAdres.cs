/*
 * A string payload is handed to SupervisorCore.SendEmail as the email text; any other payload gets
 * the inherited contact handling.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(ElektronickaAdresa))]
	public class ChovaniElektronickychAdres : ChovaniKontaktu
	{
		public override void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
		{
			if (data is string textEmailu)
			{
				SupervisorCore.SendEmail(textEmailu, null, null);
				return;
			}
			base.OdskocZDat(data, jakodClen, dat, zPrvku);
		}
	}
}
