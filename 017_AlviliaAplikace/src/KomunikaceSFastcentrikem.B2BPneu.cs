/*
 * Builds the stock export for the B2B tyre eshop. Each product flagged for export on that eshop
 * gets its available stock summed over the eshop's warehouses and a price, and becomes one
 * semicolon-separated row. The rows are saved to the eshop's file store, uploaded by FTP and
 * logged. Everything runs in one session, and nothing is exported unless the eshop, its warehouses
 * and a price list are all found.
 */
using System;
using System.IO;
using System.Linq;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    // The B2B pneu stock export of KomunikaceSFastcentrikem, kept apart from KomunikaceSFastcentrikem.ExportSkladu.cs
    // (which stays out of the build) because the catalogue form and ExportProduktu call it.
    public static partial class KomunikaceSFastcentrikem
    {
        /// <summary>
        /// Exportuje dostupnost a ceny zboží pro B2B pneu eshop do CSV souboru a na FTP.
        /// </summary>
        public static void ExportDostupnostiZboziDoB2BPneu()
        {
            using (var s = SupervisorCore.GetSession())
            {
                DateTime zpracovaniOd = DateTime.Now;
                String vysledekExportu = DateTime.Now.ToString() + Environment.NewLine;
                var jeSkladem = s.Query<DostupnostProduktu>().Where(x => x.Skladem).Select(x => x.Oid).FirstOrDefault();
                var eshop = s.Query<Eshop>().FirstOrDefault(x => x.Typ == EshopyEnum.B2BPneu);

                var skladyEshopu = eshop.DejSkladyEshopu();
                // The price list is the eshop's own one. Without it, a dated price list is used,
                // with entries of the default list ordered first. If there is none, the value is
                // 0, which stops the export below.
                var cenikoid = (eshop.Cenik?.Oid ?? s.Query<CenikNaObdobi>().OrderBy(x => x.Cenik.Vychozi ? 0 : 1).FirstOrDefault()?.Oid) ?? 0;

                if (eshop != null && skladyEshopu.Any() && cenikoid > 0)
                {
                    // The price is the highest price without VAT that the product has in the
                    // chosen price list. A NettoCena on the eshop code overrides it in the row.
                    var ean = s.Query<KodProduktuEshop>().Where(x => x.Eshop.Oid == eshop.Oid && x.Exportovat).Select(x => new
                    {
                        oid = x.Produkt.Oid,
                        cena = x.Produkt.Ceny.Where(y => y.CenikNaObdobi.Oid == cenikoid).Max(y => y.CenaBezDph),
                        ean = x.Produkt.EAN,
                        iean = x.Produkt.InterniCarovyKod,
                        x.NettoCena,
                        nazev = (x.Nazev ?? x.Produkt.Nazev),
                        kd = x.Produkt.KodDodavatele,
                        vyrobce = x.Produkt.Vyrobce.Nazev,
                    }).ToList();

                    var q2 = s.Query<Produkt>().Where(x => x.KodyEshop.Any(y => y.Eshop.Oid == eshop.Oid && y.Exportovat));

                    // Totals start at 0 for every exported product, so a product with no stock
                    // still appears in the export with zero.
                    var skladovyStreamovy = ean.ToDictionary(x => x.oid, x => (double)0);
                    foreach (var sklad in skladyEshopu)
                    {
                        var q3 = q2;
                        if (sklad.Value != null)
                        {
                            // A warehouse's criteria string narrows which products count their
                            // stock in that warehouse.
                            q3 = q2.AddWherePart(CriteriaOperator.Parse(sklad.Value));
                        }
                        foreach (var i in q3.Select(x => new
                        {
                            produkt = x.Oid,
                            skladem = x.SkladoveZustatky.Where(y => y.Sklad.Oid == sklad.Key).Sum(y => y.MnozstviKDispozici)
                        }))
                        {
                            // Totals add up across warehouses. For example, 3 available in one
                            // warehouse and 5 in another give 8.
                            skladovyStreamovy[i.produkt] += i.skladem;
                        }

                    }
                    HashSet<int>? purjeOmezeni = null;
                    if (!string.IsNullOrWhiteSpace(eshop.Omezeni))
                    {
                        var q4 = s.Query<Produkt>().AddWherePart(CriteriaOperator.Parse(eshop.Omezeni)).Select(x => x.Oid).ToArray();
                        // A restriction that matches no product leaves the set null, which means
                        // no restriction at all.
                        if (q4.Any())
                        {
                            purjeOmezeni = new HashSet<int>(q4);
                        }

                        if (ean.Any())
                        {
                            string data = null;
                            foreach (var i in ean.Where(x => purjeOmezeni == null || purjeOmezeni.Contains(x.oid)))
                            {
                                var stay = skladovyStreamovy[i.oid];
                                // Stock is capped at the eshop's maximum. For example, a total of
                                // 8 with a maximum of 5 is written as 5.
                                if (eshop.MaximalniZustatek != null && stay > eshop.MaximalniZustatek)
                                {
                                    stay = eshop.MaximalniZustatek.Value;
                                }
                                // The price column uses NettoCena when it is set, otherwise the
                                // price-list price. The column after it is always 0.
                                data += $"{i.kd};{i.ean};{i.iean};{i.vyrobce};{i.nazev};{i.NettoCena ?? i.cena};0;{stay};;" + Environment.NewLine;
                            }
                            var destinace = eshop.SouboroveUloziste;
                            // The file is written only when the target directory already exists.
                            // Without a configured name it is called export.csv.
                            if (Directory.Exists(destinace)) //uloziste souboru
                            {
                                File.WriteAllText(Path.Combine(destinace, eshop.NazevSouboru ?? "export.csv"), data);
                            }
                            // Upload and logging happen only when at least one row was produced.
                            // The log entry carries the start time recorded at the beginning.
                            if (!string.IsNullOrWhiteSpace(data))
                            {
                                eshop.ZalogujExport($"vyexportováno {ean.Count} produktů " + eshop.NahrejNaFTP(data, false), zpracovaniOd);
                            }

                        }


                    }
                }
            }
        }
    }
}
