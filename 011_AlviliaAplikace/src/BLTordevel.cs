/*
 * Two routines triggered from the UI: one streams a user-chosen file into the Tordevel catalog
 * import, and the other rebuilds one transfer document from stock-taking counts. The rebuild
 * reuses the transfer numbered 200001 if it exists, or creates one otherwise, then saves once at
 * the end.
 */
namespace Alvilia.Aplikace;

using Torravio.Framework;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

public static class BLTordevel
{
	/// <summary>
	/// Naimportuje kompletní katalog sdíleného e-shopu Tordevel ze souboru, který vybere uživatel.
	/// Obrázky se nahrají, interní aktualizace se neprovádějí.
	/// </summary>
	[GodFunction]
	public static async Task NactiKompletniKatalogTordevelZeSouboru()
	{
		OpenFileDialog ofd = new();
		if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
		{
			string? s = ofd.FileName;
			if (s is not null)
			{
				// The stream stays open until the awaited import finishes, and only then is it
				// disposed.
				using (FileStream fs = new(s, FileMode.Open, FileAccess.Read, FileShare.Read, bufferSize: 1024 * 80, FileOptions.SequentialScan | FileOptions.Asynchronous))
				{
					await BLYpsilon.ImportZEshopTordevelKatalog(fs, complete: true, onlysomeproducts: true);
				}
			}
		}
	}

	[GodFunction]
	public static void brirovaninventury()
	{
		using (DatovyProstor dp = new DatovyProstor<Prevodka>((string?)null, true))
		{
			// Udělám převodku pro inv.
			Prevodka? p = dp.Query<Prevodka>().FirstOrDefault(x => x.Cislo == 200_001);

			if(p is null)
			{
				p = Doklad.Poridit<Prevodka>(dp, "R1", 0);
			}
			if (p is not null)
			{
				// Clearing the existing movements first keeps repeated runs from piling up
				// duplicate lines.
				dp.Session.Delete(p.PohybyProduktu);
				Sklad? skZ = dp.Query<Sklad>().FirstOrDefault(x => x.Kod == "1");
				Sklad? skDo = dp.Query<Sklad>().FirstOrDefault(x => x.Kod == "2");
				DruhPohybuMaterialu? d=dp.Query<DruhPohybuMaterialu>().FirstOrDefault(x=>x.Kod=="80");
				foreach (RadekInventuryZasob rzi in dp.Query<RadekInventuryZasob>().Where(x=>x.Inventura.Datum>new DateTime(2020,1,1)))
				{
					double r = rzi.MnozstviSkutecne;
					// Rows with a zero or negative counted quantity produce no movement.
					if (r > 0)
					{
						PohybProduktu pp = new(dp);
						p.PohybyProduktu.Add(pp);
						pp.Strana = DruhPrijemVydejEnum.Neurceno;
						pp.DP = d;
						pp.Mnozstvi = r;
						pp.Produkt = rzi.Produkt; 
						pp.Sklad = skZ;
						pp.NaSklad = skDo;
					}
				}
				// A failed save returns false, and the cause is then shown from dp.Exception.
				if (!dp.Save(true))
				{
					SupervisorCore.ShowException(dp.Exception);
				}
			}
		}
	}
}
