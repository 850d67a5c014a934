/*
 * Empty metadata class bound to SkupinaDPH through AXProxy.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(SkupinaDPH))]
	class SkupinaDPHMetadata : Metadata<SkupinaDPH>
	{
	}
}
