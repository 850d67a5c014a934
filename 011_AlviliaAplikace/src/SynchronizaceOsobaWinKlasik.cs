/*
 * Imports contact persons from the WinKlasik table keyed by radekid, in the WinKlasik-to-Klasik
 * direction only. A new person gets a synchronization record with this schema and the row's sync
 * ID so later runs can match it. Its surname, link to a company or branch, position and contact
 * details are then filled from the row.
 */
using System.Linq;
using System.Data;
using System;
using Torravio.Framework;
using static Torravio.Framework.Supervisor;

namespace Alvilia.Aplikace
{
	public class SynchronizaceOsobaWinKlasik : SynchronizaceWinKlasik<Osoba>
	{
		public SynchronizaceOsobaWinKlasik()
		{
			this.TabulkaWinKlasik = "o0c1e";
			this.SloupceKlice = new string[] { "radekid" };
		}

		/// <summary>
		/// Left empty, so the base preparation is skipped for persons.
		/// </summary>
		public override void PredSynchronizaci(
			System.DateTime odData,
			SmerSynchronizaceEnum veSmeru)
		{
		}

		public override void SyncObjektu(Osoba klasikObjekt, DataRow syncObjekt, SmerSynchronizaceEnum smer)
		{
			if (smer == SmerSynchronizaceEnum.WinKlasikDoKlasiku)
			{
				int radekId = (int)syncObjekt["radekid"];
				if (klasikObjekt == null)
				{
					klasikObjekt = new Osoba(DataSpace);
					klasikObjekt.GetAXGUID().Synchronizace.Add(new SynchronizaceID(DataSpace)
					{
						Schema = this.Schema,
						SyncID = DejSyncID(syncObjekt),
					});
				}

				// The surname is copied untrimmed, unlike the other text columns.
				klasikObjekt.Prijmeni = syncObjekt["jmeno"] as string;

				string ico = TrimIfNotNull(syncObjekt["ico"] as string);
				string misto = TrimIfNotNull(syncObjekt["misto"] as string);
				// A person without a default link is attached to a company by Ico when misto is
				// blank, or otherwise to that company's branch with the same misto; an existing
				// link is kept.
				if (String.IsNullOrWhiteSpace(misto))
				{
					if (!String.IsNullOrWhiteSpace(ico))
					{
						if (klasikObjekt.VychoziVazba == null)
						{
							klasikObjekt.Firma = DataSpace.Query<Firma>().FirstOrDefault(x => x.Firma.Ico == ico);
						}
					}
				}
				else if (!String.IsNullOrWhiteSpace(ico))
				{
					if (klasikObjekt.VychoziVazba == null)
					{
						klasikObjekt.Pobocka = DataSpace.Query<Pobocka>().FirstOrDefault(
							x => x.Firma.Ico == ico && x.Misto == misto);
					}
				}

				// Position and contacts are only written when a link exists; the landline goes to
				// Telefon2, the mobile to Telefon1.
				if (klasikObjekt.VychoziVazba != null)
				{
					klasikObjekt.VychoziVazba.Pozice = syncObjekt["funkce"] as string;

					string telefon = TrimIfNotNull(syncObjekt["telefon"] as string);
					if (!String.IsNullOrWhiteSpace(telefon))
					{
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
