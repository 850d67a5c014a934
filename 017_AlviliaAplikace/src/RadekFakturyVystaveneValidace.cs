/*
 * Keeps an issued-invoice line consistent with its invoice, the invoice's template and its product
 * as the framework reports changes, and vets the line before it is saved. OnChanged branches on
 * the change reason, and one event can run several branches because they are separate ifs. When an
 * existing line becomes editable, its values are written back into the template. On removal, an
 * emptied group is deleted. On a property change, defaults, VAT group, prices and the amount are
 * filled, and the invoice is recalculated. On saving, a disallowed centre/activity pair or a VAT
 * group that does not fit the invoice's place of supply sets e.Error.
 */
using System;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;
using System.Collections.ObjectModel;
using Alvilia.Aplikace.Core;

namespace Alvilia.Aplikace
{
    using Alvilia.Aplikace;

    /// <summary>
    /// Registered as the data rule for RadekFakturyVystavene; a save is rejected by writing a
    /// message into e.Error rather than by throwing.
    /// </summary>
    [AXProxy(typeof(RadekFakturyVystavene))]
    public class RadekFakturyVystaveneValidace : AXDataRule<RadekFakturyVystavene>
    {
        public RadekFakturyVystaveneValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        public override void OnChanged(RadekFakturyVystavene data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);


            // Only a saved line (not IsNew) on an invoice feeds the template: its current values
            // become the template's stored values for each field whose variant is Opakovat. The
            // IsNew branch below then reads MnozstviHodnota, StrediskoHodnota and the rest for the
            // next new line.
            if (e.BecomeEditable && data.Faktura != null && !data.IsNew)
            {
                // The cast gives null for any template that is not a SablonaFakturaVystavena,
                // which skips the whole block.
                var sablonaVystavena = data.Faktura.Sablona as SablonaFakturaVystavena;
                if (sablonaVystavena != null)
                {
                    // A zero quantity and null references are not written, so they never overwrite
                    // a remembered template value.
                    if (data.Mnozstvi != 0 && sablonaVystavena.MnozstviVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                    {
                        sablonaVystavena.MnozstviHodnota = data.Mnozstvi;
                    }
                    if (data.Stredisko != null && sablonaVystavena.StrediskoVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                    {
                        sablonaVystavena.StrediskoHodnota = data.Stredisko;
                    }
                    if (data.Cinnost != null && sablonaVystavena.CinnostVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                    {
                        sablonaVystavena.CinnostHodnota = data.Cinnost;
                    }
                    if (data.Ucet != null && sablonaVystavena.VynosovyUcetVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                    {
                        sablonaVystavena.VynosovyUcetHodnota = data.Ucet;
                    }
                    if (data.Zakazka != null && sablonaVystavena.ZakazkaVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                    {
                        sablonaVystavena.ZakazkaHodnota = data.Zakazka;
                    }
                }
            }

            // On removal, the line's group is deleted once the invoice has no line in that group;
            // the null-conditional chain skips lines without a group or whose group has no
            // invoice.
            if (e.Reason == IAXObjectChangedReasonEnum.Removed)
            {
                if (data?.Skupina?.Faktura != null)
                {
                    if (data.Skupina.Faktura.Radky.Where(x => x.Skupina == data.Skupina).Count() == 0)
                    {
                        data.Skupina.Delete();
                    }
                }
            }
            if (e.Reason == IAXObjectChangedReasonEnum.Property)
            {
                // Any property change on a line that belongs to an invoice makes the invoice
                // revalidate, before the property-specific handling below.
                if (data.Faktura != null)
                {
                    data.Faktura.ForceObjectValidation();
                }
                // The line has just been detached from an invoice; the old invoice comes from
                // e.OldValue and is recalculated without it.
                if (e.PropertyName == nameof(data.Faktura) && data.Faktura == null)
                {
                    var fv = e.OldValue as FakturaVystavena;
                    if (fv != null)
                    {
                        fv.PrepoctiDoklad();
                        // Only a line with a positive Oid can be referenced by PohybPrace rows.
                        // Their RadekFaktury and RadekFakturyCestovne links to it are cleared, and
                        // only when the old invoice has a Zakazka.
                        if (data.Oid > 0)
                        {
                            if (fv.Zakazka != null)
                            {
                                data.DatovyProstor.PridejValidacniLogiku(typeof(PohybPrace));
                                foreach (var p in fv.Session.Query<PohybPrace>().Where(x => x.RadekFaktury.Oid == data.Oid))
                                {
                                    p.RadekFaktury = null;
                                }
                                foreach (var p in fv.Session.Query<PohybPrace>().Where(x => x.RadekFakturyCestovne.Oid == data.Oid))
                                {
                                    p.RadekFakturyCestovne = null;
                                }
                            }
                        }
                    }

                }

                // A new line attached to an invoice is filled first from the template (variants
                // Zadaná_hodnota or Opakovat), then from the invoice's own values, and the later
                // assignment wins. Example: template centre A with Opakovat and invoice centre B
                // gives the line B; with the invoice centre null it stays A.
                if (e.PropertyName == nameof(data.Faktura) && data.IsNew && data.Faktura != null)
                {
                    SablonaFakturaVystavena sablona = data.Faktura.Sablona as SablonaFakturaVystavena;
                    if (sablona != null)
                    {
                        // The quantity is copied even when the stored template value is zero.
                        if (sablona.MnozstviVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.MnozstviVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                        {
                            data.Mnozstvi = sablona.MnozstviHodnota;
                        }
                        if (sablona.StrediskoVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.StrediskoVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                        {
                            data.Stredisko = sablona.StrediskoHodnota;
                        }
                        if (sablona.CinnostVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.CinnostVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                        {
                            data.Cinnost = sablona.CinnostHodnota;
                        }
                        if (sablona.VynosovyUcetVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.VynosovyUcetVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                        {
                            data.Ucet = sablona.VynosovyUcetHodnota;
                        }
                    }

                    if (data.Faktura.Stredisko != null)
                    {
                        data.Stredisko = data.Faktura.Stredisko;
                    }
                    if (data.Faktura.Cinnost != null)
                    {
                        data.Cinnost = data.Faktura.Cinnost;
                    }
                    if (data.Faktura.Stroj != null)
                    {
                        data.Stroj = data.Faktura.Stroj;
                    }
                    if (data.Faktura.Zakazka != null)
                    {
                        data.Zakazka = data.Faktura.Zakazka;
                    }
                    if (data.Faktura.UcetTrzby != null)
                    {
                        data.Ucet = data.Faktura.UcetTrzby;
                    }
                }

                // The number is one more than the highest CisloRadku on the invoice, not the
                // count, so gaps persist: existing 1, 2, 5 give 6, and an invoice with no lines
                // gives 1.
                if (e.PropertyName == nameof(data.Faktura) && data.IsNew && !data.IsDeleted && data.Faktura != null)
                {
                    int cisloradku = 0;
                    if (data.Faktura.Radky.Count > 0) cisloradku = data.Faktura.Radky.Max(x => x.CisloRadku);
                    data.CisloRadku = cisloradku + 1;
                }



                // Amount, VAT group and subject of supply all feed the invoice totals, so the
                // invoice is recalculated.
                if (e.PropertyName == nameof(data.Castka) || e.PropertyName == nameof(data.SkupinaDPH) || e.PropertyName == nameof(data.PredmetPlneniDPH))
                {
                    if (data.Faktura != null)
                    {
                        data.Faktura.PrepoctiDoklad();
                    }
                }

                // Choosing a product always copies its texts and unit, but overrides centre and
                // activity only when the product has them.
                if (e.PropertyName == nameof(data.Produkt) && data.Produkt != null)
                {
                    data.Text = data.Produkt.Nazev;
                    data.Text2 = data.Produkt.Nazev2;
                    data.Jednotka = data.Produkt.Jednotka;

                    if (data.Produkt.Stredisko != null)
                    {
                        data.Stredisko = data.Produkt.Stredisko;
                    }
                    if (data.Produkt.Cinnost != null)
                    {
                        data.Cinnost = data.Produkt.Cinnost;
                    }

                    // Revenue account priority: invoice UcetTrzby, then product UcetTrzby, then
                    // UcetVynos of the product's MS. With all three null, the line keeps its
                    // previous Ucet.
                    if (data.Faktura?.UcetTrzby != null)
                    {
                        data.Ucet = data.Faktura.UcetTrzby;
                    }
                    else if (data.Produkt.UcetTrzby != null)
                    {
                        data.Ucet = data.Produkt.UcetTrzby;
                    }
                    else if (data.Produkt.MS?.UcetVynos != null)
                    {
                        data.Ucet = data.Produkt.MS.UcetVynos;
                    }


                    if (data.Faktura != null)
                    {
                        // The price comes from the invoice's price list unless the data space's
                        // Logika equals "vybaveniobjednavek". With no price list, or with that
                        // logic, the price is 0.
                        if (data.Faktura.Cenik != null && ((DatovyProstor)this.DataSpace).Logika != "vybaveniobjednavek")
                        {
                            data.Cena = Cenik.DejCenuPolozky(this.DataSpace.Session, data.Produkt, data.Faktura.Cenik, data.Faktura.Datum, data.Faktura.JsouCenySDPH);
                        }
                        else
                        {
                            data.Cena = 0;
                        }
                        // An invoice-level VAT group is used for every product. Otherwise the
                        // group is looked up from the taxable supply date and the invoice's place
                        // of supply.
                        if (data.Faktura.SkupinaDPH != null)
                        {
                            data.SkupinaDPH = data.Faktura.SkupinaDPH;
                        }
                        else
                        {
                            DateTime datumplneni = data.Faktura.DUZP;
                            // A default DateTime (year 1) also falls under this check.
                            if (datumplneni.Year < 2000)
                            {
                                //nemá platit, pro jistotu používám rok < 2000 a používám dnešní datum
                                datumplneni = DateTime.Today;
                            }

                            // Domestic or undetermined supply: the product's rate kind picks a
                            // group that is valid on the date, offered for sale and domestic or
                            // undetermined, split by the invoice's PrenesenaDanovaPovinnost flag.
                            // Among several matches, the one with the latest PlatnaOd wins.
                            if (data.Faktura.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || data.Faktura.MistoPlneni == MistoPlneniDPHEnum.Neurceno)
                            {
                                DruhSazbyDPHEnum druhPoKorekci = data.Produkt.DruhSazbyDPH;
                                // Example: a product with Druhá_snížená_Sazba and a 2023 date
                                // keeps that kind; with a 2024 date it is looked up as
                                // Snížená_sazba.
                                if (datumplneni.Year >= 2024)
                                {
                                    if (druhPoKorekci == DruhSazbyDPHEnum.Druhá_snížená_Sazba)
                                    {
                                        druhPoKorekci = DruhSazbyDPHEnum.Snížená_sazba;
                                    }
                                }

                                if (data.Faktura.PrenesenaDanovaPovinnost == true)
                                {
                                    data.SkupinaDPH = DataSpace.Session.Query<SkupinaDPH>().Where(x =>
                                        x.PlatnaOd <= datumplneni && x.PlatnaDo >= datumplneni &&
                                        x.NabizetProProdej && x.DruhSazby == druhPoKorekci && x.JePrenesenaDanovaPovinnost == true && (x.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || x.MistoPlneni == MistoPlneniDPHEnum.Neurceno)).OrderByDescending(x => x.PlatnaOd).FirstOrDefault();
                                }
                                else
                                {
                                    // An invoice without the flag accepts groups whose
                                    // JePrenesenaDanovaPovinnost is false or null.
                                    data.SkupinaDPH = DataSpace.Session.Query<SkupinaDPH>().Where(x =>
                                        x.PlatnaOd <= datumplneni && x.PlatnaDo >= datumplneni &&
                                        x.NabizetProProdej && x.DruhSazby == druhPoKorekci && (x.JePrenesenaDanovaPovinnost == false || x.JePrenesenaDanovaPovinnost == null) && (x.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || x.MistoPlneni == MistoPlneniDPHEnum.Neurceno)).OrderByDescending(x => x.PlatnaOd).FirstOrDefault();
                                }
                            }
                            else if (data.Faktura.MistoPlneni == MistoPlneniDPHEnum.Registrace_v_EU)
                            {
                                // Without a RegistracekDPH no lookup runs and the line keeps its
                                // previous SkupinaDPH. With one, the rate kind comes from the
                                // product for the registration's country, and the group must be
                                // for that same country.
                                if (data.Faktura.RegistracekDPH != null)
                                {
                                    DruhSazbyDPHEnum druh = data.Produkt.dejDruhSazbyZeme(data.Faktura.RegistracekDPH.Zeme);

                                    data.SkupinaDPH = DataSpace.Session.Query<SkupinaDPH>().Where(x =>
                                        x.PlatnaOd <= datumplneni && x.PlatnaDo >= datumplneni &&
                                        x.NabizetProProdej && x.DruhSazby == druh && (x.JePrenesenaDanovaPovinnost == false || x.JePrenesenaDanovaPovinnost == null) && x.MistoPlneni == MistoPlneniDPHEnum.Registrace_v_EU && x.Zeme == data.Faktura.RegistracekDPH.Zeme).OrderByDescending(x => x.PlatnaOd).FirstOrDefault();
                                }
                            }
                            else //EU nebo Mimo EU
                            {
                                // Other places of supply take an Osvobozeno group with the
                                // invoice's MistoPlneni whose Zkratka contains "zboží", or
                                // "služba" for services. A product set to Dle_Materiálové_skupiny
                                // counts as a service only when its MS system product kind is
                                // Služba.
                                string textVeZkratce = "zboží";
                                if (data.Produkt?.DPHuDodaniMimoCR == DPHuDodaniMimoCR.Služba)
                                {
                                    textVeZkratce = "služba";
                                }
                                else if (data.Produkt?.DPHuDodaniMimoCR == DPHuDodaniMimoCR.Dle_Materiálové_skupiny)
                                {
                                    if (data.Produkt?.MS?.SystemovyDruhProduktu == DruhProduktuEnum.Služba)
                                    {
                                        textVeZkratce = "služba";
                                    }
                                }
                                data.SkupinaDPH = DataSpace.Session.Query<SkupinaDPH>().Where(x =>
                                            x.NabizetProProdej && x.DruhSazby == DruhSazbyDPHEnum.Osvobozeno && x.MistoPlneni == data.Faktura.MistoPlneni && x.Zkratka.Contains(textVeZkratce)).FirstOrDefault();
                            }
                        }

                        // Subject of supply: the invoice's value if set, otherwise the product's.
                        if (data.Faktura?.PredmetPlneniDPH != null)
                        {
                            data.PredmetPlneniDPH = data.Faktura.PredmetPlneniDPH;
                        }
                        else
                        {
                            data.PredmetPlneniDPH = data.Produkt.PredmetPlneniDPH;
                        }

                        // A NettocenaProSubjekt for this subject and product replaces the price
                        // and zeroes Sleva. Otherwise a SlevaProSubjekt for the product's
                        // SkupinaSlevy sets Sleva and keeps the price-list price. With neither,
                        // Sleva stays as it was.
                        if (data.Faktura.PravniSubjekt != null)
                        {
                            var nettoceny = data.Session.Query<NettocenaProSubjekt>().Where(x => x.Subjekt.Oid == data.Faktura.PravniSubjekt.Oid && x.Produkt.Oid == data.Produkt.Oid);
                            // Only Cena is projected, so a missing row gives null and the discount
                            // path is taken.
                            var nettocena = nettoceny.Select(x => new {
                                    x.Cena
                                }).FirstOrDefault();
                            if (nettocena != null)
                            {
                                data.Cena = (decimal)nettocena.Cena;
                                data.Sleva = 0;
                            }
                            else
                            {
                                if (data.Produkt.SkupinaSlevy != null)
                                {
                                    var slevy = data.Session.Query<SlevaProSubjekt>().Where(x => x.Subjekt.Oid == data.Faktura.PravniSubjekt.Oid && x.SkupinaSlevy.Oid == data.Produkt.SkupinaSlevy.Oid);
                                    var sleva = slevy.Select(x => new {
                                        x.Sleva
                                    }).FirstOrDefault();
                                    if (sleva != null)
                                    {
                                        data.Sleva = (float)sleva.Sleva;
                                    }
                                }
                            }
                        }

                        // Products tracked by Výrobní_čísla get quantity 1.
                        if (data.Produkt.DalsiCleneni == DalsiCleneniProduktu.Výrobní_čísla)
                        {
                            data.Mnozstvi = 1;
                        }

                        // A configurable product reuses the line's Konfigurace or creates one in
                        // the line's session, then points it at the product's configurator.
                        if (data.Produkt.Konfigurovat == true && data.Produkt.Konfigurator != null)
                        {
                            if (data.Konfigurace == null)
                            {
                                data.Konfigurace = new Konfigurace(data.Session);
                            }
                            data.Konfigurace.Konfigurator = data.Produkt.Konfigurator;
                        }
                    }
                }
                // Amount = quantity × price, reduced by Sleva then by Sleva2 as percentages,
                // computed in double and rounded to 2 places. Example: 3 × 100 with Sleva 10 and
                // Sleva2 5 gives 300 × 0.90 × 0.95 = 256.50. A zero quantity leaves Castka
                // unchanged rather than zero.
                if (e.PropertyName == nameof(data.Mnozstvi) || e.PropertyName == nameof(data.Cena) || e.PropertyName == nameof(data.Sleva) || e.PropertyName == nameof(data.Sleva2))
                {
                    if (!data.IsDeleted)
                    {
                        if (data.Mnozstvi != 0)
                        {
                            data.Castka = AXMath.Round((decimal)((data.Mnozstvi * (double)data.Cena) * (100 - data.Sleva) / 100.0 * (100 - data.Sleva2) / 100.0), 2);

                            if (data.Jednotka != null)
                            {
                                // With unit code "%" the amount is divided by 100 again: quantity
                                // 21 at price 1000 gives 210.00.
                                if (data.Jednotka.Kod == "%")
                                {
                                    data.Castka = AXMath.Round(data.Castka / 100, 2);
                                }
                            }
                        }
                    }


                }
                // Only the order the line was moved away from gets
                // PoznamenatPosledniZmenu(DateTime.Now, true); the new order is not touched here.
                if (e.PropertyName == nameof(data.Zakazka))
                {
                    var stara = e.OldValue as Zakazka;
                    if (stara != null)
                    {
                        stara.PoznamenatPosledniZmenu(DateTime.Now, true);

                    }
                }
            }

            // Save checks stop at the first failure: each one sets e.Error and returns.
            if (e.Reason == IAXObjectChangedReasonEnum.Saving)
            {
                // With PovinnaCinnost on, a centre and activity pair must exist as a
                // VazbaStrediskoCinnost; a line missing either one is not checked.
                if (data.Stredisko != null && data.Cinnost != null && SupervisorKlasikCore.Nastaveni.PovinnaCinnost)
                {
                    if (this.DataSpace.Session.Query<VazbaStrediskoCinnost>().Any(x => x.Stredisko.Oid == data.Stredisko.Oid && x.Cinnost.Oid == data.Cinnost.Oid) == false)
                    {
                        e.Error = $"Nepřípustná vazba středisko={data.Stredisko.Kod} činnost={data.Cinnost.Kod}";
                        return;
                    }
                }

                var fv = data.Faktura;
                if (fv != null)
                {
                    // Every line on an invoice must carry a VAT group; the message gives its line
                    // number.
                    if (data.SkupinaDPH == null)
                    {
                        e.Error = $"Není vyplněná Skupina DPH na řádku {data.CisloRadku}";
                        return;
                    }
                    // For each of these four places of supply, the group's MistoPlneni must equal
                    // the invoice's or be Neurceno. An invoice with any other place of supply
                    // skips this check.
                    if (fv.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko)
                    {
                        if (data.SkupinaDPH.MistoPlneni != MistoPlneniDPHEnum.Tuzemsko && data.SkupinaDPH.MistoPlneni != MistoPlneniDPHEnum.Neurceno)
                        {
                            e.Error = $"Nepřípustná skupina {data.SkupinaDPH.Text} pro místo plnění {fv.MistoPlneni}";
                            return;
                        }
                    }
                    else if (fv.MistoPlneni == MistoPlneniDPHEnum.EU)
                    {
                        if (data.SkupinaDPH.MistoPlneni != MistoPlneniDPHEnum.EU && data.SkupinaDPH.MistoPlneni != MistoPlneniDPHEnum.Neurceno)
                        {
                            e.Error = $"Nepřípustná skupina {data.SkupinaDPH.Text} pro místo plnění {fv.MistoPlneni}";
                            return;
                        }
                    }
                    else if (fv.MistoPlneni == MistoPlneniDPHEnum.MimoEU)
                    {
                        if (data.SkupinaDPH.MistoPlneni != MistoPlneniDPHEnum.MimoEU && data.SkupinaDPH.MistoPlneni != MistoPlneniDPHEnum.Neurceno)
                        {
                            e.Error = $"Nepřípustná skupina {data.SkupinaDPH.Text} pro místo plnění {fv.MistoPlneni}";
                            return;
                        }
                    }
                    else if (fv.MistoPlneni == MistoPlneniDPHEnum.Registrace_v_EU)
                    {
                        if (data.SkupinaDPH.MistoPlneni != MistoPlneniDPHEnum.Registrace_v_EU && data.SkupinaDPH.MistoPlneni != MistoPlneniDPHEnum.Neurceno)
                        {
                            e.Error = $"Nepřípustná skupina {data.SkupinaDPH.Text} pro místo plnění {fv.MistoPlneni}";
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A new collection is built on each read; it names thirteen line properties.
        /// </summary>
        public override Collection<string> PropertiesToValidate => new Collection<string>() { nameof(RadekFakturyVystavene.Produkt), nameof(RadekFakturyVystavene.Mnozstvi), nameof(RadekFakturyVystavene.Sleva), nameof(RadekFakturyVystavene.Sleva2), nameof(RadekFakturyVystavene.Stredisko), nameof(RadekFakturyVystavene.Cinnost), nameof(RadekFakturyVystavene.Zakazka), nameof(RadekFakturyVystavene.Cena), nameof(RadekFakturyVystavene.Castka), nameof(RadekFakturyVystavene.SkupinaDPH), nameof(RadekFakturyVystavene.Faktura), nameof(RadekFakturyVystavene.PredmetPlneniDPH), nameof(RadekFakturyVystavene.Ucet) };

    }
}
