/*
 * Fills the summary part of a monthly payroll report form. NactiSouhrnUdaje sums the month's
 * payroll-sheet rows into Souhrn.DanUdajeMesic, then NactiSouhrnUdajeRok fills Souhrn.DanUdajeRok
 * from the prior year's annual settlement records of employees chosen by
 * DejOidyZamestnancuSRocnimZuctovanimVeMzde, and finally ZmenaDatSouhrn is called. Separately,
 * aktualizujControlsPojistne copies the totals held in Soucty into text controls, and
 * DejObjektPopisu bundles company data, the period, Soucty, Hlavicka and ZamestnanciSeSlevou into
 * one object for the report.
 */
using Torravio.Framework;
using Torravio.Framework.Core;
using DevExpress.Spreadsheet;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
	public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
	{
        #region private methods

        /// <summary>
        /// Does nothing while Soucty is null, so the controls keep whatever values they had before.
        /// </summary>
        private void aktualizujControlsPojistne()
		{
			if (Soucty != null)
			{
				txtZaklad.Data = Soucty.UhrnZakladu;
				txtPojistneFirma.Data = Soucty.VysePojistnehoZaZamestnavatele;
				txtPojistneZamestnanec.Data = Soucty.VysePojistnehoZaZamestnance;

				txtSleva5Zaklad.Data = Soucty.UhrnZakladuSeSlevou;
				txtSleva5Castka.Data = Math.Abs(Soucty.CelkemSleva);
				txtSleva5Pocet.Data = Soucty.PocetPojistencuSeSlevou;

				txtSlevaDuchZaklad2.Data = Soucty.UhrnZakladuSeSlevouDuchodce;
				txtSlevaDuchCastka.Data = Math.Abs(Soucty.UhrnPojistnehSlevaDUchodce);
				txtSlevaDuchPocet.Data = Soucty.PocetPojistencuSlevaDuchodce;

				// Discounts are subtracted as absolute values, so their stored sign does not
				// matter; e.g. 10000 employer plus 4000 employee with discounts -500 and -300
				// gives 13200.
				txtPojistneCelkem.Data = Soucty.VysePojistnehoZaZamestnavatele + Soucty.VysePojistnehoZaZamestnance - Math.Abs(Soucty.CelkemSleva) - Math.Abs(Soucty.UhrnPojistnehSlevaDUchodce);

			}
		}

		private void NactiSouhrnUdaje()
		{
			// The query is deferred; the ToList below fetches row number and value once, and both
			// sums then filter that in-memory list.
			var mzdoveListy = DatovyProstor.Session.Query<ZamestnanecMzdovyList>()
				.Where(zml => zml.Rok == rok && zml.Mesic == mesic);

			var radkyMesice = mzdoveListy.Select(zml => new
			{ 
				Radek = zml.RadekML.CisloRadku, 
				Hodnota = zml.Hodnota
			})
			.ToList();
			// Sečtení hodnot pro dani za mesic
			Souhrn.DanUdajeMesic.DanZalohaPoSleve = radkyMesice.Where(x => x.Radek == 145)
				.Sum(x => x.Hodnota);
			
			// Stored as an absolute value; when no row matches, Sum gives 0.
			Souhrn.DanUdajeMesic.DanBonus = Math.Abs(radkyMesice.Where(x => x.Radek == 146)
				.Sum(x => x.Hodnota));

			NactiSouhrnUdajeRok();

			ZmenaDatSouhrn();
		}


		private void NactiSouhrnUdajeRok()
		{
			// Reset first so that every early return leaves the yearly data empty and excluded
			// from the report.
			Souhrn.DanUdajeRok.DanPreplatek = null;
			Souhrn.DanUdajeRok.DanBonusDoplatek = null;
			Souhrn.DanUdajeRok.ZahrnoutDoHlaseni = false;

			// Only months 1 to 3 read the previous year's settlement.
			if (mesic > 3) // nebude se zobrazovat
				return;

			int zaRok = rok - 1;

			List<int> oidyZamestnancuSRocnimZuctovanim = DejOidyZamestnancuSRocnimZuctovanimVeMzde(rok, mesic);

			if (!oidyZamestnancuSRocnimZuctovanim.Any())
				return;

			var rokoveZaznamy = DatovyProstor.Session.Query<ZamestnanecRok>()
				.Where(x => x.Rok == zaRok && x.PozadujeRocniZuctovani
						&& oidyZamestnancuSRocnimZuctovanim.Contains(x.Zamestnanec.Oid))
				.ToList();

			// Filtered in memory: keeps records where RZD_uzavreno is true or RZD_datum_vypoctu or
			// RZD_zuctovano_kedni has a value.
			rokoveZaznamy = rokoveZaznamy.Where(x => x.RZD_uzavreno ||
				x.RZD_datum_vypoctu != null ||
				x.RZD_zuctovano_kedni != null).ToList();

			if (!rokoveZaznamy.Any())
				return;

			// Per record, RZD_rozdilnadani is used when RZD_jedanovezvyhodneni is true, otherwise
			// RZD_preplateknedoplatek.
			Souhrn.DanUdajeRok.DanPreplatek = rokoveZaznamy.Sum(x => x.RZD_jedanovezvyhodneni ? x.RZD_rozdilnadani : x.RZD_preplateknedoplatek);
			Souhrn.DanUdajeRok.DanBonusDoplatek = rokoveZaznamy.Sum(x => x.RZD_rozdilnabonusu);
			Souhrn.DanUdajeRok.ZahrnoutDoHlaseni = true;
		}

		/// <summary>
		/// Returns distinct employee Oids with a pay component of kind 507 or 508 in the given
		/// month, minus those who already had one earlier in the same year; e.g. A and B in March
		/// with A also in February gives only B.
		/// </summary>
		private List<int> DejOidyZamestnancuSRocnimZuctovanimVeMzde(int rokMzdy, int mesicMzdy)
		{
			var oidyZAktualniMesic = DatovyProstor.Session.Query<MzdovaSlozka>()
				.Where(x => x.SkupinaDokladu.Doklad.Rok == rokMzdy && 
							x.SkupinaDokladu.Doklad.Mesic == mesicMzdy &&
							x.DruhMzdy != null && (x.DruhMzdy.Kod == "507" || x.DruhMzdy.Kod == "508"))
				.Select(x => x.SkupinaDokladu.Zamestnanec.Oid).Distinct().ToList();

			if (mesicMzdy <= 1 || !oidyZAktualniMesic.Any()) // Pokud je to leden nebo nejsou žádné OID vrať výsledek pouze za aktuální měsíc
				return oidyZAktualniMesic;

			var oidyZDrivejsichMesicu = DatovyProstor.Session.Query<MzdovaSlozka>()
				.Where(x => x.SkupinaDokladu.Doklad.Rok == rokMzdy && 
							x.SkupinaDokladu.Doklad.Mesic >= 1 && x.SkupinaDokladu.Doklad.Mesic < mesicMzdy &&
							x.DruhMzdy != null && (x.DruhMzdy.Kod == "507" || x.DruhMzdy.Kod == "508") &&
							oidyZAktualniMesic.Contains(x.SkupinaDokladu.Zamestnanec.Oid))
				.Select(x => x.SkupinaDokladu.Zamestnanec.Oid).Distinct().ToList();

			if (!oidyZDrivejsichMesicu.Any()) // Pokud nejsou ve stejném roce žádné předchozí měsíce záznamy tato kontrola se přeskakuje
				return oidyZAktualniMesic;

			// Z aktualnich odstranime ty co se na záznamech vyskytuji již dříve t.j. nemají nárok na Daňové bonusy
			return oidyZAktualniMesic.Where(x => !oidyZDrivejsichMesicu.Contains(x)).ToList();
        }
		#endregion private methods

		#region kod plneni reportu

		/// <summary>
		/// The anonymous object's property names become the report's field names; mesic and rok are
		/// passed as strings.
		/// </summary>
		public override object DejObjektPopisu()
		{
			return new { parametry = this.DejPopisCriteria(), Company_Name, Company_ID, Company_VS, Company_Street, Company_Street_Number, Company_City, Company_Postal_Code, Company_Country, mesic = mesic.ToString(), rok = rok.ToString(), Soucty, Hlavicka, ZamestnanciSeSlevou };
		}

		#endregion
	}
}
