/*
 * Rebuilds all net prices per company and product from the WinKlasik table keyed by ico and
 * polozka. PredSynchronizaci deletes every existing net price and saves at once. Only then does it
 * build the company and product indexes that SyncObjektu depends on. Rows are not matched to
 * existing prices by sync ID.
 */
using System.Data;

using Torravio.Framework;

namespace Alvilia.Aplikace
{
	using Torravio = Torravio.Framework;
	public class SynchronizaceNettocenWinKlasik : SynchronizaceWinKlasik<NettocenaProSubjekt>
	{
		public SynchronizaceNettocenWinKlasik()
		{
			this.TabulkaWinKlasik = "o0c1f";
			this.SloupceKlice = new string[] { "ico", "polozka" };
		}

		Torravio.UniqueIndex<string, Firma> Firmy;
		Torravio.UniqueCaseInsensitiveIndex<Produkt> Produkty;

		public override void PredSynchronizaci(
			System.DateTime odData,
			SmerSynchronizaceEnum veSmeru)
		{
			base.PredSynchronizaci(odData, veSmeru);

			// smazat vsechny stavajici netto ceny.

			Torravio.Supervisor.AsyncOperation.ShowAsyncOperationProgress("Mažu netto ceny ...");

			// A failed save is logged as an error and its exception rethrown, so the import never
			// runs over prices that were not deleted.
			this.DataSpace.Session.Delete(new System.Collections.Generic.List<NettocenaProSubjekt>(
				this.DataSpace.Session.Query<NettocenaProSubjekt>()));
			if (!this.DataSpace.Save(true))
			{
				Torravio.SupervisorCore.LogException(this.DataSpace.Exception, Torravio.LogSeverityEnum.Error);
				throw this.DataSpace.Exception;
			}

			Torravio.Supervisor.AsyncOperation.HideAsyncOperationDescription("Mažu netto ceny ...");

			Firmy = new Torravio.UniqueIndex<string, Firma>(DataSpace, x => x.Ico);
			Produkty = new Torravio.UniqueCaseInsensitiveIndex<Produkt>(DataSpace, x => x.Kod);
		}

		public override DataRow DejSyncObjekt(string proSyncID)
		{
			return null;
		}

		public override string DejSyncID(DataRow objektu)
		{
			return null;
		}

		public override void SyncObjektu(NettocenaProSubjekt klasikObjekt, DataRow syncObjekt, SmerSynchronizaceEnum smer)
		{
			if (smer == SmerSynchronizaceEnum.WinKlasikDoKlasiku)
			{
				string polozka = TrimIfNotNull(syncObjekt["polozka"] as string);
				string ico = TrimIfNotNull(syncObjekt["ico"] as string);

				// Rows whose company Ico or product Kod is not found in the indexes are skipped
				// without creating a price.
				Firma firma = Firmy.Find(ico);
				Produkt produkt = Produkty.Find(polozka);

				if (firma != null && produkt != null)
				{
					if (klasikObjekt == null)
					{
						if (klasikObjekt == null)
						{
							klasikObjekt = new NettocenaProSubjekt(DataSpace);
						}
					}

					// The price goes through OpravFoxproHodnotu before it is assigned as a
					// decimal.
					klasikObjekt.Cena = OpravFoxproHodnotu<decimal>(syncObjekt["cena"]);
					klasikObjekt.Subjekt = firma;
					klasikObjekt.Produkt = produkt;
				}
			}
		}
	}
}
