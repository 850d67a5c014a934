/*
 * Imports company branches from the WinKlasik table, in the WinKlasik-to-Klasik direction only.
 * Each row is resolved to its company by Ico through a lazily built case-insensitive index. It is
 * then matched to a branch of that company by misto, and a new branch is created when none
 * matches. Name, seat address, country and contacts are then copied from the row.
 */
using System.Linq;
using System.Data;
using System;

using Torravio.Framework;
using static Torravio.Framework.Supervisor;

namespace Alvilia.Aplikace
{
	public class SynchronizacePobockyWinKlasik : SynchronizaceWinKlasik<Pobocka>
	{
		public SynchronizacePobockyWinKlasik()
		{
			this.TabulkaWinKlasik = "o0c1b";
		}

		/// <summary>
		/// Built once on first access from DataSpace, then reused for every row.
		/// </summary>
		UniqueCaseInsensitiveIndex<Firma> firmy;
		public UniqueCaseInsensitiveIndex<Firma> Firmy
		{
			get
			{
				if (firmy == null)
				{
					firmy = new UniqueCaseInsensitiveIndex<Firma>(
						DataSpace,
						x => x.Ico);
				}
				return firmy;
			}
		}

		public override string DejSyncID(DataRow objektu)
		{
			// No sync ID comes from rows; branches are matched by company Ico and misto.
			return null;
		}

		public override void SyncObjektu(Pobocka klasikObjekt, DataRow syncObjekt, SmerSynchronizaceEnum smer)
		{
			if (smer == SmerSynchronizaceEnum.WinKlasikDoKlasiku)
			{
				string ico = TrimIfNotNull(syncObjekt["ico"] as string);
				string misto = TrimIfNotNull(syncObjekt["misto"] as string);

				// Rows whose Ico has no company in the index are skipped entirely.
				if (Firmy.TryGetValue(ico, out Firma firma))
				{
					klasikObjekt = firma.Pobocky.FirstOrDefault(x => x.Misto == misto);
					if (klasikObjekt == null)
					{
						if (klasikObjekt == null)
						{
							klasikObjekt = new Pobocka(DataSpace);
						}
					}

					klasikObjekt.Firma = firma;
					klasikObjekt.Misto = misto;
					// The two name columns are each trimmed, joined with a space and trimmed
					// again.
					klasikObjekt.Nazev = TrimIfNotNull(TrimIfNotNull(syncObjekt["nazev"] as string)
						+ " " + TrimIfNotNull(syncObjekt["nazev1"] as string));

					if (klasikObjekt.VychoziVazba != null)
					{
						// The seat address is created on demand; street, town and postcode are
						// overwritten unconditionally.
						if (klasikObjekt.VychoziVazba.Sidlo == null)
						{
							klasikObjekt.VychoziVazba.CreateIfNull("Sidlo");
						}
						klasikObjekt.VychoziVazba.Sidlo.Ulice = TrimIfNotNull(syncObjekt["ulice"] as string);
						klasikObjekt.VychoziVazba.Sidlo.Obec = TrimIfNotNull(syncObjekt["obec"] as string);
						klasikObjekt.VychoziVazba.Sidlo.PSC = TrimIfNotNull(syncObjekt["psc"] as string);

						string zeme = TrimIfNotNull(syncObjekt["zeme"] as string);
						if (!String.IsNullOrWhiteSpace(zeme))
						{
							// The country is re-queried by Kod only when it differs from the
							// current one; an unknown code clears it.
							if (klasikObjekt.VychoziVazba.Sidlo.Zeme == null
								|| klasikObjekt.VychoziVazba.Sidlo.Zeme.Kod != zeme)
							{
								klasikObjekt.VychoziVazba.Sidlo.Zeme =
									DataSpace.Query<Zeme>().FirstOrDefault(x => x.Kod == zeme);
							}
						}

						string telefon = TrimIfNotNull(syncObjekt["telefon"] as string);
						if (!String.IsNullOrWhiteSpace(telefon))
						{
							// The landline goes to Telefon2 and the mobile to Telefon1; each is
							// written only when the row value is not blank.
							if (klasikObjekt.VychoziVazba.Telefon2 == null)
							{
								klasikObjekt.VychoziVazba.CreateIfNull("Telefon2");
							}
							if (klasikObjekt.VychoziVazba.Telefon2 != null)
							{
								klasikObjekt.VychoziVazba.Telefon2.Cislo = telefon;
							}
						}

						string mobil = TrimIfNotNull(syncObjekt["mobil"] as string);
						if (!String.IsNullOrWhiteSpace(mobil))
						{
							if (klasikObjekt.VychoziVazba.Telefon1 == null)
							{
								klasikObjekt.VychoziVazba.CreateIfNull("Telefon1");
							}
							if (klasikObjekt.VychoziVazba.Telefon1 != null)
							{
								klasikObjekt.VychoziVazba.Telefon1.Cislo = mobil;
							}
						}

						string email = TrimIfNotNull(syncObjekt["e_mail"] as string);
						if (!String.IsNullOrWhiteSpace(email))
						{
							if (klasikObjekt.VychoziVazba.Email == null)
							{
								klasikObjekt.VychoziVazba.CreateIfNull("Email");
							}
							if (klasikObjekt.VychoziVazba.Email != null)
							{
								klasikObjekt.VychoziVazba.Email.Email = email;
							}
						}
					}
				}
			}
		}
	}
}
