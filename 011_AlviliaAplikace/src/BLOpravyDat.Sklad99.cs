/*
 * Builds one transfer document that offsets warehouse 99's product balances against other
 * warehouses holding opposite-signed balances, as of the cut-off date in keDni. It sums each
 * product's movements in warehouse 99, then sums that product's balance in every other warehouse
 * and adds issue movements from 99 until the 99 balance reaches zero. All work shares one
 * DatovyProstor unit of work, which is saved once at the end.
 */
using System;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;
namespace Alvilia.Aplikace;
public partial class BLOpravyDat
{
	[GodFunction]
	public static void OpravaSklad99SolrozoOld()
	{
		using var uow = new DatovyProstor();
		var oidPrevodky = SupervisorKlasikCore.DejKlicDataInfa(typeof(Prevodka));
		var keDni = new DateTime(2017, 12, 31);
		// Without this series no document can be created, so the method stops with a message.
		var prRada = uow.Query<RadaDokladu>().FirstOrDefault(x => x.UcetniRok.Rok == "17" && x.TypDokladu.Oid == oidPrevodky && x.Rada == "R1");
		if (prRada == null)
		{
			SupervisorCore.ShowDialogMessage("Nenalezena řada");
			return;
		}
		var prevodka = Doklad.Poridit(prRada, null) as Prevodka;
		if(prevodka == null)
		{
			SupervisorCore.ShowDialogMessage("Nevytvořena převodka");
			return;
		}
		prevodka.Datum = keDni;
		var sklad99 = uow.Query<Sklad>().FirstOrDefault(x => x.Kod == "99");
		var druh = uow.Query<DruhPohybuMaterialu>().FirstOrDefault(x => x.Kod == "80");
		var provedeno = "";
		int pocetPolozek = 0;
		// Movements whose Strana is 1 add their quantity and all others subtract it, so each group
		// yields a signed balance; products already at zero are skipped.
		var karty = uow.Query<PohybProduktu>()
			.Where(p => p.Sklad.Kod == "99" && p.Doklad.Datum.Date <= keDni)
			.GroupBy(p => p.Produkt.Oid)
			.Select(g => new
			{
				PolozkaOid = g.Key,
				PolozkaKod = g.Max(x => x.Produkt.Kod),
				PolozkaNazev = g.Max(x => x.Produkt.Nazev),
				JednotkaKod = g.Max(x => x.Produkt.Jednotka.Kod),
				MSKod = g.Max(x => x.Produkt.MS.Kod),
				MSNazev = g.Max(x => x.Produkt.MS.Nazev),
				Mnozstvi = g.Sum(x => (int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi)
			})
			.Where(g => g.Mnozstvi != 0);
		foreach (var karta in karty)
		{
			pocetPolozek++;
			var zustatkySkladu = uow.Query<PohybProduktu>()
				.Where(p => p.Produkt.Oid == karta.PolozkaOid && p.Doklad.Datum.Date <= keDni && p.Sklad.Oid != sklad99.Oid)
				.GroupBy(p => p.Sklad)
				.Select(g => new
				{
					sklad = g.Key,
					zustatek = g.Sum(x => (int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi),
				});
			var kolik = karta.Mnozstvi;
			var produkt = uow.Query<Produkt>().FirstOrDefault(x => x.Oid == karta.PolozkaOid);
			// Ascending order visits the most negative balances first, e.g. 99 holds 10 and B is
			// -8, A is -4: B takes min(8,10)=8 leaving 2, then A takes min(4,2)=2 leaving 0.
			foreach (var zustatekSkladu in zustatkySkladu.Where(x => x.zustatek != 0).OrderBy(x => x.zustatek))
			{
				double mnozstvi = 0;
				// Only warehouses whose sign is opposite to the remaining 99 balance receive
				// anything; same-signed ones keep mnozstvi at 0.
				if (kolik > 0 && zustatekSkladu.zustatek < 0)
				{
					mnozstvi = Math.Min(-zustatekSkladu.zustatek, kolik);
					kolik = kolik - mnozstvi;
				}
				else if (kolik < 0 && zustatekSkladu.zustatek > 0)
				{
					// For a negative 99 balance of -6 against D at 4, max(-4,-6)=-4 leaves -2, so
					// the movement quantity is negative.
					mnozstvi = Math.Max(-zustatekSkladu.zustatek, kolik);
					kolik = kolik - mnozstvi;
				}
				if (mnozstvi != 0)
				{
					var pohyb = new PohybProduktu(uow);
					prevodka.PohybyProduktu.Add(pohyb);
					pohyb.Strana = DruhPrijemVydejEnum.Výdej;
					pohyb.DP = druh;
					pohyb.Sklad = sklad99;
					pohyb.Produkt = produkt;
					pohyb.NaSklad = zustatekSkladu.sklad;
					pohyb.Mnozstvi = mnozstvi;
				}
				if (kolik == 0) break;
			}

		}
		// On a failed save, the exception is logged and the validation errors are added to
		// provedeno before Prerusit is called.
		if (uow.Save(true) == false)
		{
			if (uow.Exception != null)
			{
				SupervisorCore.LogException(uow.Exception);
			}
			provedeno += uow.GetValidationErrors();
			uow.Prerusit(false);
		}
	}
}
