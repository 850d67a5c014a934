/*
 * Keeps a RadekZapujcky row and its parent Zapujcka consistent as properties change, and vets
 * deletes and saves. OnChanged dispatches on e.Reason. In AfterPropertiesChanged, independent
 * blocks keyed on e.PropertyName derive units, line type, warehouse, day count, price, discount,
 * billed amount and state; they also keep set-member and accessory rows in step and show stock
 * warnings. BeforeDeleting and BeforeSaving refuse the action by setting e.Error. The blocks chain
 * through the properties they assign: a Produkt change sets DnyZapujcky, whose blocks set
 * FakturacniDobaZapujcky and Castka, and the Castka block recalculates the parent. Day counts come
 * from DejDnyZapujcky, prices from NastavCenuZapujcky, discounts from NastavSlevuZapujcky and
 * amounts from nastavUdajeVyuctovani; the only instance state is a cached day unit and flags that
 * switch off parts of the chain.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Torravio.Framework;
using static Torravio.Framework.SupervisorCore;
using System.ComponentModel.DataAnnotations;
using Torravio.Model;
using System.Linq.Expressions;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// The AXProxy attribute ties this validator to RadekZapujcky. Besides OnChanged, the class
    /// exposes public helpers that work on a given row: day counting, pricing, discounting, state,
    /// availability and billing values. The accessory helpers are static and use only their
    /// arguments.
    /// </summary>
    [AXProxy(typeof(RadekZapujcky))]
    public class RadekZapujckyValidace : Validace<RadekZapujcky>
    {

        /// <summary>
        /// Read only by the Produkt branch of OnChanged. When true, accessories of the previous
        /// product are not removed and automatic accessories of the new product are not added, so a
        /// copied row keeps the accessory rows it arrived with. Nothing in this class sets it.
        /// </summary>
        public bool jeKopirovan;
        /// <summary>
        /// Cached result of dejJednDny. It may legitimately stay null when no unit with a day code
        /// exists.
        /// </summary>
        public Jednotka jednotkaDny;
        /// <summary>
        /// Marks that the day-unit lookup has been attempted, so a null result is cached as well
        /// and the query is not repeated on every call.
        /// </summary>
        public bool jednotkyDnyNactena;
        /// <summary>
        /// Read only in nastavUdajeVyuctovani. When true and the global variant is
        /// Cena_je_Cena_x_Dny, even a single-piece row takes the days-in-price branch instead of
        /// the simple rental branch. Nothing in this class sets it.
        /// </summary>
        public bool uctovaniZapujckyVzdyDnyvCene;

        public RadekZapujckyValidace(AXSpace dataSpace)
            : base(dataSpace)
        {

        }

        public void NastavVariantuVzdyDny()
        {
          
        }

        /// <summary>
        /// Lazily finds the first Jednotka whose Kod is "den" or "dny" and caches it, caching a
        /// null result too. It serves as the reference unit when day counts are converted into
        /// another time unit, in the FakturacniDobaZapujcky block and in nastavUdajeVyuctovani.
        /// While DatovyProstor is null nothing is cached and null is returned, so a later call
        /// tries again.
        /// </summary>
        public Jednotka dejJednDny()
        {
            if (!jednotkyDnyNactena && DatovyProstor != null)
            {
                jednotkyDnyNactena = true;
                jednotkaDny = DatovyProstor.Query<Jednotka>().FirstOrDefault(x => x.Kod == "den" || x.Kod == "dny");
            }

            return jednotkaDny;
        }

        /// <summary>
        /// Zmena hodnoty property
        /// </summary>
        /// <param name="data"></param>
        /// <param name="e"></param>
        public override void OnChanged(RadekZapujcky data, IAXObjectChangedEventArgs e)
        {
            // Base handling runs first. Within AfterPropertiesChanged the if-blocks below are
            // separate tests and run in source order for one change, so a later block sees values
            // already written by an earlier one, such as Mnozstvi set by the Produkt block before
            // the amount block runs.
            base.OnChanged(data, e);
            if (e.Reason == IAXObjectChangedReasonEnum.ValidateProperties)
            {
                data.ValidationGroupIndex = -101;
            }

            if (e.Reason == IAXObjectChangedReasonEnum.AfterPropertiesChanged)
            {
                // On every after-change pass the parent is forced to validate again, so totals and
                // states held on the Zapujcka are rechecked against the row's new values.
                if (data.Zapujcka != null)
                {
                    data.Zapujcka.ForceObjectValidation();
                }

                // The row was detached from its parent: e.OldValue holds the former Zapujcka,
                // which is recalculated and has its state refreshed without this row. If the
                // product checks accessories on delivery, rows that list this one in
                // PrislusenstviKRadku are deleted. ToList takes a snapshot before deleting, and
                // change events on Radky are held for the whole batch.
                if (e.PropertyName == "Zapujcka" && data.Zapujcka == null && e.OldValue is Zapujcka zapujcka)
                {
                    zapujcka.PrepoctiZapujcku();
                    zapujcka.DejValidace<ZapujckaValidace>()?.NastavStavZapujcky(zapujcka);

                    if (data.Produkt?.KontrolovatPrislusenstviPriDodani == true)
                    {
                        zapujcka.Radky.SuspendChangedEvents();
                        foreach (RadekZapujcky prislusenstvi in zapujcka.Radky.Where(x => x.PrislusenstviKRadku == data).ToList())
                        {
                            prislusenstvi.Delete();
                        }

                        zapujcka.Radky.ResumeChangedEvents();
                    }
                }

                // A new row joining a parent with Poradi 0 is placed after the highest Poradi
                // below 1000; rows at 1000 or above are ignored. Example: existing 1, 2 and 1005
                // give 3; an empty parent gives DefaultIfEmpty(0) + 1 = 1.
                if (e.PropertyName == "Zapujcka" && data.Zapujcka != null && data.IsNew && data.Poradi == 0)
                {
                    // nova radka na doklad zapujcky
                    data.Poradi = data.Zapujcka.Radky.Where(x => x.Poradi < 1000).Select(x => x.Poradi).DefaultIfEmpty(0).Max() + 1;
                }

                // A new, not deleted row takes the parent's planned end as its planned return and
                // the parent's Sklad, then gets its state. Later blocks (TypRadku, the stock
                // checks) depend on Sklad being set here.
                if (e.PropertyName == "Zapujcka" && data.Zapujcka != null && data.IsNew && !data.IsDeleted)
                {
                    data.DatumVratkyPlan = data.Zapujcka.DatumUkonceniPlan;
                    data.Sklad = data.Zapujcka.Sklad;
                    NastavStavRadku(data);
                }

                // Any change that moves the row's period or accounting mode recomputes
                // DnyZapujcky. NastavDnyZapujcky itself leaves the value alone when
                // NeprepisovatDny is set.
                if (e.PropertyName == "DatumVratkyPlan" || e.PropertyName == "DatumVratky" || e.PropertyName == "DatumZapujcky" || e.PropertyName == "ZpusobUctovaniRadku")
                {
                    NastavDnyZapujcky(data);
                }

                // A chosen Serie fills Produkt only when it is empty, so it never replaces a
                // product the user already picked. Stroj is copied only when the serie has one,
                // which keeps an existing Stroj otherwise.
                if (e.PropertyName == "Serie" && !data.IsDeleted && data.Serie != null)
                {
                    if (data.Produkt == null)
                    {
                        data.Produkt = data.Serie.Produkt;
                    }

                    if (data.Serie.Stroj != null)
                    {
                        data.Stroj = data.Serie.Stroj;
                    }
                }

                // Largest branch, run for any Produkt change on a live row. With PoZmeneOdberatele
                // set, units, type, serie, quantities, defaults, days, state and accessories are
                // left untouched, and only price and discount are refreshed (unless
                // NeprepisovatCenuASlevu).
                if (e.PropertyName == "Produkt" && !data.IsDeleted)
                {
                    if (!PoZmeneOdberatele)
                    {
                        if (data.Produkt != null)
                        {
                            // A product with no further breakdown cannot carry a serie. For other
                            // products, a serie that belongs to a different product is cleared,
                            // while a matching one is kept.
                            if (data.Produkt.DalsiCleneni == DalsiCleneniProduktu.Žádné)
                            {
                                data.Serie = null;
                            }
                            else if (data.Serie != null && data.Serie.Produkt?.Oid != data.Produkt.Oid)
                            {
                                data.Serie = null;
                            }

                            // MJ takes Jednotka2 unless it is absent or of type Čas, then
                            // Jednotka; MJfakturacni prefers Jednotka2 whatever its type. Example:
                            // Jednotka A and Jednotka2 B of type Čas give MJ A and MJfakturacni B;
                            // without Jednotka2 both become A.
                            if (data.Produkt.Jednotka2 != null && data.Produkt.Jednotka2.Typ != Jednotka.TypJednotkyEnum.Čas)
                            {
                                data.MJ = data.Produkt.Jednotka2;
                            }
                            else
                            {
                                data.MJ = data.Produkt.Jednotka;
                            }

                            if (data.Produkt.Jednotka2 != null)
                            {
                                data.MJfakturacni = data.Produkt.Jednotka2;
                            }
                            else
                            {
                                data.MJfakturacni = data.Produkt.Jednotka;
                            }

                            // Quantity defaults and Text1 are reset only when the product actually
                            // changed, or when OldValue is not a Produkt, as on a first fill where
                            // it is null. Reselecting the same product keeps the user's quantities
                            // and text.
                            if (!(e.OldValue is Produkt) || e.OldValue != data.Produkt)
                            {
                                // Services start at the product's minimum billed quantity when it
                                // is positive, otherwise at 1 for a Kus-type Jednotka2, otherwise
                                // at 0. A non-sale row whose Jednotka2 is of type Čas instead gets
                                // Zapujceno 1.
                                if (data.JeSluzba)
                                {
                                    if (data.Produkt.MinFakturovaneMnozstvi > 0)
                                    {
                                        data.Mnozstvi = data.Produkt.MinFakturovaneMnozstvi;
                                    }
                                    else if (data.Produkt.Jednotka2 != null && data.Produkt.Jednotka2.Typ == Jednotka.TypJednotkyEnum.Kus && e.OldValue != e.NewValue)
                                    {
                                        // vzdy nastavit hodnotu na 1 pro prodej kusu, pokus mnozstvi neni explicitne nastaveno jinak
                                        data.Mnozstvi = 1;
                                    }
                                    else
                                    {
                                        // jinak nastavit Mnozstvi na 0
                                        data.Mnozstvi = 0;
                                    }
                                }
                                else if (!data.JeProdej && data.Produkt.Jednotka2 != null && data.Produkt.Jednotka2.Typ == Jednotka.TypJednotkyEnum.Čas && e.OldValue != e.NewValue)
                                {
                                    data.Zapujceno = 1;
                                }

                                data.Text1 = data.Produkt.Nazev;
                            }

                            // TypRadku follows the material group's SystemovyDruhProduktu: Služba
                            // gives Služba, a stock item outside JsouProduktyPujcovny gives
                            // Prodej, and anything else gives Zápůjčka. When the row already is
                            // Prodej, TriggerPropertyChanged raises the change explicitly so the
                            // TypRadku handling (warehouse choice) still runs. Without a material
                            // group TypRadku keeps its value.
                            MaterialovaSkupina ms = data.Produkt.MS;
                            if (ms != null)
                            {
                                if (ms.SystemovyDruhProduktu == DruhProduktuEnum.Služba)
                                {
                                    data.TypRadku = TypRadkuZapujckyEnum.Služba;
                                }
                                else if (ms.SystemovyDruhProduktu == DruhProduktuEnum.SkladováPoložka && !ms.JsouProduktyPujcovny)
                                {
                                    if (data.TypRadku == TypRadkuZapujckyEnum.Prodej)
                                    {
                                        data.TriggerPropertyChanged("TypRadku"); // vyvolani validace na prodej se skladem
                                    }
                                    else
                                    {
                                        data.TypRadku = TypRadkuZapujckyEnum.Prodej;
                                    }
                                }
                                else
                                {
                                    data.TypRadku = TypRadkuZapujckyEnum.Zápůjčka;
                                }
                            }

                            data.ZpusobUctovaniRadku = data.DejVychoziZpusobUctovaniRadku();

                            if (data.Produkt.Stroj != null)
                            {
                                data.Stroj = data.Produkt.Stroj;
                            }
                        }

                        // Jistina falls back to 0 when Produkt was cleared. Days are recomputed
                        // here because the product's own Saturday and Sunday charging flags feed
                        // DejDnyZapujcky.
                        data.Jistina = data.Produkt?.Jistina ?? 0;
                        NastavDnyZapujcky(data);
                    }

                    // NastavSlevuZapujcky with false only looks at discount rules with OdDnu 0;
                    // day-threshold rules are applied later, when DnyZapujcky changes. Only
                    // NeprepisovatCenuASlevu keeps the previous price and discount.
                    if (!NeprepisovatCenuASlevu)
                    {
                        NastavCenuZapujcky(data);
                        NastavSlevuZapujcky(data, false);
                    }

                    if (!PoZmeneOdberatele)
                    {
                        NastavStavRadku(data);

                        Produkt produktPredZmenou = e.OldValue as Produkt;
                        // Automatic accessories of the previous product are removed only if they
                        // are tied to this row and nothing else references them (see
                        // LzeSmazatRadekPrislusenstvi).
                        if (produktPredZmenou != null && produktPredZmenou != data.Produkt && !jeKopirovan)
                        {
                            OdeberAutomatickePrislusenstvi(data, produktPredZmenou);
                        }

                        // New automatic accessories are added only when the product differs from
                        // the saved original, so reselecting the stored product on an existing row
                        // adds nothing. They are passed in descending order of the link's Poradi.
                        if (data.Produkt != null && data.Produkt != data.GetOriginalValue<Produkt>("Produkt"))
                        {
                            if (data.Produkt?.KontrolovatPrislusenstviPriDodani == true
                                && e.OldValue != e.NewValue
                                && !jeKopirovan)
                            {
                                PridejPrislusenstvi(
                                    data,
                                    data.Produkt.VazbyNaProdukty
                                        .Where(x => x.AutomatickyDodat)
                                        .OrderByDescending(x => x.Poradi));
                            }
                        }
                    }
                }

                // A scanned code resolves to either a Produkt or a Serie and assigns it, which
                // then runs the corresponding block. Any other object kind, or a null result for
                // an unknown code, matches neither pattern and is ignored.
                if (e.PropertyName == "CarovyKod" && !string.IsNullOrWhiteSpace(data.CarovyKod))
                {
                    DatovyObjekt datovyObjekt = CarovyKodObjektu.DejObjektPodleCarovehoKodu(data.Session, data.CarovyKod);
                    if (datovyObjekt is Produkt produkt)
                    {
                        data.Produkt = produkt;
                    }
                    else if (datovyObjekt is Serie serie)
                    {
                        data.Serie = serie;
                    }
                }

                // A real change of DnyZapujcky re-picks the discount using day thresholds
                // (zmenaDnu true). When OldValue is not a decimal, for example on a first
                // assignment, nothing is re-picked.
                if (e.PropertyName == "DnyZapujcky" && !data.IsDeleted)
                {
                    if (e.OldValue is decimal oldValue && oldValue != data.DnyZapujcky)
                    {
                        NastavSlevuZapujcky(data, true);
                    }
                }

                // FakturacniDobaZapujcky expresses the days in the product's Jednotka2 when that
                // is a time unit, rounded up. It is a straight copy when Jednotka2 is the day unit
                // itself. Example: if PrepoctiJednotky returns 1.43 for the day count,
                // Math.Ceiling makes the billed period 2.
                if (e.PropertyName == "DnyZapujcky" || e.PropertyName == "Produkt")
                {
                    if (!data.IsDeleted && data.Produkt != null)
                    {
                        Jednotka jednotka = data.Produkt.Jednotka2;
                        if (jednotka != null && jednotka.Typ == Jednotka.TypJednotkyEnum.Čas)
                        {
                            Jednotka jednDny = dejJednDny();
                            if (jednDny == jednotka)
                            {
                                data.FakturacniDobaZapujcky = data.DnyZapujcky;
                            }
                            else
                            {
                                data.FakturacniDobaZapujcky = (decimal)Math.Ceiling(Jednotka.PrepoctiJednotky(jednDny, jednotka, (double)data.DnyZapujcky));
                            }
                        }
                    }
                }

                // A child row whose Parent is this row and whose product Kod is S0099 follows this
                // row's DatumZapujcky. The DatumVratky and Cena blocks below do the same for those
                // values. Only the first such child is updated.
                if (e.PropertyName == "DatumZapujcky")
                {
                    RadekZapujcky radek = data.Zapujcka.Radky.FirstOrDefault(x => x.Parent == data && x.Produkt?.Kod == "S0099");
                    if (radek != null)
                    {
                        radek.DatumZapujcky = data.DatumZapujcky;
                    }
                }

                if (e.PropertyName == "DatumVratky")
                {
                    RadekZapujcky radek = data.Zapujcka.Radky.FirstOrDefault(x => x.Parent == data && x.Produkt?.Kod == "S0099");
                    if (radek != null)
                    {
                        radek.DatumVratky = data.DatumVratky;
                    }
                }

                // A manually entered price replaces Cena, switches off day-based discounts and
                // zeroes Sleva, so later NastavSlevuZapujcky calls leave the discount alone. A
                // value equal to Cena, or a NewValue that is not a decimal such as null, changes
                // nothing.
                if (e.PropertyName == "RucneZadanaCena")
                {
                    if (e.NewValue is decimal hodnota)
                    {
                        if (hodnota != data.Cena)
                        {
                            data.Cena = hodnota;
                            data.NeuplatnovatSlevuDleDnu = true;
                            data.Sleva = 0;
                        }
                    }
                }

                if (e.PropertyName == "Cena")
                {
                    RadekZapujcky radek = data.Zapujcka.Radky.FirstOrDefault(x => x.Parent == data && x.Produkt?.Kod == "S0099");
                    if (radek != null)
                    {
                        radek.Cena = data.Cena;
                    }
                }

                // Partial return on a day-billed row: after the user confirms, this row keeps only
                // the returned quantity and a new row right after it carries the rest. Example:
                // Zapujceno 5 and Vraceno 2 leave this row at 2 and create a row with 3. Rows
                // whose product uses Výrobní_čísla are never split.
                if (e.PropertyName == "Vraceno" && !data.IsDeleted)
                {
                    if (data.DnyZapujcky > 0 && data.Vraceno > 0 && data.Zapujceno > data.Vraceno && data.Zapujcka != null && data.Produkt != null && data.Produkt.DalsiCleneni != DalsiCleneniProduktu.Výrobní_čísla)
                    {
                        if (SupervisorCore.ShowDialogMessage("Částečná vratka. Rozdělit?", "Částečné vrácení", AXDialogButtons.YesNo) == AXDialogResultEnum.Yes)
                        {
                            data.Zapujcka.Radky.SuspendChangedEvents();
                            double noveZapujceno = data.Zapujceno - data.Vraceno;
                            // Validations are suspended only while this row is marked and shrunk.
                            // The flag RozdeleneCastecneVrace is what lets BeforeSaving and
                            // JeAutomatickeRozdeleniVyuctovanehoRadku recognise the split later.
                            SuspendValidations(); // kvuli OnSave validacim
                            data.RozdeleneCastecneVrace = true;
                            data.Zapujceno = data.Vraceno;
                            ResumeValidations();

                            RadekZapujcky novyRadek = new RadekZapujcky(data.Session);
                            // Rows after this one move down by one Poradi to free the slot right
                            // below it. ToList takes a snapshot before renumbering.
                            foreach (RadekZapujcky radek in data.Zapujcka.Radky.Where(x => x.Poradi > data.Poradi).ToList())
                            {
                                radek.Poradi++;
                            }
                            novyRadek.Poradi = data.Poradi + 1;
                            // The new row joins the parent before its values are filled in. It
                            // copies date, product, serie, price, discount and the day-discount
                            // flag, but not Vraceno, so it starts with nothing returned.
                            data.Zapujcka.Radky.Add(novyRadek);

                            novyRadek.RozdeleneCastecneVrace = true;
                            novyRadek.PokracovaniCastecneVratky = true;
                            novyRadek.Sklad = data.Sklad;
                            novyRadek.DatumZapujcky = data.DatumZapujcky;
                            novyRadek.Produkt = data.Produkt;
                            novyRadek.Serie = data.Serie;
                            novyRadek.Zapujceno = noveZapujceno;
                            novyRadek.Cena = data.Cena;
                            novyRadek.Sleva = data.Sleva;
                            novyRadek.NeuplatnovatSlevuDleDnu = data.NeuplatnovatSlevuDleDnu;
                            // The continuation inherits this row's DL_průběžný billing links with
                            // the same document row and date range, so checks based on
                            // DejVyuctovanoPoDen see the same billed-to day on both rows.
                            PrenesVazbyPrubeznehoVyuctovani(data, novyRadek);

                            data.Zapujcka.Radky.ResumeChangedEvents();
                            data.JeVraceno = true;
                        }
                    }
                }

                // With wear billing, Vraceno is Zapujceno minus the product's minimum billed
                // quantity, floored at 0. Example: Zapujceno 10 and minimum 3 give Vraceno 7;
                // Zapujceno 2 gives 0.
                if (e.PropertyName == "Zapujceno" && data.Produkt != null && data.JeUctovaniDleOpotrebeni)
                {
                    data.Vraceno = Math.Max(data.Zapujceno - data.Produkt.MinFakturovaneMnozstvi, 0);
                }

                // For services and products outside JePolozkaPujcovny, Mnozstvi is what has not
                // been returned: max(Zapujceno − Vraceno, 0). Example: 5 lent and 2 returned give
                // 3.
                if (e.PropertyName == "Zapujceno" || e.PropertyName == "Vraceno")
                {
                    if (data.Produkt != null)
                    {
                        // produkt  v pujcovne sluzba nebo bez evidence
                        if (data.Produkt.JeSluzba || !data.Produkt.JePolozkaPujcovny)
                        {
                            data.Mnozstvi = Math.Max(data.Zapujceno - data.Vraceno, 0);
                        }
                    }
                }

                // Accessory quantities follow the parent's quantity only for products that check
                // accessories on delivery.
                if (e.PropertyName == "Zapujceno" || e.PropertyName == "Mnozstvi")
                {
                    if (data.Produkt?.KontrolovatPrislusenstviPriDodani == true)
                    {
                        AktualizujMnozstviAutomatickehoPrislusenstvi(data);
                    }
                }

                // Recomputes Castka for a standalone row or a set's head row (RadekSady equal to
                // the row itself); set members skip this. pocetFakDnu is the billed quantity used
                // for the min/max limits. Stock items sold use Mnozstvi. In the Akce variant,
                // services use Mnozstvi, unreturned rows Zapujceno and returned rows Vraceno.
                // Otherwise it is fakturacniMnozstvi with 0 days, FakturacniDobaZapujcky ×
                // Zapujceno when that period is positive, or DnyZapujcky × Zapujceno.
                if (e.PropertyName == "DnyZapujcky" || e.PropertyName == "Cena" || e.PropertyName == "Sleva" || e.PropertyName == "Zapujceno" || e.PropertyName == "Vraceno" || e.PropertyName == "Stornovano" || e.PropertyName == "Mnozstvi" || e.PropertyName == "ZpusobUctovaniRadku")
                {
                    if (!data.IsDeleted)
                    {
                        if (data.RadekSady == null || data.RadekSady == data)
                        {
                            decimal pocetFakDnu = 0;
                            decimal pocetDnu = data.DnyZapujcky;
                            Produkt produkt = data.Produkt;
                            if (produkt != null && produkt.MS != null && produkt.MS.SystemovyDruhProduktu == DruhProduktuEnum.SkladováPoložka && !produkt.MS.JsouProduktyPujcovny)
                            {
                                pocetFakDnu = Convert.ToDecimal(data.Mnozstvi);
                            }
                            else
                            {
                                if (data.Zapujcka?.VariantaVypockuCastky == VariantaVypoctuCastkyZapujckyEnum.Akce)
                                {
                                    if (!data.DatumVratky.HasValue || data.Produkt?.MS?.SystemovyDruhProduktu == DruhProduktuEnum.Služba)
                                    {
                                        if (data.Produkt?.MS?.SystemovyDruhProduktu == DruhProduktuEnum.Služba)
                                        {
                                            pocetFakDnu = Convert.ToDecimal(data.Mnozstvi);
                                        }
                                        else
                                        {
                                            pocetFakDnu = Convert.ToDecimal(data.Zapujceno);
                                        }
                                    }
                                    else
                                    {
                                        pocetFakDnu = Convert.ToDecimal(data.Vraceno);
                                    }
                                }
                                else if (data.DnyZapujcky == 0)
                                {
                                    pocetFakDnu = Convert.ToDecimal(data.fakturacniMnozstvi);
                                }
                                else if (data.FakturacniDobaZapujcky > 0)
                                {
                                    pocetFakDnu = data.FakturacniDobaZapujcky * Convert.ToDecimal(data.Zapujceno);
                                }
                                else
                                {
                                    pocetFakDnu = data.DnyZapujcky * Convert.ToDecimal(data.Zapujceno);
                                }
                            }

                            // A cancelled row costs 0 and skips nastavUdajeVyuctovani entirely,
                            // but the parent is still recalculated below.
                            if (data.Stornovano)
                            {
                                data.Castka = 0;
                            }
                            else
                            {
                                data.ZpusobVypoctuCastky = ZpusobVypoctuCastkyZapujckyEnum.Množství_krát_cena;
                                // Percentage-unit products: days (at least 1) × Cena × Zapujceno /
                                // 100, rounded to 2 places. Example: 0 days, Cena 10 and Zapujceno
                                // 50 give 1 × 10 × 50 / 100 = 5.00.
                                if (data.Produkt?.Jednotka?.Typ == Jednotka.TypJednotkyEnum.Procenta)
                                {
                                    decimal pocetDnuVypocet = pocetDnu;
                                    if (pocetDnu == 0)
                                        pocetDnuVypocet = 1;
                                    data.Castka = AXMath.Round((pocetDnuVypocet * data.Cena * Convert.ToDecimal(data.Zapujceno) / 100), 2);
                                }
                                else
                                {
                                    // Outside Akce, services and wear billing keep the billed
                                    // quantity within the product's limits. Services clamp
                                    // Mnozstvi directly; wear billing adjusts Vraceno so that
                                    // Zapujceno − Vraceno stays in range. Example: wear, Zapujceno
                                    // 10, minimum 3 and pocetFakDnu 2 give Vraceno 10 − 3 = 7.
                                    // Validations on e are suspended while clamping.
                                    e.SuspendValidations();
                                    data.Castka = 0;
                                    if (data.Zapujcka?.VariantaVypockuCastky != VariantaVypoctuCastkyZapujckyEnum.Akce)
                                    {
                                        if (data.JeSluzba || data.JeUctovaniDleOpotrebeni)
                                        {
                                            decimal maxMnozstvi = Convert.ToDecimal(data.Produkt?.MaxFakturovaneMnozstvi ?? 0);
                                            decimal minMnozstvi = Convert.ToDecimal(data.Produkt?.MinFakturovaneMnozstvi ?? 0);
                                            if (minMnozstvi > 0 && pocetFakDnu < minMnozstvi)
                                            {
                                                if (data.JeSluzba)
                                                {
                                                    // u sluzby pritahnou minimalni mnozstvi
                                                    data.Mnozstvi = Convert.ToDouble(minMnozstvi);
                                                }
                                                else if (data.JeUctovaniDleOpotrebeni)
                                                {
                                                    // u opotrebeni ne, ale omezuje mnozstvi pro fakturaci
                                                    data.Vraceno = data.Zapujceno - Math.Min(Convert.ToDouble(minMnozstvi), data.Zapujceno);
                                                }
                                            }

                                            if (maxMnozstvi > 0 && pocetFakDnu > maxMnozstvi)
                                            {
                                                if (data.JeSluzba)
                                                {
                                                    // u sluzby omezuje mnozstvi pro fakturaci
                                                    data.Mnozstvi = Convert.ToDouble(maxMnozstvi);
                                                }
                                                else if (data.JeUctovaniDleOpotrebeni)
                                                {
                                                    // u opotrebeni omezuje mnozstvi pro fakturaci
                                                    data.Vraceno = data.Zapujceno - Convert.ToDouble(maxMnozstvi);
                                                }
                                            }
                                        }
                                    }

                                    e.ResumeValidations();
                                }

                                // The stored amount and method come from nastavUdajeVyuctovani
                                // without a date range, that is, from FakturacniDobaZapujcky. The
                                // parent is then recalculated so its totals include the new
                                // Castka.
                                var (_, _, _, _, castka, zp, _) = nastavUdajeVyuctovani(data);
                                data.ZpusobVypoctuCastky = zp;
                                data.Castka = castka;
                            }

                            data.Zapujcka.PrepoctiZapujcku();
                            data.Zapujcka.TriggerPropertyChanged("CenikovaJistina");
                        }

                        // A set head pushes its Zapujceno to every member row: member = head ×
                        // PolozkaSady.Mnozstvi, rounded to 3 places. Example: head 2 and item
                        // quantity 1.5 give 3. A change of Zapujceno itself propagates even when
                        // the new value is 0.
                        if (data.Zapujceno != 0 || e.PropertyName == "Zapujceno")
                        {
                            if (data.RadekSady != null && data.Produkt != null && data.Zapujcka != null && data.RadekSady == data)
                            {
                                // prepocitat i ostatni polozky
                                if (data.Produkt.PolozkyVSade.Where(x => x.Polozka != null).Any())
                                {
                                    e.SuspendValidations();
                                    foreach (PolozkaSady polozkaSady in data.Produkt.PolozkyVSade.Where(x => x.Polozka != null))
                                    {
                                        RadekZapujcky radekPolozkySady = data.Zapujcka?.Radky.Where(x => x.RadekSady == data && x.RadekSady != x && x.Produkt == polozkaSady.Polozka).FirstOrDefault();
                                        if (radekPolozkySady != null)
                                        {
                                            radekPolozkySady.Zapujceno = AXMath.Round(data.Zapujceno * polozkaSady.Mnozstvi, 3);
                                        }
                                    }

                                    e.ResumeValidations();
                                }
                            }
                        }

                        // Returns scale in proportion. The head's Vraceno / Zapujceno ratio is
                        // applied to each member's Zapujceno; example: head 2 of 4 returned gives
                        // 0.5, so a member holding 6 gets 3. The non-zero Zapujceno test guards
                        // the division.
                        if (data.Zapujceno != 0 && e.PropertyName == "Vraceno")
                        {
                            if (data.RadekSady != null && data.Produkt != null && data.Zapujcka != null && data.RadekSady == data)
                            {
                                // prepocitat i ostatni polozky
                                double procVraceni = data.Vraceno / data.Zapujceno;
                                if (data.Produkt.PolozkyVSade.Where(x => x.Polozka != null).Any())
                                {
                                    e.SuspendValidations();
                                    foreach (PolozkaSady polozkaSady in data.Produkt.PolozkyVSade.Where(x => x.Polozka != null))
                                    {
                                        RadekZapujcky radekPolozkySady = data.Zapujcka?.Radky.Where(x => x.RadekSady == data && x.RadekSady != x && x.Produkt == polozkaSady.Polozka).FirstOrDefault();
                                        if (radekPolozkySady != null)
                                        {
                                            radekPolozkySady.Vraceno = AXMath.Round(radekPolozkySady.Zapujceno * procVraceni, 3);
                                        }
                                    }

                                    e.ResumeValidations();
                                }
                            }
                        }
                    }
                }

                // Stock warnings for stock items when Zapujceno, Produkt or DatumVratkyPlan really
                // changes and evidencniMnozstvi is positive. For a row in state Zapůjčeno and a
                // quantity or product change, KDispoziciNaStredisku plus the row's saved quantity
                // is compared with evidencniMnozstvi; the saved quantity is added only for an
                // existing row that was already Zapůjčeno. Example: 2 available and 3 saved allow
                // 5. When KDispoziciNaStredisku is null the comparison is false and no warning
                // appears.
                if (data.Zapujcka != null && e.IsPropertyChanged("Zapujceno", "Produkt", "DatumVratkyPlan") && data.evidencniMnozstvi > 0 && data.Produkt != null && data.Produkt.JeSkladovaPolozka && e.NewValue != e.OldValue)
                {
                    bool ok = true;
                    // zkontroluj pocet strojovych hodin na stredisku
                    if (data.Stav == StavZapujckyStrojeEnum.Zapůjčeno && e.IsPropertyChanged("Zapujceno", "Produkt"))
                    {
                        double? strojovychHodin = data.Produkt.KDispoziciNaStredisku;
                        if (!data.IsNew)
                        {
                            object oldValueZapujceno = data.Values.GetValueInfo("Zapujceno").OriginalValue;
                            object stavOld = data.Values.GetValueInfo("Stav").OriginalValue;
                            if (stavOld is StavZapujckyStrojeEnum stav)
                            {
                                if (stav == StavZapujckyStrojeEnum.Zapůjčeno && oldValueZapujceno is double)
                                {
                                    strojovychHodin = strojovychHodin + DejOriginalValueZapujceno(data);
                                }
                            }
                        }
                        if (data.evidencniMnozstvi > strojovychHodin)
                        {
                            SupervisorCore.ShowDialogMessage($"POZOR, nedostatečné množství.{Environment.NewLine}{data.Produkt?.Nazev} {Environment.NewLine}Na skladě {data.Sklad?.Kod} je kdispozici {strojovychHodin} ks", "Upozornění", AXDialogButtons.Ok, AXDialogIcons.Warning);
                            ok = false;
                        }
                    }

                    // kontrola dostupnosti
                    if (ok)
                    {
                        // Only if the first check passed does OverDostupnost test the date range.
                        // A shortage is shown as a dialog when ZobrazitChybuRezervace is set,
                        // otherwise a short text is stored in ChybaRezervace. Neither outcome
                        // blocks the change.
                        if (data.Stav == StavZapujckyStrojeEnum.Zapůjčeno || data.Stav == StavZapujckyStrojeEnum.Rezervace)
                        {
                            string popis = "";
                            if (!OverDostupnost(data, ref popis))
                            {
                                string text = "";
                                if (data.ZobrazitChybuRezervace)
                                {
                                    text = $"POZOR, nedostatečné množství.{Environment.NewLine}{popis}";
                                    SupervisorCore.ShowDialogMessage(text, "Upozornění", AXDialogButtons.Ok, AXDialogIcons.Warning);
                                }
                                else
                                {
                                    text = $"POZOR, nedostatečné množství.";
                                    data.ChybaRezervace = text;
                                }
                            }
                        }
                    }
                }

                // The same checks run for a serie change, but the amount counts only that serie's
                // balances in ZustatkySeriiLokaci. The availability shortage here is always shown
                // as a dialog.
                if (data.Zapujcka != null && e.IsPropertyChanged("Serie") && data.evidencniMnozstvi > 0 && data.Produkt != null && data.Produkt.JeSkladovaPolozka && data.Serie != null && e.NewValue != e.OldValue)
                {
                    bool ok = true;
                    // zkontroluj pocet strojovych hodin na stredisku
                    if (data.Stav == StavZapujckyStrojeEnum.Zapůjčeno)
                    {

                        double hodin = data.Produkt.ZustatkySeriiLokaci.Where(x => x.Serie.Oid == data.Serie.Oid).Sum(x => x.ZustatekMnozstvi);
                        if (!data.IsNew)
                        {

                            object oldValueZapujceno = data.Values.GetValueInfo("Zapujceno").OriginalValue;
                            object stavOld = data.Values.GetValueInfo("Stav").OriginalValue;
                            if (stavOld is StavZapujckyStrojeEnum stav)
                            {
                                if (stav == StavZapujckyStrojeEnum.Zapůjčeno && oldValueZapujceno is double)
                                {
                                    hodin = hodin + DejOriginalValueZapujceno(data);
                                }
                            }


                        }
                        if (data.evidencniMnozstvi > hodin)
                        {
                            SupervisorCore.ShowDialogMessage($"POZOR, nedostatečné množství serie.{Environment.NewLine} Na skladě {data.Sklad?.Kod} je kdispozici {hodin} ks", "Upozornění", AXDialogButtons.Ok, AXDialogIcons.Warning);
                            ok = false;
                        }
                    }

                    // kontrola dostupnosti
                    if (ok)
                    {

                        if (data.Stav == StavZapujckyStrojeEnum.Zapůjčeno || data.Stav == StavZapujckyStrojeEnum.Rezervace)
                        {
                            string popis = "";
                            if (!OverDostupnost(data, ref popis))
                            {
                                SupervisorCore.ShowDialogMessage($"POZOR, nedostatečné množství.{Environment.NewLine}{popis}", "Upozornění", AXDialogButtons.Ok, AXDialogIcons.Warning);
                            }
                        }
                    }
                }

                // A change of Castka on a set head pushes the head's Zapujceno to the member rows
                // again, using the same rule as the block above.
                if (e.PropertyName == "Castka" && !data.IsDeleted)
                {
                    if (data.Zapujceno != 0 || e.PropertyName == "Zapujceno")
                    {
                        if (data.RadekSady != null && data.Produkt != null && data.Zapujcka != null && data.RadekSady == data)
                        {
                            // prepocitat i ostatni polozky
                            if (data.Produkt.PolozkyVSade.Where(x => x.Polozka != null).Any())
                            {
                                e.SuspendValidations();
                                foreach (PolozkaSady polozkaSady in data.Produkt.PolozkyVSade.Where(x => x.Polozka != null))
                                {
                                    RadekZapujcky radekPolozkySady = data.Zapujcka?.Radky.Where(x => x.RadekSady == data && x.RadekSady != x && x.Produkt == polozkaSady.Polozka).FirstOrDefault();
                                    if (radekPolozkySady != null)
                                    {
                                        radekPolozkySady.Zapujceno = AXMath.Round(data.Zapujceno * polozkaSady.Mnozstvi, 3);
                                    }
                                }

                                e.ResumeValidations();
                            }
                        }
                    }

                    if (data.Zapujceno != 0 && e.PropertyName == "Vraceno")
                    {
                        if (data.RadekSady != null && data.Produkt != null && data.Zapujcka != null && data.RadekSady == data)
                        {
                            // prepocitat i ostatni polozky
                            double procVraceni = data.Vraceno / data.Zapujceno;
                            if (data.Produkt.PolozkyVSade.Where(x => x.Polozka != null).Any())
                            {
                                e.SuspendValidations();
                                foreach (PolozkaSady polozkaSady in data.Produkt.PolozkyVSade.Where(x => x.Polozka != null))
                                {
                                    RadekZapujcky radekPolozkySady = data.Zapujcka?.Radky.Where(x => x.RadekSady == data && x.RadekSady != x && x.Produkt == polozkaSady.Polozka).FirstOrDefault();
                                    if (radekPolozkySady != null)
                                    {
                                        radekPolozkySady.Vraceno = AXMath.Round(radekPolozkySady.Zapujceno * procVraceni, 3);
                                    }
                                }

                                e.ResumeValidations();
                            }
                        }
                    }
                }

                // Choosing a product with set items on a row that is not in a set expands it.
                // Later rows first move down to leave one slot per item, with default ordering by
                // Poradi paused meanwhile. A member row is then created for each item not yet
                // present, with Cena 0 and Zapujceno scaled by the item quantity. Example: this
                // row at 3 with two items and rows 4 and 5 moves those to 6 and 7, and the members
                // take 4 and 5.
                if (e.PropertyName == "Produkt" && data.RadekSady == null)
                {
                    int pocetPolozekSady = data.Produkt?.PolozkyVSade.Where(x => x.Polozka != null).Count() ?? 0;

                    if (pocetPolozekSady > 0)
                    {
                        data.Zapujcka.Radky.SuspendChangedEvents();
                        DatovyObjekt.ZastavVychoziRazeni<RadekZapujcky>(data.Session, "Poradi");

                        int np = 1;
                        foreach (RadekZapujcky vRadek in data.Zapujcka.Radky.Where(x => x.Poradi >= data.Poradi && x != data).OrderBy(x => x.Poradi))
                        {
                            vRadek.Poradi = data.Poradi + pocetPolozekSady + np;
                            np++;
                        }

                        np = 1;
                        foreach (PolozkaSady polozkaSady in data.Produkt.PolozkyVSade.OrderBy(x => x.Poradi))
                        {
                            if (polozkaSady.Polozka != null && !data.Zapujcka.Radky.Any(x => x.RadekSady == data && x.Produkt?.Oid == polozkaSady.Polozka.Oid))
                            {
                                RadekZapujcky novyRadek = new RadekZapujcky(data.Session);
                                novyRadek.Zapujcka = data.Zapujcka;
                                novyRadek.RadekSady = data;
                                novyRadek.Produkt = polozkaSady.Polozka;
                                novyRadek.Sklad = data.Sklad;
                                novyRadek.Cena = 0;
                                novyRadek.Zapujceno = polozkaSady.Mnozstvi * data.Zapujceno;
                                novyRadek.Poradi = data.Poradi + np;
                                np++;
                            }
                        }

                        // The row marks itself as set head, so the RadekSady == null test keeps a
                        // later product change on it from expanding again. It also routes the
                        // quantity and return propagation blocks to its members.
                        data.RadekSady = data;

                        DatovyObjekt.SpustVychoziRazeni<RadekZapujcky>(data.Session, "Poradi");
                        data.Zapujcka.Radky.ResumeChangedEvents();
                    }
                }

                // For rental rows (not a service, not a sale) with a non-time Jednotka2, Vraceno
                // is capped at max(Zapujceno − MinFakturovaneMnozstvi, 0). Otherwise clearing the
                // date resets Vraceno to 0. Setting the date marks everything returned when
                // Jednotka2 is of type Čas, or keeps the minimum billed quantity unreturned;
                // failing both, it just re-raises Vraceno.
                if (e.PropertyName == "DatumVratky")
                {
                    if (!data.JeSluzba && !data.JeProdej)
                    {
                        if (data.Produkt?.Jednotka2 != null && data.Produkt.Jednotka2.Typ != Jednotka.TypJednotkyEnum.Čas)
                        {
                            double maximalni = Math.Max(data.Zapujceno - data.Produkt.MinFakturovaneMnozstvi, 0);
                            if (data.Vraceno > maximalni)
                            {
                                data.Vraceno = maximalni;
                            }
                        }
                        else
                        {
                            if (data.DatumVratky == null)
                            {
                                data.Vraceno = 0;
                            }
                            else
                            {
                                if (data.Produkt?.Jednotka2 != null && data.Produkt.Jednotka2.Typ == Jednotka.TypJednotkyEnum.Čas)
                                {
                                    data.Vraceno = data.Zapujceno;
                                }
                                else if (data.Produkt != null && data.Produkt.MinFakturovaneMnozstvi > 0)
                                {
                                    data.Vraceno = data.Zapujceno - data.Produkt.MinFakturovaneMnozstvi;
                                }
                                else
                                {
                                    data.TriggerPropertyChanged("Vraceno");
                                }
                            }
                        }
                    }


                    // The parent's DatumUkonceni becomes the latest DatumVratky over all its rows.
                    // Max ignores nulls and yields null when no row has a return date. The
                    // parent's validations are suspended for this write.
                    if (data.Zapujcka != null)
                    {
                        DateTime? posledniVratka = data.Zapujcka.Radky.Max(x => x.DatumVratky);
                        ZapujckaValidace zapujckaValidace = data.Zapujcka.DejValidace<ZapujckaValidace>();
                        if (zapujckaValidace != null)
                        {
                            zapujckaValidace.SuspendValidations();
                            data.Zapujcka.DatumUkonceni = posledniVratka;
                            zapujckaValidace.ResumeValidations();
                        }
                    }
                }

                if (e.PropertyName == "DatumVratkyPlan" || e.PropertyName == "DatumVratky" || e.PropertyName == "Stornovano")
                {
                    NastavStavRadku(data);
                }

                // Amount or deposit changes on an attached live row recalculate the parent and
                // refresh its CenikovaJistina.
                if (data.Zapujcka != null && !data.IsDeleted)
                {
                    if (e.PropertyName == "Castka" || e.PropertyName == "Jistina")
                    {
                        data.Zapujcka.PrepoctiZapujcku();
                        data.Zapujcka.TriggerPropertyChanged("CenikovaJistina");
                    }
                }

                // Only when the PujcovnaProtokoly setting is on: warns, without blocking, when
                // JeVraceno disagrees with whether the row is on a return protocol.
                if (e.PropertyName == "JeVraceno" && SupervisorKlasikCore.Nastaveni.PujcovnaProtokoly)
                {
                    if (data.JeVraceno && data.RadekProtokoluVraceni == null)
                    {
                        SupervisorCore.ShowDialogMessage(string.Format("Produkt {0} nebude na žádném protokolu vrácení", data.Produkt.Nazev), "POZOR", AXDialogButtons.Ok, AXDialogIcons.Warning);
                    }
                    else if (!data.JeVraceno && data.RadekProtokoluVraceni != null)
                    {
                        SupervisorCore.ShowDialogMessage(string.Format("Produkt {0} je vracen protokolem vrácení {1}", data.Produkt.Nazev, data.RadekProtokoluVraceni.ThisString), "POZOR", AXDialogButtons.Ok, AXDialogIcons.Warning);
                    }
                }

                // Prodej rows take the Sklad of the product's stock card with the largest
                // ZustatekMnozstvi at the parent's Stredisko, or null if there is none. Without a
                // product they take the first warehouse of that Stredisko that is not a rental
                // one. All other types use the parent's Sklad.
                if (e.PropertyName == "TypRadku")
                {
                    if (data.TypRadku == TypRadkuZapujckyEnum.Prodej)
                    {
                        if (data.Produkt != null)
                        {
                            data.Sklad = data.Produkt.SkladoveZustatky.Where(x => x.Sklad.Stredisko == data.Zapujcka.Stredisko).OrderByDescending(x => x.ZustatekMnozstvi).FirstOrDefault()?.Sklad;
                        }
                        else
                        {
                            data.Sklad = data.Session.Query<Sklad>().Where(x => x.Stredisko == data.Zapujcka.Stredisko && x.JeSkladPujcovny == false).FirstOrDefault();
                        }
                    }
                    else
                    {
                        data.Sklad = data.Zapujcka.Sklad;
                    }
                }

                // Turning NeprepisovatDny off recomputes the days at once, replacing the manually
                // kept value.
                if (e.PropertyName == "NeprepisovatDny" && !data.NeprepisovatDny)
                {
                    NastavDnyZapujcky(data);
                }
            }

            if (e.Reason == IAXObjectChangedReasonEnum.BeforeDeleting)
            {
                // A billed row can be deleted only by users allowed to edit billed rows freely.
                // Returning after setting e.Error skips the billing-row cleanup and the quantity
                // resets below.
                if (data.JizUctovan && !RadekZapujckyRights.LzeLibovolneEditovatVyuctovanyRadek(data))
                {
                    e.Error = "Řádek zápůjčky " + data.Produkt?.Nazev + " je již vyúčtovaný a nelze jej smazat";
                    return;
                }

                // Deleting a billed row also deletes its billing rows, so none are left pointing
                // at the deleted row.
                if (data.JizUctovan && data.RadkyVyuctovani.Any())
                {
                    data.Session.Delete(data.RadkyVyuctovani.ToList());
                }

                // mnozstvi na radku vydeje nebo prijmu se nastavi na 0
                // to ma pak za nasledek smazani radku vydeje nebo prijmu
                if (data.RadekVydeje != null)
                {
                    data.RadekVydeje.Mnozstvi = 0;
                }

                if (data.RadekPrijmu != null)
                {
                    data.RadekPrijmu.Mnozstvi = 0;
                }
            }

            // Checks run in order and only the first returns early. The Sklad, Produkt and serie
            // checks run even after an earlier error and overwrite e.Error, so the last failing
            // one is the message shown. The date checks after them run only while no error is set.
            if (e.Reason == IAXObjectChangedReasonEnum.BeforeSaving)
            {
                Zapujcka zapujcka = data.Zapujcka;
                if (zapujcka != null)
                {
                    if (e.Error == null && !JePovolenaZmenaPoVyuctovani(data, zapujcka, out string povolenaChyba))
                    {
                        e.Error = povolenaChyba;
                        return;
                    }

                    // The saved return date, before this edit. A billed-once row that already had
                    // one may not have it cleared.
                    DateTime? puvodniVratka = data.GetOriginalValue<DateTime?>("DatumVratky");
                    if (e.Error == null && !RadekZapujckyRights.LzeLibovolneEditovatVyuctovanyRadek(data) && !data.IsNew && data.JeJednorazoveVyuctovan() && puvodniVratka != null)
                    {
                        if (data.DatumVratky == null)
                        {
                            e.Error = "Datum dokončení vyúčtovaného řádku " + data.Produkt?.Nazev + " již nelze vymazat";
                        }
                    }

                    // Period checks against the last interim billing (DL_průběžný), skipped for
                    // users with free edit rights. They are also skipped for saves that change
                    // return data only and are allowed by
                    // JePovolenaPouzeZmenaVratkyVyuctovanehoRadku.
                    if (!RadekZapujckyRights.LzeLibovolneEditovatVyuctovanyRadek(data) && !JePovolenaPouzeZmenaVratkyVyuctovanehoRadku(data))
                    {
                        DateTime? datumDovrseneVyuctovani = data.DejVyuctovanoPoDen(new DruhDokladuZapujckyEnum[] { DruhDokladuZapujckyEnum.DL_průběžný });
                        if (datumDovrseneVyuctovani.HasValue)
                        {
                            DateTime poDne = datumDovrseneVyuctovani.Value.Date;
                            // The original loan date is the row's saved DatumZapujcky, or the
                            // parent's saved DatumZahajeni when the row had none. Without either,
                            // no period check runs.
                            object puvodniDatumZapujcky = data.Values.GetValueInfo("DatumZapujcky").OriginalValue;
                            object puvodniDatumZahajeni = zapujcka.Values.GetValueInfo("DatumZahajeni").OriginalValue;
                            DateTime? datumZapujceniPuvodni = null;
                            if (puvodniDatumZapujcky is DateTime datumZapujcky)
                            {
                                datumZapujceniPuvodni = datumZapujcky;
                            }
                            else if (puvodniDatumZahajeni is DateTime datumZahajeni)
                            {
                                datumZapujceniPuvodni = datumZahajeni;
                            }

                            if (datumZapujceniPuvodni.HasValue)
                            {
                                // Day billing: a new row must start after poDne unless it is the
                                // continuation of a partial-return split. An existing row cannot
                                // change its start when either the old or the new start is on or
                                // before poDne. Example: poDne is day 20; moving from day 25 to
                                // day 22 passes, from day 18 to day 22 fails.
                                if (data.JeUctovaniZaDny)
                                {
                                    DateTime? datumZapujceniNove = data.DatumZapujckyVypocteny;
                                    if (datumZapujceniNove.HasValue && (data.IsNew || datumZapujceniPuvodni.Value.Date != datumZapujceniNove.Value.Date))
                                    {
                                        if (data.IsNew)
                                        {
                                            if (datumZapujceniNove.Value.Date <= poDne && !data.RozdeleneCastecneVrace)
                                            {
                                                e.Error = $"Datum zapůjčení dalšího stroje {data.Produkt.Nazev} {Environment.NewLine} musí být po datu {poDne:dd.MM.yyyy} posledního průběžného D/L";
                                            }
                                        }
                                        else
                                        {
                                            if (datumZapujceniNove.Value.Date <= poDne || datumZapujceniPuvodni.Value.Date <= poDne)
                                            {
                                                e.Error = $"Datum zapůjčení stroje {data.Produkt.Nazev} {Environment.NewLine} průběžně vyúčovaného po datum {poDne:dd.MM.yyyy} již nelze měnit";
                                            }
                                        }
                                    }

                                    // Return date rules. A new row may not return before poDne. An
                                    // existing row whose saved return is on or before poDne is
                                    // locked; otherwise the new return may not precede poDne. A
                                    // first return date may not precede poDne either. Returning on
                                    // poDne itself is allowed.
                                    if (e.Error == null)
                                    {
                                        DateTime? dnesni = data.DatumVratky;
                                        if (puvodniVratka != dnesni)
                                        {
                                            if (data.IsNew)
                                            {
                                                if (dnesni.HasValue && dnesni.Value.Date < poDne.Date)
                                                {
                                                    e.Error = $"Datum vrácení dalšího stroje {data.Produkt.Nazev} {Environment.NewLine} musí být nejdříve k datu {poDne:dd.MM.yyyy} posledního průběžného D/L";
                                                }
                                            }
                                            else if (puvodniVratka != null)
                                            {
                                                if (puvodniVratka.Value.Date <= poDne)
                                                {
                                                    e.Error = $"Datum vratky stroje {data.Produkt.Nazev}{Environment.NewLine}průběžně vyúčovaného po datum {poDne:dd.MM.yyyy} již nelze měnit";
                                                }
                                                else if (data.DatumVratky != null && data.DatumVratky.Value.Date < poDne)
                                                {
                                                    e.Error = $"Datum vratky stroje {data.Produkt.Nazev}{Environment.NewLine}musí být nejdříve k datu {poDne:dd.MM.yyyy} posledního průběžného D/L";
                                                }
                                            }
                                            else
                                            {
                                                if (data.DatumVratky != null)
                                                {
                                                    DateTime aktualniDnesni = data.DatumVratky.Value;
                                                    if (data.JeUctovaniZaDny)
                                                    {
                                                        if (aktualniDnesni.Date < poDne)
                                                        {
                                                            e.Error = $"Datum vratky stroje {data.Produkt.Nazev} {Environment.NewLine} musí být nejdříve k datu {poDne:dd.MM.yyyy} posledního průběžného D/L";
                                                        }
                                                    }
                                                    else if (data.DatumVratky != null && data.DatumVratky.Value.Date < poDne)
                                                    {
                                                        e.Error = $"Datum vratky stroje {data.Produkt.Nazev} {Environment.NewLine} musí být nejdříve k datu {poDne:dd.MM.yyyy} posledního průběžného D/L";
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Rows not billed by day: a first return date may not fall
                                    // before poDne. An existing return on or before poDne is
                                    // locked, and a later one may only move to poDne or after.
                                    DateTime? dnesni = data.DatumVratky;
                                    if (puvodniVratka != dnesni)
                                    {
                                        if (puvodniVratka == null)
                                        {
                                            if (data.DatumVratky != null && data.DatumVratky.Value.Date < poDne)
                                            {
                                                e.Error = $"Datum vratky (vyúčtování) {data.Produkt.Nazev} {Environment.NewLine} musí být nejdříve k datu {poDne:dd.MM.yyyy} posledního průběžného D/L";
                                            }
                                        }
                                        else if (puvodniVratka != null)
                                        {
                                            if (puvodniVratka.Value.Date <= poDne)
                                            {
                                                e.Error = $"Datum vratky stroje {data.Produkt.Nazev}{Environment.NewLine}průběžně vyúčovaného po datum {poDne:dd.MM.yyyy} již nelze měnit";
                                            }
                                            else if (data.DatumVratky != null && data.DatumVratky.Value.Date < poDne)
                                            {
                                                e.Error = $"Datum vratky stroje {data.Produkt.Nazev}{Environment.NewLine}musí být nejdříve k datu {poDne:dd.MM.yyyy} posledního průběžného D/L";
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The same return-date rules apply again, measured against the last
                        // DL_prodej billing, and only to rows not billed by day.
                        datumDovrseneVyuctovani = data.DejVyuctovanoPoDen(new DruhDokladuZapujckyEnum[] { DruhDokladuZapujckyEnum.DL_prodej });
                        if (datumDovrseneVyuctovani.HasValue)
                        {
                            DateTime poDne = datumDovrseneVyuctovani.Value.Date;
                            object puvodniDatumZapujcky = data.Values.GetValueInfo("DatumZapujcky").OriginalValue;
                            object puvodniDatumZahajeni = zapujcka.Values.GetValueInfo("DatumZahajeni").OriginalValue;
                            DateTime? datumZapujceniPuvodni = null;
                            if (puvodniDatumZapujcky is DateTime datumZapujcky)
                            {
                                datumZapujceniPuvodni = datumZapujcky;
                            }
                            else if (puvodniDatumZahajeni is DateTime datumZahajeni)
                            {
                                datumZapujceniPuvodni = datumZahajeni;
                            }

                            if (datumZapujceniPuvodni.HasValue)
                            {
                                if (!data.JeUctovaniZaDny)
                                {
                                    DateTime? dnesni = data.DatumVratky;
                                    if (puvodniVratka != dnesni)
                                    {
                                        if (puvodniVratka == null)
                                        {
                                            if (data.DatumVratky != null && data.DatumVratky.Value.Date < poDne)
                                            {
                                                e.Error = $"Datum vratky (vyúčtování) {data.Produkt.Nazev} {Environment.NewLine} musí být nejdříve k datu {poDne:dd.MM.yyyy} posledního průběžného D/L";
                                            }
                                        }
                                        else if (puvodniVratka != null)
                                        {
                                            if (puvodniVratka.Value.Date <= poDne)
                                            {
                                                e.Error = $"Datum prodej a služby {data.Produkt.Nazev}{Environment.NewLine} vyúčované k datum {poDne:dd.MM.yyyy} již nelze měnit";
                                            }
                                            else if (data.DatumVratky != null && data.DatumVratky.Value.Date < poDne)
                                            {
                                                e.Error = $"Datum prodej a služby {data.Produkt.Nazev}{Environment.NewLine}musí být nejdříve k datu {poDne:dd.MM.yyyy} posledního vyúčtování";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Presence checks. A missing product overrides a missing warehouse message.
                if (data.Sklad == null)
                {
                    e.Error = "Na řádku chybí sklad";
                }

                if (data.Produkt == null)
                {
                    e.Error = "Na řádku chybí produkt";
                }
                else if (data.Produkt.DalsiCleneni == DalsiCleneniProduktu.Žádné)
                {
                    if (data.Serie != null)
                    {
                        e.Error = string.Format("Nepřípustné zadání serie na produktu {0}", data.Produkt.Nazev);
                    }
                }
                else if (data.Serie != null && data.Serie.Produkt != data.Produkt)
                {
                    e.Error = string.Format("Chybná serie na produktu {0}", data.Produkt.Nazev);
                }
                else if (data.Stav == StavZapujckyStrojeEnum.Zapůjčeno && data.Serie == null)
                {
                    e.Error = string.Format("Nezadána serie na produktu {0}", data.Produkt.Nazev);
                }

                // A row without a return date may not have its computed loan date after the
                // parent's planned end.
                if (e.Error == null && data.Zapujcka != null)
                {
                    if (data.DatumZapujckyVypocteny != null)
                    {
                        if (data.DatumVratky == null)
                        {
                            if (data.Zapujcka.DatumUkonceniPlan != null)
                            {
                                if (data.Zapujcka.DatumUkonceniPlan < data.DatumZapujckyVypocteny)
                                {
                                    e.Error = string.Format("Datum zapůjčení produktu {0} je po předpokládaném datu vrácení", data.Produkt.Nazev);
                                }
                            }
                        }
                    }
                }

                // The return date may not precede the computed loan date. Equal dates pass.
                if (e.Error == null && data.Zapujcka != null)
                {
                    if (data.DatumVratky != null && data.DatumZapujckyVypocteny != null)
                    {
                        if (data.DatumVratky < data.DatumZapujckyVypocteny)
                        {
                            e.Error = string.Format("Datum vrácení produktu {0} předchází datum zápůjčení", data.Produkt.Nazev);
                        }
                    }
                }

                // A day-billed non-service row cannot be saved partly returned (0 < Vraceno <
                // Zapujceno) while it has days. After the split offered in the Vraceno block
                // neither row trips this: the original has Zapujceno equal to Vraceno and the
                // continuation has Vraceno 0.
                if (e.Error == null && data.JeUctovaniZaDny && !data.JeSluzba && data.DnyZapujcky > 0 && data.Vraceno > 0 && data.Zapujceno > data.Vraceno)
                {
                    e.Error = string.Format("Nekompletní vrácení produktu {0}", data.Produkt.Nazev);
                }
            }
        }

        /// <summary>
        /// Adds accessories chosen by key. Each description's Key is cast to int and matched
        /// against ProduktB.Oid among the product's links, whatever their AutomatickyDodat flag. A
        /// null row, product or array does nothing.
        /// </summary>
        public static void PridejPrislusenstvi(RadekZapujcky data, IAXDataDescription[] produkty)
        {
            if (data?.Produkt == null || produkty == null)
            {
                return;
            }

            List<int> oidsProduktu = produkty.Select(x => (int)x.Key).ToList();
            PridejPrislusenstvi(
                data,
                data.Produkt.VazbyNaProdukty
                    .Where(x => x.ProduktB != null && oidsProduktu.Contains(x.ProduktB.Oid)));
        }

        /// <summary>
        /// Core accessory adding. For each link with a ProduktB it reuses an undeleted row already
        /// tied to this row with that product, or creates one at Poradi + 1 in the same Sklad, then
        /// sets its quantity. The wait window and the held change events on Radky are released in
        /// finally, even when an exception occurs.
        /// </summary>
        public static void PridejPrislusenstvi(RadekZapujcky data, IEnumerable<VazbaMeziProdukty> vazby)
        {
            if (data?.Zapujcka == null || data.Produkt == null || vazby == null)
            {
                return;
            }

            List<VazbaMeziProdukty> seznamVazeb = vazby
                .Where(x => x?.ProduktB != null)
                .ToList();
            if (!seznamVazeb.Any())
            {
                return;
            }

            SupervisorCore.ShowWaitWindow("kontroluji příslušenství k aut. dodání");
            data.Zapujcka.Radky.SuspendChangedEvents();
            try
            {
                foreach (VazbaMeziProdukty vazba in seznamVazeb)
                {
                    RadekZapujcky radekPrislusenstvi = data.Zapujcka.Radky
                        .FirstOrDefault(x =>
                            x.PrislusenstviKRadku == data &&
                            x.Produkt?.Oid == vazba.ProduktB.Oid &&
                            !x.IsDeleted);
                    // Remembered because NastavMnozstviPrislusenstvi adds PridatKusuPriDodani to a
                    // service's quantity only for a freshly created row.
                    bool jeNovyRadek = radekPrislusenstvi == null;

                    if (jeNovyRadek)
                    {
                        radekPrislusenstvi = new RadekZapujcky(data.Session);
                        data.Zapujcka.Radky.Add(radekPrislusenstvi);

                        // Produkty vyrabející vazbu neochrání příslušenství před ručním smazáním.
                        // Při úpravě vazby produktu ho potom není ztraceno.
                        if (data.Produkt?.PrislusenstviNetvoriVazbu != true)
                        {
                            // When PrislusenstviNetvoriVazbu is true the new row stays untied.
                            // Later calls then do not find it (they create another), and quantity
                            // updates and removal through this row skip it.
                            radekPrislusenstvi.PrislusenstviKRadku = data;
                        }

                        // Every new accessory gets this same Poradi; existing rows are not shifted
                        // here.
                        radekPrislusenstvi.Poradi = data.Poradi + 1;
                        radekPrislusenstvi.Sklad = data.Sklad;
                        radekPrislusenstvi.Produkt = vazba.ProduktB;
                    }

                    NastavMnozstviPrislusenstvi(data, radekPrislusenstvi, vazba, jeNovyRadek);
                }
            }
            finally
            {
                data.Zapujcka.Radky.ResumeChangedEvents();
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// With a positive NasobekProdukt, the accessory quantity is the parent's count × the
        /// multiple, written to Mnozstvi for services and to Zapujceno otherwise. Example: parent
        /// Zapujceno 3 with multiple 2 gives 6. Without a multiple, a service gets
        /// PridatKusuPriDodani added once, only when new. A rental accessory always becomes parent
        /// Zapujceno + PridatKusuPriDodani, e.g. 4 + 1 = 5.
        /// </summary>
        public static void NastavMnozstviPrislusenstvi(
            RadekZapujcky rodic,
            RadekZapujcky prislusenstvi,
            VazbaMeziProdukty vazba,
            bool novyRadek)
        {
            if (rodic == null || prislusenstvi?.Produkt == null || vazba == null)
            {
                return;
            }

            if (vazba.NasobekProdukt > 0)
            {
                double pocetProduktu = DejPocetProduktuProPrislusenstvi(rodic);
                double mnozstviPrislusenstvi = pocetProduktu * vazba.NasobekProdukt;
                if (prislusenstvi.Produkt.JeSluzba)
                {
                    prislusenstvi.Mnozstvi = mnozstviPrislusenstvi;
                }
                else
                {
                    prislusenstvi.Zapujceno = mnozstviPrislusenstvi;
                }

                return;
            }

            if (prislusenstvi.Produkt.JeSluzba)
            {
                if (novyRadek)
                {
                    prislusenstvi.Mnozstvi = prislusenstvi.Mnozstvi + vazba.PridatKusuPriDodani;
                }
            }
            else
            {
                prislusenstvi.Zapujceno = rodic.Zapujceno + vazba.PridatKusuPriDodani;
            }
        }

        /// <summary>
        /// The parent's count is Mnozstvi for service and sale rows and Zapujceno for rentals.
        /// </summary>
        private static double DejPocetProduktuProPrislusenstvi(RadekZapujcky radek)
        {
            if (radek.JeSluzba || radek.JeProdej)
            {
                return radek.Mnozstvi;
            }

            return radek.Zapujceno;
        }

        /// <summary>
        /// Re-sizes tied accessories after the parent's quantity changes. Accessories whose product
        /// has any breakdown, or no product, are skipped, and so are those with no automatic link
        /// from the parent's product. Existing rows are never treated as new here.
        /// </summary>
        private static void AktualizujMnozstviAutomatickehoPrislusenstvi(RadekZapujcky data)
        {
            if (data?.Zapujcka == null || data.Produkt == null)
            {
                return;
            }

            foreach (RadekZapujcky prislusenstvi in data.Zapujcka.Radky
                .Where(x => x.PrislusenstviKRadku == data && !x.IsDeleted)
                .ToList())
            {
                if (prislusenstvi.Produkt?.DalsiCleneni != DalsiCleneniProduktu.Žádné)
                {
                    continue;
                }

                VazbaMeziProdukty vazba = DejAutomatickouVazbuPrislusenstvi(
                    data.Produkt,
                    prislusenstvi.Produkt);
                if (vazba != null)
                {
                    NastavMnozstviPrislusenstvi(data, prislusenstvi, vazba, false);
                }
            }
        }

        /// <summary>
        /// Returns the first automatic link from the product to the given accessory product, or
        /// null.
        /// </summary>
        private static VazbaMeziProdukty DejAutomatickouVazbuPrislusenstvi(Produkt produkt, Produkt prislusenstvi)
        {
            if (produkt == null)
            {
                return null;
            }

            return produkt.VazbyNaProdukty
                .FirstOrDefault(x => x.AutomatickyDodat && x.ProduktB?.Oid == prislusenstvi?.Oid);
        }

        /// <summary>
        /// Deletes the tied accessory rows whose product is among the previous product's automatic
        /// links, provided nothing references them. The snapshot taken by ToList lets rows be
        /// deleted inside the loop; change events are resumed in finally.
        /// </summary>
        private static void OdeberAutomatickePrislusenstvi(RadekZapujcky data, Produkt produktPredZmenou)
        {
            if (data?.Zapujcka == null || produktPredZmenou == null)
            {
                return;
            }

            List<int> automatickeProdukty = produktPredZmenou.VazbyNaProdukty
                .Where(x => x.AutomatickyDodat && x.ProduktB != null)
                .Select(x => x.ProduktB.Oid)
                .ToList();
            if (!automatickeProdukty.Any())
            {
                return;
            }

            data.Zapujcka.Radky.SuspendChangedEvents();
            try
            {
                foreach (RadekZapujcky prislusenstvi in data.Zapujcka.Radky
                    .Where(x => x.PrislusenstviKRadku == data && x.Produkt != null && automatickeProdukty.Contains(x.Produkt.Oid))
                    .ToList())
                {
                    if (LzeSmazatRadekPrislusenstvi(prislusenstvi))
                    {
                        prislusenstvi.Delete();
                    }
                }
            }
            finally
            {
                data.Zapujcka.Radky.ResumeChangedEvents();
            }
        }

        /// <summary>
        /// A row counts as deletable only when no issue, receipt, handover protocol, return
        /// protocol or billing row refers to it. A null row is never deletable.
        /// </summary>
        private static bool LzeSmazatRadekPrislusenstvi(RadekZapujcky radek)
        {
            if (radek == null)
            {
                return false;
            }

            return radek.RadekVydeje == null
                && radek.RadekPrijmu == null
                && radek.RadekProtokoluPredani == null
                && radek.RadekProtokoluVraceni == null
                && !radek.RadkyVyuctovani.Any();
        }

        /// <summary>
        /// Decides whether a save may touch a billed row. Free-edit rights pass. A new row is
        /// refused only on a finally billed parent without the repair right, and unbilled rows
        /// pass. For billed rows only persistent changed members count. A locked member fails, and
        /// so does return data without the return-edit right or with a return date before the last
        /// interim billing.
        /// </summary>
        private static bool JePovolenaZmenaPoVyuctovani(RadekZapujcky data, Zapujcka zap, out string chyba)
        {
            chyba = null;

            if (RadekZapujckyRights.LzeLibovolneEditovatVyuctovanyRadek(data))
            {
                return true;
            }

            if (data.IsNew)
            {
                if (ZapujckaRights.JeKonecneVyuctovana(zap) && !RadekZapujckyRights.MaPravoOpravitKonecneVyuctovaneZapujcky())
                {
                    chyba = "Zápůjčka je již konečně vyúčtovaná, nelze přidávat další řádky";
                    return false;
                }

                return true;
            }

            if (!data.JizUctovan)
            {
                return true;
            }

            // Only persistent members count, so changes to calculated or non-stored properties
            // never block the save.
            List<AXValueInfo> zmeny = data.Values.GetChangedValues()
                .Where(x => data.ClassInfo.FindMember(x.PropertyName)?.IsPersistent == true)
                .ToList();

            if (zmeny.Any(x => JeZakazanaZmenaVyuctovanehoRadku(data, x.PropertyName)
                || (JeUdajeVratky(x.PropertyName) && !RadekZapujckyRights.LzeEditovatVratkuVyuctovanehoRadku(data))))
            {
                chyba = "Řádek zápůjčky " + data.Produkt?.Nazev + " je již vyúčtovaný a nelze jej měnit";
                return false;
            }

            if (zmeny.Any(x => JeUdajeVratky(x.PropertyName)) && !JeDatumVratkyPoVyuctovani(data))
            {
                chyba = "Datum vratky řádku " + data.Produkt?.Nazev + " musí být po datu posledního vyúčtování";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Locked after billing: product, serie, loan date, price, discount and NeprepisovatDny.
        /// Zapujceno is locked too unless the change is the automatic partial-return split.
        /// </summary>
        private static bool JeZakazanaZmenaVyuctovanehoRadku(RadekZapujcky data, string propertyName)
        {
            if (propertyName == "Produkt" || propertyName == "Serie" || propertyName == "DatumZapujcky")
            {
                return true;
            }

            if (propertyName == "Zapujceno" && !JeAutomatickeRozdeleniVyuctovanehoRadku(data))
            {
                return true;
            }

            if (propertyName == "Cena" || propertyName == "Sleva")
            {
                return true;
            }

            return propertyName == "NeprepisovatDny";
        }

        /// <summary>
        /// Recognises the state left by the partial-return split. This row shrank (0 &lt; Zapujceno
        /// &lt; saved value) to exactly what was returned and is marked returned with a date. An
        /// unsaved continuation sits at Poradi + 1 with the remainder, nothing returned, and the
        /// same product, serie, loan date, price, discount and accounting mode. Example: saved 5,
        /// now 2 with 2 returned, continuation 3.
        /// </summary>
        private static bool JeAutomatickeRozdeleniVyuctovanehoRadku(RadekZapujcky data)
        {
            if (!data.RozdeleneCastecneVrace
                || !data.JizUctovan
                || !data.JeUctovaniZaDny
                || !data.JeVraceno
                || data.DatumVratky == null
                || data.Zapujcka == null)
            {
                return false;
            }

            double puvodniZapujceno = data.GetOriginalValue<double>("Zapujceno");
            if (data.Zapujceno <= 0 || data.Zapujceno >= puvodniZapujceno || data.Zapujceno != data.Vraceno)
            {
                return false;
            }

            double zbyva = puvodniZapujceno - data.Zapujceno;
            return data.Zapujcka.Radky.Any(x =>
                x != data
                && x.IsNew
                && x.RozdeleneCastecneVrace
                && x.Poradi == data.Poradi + 1
                && x.Zapujceno == zbyva
                && x.Vraceno == 0
                && !x.JeVraceno
                && x.Produkt == data.Produkt
                && x.Serie == data.Serie
                && x.DatumZapujcky == data.DatumZapujcky
                && x.Cena == data.Cena
                && x.Sleva == data.Sleva
                && x.ZpusobUctovaniRadku == data.ZpusobUctovaniRadku);
        }

        /// <summary>
        /// Copies each live DL_průběžný link whose document row is not deleted onto the
        /// continuation row, with the same document row, kind and date range. The source links stay
        /// on the original row.
        /// </summary>
        private static void PrenesVazbyPrubeznehoVyuctovani(RadekZapujcky puvodni, RadekZapujcky pokracovani)
        {
            foreach (VyuctovaniRadkuZapujcky puvodniVazba in puvodni
                .DejVazbyVyuctovani(DruhDokladuZapujckyEnum.DL_průběžný)
                .Where(x => !x.IsDeleted && !x.RadekDL.IsDeleted)
                .ToList())
            {
                VyuctovaniRadkuZapujcky novaVazba = new VyuctovaniRadkuZapujcky(puvodni.Session);
                novaVazba.RadekZapujcky = pokracovani;
                novaVazba.RadekDL = puvodniVazba.RadekDL;
                novaVazba.DruhDokladu = puvodniVazba.DruhDokladu;
                novaVazba.OdData = puvodniVazba.OdData;
                novaVazba.DoData = puvodniVazba.DoData;
            }
        }

        /// <summary>
        /// True when a billed row's save changes return data and nothing locked, the user may edit
        /// returns, and the return date is not before the last interim billing. BeforeSaving then
        /// skips its period checks.
        /// </summary>
        private static bool JePovolenaPouzeZmenaVratkyVyuctovanehoRadku(RadekZapujcky data)
        {
            if (!data.JizUctovan || !RadekZapujckyRights.LzeEditovatVratkuVyuctovanehoRadku(data))
            {
                return false;
            }

            List<AXValueInfo> zmeny = data.Values.GetChangedValues()
                .Where(x => data.ClassInfo.FindMember(x.PropertyName)?.IsPersistent == true)
                .ToList();

            return zmeny.Any(x => JeUdajeVratky(x.PropertyName))
                && !zmeny.Any(x => JeZakazanaZmenaVyuctovanehoRadku(data, x.PropertyName))
                && JeDatumVratkyPoVyuctovani(data);
        }

        /// <summary>
        /// Members treated as return data: the return date, the returned flag and the returned
        /// quantity.
        /// </summary>
        private static bool JeUdajeVratky(string propertyName)
        {
            return propertyName == "DatumVratky"
                || propertyName == "JeVraceno"
                || propertyName == "Vraceno";
        }

        /// <summary>
        /// Without any interim billing every return date is fine, and so is clearing it. Otherwise
        /// the return must fall on or after the billed-to day, compared by date only.
        /// </summary>
        private static bool JeDatumVratkyPoVyuctovani(RadekZapujcky data)
        {
            DateTime? vyuctovaneDo = data.DejVyuctovanoPoDen(DruhDokladuZapujckyEnum.DL_průběžný);
            if (!vyuctovaneDo.HasValue)
            {
                return true;
            }

            return data.DatumVratky == null || data.DatumVratky.Value.Date >= vyuctovaneDo.Value.Date;
        }

        #region Public Properties

        /// <summary>
        /// Names appended to the base list. When a new property gets its own block in OnChanged,
        /// add its name here alongside the others.
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                Collection<string> properties = base.PropertiesToValidate;

                properties.Add("Zapujcka");
                properties.Add("Produkt");
                properties.Add("Serie");
                properties.Add("DatumVratkyPlan");
                properties.Add("DatumVratky");
                properties.Add("DnyZapujcky");
                properties.Add("Cena");
                properties.Add("RucneZadanaCena");
                properties.Add("Sleva");
                properties.Add("Zapujceno");
                properties.Add("Vraceno");
                properties.Add("Castka");
                properties.Add("Jistina");
                properties.Add("Stornovano");
                properties.Add("Sklad");
                properties.Add("DatumZapujcky");
                properties.Add("DatumVydeje");
                properties.Add("DatumPrijmu");
                properties.Add("SkladVratky");
                properties.Add("CarovyKod");
                properties.Add("Mnozstvi");
                properties.Add("JeVraceno");
                properties.Add("TypRadku");
                properties.Add("ZpusobUctovaniRadku");
                properties.Add("NeprepisovatDny");

                return properties;
            }
        }

        /// <summary>
        /// Priznak, ze se cena a sleva prenese z puvodniho dokladu.
        /// Pouzivat jen pri kopirovani zapujcky.
        /// </summary>
        public bool NeprepisovatCenuASlevu { get; internal set; }

        /// <summary>
        /// Priznak, ze byl rádek přetažen myší na jiný doklad v prehledovce
        /// </summary>
        public bool PoZmeneOdberatele { get; internal set; }

        #endregion

        #region Public Method

        /// <summary>
        /// Aktualizace pocte dnů
        /// </summary>
        /// <param name="data"></param>
        public virtual void NastavDnyZapujcky(RadekZapujcky data)
        {
            // The row needs a parent for any day count. NeprepisovatDny keeps a manually entered
            // DnyZapujcky.
            if (data.Zapujcka != null && !data.NeprepisovatDny)
            {
                data.DnyZapujcky = DejDnyZapujcky(data);
            }
        }

        /// <summary>
        /// Counts billable days for day-billed rows; other rows and rows without a parent get 0.
        /// The start is odeDne, else for a Zápůjčka-state parent the row's DatumZapujcky or the
        /// parent's DatumZahajeni, else the parent's DatumRezervaceOd. The end is keDni, else the
        /// return date, planned return, the parent's reservation end, or the start itself.
        /// </summary>
        public virtual decimal DejDnyZapujcky(RadekZapujcky data, DateTime? odeDne = new DateTime?(), DateTime? keDni = new DateTime?())
        {
            decimal dny = 0;
            if (data.Zapujcka != null && data.JeUctovaniZaDny)
            {
                DateTime? od = odeDne;
                if (od == null)
                {
                    od = data.Zapujcka.StavRezervace == Zapujcka.StavRezervaceEnum.Zápůjčka ? data.DatumZapujcky ?? data.Zapujcka.DatumZahajeni : data.Zapujcka.DatumRezervaceOd;
                }

                DateTime? datumDo = keDni;
                if (datumDo == null)
                {
                    if (data.Zapujcka.StavRezervace == Zapujcka.StavRezervaceEnum.Zápůjčka)
                    {
                        datumDo = data.DatumVratky ?? data.DatumVratkyPlan ?? data.Zapujcka.DatumRezervaceDo ?? od;
                    }
                    else
                    {
                        datumDo = data.Zapujcka.DatumRezervaceDo ?? od;
                    }
                }

                if (od != null && datumDo != null)
                {
                    DateTime datumOd = od.Value;
                    DateTime datumKDatu = datumDo.Value;

                    // Without a Produkt, and whenever the start is after the end, the count stays
                    // 0; only the minimum-one-day rule below can raise it.
                    if (data.Produkt != null)
                    {
                        // Free Saturdays, Sundays and holidays come from the customer's legal
                        // subject. For weekends the product can still demand charging through
                        // PujcovnaSobotyUctovat or PujcovnaNedeleUctovat.
                        bool sobotyZdarma = false;
                        bool nedeleZdarma = false;
                        bool svatkyZdarma = false;
                        if (data.Zapujcka?.Odberatel?.PravniSubjekt != null)
                        {
                            if (data.Zapujcka.Odberatel.PravniSubjekt.PujcovnaSobotyZdarma)
                            {
                                sobotyZdarma = true;
                            }
                            if (data.Zapujcka.Odberatel.PravniSubjekt.PujcovnaNedeleZdarma)
                            {
                                nedeleZdarma = true;
                            }
                            if (data.Zapujcka.Odberatel.PravniSubjekt.PujcovnaSvatkyZdarma)
                            {
                                svatkyZdarma = true;
                            }
                        }

                        Produkt p = data.Produkt;
                        dny = 0;
                        if (datumOd.Date <= datumKDatu.Date)
                        {
                            // Started-day mode counts every calendar day touched, from the start
                            // day through the end day inclusive. Free weekend days and free
                            // weekday holidays are subtracted. Example: Friday to Monday with free
                            // Saturdays and Sundays gives 4 − 2 = 2.
                            if (SupervisorKlasikCore.Nastaveni.VypocetDnuZapujcky == VypocetDnuZapujckyEnum.Zapocaty_den)
                            {
                                dny = 0;
                                DateTime pomDatum = datumOd;
                                while (pomDatum.Date <= datumKDatu.Date)
                                {
                                    dny++;
                                    if (pomDatum.DayOfWeek == DayOfWeek.Sunday)
                                    {
                                        if (nedeleZdarma)
                                        {
                                            if (!p.PujcovnaNedeleUctovat)
                                            {
                                                dny--;
                                            }
                                        }
                                    }
                                    else if (pomDatum.DayOfWeek == DayOfWeek.Saturday)
                                    {
                                        if (sobotyZdarma)
                                        {
                                            if (!p.PujcovnaSobotyUctovat)
                                            {
                                                dny--;
                                            }
                                        }
                                    }

                                    if (svatkyZdarma)
                                    {
                                        // Holidays are looked up only for Monday to Friday, so a
                                        // weekend holiday is never subtracted a second time. Each
                                        // such day issues a StatniSvatek query.
                                        if (pomDatum.DayOfWeek != DayOfWeek.Saturday && pomDatum.DayOfWeek != DayOfWeek.Sunday)
                                        {
                                            if (DataSpace.Session.Query<StatniSvatek>().Any(x => x.Datum.Date == pomDatum.Date))
                                            {
                                                dny--;
                                            }
                                        }
                                    }

                                    pomDatum = pomDatum.AddDays(1);
                                }
                            }
                            else
                            {
                                // Other mode counts 24-hour periods: (end − 1 minute − start).Days
                                // + 1. Example: 08:00 on day 1 to 08:00 on day 3 gives 1 + 1 = 2,
                                // to 08:01 gives 3, and an identical start and end gives 1. Free
                                // days are still counted over every calendar day touched.
                                dny = ((datumKDatu.AddMinutes(-1) - datumOd).Days + 1);
                                DateTime pomDatum = datumOd;
                                int pocetHoliday = 0;
                                while (pomDatum.Date <= datumKDatu.Date)
                                {
                                    if (pomDatum.DayOfWeek == DayOfWeek.Sunday)
                                    {
                                        if (nedeleZdarma)
                                        {
                                            if (!p.PujcovnaNedeleUctovat)
                                            {
                                                pocetHoliday++;
                                            }
                                        }
                                    }
                                    else if (pomDatum.DayOfWeek == DayOfWeek.Saturday)
                                    {
                                        // A free Saturday is subtracted unless the product is
                                        // flagged to charge Saturdays, as in the standard count.
                                        if (sobotyZdarma && !p.PujcovnaSobotyUctovat)
                                        {
                                            pocetHoliday++;
                                        }
                                    }
                                    if (svatkyZdarma)
                                    {
                                        if (pomDatum.DayOfWeek != DayOfWeek.Saturday && pomDatum.DayOfWeek != DayOfWeek.Sunday)
                                        {
                                            if (DataSpace.Session.Query<StatniSvatek>().Any(x => x.Datum.Date == pomDatum.Date))
                                            {
                                                pocetHoliday++;
                                            }
                                        }
                                    }
                                    pomDatum = pomDatum.AddDays(1);
                                }


                                dny = dny - pocetHoliday;
                            }
                        }
                    }

                    // When both dates are known and the customer has PujcovnaMinimalneDen, the
                    // result is at least 1, even without a product or for a reversed range.
                    if (data.Zapujcka?.Odberatel?.PravniSubjekt != null && data.Zapujcka.Odberatel.PravniSubjekt.PujcovnaMinimalneDen)
                    {
                        if (dny < 1)
                        {
                            dny = 1;
                        }
                    }
                }
            }

            return dny;
        }

        /// <summary>
        /// Nastavi cenu radku podle ceniku zapujcky
        /// </summary>
        /// <param name="data"></param>
        public virtual void NastavCenuZapujcky(RadekZapujcky data)
        {
            // A billed row keeps its price, and so does a row without a parent. Sale rows use
            // CenikProdej and fall back to Cenik; other rows use Cenik only. Without a price list
            // nothing changes.
            if (data.JizUctovan)
            {
                return;
            }

            if (data.Zapujcka == null)
            {
                return;
            }

            // sluzby a prodejky se neoceňuji ze skladu a berou se z Ceníku
            Cenik cenik = null;
            if (data.JeProdej)
            {
                cenik = data.Zapujcka.CenikProdej ?? data.Zapujcka.Cenik;
            }
            else
            {
                cenik = data.Zapujcka.Cenik;
            }

            if (cenik == null)
            {
                return;
            }

            // The price date is the parent's DatumZahajeni, else its DatumRezervaceOd, else today.
            DateTime datumOd = new DateTime();
            if (data.Zapujcka.DatumZahajeni != null)
            {
                datumOd = data.Zapujcka.DatumZahajeni.Value;
            }
            else if (data.Zapujcka.DatumRezervaceOd != null)
            {
                datumOd = data.Zapujcka.DatumRezervaceOd.Value;
            }
            else
            {
                datumOd = DateTime.Today;
            }

            // In the Akce variant the list price is taken as it is; netto prices and the discount
            // flags are not consulted.
            if (data.Zapujcka.VariantaVypockuCastky == VariantaVypoctuCastkyZapujckyEnum.Akce)
            {
                data.Cena = Cenik.DejCenuPolozky(data.Session, data.Produkt, cenik, datumOd, false);
            }
            else
            {
                if (data.Produkt != null)
                {
                    // A positive customer netto price for this product wins and disables discounts
                    // (Sleva 0, no day discount). Otherwise the list price applies, and products
                    // with NeuplatnovatSlevu also lose their discounts. A netto price of 0 counts
                    // as none.
                    decimal cenaProNabycetele = 0;
                    if (data.Zapujcka.Odberatel?.PravniSubjekt != null)
                    {
                        NettocenaProSubjekt nettoCena = data.Zapujcka.Odberatel.PravniSubjekt.Nettoceny
                            .Where(x => x.Produkt != null && x.Produkt.Oid == data.Produkt.Oid)
                            .FirstOrDefault();

                        if (nettoCena != null)
                        {
                            cenaProNabycetele = nettoCena.Cena;
                        }
                    }

                    if (cenaProNabycetele > 0)
                    {
                        data.Sleva = 0;
                        data.NeuplatnovatSlevuDleDnu = true;
                    }
                    else
                    {
                        if (datumOd != DateTime.MinValue)
                        {
                            cenaProNabycetele = Cenik.DejCenuPolozky(data.Session, data.Produkt, cenik, datumOd, false);
                        }

                        if (data.Produkt.NeuplatnovatSlevu)
                        {
                            data.NeuplatnovatSlevuDleDnu = true;
                            data.Sleva = 0;
                        }
                    }

                    data.Cena = cenaProNabycetele;
                }
            }
        }

        /// <summary>
        /// Nastavi slevu radku podle slev na pujcovne
        /// </summary>
        /// <param name="data"></param>
        /// <param name="zmenaDnu"></param>
        public virtual void NastavSlevuZapujcky(RadekZapujcky data, bool zmenaDnu)
        {
            // Applies only to day-billed, unbilled rows outside Akce whose day discounts are not
            // switched off. With zmenaDnu, the rule with the largest OdDnu not above DnyZapujcky
            // wins; customer rules come first and general ones (Subjekt null) only when the
            // customer has none. Example: rules at 7 and 14 days with 10 days pick the 7-day rule.
            // Without zmenaDnu only OdDnu 0 rules count.
            if (data.Zapujcka?.VariantaVypockuCastky != VariantaVypoctuCastkyZapujckyEnum.Akce && data.JeUctovaniZaDny && !data.JizUctovan)
            {
                float? slevaVPerc = null;

                // Pokud u produktu je pozadavek, ze se na nem neuplatnuje sleva dle nabeznych dn, tak se nic nesetta a nechava se uzivateli
                if (!data.NeuplatnovatSlevuDleDnu)
                {
                    Produkt produkt = data.Produkt;
                    if (produkt != null)
                    {
                        // Slevy na subjektu jsou prioritnejsi, jinak se pouziji obecne slevy v pujcovne

                        SlevaNaPujcovne slevaSubjekt = null;

                        if (zmenaDnu)
                        {
                            if (data.Zapujcka?.Odberatel?.PravniSubjekt != null)
                            {
                                slevaSubjekt = data.Zapujcka.Odberatel.PravniSubjekt.SlevyNaPujcovne
                                    .Where(x => x.SlevovaSkupina == produkt.SkupinaSlevy && x.OdDnu > 0 && x.OdDnu <= data.DnyZapujcky)
                                    .OrderByDescending(x => x.OdDnu)
                                    .FirstOrDefault();
                            }

                            if (slevaSubjekt == null)
                            {
                                slevaSubjekt = data.Session.Query<SlevaNaPujcovne>()
                                    .Where(x => x.Subjekt == null && x.SlevovaSkupina == produkt.SkupinaSlevy && x.OdDnu > 0 && x.OdDnu <= data.DnyZapujcky)
                                    .OrderByDescending(x => x.OdDnu)
                                    .FirstOrDefault();
                            }

                            if (slevaSubjekt != null)
                            {
                                slevaVPerc = slevaSubjekt.Sleva;
                            }
                        }
                        else
                        {
                            if (data.Zapujcka?.Odberatel?.PravniSubjekt != null)
                            {
                                slevaSubjekt = data.Zapujcka.Odberatel.PravniSubjekt.SlevyNaPujcovne
                                    .Where(x => x.SlevovaSkupina == produkt.SkupinaSlevy && x.OdDnu == 0)
                                    .OrderByDescending(x => x.OdDnu)
                                    .FirstOrDefault();

                            }

                            if (slevaSubjekt == null)
                            {
                                slevaSubjekt = data.Session.Query<SlevaNaPujcovne>()
                                    .Where(x => x.Subjekt == null && x.SlevovaSkupina == produkt.SkupinaSlevy && x.OdDnu == 0)
                                    .FirstOrDefault();
                            }

                            if (slevaSubjekt != null)
                            {
                                slevaVPerc = slevaSubjekt.Sleva;
                            }
                        }

                        // The found value is raised to the parent's MinimalniSleva and then capped
                        // at the product's MaximalniSleva when that is positive. Example: rule 25,
                        // minimum 5, maximum 20 give 20. When nothing is found and the minimum is
                        // not above 0, the value stays null.
                        if ((slevaVPerc ?? 0) < data.Zapujcka.MinimalniSleva)
                        {
                            slevaVPerc = data.Zapujcka.MinimalniSleva;
                        }

                        if (produkt.MaximalniSleva > 0 && slevaVPerc.HasValue)
                        {
                            if (produkt.MaximalniSleva < slevaVPerc.Value)
                            {
                                slevaVPerc = data.Produkt.MaximalniSleva;
                            }
                        }
                    }
                }

                // Sleva is written only when a value was found; otherwise the row's current
                // discount is kept.
                if (slevaVPerc != null)
                {
                    data.Sleva = slevaVPerc.Value;
                }
            }
        }

        /// <summary>
        ///  Nastavi stav rádku bez ulození
        ///  pri prekryti teto metody je nutno zaimplementovat i prenost stavu na zapujku na zaklade stavu radku resp. volajte metodu ZapujckaValidace.OnChanged
        /// </summary>
        /// <param name="radek"></param>
        public virtual void NastavStavRadku(RadekZapujcky radek)
        {
            // Precedence of states. A cancelled row or parent gives Stornováno, and a product
            // without a rental material group gives Není_zápůjčka. Then a return date gives
            // Vráceno, a reservation parent Rezervace, and an offer (Nabídka) parent Stornováno.
            // Positive days or a non-service group give Zapůjčeno, and everything else
            // Není_zápůjčka. The parent's state is then refreshed from its rows.
            if (radek.Zapujcka != null)
            {
                if (radek.Stornovano)
                {
                    radek.Stav = StavZapujckyStrojeEnum.Stornováno;
                }
                else if (radek.Zapujcka.StavZapujcky == StavZapujckyEnum.Stornováno)
                {
                    radek.Stav = StavZapujckyStrojeEnum.Stornováno;
                }
                else if (radek.Produkt?.MS == null || radek.Produkt.MS.JsouProduktyPujcovny == false)
                {
                    // prodej nebo sluzba se veda jako nezarazeno
                    radek.Stav = StavZapujckyStrojeEnum.Není_zápůjčka;
                }
                else if (radek.DatumVratky.HasValue)
                {
                    radek.Stav = StavZapujckyStrojeEnum.Vráceno;
                }
                else if (radek.Zapujcka.StavRezervace == Zapujcka.StavRezervaceEnum.Rezervace)
                {
                    radek.Stav = StavZapujckyStrojeEnum.Rezervace;
                }
                else if (radek.Zapujcka.StavRezervace == Zapujcka.StavRezervaceEnum.Nabídka)
                {
                    radek.Stav = StavZapujckyStrojeEnum.Stornováno;
                }
                else if (radek.DnyZapujcky > 0 || (radek.Produkt.MS != null && radek.Produkt.MS.SystemovyDruhProduktu != DruhProduktuEnum.Služba))
                {
                    radek.Stav = StavZapujckyStrojeEnum.Zapůjčeno;
                }
                else
                {
                    // prodej sluzba se veda jako nezarazeno
                    radek.Stav = StavZapujckyStrojeEnum.Není_zápůjčka;
                }

                radek.Zapujcka.DejValidace<ZapujckaValidace>()?.NastavStavZapujcky(radek.Zapujcka);
            }
        }

        /// <summary>
        /// Overi dostupnost produktu na skladu pro radek
        /// </summary>
        /// <param name="radek"></param>
        /// <param name="popis"></param>
        /// <returns></returns>
        public virtual bool OverDostupnost(RadekZapujcky radek, ref string popis)
        {
            // Returns true unless BLZakazky.OverDostupnostZapujcky reports a shortage, filling
            // popis with its text. Rows without product or warehouse, cancelled rows, and states
            // other than Rezervace and Zapůjčeno are not checked and pass.
            bool dostupnostOk = true;
            bool zobrazitPouzeIndividualniSkupinuPujcovny = true;
            if (radek != null && radek.Produkt != null && radek.Sklad != null && radek.Stav != StavZapujckyStrojeEnum.Stornováno)
            {
                DateTime? datumOd = null;
                DateTime? datumDo = null;
                double strojovychHodin = 0;
                double naskladneno = 0;

                // A reservation sums on-hand plus in-transit stock over every warehouse of the
                // same SkupinaPujcovny, over the parent's reservation range. With a serie the
                // checked amount becomes that serie's balance, while naskladneno keeps the
                // warehouse total.
                if (radek.Stav == StavZapujckyStrojeEnum.Rezervace)
                {
                    datumOd = radek.Zapujcka.DatumRezervaceOd;
                    datumDo = radek.Zapujcka.DatumRezervaceDo;

                    IQueryable<SkladovaKarta> queryable = radek.Produkt.SkladoveZustatky.AsQueryable();
                    if (zobrazitPouzeIndividualniSkupinuPujcovny)
                    {
                        queryable = queryable.Where(x => x.Sklad.SkupinaPujcovny == radek.Sklad.SkupinaPujcovny);
                    }
                    // zjistit mnozstvi na skladu nebo navozeno  které je ještě nepřijato 
                    strojovychHodin = queryable.Sum(x => x.ZustatekMnozstvi + x.NaCeste);
                    naskladneno = strojovychHodin;
                    if (radek.Serie != null)
                    {// mnozstvi podle serii
                        strojovychHodin = radek.Produkt.ZustatkySeriiLokaci.Where(x => x.Serie.Oid == radek.Serie.Oid).Sum(x => x.ZustatekMnozstvi);
                    }
                }
                else if (radek.Stav == StavZapujckyStrojeEnum.Zapůjčeno)
                {
                    // A lent row counts only this Sklad, from the parent's DatumZahajeni to the
                    // row's planned return.
                    datumOd = radek.Zapujcka.DatumZahajeni;
                    datumDo = radek.DatumVratkyPlan;
                    // mnozstvi na tom skladu
                    strojovychHodin = radek.Produkt.SkladoveZustatky.Where(x => x.Sklad.Oid == radek.Sklad.Oid).Sum(x => x.ZustatekMnozstvi + x.NaCeste);
                    naskladneno = strojovychHodin;
                    if (radek.Serie != null)
                    {// mnozstvi podle serii
                        strojovychHodin = radek.Produkt.ZustatkySeriiLokaci.Where(x => x.Serie.Oid == radek.Serie.Oid).Sum(x => x.ZustatekMnozstvi);
                    }
                }

                if (datumOd != null)
                {
                    int puvOid = 0;
                    // pripocte se puvodni mnozstvi radku
                    if (!radek.IsNew)
                    {
                        object stavOld = radek.Values.GetValueInfo("Stav").OriginalValue;
                        if (stavOld is StavZapujckyStrojeEnum stav)
                        {
                            if (stav == StavZapujckyStrojeEnum.Zapůjčeno)
                            {
                                object valueOld = radek.Values.GetValueInfo("Zapujceno").OriginalValue;
                                if (valueOld is double)
                                {
                                    strojovychHodin = strojovychHodin + DejOriginalValueZapujceno(radek);
                                    naskladneno = naskladneno + DejOriginalValueZapujceno(radek);
                                }
                            }
                        }
                    }

                    if (!radek.IsNew)
                    {
                        puvOid = radek.Oid; // vynechat puvodni radek
                    }

                    DateTime dDo;
                    // An open end date is checked through DateTime.MaxValue.
                    if (datumDo == null)
                    {
                        dDo = DateTime.MaxValue;
                    }
                    else
                    {
                        dDo = datumDo.Value;
                    }

                    dostupnostOk = BLZakazky.OverDostupnostZapujcky(radek.Produkt, radek.Serie, radek.Sklad, datumOd.Value, dDo, radek.evidencniMnozstvi, puvOid, naskladneno, ref popis, zobrazitPouzeIndividualniSkupinuPujcovny);
                }
            }

            return dostupnostOk;
        }

        /// <summary>
        /// Gives the saved Zapujceno of an existing row as the stock checks use it. New rows, and
        /// saved values that are not a double, give 0. Day-billed rows give the saved value.
        /// Otherwise a product with two different units counts as 1, else the saved value. Example:
        /// saved 40 on a non-day row with differing units gives 1.
        /// </summary>
        public double DejOriginalValueZapujceno(RadekZapujcky radek)
        {
            double original = 0;
            object oldValueZapujceno = radek.Values.GetValueInfo("Zapujceno").OriginalValue;
            if (radek.IsNew == false)
            {
                if (oldValueZapujceno is double oldZapujceno)
                {
                    if (radek.JeUctovaniZaDny)
                    {
                        original = oldZapujceno;
                    }
                    else
                    {
                        if (radek.Produkt?.Jednotka != null)
                        {
                            if (radek.Produkt?.Jednotka2 != null)
                            {
                                if (radek.Produkt.Jednotka.Oid != radek.Produkt.Jednotka2.Oid)
                                {
                                    original = 1;
                                    return original;
                                }
                            }
                        }
                        original = oldZapujceno;
                    }

                    return original;
                }
            }
            return original;
        }

        #endregion

        #region Nacteni udaju vyuctovani

        /// <summary>
        /// Metoda pro nacteni hodnot vyuctovani
        /// </summary>
        /// <param name="radek"></param>
        /// <returns></returns>
        public virtual (
            double mnozstvi,
            Jednotka mj,
            decimal cena,
            float sleva,
            decimal castka,
            ZpusobVypoctuCastkyZapujckyEnum zp,
            string pomZapujceno
            ) nastavUdajeVyuctovani(RadekZapujcky radek, DateTime? datumOd = null, DateTime? datumDo = null)
        {
            // Builds the billing tuple for a row, optionally over a date range: quantity, unit,
            // price, discount, amount, method and a description text carried in the last element.
            // Unless a min/max cap set it, the amount is quantity × price × (100 − discount) / 100
            // rounded to 2. Example: 3 × 100 with a 10 % discount gives 270.00.
            decimal dnyZapujcky = 0;
            double pomZapujceno = 0;
            Jednotka mj = null;
            decimal cena = 0;
            float sleva = radek.Sleva;
            decimal castka = 0;
            string popisDnu = "";

            mj = radek.MJfakturacni;
            string popisObdobi = "";
            ZpusobVypoctuCastkyZapujckyEnum zpusobVypoctuCastky = ZpusobVypoctuCastkyZapujckyEnum.Množství_krát_cena;

            // Not billed by days: the quantity is Mnozstvi for quantity billing, Spotrebovano for
            // wear billing, and 0 otherwise.
            if (!radek.JeUctovaniZaDny)
            {
                if (radek.JeUctovaniDleMnozstvi)
                {
                    pomZapujceno = radek.Mnozstvi;
                }
                else if (radek.JeUctovaniDleOpotrebeni)
                {
                    pomZapujceno = radek.Spotrebovano;
                }

                cena = radek.Cena;
                decimal nakupCelkem = AXMath.Round(Convert.ToDecimal(pomZapujceno) * cena * (100 - Convert.ToDecimal(sleva)) / 100, 2);

                // v pripade Sluzby se kontroluji sazby jen pokud produkt nema v jednotce Procenta 
                if (radek.Produkt?.Jednotka?.Typ != Jednotka.TypJednotkyEnum.Procenta)
                {
                    // pokud se pouzuje opotrebeni
                    if (radek.JeSluzba || radek.JeUctovaniDleOpotrebeni)
                    {
                        // For services and wear billing, except percentage units, an amount below
                        // MinFakturovanaCastka or above MaxFakturovanaCastka is replaced by that
                        // bound. Quantity, price and discount are zeroed and the method records
                        // which bound applied. Example: minimum 500 and computed 320 give 500 with
                        // Minimálně_částka.
                        decimal maxSazba = radek.Produkt?.MaxFakturovanaCastka ?? 0;
                        decimal minSazba = radek.Produkt?.MinFakturovanaCastka ?? 0;

                        if (minSazba > 0 && nakupCelkem < minSazba)
                        {
                            zpusobVypoctuCastky = ZpusobVypoctuCastkyZapujckyEnum.Minimálně_částka;
                            if (radek.JeSluzba)
                            {
                                popisDnu = $"{radek.Mnozstvi:f2} {radek.MJfakturacni} - minimálně {radek.Castka.ToString("c2")}";
                            }
                            else
                            {
                                popisDnu = $"{radek.Spotrebovano:f3} {radek.MJfakturacni} - minimálně {radek.Castka.ToString("c2")}";
                            }

                            pomZapujceno = 0;
                            cena = 0;
                            sleva = 0;
                            castka = minSazba;
                        }

                        if (maxSazba > 0 && nakupCelkem > maxSazba)
                        {
                            zpusobVypoctuCastky = ZpusobVypoctuCastkyZapujckyEnum.Maximálně_částka;
                            if (radek.JeSluzba)
                            {
                                popisDnu = $"{radek.Mnozstvi:f2} {radek.MJfakturacni} - maximálně {radek.Castka.ToString("c2")}";
                            }
                            else
                            {
                                popisDnu = $"{radek.Spotrebovano:f3} {radek.MJfakturacni} - maximálně {radek.Castka.ToString("c2")}";
                            }
                            pomZapujceno = 0;
                            cena = 0;
                            sleva = 0;
                            castka = maxSazba;
                        }
                    }
                }
            }
            else
            {
                // prepocet dnu
                if (datumOd != null && datumDo != null)
                {
                    // With a range, days come from DejDnyZapujcky over it and are converted,
                    // rounded up, into MJfakturacni when that is a time unit other than the day
                    // unit. The range is appended to the text.
                    dnyZapujcky = DejDnyZapujcky(radek, datumOd.Value, datumDo.Value);
                    
                    // pokud ma fakturacni jednotka cas, ale neni den, pak se to musi prevest na den
                    if (radek.MJfakturacni is Jednotka mjt && mjt.Typ == Jednotka.TypJednotkyEnum.Čas)
                    {
                        Jednotka jednDny = dejJednDny();
                        if (jednDny != mjt)
                        {
                            dnyZapujcky = (decimal)Math.Ceiling(Jednotka.PrepoctiJednotky(jednDny, mjt, (double)dnyZapujcky));
                        }
                    }

                    popisObdobi = $" ({datumOd.Value.ToString("d.MM.yyyy")}-{datumDo.Value.ToString("d.MM.yyyy")})";
                }
                else
                {
                    // tady se na pouzije dny ale fakturacni doba, coz je lepe z hlediska vstupu pro nabidky kde napr dva kusy mohou byt na 5 tydnu
                    dnyZapujcky = radek.FakturacniDobaZapujcky;
                    if (radek.DatumZapujckyVypocteny != null && radek.DatumVratky != null)
                    {
                        popisObdobi = $" ({radek.DatumZapujckyVypocteny.Value.ToString("d.MM.yyyy")}-{radek.DatumVratky.Value.ToString("d.MM.yyyy")})";
                    }
                }


                // Pieces are Mnozstvi for services, otherwise Zapujceno but at least 1.
                double pocetKusu = radek.JeSluzba ? radek.Mnozstvi : Math.Max(radek.Zapujceno, 1);
                if (!radek.JeUctovaniZaDny && radek.JeUctovaniDleMnozstvi)
                {
                    pocetKusu = radek.Mnozstvi;
                }

                // In the Akce variant the amount is pieces × Cena in the product's Jednotka; the
                // days appear only in the description.
                if (radek.Zapujcka?.VariantaVypockuCastky == VariantaVypoctuCastkyZapujckyEnum.Akce)
                {
                    popisDnu = string.Format("{1:f1} {2}", radek.Cena, dnyZapujcky, radek.MJfakturacni?.Kod);
                    pomZapujceno = pocetKusu;
                    cena = radek.Cena;
                    mj = radek.Produkt?.Jednotka;
                }
                else
                {
                    // A single piece bills days × Cena (unless uctovaniZapujckyVzdyDnyvCene is set
                    // and the variant is Cena_je_Cena_x_Dny). Otherwise, by the global setting:
                    // Mn_je_Mnozstvi_x_Dny bills pieces × days at Cena, Cena_je_Cena_x_Mnozstvi
                    // bills days at Cena × pieces, and Cena_je_Cena_x_Dny bills pieces at days ×
                    // Cena. Example: 2 pieces, 5 days and Cena 100 give 1000 each way. Any other
                    // setting leaves quantity 0.
                    VariantaUctovaniZapujckyDnyiMnozstviEnum variantaUctovani = SupervisorKlasikCore.Nastaveni.VariantaUctovaniDnyiMnozstvi;
                    if (pocetKusu == 1 && (!uctovaniZapujckyVzdyDnyvCene || variantaUctovani != VariantaUctovaniZapujckyDnyiMnozstviEnum.Cena_je_Cena_x_Dny))
                    {
                        // jedna se o jednoduchy pronajem
                        mj = radek.MJfakturacni;
                        pomZapujceno = Convert.ToDouble(dnyZapujcky);
                        cena = radek.Cena;
                    }
                    else if (variantaUctovani == VariantaUctovaniZapujckyDnyiMnozstviEnum.Mn_je_Mnozstvi_x_Dny)
                    {
                        popisDnu = string.Format("Množství = {0:f1} {3} x {1:f1} {2}", pocetKusu, dnyZapujcky, radek.MJfakturacni?.Kod, radek.Produkt?.Jednotka);
                        mj = radek.Produkt.Jednotka;
                        pomZapujceno = pocetKusu * Convert.ToDouble(dnyZapujcky);
                        cena = radek.Cena;
                    }
                    else if (variantaUctovani == VariantaUctovaniZapujckyDnyiMnozstviEnum.Cena_je_Cena_x_Mnozstvi)
                    {
                        popisDnu = string.Format("Cena = {0:f3} Kč x {1:f1} {2}", radek.Cena, pocetKusu, radek.Produkt?.Jednotka);
                        pomZapujceno = Convert.ToDouble(dnyZapujcky);
                        cena = radek.Cena * Convert.ToDecimal(pocetKusu);
                    }
                    else if (variantaUctovani == VariantaUctovaniZapujckyDnyiMnozstviEnum.Cena_je_Cena_x_Dny)
                    {
                        popisDnu = string.Format("Cena = {0:f3} Kč x {1:f1} {2}", radek.Cena, dnyZapujcky, radek.MJfakturacni?.Kod);
                        pomZapujceno = pocetKusu;
                        cena = dnyZapujcky * radek.Cena;
                        mj = radek.Produkt?.Jednotka;
                    }
                }
            }

            // castka is non-zero here only when a cap was applied, since both caps must be
            // positive to apply.
            if (castka == 0)
            {
                castka = AXMath.Round(Convert.ToDecimal(pomZapujceno) * cena * (100 - Convert.ToDecimal(sleva)) / 100, 2);
            }

            // The period text, when known, follows the day or cap description.
            popisDnu += popisObdobi;

            return (pomZapujceno, mj, cena, sleva, castka, zpusobVypoctuCastky, popisDnu);
        }

        #endregion

    }
}
