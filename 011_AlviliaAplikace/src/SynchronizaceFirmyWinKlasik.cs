/*
 * Imports companies from the WinKlasik table into Firma objects, only in the WinKlasik-to-Klasik
 * direction. Before the run, countries and sales representatives are synchronized so the later Kod
 * lookups can find them; after it, branches and net prices follow, which look up the companies
 * imported here by Ico. Each row is matched to a company by Ico through a lazily built
 * case-insensitive index, then a query, and otherwise a new Firma. Name, limits, address and
 * contacts are copied onto it, while fax and note go only to new companies.
 */
using System.Linq;
using System.Data;
using System;

using Torravio.Framework;
using static Torravio.Framework.Supervisor;

namespace Alvilia.Aplikace
{
	public class SynchronizaceFirmyWinKlasik : SynchronizaceWinKlasik<Firma>
	{
		public SynchronizaceFirmyWinKlasik()
		{
			this.TabulkaWinKlasik = "o0c1";
		}

		/// <summary>
		/// Built on first use from DataSpace and reused for the whole run, keyed case-insensitively
		/// by Ico.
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

		public override DataRow DejSyncObjekt(Firma proKlasikObjekt)
		{
			// An Ico of up to 11 characters is padded with trailing spaces to exactly 11, e.g.
			// "12345678" gains three spaces, and single quotes are doubled for the filter. The
			// first matching row wins; with no match, a null Ico or a longer one, the base lookup
			// decides.
			if (proKlasikObjekt?.Ico != null
				&& proKlasikObjekt.Ico.Length <= 11)
			{
				string objIco = proKlasikObjekt.Ico;
				for (int i = objIco.Length; i < 11; i++)
				{
					objIco += " ";
				}
				foreach (DataRow r in DejWinklasikTabulku($"ico = '{objIco.Replace("'", "''")}'"))
				{
					return r;
				}
			}
			return base.DejSyncObjekt(proKlasikObjekt);
		}

		public override void PredSynchronizaci(
			DateTime odData,
			SmerSynchronizaceEnum veSmeru)
		{
			base.PredSynchronizaci(odData, veSmeru);

			// Session locking is turned off before any objects are imported.
			DataSpace.Session.LockingOption = DevExpress.Xpo.LockingOption.None;

			new SynchronizaceWinKlasik<Zeme>()
			{
				AsyncListener = this.AsyncListener
			}.Synchronizuj(odData, veSmeru);
			new SynchronizaceWinKlasik<ObchodniZastupce>()
			{
				AsyncListener = this.AsyncListener
			}.Synchronizuj(odData, veSmeru);
		}

		public override string DejSyncID(DataRow objektu)
		{
			// No sync ID is taken from rows; companies are matched by Ico instead.
			return null;
		}

		public override void SyncObjektu(Firma klasikObjekt, DataRow syncObjekt, SmerSynchronizaceEnum smer)
		{
			// Only the WinKlasik-to-Klasik direction is handled; any other direction leaves the
			// company untouched.
			if (smer == SmerSynchronizaceEnum.WinKlasikDoKlasiku)
			{
				string ico = TrimIfNotNull(syncObjekt["ico"] as string);

				// The passed company is replaced: the index is tried first, then a database query
				// by Ico, and only then a new Firma is created.
				klasikObjekt = Firmy.Find(ico);
				if (klasikObjekt == null)
				{
					klasikObjekt = DataSpace.Query<Firma>().FirstOrDefault(x => x.Ico == ico);
					if (klasikObjekt == null)
					{
						klasikObjekt = new Firma(DataSpace);
					}
				}
				klasikObjekt.Ico = ico;
				klasikObjekt.Splatnost = GetRowValue<int>(syncObjekt, "splatnost");
				klasikObjekt.Smlouva = GetRowValue<string>(syncObjekt, "smlouva");
				klasikObjekt.LimitPohledavek = GetRowValue<decimal>(syncObjekt, "limitpohl");
				klasikObjekt.LimitPohledavek2 = GetRowValue<decimal>(syncObjekt, "limpoh2");
				klasikObjekt.LimitPohledavekDny = GetRowValue<int>(syncObjekt, "limpoh2dny");

				string nazev = TrimIfNotNull(String.Format("{0} {1}",
					TrimIfNotNull(syncObjekt["nazev"] as string),
					TrimIfNotNull(syncObjekt["nazev1"] as string)));
				string nazev1 = null;
				// Names are joined with a space and split at 100 characters: a 130-character name
				// puts 100 in Nazev and the last 30 in Nazev1.
				if (nazev != null && nazev.Length > 100)
				{
					nazev1 = nazev.Substring(100);
					nazev = nazev.Substring(0, 100);
				}
				klasikObjekt.Nazev = nazev;
				klasikObjekt.Nazev1 = nazev1;

				string oz = syncObjekt["Ob_zastup"] as string;
				if (!String.IsNullOrWhiteSpace(oz))
				{
					// The representative is re-queried only when its code differs; an unknown code
					// sets it to null.
					if (klasikObjekt.ObchodniZastupce == null
						|| klasikObjekt.ObchodniZastupce.Kod != oz)
					{
						klasikObjekt.ObchodniZastupce = DataSpace.Query<ObchodniZastupce>().FirstOrDefault(x => x.Kod == oz);
					}
				}

				if (klasikObjekt.VychoziVazba != null)
				{
					// The seat address is created on demand, then street, town and postcode are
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
						// The landline goes to Telefon2 and the mobile below to Telefon1; the
						// second null check covers CreateIfNull leaving the contact missing.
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

					// Fax is only imported for new companies, as a phone-number contact obtained
					// from GetKontakt.
					if (klasikObjekt.IsNew)
					{
						string fax = TrimIfNotNull(syncObjekt["fax"] as string);
						if (!String.IsNullOrWhiteSpace(fax))
						{
							Telefon f = GetKontakt<Telefon>(
								klasikObjekt,
								ico,
								SystemoveKategorieKontaktuEnum.TelefonniCislo);
							if (f != null)
							{
								f.Cislo = fax;
							}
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

					string www = TrimIfNotNull(syncObjekt["www"] as string);
					if (!String.IsNullOrWhiteSpace(www))
					{
						if (klasikObjekt.VychoziVazba.Web == null)
						{
							klasikObjekt.VychoziVazba.CreateIfNull("Web");
						}
						if (klasikObjekt.VychoziVazba.Web != null)
						{
							klasikObjekt.VychoziVazba.Web.Www = www;
						}
					}
				}

				// Free text becomes a note body only on new companies, converted to HTML with code
				// page 1250.
				if (klasikObjekt.IsNew)
				{
					string vt = TrimIfNotNull(syncObjekt["volny_txt"] as string);
					if (!String.IsNullOrWhiteSpace(vt))
					{
						Poznamka p = GetAktivitu<Poznamka>(klasikObjekt, ico);
						if (p != null)
						{
							p.Telo = vt.ConvertString2HTMLString(System.Text.Encoding.GetEncoding(1250));
						}
					}
				}
			}
		}

		public override void PoSynchronizaci(DateTime odData, SmerSynchronizaceEnum veSmeru)
		{
			base.PoSynchronizaci(odData, veSmeru);

			// Branches and net prices run only after companies, since both resolve their company
			// by Ico.
			new SynchronizacePobockyWinKlasik()
			{
				AsyncListener = this.AsyncListener,
			}.Synchronizuj(odData, veSmeru);

			new SynchronizaceNettocenWinKlasik()
			{
				AsyncListener = this.AsyncListener
			}.Synchronizuj(odData, veSmeru);
		}
	}
}
