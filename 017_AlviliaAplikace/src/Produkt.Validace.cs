/*
 * Keeps a product record consistent as it is edited and saved, by reacting to the change events
 * the framework passes to OnChanged. When an object becomes editable it fills defaults: internal
 * barcode, code, material group, placeholder price rows for current price lists and code rows for
 * active e-shops. Property changes copy dependent values, warn about duplicate codes or EANs, keep
 * the two Sunday rental flags exclusive and create or remove the configurator. After commit it
 * syncs variants with their parent, refreshes the barcode records and assigns a series to existing
 * movements, then reports a missing code or group through e.Error. GenerujKodProduktu and
 * GenerujNazevProduktu build codes and names, and the commit step uses them for variants.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;
using System.Collections.ObjectModel;

using static Torravio.Framework.SupervisorCore;
using DevExpress.Xpo.Metadata;
using System.Net.Http;
using System.Net.Http.Headers;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using System.Data;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Produkt))]
    public class ProduktValiadce : Validace<Produkt>
    {

        /// <summary>
        /// Turns off the duplicate EAN warning for this validation instance; nothing in this class
        /// turns it back on.
        /// </summary>
        public void NEKontrolovatDuplicitniEAN()
        {
            KontrolovatDuplicitniEAN = false;
        }

        /// <summary>
        /// Starts true, so the EAN branch of OnChanged queries for duplicates unless
        /// NEKontrolovatDuplicitniEAN has been called.
        /// </summary>
        private Boolean KontrolovatDuplicitniEAN { get; set; } = true;

        public ProduktValiadce(AXSpace dataSpace) : base(dataSpace)
        {

        }

        public override void OnChanged(Produkt
                                           data, IAXObjectChangedEventArgs e)
        {
            // The base handler runs first, so every default and check below builds on whatever it
            // has already set.
            base.OnChanged(data, e);

            // Only a new object that has just become editable gets its defaults, so existing
            // products keep their stored values.
            if (e.BecomeEditable && data.IsNew)
            {
                // An internal barcode and a derived code are produced only when a prefix is
                // configured, and only for fields that are still null.
                if(!string.IsNullOrWhiteSpace(SupervisorKlasikCore.Nastaveni.InterniEANPrefixProdukty))
                {
                    if (data.InterniCarovyKod == null) data.InterniCarovyKod = CarovyKodObjektu.GenerujEAN(SupervisorKlasikCore.Nastaveni.InterniEANPrefixProdukty);

                    if (data.Kod == null)
                    {
                        if (data.InterniCarovyKod?.Length > 1)
                        {
                            // The code is the internal barcode minus its final character, e.g.
                            // "1234567890128" gives "123456789012"; a barcode of length 0 or 1
                            // leaves Kod null.
                            data.Kod = data.InterniCarovyKod.Substring(0, data.InterniCarovyKod.Length - 1);
                        }
                    }
                }

                // Falls back to the first material group flagged Vychozi, or stays null if none is
                // flagged.
                if (data.MS == null)
                    data.MS = data.Session.Query<MaterialovaSkupina>().FirstOrDefault(x=>x.Vychozi);
            }

            if (e.BecomeEditable)
            {
                // Placeholder rows are added only when the product is the data space's determining
                // type, so a product edited inside another entity's space gets no extra rows.
                if (data.DatovyProstor?.UrcujiciTypDatLogiky == typeof(Produkt))
                {
                    // Change events on Ceny are suspended while the loop adds rows and resumed
                    // afterwards, so the additions are not reported one at a time.
                    data.Ceny.SuspendChangedEvents();

                    // Covers price lists with no end date or flagged JePlatny; a list that already
                    // has a row for this product is skipped, so repeated calls add no duplicates.
                    foreach (var cenik in data.Session.Query<CenikNaObdobi>().Where(x => x.PlatnyDo == null || x.JePlatny))
                    {
                        if (!data.Ceny.Any(x => x.CenikNaObdobi.Oid == cenik.Oid))
                        {
                            var cp = new CenaProduktu(data.Session);
                            cp.CenikNaObdobi = cenik;
                            data.Ceny.Add(cp);
                            // Fake is set after the row is added to the collection, as for the
                            // e-shop code rows below.
                            cp.Fake = true;
                        }
                    }

                    data.Ceny.ResumeChangedEvents();

                    // Same pattern as the prices: one Fake code row for each active e-shop that
                    // has none yet.
                    foreach(var eshop in data.Session.Query<Eshop>().Where(x=>x.Aktivni))
                    {
                        if(!data.KodyEshop.Any(x=>x.Eshop?.Oid == eshop.Oid))
                        {
                            var kp = new KodProduktuEshop(data.Session);
                            kp.Eshop = eshop;
                            data.KodyEshop.Add(kp);
                            kp.Fake = true;
                        }
                    }

                    if (data.IsNew)
                        data.DruhSazbyDPH = DruhSazbyDPHEnum.Základní_sazba;
                }
            }

            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged &&
                !data.IsDeleted)
            {
                // Choosing a material group copies its unit only if it has one, but always copies
                // its further-breakdown setting, even a null or default one.
                if (e.PropertyName == "MS" && data.MS != null)
                {
                    if (data.MS.Jednotka != null) data.Jednotka = data.MS.Jednotka;
                    data.DalsiCleneni = data.MS.DalsiCleneni;
                }

                // The code is handled only when it differs from the stored original; the trimmed
                // value is looked up and a match only shows a warning, so the edit is not
                // rejected.
                if (e.PropertyName == "Kod" && data.Kod != data.GetOriginalValue<String>("Kod"))
                {
                    data.Kod = data.Kod?.Trim();
                    if (data.Session.Query<Produkt>().Any(x => x.Kod == data.Kod))
                        SupervisorCore.ShowDialogMessage($"Produkt s kódem {data.Kod} již v systému existuje!", "Upozornění", AXDialogButtons.OK, AXDialogIcons.Warning);
                }

                // Empty or whitespace EANs are neither trimmed nor checked; the duplicate query
                // runs only while KontrolovatDuplicitniEAN is true.
                if (e.PropertyName == "EAN" && !string.IsNullOrWhiteSpace(data.EAN) && data.EAN != data.GetOriginalValue<String>("EAN"))
                {
                    data.EAN = data.EAN.Trim();

                    if (KontrolovatDuplicitniEAN)
                    {
                        if (data.Session.Query<Produkt>().Any(x => x.EAN == data.EAN))
                            SupervisorCore.ShowDialogMessage($"Produkt s EANem {data.EAN} již v systému existuje!", "Upozornění", AXDialogButtons.OK, AXDialogIcons.Warning);
                    }
                }

                // Turning one Sunday rental flag on clears the other, so at most one is true.
                // Validations are suspended around the assignment so the nested change is not
                // validated inside this handler.
                if (e.PropertyName == "PujcovnaNedeleZdarma" && data.PujcovnaNedeleZdarma)
                {
                    SuspendValidations();
                    data.PujcovnaNedeleUctovat = false;
                    ResumeValidations();
                }

                if (e.PropertyName == "PujcovnaNedeleUctovat" && data.PujcovnaNedeleUctovat)
                {
                    SuspendValidations();
                    data.PujcovnaNedeleZdarma = false;
                    ResumeValidations();
                }

                // Choosing a rental product fills only the fields still empty here; values the
                // user already entered are kept.
                if (e.PropertyName == "ProduktPujcovny" && data.ProduktPujcovny != null)
                {
                    if (data.Jednotka == null)
                        data.Jednotka = data.ProduktPujcovny.Jednotka;

                    if (string.IsNullOrWhiteSpace(data.Nazev))
                        data.Nazev = data.ProduktPujcovny.Nazev;

                    if (string.IsNullOrWhiteSpace(data.Nazev2))
                        data.Nazev2 = data.ProduktPujcovny.Nazev2;

                    if (data.Vyrobce == null)
                        data.Vyrobce = data.ProduktPujcovny.Vyrobce;

                    if (data.Dodavatel == null)
                        data.Dodavatel = data.ProduktPujcovny.Dodavatel;
                }
            }

            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged)
            {
                if (e.PropertyName == "Konfigurovat")
                {
                    if (data.Konfigurovat)
                    {
                        // Turning configuration on creates a base configurator named "Základ" only
                        // if none exists, and clears Skupiny.
                        if (data.Konfigurator == null)
                        {
                            data.Konfigurator = new Konfigurator(data.Session) { Nazev = "Základ", Produkt = data, Fake = true };
                            data.Skupiny = null;
                        }
                    }
                    else
                    {
                        if (data.Konfigurator != null)
                        {
                            // A saved configurator that is nested in another configurator's item
                            // or used by a Konfigurace is kept, and the return leaves the handler
                            // with Konfigurovat already false. A configurator that is new or
                            // unused is deleted, and Skupiny is cleared.
                            if (!data.Konfigurator.IsNew)
                            {
                                if (data.Session.Query<PolozkaKonfiguratoru>().Any(x => x.VnorenyKonfigurator.Oid == data.Konfigurator.Oid)) return;
                                if (data.Session.Query<Konfigurace>().Any(x => x.Konfigurator.Oid == data.Konfigurator.Oid)) return;
                            }

                            data.Konfigurator.Delete();
                            data.Konfigurator = null;
                            data.Skupiny = null;
                        }
                    }
                }
            }

            if (e.Reason == IAXObjectChangedReasonEnum.AfterCommit)
            {
                if (this.DatovyProstor.UrcujiciTypDatLogiky == typeof(Produkt))
                {
                    // After a variant group is saved, its manufacturer, supplier, VAT rate,
                    // discount settings, type, first category and unit are copied onto each
                    // variant.
                    if (data.MS?.SystemovyDruhProduktu == DruhProduktuEnum.Skupina_variant)
                    {
                        foreach (var varianta in data.Varianty)
                        {
                            varianta.Vyrobce = data.Vyrobce;
                            varianta.Dodavatel = data.Dodavatel;
                            varianta.DruhSazbyDPH = data.DruhSazbyDPH;
                            varianta.SkupinaSlevy = data.SkupinaSlevy;
                            varianta.NeuplatnovatSlevu = data.NeuplatnovatSlevu;
                            varianta.Typ = data.Typ;
                            varianta.PrvniKategorie = data.PrvniKategorie;
                            varianta.Jednotka = data.Jednotka;
                        }
                    }

                    if (data.RodicVarianty != null)
                    {
                        // For a variant, the name and code are regenerated through the product's
                        // own validation object, so an override of the virtual generators is used.
                        // The parent's shared fields are then copied, the same set a variant group
                        // pushes down.
                        data.Nazev = data.DejValidace<ProduktValiadce>().GenerujNazevProduktu(data, data.Session);
                        data.Kod = data.DejValidace<ProduktValiadce>().GenerujKodProduktu(data, data.Session);

                        data.Vyrobce = data.RodicVarianty.Vyrobce;
                        data.Dodavatel = data.RodicVarianty.Dodavatel;
                        data.DruhSazbyDPH = data.RodicVarianty.DruhSazbyDPH;
                        data.SkupinaSlevy = data.RodicVarianty.SkupinaSlevy;
                        data.NeuplatnovatSlevu = data.RodicVarianty.NeuplatnovatSlevu;
                        data.Typ = data.RodicVarianty.Typ;
                        data.PrvniKategorie = data.RodicVarianty.PrvniKategorie;
                        data.Jednotka = data.RodicVarianty.Jednotka;

                        foreach (var cp in data.RodicVarianty.Ceny)
                        {
                            // Prices are matched by price list; a list with no matching row gets a
                            // new row, and any row marked PevnaCena keeps its own price instead of
                            // the parent's.
                            var my = data.Ceny.FirstOrDefault(x => x.CenikNaObdobi?.Oid == cp.CenikNaObdobi?.Oid);
                            if (my == null)
                                my = new CenaProduktu(data.Session) { Produkt = data, CenikNaObdobi = cp.CenikNaObdobi };

                            if (!my.PevnaCena)
                            {
                                my.Cena = cp.Cena;
                            }
                        }
                    }

                    // Each kind of barcode record is refreshed from its source field. Package EANs
                    // and package codes are synced only when ViceBaliku is set and the Baleni
                    // collection is already loaded and not empty.
                    CarovyKodObjektu.ZaktualizujCarovyKod(data, CarovyKodObjektu.DruhCarovehoKoduEnum.EAN, data.EAN);
                    if (data.ViceBaliku && data.Baleni.IsLoaded && data.Baleni.Any())
                    {
                        CarovyKodObjektu.ZaktualizujCarovyKod(data, CarovyKodObjektu.DruhCarovehoKoduEnum.JinyEAN, data.Baleni.Select(x => x.CarovyKod).ToArray(), data.Baleni.ToArray());
                        CarovyKodObjektu.ZaktualizujCarovyKod(data, CarovyKodObjektu.DruhCarovehoKoduEnum.DodavatelskyKod, data.Baleni.Select(x => x.Kod).ToArray(), data.Baleni.ToArray());
                    }
                    CarovyKodObjektu.ZaktualizujCarovyKod(data, CarovyKodObjektu.DruhCarovehoKoduEnum.Kod, data.Kod);
                    CarovyKodObjektu.ZaktualizujCarovyKod(data, CarovyKodObjektu.DruhCarovehoKoduEnum.DodavatelskyKod, data.KodDodavatele);
                    CarovyKodObjektu.ZaktualizujCarovyKod(data, CarovyKodObjektu.DruhCarovehoKoduEnum.InterniCarovyKod, data.InterniCarovyKod);

                    if (data.DalsiCleneni == DalsiCleneniProduktu.Výrobní_čísla || data.DalsiCleneni == DalsiCleneniProduktu.Šarže)
                    {
                        // Applies only to a saved product whose breakdown has just changed to
                        // serial numbers or batches. An existing series with this number is
                        // reused, so a repeated save creates no second one.
                        if (!data.IsNew && data.Values.GetValueInfo("DalsiCleneni").IsChanged)
                        {
                            //pokud je změněno členění produktu na Šarže nebo Výrobní čísla, a už se na produkt naskladnilo nejaké množství, je automaticky produktu přiřazené paušální výr/šarže 999999

                            Serie s = data.Session.Query<Serie>().Where(x => x.Produkt == data && x.Cislo == "999999").FirstOrDefault();
                            if (s == null)
                            {
                                s = new Serie(data.Session);
                                data.Serie.Add(s);
                                s.Cislo = "999999";
                                s.SkupinaVC = true; //aby se Šarže/Výrobní číslo 999999 neobjevovalo v seznamu pokud nemá zbytek, musí se po každém pohybu kontrolovat, jestli je potřeba to změnit
                            }

                            // ToList fixes the set of movements without a series before they are
                            // reassigned to the shared series.
                            foreach (var ph in data.Pohyby.Where(x => x.Serie == null).ToList())
                            {
                                ph.Serie = s;
                            }
                        }
                    }

                    // The error is reset, then checked in order, so when both the code and the
                    // group are missing the group message is the one reported.
                    e.Error = null;
                    if (string.IsNullOrEmpty(data.Kod))
                        e.Error = "Nezadán kód produktu";
                    if (data.MS == null)
                        e.Error = "Nezadána skupina produktu";
                }
            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                // These names match the properties that the PropertyChanged branches of OnChanged
                // test.
                return new Collection<string>() { "Kod", "MS", "DalsiCleneni", "Konfigurovat", "PujcovnaNedeleZdarma", "PujcovnaNedeleUctovat", "ProduktPujcovny", "EAN" };
            }
        }

        /// <summary>
        /// Wrapper pro spoľnou logiku generovania kódu
        /// </summary>
        /// <param name="produkt"></param>
        /// <param name="session"></param>
        /// <returns></returns>
        public virtual string GenerujKodProduktu(Produkt produkt, Session session, string prefix = null)
        {
            // Any exception in the steps below, including a query or conversion failure, is caught
            // and the method returns an empty string instead of null.
            string kodProduktu = null;
            try
            {
                // A prefix passed by the caller is used as is; otherwise one is derived from
                // parameters, the material group or the configured expression, in that order.
                if (prefix == null)
                {
                    if (produkt.HodnotyParametru.Any(x => x.Parametr?.PoradiProGenerovaniProduktu > 0))
                    {
                        // Parameters with a positive generation order are concatenated in that
                        // order, each as its selected value's code or else its raw value. E.g.
                        // parent "TRIK" with "R" then "42" returns "TRIKR42", with no database
                        // query.
                        var generovanaCast = produkt.HodnotyParametru.Where(x => x.Parametr?.PoradiProGenerovaniProduktu > 0).OrderBy(x => x.Parametr.PoradiProGenerovaniProduktu).Select(x => (x.HodnotaVybrana?.Kod) ?? x.Hodnota).DefaultIfEmpty("").Aggregate((x, y) => x + y);

                        return (produkt.RodicVarianty?.Kod) + (generovanaCast);
                    }
                    else if(produkt.MS != null && !string.IsNullOrWhiteSpace(produkt.MS.PrefixKoduProduktu))
                    {
                            prefix = produkt.MS.PrefixKoduProduktu;
                    }
                    else
                    {
                        var vyrazPrefixuKoduProdukty = SupervisorKlasikCore.Nastaveni.VyrazPrefixuKoduProdukty;
                        if (!string.IsNullOrWhiteSpace(vyrazPrefixuKoduProdukty))
                        {
                            // The expression is evaluated against the product and used only if it
                            // yields a string; any other result leaves the prefix null.
                            if (produkt.Evaluate(DevExpress.Data.Filtering.CriteriaOperator.Parse(vyrazPrefixuKoduProdukty)) is string externiKod)
                                prefix = externiKod;
                        }
                    }
                }

                int delkaPrefixu = prefix?.Length ?? 0;

                string sql = "";
                if (delkaPrefixu > 0)
                {
                    // Finds the largest numeric suffix after the prefix among existing codes;
                    // single quotes in the prefix are doubled for the SQL literal.
                    sql = $"SELECT max(convert(float,substring(kod,{delkaPrefixu + 1},999))) as cislo FROM [Produkt] where len(kod)>={delkaPrefixu + 1} and left(kod,{delkaPrefixu})='{prefix.Replace("'", "''")}' and isnumeric(substring(kod,{delkaPrefixu + 1},999))=1";
                }
                else
                {
                    // With no prefix, only codes that are entirely numeric count toward the
                    // maximum.
                    sql = $"SELECT max(convert(float,kod)) as cislo FROM [Produkt] where isnumeric(kod)=1";
                }

                // Adds one to the maximum and pads to at least five digits, e.g. prefix "PR" with
                // highest suffix 41 gives "PR00042"; longer numbers are not cut.
                kodProduktu = (Convert.ToInt64(session.ExecuteScalar(sql)) + 1).ToString().PadLeft(5, '0');
                kodProduktu = prefix + kodProduktu;
            }
            catch (Exception)
            {
                kodProduktu = "";
            }

            return kodProduktu;
        }

        /// <summary>
        /// Wrapper pro spoľnou logiku generovania názvu produktu
        /// </summary>
        /// <param name="produkt"></param>
        /// <param name="session"></param>
        /// <returns></returns>
        public virtual string GenerujNazevProduktu(Produkt produkt, Session session)
        {
            // The generated name applies only to variants that have parameters with a positive
            // generation order; every other product falls through to the configured expression.
            if (produkt.RodicVarianty != null)
            {
                if (produkt.HodnotyParametru.Any(x => x.Parametr?.PoradiProGenerovaniProduktu > 0))
                {
                    // Only parameters limited to allowed values are joined, using "/". E.g. parent
                    // "Tričko" with "Červená" and "42" gives "Tričko - Červená/42". If none
                    // qualify, the name ends with " - ".
                    var generovanaCast = produkt.HodnotyParametru.Where(x => (x.Parametr?.PouzePripustneHodnoty ?? false) && x.Parametr?.PoradiProGenerovaniProduktu > 0).OrderBy(x => x.Parametr.PoradiProGenerovaniProduktu).Select(x => (x.HodnotaVybrana?.Hodnota) ?? x.Hodnota).DefaultIfEmpty("").Aggregate((x, y) => x + "/" + y);

                    return (produkt.RodicVarianty?.Nazev) + " - " + (generovanaCast);
                }
            }

            // When the expression is empty or does not yield a string, the method returns null.
            var vyrazNazvuProdukty = SupervisorKlasikCore.Nastaveni.VyrazNazvuProdukty;
            if (!string.IsNullOrWhiteSpace(vyrazNazvuProdukty))
            {
                if (produkt.Evaluate(DevExpress.Data.Filtering.CriteriaOperator.Parse(vyrazNazvuProdukty)) is string externiKod)
                {
                    return externiKod;
                }
            }

            return null;
        }
    }
}
