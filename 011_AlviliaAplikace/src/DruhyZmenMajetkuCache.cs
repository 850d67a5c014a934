/*
 * Holds five kinds of asset change as init-only properties, so they are set once in an object
 * initializer and then only read.
 */
namespace Alvilia.Aplikace
{
	public class DruhyZmenMajetkuCache
	{
		#region Poradi

		public DruhZmenyMajetku Porizeni { get; init; }

		#endregion

		public DruhZmenyMajetku PorizeniKorekceDan { get; init; }

		#region Zhodnoceni

		public DruhZmenyMajetku Zhodnoceni  { get; init; }

		#endregion

		#region Odpisy

		public DruhZmenyMajetku PocDanOdpisy  { get; init; }
		public DruhZmenyMajetku PocUctOdpisy  { get; init; }

		#endregion

	}
}
