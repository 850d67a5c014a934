/*
 * Validates and completes Produkt objects when they become editable, when a property changes, and
 * when they are stored, and generates codes and names for products. OnChanged branches on the
 * event: for editing it fills defaults and adds placeholder prices and e-shop codes; for property
 * changes it trims, cross-checks and copies fields; for a store it syncs variant families,
 * refreshes barcodes and reports problems through e.Error. Code and name generation are virtual,
 * and the store branch reaches them through DejValidace<ProduktValidace>. The duplicate-EAN
 * warning can be turned off per instance with NEKontrolovatDuplicitniEAN.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Validator for Produkt. Its only per-instance state is the KontrolovatDuplicitniEAN switch;
    /// everything else is read from the product, its session and the shared settings.
    /// </summary>
    [AXProxy(typeof(Produkt))]
    public class ProduktValidace : Validace<Produkt>
    {
        /// <summary>
        /// When a product's data space has this value as its Logika, OnChanged skips adding
        /// placeholder prices, e-shop codes and the default VAT rate.
        /// </summary>
        public const string LogikaImportuTordevelKatalogu = "importkatalogu";

        /// <summary>
        /// Returns a new product code. It uses one of three sources: concatenated parameter values
        /// for variants; a prefix taken from the material group, the settings expression or the
        /// caller; or, with no prefix, the highest all-numeric code plus one. An explicit prefix
        /// skips both the parameter and the material-group logic, and the number length then stays
        /// at 5.
        /// </summary>
        public virtual string GenerujKodProduktu(Produkt produkt, Session session, string prefix = null)
        {
            string newCode = null;
            try
            {
                // Pokud zadán prefix, tak ignorujeme logiku generování kódu produktů z materiálu a z nastavení (to vše zůstane zachováno v kódu, nechceme nic ničit kvůli explicitnímu zadání prefixu)
                // prefix je pak brán v návaznosti na výsluednou délku (nejmenší povolená délka pro nevžené produkty je 3)

                // default_délka = 5
                int numberLenght = 5;

                // Parameter values and the material-group or expression prefix are used only when
                // the caller passes no prefix.
                if (prefix == null)
                {
                    // Nejjednodušší variantou jsou jsou nějaké parametry určené k tomuto účelů, jejichž hodnoty se zkonkatenují
                    var hodnotyParametruProGenerovaniKoduProduktu = produkt.HodnotyParametru
                        .Where(x => x.Parametr?.PoradiProGenerovaniProduktu > 0).OrderBy(x => x.Parametr.PoradiProGenerovaniProduktu)
                        .ToList();
                    // Parameter path, returned directly without the database query. Example:
                    // parent code "TR", parameters ordered 1 and 2 with separators "-" and none,
                    // values "RED" and "XL" give "TR-REDXL".
                    if (hodnotyParametruProGenerovaniKoduProduktu.Any())
                    {
                        string suffix = string.Concat(hodnotyParametruProGenerovaniKoduProduktu.Select(hp =>
                        {
                            // A selected value's Kod wins over the free-text Hodnota. A blank
                            // value is dropped together with its separator.
                            string hodnota = hp.HodnotaVybrana?.Kod ?? hp.Hodnota;
                            if (string.IsNullOrWhiteSpace(hodnota))
                                return null;

                            return (hp.Parametr?.OddelovacProKodProduktu ?? string.Empty) + hodnota;
                        }).Where(x => !string.IsNullOrWhiteSpace(x)));
                        // With no parent variant the parent part is empty, so the code is only the
                        // concatenated suffix.
                        newCode = (produkt.RodicVarianty?.Kod ?? string.Empty) + suffix;
                        return newCode;
                    }

                    // Určení prefixu - materiálová skupina
                    if (produkt.MS != null && !string.IsNullOrWhiteSpace(produkt.MS.PrefixKoduProduktu)) 
                    {
                        // A group length below 3 is ignored and the default 5 is kept.
                        prefix = produkt.MS.PrefixKoduProduktu;
                        if (produkt.MS.DelkaKoduProduktu >= 3)
                            numberLenght = produkt.MS.DelkaKoduProduktu;
                    }
                    else
                    {
                        // The settings expression is evaluated against the product. A result that
                        // is not a string leaves prefix null, which leads to the unprefixed
                        // numeric query.
                        string vyrazPrefixuKoduProduktu = SupervisorKlasikCore.Nastaveni.VyrazPrefixuKoduProdukty;
                        if (!string.IsNullOrWhiteSpace(vyrazPrefixuKoduProduktu))
                        {
                            string prefixFromExpression = produkt.Evaluate(CriteriaOperator.Parse(vyrazPrefixuKoduProduktu)) as string;
                            if (prefixFromExpression != null)
                                prefix = prefixFromExpression;
                        }
                    }
                }

                // An empty-string prefix counts as no prefix here, so it uses the plain numeric
                // query.
                int prefixLen = prefix?.Length ?? 0;
                string sql = "";
                string[] parameterNames = Array.Empty<string>();
                object[] parameterValues = Array.Empty<object>();
                if (prefixLen > 0)
                {
                    // Reads the highest number that follows the prefix. With prefix "AB" (length
                    // 2) it takes substring(kod,3,999) of codes whose first 2 characters are "AB"
                    // and that are numeric after them. The prefix itself is passed as a SQL
                    // parameter.
                    sql = string.Format(
                        "SELECT max(convert(float,substring(kod,{0},999))) as cislo " +
                        "FROM [Produkt] where len(kod)>={0} and left(kod,{1})=@prefix and isnumeric(substring(kod,{0},999))=1",
                        (prefixLen + 1),
                        prefixLen);
                    parameterNames = new[] { "@prefix" };
                    parameterValues = new object[] { prefix };
                }
                else
                {
                    // Without a prefix, only codes that are numeric as a whole count.
                    sql = "SELECT max(convert(float,kod)) as cislo " +
                          "FROM [Produkt] where isnumeric(kod)=1";
                }
                object maxCislo = session.ExecuteScalar(sql, parameterNames, parameterValues);
                // No match gives DBNull, which becomes 0, so the first code is "00001". A maximum
                // of 41 gives "00042". PadLeft never truncates, so numbers longer than the length
                // stay whole.
                newCode = (((maxCislo == null || maxCislo is DBNull ? 0 : Convert.ToInt64(maxCislo)) + 1) + "").PadLeft(numberLenght, '0');
                // Doplnime prefix
                newCode = prefix + newCode;
            }
            catch (Exception exp) { SupervisorCore.ShowException(exp); newCode = ""; }

            // If anything fails, the exception is shown and an empty string is returned. In the
            // store branch this then produces the "Nezadán kód produktu" error.
            return newCode;
        }

        /// <summary>
        /// Builds a name for a variant from its parent's name and its constrained parameter values.
        /// If that is not possible, it evaluates the settings name expression. It returns null when
        /// neither gives a result, and the store branch writes that null into Nazev.
        /// </summary>
        public virtual string GenerujNazevProduktu(Produkt produkt, Session session)
        {
            if (produkt.RodicVarianty != null)
            {
                // Only parameters limited to permitted values and given a positive generation
                // order take part. A selected value's Hodnota wins over free text, and blank
                // values are removed before positions are counted.
                var nazeveKonstruktivnichParametruProGenerovaniNazvu = produkt.HodnotyParametru
                    .Where(x => (x.Parametr?.PouzePripustneHodnoty ?? false) && x.Parametr?.PoradiProGenerovaniProduktu > 0).OrderBy(x => x.Parametr.PoradiProGenerovaniProduktu)
                    .Select(x => new { Hodnota = x.HodnotaVybrana?.Hodnota ?? x.Hodnota, x.Parametr.OddelovacVNazvuProduktu }).Where(x => !string.IsNullOrWhiteSpace(x.Hodnota)).ToList();

                if (nazeveKonstruktivnichParametruProGenerovaniNazvu.Any())
                {
                    var builder = new System.Text.StringBuilder();
                    builder.Append(produkt.RodicVarianty.Nazev);
                    for (int i = 0; i < nazeveKonstruktivnichParametruProGenerovaniNazvu.Count; i++)
                    {
                        // With no separator configured, the first value gets " - " and later ones
                        // "/". Parent "Shirt" with values "Red" and "XL" gives "Shirt - Red/XL".
                        // The position counts within the filtered list, so if the first parameter
                        // is blank the next one gets " - ".
                        var oddelovac = string.IsNullOrEmpty(nazeveKonstruktivnichParametruProGenerovaniNazvu[i].OddelovacVNazvuProduktu)
                                                ? (i == 0 ? " - " : "/")
                                                : nazeveKonstruktivnichParametruProGenerovaniNazvu[i].OddelovacVNazvuProduktu;

                        builder.Append(oddelovac);
                        builder.Append(nazeveKonstruktivnichParametruProGenerovaniNazvu[i].Hodnota);
                    }
                    return builder.ToString();
                }
            }

            string vyrazNazvuProduktu = SupervisorKlasikCore.Nastaveni.VyrazNazvuProdukty;
            if (!string.IsNullOrWhiteSpace(vyrazNazvuProduktu))
            {
                string nazevFromExpression = produkt.Evaluate(CriteriaOperator.Parse(vyrazNazvuProduktu)) as string;
                if (nazevFromExpression != null)
                    return nazevFromExpression;
            }
    
            return null;
        }

        /// <summary>
        /// Turns off the duplicate-EAN warning for this validator instance only. No public method
        /// turns it back on.
        /// </summary>
        public void NEKontrolovatDuplicitniEAN()
        {
            KontrolovatDuplicitniEAN = false;
        }

        protected bool KontrolovatDuplicitniEAN { get; set; } = true;

        public ProduktValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        /// <summary>
        /// Handles three kinds of events on the same product in sequence: becoming editable, a
        /// property change on an undeleted product, and a store. Later checks in the store branch
        /// overwrite e.Error, so when several fail, the last message set is the one left.
        /// </summary>
        public override void OnChanged(Produkt data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // Defaults are filled only for a new product as it becomes editable. Values already
            // present are kept.
            if (e.BecomeEditable && data.IsNew)
            {
                // An internal barcode and a code derived from it are generated only when the
                // internal EAN prefix setting is not blank.
                if (!string.IsNullOrWhiteSpace(SupervisorKlasikCore.Nastaveni.InterniEANPrefixProdukty))
                {
                    if (data.InterniCarovyKod == null)
                    {
                        data.InterniCarovyKod = CarovyKodObjektu.GenerujEAN(SupervisorKlasikCore.Nastaveni.InterniEANPrefixProdukty);
                    }

                    if (data.Kod == null)
                    {
                        // A 13-character internal code gives a Kod one character shorter. Any
                        // other length is copied unchanged, and a null code leaves Kod null.
                        if (data.InterniCarovyKod?.Length == 13)
                            data.Kod = data.InterniCarovyKod[..(data.InterniCarovyKod.Length - 1)]; // Interní čárový kód bez posledního znaku
                        else
                            data.Kod = data.InterniCarovyKod;
                    }
                }

                // Nastavení výchozí materiálové skupiny
                if (data.MS == null)
                    data.MS = data.Session.Query<MaterialovaSkupina>().FirstOrDefault(x => x.Vychozi);
            }

            // Runs on every transition to editable, new or not. It is limited to data spaces whose
            // determining type is Produkt and whose Logika is not the catalogue-import constant.
            if (e.BecomeEditable)
            {
                // Pokud se jedná o produktovou proměnnou logiku...
                if (data.DatovyProstor?.UrcujiciTypDatLogiky == typeof(Produkt))
                {
                    if (data.DatovyProstor.Logika != LogikaImportuTordevelKatalogu)
                    {
                        // Napřed si zkontrolujeme, zda existují u produktu ceny na všechny platné ceníky...

                        data.Ceny.SuspendChangedEvents();

                        // Adds one price row marked Fake for each price list with no end date or
                        // flagged valid that the product lacks. Change events on Ceny are
                        // suspended for the whole loop and resumed afterwards.
                        foreach (CenikNaObdobi cenik in data.Session.Query<CenikNaObdobi>().Where(x => x.PlatnyDo == null || x.JePlatny))
                        {
                            // Pro daný produkt na daný ceník není cena
                            if (!data.Ceny.Any(x => x.CenikNaObdobi.Oid == cenik.Oid))
                            {
                                var novaCena = new CenaProduktu(data.Session);
                                novaCena.Produkt = data;
                                novaCena.CenikNaObdobi = cenik;
                                data.Ceny.Add(novaCena);
                                novaCena.Fake = true;
                            }
                        }

                        data.Ceny.ResumeChangedEvents();

                        // Same padding for e-shop codes: one row for each active top-level e-shop
                        // (Rodic null) that the product does not yet have.
                        foreach (Eshop eshop in data.Session.Query<Eshop>().Where(x => x.Aktivni && x.Rodic == null))
                        {
                            if (!data.KodyEshop.Any(x => x.Eshop?.Oid == eshop.Oid))
                            {
                                var novyKod = new KodProduktuEshop(data.Session);
                                novyKod.Eshop = eshop;
                                data.KodyEshop.Add(novyKod);
                                novyKod.Fake = true;
                            }
                        }

                        // Only new products get the standard VAT rate. Existing ones keep theirs.
                        if (data.IsNew)
                        {
                            data.DruhSazbyDPH = DruhSazbyDPHEnum.Základní_sazba;
                        }
                    }
                }
            }

            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && !data.IsDeleted)
            {
                // The flag starts true and is cleared when an original group exists and differs
                // from the new one in SystemovyDruhProduktu or Ucet.
                if (e.PropertyName == nameof(data.MS))
                {
                    if (data.MS != null)
                    {
                        bool zmenenySystemovyDrup = true;
                        var puvodHodnota = data.GetOriginalValue<MaterialovaSkupina>(nameof(data.MS));
                        if (puvodHodnota != null)
                        {
                            if (data.MS.SystemovyDruhProduktu != puvodHodnota.SystemovyDruhProduktu ||
                                data.MS.Ucet != puvodHodnota.Ucet)
                                zmenenySystemovyDrup = false;
                        }

                        // v případě, že už má zadané pohyby, tak neumožníme měnit typ MS
                        if (!zmenenySystemovyDrup && data.Pohyby.Any())
                        {
                            // The change is refused only when the flag is cleared and the product
                            // already has movements. MS is then set back to the original, and the
                            // return skips every later check for this event.
                            ShowDialogMessage("Nelze změnit materiálovou skupinu, protože produkt má již pohyby!", "Upozornění", AXDialogButtons.OK, AXDialogIcons.Warning);
                            data.MS = data.GetOriginalValue<MaterialovaSkupina>(nameof(data.MS));
                            return;
                        }

                        if (data.MS.Jednotka != null)
                        {
                            // The group's unit overwrites the product's unit only when the group
                            // has one. DalsiCleneni is always copied.
                            data.Jednotka = data.MS.Jednotka;
                        }

                        data.DalsiCleneni = data.MS.DalsiCleneni;
                    }
                }

                // Runs only when Kod differs from its original value. The trimmed value is written
                // back before the duplicate lookup.
                if (e.PropertyName == nameof(data.Kod) && data.Kod != data.GetOriginalValue<string>(nameof(data.Kod)))
                {
                    data.Kod = data.Kod?.Trim();

                    // A duplicate code only produces a warning dialog; the change is not reverted
                    // or blocked.
                    if (data.Session.Query<Produkt>().Any(x => x.Kod == data.Kod))
                    {
                        ShowDialogMessage($"Produkt s kódem {data.Kod} již v systému existuje!", "Upozornění", AXDialogButtons.OK, AXDialogIcons.Warning);
                    }
                }

                // The EAN check needs a non-blank EAN that differs from the original. After
                // trimming, duplicates trigger a warning only while KontrolovatDuplicitniEAN is
                // true.
                if (e.PropertyName == nameof(data.EAN) && !string.IsNullOrWhiteSpace(data.EAN) && data.EAN != data.GetOriginalValue<string>(nameof(data.EAN)))
                {
                    data.EAN = data.EAN.Trim();

                    if (KontrolovatDuplicitniEAN)
                    {
                        if (data.Session.Query<Produkt>().Any(x => x.EAN == data.EAN))
                        {
                            ShowDialogMessage($"Produkt s EANem {data.EAN} již v systému existuje!", "Upozornění", AXDialogButtons.OK, AXDialogIcons.Warning);
                        }
                    }
                }

                #region Pujcovna

                // The two Sunday flags exclude each other. Turning one on clears the other, with
                // validations suspended around that assignment. Turning one off leaves the other
                // as it is.
                if (e.PropertyName == nameof(data.PujcovnaNedeleZdarma))
                {
                    if (data.PujcovnaNedeleZdarma)
                    {
                        SuspendValidations();
                        data.PujcovnaNedeleUctovat = false;
                        ResumeValidations();
                    }
                }
                if (e.PropertyName == nameof(data.PujcovnaNedeleUctovat))
                {
                    if (data.PujcovnaNedeleUctovat)
                    {
                        SuspendValidations();
                        data.PujcovnaNedeleZdarma = false;
                        ResumeValidations();
                    }
                }

                if (e.PropertyName == nameof(data.ProduktPujcovny))
                {
                    // Copies unit, names, manufacturer and supplier from the linked rental
                    // product, but only into fields that are still empty.
                    if (data.ProduktPujcovny != null)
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

                #endregion

                #region Kategorie

                if (e.PropertyName == nameof(data.Kategorie))
                {
                    // With no linked categories the main category is cleared. Otherwise, if no
                    // link is flagged as main, the first link's category becomes main. A link
                    // already flagged leaves HlavniKategorie unchanged.
                    List<KategorieProduktu> katProduktu = data.Kategorie.Select(x => x.Kategorie).ToList();

                    if (!katProduktu.Any())
                        data.HlavniKategorie = null;
                    else
                    {
                        var hlavniKategorie = data.Kategorie.ToList().Where(x => x.JeHlavniKategorie).FirstOrDefault();
                        if (hlavniKategorie == null)
                            data.HlavniKategorie = data.Kategorie.FirstOrDefault().Kategorie;
                    }
                }

                if (e.PropertyName == nameof(data.HlavniKategorie))
                {
                    List<KategorieProduktu> katProduktu = data.Kategorie.Select(x => x.Kategorie).ToList();

                    if (data.HlavniKategorie != null)
                    {
                        // Loads the chosen category by Oid in the product's own session. If it is
                        // not already linked, a link is added and HlavniKategorie is reassigned to
                        // that session's instance, with ValidationSuspended set in between.
                        var novaKat = data.Session.GetObjectByKey<KategorieProduktu>(data.HlavniKategorie.Oid);
                        if (!katProduktu.Contains(data.HlavniKategorie))
                        {
                            ValidationSuspended = true;
                            var novaVazba = new VazbaProduktKategorie(data.DatovyProstor.Session)
                            {
                                Produkt = data,
                                Kategorie = novaKat
                            };
                            data.Kategorie.Add(novaVazba);
                            data.HlavniKategorie = novaKat;
                            ValidationSuspended = false;
                        }
                        else
                        {
                            data.Kategorie.SuspendChangedEvents();
                            data.Kategorie.ResumeChangedEvents();
                        }
                    }
                }

                #endregion
            }

            // Turning Konfigurovat on creates a base configurator marked Fake, but only when none
            // exists, and clears Skupiny.
            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && e.PropertyName == nameof(data.Konfigurovat))
            {
                if (data.Konfigurovat)
                {
                    if (data.Konfigurator == null)
                    {
                        data.Konfigurator = new Konfigurator(data.Session) { Nazev = "Základ", Produkt = data, Fake = true };
                        data.Skupiny = null;
                    }
                }
                else
                {
                    // Turning it off deletes the configurator only if it is new, or if no
                    // configurator item uses it as nested and no configuration refers to it.
                    // Otherwise the configurator stays attached.
                    if (data.Konfigurator != null && (data.Konfigurator.IsNew
                    || (!data.Session.Query<PolozkaKonfiguratoru>().Any(x => x.VnorenyKonfigurator.Oid == data.Konfigurator.Oid) && !data.Session.Query<Konfigurace>().Any(x => x.Konfigurator.Oid == data.Konfigurator.Oid))))
                    {
                        data.Konfigurator.Delete();
                        data.Konfigurator = null;
                        data.Skupiny = null;
                    }
                }
            }



            // The store branch checks the validator's own DatovyProstor, not the product's, for
            // the Produkt determining type.
            if (e.Reason == IAXObjectChangedReasonEnum.Store && DatovyProstor.UrcujiciTypDatLogiky == typeof(Produkt))
            {
                // A variant-group parent pushes its shared fields to each variant. For each parent
                // e-shop code it updates the matching child code's Exportovat, or adds a new child
                // code if none matches.
                if (data.MS?.SystemovyDruhProduktu == DruhProduktuEnum.Skupina_variant)
                {
                    foreach (Produkt variant in data.Varianty)
                    {
                        variant.Vyrobce = data.Vyrobce;
                        variant.Dodavatel = data.Dodavatel;
                        variant.DruhSazbyDPH = data.DruhSazbyDPH;
                        variant.SkupinaSlevy = data.SkupinaSlevy;
                        variant.NeuplatnovatSlevu = data.NeuplatnovatSlevu;
                        variant.Typ = data.Typ;
                        variant.PrvniKategorie = data.PrvniKategorie;
                        variant.Jednotka = data.Jednotka;
                        // Propagujme přidane KodyEshop v parent produktu do childrenů
                        foreach (var kodEshopParent in data.KodyEshop)
                        {
                            var childEshopKod = variant.KodyEshop.FirstOrDefault((x) => x.Eshop.Oid == kodEshopParent.Eshop.Oid);
                            if (childEshopKod != null)
                                childEshopKod.Exportovat = kodEshopParent.Exportovat;
                            else
                                variant.KodyEshop.Add(new KodProduktuEshop(variant.Session)
                                {
                                    Eshop = kodEshopParent.Eshop,
                                    Exportovat = kodEshopParent.Exportovat,
                                    Produkt = variant
                                });
                        }
                    }
                }

                // A variant regenerates its name and code, then takes its shared fields from the
                // parent. Prices are matched by price list: a missing one is created, and Cena is
                // copied unless the variant's price is marked PevnaCena.
                if (data.RodicVarianty != null)
                {
                    data.Nazev = data.DejValidace<ProduktValidace>().GenerujNazevProduktu(data, data.Session);
                    data.Kod = data.DejValidace<ProduktValidace>().GenerujKodProduktu(data, data.Session);

                    data.Vyrobce = data.RodicVarianty.Vyrobce;
                    data.Dodavatel = data.RodicVarianty.Dodavatel;
                    data.DruhSazbyDPH = data.RodicVarianty.DruhSazbyDPH;
                    data.SkupinaSlevy = data.RodicVarianty.SkupinaSlevy;
                    data.NeuplatnovatSlevu = data.RodicVarianty.NeuplatnovatSlevu;
                    data.Typ = data.RodicVarianty.Typ;
                    data.PrvniKategorie = data.RodicVarianty.PrvniKategorie;
                    data.Jednotka = data.RodicVarianty.Jednotka;
                    foreach (var cr in data.RodicVarianty.Ceny)
                    {
                        var newCenaProduktu = data.Ceny.FirstOrDefault(x => x.CenikNaObdobi?.Oid == cr.CenikNaObdobi?.Oid);
                        if (newCenaProduktu == null)
                            newCenaProduktu = new CenaProduktu(data.Session)
                            {
                                Produkt = data,
                                CenikNaObdobi = cr.CenikNaObdobi
                            };

                        if (!newCenaProduktu.PevnaCena)
                        {
                            newCenaProduktu.Cena = cr.Cena;
                        }
                    }
                }

                // Refreshes the barcode records for EAN, Kod, supplier code and internal code.
                // Package barcodes and package codes are refreshed only for multi-package products
                // whose Baleni collection is already loaded and not empty.
                CarovyKodObjektu.ZaktualizujCarovyKod(data, CarovyKodObjektu.DruhCarovehoKoduEnum.EAN, new[] { data.EAN });

                if (data.ViceBaliku && data.Baleni.IsLoaded && data.Baleni.Any())
                {
                    CarovyKodObjektu.ZaktualizujCarovyKod(data, CarovyKodObjektu.DruhCarovehoKoduEnum.JinyEAN, data.Baleni.Select(x => x.CarovyKod).ToArray(), data.Baleni.ToArray());
                    CarovyKodObjektu.ZaktualizujCarovyKod(data, CarovyKodObjektu.DruhCarovehoKoduEnum.DodavatelskyKod, data.Baleni.Select(x => x.Kod).ToArray(), data.Baleni.ToArray());
                }

                CarovyKodObjektu.ZaktualizujCarovyKod(data, CarovyKodObjektu.DruhCarovehoKoduEnum.Kod, new[] { data.Kod });
                CarovyKodObjektu.ZaktualizujCarovyKod(data, CarovyKodObjektu.DruhCarovehoKoduEnum.DodavatelskyKod, new[] { data.KodDodavatele });
                CarovyKodObjektu.ZaktualizujCarovyKod(data, CarovyKodObjektu.DruhCarovehoKoduEnum.InterniCarovyKod, new[] { data.InterniCarovyKod });

                // Serial-number or batch tracking is allowed only for groups of the stock-item
                // kind, and a missing MS also fails this check.
                if (data.DalsiCleneni == DalsiCleneniProduktu.Výrobní_čísla | data.DalsiCleneni == DalsiCleneniProduktu.Šarže)
                {
                    if (data.MS?.SystemovyDruhProduktu != DruhProduktuEnum.SkladováPoložka)
                        e.Error = $"Nepřípustné členění {data.DalsiCleneni} pro MS {data.MS?.Nazev}";
                    else
                    {
                        // When an existing product switches to this tracking from Žádné, a series
                        // numbered "999999" is found or created. Every movement without a series
                        // is then attached to it; the list is taken with ToList before the loop
                        // changes the movements.
                        if (!data.IsNew)
                        {
                            if (data.Values.GetValueInfo(nameof(data.DalsiCleneni)).IsChanged)
                            {
                                DalsiCleneniProduktu puvodnyVybrano = data.GetOriginalValue<DalsiCleneniProduktu>(nameof(data.DalsiCleneni));
                                if (puvodnyVybrano == DalsiCleneniProduktu.Žádné)
                                {
                                    var serie999999 =
                                        data.Session.Query<Serie>().Where(x => x.Produkt == data && x.Cislo == "999999")
                                            .FirstOrDefault();

                                    if (serie999999 == null)
                                    {
                                        serie999999 = new Serie(data.Session);
                                        data.Serie.Add(serie999999);
                                        serie999999.Cislo = "999999";
                                        serie999999.SkupinaVC = true;
                                    }

                                    // Propagace do pohybů bez série
                                    foreach (PohybProduktu pohyb in data.Pohyby.Where(x => x.Serie == null).ToList())
                                    {
                                        pohyb.Serie = serie999999;
                                    }
                                }
                            }
                        }
                    }
                }

                if (string.IsNullOrEmpty(data.Kod))
                {
                    e.Error = "Nezadán kód produktu";
                }

                if (data.MS == null)
                {
                    e.Error = "Nezadána skupina produktu (MS)";
                }

                // Blank-card creation runs only when no error has been set. This also guarantees
                // MS is not null here, because a null MS sets an error just above.
                if (e.Error == null)
                {
                    if (data.MS.SystemovyDruhProduktu == DruhProduktuEnum.SkladováPoložka)
                    {
                        // Doplnime skladové karty
                        SkladoveKartyProduktu.DoplnPrazdneKarty(data);
                    }
                }

                var specMs = data.MS;
                // A rental group needs both units. If both are missing, the second assignment
                // overwrites the first, so only the invoicing-unit message remains.
                if (specMs?.JsouProduktyPujcovny ?? false)
                {
                    if (data.Jednotka == null)
                        e.Error = "U produktů půjčovny musí být nastavena evidenční jednotka.";
                    if (data.Jednotka2 == null)
                        e.Error = "U produktů půjčovny musí být nastavena fakturační jednotka.";
                }


                // Aplikační validace, pokud v době zapisu není nastavena strojová karta, nastavíme ji jako vlastní
                if(e.Error == null && data.Stroj != null && data.Stroj.Produkt == null)
                    data.Stroj.Produkt = data;
            }
        }

        /// <summary>
        /// Metodu je možno custom logikou reimplementovat.
        /// </summary>
        public virtual string UpravCarovyKodProduktu(string ck)
        {
            // Returns the input unchanged, null included.
            return ck;
        }

        /// <summary>
        /// Names the Produkt properties that the checks above react to. Each read builds a new
        /// collection.
        /// </summary>
        public override Collection<string> PropertiesToValidate => new Collection<string>
        {
            nameof(Produkt.Kod),
            nameof(Produkt.MS),
            nameof(Produkt.DalsiCleneni),
            nameof(Produkt.Konfigurovat),
            nameof(Produkt.HlavniKategorie),
            nameof(Produkt.Kategorie),
            nameof(Produkt.PujcovnaNedeleZdarma),
            nameof(Produkt.PujcovnaNedeleUctovat),
            nameof(Produkt.ProduktPujcovny),
            nameof(Produkt.EAN),
            nameof(Produkt.DalsiCleneni)
        };
    }
}
