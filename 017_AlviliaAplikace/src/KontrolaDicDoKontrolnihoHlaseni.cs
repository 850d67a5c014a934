/*
 * Plain data types for checking the DIC values found in report rows. OvereniDicKontrolnihoHlaseni
 * is an immutable outcome, a state plus a reason, that can be built only through its four factory
 * methods. ZaznamKontrolyDicKontrolnihoHlaseni carries one row to be checked, and
 * ProblemKontrolyDicKontrolnihoHlaseni one reported problem laid out for display.
 * VysledekKontrolyDicKontrolnihoHlaseni holds the totals and the problem list; none of these types
 * computes anything itself.
 */
using Torravio.Framework;
using Torravio.Shared;
using Torravio.Shared.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;

namespace Alvilia.Aplikace
{
	public sealed class OvereniDicKontrolnihoHlaseni
	{
		/// <summary>
		/// Private, so every instance comes from a factory that pairs a state with its reason.
		/// </summary>
		private OvereniDicKontrolnihoHlaseni(
			StavKontrolyDicKontrolnihoHlaseni stav,
			string duvod)
		{
			Stav = stav;
			Duvod = duvod;
		}

		public StavKontrolyDicKontrolnihoHlaseni Stav { get; }

		public string Duvod { get; }

		/// <summary>
		/// The only outcome whose Duvod is null; the other three store the caller's reason
		/// unchanged.
		/// </summary>
		public static OvereniDicKontrolnihoHlaseni Platne()
		{
			return new OvereniDicKontrolnihoHlaseni(
				StavKontrolyDicKontrolnihoHlaseni.Platne,
				null);
		}

		public static OvereniDicKontrolnihoHlaseni Neplatne(string duvod)
		{
			return new OvereniDicKontrolnihoHlaseni(
				StavKontrolyDicKontrolnihoHlaseni.Neplatne,
				duvod);
		}

		public static OvereniDicKontrolnihoHlaseni Upozorneni(string duvod)
		{
			return new OvereniDicKontrolnihoHlaseni(
				StavKontrolyDicKontrolnihoHlaseni.Upozorneni,
				duvod);
		}

		public static OvereniDicKontrolnihoHlaseni Neovereno(string duvod)
		{
			return new OvereniDicKontrolnihoHlaseni(
				StavKontrolyDicKontrolnihoHlaseni.Neovereno,
				duvod);
		}
	}

	public sealed class ZaznamKontrolyDicKontrolnihoHlaseni
	{
		public string Sekce { get; set; }
		public int CisloRadku { get; set; }
		public string DokladThisString { get; set; }
		public int? DokladOid { get; set; }
		public Type TypDokladu { get; set; }
		public string EvidencniCisloDokladu { get; set; }
		public string Dic { get; set; }
	}
	
	public sealed class ProblemKontrolyDicKontrolnihoHlaseni
	{
		/// <summary>
		/// DisplayName supplies the column captions. The Browsable(false) members below keep the
		/// raw state and the document identity available to code but hide them from property-based
		/// views.
		/// </summary>
		[DisplayName("Stav")]
		public string Stav { get; set; }

		[DisplayName("Sekce KH")]
		public string Sekce { get; set; }

		[DisplayName("Řádek")]
		public int CisloRadku { get; set; }

		[DisplayName("Doklad TORRAVIO")]
		public string DokladThisString { get; set; }

		[DisplayName("Evidenční číslo dokladu")]
		public string EvidencniCisloDokladu { get; set; }

		[DisplayName("DIČ")]
		public string Dic { get; set; }

		[DisplayName("Důvod")]
		public string Duvod { get; set; }

		[Browsable(false)]
		public StavKontrolyDicKontrolnihoHlaseni TypProblemu { get; set; }

		[Browsable(false)]
		public int? DokladOid { get; set; }

		[Browsable(false)]
		public Type TypDokladu { get; set; }
	}

	/// <summary>
	/// The counts are set by whoever builds the result; nothing here keeps them consistent with
	/// Problemy.
	/// </summary>
	public sealed class VysledekKontrolyDicKontrolnihoHlaseni
	{
		public int PocetZaznamu { get; set; }

		public int PocetUnikatnichDic { get; set; }

		public int PocetDicBezProblemu { get; set; }

		public int PocetProblematickychDic { get; set; }

		public int PocetNeoverenychDic { get; set; }

		public IReadOnlyList<ProblemKontrolyDicKontrolnihoHlaseni> Problemy { get; set; }
	}
}
