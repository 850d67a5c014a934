/*
 * Imports opening stock from the first worksheet of a spreadsheet in two stages.
 * NactiPocatecniStavyZasobXLS loads the existing records into lookup dictionaries, reads the
 * columns and rows, and hands them to ImportujProduktyPocatecnichStavu, which creates missing
 * products and fills their attributes and prices. It then saves. If that save succeeds and a
 * receipt series and the warehouse, quantity and price columns exist,
 * ImportujPocatecniStavyNaSkladech turns the rows into receipt movements. Those movements are
 * written in batches of 200 through UlozDavkuPocatecnichStavu. Results and errors are appended to
 * the caller's protokol string.
 */
using Torravio.Framework;
using DevExpress.Spreadsheet;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public partial class BLImporty
    {
        /// <summary>
        /// Works through the rows in file order, resolving codes through the context dictionaries.
        /// Attributes and prices are written only to products that are still new, so records
        /// already saved in the database keep their values. If a code appears twice in the file,
        /// the second row finds the unsaved product created by the first and overwrites its
        /// attributes.
        /// </summary>
        private static void ImportujProduktyPocatecnichStavu(IEnumerable<ImportRadekZasobXls> radky, ImportProduktuPocatecnichStavuContext context)
        {
            foreach (var props in radky)
            {
                // Uses IsNullOrEmpty, so a code made only of spaces is not skipped here and is
                // looked up as a code.
                if (string.IsNullOrEmpty(props.Kod))
                {
                    continue;
                }

                context.ProduktyDict.TryGetValue(KlicProVyhledani(props.Kod), out var produkt);

                if (produkt == null)
                {
                    // An unknown code with no name creates nothing, and the row is ignored for the
                    // product import.
                    if (string.IsNullOrWhiteSpace(props.Nazev))
                    {
                        continue;
                    }
                    produkt = new Produkt(context.DatovyProstor)
                    {
                        Kod = props.Kod
                    };
                    context.Produkty.Add(produkt);
                    // Registering the new product under the same key lets later rows with this
                    // code reuse it. The stock import, which receives this same dictionary, can
                    // then find it too.
                    context.ProduktyDict[KlicProVyhledani(props.Kod)] = produkt;
                    produkt.Nazev = props.Nazev;
                }

                // IsNew is true both for products created just above and for ones created by
                // earlier rows in this run.
                if (props != null && produkt.IsNew)
                {
                    MaterialovaSkupina materialovaSkupina = null;
                    if (!string.IsNullOrWhiteSpace(props.KodMaterialoveSkupiny))
                    {
                        context.MaterialoveSkupinyDict.TryGetValue(KlicProVyhledani(props.KodMaterialoveSkupiny), out materialovaSkupina);
                    }
                    // An unknown or blank group code falls back to the default group, the first
                    // one marked SkladováPoložka. That default can itself be null when no such
                    // group exists.
                    produkt.MS = materialovaSkupina ?? context.VychoziMaterialovaSkupina;

                    Jednotka jednotka = null;
                    if (!string.IsNullOrWhiteSpace(props.KodJednotky))
                    {
                        context.JednotkyDict.TryGetValue(KlicProVyhledani(props.KodJednotky), out jednotka);
                    }
                    // The same fallback applies here: the default is the unit "KS", otherwise the
                    // first unit.
                    produkt.Jednotka = jednotka ?? context.VychoziJednotka;

                    // A letter code takes priority over a numeric rate, and an unrecognised letter
                    // keeps the basic rate. With only a number, 0 gives Nulova, 5 gives
                    // Druhá_snížená_Sazba and 12 gives Snížená_sazba. A value of 21 or a negative
                    // rate stays at Základní_sazba.
                    DruhSazbyDPHEnum sazbaDph = DruhSazbyDPHEnum.Základní_sazba;

                    if (!string.IsNullOrWhiteSpace(props.KodSazbyDph))
                    {
                        switch (props.KodSazbyDph)
                        {
                            case "S": sazbaDph = DruhSazbyDPHEnum.Snížená_sazba; break;
                            case "D": sazbaDph = DruhSazbyDPHEnum.Druhá_snížená_Sazba; break;
                            case "O": sazbaDph = DruhSazbyDPHEnum.Osvobozeno; break;
                            case "B": sazbaDph = DruhSazbyDPHEnum.Nulova; break;
                        }
                    }
                    else if (props.SazbaDph.HasValue)
                    {
                        double sazba = props.SazbaDph.Value;
                        
                        if (sazba == 0)
                        {
                            sazbaDph = DruhSazbyDPHEnum.Nulova;
                        }
                        else if (sazba > 0 && sazba <= 10)
                        {
                            sazbaDph = DruhSazbyDPHEnum.Druhá_snížená_Sazba;
                        }
                        else if (sazba > 10 && sazba <= 15)
                        {
                            sazbaDph = DruhSazbyDPHEnum.Snížená_sazba;
                        }
                    }
                    produkt.DruhSazbyDPH = sazbaDph;

                    // Unlike the product type below, an account that is not found is silently
                    // ignored and nothing is created.
                    if (!string.IsNullOrWhiteSpace(props.KodTrzbovehoUctu))
                    {
                        context.UctyDict.TryGetValue(KlicProVyhledani(props.KodTrzbovehoUctu), out var trzbovyUcet);
                        if (trzbovyUcet != null)
                        {
                            produkt.UcetTrzby = trzbovyUcet;
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(props.Nazev2))
                    {
                        produkt.Nazev2 = props.Nazev2;
                    }

                    if (!string.IsNullOrWhiteSpace(props.Ean))
                    {
                        produkt.EAN = props.Ean;
                    }

                    // A product type that is not found is created and added to both the collection
                    // and the dictionary. Later rows with the same type code then share it.
                    if (!string.IsNullOrWhiteSpace(props.KodTypu))
                    {
                        context.TypyProduktuDict.TryGetValue(KlicProVyhledani(props.KodTypu), out var typProduktu);
                        if (typProduktu == null)
                        {
                            typProduktu = new TypProduktu(context.DatovyProstor)
                            {
                                Kod = props.KodTypu
                            };
                            context.TypyProduktu.Add(typProduktu);
                            context.TypyProduktuDict[KlicProVyhledani(props.KodTypu)] = typProduktu;
                        }
                        produkt.Typ = typProduktu;
                    }

                    if (!string.IsNullOrWhiteSpace(props.KodKombinovaneNomenklatury))
                    {
                        context.KombinovaneNomenklaturyDict.TryGetValue(KlicProVyhledani(props.KodKombinovaneNomenklatury), out var kn);
                        if (kn != null)
                        {
                            produkt.KombinovanaNomenklatura = kn;
                        }
                    }

                    // The unit here is the one found from the row, and it stays null when the
                    // default unit was used. For G, KG or T, the stored value becomes that unit's
                    // factor in kilograms (0.001, 1 or 1000) in place of the row's value. For any
                    // other unit, the row's value is kept.
                    if (props.VahaKg.HasValue)
                    {
                        double j = props.VahaKg.Value;
                        if (jednotka != null)
                        {
                            if (jednotka.Kod?.ToUpper() == "G")
                            {
                                j = 0.001;
                            }
                            else if (jednotka.Kod?.ToUpper() == "KG")
                            {
                                j = 1;
                            }
                            else if (jednotka.Kod?.ToUpper() == "T")
                            {
                                j = 1000;
                            }
                        }
                        produkt.VahaKg = j;
                    }

                    // Only a positive value sets the heat value and marks the product for alcohol
                    // excise. Zero or a missing value leaves both unchanged.
                    if ((props.SpalneTeplo ?? 0) > 0)
                    {
                        produkt.SpalneTeplo = (double)props.SpalneTeplo;
                        produkt.DruhSpotrebniDane = SpotrebniDanEnum.Spotřební_daň_alkohol;
                    }

                    if (!string.IsNullOrWhiteSpace(props.IcoDodavatele))
                    {
                        // The supplier is matched by company ID number (Ico), not by a code, and
                        // nothing is changed when no match is found.
                        context.FirmyPodleIcoDict.TryGetValue(KlicProVyhledani(props.IcoDodavatele), out var dodavatel);
                        if (dodavatel != null)
                        {
                            produkt.Dodavatel = dodavatel;
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(props.KodDodavatele))
                    {
                        produkt.KodDodavatele = props.KodDodavatele;
                    }

                    if (!string.IsNullOrWhiteSpace(props.KodZemePuvodu))
                    {
                        context.ZemeDict.TryGetValue(KlicProVyhledani(props.KodZemePuvodu), out var zemePuvodu);
                        if (zemePuvodu != null)
                        {
                            produkt.ZemePuvodu = zemePuvodu;
                        }
                    }

                    // The switch compares exact strings, so only "VÝRČÍSLA" and "ŠARŽE" in that
                    // exact case are recognised. Anything else, including null, resets the
                    // breakdown to Žádné.
                    DalsiCleneniProduktu dalsiCleneni = DalsiCleneniProduktu.Žádné;
                    switch (props.KodDalsihoCleneni)
                    {
                        case "VÝRČÍSLA":
                            dalsiCleneni = DalsiCleneniProduktu.Výrobní_čísla;
                            break;
                        case "ŠARŽE":
                            dalsiCleneni = DalsiCleneniProduktu.Šarže;
                            break;
                    }
                    produkt.DalsiCleneni = dalsiCleneni;

                    // ceny
                    foreach (var ceny in props.Ceny)
                    {
                        // Price keys come from the column reader and are resolved against
                        // context.Obdobi. A key with no matching period skips that price.
                        CenikNaObdobi cenikNaObdobi = context.Obdobi.Find(ceny.Key);

                        if (cenikNaObdobi != null)
                        {
                            decimal cena = ceny.Value;
                            // A zero or negative price is skipped, so it neither creates a price
                            // nor changes an existing one.
                            if (cena <= 0)
                            {
                                continue;
                            }

                            // The key is the trimmed product code, "|" and the period Oid, for
                            // example "ABC|42". It must match the key built when the existing
                            // prices are loaded, or the existing price will not be found and a
                            // second one will be created.
                            string klicCeny = produkt.Kod.Trim() + "|" + cenikNaObdobi.Oid.ToString();

                            CenaProduktu cenaProduktu = context.Ceny.Find(klicCeny);

                            if (cenaProduktu == null)
                            {
                                cenaProduktu = new CenaProduktu(context.DatovyProstor)
                                {
                                    CenikNaObdobi = cenikNaObdobi,
                                    Produkt = produkt,
                                };

                                // Registering the new price means a later row for the same product
                                // and period updates it instead of adding another.
                                context.Ceny.Add(klicCeny, cenaProduktu);
                            }

                            cenaProduktu.Cena = cena;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Returns null when either the receipt series or movement kind 01 is missing, and the
        /// callers treat that as a failure. The result of Doklad.Poridit is cast directly, so a
        /// document of another type throws InvalidCastException instead of giving null.
        /// </summary>
        private static Prijemka VytvorPrijemkuPocatecnichStavu(ImportPocatecnichStavuSkladuContext context)
        {
            if (context.RadaPr == null || context.DpPocatecniStav == null)
            {
                return null;
            }

            Prijemka prijemka = (Prijemka)Doklad.Poridit(context.RadaPr, null);
            if (prijemka != null)
            {
                prijemka.Datum = context.DatumPrijmu;
            }
            return prijemka;
        }

        /// <summary>
        /// Writes one batch, meaning every movement added to the current receipt since the last
        /// write. It does nothing when no rows are pending or there is no receipt, so calling it a
        /// last time after the loop is harmless.
        /// </summary>
        private static void UlozDavkuPocatecnichStavu(ImportPocatecnichStavuSkladuContext context)
        {
            if (context.CitacRadkuKZapisu <= 0 || context.Prijemka == null)
            {
                return;
            }

            // Reservations are preloaded before Save, and the cache is released right after Save
            // whether or not the save succeeded.
            PrednactiRezervacePrijemky(context.DatovyProstor, context.Prijemka);

            bool ulozeno = context.DatovyProstor.Save(true);

            UvolniCacheRezervaciPoUlozeni(context.DatovyProstor);

            if (!ulozeno)
            {
                // DatovyProstor may not hold an exception after a failed save, so a generic one is
                // made up to give the message text.
                Exception ex = context.DatovyProstor.Exception ?? new Exception("Neznámá chyba při uložení dat");
                // Pending changes are cancelled before throwing, so the failed batch is not left
                // waiting in the data space.
                context.DatovyProstor.Cancel(false);
                throw new Exception(string.Format("Chyba při uložení dat{0}{1}", Environment.NewLine, ex.Message), ex);
            }

            // Clearing the receipt makes the next row that has stock create a new receipt at the
            // check inside the loop. Each batch of up to 200 movements therefore ends up on its
            // own receipt.
            context.Prijemka = null;
            context.CitacRadkuKZapisu = 0;
        }

        /// <summary>
        /// Builds the lookups for warehouses, locations, series and machines once, then adds one
        /// receipt movement per row that has a warehouse and a nonzero quantity or price.
        /// Warehouses, series and machines that are not found are created as they are needed.
        /// </summary>
        private static void ImportujPocatecniStavyNaSkladech(DatovyProstor datovyProstor,
                                                             IEnumerable<ImportRadekZasobXls> radky,
                                                             Dictionary<string, Produkt> produktyDict,
                                                             RadaDokladu radaPR,
                                                             DateTime datumPrijmu,
                                                             ref string protokol)
        {
            SupervisorCore.ShowWaitWindow("Importují se počáteční stavy zásob");

            PrednactiDataProValidaceProduktu(datovyProstor, produktyDict.Values);
            PrednactiDataProValidacePohybu(datovyProstor);

            ImportPocatecnichStavuSkladuContext context = new ImportPocatecnichStavuSkladuContext
            {
                DatovyProstor = datovyProstor,
                RadaPr = radaPR,
                DatumPrijmu = datumPrijmu,
                DpPocatecniStav = datovyProstor.Query<DruhPohybuMaterialu>()
                    .FirstOrDefault(x => x.Kod == DruhPohybuMaterialu.kodDruhPohybuMaterialu01),
                Sklady = new XPCollection<Sklad>(datovyProstor, true),
                LokaceDict = datovyProstor.Query<UlozneMisto>()
                    .ToArray()
                    .GroupBy(x => KlicProVyhledani(x.Kod), StringComparer.OrdinalIgnoreCase)
                    .Where(x => !string.IsNullOrWhiteSpace(x.Key))
                    .ToDictionary(x => x.Key, x => x.First(), StringComparer.OrdinalIgnoreCase),
                SkupinySkladu = new XPCollection<SkupinaSkladu>(datovyProstor, true),
                VychoziSkupinaSkladu = null,
                Serie = new XPCollection<Serie>(datovyProstor, true),
                SerieDict = new Dictionary<string, Serie>(StringComparer.OrdinalIgnoreCase),
                Stroje = new XPCollection<Stroj>(datovyProstor, true),
                StrojDict = new Dictionary<string, Stroj>(StringComparer.OrdinalIgnoreCase)
            };

            context.SkladyDict = VytvorLookup(context.Sklady, x => x.Kod);

            foreach (Serie existujiciSerie in context.Serie)
            {
                if (existujiciSerie.Produkt?.Kod != null && existujiciSerie.Cislo != null)
                {
                    // Series are keyed by product code and series number, so the same number under
                    // two products refers to two separate series.
                    context.SerieDict[KlicProVyhledani(existujiciSerie.Produkt.Kod) + "|" + KlicProVyhledani(existujiciSerie.Cislo)] = existujiciSerie;
                }
            }

            foreach (Stroj stroj in context.Stroje)
            {
                if (stroj.VyrobniCislo != null)
                {
                    context.StrojDict[KlicProVyhledani(stroj.VyrobniCislo)] = stroj;
                }
            }

            // Takes the first existing warehouse group as the default. When there is none, it
            // stays null and a group "000" is created on first use.
            context.VychoziSkupinaSkladu = context.SkupinySkladu.FirstOrDefault();

            // The first receipt is created before the loop, so a missing series or movement kind
            // is reported once and no row is processed.
            context.Prijemka = VytvorPrijemkuPocatecnichStavu(context);

            if (context.Prijemka == null)
            {
                if (context.DpPocatecniStav == null)
                {
                    protokol += string.Format($"Chyba při vytvoření příjemky - nenalezen DP {DruhPohybuMaterialu.kodDruhPohybuMaterialu01} počáteční stav");
                }
                else
                {
                    protokol += string.Format("Chyba při vytvoření příjemky");
                }
                return;
            }

            foreach (ImportRadekZasobXls radek in radky)
            {
                if (string.IsNullOrEmpty(radek.Kod))
                {
                    continue;
                }

                // The dictionary also holds the products created by the product import earlier in
                // this run, so new products receive stock too.
                produktyDict.TryGetValue(KlicProVyhledani(radek.Kod), out Produkt produkt);

                if (produkt == null)
                {
                    continue;
                }

                Sklad sklad = null;
                UlozneMisto lokace = null;
                Serie serie = null;
                // A blank warehouse code leaves sklad null, and then no movement is written for
                // the row. An unknown code creates a warehouse in the default group.
                if (!string.IsNullOrWhiteSpace(radek.KodSkladu) && !context.SkladyDict.TryGetValue(KlicProVyhledani(radek.KodSkladu), out sklad))
                {
                    SkupinaSkladu skupinaSkladu = context.VychoziSkupinaSkladu;
                    if (skupinaSkladu == null)
                    {
                        // The new group is stored as the default, so it is created only once per
                        // import.
                        skupinaSkladu = new SkupinaSkladu(context.DatovyProstor)
                        {
                            Kod = "000",
                            Nazev = "Vytvořeno při importu počátečních stavů zásob"
                        };
                        context.SkupinySkladu.Add(skupinaSkladu);
                        context.VychoziSkupinaSkladu = skupinaSkladu;
                    }

                    sklad = new Sklad(context.DatovyProstor)
                    {
                        Kod = radek.KodSkladu,
                        Skupina = skupinaSkladu,
                        Nazev = "Vytvořen při importu počátečních stavů zásob"
                    };
                    context.Sklady.Add(sklad);

                    string klicSkladu = KlicProVyhledani(radek.KodSkladu);
                    context.SkladyDict[klicSkladu] = sklad;
                }

                if (!string.IsNullOrWhiteSpace(radek.KodLokace))
                {

                    if (context.LokaceDict.TryGetValue(KlicProVyhledani(radek.KodLokace), out var cachedLok))
                    {
                        lokace = cachedLok;   // použij existující
                    }
                    else
                    {
                        // A new location gets only its code. It is registered in the lookup alone,
                        // so later rows with the same code reuse it.
                        lokace = new UlozneMisto(context.DatovyProstor)
                        {
                            Kod = radek.KodLokace
                        };

                        string klicLokace = KlicProVyhledani(radek.KodLokace);

                        context.LokaceDict.Add(klicLokace, lokace); // jen po vytvoření
                    }
                }

                if (!string.IsNullOrWhiteSpace(radek.CisloSerie))
                {
                    // Uses the same key form as the preloaded series, so existing series of this
                    // product are reused.
                    string klicSerie = KlicProVyhledani(produkt.Kod) + "|" + KlicProVyhledani(radek.CisloSerie);
                    if (!context.SerieDict.TryGetValue(klicSerie, out serie))
                    {
                        serie = new Serie(context.DatovyProstor)
                        {
                            Cislo = radek.CisloSerie,
                            Produkt = produkt
                        };
                        context.Serie.Add(serie);
                        context.SerieDict[klicSerie] = serie;
                    }

                    // The note is written to existing series as well as new ones, replacing their
                    // previous note.
                    if (!string.IsNullOrWhiteSpace(radek.PoznamkaSerie))
                    {
                        serie.Poznamka = radek.PoznamkaSerie;
                    }
                }

                // A serial number is stored on the series only when the row also names a series.
                if (!string.IsNullOrWhiteSpace(radek.VyrobniCislo) && serie != null)
                {
                    serie.VyrobniCislo = radek.VyrobniCislo;
                }

                // A machine is handled only when the row has both a serial number and a machine
                // name. An existing machine is matched by serial number alone, so its name is not
                // changed.
                if (!string.IsNullOrWhiteSpace(radek.VyrobniCislo) && !string.IsNullOrWhiteSpace(radek.NazevStroje))
                {
                    string klicStroje = KlicProVyhledani(radek.VyrobniCislo);

                    if (!context.StrojDict.TryGetValue(klicStroje, out var stroj))
                    {
                        stroj = new Stroj(context.DatovyProstor)
                        {
                            VyrobniCislo = radek.VyrobniCislo,
                            Nazev = radek.NazevStroje
                        };

                        context.Stroje.Add(stroj);
                        context.StrojDict[klicStroje] = stroj;
                    }

                    if (serie != null)
                    {
                        serie.ExistujeVazbaNaStroj = true;
                        serie.Stroj = stroj;
                    }

                    if (!string.IsNullOrWhiteSpace(radek.RzStroje))
                    {
                        stroj.RegZnacka = radek.RzStroje;
                    }
                }

                // A movement is written when either value is nonzero. For example, quantity 0 and
                // price 150 still gives a movement with quantity 0 and price 150.
                if (sklad != null && (radek.ZustatekMnozstvi.GetValueOrDefault() != 0 || radek.ZustatekCena.GetValueOrDefault() != 0))
                {
                    double mnozstvi = radek.ZustatekMnozstvi.GetValueOrDefault();
                    decimal cena = radek.ZustatekCena.GetValueOrDefault();

                    // After a batch has been saved, the receipt is null, so a new one is created
                    // here for the next batch. If that fails, the loop stops, and the rows already
                    // pending are still saved after the loop.
                    if (context.Prijemka == null)
                    {
                        context.Prijemka = VytvorPrijemkuPocatecnichStavu(context);
                        if (context.Prijemka == null)
                        {
                            protokol += string.Format("Chyba při vytvoření příjemky{0}", Environment.NewLine);
                            break;
                        }
                    }
                    PohybProduktu pohybProduktu = new PohybProduktu(context.DatovyProstor);
                    pohybProduktu.Doklad = context.Prijemka;
                    pohybProduktu.DP = context.DpPocatecniStav;
                    pohybProduktu.Strana = DruhPrijemVydejEnum.Příjem;
                    pohybProduktu.Sklad = sklad;
                    pohybProduktu.Lokace = lokace;
                    pohybProduktu.Produkt = produkt;
                    pohybProduktu.Text1 = produkt.Nazev;
                    pohybProduktu.Mnozstvi = mnozstvi;
                    // The same imported value is used as both the revenue price and the cost
                    // price.
                    pohybProduktu.CenaVynos = cena;
                    pohybProduktu.CenaNaklad = cena;

                    if (serie != null)
                    {
                        pohybProduktu.Serie = serie;
                    }
                    context.CitacRadkuKZapisu++;
                }

                // The counter is checked after every row, so a batch is saved as soon as it
                // reaches 200 pending movements.
                if (context.CitacRadkuKZapisu >= 200)
                {
                    UlozDavkuPocatecnichStavu(context);
                }
            }

            // Writes the remaining movements of the last, partly filled batch.
            UlozDavkuPocatecnichStavu(context);

            // "OK" is appended even when the loop stopped early after writing an error to
            // protokol.
            protokol += string.Format("OK");
        }

        /// <summary>
        /// Public entry point for the whole import. It does not return a result; success and errors
        /// are reported only through protokol.
        /// </summary>
        public static void NactiPocatecniStavyZasobXLS(DatovyProstor datovyProstor, string JmenoXLSSouboru, RadaDokladu radaPR, ref string protokol, DateTime datumPrijmu)
        {
            try
            {
                Workbook workbook = new Workbook();
                workbook.LoadDocument(JmenoXLSSouboru);

                // Only the first worksheet is read.
                Worksheet xls = workbook.Worksheets[0];
                if (xls == null)
                {
                    protokol += "Chyba při otevření souboru";
                    return;
                }

                // These loaded collections also receive the products and product types created
                // during the import.
                XPCollection<Produkt> listProduktu = new XPCollection<Produkt>(datovyProstor, true);
                XPCollection<MaterialovaSkupina> listMateriaSkupin = new XPCollection<MaterialovaSkupina>(datovyProstor, true);
                XPCollection<Jednotka> listJednotek = new XPCollection<Jednotka>(datovyProstor, true);
                XPCollection<Ucet> listUctu = new XPCollection<Ucet>(datovyProstor, true);
                XPCollection<Firma> listFirem = new XPCollection<Firma>(datovyProstor, true);
                XPCollection<Zeme> listZemi = new XPCollection<Zeme>(datovyProstor, true);
                XPCollection<KombinovanaNomenklatura> listKN = new XPCollection<KombinovanaNomenklatura>(datovyProstor, true);
                XPCollection<TypProduktu> listTypuProduktu = new XPCollection<TypProduktu>(datovyProstor, true);

                Dictionary<string, Produkt> produktyDict = VytvorLookup(listProduktu, x => x.Kod);

                // Called before the product import and again after it, so that the second call
                // also covers the products created by the import.
                PrednactiDataProValidaceProduktu(datovyProstor, produktyDict.Values);
                PrednactiDataProValidacePohybu(datovyProstor);

                // načteme obdobi
                Dictionary<string, CenikNaObdobi> obdobi = new Dictionary<string, CenikNaObdobi>();
                // Periods are sorted newest first, so the first one met for each price list code
                // is the latest. For example, with periods starting in January and July for code
                // "A", the July one is kept.
                var cenikyNaObdobi = datovyProstor.Query<CenikNaObdobi>()
                    .OrderByDescending(x => x.PlatnyOd)
                    .ToList();

                Dictionary<string, CenikNaObdobi> posledniObdobiPodleKoduCeniku = new Dictionary<string, CenikNaObdobi>(StringComparer.OrdinalIgnoreCase);
                foreach (var cenikNaObdobi in cenikyNaObdobi)
                {
                    string kodCeniku = KlicProVyhledani(cenikNaObdobi.Cenik?.Kod);
                    if (!string.IsNullOrWhiteSpace(kodCeniku) && !posledniObdobiPodleKoduCeniku.ContainsKey(kodCeniku))
                    {
                        posledniObdobiPodleKoduCeniku[kodCeniku] = cenikNaObdobi;
                    }
                }

                // Only prices that belong to these latest periods are preloaded, and their keys
                // are built the same way as in the product import.
                List<int> listObdobi = posledniObdobiPodleKoduCeniku.Values
                    .Select(x => x.Oid)
                    .Distinct()
                    .ToList();

                Dictionary<string, CenaProduktu> ceny = datovyProstor.Query<CenaProduktu>()
                    .Where(x => listObdobi.Contains(x.CenikNaObdobi.Oid))
                    .ToDictionary(x => x.Produkt.Kod.Trim() + "|" + x.CenikNaObdobi.Oid.ToString(), x => x);

                // obdobi is created empty above and passed to the column reader. The product
                // import later resolves price keys against this same dictionary.
                ImportSloupcePocatecnichStavu sloupce = NactiSloupcePocatecnichStavu(xls, posledniObdobiPodleKoduCeniku, obdobi);

                // A negative column index means the column was not found. Without the code column,
                // nothing is imported.
                if (sloupce.Kod < 0)
                {
                    protokol += "Nenalezen sloupec s kódem položky";
                    return;
                }

                List<ImportRadekZasobXls> radky = NactiRadkyPocatecnichStavu(xls, sloupce);

                SupervisorCore.ShowWaitWindow("Importují se karty produktů");

                ImportujProduktyPocatecnichStavu(radky, new ImportProduktuPocatecnichStavuContext
                {
                    DatovyProstor = datovyProstor,
                    Produkty = listProduktu,
                    TypyProduktu = listTypuProduktu,
                    ProduktyDict = produktyDict,
                    MaterialoveSkupinyDict = VytvorLookup(listMateriaSkupin, x => x.Kod),
                    JednotkyDict = VytvorLookup(listJednotek, x => x.Kod),
                    UctyDict = VytvorLookup(listUctu, x => x.Kod),
                    FirmyPodleIcoDict = VytvorLookup(listFirem, x => x.Ico),
                    ZemeDict = VytvorLookup(listZemi, x => x.Kod),
                    KombinovaneNomenklaturyDict = VytvorLookup(listKN, x => x.Kod),
                    TypyProduktuDict = VytvorLookup(listTypuProduktu, x => x.Kod),
                    Obdobi = obdobi,
                    Ceny = ceny,
                    VychoziMaterialovaSkupina = listMateriaSkupin.FirstOrDefault(x => x.SystemovyDruhProduktu == DruhProduktuEnum.SkladováPoložka),
                    VychoziJednotka = listJednotek.FirstOrDefault(x => x.Kod.ToUpper() == "KS") ?? listJednotek.FirstOrDefault()
                });

                PrednactiDataProValidaceProduktu(datovyProstor, produktyDict.Values);

                // Products are saved before the stock import, so the movements refer to products
                // that have already been written. If this save fails, the stock import is skipped.
                if (datovyProstor.Save(true))
                {
                    protokol += $"OK{Environment.NewLine}";

                    // The stock import runs only when a receipt series was given and the
                    // warehouse, quantity and price columns were all found. Otherwise only
                    // products are imported.
                    if (radaPR != null && sloupce.Sklad >= 0 && sloupce.ZustatekMnozstvi >= 0 && sloupce.ZustatekCena >= 0)
                    {
                        ImportujPocatecniStavyNaSkladech(datovyProstor, radky, produktyDict, radaPR, datumPrijmu, ref protokol);
                    }
                }
                else
                {
                    protokol += $"Chyba při uložení dat{Environment.NewLine}{datovyProstor.Exception.Message}";
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and their message is added to protokol instead of being
                // rethrown, so the caller has to check protokol.
                SupervisorCore.LogException(ex);
                protokol += ex.Message;
            }
            finally
            {
                // Runs on every exit path, including the early returns, so the wait window never
                // stays open.
                SupervisorCore.HideWaitForm();
            }
        }
    }
}
