/*
 * Task captioned for machine loans; requesting its form creates a new FormSestavaZapujckyStroje
 * each time.
 */
using Alvilia.Aplikace.Katalog.Ulohy;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
	/// <summary>
	/// Sestava přístrojů poskytnutých půjčovnou
	/// </summary>
	public class SestavaZapujckyStroje : Uloha
	{
		public SestavaZapujckyStroje()
		{
			Caption = "Zápůjčky stroje";
		}

		protected override object GetFormInternal()
		{
			return new FormSestavaZapujckyStroje();
		}
	}
}
