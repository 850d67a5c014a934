/*
 * Binds metadata to TypSubjektu through AXProxy, adding no overrides to the base Metadata
 * behaviour.
 */
using Torravio.Framework;
using Alvilia.Aplikace;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(TypSubjektu))]
    public class TypSubjektuMetaData : Metadata<TypSubjektu>
    {
		#region DevRide - nasledujici kod do formy dodat nelze
		#endregion
	}
}
