/*
 * Keeps each RadekNabidky consistent with its Nabidka by reacting in OnChanged to member changes,
 * branching on the changed property. Depending on that property, it numbers a new row, takes
 * defaults from the offer's SablonaNabidka and from the Produkt, and recomputes Castka from
 * Mnozstvi, Cena and both discounts. It can also rebuild configuration items from a Serie and
 * refresh the offer's CastkaBezDPH and CastkaDPH. The blocks run in source order, so later blocks
 * see values that earlier ones set in the same call. After a save, the only step is PrepoctiDoklad
 * on the offer.
 */
using Torravio.Framework;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(RadekNabidky))]
    public class RadekNabidkyValidace : AXDataRule<RadekNabidky>
    {
        public RadekNabidkyValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }


        public override void OnChanged(RadekNabidky data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            if (e.Reason == IAXObjectChangedReasonEnum.MemberChanged)
            {
                // Any member change, whatever its name, asks the parent offer to validate again.
                if (data.Nabidka != null)
                    data.Nabidka.ForceObjectValidation();
                // A new, not deleted row joining a Nabidka gets the highest CisloRadku there plus
                // one. For example, rows 1, 2 and 5 give 6, and an empty Radky gives 1.
                if (e.PropertyName == "Nabidka" && data.IsNew && !data.IsDeleted && data.Nabidka != null)
                {
                    Nabidka doklad = data.Nabidka;
                    int max = 0;
                    if (doklad.Radky.Count > 0)
                    {
                        max = doklad.Radky.Max(x => x.CisloRadku);

                    }
                    data.CisloRadku = max + 1;
                    // A SablonaNabidka template supplies the starting Mnozstvi only when its
                    // MnozstviVarianta is Zadaná_hodnota or Opakovat.
                    SablonaNabidka sablona = doklad.Sablona as SablonaNabidka;
                    if (sablona != null)
                    {
                        if (sablona.MnozstviVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.MnozstviVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                            data.Mnozstvi = sablona.MnozstviHodnota;
                    }
                }
                // With a Konfigurace, a Mnozstvi change resets Cena to the configuration's
                // CenaKonfigurace before Castka is recomputed below.
                if (e.PropertyName == nameof(RadekNabidky.Mnozstvi) && data.Konfigurace != null)
                {
                    data.Cena = data.Konfigurace.CenaKonfigurace;
                }
                if (e.PropertyName == nameof(RadekNabidky.Mnozstvi) || e.PropertyName == nameof(RadekNabidky.Cena) || e.PropertyName == nameof(RadekNabidky.Sleva) || e.PropertyName == nameof(RadekNabidky.Sleva2))
                {
                    if (!data.IsDeleted)
                    {
                        double mnoz = data.Mnozstvi;
                        // The discounts compound, computed in double and rounded to 2 places.
                        // Mnozstvi 4, Cena 25, Sleva 10 and Sleva2 5 give 100 × 0.90 × 0.95 =
                        // 85.50, not the 85.00 that a single 15 % would give.
                        data.Castka = AXMath.Round((decimal)(mnoz * (double)data.Cena * (100 - data.Sleva) / 100 * (100 - data.Sleva2) / 100), 2);
                        // A Jednotka with Kod "%" divides the result by 100: Mnozstvi 15 and Cena
                        // 200 give 3000, stored as 30.00.
                        if (mnoz != 0 && data.Jednotka != null && data.Jednotka.Kod == "%")
                            data.Castka = AXMath.Round(data.Castka / 100m, 2);
                        if (data.Nabidka != null)
                            data.Nabidka.PrepoctiDoklad();
                    }
                }
                if (!data.IsDeleted && data.Nabidka != null)
                {
                    if (e.IsPropertyChanged(nameof(data.CisloRadku), nameof(data.Produkt)) && data.Produkt != null)
                    {
                        // This runs only when JeFendevan is set. When the number or the product
                        // changes, the row with the lowest CisloRadku copies its Produkt.Popis
                        // into the offer's Popis.
                        if (SupervisorKlasikCore.JeFendevan)
                        {
                            if (data.CisloRadku == data.Nabidka.Radky.Min(x => x.CisloRadku))
                                data.Nabidka.Popis = data.Produkt.Popis;
                        }
                    }

                    // Choosing a Produkt fills the texts and Jednotka from it.
                    // Cenik.NastavCenuASlevu then outputs cena and pevnaSleva and may adjust
                    // sleva, which starts from the offer's Sleva; the call uses the offer's Cenik,
                    // Datum, PravniSubjekt and JsouCenySDPH.
                    if (e.PropertyName == nameof(data.Produkt) && data.Produkt != null)
                    {
                        data.Text1 = data.Produkt.Nazev;
                        data.Text2 = data.Produkt.Nazev2;
                        data.Jednotka = data.Produkt.Jednotka;
                        decimal cena;
                        float sleva;
                        if (data.Nabidka != null)
                            sleva = data.Nabidka.Sleva;
                        else
                            sleva = data.Sleva;
                        bool pevnaSleva;
                        Cenik.NastavCenuASlevu(DataSpace.Session, data.Produkt, data.Nabidka.Cenik, data.Nabidka.Datum, data.Nabidka.PravniSubjekt, out cena, ref sleva, out pevnaSleva, data.Nabidka.JsouCenySDPH);
                        data.Cena = cena;
                        data.Sleva = sleva;
                        data.PevnaSleva = pevnaSleva;

                        // SkupinaDPH candidates must be valid on the offer's DatumPorizeni, or on
                        // today's date if that is null.
                        DateTime datumplneni = data.Nabidka?.DatumPorizeni ?? DateTime.Today;
                        if (data.Nabidka.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || data.Nabidka.MistoPlneni == default(MistoPlneniDPHEnum))
                        {
                            if (data.Nabidka.PrenesenaDanovaPovinnost)
                                data.SkupinaDPH = DataSpace.Session.Query<SkupinaDPH>().Where(x => x.PlatnaOd <= datumplneni && x.PlatnaDo >= datumplneni && x.NabizetProProdej && x.DruhSazby == data.Produkt.DruhSazbyDPH && x.JePrenesenaDanovaPovinnost && (x.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || x.MistoPlneni == MistoPlneniDPHEnum.Neurceno)).FirstOrDefault();
                            else
                                data.SkupinaDPH = DataSpace.Session.Query<SkupinaDPH>().Where(x => x.PlatnaOd <= datumplneni && x.PlatnaDo >= datumplneni && x.NabizetProProdej && x.DruhSazby == data.Produkt.DruhSazbyDPH && !x.JePrenesenaDanovaPovinnost && (x.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || x.MistoPlneni == MistoPlneniDPHEnum.Neurceno)).FirstOrDefault();
                        }
                        else
                        {
                            // Any other MistoPlneni takes an Osvobozeno group with the same
                            // MistoPlneni whose Zkratka contains "zboží". It uses "služba" instead
                            // when the product's DPHuDodaniMimoCR is Služba, or is
                            // Dle_Materiálové_skupiny with an MS whose SystemovyDruhProduktu is
                            // Služba.
                            var textVeZkratce = "zboží";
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
                            data.SkupinaDPH = DataSpace.Session.Query<SkupinaDPH>().Where(x => x.PlatnaOd <= datumplneni && x.PlatnaDo >= datumplneni && x.NabizetProProdej && x.DruhSazby == DruhSazbyDPHEnum.Osvobozeno && x.MistoPlneni == data.Nabidka.MistoPlneni && x.Zkratka.Contains(textVeZkratce)).FirstOrDefault();
                        }
                        // A configurable product keeps one Konfigurace, created if missing. Its
                        // items are redefined only when the Konfigurator differs, so items built
                        // for the same configurator survive. Any other product deletes the
                        // configuration and clears the link.
                        if (data.Produkt.Konfigurovat && data.Produkt.Konfigurator != null)
                        {
                            if (data.Konfigurace == null)
                                data.Konfigurace = new Konfigurace(data.Session);
                            if (data.Konfigurace.Konfigurator != data.Produkt.Konfigurator)
                            {
                                data.Konfigurace.Konfigurator = data.Produkt.Konfigurator;
                                data.Konfigurace.DefinujPolozkyPodleKonfiguratoru();
                            }
                        }
                        else
                        {
                            data.Konfigurace?.Delete();
                            data.Konfigurace = null;
                        }

                        // Products with Výrobní_čísla force Mnozstvi to 1.
                        if (data.Produkt.DalsiCleneni == DalsiCleneniProduktu.Výrobní_čísla)
                            data.Mnozstvi = 1;

                        // The product's PredmetPlneniDPH overwrites the row's value only when the
                        // product has one set.
                        if (data.Produkt.PredmetPlneniDPH != null)
                            data.PredmetPlneniDPH = data.Produkt.PredmetPlneniDPH;

                    }
                    // A changed Serie, with a Konfigurace present, deletes all current items. When
                    // a Serie is set, the items are rebuilt from its movements. Clearing Serie
                    // redefines them from the configurator instead and leaves Cena as it was.
                    if (e.PropertyName == nameof(RadekNabidky.Serie))
                    {
                        if (e.NewValue != e.OldValue)
                        {
                            if (data.Konfigurace != null && data.Konfigurace != null)
                            {
                                data.Konfigurace.Serie = data.Serie;
                                data.Session.Delete(data.Konfigurace.Polozky);
                                if (data.Serie != null)
                                {
                                    List<PolozkaKonfigurace> polozky = new List<PolozkaKonfigurace>();
                                    foreach (PohybProduktu pohyb in data.Serie.Pohyby)
                                    {
                                        // Items are taken from the movement configurations of any
                                        // Prijemka, and of any Prevodka whose DruhPrevodky is
                                        // Montáž (&& binds before ||).
                                        if (pohyb.Konfigurace != null)
                                            if (pohyb.Doklad is Prijemka || pohyb.Doklad is Prevodka && (pohyb.Doklad as Prevodka).DruhPrevodky == DruhPrevodkyEnum.Montáž)
                                            {
                                                foreach (PolozkaKonfigurace radek in pohyb.Konfigurace.Polozky)
                                                {
                                                    polozky.Add(radek);
                                                }
                                            }
                                    }
                                    // Items are merged per Polozka.Oid with their quantities
                                    // summed, and totals that are zero or negative are dropped.
                                    // For example, 1 + 1 of one item stays as 2, while 1 + (−1) of
                                    // another disappears.
                                    var polozky2 = polozky.GroupBy(x => x.Polozka.Oid)
                                        .Select(x => new { polozka = x.FirstOrDefault().Polozka, mnozstvi = x.Sum(y => y.Mnozstvi) })
                                        .Where(x => x.mnozstvi > 0);

                                    // Cena becomes the sum of each merged item's Polozka.Cena,
                                    // counted once per item whatever its quantity: item A at 100
                                    // with quantity 2 and item B at 50 give Cena 150.
                                    decimal cena = 0;
                                    foreach (var polozka in polozky2)
                                    {
                                        var konf = new PolozkaKonfigurace(data.Session)
                                        {
                                            Polozka = polozka.polozka,
                                            Mnozstvi = polozka.mnozstvi,
                                        };
                                        data.Konfigurace.Polozky.Add(konf);
                                        konf.Cena = konf.Polozka.Cena;
                                        cena += konf.Cena;
                                    }
                                    data.Cena = cena;
                                }
                                else
                                {
                                    data.Konfigurace.DefinujPolozkyPodleKonfiguratoru();
                                }
                            }
                        }
                    }
                }

                // When the row leaves its offer, the previous Doklad is recalculated without it.
                if (e.PropertyName == nameof(data.Nabidka) && data.Nabidka == null)
                {
                    if (e.OldValue is Doklad)
                        ((Doklad)e.OldValue).PrepoctiDoklad();
                }

                // A new row joining an offer takes the offer's Sleva and Sleva2 only where they
                // are non-zero, so a zero on the offer leaves the row's own value.
                if (e.PropertyName == nameof(data.Nabidka) && data.IsNew && data.Nabidka != null)
                {
                    if (data.Nabidka.Sleva != 0)
                        data.Sleva = data.Nabidka.Sleva;
                    if (data.Nabidka.Sleva2 != 0)
                        data.Sleva2 = data.Nabidka.Sleva2;
                }
                // A change to Castka or SkupinaDPH re-sums the offer's totals over all rows.
                // CastkaBezDPH is the sum of CastkaBezDph, and CastkaDPH is the sum of CastkaSDph
                // − CastkaBezDph.
                if (e.PropertyName == nameof(data.Castka) || e.PropertyName == nameof(data.SkupinaDPH))
                {
                    if (!data.IsDeleted && data.Nabidka != null)
                    {
                        var doklad = data.Nabidka;
                        doklad.CastkaBezDPH = doklad.Radky.Sum(x => x.CastkaBezDph);
                        doklad.CastkaDPH = doklad.Radky.Sum(x => x.CastkaSDph - x.CastkaBezDph);
                    }
                }


            }
            else if (e.Reason == IAXObjectChangedReasonEnum.Saved)
            {
                // After a save, only the offer recalculation runs.
                data.Nabidka?.PrepoctiDoklad();
            }
        }

        /// <summary>
        /// A new Collection is built on each read.
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                return new Collection<string>{
                    nameof(RadekNabidky.Produkt),
                    nameof(RadekNabidky.Mnozstvi),
                    nameof(RadekNabidky.Sleva),
                    nameof(RadekNabidky.Sleva2),
                    "DodanoRadek",
                    "Zakazka",
                    nameof(RadekNabidky.Cena),
                    nameof(RadekNabidky.Castka),
                    nameof(RadekNabidky.SkupinaDPH),
                    nameof(RadekNabidky.Nabidka),
                    nameof(RadekNabidky.Stornovano),
                    nameof(RadekNabidky.Serie)
                };
            }
        }
    }
}
