using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

/// <summary>
/// Exporty katalogu produktů, které spouští katalog produktů (Shoptet, Heureka).
/// </summary>
public static class ChovaniProduktu
{
    /// <summary>
    /// XML feed pro Shoptet: zásoby produktů eshopu Shoptet s povoleným exportem, poslané na jeho exportní adresu; ukáže protokol.
    /// </summary>
    public static void ExportDoShoptetu()
    {
        string protokol = Task.Run(KomunikaceShoptet.AktualizaceSkladuNaShoptet).Result;
        SupervisorCore.ShowDialogMessage(protokol ?? "Pro funkční export, přidejte eshop Shoptet s povoleným exportem do číselníků eshopů.");
    }

    /// <summary>
    /// XML feed pro Heureku (SHOP/SHOPITEM) z produktů označených k exportu na eshop Heureka: cena posledního období
    /// ceníku eshopu, dodací lhůta podle Heureka dostupnosti produktu; uloží se do souborového úložiště a na FTP eshopu.
    /// </summary>
    public static XElement ExportDoHeureka()
    {
        DateTime odKdy = DateTime.Now;
        XElement shop = new XElement("SHOP");
        using (Session session = SupervisorCore.GetSession())
        {
            var eshop = session.Query<Eshop>().FirstOrDefault(x => x.Typ == EshopyEnum.Heureka);
            if (eshop == null)
                return null;
            int oidCenikNaObdobi = eshop.Cenik == null ? 0 : session.Query<CenikNaObdobi>().Where(x => x.Cenik.Oid == eshop.Cenik.Oid).OrderByDescending(x => x.PlatnyOd).Select(x => x.Oid).FirstOrDefault();
            var katalog = session.Query<Produkt>().Where(x => x.KodyEshop.Any(y => y.Eshop.Oid == eshop.Oid && y.Exportovat))
                .Select(x => new
                {
                    kod = x.Kod,
                    nazev = x.Nazev,
                    popis = x.Popis,
                    url = x.Url,
                    ean = x.EAN,
                    cena = x.Ceny.Where(y => y.CenikNaObdobi != null && y.CenikNaObdobi.Oid == oidCenikNaObdobi).Max(z => z.Cena),
                    dostupnost = x.Dostupnost == null ? DostupnostProduktu.DostupnostHeurekaEnum.Skladem : x.Dostupnost.HeurekaDostupnost
                }).ToList();
            foreach (var item in katalog)
            {
                shop.Add(new XElement("SHOPITEM",
                    new XElement("ITEM_ID", item.kod),
                    new XElement("PRODUCTNAME", item.nazev),
                    new XElement("DESCRIPTION", item.popis),
                    new XElement("URL", item.url),
                    new XElement("EAN", item.ean),
                    new XElement("PRICE_VAT", item.cena.ToString("#0.00", System.Globalization.CultureInfo.InvariantCulture)),
                    new XElement("DELIVERY_DATE", (int)item.dostupnost)));
            }
            string hlaseni = $"HEUREKA - vybráno {katalog.Count} produktů{Environment.NewLine}";
            if (!string.IsNullOrWhiteSpace(eshop.SouboroveUloziste))
            {
                string soubor = eshop.NazevSouboru ?? "heureka.xml";
                shop.Save(Path.Combine(eshop.SouboroveUloziste, soubor));
                hlaseni += $"Exportováno do souboru {soubor}{Environment.NewLine}";
            }
            if (!string.IsNullOrWhiteSpace(eshop.FTPServer))
                hlaseni += eshop.NahrejNaFTP(shop, false);
            eshop.ZalogujExport(hlaseni, odKdy);
        }
        return shop;
    }
}
