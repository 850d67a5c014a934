/*
 * Turns the debit (MD) and credit (Dal) turnovers of the profit-and-loss report into finished
 * rows. Each row gets cost, revenue and balance columns for the month, for the whole period, and
 * for the part of the period before that month. PrevodRadkuStroje handles rows grouped by machine.
 * VariabilniSymbolyDokladu handles rows per document and also adds the document's variable symbol,
 * looked up in four dictionaries keyed by document id. Cost columns are filled only for result
 * type Naklad or Naklady and revenue columns only for Vynos or Vynosy; other types get zero there
 * but keep the signed balance.
 */
using Torravio.Graphics;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using DevExpress.Xpo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace.Katalog.Ulohy;

public partial class FormSestavaVysledovky : Alvilia.Aplikace.Forms.FormSestavaTyp2<UcetniZapis>
{
	private sealed partial class PrevodRadkuStroje
	{
		/// <summary>
		/// Copies the machine and account fields unchanged, then appends the derived columns in a
		/// fixed order: month MD, Dal, cost, revenue and balance; the same five for the period;
		/// then the same five for the earlier months. The arguments are positional, so their order
		/// must follow the result type's constructor.
		/// </summary>
		internal global::aav<int, string, string, int, string, string, string, string, string, TypUctuEnum, TypVysledkovehoUctuEnum, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal> SpocitejRadek(global::aau<int, string, string, int, string, string, string, string, string, TypUctuEnum, TypVysledkovehoUctuEnum, decimal, decimal, decimal, decimal, decimal, decimal> radek)
		{
			// Example for a Naklad account with month MD 100 and Dal 30: cost is 70, revenue 0 and
			// balance 30 − 100 = −70. With period MD 500 and Dal 120, the earlier-months MD is
			// 400, Dal is 90 and cost is 310.
			return new global::aav<int, string, string, int, string, string, string, string, string, TypUctuEnum, TypVysledkovehoUctuEnum, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal>(radek.StrojOid, radek.StrojKod, radek.StrojNazev, radek.UcetOid, radek.UcetKod, radek.UcetNazev, radek.SUKod, radek.SkupinaKod, radek.SkupinaNazev, radek.UcetTyp, radek.UcetTypVysledku, radek.ObratMDMesic, radek.ObratDalMesic, (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Naklad || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Naklady) ? (radek.ObratMDMesic - radek.ObratDalMesic) : 0, (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vynos || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vynosy) ? (radek.ObratDalMesic - radek.ObratMDMesic) : 0, radek.ObratDalMesic - radek.ObratMDMesic, radek.ObratMDObdobi, radek.ObratDalObdobi, (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Naklad || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Naklady) ? (radek.ObratMDObdobi - radek.ObratDalObdobi) : 0, (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vynos || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vynosy) ? (radek.ObratDalObdobi - radek.ObratMDObdobi) : 0, radek.ObratDalObdobi - radek.ObratMDObdobi, radek.ObratMDObdobi - radek.ObratMDMesic, radek.ObratDalObdobi - radek.ObratDalMesic, (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Naklad || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Naklady) ? ((radek.ObratMDObdobi - radek.ObratMDMesic) - (radek.ObratDalObdobi - radek.ObratDalMesic)) : 0, (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vynos || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vynosy) ? (-(radek.ObratMDObdobi - radek.ObratMDMesic) + (radek.ObratDalObdobi - radek.ObratDalMesic)) : 0, ((radek.ObratDalObdobi - radek.ObratDalMesic) - (radek.ObratMDObdobi - radek.ObratMDMesic)));
		}
	}

	/// <summary>
	/// Groups a year object id with a from month and a to month; it holds no logic of its own.
	/// </summary>
	private sealed class ParametryObdobi
	{
		public int rokOid;
		public int mesicDo;
		public int mesicOd;
	}

	private sealed class VariabilniSymbolyDokladu
	{
		/// <summary>
		/// Each dictionary maps a document id to an entry that carries a variable symbol.
		/// SpocitejRadek reads them in the order FD, FV, ZD, ZV, so any dictionary it reaches must
		/// be assigned before the call, or TryGetValue on a null field throws.
		/// </summary>
		public Dictionary<int, global::aaj<int, string>> queryFD;
		public Dictionary<int, global::aaj<int, string>> queryFV;
		public Dictionary<int, global::aaj<int, string>> queryZD;
		public Dictionary<int, global::aaj<int, string>> queryZV;

		/// <summary>
		/// Uses the same column layout as the machine variant. The rows carry document, date, note,
		/// subject, centre and activity fields, and the document id and its variable symbol are
		/// appended last.
		/// </summary>
		internal global::aak<string, DateTime, string, string, int, string, string, int, string, string, int, string, string, string, string, string, TypUctuEnum, TypVysledkovehoUctuEnum, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, int, string> SpocitejRadek(global::aai<string, string, DateTime, string, int, string, string, int, string, string, int, string, string, string, string, string, TypUctuEnum, TypVysledkovehoUctuEnum, decimal, decimal, decimal, decimal, decimal, int> radek)
		{
			// Naklad and Naklady both count as cost, and Vynos and Vynosy as revenue. An account
			// in neither set gets zero in both columns.
			bool jeNaklad = radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Naklad || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Naklady;
			bool jeVynos = radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vynos || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vynosy;

			// Both sign orientations are kept. MD−Dal feeds the cost columns and Dal−MD feeds the
			// revenue and balance columns, so a revenue account with Dal 200 and MD 50 shows 150
			// as both revenue and balance.
			decimal saldoMesicMD = radek.ObratMDMesic - radek.ObratDalMesic;
			decimal saldoMesicDal = radek.ObratDalMesic - radek.ObratMDMesic;
			decimal saldoObdobiMD = radek.ObratMDObdobi - radek.ObratDalObdobi;
			decimal saldoObdobiDal = radek.ObratDalObdobi - radek.ObratMDObdobi;
			// Period turnovers include the selected month, so subtracting the month leaves the
			// earlier months of the period; for example, period MD 500 minus month MD 100 gives
			// 400.
			decimal obratMDPredchozi = radek.ObratMDObdobi - radek.ObratMDMesic;
			decimal obratDalPredchozi = radek.ObratDalObdobi - radek.ObratDalMesic;

			// The first dictionary holding the id wins: FD beats FV, FV beats ZD, and ZD beats ZV.
			// Later dictionaries are not queried after a hit. A document found in none gets a null
			// symbol.
			string variabilniSymbol = queryFD.TryGetValue(radek.DokladOid, out var fakturaDoslaSymbol) ? fakturaDoslaSymbol.VariabilniSymbol
				: queryFV.TryGetValue(radek.DokladOid, out var fakturaVydanaSymbol) ? fakturaVydanaSymbol.VariabilniSymbol
				: queryZD.TryGetValue(radek.DokladOid, out var zalohaDoslaSymbol) ? zalohaDoslaSymbol.VariabilniSymbol
				: queryZV.TryGetValue(radek.DokladOid, out var zalohaVydanaSymbol) ? zalohaVydanaSymbol.VariabilniSymbol
				: null;

			// Earlier-months cost is MD−Dal and revenue is Dal−MD, matching the signs used for the
			// month and period columns.
			return new global::aak<string, DateTime, string, string, int, string, string, int, string, string, int, string, string, string, string, string, TypUctuEnum, TypVysledkovehoUctuEnum, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, decimal, int, string>(
				radek.Doklad, radek.Datum, radek.Poznamka, radek.Subjekt,
				radek.StrediskoOid, radek.StrediskoKod, radek.StrediskoNazev,
				radek.CinnostOid, radek.CinnostKod, radek.CinnostNazev,
				radek.UcetOid, radek.UcetKod, radek.UcetNazev, radek.SUKod, radek.SkupinaKod, radek.SkupinaNazev,
				radek.UcetTyp, radek.UcetTypVysledku,
				radek.ObratMDMesic, radek.ObratDalMesic,
				jeNaklad ? saldoMesicMD : 0,
				jeVynos ? saldoMesicDal : 0,
				saldoMesicDal,
				radek.ObratMDObdobi, radek.ObratDalObdobi,
				jeNaklad ? saldoObdobiMD : 0,
				jeVynos ? saldoObdobiDal : 0,
				saldoObdobiDal,
				obratMDPredchozi, obratDalPredchozi,
				jeNaklad ? (obratMDPredchozi - obratDalPredchozi) : 0,
				jeVynos ? (-obratMDPredchozi + obratDalPredchozi) : 0,
				obratDalPredchozi - obratMDPredchozi,
				radek.DokladOid,
				variabilniSymbol);
		}
	}
}
