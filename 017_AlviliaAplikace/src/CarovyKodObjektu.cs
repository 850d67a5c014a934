/*
 * Stores barcode records that link a code string and its kind to a product, a series or a product
 * package. It also holds the static helpers that resolve scanned input to those objects, and that
 * generate and maintain the codes. Every lookup normalises the scan the same way. It trims the
 * scan, widens a 12-character code with a leading zero and lets DejPlatnyEAN append a check digit
 * to shorter input. It also derives the bare number without leading zeros or check digit, then
 * queries all three forms ordered by Druh. GenerujEAN hands out internal codes from a per-prefix
 * PosledniEAN counter, and the bulk routines write each code onto its owner and as a
 * CarovyKodObjektu row.
 */
using System;
using DevExpress.Xpo;
using Torravio.Framework;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
	[DataInfo("Čárový kód objektu")]
	public class CarovyKodObjektu : DatovyObjekt
	{
		/// <summary>
		/// Druhy čárových kódů
		/// </summary>
		public enum DruhCarovehoKoduEnum
		{
			/// <summary>
			/// Declaration order matters because lookups sort by Druh: InterniCarovyKod (0) rows
			/// win over EAN (1), and so on down to DodavatelskyKod (4).
			/// </summary>
			InterniCarovyKod,
			EAN,
			JinyEAN,
			Kod,
			DodavatelskyKod,
		}
		public enum TypCarovehoKodu
		{
			EAN,
			QRCode,
			Code39,
			Another = 99
		}

		/// <summary>
		/// First element of the tuple from DejObjektPodleCarovehoKoduAsync2; it tells which key the
		/// tuple's second element holds.
		/// </summary>
		public enum VyslHledaniCarovehoKoduEnum
		{
			produkt,
			serie,
			baleni,
			viceproduktu,
			nenalezeno,
		}

		/// <summary>
		/// Backing fields for the persistent properties below, read and written only through
		/// GetMemberValue and SetMemberValue.
		/// </summary>
		string _Kod;
		Produkt _Produkt;
		BaleniProduktu _Baleni;
		Serie _Serie;
		TypCarovehoKodu _Typ;
		DruhCarovehoKoduEnum _Druh;

		public static string DejPlatnyEAN(string kod)
		{
			try
			{
				// Null is treated as empty, so it is padded to twelve zeros and gets check digit
				// 0, giving "0000000000000".
				if (kod == null)
				{
					kod = "";
				}

				// Input of 13 or more characters is returned as is, without checking its check
				// digit.
				if (kod.Length < 13)
				{
					// Example: "12345" becomes "000000012345" here and "0000000123457" on return.
					var ean = kod.Length < 12 ? kod.PadLeft(12, '0') : kod;

					int firstDigit = Convert.ToInt32(ean.Substring(0, 1));
					int secondDigit = Convert.ToInt32(ean.Substring(1, 1));
					int thirdDigit = Convert.ToInt32(ean.Substring(2, 1));
					int fourthDigit = Convert.ToInt32(ean.Substring(3, 1));
					int fifthDigit = Convert.ToInt32(ean.Substring(4, 1));
					int sixthDigit = Convert.ToInt32(ean.Substring(5, 1));
					int seventhDigit = Convert.ToInt32(ean.Substring(6, 1));
					int eighthDigit = Convert.ToInt32(ean.Substring(7, 1));
					int nineDigit = Convert.ToInt32(ean.Substring(8, 1));
					int tenDigit = Convert.ToInt32(ean.Substring(9, 1));
					int elevenDigit = Convert.ToInt32(ean.Substring(10, 1));
					int twelweDigit = Convert.ToInt32(ean.Substring(11, 1));
					int sum, controlDigit;

					// Odd positions weigh 1 and even positions weigh 3; for "000000012345" the sum
					// is 6 + 3*9 = 33.
					sum = firstDigit + thirdDigit + fifthDigit + seventhDigit + nineDigit + elevenDigit
						+ 3 * (secondDigit + fourthDigit + sixthDigit + eighthDigit + tenDigit + twelweDigit);

					// Parsed as (-1 * (sum % 10 - 10)) % 10: a sum of 33 gives 7, and a sum ending
					// in 0 gives 10 % 10 = 0.
					controlDigit = -1 * (sum % 10 - 10) % 10;

					ean += controlDigit.ToString();
					return ean;
				}

				else
					return kod;


			}
			catch (Exception e)
			{

				// Any non-digit makes Convert.ToInt32 throw, so such input yields null after
				// logging.
				SupervisorCore.LogException(e);
				return null;
			}

		}

		public static DatovyObjekt DejObjektPodleCarovehoKodu(Session session, string ck)
		{

			if (!string.IsNullOrWhiteSpace(ck))
			{
				ck = ck.Trim();
				var ean = ck;
				// A 12-digit code becomes 13 characters, which DejPlatnyEAN returns unchanged;
				// only shorter input gets a computed check digit.
				if (ean?.Length == 12)
				{
					ean = "0" + ean;
				}

				ean = DejPlatnyEAN(ean);

				var kodZEANu = ean;
				if (ean?.Length == 13)
				{
					kodZEANu = null;
					bool l = false;
					// Copies the EAN from its first non-zero digit on, so "0000000123457" becomes
					// "123457"; an all-zero EAN leaves kodZEANu null.
					foreach (var k in ean)
					{
						if (k != '0' || l)
						{
							l = true;
							kodZEANu += k;
						}
					}

					// Drops the check digit ("123457" becomes "12345"), so a code stored without
					// padding or check digit still matches.
					if (kodZEANu?.Length > 1)
					{
						kodZEANu = kodZEANu.Remove(kodZEANu.Length - 1);
					}
				}

				// Matches the raw scan, the padded EAN and the bare number, keeping the Druh order
				// for the choice below.
				var ck2 = session.Query<CarovyKodObjektu>().Where(x => x.Kod == ck || x.Kod == ean || x.Kod == kodZEANu).OrderBy(x => x.Druh).Select(x => new { produkt = x.Produkt.Oid, serie = x.Serie.Oid, jeplatny = x.Produkt.JePlatny, x.Druh }).ToList();

				// Nothing is returned unless some matching row belongs to a series or to a valid
				// product.
				if (ck2.Any(x => x.serie > 0 || x.jeplatny))
				{
					// Two or more distinct valid products sharing an EAN-kind code only raise the
					// warning and trigger, and the method then returns null.
					if (ck2.Where(x => x.produkt > 0 && x.jeplatny && x.Druh == DruhCarovehoKoduEnum.EAN).Select(x => x.produkt).Distinct().Count() > 1)
					{
						SupervisorCore.ShowDialogMessage("Pozor více produktů se stejným EANem!", "");
						SupervisorCore.ViceCarovychKoduNactenoTrigger(ck);
					}
					else
					{
						// OrderBy is stable, so valid-product rows come first and ties keep the
						// Druh order; a row's series is returned in preference to its product.
						var item = ck2.OrderBy(x => x.jeplatny ? 0 : 1).FirstOrDefault();
						if (item.serie > 0)
						{
							return session.GetObjectByKey<Serie>(item.serie);
						}
						return session.GetObjectByKey<Produkt>(item.produkt);

					}

				}

			}

			return null;

		}

		/// <summary>
		/// Returns a Serie, a Produkt, the trimmed code string when two products match, or null.
		/// </summary>
		public static async Task<object> DejObjektPodleCarovehoKoduAsync(Session session, string ck)
		{

			if (!string.IsNullOrWhiteSpace(ck))
			{
				ck = ck.Trim();
				var ean = ck;
				if (ean?.Length == 12)
				{
					ean = "0" + ean;
				}

				ean = DejPlatnyEAN(ean);

				var kodZEANu = ean;
				if (ean?.Length == 13)
				{
					kodZEANu = null;
					bool l = false;
					foreach (var k in ean)
					{
						if (k != '0' || l)
						{
							l = true;
							kodZEANu += k;
						}
					}

					if (kodZEANu?.Length > 1)
					{
						kodZEANu = kodZEANu.Remove(kodZEANu.Length - 1);
					}
				}

				// Validity is filtered in the query, and Take(2) means only the two best rows by
				// Druh are compared.
				var ck2 = await session.Query<CarovyKodObjektu>()
					.Where(x => (x.Produkt.JePlatny || x.Serie.Vyrazeno != true) && (x.Kod == ck || x.Kod == ean || x.Kod == kodZEANu))
					.OrderBy(x => x.Druh)
					.Take(2)
					.Select(x => new { produkt = x.Produkt.Oid, serie = x.Serie.Oid })
					.ToArrayAsync();

				var kodyProdukty = ck2.GroupBy(x => x.produkt).Select(x => x.Key).ToArray();

				if (kodyProdukty.Length == 1)
				{
					var x = ck2.First();
					if (x.serie > 0)
					{
						return await session.GetObjectByKeyAsync<Serie>(x.serie);
					}

					if (x.produkt > 0)
					{
						return await session.GetObjectByKeyAsync<Produkt>(x.produkt);
					}
				}

				if (kodyProdukty.Length > 1)
				{
					// Returning the code string rather than an object is how callers learn the
					// scan is ambiguous.
					return ck;
				}

			}

			return null;

		}


		/// <summary>
		/// Vrací vícenávratový obejt, který má Enum udává co je vráceno zda Produkt, Seriie oid nebo Baleni
		/// </summary>
		public static async Task<(VyslHledaniCarovehoKoduEnum, int, int, string)> DejObjektPodleCarovehoKoduAsync2(Session session, string ck)
		{

			if (!string.IsNullOrWhiteSpace(ck))
			{
				ck = ck.Trim();
				var ean = ck;
				if (ean?.Length == 12)
				{
					ean = "0" + ean;
				}

				ean = DejPlatnyEAN(ean);

				var kodZEANu = ean;
				if (ean?.Length == 13)
				{
					kodZEANu = null;
					bool l = false;
					foreach (var k in ean)
					{
						if (k != '0' || l)
						{
							l = true;
							kodZEANu += k;
						}
					}

					if (kodZEANu?.Length > 1)
					{
						kodZEANu = kodZEANu.Remove(kodZEANu.Length - 1);
					}
				}


				var ck2 = await session.Query<CarovyKodObjektu>()
					.Where(x => (x.Produkt.JePlatny || x.Serie.Vyrazeno != true) && (x.Kod == ck || x.Kod == ean || x.Kod == kodZEANu))
					.OrderBy(x => x.Druh)
					.Take(2)
					.Select(x => new { produkt = x.Produkt.Oid, serie = x.Serie.Oid, baleni = x.Baleni.Oid })
					.ToArrayAsync();

				var kodyProdukty = ck2.GroupBy(x => x.produkt).Select(x => x.Key).ToArray();

				//tato situace nastadne pokud même příslušný čárový kod a zároveň balení
				if (kodyProdukty.Length == 1)
				{
					var x = ck2.First();
					// The package takes precedence over the series, and the series over the
					// product; the third element is always the row's product key.
					if (x.baleni > 0)
					{
						return (VyslHledaniCarovehoKoduEnum.baleni, x.baleni, x.produkt, ck);
					}

					if (x.serie > 0)
					{
						return (VyslHledaniCarovehoKoduEnum.serie, x.serie, x.produkt, ck);
					}

					if (x.produkt > 0)
					{
						return (VyslHledaniCarovehoKoduEnum.produkt, 0, x.produkt, ck);
					}
				}

				if (kodyProdukty.Length > 1)
				{
					return (VyslHledaniCarovehoKoduEnum.viceproduktu, 0, 0, ck);
				}
			}
			// Also reached when the single matching row has no package, series or product key
			// above zero.
			return (VyslHledaniCarovehoKoduEnum.nenalezeno, 0, 0, ck);
		}

		/// <summary>
		/// Opens and disposes its own session, applies no validity filter and takes only the first
		/// row by Druh. Blank input gives null, and an unmatched code gives (0, null, 0, null).
		/// </summary>
		public static async Task<Tuple<int, string, int, string>> DejKlicPodleCarovehoKoduAsync(string ck)
		{

			if (!string.IsNullOrWhiteSpace(ck))
			{
				ck = ck.Trim();
				var ean = ck;
				if (ean?.Length == 12)
				{
					ean = "0" + ean;
				}

				ean = DejPlatnyEAN(ean);

				var kodZEANu = ean;
				if (ean?.Length == 13)
				{
					kodZEANu = null;
					bool l = false;
					foreach (var k in ean)
					{
						if (k != '0' || l)
						{
							l = true;
							kodZEANu += k;
						}
					}

					if (kodZEANu?.Length > 1)
					{
						kodZEANu = kodZEANu.Remove(kodZEANu.Length - 1);
					}
				}

				using (Session session = SupervisorCore.GetSession())
				{
					var ck2 = await session.Query<CarovyKodObjektu>().Where(x => x.Kod == ck || x.Kod == ean || x.Kod == kodZEANu).OrderBy(x => x.Druh).Select(x => new { oidprodukt = x.Produkt == null ? 0 : x.Produkt.Oid, textprodukt = x.Produkt == null ? null : x.Produkt.ThisString, oidserie = x.Serie == null ? 0 : x.Serie.Oid, textserie = x.Serie == null ? null : x.Serie.ThisString }).FirstOrDefaultAsync();

					return new Tuple<int, string, int, string>(ck2?.oidprodukt ?? 0, ck2?.textprodukt, ck2?.oidserie ?? 0, ck2?.textserie);
				}

			}

			return null;

		}

        public override bool GenerujeGUID { get => false; }
        public CarovyKodObjektu(Session session)
            : base(session)
        {
        }

		/// <summary>
		/// Indexed because every lookup above filters on Kod.
		/// </summary>
		[AXBindable("Kod"), Indexed()]
		public string Kod
		{
			get
			{
				return GetMemberValue<string>("Kod", ref _Kod);
			}
			set
			{
				SetMemberValue<string>("Kod", value, ref _Kod);
			}
		}




		/// <param name="druh">Druh kódu</param>
		public static void ZaktualizujCarovyKod(DatovyObjekt data, DruhCarovehoKoduEnum druh, string[] kods, BaleniProduktu[] baleni = null)
		{
			// Only a Produkt or a Serie owns a CaroveKody collection; any other object leaves the
			// method doing nothing.
			var prod = data as Produkt;
			var kody = prod?.CaroveKody ?? (data as Serie)?.CaroveKody;
			if (kody != null)
			{
				var i = 0;
				foreach (var kod in kods)
				{
					// With several codes, each one is matched by trimmed text within the kind;
					// with a single code, the first row of that kind is reused, so its text is
					// overwritten in place.
					var novyKodObj = kods?.Length > 1 ? kody.FirstOrDefault(x => x?.Kod.Trim() == kod?.Trim() && x.Druh == druh) : kody.FirstOrDefault(x => x.Druh == druh);

					// A blank entry deletes the matched row, which for a single code removes that
					// kind entirely.
					if (string.IsNullOrWhiteSpace(kod))
					{
						novyKodObj?.Delete();
					}
					else
					{
						if (novyKodObj == null)
						{
							novyKodObj = new CarovyKodObjektu(data.Session) { Druh = druh };
							kody.Add(novyKodObj);
						}

						// The text is stored untrimmed, and the package at the same index, if any,
						// is attached.
						novyKodObj.Kod = kod;
						if (i < baleni?.Length)
						{
							novyKodObj.Baleni = baleni[i];
						}

					}
					// Counting blank entries too keeps baleni aligned with kods by position.
					i++;
				}


				// Rows of this kind whose text is not in kods are deleted, compared exactly
				// without trimming.
				if (kods?.Length > 1)
				{
					data.Session.Delete(kody.Where(x => x.Druh == druh && !kods.Contains(x.Kod)).ToArray());
				}
			}
		}




		public static void ZaktualizujCarovyKod(DatovyObjekt data, DruhCarovehoKoduEnum druh, params string[] kods)
		{
			ZaktualizujCarovyKod(data, druh, kods, null);
		}


		[GodFunction]
		public static void ZaktualizujCaroveKody()
		{
			using (DatovyProstor s = new DatovyProstor())
			{
				// The whole table is emptied by SQL before it is rebuilt from the owners' fields.
				s.Session.ExecuteNonQuery("delete FROM [dbo].[CarovyKodObjektu]");

				var l = new List<CarovyKodObjektu>();

				// Existing codes are grouped per product so that a product field matching a row of
				// the same kind and text is not added twice.
				var allkody = s.Query<CarovyKodObjektu>().Select(x => new { produkt = x.Produkt.Oid, x.Kod, x.Druh }).ToLookup(x => x.produkt);


				// Each product field maps to one kind: EAN, InterniCarovyKod, Kod and
				// KodDodavatele become EAN, InterniCarovyKod, Kod and DodavatelskyKod.
				foreach (var p in s.Query<Produkt>().Select(x => new { x.Oid, x.EAN, x.Kod, x.InterniCarovyKod, x.KodDodavatele, x.ViceBaliku }))
				{
					var kody = allkody.Contains(p.Oid) ? allkody[p.Oid] : null;

					if (!string.IsNullOrWhiteSpace(p.EAN))
					{
						if (kody == null || !kody.Any(x => x.Druh == DruhCarovehoKoduEnum.EAN && x.Kod == p.EAN.Trim()))
						{
							l.Add(new CarovyKodObjektu(s) { Produkt = s.GetObjectByKey<Produkt>(p.Oid), Druh = DruhCarovehoKoduEnum.EAN, Kod = p.EAN.Trim() });
						}
					}

					if (!string.IsNullOrWhiteSpace(p.InterniCarovyKod))
					{
						if (kody == null || !kody.Any(x => x.Druh == DruhCarovehoKoduEnum.InterniCarovyKod && x.Kod == p.InterniCarovyKod.Trim()))
						{
							l.Add(new CarovyKodObjektu(s) { Produkt = s.GetObjectByKey<Produkt>(p.Oid), Druh = DruhCarovehoKoduEnum.InterniCarovyKod, Kod = p.InterniCarovyKod.Trim() });
						}
					}

					if (!string.IsNullOrWhiteSpace(p.Kod))
					{
						if (kody == null || !kody.Any(x => x.Druh == DruhCarovehoKoduEnum.Kod && x.Kod == p.Kod.Trim()))
						{
							l.Add(new CarovyKodObjektu(s) { Produkt = s.GetObjectByKey<Produkt>(p.Oid), Druh = DruhCarovehoKoduEnum.Kod, Kod = p.Kod.Trim() });
						}
					}

					if (!string.IsNullOrWhiteSpace(p.KodDodavatele))
					{
						if (kody == null || !kody.Any(x => x.Druh == DruhCarovehoKoduEnum.DodavatelskyKod && x.Kod == p.KodDodavatele.Trim()))
						{
							l.Add(new CarovyKodObjektu(s) { Produkt = s.GetObjectByKey<Produkt>(p.Oid), Druh = DruhCarovehoKoduEnum.DodavatelskyKod, Kod = p.KodDodavatele.Trim() });
						}
					}
				}

				foreach (var serie in s.Query<Serie>())
				{
					if (!string.IsNullOrWhiteSpace(serie.InterniCarovyKod))
					{

						l.Add(new CarovyKodObjektu(s) { Serie = serie, Druh = DruhCarovehoKoduEnum.InterniCarovyKod, Kod = serie.InterniCarovyKod.Trim() });
					}
				}

				// Package codes are stored as JinyEAN, linked to both the package and its product.
				foreach (var baleni in s.Query<BaleniProduktu>().Where(x => x.CarovyKod != null))
				{
					if (!string.IsNullOrWhiteSpace(baleni.CarovyKod))
					{

						l.Add(new CarovyKodObjektu(s) { Produkt = baleni.Produkt, Baleni = baleni, Druh = DruhCarovehoKoduEnum.JinyEAN, Kod = baleni.CarovyKod.Trim() });
					}
				}

				// The new objects belong to s, so this single commit writes the whole rebuild.
				s.CommitChanges();
			}




		}


		[GodFunction]
		public static void VygenerujEANySerii()
		{
			using (Session session = SupervisorCore.GetSession())
			{
				// Only series with neither an internal code nor a Cislo are filled, and Cislo
				// receives the same generated code.
				foreach (Serie serie in session.Query<Serie>().Where(x => x.InterniCarovyKod == null && x.Cislo == null))
				{
					serie.InterniCarovyKod = GenerujEAN(SupervisorKlasikCore.Nastaveni.InterniEANPrefixSerie);
					serie.Cislo = serie.InterniCarovyKod;

					serie.Save();
					new CarovyKodObjektu(session) { Serie = serie, Druh = DruhCarovehoKoduEnum.InterniCarovyKod, Kod = serie.InterniCarovyKod.Trim() }.Save();
				}
			}
		}

		[GodFunction]
		public static void VygenerujEANyProduktu()
		{
			using (Session session = SupervisorCore.GetSession())
			{
				// Every product gets a fresh internal code and a new row; existing code rows are
				// not removed here.
				foreach (Produkt produkt in session.Query<Produkt>())
				{
					produkt.InterniCarovyKod = GenerujEAN(SupervisorKlasikCore.Nastaveni.InterniEANPrefixProdukty);
					produkt.Save();
					new CarovyKodObjektu(session) { Produkt = produkt, Druh = DruhCarovehoKoduEnum.InterniCarovyKod, Kod = produkt.InterniCarovyKod.Trim() }.Save();
				}
			}
		}

		public static string GenerujEAN(string prefix, int? codelenght = null)
		{
			// An explicit length wins, then the configured length, then 13.
			int delka = codelenght != null ? codelenght.Value : SupervisorKlasikCore.Nastaveni.InterniEANSerieDelka ?? 13;
			if (!string.IsNullOrWhiteSpace(prefix))
			{
				using (Session session = SupervisorCore.GetSession())
				{
					// Optimistic locking makes a concurrent update of the same PosledniEAN row
					// fail on Save, which the retry loop below catches.
					session.LockingOption = LockingOption.Optimistic;

					prefix = prefix.Trim();
					// The "str" marker is removed, and the logged-in user's centre code is
					// appended at the end of the prefix, not where the marker stood.
					if (prefix.Contains("str"))
					{
						prefix = prefix.Replace("str", "");
						var kodStr = Role.RolePrihlasenehouzivatele?.Stredisko?.Kod;
						if (kodStr != null)
						{
							prefix = prefix + kodStr.Trim();
						}
					}
					bool ok = false;
					long i = 0;

					for (int pokus = 0; pokus < 5; pokus++)
					{
						long novyCislo = 0;
						long posledniCislo = 0;
						i = 0;

						PosledniEAN posledniEAN = session.Query<PosledniEAN>().FirstOrDefault(x => x.Prefix == prefix);
						if (posledniEAN == null)
						{
							posledniEAN = new PosledniEAN(session) { Prefix = prefix };
						}
						posledniCislo = posledniEAN.cislo;


						// Takes the highest existing internal code with this prefix by string
						// order, so the counter cannot fall behind codes created elsewhere.
						string stex = session.Query<CarovyKodObjektu>().Where(x => x.Druh == DruhCarovehoKoduEnum.InterniCarovyKod && x.Kod.StartsWith(prefix)).OrderByDescending(x => x.Kod).Select(x => x.Kod).FirstOrDefault();
						// Cuts the check digit off an existing code, or starts from the prefix
						// padded with zeros when there is none.
						if (stex == null || stex.Length < (delka - 1))
						{
							stex = prefix.PadRight(delka - 1, '0');
						}
						else
						{
							stex = stex.Substring(0, delka - 1);
						}
						// Example: with prefix "29", the stored code "2900000000056" gives 5; with
						// a counter of 3, the maximum is 5 and the new number is 6.
						novyCislo = Convert.ToInt64(stex.Substring(prefix.Length));
						if (posledniCislo < novyCislo)
						{
							posledniCislo = novyCislo;
						}

						i = posledniCislo + 1;
						posledniEAN.cislo = i;

						try
						{
							posledniEAN.Save();
							ok = true;
						}
						catch (Exception e)
						{
							SupervisorCore.LogException(e);
						}
						if (ok)
						{
							break;
						}
					}
					// If all five saves fail, no code is issued and null is returned.
					if (!ok)
					{
						return null;
					}
					// For lengths other than 13 the number fills the whole length and no check
					// digit is added.
					string ean = prefix + i.ToString().PadLeft(delka - prefix.Length, '0');

					if (delka == 13)
					{
						// Example: prefix "29" and number 5 give "290000000005". The weights run
						// 1, 3, 1, … from the left, so the sum is 2 + 27 + 15 = 44.
						ean = prefix + i.ToString().PadLeft(delka - 1 - prefix.Length, '0');

						int sum = 0, mnoz = 1, kontrSum;
						for (int c = 0; c < ean.Length; c++)
						{
							sum += mnoz * Convert.ToInt32(ean[c].ToString());
							mnoz = (mnoz == 1 ? 3 : 1);
						}

						// A sum of 44 leaves 4, so the check digit is 6, giving "2900000000056"; a
						// remainder of 0 gives a check digit of 0.
						kontrSum = sum % 10;
						if (kontrSum > 0)
						{
							kontrSum = 10 - kontrSum;
						}

						return ean + kontrSum.ToString();
					}
					else
					{
						return ean;
					}
				}
			}
			return null;

		}



		/// <summary>
		/// This side of the Produkt-CaroveKody association fills Produkt.CaroveKody, which
		/// ZaktualizujCarovyKod edits.
		/// </summary>
		[AXBindable("Produkt")]
		[DevExpress.Xpo.Association("Produkt-CaroveKody")]
		public Produkt Produkt
		{
			get
			{
				return GetMemberValue<Produkt>("Produkt", ref _Produkt);
			}
			set
			{
				SetMemberValue<Produkt>("Produkt", value, ref _Produkt);
			}
		}

		[AXBindable("Balení produktu")]
		[DevExpress.Xpo.Association("Baleni-CaroveKody")]
		public BaleniProduktu Baleni
		{
			get
			{
				return GetMemberValue<BaleniProduktu>("Baleni", ref _Baleni);
			}
			set
			{
				SetMemberValue<BaleniProduktu>("Baleni", value, ref _Baleni);
			}
		}

		/// <summary>
		/// This side of the Serie-CaroveKody association fills Serie.CaroveKody, the series branch
		/// in ZaktualizujCarovyKod.
		/// </summary>
		[AXBindable("Série")]
		[DevExpress.Xpo.Association("Serie-CaroveKody")]
		public Serie Serie
		{
			get
			{
				return GetMemberValue<Serie>("Serie", ref _Serie);
			}
			set
			{
				SetMemberValue<Serie>("Serie", value, ref _Serie);
			}
		}

		[AXBindable("Typ")]
		public TypCarovehoKodu Typ
		{
			get
			{
				return GetMemberValue<TypCarovehoKodu>("Typ", ref _Typ);
			}
			set
			{
				SetMemberValue<TypCarovehoKodu>("Typ", value, ref _Typ);
			}
		}

		/// <summary>
		/// Lookups sort by this value, so the enum's declaration order sets which kind of code
		/// wins.
		/// </summary>
		[AXBindable("Druh")]
		public DruhCarovehoKoduEnum Druh
		{
			get
			{
				return GetMemberValue<DruhCarovehoKoduEnum>("Druh", ref _Druh);
			}
			set
			{
				SetMemberValue<DruhCarovehoKoduEnum>("Druh", value, ref _Druh);
			}
		}
	}
}
