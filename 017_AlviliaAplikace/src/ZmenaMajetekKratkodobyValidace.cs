/*
 * Registers a validator for ZmenaMajetekKratkodoby whose OnChanged only forwards to
 * DokladValidace, so it behaves exactly like the base validation.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	[AXProxyAttribute(typeof(ZmenaMajetekKratkodoby))]
	public class ZmenaMajetekKratkodobyValidace:DokladValidace<ZmenaMajetekKratkodoby>
	{
        public ZmenaMajetekKratkodobyValidace(AXSpace dataSpace) : base(dataSpace) { }

        public override void OnChanged(ZmenaMajetekKratkodoby data, IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);
		}
	}
}
