/*
 * Makes copies of one order row that carries a serial-number series, creating a new series and a
 * new order row for each copy. PripravCisla derives the new numbers from the template series
 * number, and OverVolnaCisla rejects numbers already in use. Zkopiruj checks every precondition
 * before anything is created, then builds each series (with its parameters copied by
 * ZkopirujParametry) and a row filled by ZkopirujObchodniUdaje. If any step fails, it undoes
 * everything it created and rethrows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	public static partial class KopirovaniSeriiObjednavky
	{
		public const int MaximalniPocetKopii = 1000;

		/// <summary>
		/// Splits the number into a prefix and a trailing run of digits, then increments that run.
		/// For example, "AB0099" with pocet 2 gives "AB0100" and "AB0101". PadLeft keeps leading
		/// zeros but never truncates, so "X999" with pocet 1 gives "X1000".
		/// </summary>
		public static string[] PripravCisla(string vzor, int pocet)
		{
			if (pocet < 1 || pocet > MaximalniPocetKopii)
				throw new InvalidOperationException($"Počet nových kopií musí být od 1 do {MaximalniPocetKopii}.");
			if (string.IsNullOrWhiteSpace(vzor))
				throw new InvalidOperationException("Vzorová série nemá sériové číslo.");
			int delkaSuffixu = vzor.Length;
			while (delkaSuffixu > 0 && vzor[delkaSuffixu - 1] >= '0' && vzor[delkaSuffixu - 1] <= '9')
				delkaSuffixu--;
			string suffix = vzor.Substring(delkaSuffixu);
			long cislo;
			// With no trailing digits the suffix is empty and TryParse fails. NumberStyles.None
			// also rejects signs and spaces. The second check keeps cislo + pocet from overflowing
			// long.
			if (!long.TryParse(suffix, NumberStyles.None, CultureInfo.InvariantCulture, out cislo)
				|| cislo > long.MaxValue - pocet)
				throw new InvalidOperationException("Sériové číslo musí končit číslem, které lze zvýšit o zadaný počet kopií.");
			string prefix = vzor.Substring(0, delkaSuffixu);
			return Enumerable.Range(1, pocet)
				.Select(i => prefix + (cislo + i).ToString(CultureInfo.InvariantCulture).PadLeft(suffix.Length, '0'))
				.ToArray();
		}

		public static IReadOnlyList<PozadavekNaProdukt> Zkopiruj(PozadavekNaProdukt vzor, int pocet)
		{
			ObjednavkaDosla objednavka = vzor?.Doklad as ObjednavkaDosla;
			if (vzor == null || vzor.IsDeleted || objednavka == null)
				throw new InvalidOperationException("Vyberte řádek objednávky došlé.");
			DatovyProstor prostor = vzor.DatovyProstor;
			if (prostor == null || prostor.ReadOnly || !prostor.Editable)
				throw new InvalidOperationException("Série lze kopírovat pouze při pořizování nebo opravě objednávky.");
			if (vzor.Produkt == null || vzor.Serie == null || vzor.Serie.IsDeleted)
				throw new InvalidOperationException("Na vzorovém řádku vyplňte produkt a sérii.");
			if (vzor.Serie.Produkt != vzor.Produkt)
				throw new InvalidOperationException("Série nepatří produktu vzorového řádku.");
			// Each copy is one piece with its own series, so the template must be one piece too.
			if (vzor.Mnozstvi != 1 || vzor.PotvrzeneMnozstvi > 1 || vzor.Pozadovano > 1)
				throw new InvalidOperationException("Vzorový řádek musí představovat jeden kus (objednané množství 1).");
			if (vzor.RadekSady != null || vzor.Produkt.PolozkyVSade.Any())
				throw new InvalidOperationException("Kopírování sérií není určeno pro sady ani jejich komponenty.");
			if (vzor.Uzavreno || vzor.DodanoRadek != null || vzor.VyrobaRadek != null || vzor.ObjednanoRadek != null)
				throw new InvalidOperationException("Vyberte otevřený řádek bez návazné dodávky, výroby nebo objednávky dodavateli.");
			if (!vzor.HasUserRight(RightEnum.Create)
				|| prostor.GetIAXObjectRights(typeof(Serie))?.HasDataRight(RightEnum.Create) != true)
				throw new InvalidOperationException("Nemáte oprávnění vytvářet řádky objednávky nebo série.");

			// Numbers are prepared and checked before anything is created, so these failures leave
			// the space untouched.
			string[] cisla = PripravCisla(vzor.Serie.Cislo, pocet);
			OverVolnaCisla(vzor, cisla);

			// New rows continue after the highest number among non-deleted rows, or after 0 if
			// there are none. For example, if the highest is 7, three copies get 8, 9 and 10.
			int cisloRadku = objednavka.PozadavkyNaProdukt
				.Where(x => !x.IsDeleted)
				.Select(x => x.CisloRadku)
				.DefaultIfEmpty(0)
				.Max();
			if (cisloRadku > int.MaxValue - pocet)
				throw new InvalidOperationException("Nelze přidělit další čísla řádků objednávky.");

			// Snapshot of the loaded objects, so that a rollback can also drop new objects created
			// indirectly while building series and rows.
			var puvodniObjekty = new HashSet<IAXObject>(prostor.GetLoadedObjects().Cast<IAXObject>());
			var noveRadky = new List<PozadavekNaProdukt>();
			var noveSerie = new List<Serie>();
			try
			{
				foreach (string cislo in cisla)
				{
					var serie = new Serie(vzor.Session);
					noveSerie.Add(serie);
					serie.Produkt = vzor.Produkt;
					serie.Cislo = cislo;
					serie.Poznamka = vzor.Serie.Poznamka;
					ZkopirujParametry(vzor.Serie, serie);

					var radek = new PozadavekNaProdukt(vzor.Session);
					noveRadky.Add(radek);
					radek.Doklad = objednavka;
					ZkopirujObchodniUdaje(vzor, radek);
					radek.Serie = serie;
					radek.CisloRadku = ++cisloRadku;
					// ZkopirujObchodniUdaje may create the configuration, so it is linked to the
					// new series, product and row only afterwards.
					if (radek.Konfigurace != null)
					{
						radek.Konfigurace.Serie = serie;
						radek.Konfigurace.Produkt = radek.Produkt;
						radek.Konfigurace.Radek = radek;
					}
				}
				objednavka.PrepoctiDoklad();
				return noveRadky;
			}
			catch
			{
				// Rows are deleted before series, each in reverse creation order. Then any
				// still-loaded new objects absent from the snapshot are dropped, and the totals
				// are recomputed before the original exception is rethrown.
				foreach (PozadavekNaProdukt radek in noveRadky.AsEnumerable().Reverse())
					if (!radek.IsDeleted)
						radek.Delete();
				foreach (Serie serie in noveSerie.AsEnumerable().Reverse())
					if (!serie.IsDeleted)
						serie.Delete();
				var pridane = prostor.GetLoadedObjects().Cast<IAXObject>()
					.Where(x => ((IAXPersistentObject)x).IsNew && !puvodniObjekty.Contains(x))
					.ToList();
				prostor.DropObjects(pridane, false);
				objednavka.PrepoctiDoklad();
				throw;
			}
		}

		/// <summary>
		/// Throws when one of the numbers is already taken by a series of the template's product,
		/// saved or new in this space (series deleted in this space do not count).
		/// </summary>
		public static void OverVolnaCisla(PozadavekNaProdukt vzor, string[] cisla)
		{
			Produkt produkt = vzor.Produkt;
			// Saved series come from the database query and unsaved ones from the loaded objects.
			// Deleted ones are filtered after joining both sources, and Distinct removes a series
			// found in both.
			var obsazena = vzor.Session.Query<Serie>().Where(x => x.Produkt.Oid == produkt.Oid && cisla.Contains(x.Cislo)).ToList()
				.Concat(vzor.DatovyProstor.GetLoadedObjects().OfType<Serie>().Where(x => x.Produkt == produkt && cisla.Contains(x.Cislo)))
				.Where(x => !x.IsDeleted).Select(x => x.Cislo).Distinct().ToList();
			if (obsazena.Any())
				throw new InvalidOperationException($"Série {string.Join(", ", obsazena)} produktu {produkt} již existují.");
		}

		public static void ZkopirujParametry(Serie vzor, Serie cil)
		{
			if (vzor == null || cil == null || vzor == cil || vzor.Session != cil.Session)
				throw new ArgumentException("Parametry se kopírují mezi dvěma různými sériemi ve stejné session.");
			// The target's existing parameter values are deleted first, so the target ends with
			// exactly the template's values. Both collections are copied to arrays before any
			// change.
			var puvodni = vzor.HodnotyParametru.ToArray();
			cil.Session.Delete(cil.HodnotyParametru.ToArray());
			foreach (var vzorova in puvodni)
			{
				var parametr = new HodnotaParametruProduktu(cil.Session);
				parametr.Serie = cil;
				parametr.Parametr = vzorova.Parametr;
				parametr.Poradi = vzorova.Poradi;
				parametr.HodnotaText = vzorova.HodnotaText;
				parametr.HodnotaCislo = vzorova.HodnotaCislo;
				parametr.HodnotaVybrana = vzorova.HodnotaVybrana;
			}
		}

		private static void ZkopirujObchodniUdaje(PozadavekNaProdukt vzor, PozadavekNaProdukt cil)
		{
			cil.Strana = vzor.Strana;
			cil.Sklad = vzor.Sklad;
			cil.Produkt = vzor.Produkt;
			cil.Jednotka = vzor.Jednotka;
			cil.Jednotka2 = vzor.Jednotka2;
			cil.SkupinaDPH = vzor.SkupinaDPH;
			cil.PredmetPlneniDPH = vzor.PredmetPlneniDPH;
			cil.Stredisko = vzor.Stredisko;
			cil.Cinnost = vzor.Cinnost;
			cil.Stroj = vzor.Stroj;
			cil.Zakazka = vzor.Zakazka;
			cil.DatumDo = vzor.DatumDo;
			cil.Poznamka = vzor.Poznamka;
			cil.Text1 = vzor.Text1;
			cil.Text2 = vzor.Text2;
			cil.PevnaSleva = vzor.PevnaSleva;
			cil.Pozadovano = vzor.Pozadovano;
			// Quantity is fixed at 1, matching the one-piece template check.
			cil.Mnozstvi = 1;
			cil.PotvrzeneMnozstvi = vzor.PotvrzeneMnozstvi;
			// The target configuration mirrors the template: it is created and filled when the
			// template has one. VCiziMene is copied explicitly after ZkopirujSe. Any target
			// configuration is deleted when the template has none.
			if (vzor.Konfigurace != null)
			{
				if (cil.Konfigurace == null)
					cil.Konfigurace = new Konfigurace(cil.Session);
				vzor.Konfigurace.ZkopirujSe(cil.Konfigurace);
				cil.Konfigurace.VCiziMene = vzor.Konfigurace.VCiziMene;
			}
			else if (cil.Konfigurace != null)
			{
				cil.Konfigurace.Delete();
				cil.Konfigurace = null;
			}
			cil.CenaVynos = vzor.CenaVynos;
			cil.Sleva = vzor.Sleva;
			cil.Sleva2 = vzor.Sleva2;
			cil.CastkaVynos = vzor.CastkaVynos;
		}
	}
}
