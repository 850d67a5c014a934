/*
 * Keeps PozadavekNaProdukt rows consistent with their parent Doklad, its Sablona, stock cards and
 * linked RadekNabidky rows by reacting in OnChanged to each change notification on a row. Most of
 * the work happens on FinishedDataChange: new rows are numbered and pre-filled, quantities, prices
 * and amounts are recomputed, and set and kusovník rows are expanded into child rows. The same
 * pass posts quantity differences through AktualizujSkladovouKartu and chooses a SkupinaDPH. The
 * Sablona acts as shared memory between rows: for fields whose variant is Opakovat, edits on
 * existing rows are written back into it, and later new rows read those values.
 * FinishedDataLoading unlinks a RadekNabidky, whole-row DataValidation enforces Sablona rules and
 * splits an under-ordered RadekNabidky, and PriZmeneMobilnihoSkladniku derives VyskladnitMnozstvi
 * from the MobilniSkladnik flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Rule class bound by the AXProxy attribute to PozadavekNaProdukt; it declares no fields, so
    /// every decision is read from the changed row, its related objects and the event arguments.
    /// </summary>
    [AXProxy(typeof(PozadavekNaProdukt))]
    public class PozadavekNaProduktValidace : AXDataRule<PozadavekNaProdukt>
    {
        /// <summary>
        /// Holds no state of its own; the data space goes straight to the base rule, and the
        /// DataSpace.Session used for price and SkupinaDPH lookups is not declared in this class.
        /// </summary>
        public PozadavekNaProduktValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        /// <summary>
        /// Branches on e.Reason, with a true e.BecomeEditable handled first. Many branches assign
        /// further properties on data, so later blocks in the same call see those new values, and
        /// the order of the blocks matters.
        /// </summary>
        public override void OnChanged(PozadavekNaProdukt data, IAXObjectChangedEventArgs e)
        {
            // The base rule runs before any value below is changed.
            base.OnChanged(data, e);
            // Applies only to a saved row whose Doklad has a Sablona. Values copied back here are
            // what the Doklad-assignment block further down hands to the next new row, because it
            // reads the same Sablona fields when their variant is Opakovat.
            if (e.BecomeEditable 
                && data.Doklad != null
                && !data.IsNew
                && data.Doklad.Sablona != null)
            {
                var sablona = data.Doklad.Sablona;

                // A Výdej row on a VyrobniPrikaz uses the separate komponenta fields of
                // SablonaVyrobniPrikaz; every other case falls into the general fields below,
                // including a VyrobniPrikaz whose Sablona is not that type.
                if (data.Doklad is VyrobniPrikaz && data.Strana == DruhPrijemVydejEnum.Výdej && sablona as SablonaVyrobniPrikaz != null)
                {
                    var sablonaVP = sablona as SablonaVyrobniPrikaz;
                    // Null values are never written back, so an empty field on one row does not
                    // erase a remembered value.
                    if (data.Sklad != null)
                    {
                        // Each field is copied only when its own variant is Opakovat; with
                        // Zadaná_hodnota the value stored in the Sablona is left as entered.
                        if (sablonaVP.SkladKomponentaVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                            sablonaVP.SkladKomponentaHodnota = data.Sklad;
                    }
                    if (data.Stredisko != null)
                    {
                        if (sablonaVP.StrediskoKomponentyVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                            sablonaVP.StrediskoKomponentyHodnota = data.Stredisko;
                    }
                    if (data.Cinnost != null)
                    {
                        if (sablonaVP.CinnostKomponentyVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                            sablonaVP.CinnostKomponentyHodnota = data.Cinnost;
                    }
                }
                else
                {
                    // Unlike the VyrobniPrikaz branch, this one also remembers Mnozstvi and
                    // Zakazka.
                    if (data.Sklad != null)
                    {
                        if (sablona.SkladVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                            sablona.SkladHodnota = data.Sklad;
                    }
                    // Mnozstvi uses zero as its empty value, so a zero quantity leaves the
                    // remembered quantity untouched.
                    if (data.Mnozstvi != 0)
                    {
                        if (sablona.MnozstviVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                            sablona.MnozstviHodnota = data.Mnozstvi;
                    }
                    if (data.Stredisko != null)
                    {
                        if (sablona.StrediskoVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                            sablona.StrediskoHodnota = data.Stredisko;
                    }
                    if (data.Cinnost != null)
                    {
                        if (sablona.CinnostVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                            sablona.CinnostHodnota = data.Cinnost;
                    }
                    if (data.Zakazka != null)
                    {
                        if (sablona.ZakazkaVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                            sablona.ZakazkaHodnota = data.Zakazka;
                    }
                }
            }
            // Everything below reacts to one finished property change, identified by
            // e.PropertyName or checked through IsPropertyChanged.
            if (e.Reason == IAXObjectChangedReasonEnum.FinishedDataChange)
            {
                // The parent Doklad is revalidated on every finished change of any row property,
                // before any of the property-specific work.
                if (data.Doklad != null)
                    data.Doklad.ForceObjectValidation();
                // The row was moved to another Doklad or detached, so the previous Doklad is
                // recalculated for the row it lost.
                if (e.PropertyName == "Doklad")
                {
                    if (e.OldValue is Doklad)
                        ((Doklad)e.OldValue).PrepoctiDoklad();
                    // A detached Příjem row must not stay referenced as ObjednanoRadek or
                    // VyrobaRadek by other rows, so those references are cleared.
                    if (data.Doklad == null && data.Strana == DruhPrijemVydejEnum.Příjem)
                    {
                        // An unsaved row is searched among the rows returned by GetLoadedObjects
                        // of the DatovyProstor and compared by reference; a saved row is matched
                        // by Oid through a Session query instead.
                        if (data.IsNew)
                        {
                            foreach (var rada in data.DatovyProstor.GetLoadedObjects<PozadavekNaProdukt>().Where(x => x.ObjednanoRadek == data))
                            {
                                rada.ObjednanoRadek = null;
                            }
                            foreach (var rada in data.DatovyProstor.GetLoadedObjects<PozadavekNaProdukt>().Where(x => x.VyrobaRadek == data))
                            {
                                rada.VyrobaRadek = null;
                            }
                        } else
                        {
                            foreach (var rada in data.Session.Query<PozadavekNaProdukt>().Where(x => x.ObjednanoRadek.Oid == data.Oid))
                            {
                                rada.ObjednanoRadek = null;
                            }
                            foreach (var rada in data.Session.Query<PozadavekNaProdukt>().Where(x => x.VyrobaRadek.Oid == data.Oid))
                            {
                                rada.VyrobaRadek = null;
                            }
                        }
                    }
                    // Set handling on detach: a row whose RadekSady points to itself heads a set,
                    // and rows whose RadekSady points to that head are its children.
                    if (data.Doklad == null)
                    {
                        Doklad dokladOld = e.OldValue as Doklad;
                        if (dokladOld != null && data.RadekSady != null)
                        {
                            // Detaching the head deletes its children from the old Doklad; ToList
                            // snapshots the matching rows before any of them is deleted.
                            if (data.RadekSady == data)
                            {
                                foreach (var item in dokladOld.PozadavkyNaProdukt.Where(x => x.RadekSady == data && !(x.RadekSady == x)).ToList())
                                {
                                    item.Delete();
                                }
                            }
                            else
                            {
                                // Detaching a child instead raises a PotvrzeneMnozstvi
                                // notification on its head, unless the head is already deleted.
                                if (!data.RadekSady.IsDeleted)
                                    data.RadekSady.TriggerPropertyChanged("PotvrzeneMnozstvi");
                            }
                        }
                    }
                }
                
                // First Doklad assignment of an unsaved row: the row is numbered, then filled from
                // the Sablona, then from the Doklad header. A non-null header Zakazka, Stredisko
                // or Cinnost therefore replaces the Sablona value.
                if (e.PropertyName == "Doklad" && data.IsNew && !data.IsDeleted)
                {
                    var doklad = data.Doklad;
                    if (doklad != null)
                    {
                        if (doklad is VyrobniPrikaz)
                        {
                            // On a VyrobniPrikaz only non-Výdej rows are numbered here, in
                            // CisloRadkuVP; Výdej rows generated from a kusovník get their number
                            // when they are created further down.
                            if (data.Strana != DruhPrijemVydejEnum.Výdej)
                            {
                                // The nullable cast makes Max return null instead of throwing when
                                // there is no Příjem row, so the first one gets 0 + 1 = 1; Příjem
                                // rows numbered 1 and 4 give the new row 5.
                                var cislorady = doklad.PozadavkyNaProdukt.Where(x => x.Strana == DruhPrijemVydejEnum.Příjem).Max(x => (int?)x.CisloRadkuVP) ?? 0;
                                data.CisloRadkuVP = cislorady + 1;
                            }
                        }
                        else
                        {
                            // For ObjednavkaDosla and ObjednavkaVystavena the new CisloRadku is
                            // the highest existing one plus one, so rows 1, 2 and 5 give 6. The
                            // Count check avoids Max on an empty collection, and any other Doklad
                            // type leaves cislorady at 0, making the row 1.
                            int cislorady = 0;

                            if (doklad is ObjednavkaDosla && doklad.PozadavkyNaProdukt.Count > 0)
                                cislorady = doklad.PozadavkyNaProdukt.Max(x => x.CisloRadku);
                            if (doklad is ObjednavkaVystavena && doklad.PozadavkyNaProdukt.Count > 0)
                                cislorady = doklad.PozadavkyNaProdukt.Max(x => x.CisloRadku);

                            data.CisloRadku = cislorady + 1;
                        }

                        //PRIPRAVA DAT Z PODLE SABLONY
                        if (doklad.Sablona != null)
                        {
                            // Sablona defaults: both Zadaná_hodnota and Opakovat apply the stored
                            // value; only Opakovat values are also rewritten from edited rows
                            // elsewhere in this method.
                            var sablona = data.Doklad.Sablona;

                            // Same split as in the write-back branch: a Výdej row on a
                            // VyrobniPrikaz with a SablonaVyrobniPrikaz reads the komponenta
                            // fields, and everything else reads the general fields, including
                            // Mnozstvi and Zakazka.
                            if (data.Doklad is VyrobniPrikaz && data.Strana == DruhPrijemVydejEnum.Výdej && sablona as SablonaVyrobniPrikaz != null)
                            {
                                var sablonaVP = sablona as SablonaVyrobniPrikaz;
                                if (sablonaVP.SkladKomponentaVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablonaVP.SkladKomponentaVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                                    data.Sklad = sablonaVP.SkladKomponentaHodnota;
                                if (sablonaVP.StrediskoKomponentyVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablonaVP.StrediskoKomponentyVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                                    data.Stredisko = sablonaVP.StrediskoKomponentyHodnota;
                                if (sablonaVP.CinnostKomponentyVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablonaVP.CinnostKomponentyVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                                    data.Cinnost = sablonaVP.CinnostKomponentyHodnota;
                            }
                            else
                            {

                                if (sablona.SkladVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.SkladVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                                    data.Sklad = sablona.SkladHodnota;
                                if (sablona.MnozstviVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.MnozstviVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                                    data.Mnozstvi = sablona.MnozstviHodnota;
                                if (sablona.StrediskoVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.StrediskoVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                                    data.Stredisko = sablona.StrediskoHodnota;
                                if (sablona.CinnostVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.CinnostVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                                    data.Cinnost = sablona.CinnostHodnota;
                                if (sablona.ZakazkaVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.ZakazkaVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                                    data.Zakazka = sablona.ZakazkaHodnota;
                            }
                        }
                        //PŘÍPRAVA Z HLAVIČKY

                        if (doklad.Zakazka != null)
                        {
                            // Header values override what the Sablona set. A ServisniZakazka also
                            // supplies its SkladServis, which replaces the Sablona warehouse only
                            // when it is not null.
                            data.Zakazka = doklad.Zakazka;
                            if (data.Zakazka is ServisniZakazka)
                            {
                                var sklad = ((ServisniZakazka)data.Zakazka).SkladServis;
                                if (sklad != null)
                                    data.Sklad = sklad;
                            }
                        }
                        if (doklad.Cinnost != null)
                        {
                            data.Cinnost = doklad.Cinnost;
                        }
                        if (doklad.Stredisko != null)
                        {
                            data.Stredisko = doklad.Stredisko;
                        }
                        if (doklad.Stroj != null)
                        {
                            data.Stroj = doklad.Stroj;
                        }

                        // When MobilniSkladnik is set on the header, the new row gets its
                        // VyskladnitMnozstvi computed straight away.
                        if(doklad.MobilniSkladnik)
                            PriZmeneMobilnihoSkladniku(data);
                    }
                }
       

                // The ordered quantity is copied into the confirmed quantity only when JeBrirovan
                // is set. For all issued orders the copy also happens further below.
                if (e.PropertyName == "Mnozstvi" && data.Doklad is ObjednavkaVystavena && SupervisorKlasikCore.JeBrirovan)
                    data.PotvrzeneMnozstvi = data.Mnozstvi;
                // On a VyrobniPrikaz a new Mnozstvi becomes both the confirmed and the reserved
                // quantity.
                if (e.PropertyName == "Mnozstvi" && data.Doklad is VyrobniPrikaz)
                {
                    data.PotvrzeneMnozstvi = data.Mnozstvi;
                    data.RezervaceMnozstvi = data.Mnozstvi;
                }

                // Quantity to fulfil, used by the approval step for ObjednavkaDosla: Mnozstvi, or
                // Pozadovano when Mnozstvi is zero, so Mnozstvi 0 and Pozadovano 4 give 4. It is
                // taken before Mnozstvi may be filled from PotvrzeneMnozstvi, and the amount
                // blocks below reassign it by their own rule.
                double doPlnitMnozstvi = data.Mnozstvi == 0 ? data.Pozadovano : data.Mnozstvi;
                if (e.IsPropertyChanged("PotvrzeneMnozstvi"))
                {
                    // A confirmed quantity entered on a row with no ordered quantity also becomes
                    // the ordered quantity; zero or negative confirmed values are not copied.
                    if (data.PotvrzeneMnozstvi > 0 && data.Mnozstvi == 0)
                        data.Mnozstvi = data.PotvrzeneMnozstvi;

                    // Confirmed quantity is turned into a reservation only on an ObjednavkaDosla
                    // whose Sablona is a SablonaObjednavkaDosla with RezervovatPotvrzeneMnozstvi
                    // set.
                    if (data.Doklad is ObjednavkaDosla doklad)
                    {
                        if (doklad.Sablona is SablonaObjednavkaDosla dSablonaO)
                        {
                            if (dSablonaO.RezervovatPotvrzeneMnozstvi)
                            {
                                // With JeFendevan set, confirmed quantity is not turned into a
                                // reservation when the customer's IČO equals the licence owner's.
                                if (!SupervisorKlasikCore.JeFendevan || data.Doklad?.Subjekt?.Firma?.Ico != SupervisorKlasikCore.IcoMajiteleLicence)
                                {
                                    data.RezervaceMnozstvi = data.PotvrzeneMnozstvi;
                                }
                            }
                        }
                    }
                }
                // When the Sablona reserves the ordered quantity, the reservation follows
                // Mnozstvi. If both flags are set and both properties changed, this block runs
                // last and its value is the one kept.
                if (e.IsPropertyChanged("Mnozstvi"))
                {
                    if (data.Doklad is ObjednavkaDosla doklad)
                    {
                        if (doklad.Sablona is SablonaObjednavkaDosla dSablonaO)
                        {
                            if (dSablonaO.RezervovatObjednaneMnozstvi)
                            {
                                data.RezervaceMnozstvi = data.Mnozstvi;
                            }
                        }
                    }
                }


                // On an approved ObjednavkaDosla, editing Mnozstvi or Pozadovano overwrites the
                // confirmed quantity with doPlnitMnozstvi. A row with a Konfigurace takes its
                // CenaVynos from CenaKonfigurace whenever these quantities change.
                if (e.IsPropertyChanged("Mnozstvi", "Pozadovano") && data.Doklad is ObjednavkaDosla)
                {
                    if (data.Doklad?.Schvaleno ?? false)
                    {
                        data.PotvrzeneMnozstvi = doPlnitMnozstvi;
                    }
                    if (data.Konfigurace != null)
                        data.CenaVynos = data.Konfigurace.CenaKonfigurace;
                }

                // Any change to a quantity, price or discount re-prices the row. doPlnitMnozstvi
                // now prefers PotvrzeneMnozstvi, and only an open row with nothing confirmed falls
                // back to Mnozstvi or Pozadovano. A closed row with zero confirmed is therefore
                // priced at quantity zero.
                if (e.PropertyName == "Mnozstvi" || e.PropertyName == "Pozadovano" || e.PropertyName == "PotvrzeneMnozstvi" || e.PropertyName == "CenaVynos" || e.PropertyName == "Sleva" || e.PropertyName == "Sleva2")
                {
                    if (!data.IsDeleted)
                    {
                        doPlnitMnozstvi = data.PotvrzeneMnozstvi;
                        if (doPlnitMnozstvi == 0 && !data.Uzavreno)
                            doPlnitMnozstvi = data.Mnozstvi == 0 ? data.Pozadovano : data.Mnozstvi;

                        // A set head spreads its quantities and revenue over its child rows
                        // instead of pricing itself. A row that is not a head takes the else
                        // branch. A head whose Produkt lists no PolozkyVSade entry with a Polozka
                        // runs neither branch, and its amounts stay as they were.
                        if (data.RadekSady != null && data.Produkt != null && data.Doklad != null && data.RadekSady == data)
                        {
                            if (data.Produkt.PolozkyVSade.Where(x => x.Polozka != null).Any())
                            {
                                // Child edits run between SuspendValidations and
                                // ResumeValidations, and the Doklad is recalculated once at the
                                // end.
                                e.SuspendValidations();
                                decimal koeficientCenySady = 0;
                                foreach (var polozkaSady in data.Produkt.PolozkyVSade.Where(x => x.Polozka != null))
                                {
                                    // Each set item is matched to the first child row with the
                                    // same Produkt; an item without such a row is skipped.
                                    PozadavekNaProdukt polozkaPoh = data.Doklad?.PozadavkyNaProdukt.Where(x => (x.RadekSady == data && x.RadekSady != x && x.Produkt == polozkaSady.Polozka)).FirstOrDefault();
                                    if (polozkaPoh != null)
                                    {
                                        // Child quantities are the head quantity times the per-set
                                        // quantity, rounded to three decimals: head Mnozstvi 2
                                        // with item Mnozstvi 1.5 gives 3.
                                        polozkaPoh.Mnozstvi = AXMath.Round(data.Mnozstvi * polozkaSady.Mnozstvi, 3);
                                        polozkaPoh.PotvrzeneMnozstvi = AXMath.Round(data.PotvrzeneMnozstvi * polozkaSady.Mnozstvi, 3);
                                        polozkaPoh.RezervaceMnozstvi = AXMath.Round(data.RezervaceMnozstvi * polozkaSady.Mnozstvi, 3);
                                    }
                                }
                                // koeficientCenySady is the sum of the children's
                                // KoeficientPolozkySady, each rounded to four decimals, and is the
                                // denominator of the revenue split.
                                foreach (var polozkaPoh in data.Doklad.PozadavkyNaProdukt.Where(x => (x.RadekSady == data && x.RadekSady != x)).ToList())
                                {
                                    koeficientCenySady += AXMath.Round(polozkaPoh.KoeficientPolozkySady, 4);
                                }
                                // castkaVynosNew is the head's quantity times CenaVynos, rounded
                                // to two decimals, before any discount.
                                decimal castkaVynosNew = AXMath.Round((decimal)doPlnitMnozstvi * data.CenaVynos, 2);
                                decimal castkaVynosSum = 0;
                                PozadavekNaProdukt polozkaPohPro5H = null;
                                // Split example without discounts: head 2 × 100 gives 200.
                                // Children with coefficients 30 and 70 and quantities 3 and 2 get
                                // prices 30 × 200 / 100 / 3 = 20 and 70 × 200 / 100 / 2 = 70, so
                                // amounts 60 and 140, summing to 200. Children with zero Mnozstvi
                                // get zero amounts and keep their price.
                                foreach (var polozkaPoh in data.Doklad.PozadavkyNaProdukt.Where(x => (x.RadekSady == data && x.RadekSady != x)).ToList())
                                {
                                    if (polozkaPoh.Mnozstvi != 0)
                                    {
                                        var doPlnitMnozstviPolozky = polozkaPoh.PotvrzeneMnozstvi;
                                        if (doPlnitMnozstviPolozky == 0 && !polozkaPoh.Uzavreno)
                                            doPlnitMnozstviPolozky = polozkaPoh.Mnozstvi == 0 ? polozkaPoh.Pozadovano : polozkaPoh.Mnozstvi;
                                        // A zero coefficient sum or a zero child quantity would
                                        // divide by zero, so the child's price is set to 0
                                        // instead.
                                        if (koeficientCenySady != 0 && doPlnitMnozstviPolozky != 0)
                                            polozkaPoh.CenaVynos = AXMath.Round(polozkaPoh.KoeficientPolozkySady * castkaVynosNew / koeficientCenySady / (decimal)doPlnitMnozstviPolozky, 4);
                                        else
                                            polozkaPoh.CenaVynos = 0;
                                        // Children take the head's two discounts, and their
                                        // amounts apply them in turn: 3 × 20 with Sleva 10 and
                                        // Sleva2 5 gives 60 × 0.9 × 0.95 = 51.30.
                                        polozkaPoh.Sleva = data.Sleva;
                                        polozkaPoh.Sleva2 = data.Sleva2;
                                        polozkaPoh.CastkaVynos = AXMath.Round((decimal)(doPlnitMnozstviPolozky * (double)polozkaPoh.CenaVynos * (100f - polozkaPoh.Sleva) / 100 * (100f - polozkaPoh.Sleva2) / 100), 2);
                                        castkaVynosSum += polozkaPoh.CastkaVynos;
                                        // Remembers the last child with a non-zero quantity as the
                                        // one that absorbs a rounding difference.
                                        polozkaPohPro5H = polozkaPoh;
                                    }
                                    else
                                    {
                                        polozkaPoh.CastkaNaklad = 0;
                                        polozkaPoh.CastkaVynos = 0;
                                    }
                                }

                                // A gap smaller than 0.5 between castkaVynosNew and the sum of the
                                // children is added to that last child, so 100.00 against 99.99
                                // adds 0.01 to it.
                                if (castkaVynosNew != castkaVynosSum && polozkaPohPro5H != null && Math.Abs(castkaVynosNew - castkaVynosSum) < 0.5M)
                                {
                                    polozkaPohPro5H.CastkaVynos += (castkaVynosNew - castkaVynosSum);
                                }
                                e.ResumeValidations();
                                data.Doklad?.PrepoctiDoklad();
                            }
                        }
                        else
                        {
                            // Ordinary row amount: quantity × CenaVynos reduced by both percentage
                            // discounts in turn, rounded to two decimals; 4 × 25 with Sleva 10 and
                            // Sleva2 0 gives 90.00.
                            data.CastkaVynos = AXMath.Round((decimal)(doPlnitMnozstvi * (double)data.CenaVynos * (100f - data.Sleva) / 100 * (100f - data.Sleva2) / 100), 2);
                            // For a unit whose Kod is "%", the amount is divided by 100 again, so
                            // 5 × 1000 gives 5000 and then 50.00.
                            if (doPlnitMnozstvi != 0 && data.Jednotka != null && data.Jednotka.Kod == "%")
                            {
                                data.CastkaVynos = AXMath.Round(data.CastkaVynos / 100, 2);
                            }

                            // On ObjednavkaVystavena the cost price follows CenaVynos through the
                            // Doklad's KurzMeny. It is divided when NeprimaKotace is set and
                            // multiplied otherwise, so 100 at rate 25 gives 4 or 2500.
                            if(data.Doklad is ObjednavkaVystavena)
                            {
                                if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                                {
                                    data.CenaNaklad = data.CenaVynos / (decimal)data.Doklad.KurzMeny;
                                }
                                else
                                {
                                    data.CenaNaklad = data.CenaVynos * (decimal)data.Doklad.KurzMeny;
                                }
                            }
                        }
                    }
                }


                // CastkaNaklad uses the same doPlnitMnozstvi fallback times CenaNaklad, rounded to
                // two decimals: an open row with nothing confirmed, Mnozstvi 3 and CenaNaklad
                // 12.50 gives 37.50.
                if (e.PropertyName == "PotvrzeneMnozstvi" || e.PropertyName == "Mnozstvi" || e.PropertyName == "CenaNaklad")
                {
                    if (!data.IsDeleted)
                    {
                        doPlnitMnozstvi = data.PotvrzeneMnozstvi;
                        if (doPlnitMnozstvi == 0 && !data.Uzavreno)
                            doPlnitMnozstvi = data.Mnozstvi == 0 ? data.Pozadovano : data.Mnozstvi;
                        data.CastkaNaklad = AXMath.Round(Convert.ToDecimal(doPlnitMnozstvi) * data.CenaNaklad, 2);
                    }
                }

                // An ObjednavkaDosla row already linked through DodanoRadek keeps no reservation,
                // so changing its quantity resets RezervaceMnozstvi to 0.
                if (e.PropertyName == "Mnozstvi" && !data.IsDeleted && data.Doklad is ObjednavkaDosla && data.DodanoRadek != null)
                {
                    data.RezervaceMnozstvi = 0;
                }

                // Changes to the confirmed quantity or the product clear KdispoziciNapoctene on
                // this row and, for a set, on each child, and switch the Doklad's MobilniSkladnik
                // off.
                if (e.PropertyName == "PotvrzeneMnozstvi" || e.PropertyName == "Produkt")
                {
                    data.KdispoziciNapoctene = null;
                    if (data.Doklad != null)
                    {
                        data.Doklad.MobilniSkladnik = false;
                        if(data.JeSada)
                        {
                            foreach (var polozkaVProduktu in data.Doklad.PozadavkyNaProdukt.Where(x=>x.RadekSady == data && x.RadekSady != x))
                            {
                                polozkaVProduktu.KdispoziciNapoctene = null;
                            }
                        }
                    }
                }

                if (e.PropertyName == "Mnozstvi" && data.Doklad is ObjednavkaVystavena)
                {
                    data.PotvrzeneMnozstvi = data.Mnozstvi;
                }




                // Stock-card postings and product defaults, only for rows that are not deleted and
                // belong to a Doklad; each handler below tests one property name.
                if (data.IsDeleted == false)
                {
                    if (data.Doklad != null)
                    {
                        // For an open stock product, setting DodanoRadek removes the row's
                        // confirmed and reserved quantities from the stock card and clearing it
                        // adds them back. Moving from one link to another still makes the call,
                        // with zero amounts.
                        if (e.PropertyName == "DodanoRadek")
                        {
                            if (data.Produkt != null && data.Produkt.JeSkladovaPolozka && !data.Uzavreno)
                            {
                                double rezervace = 0;
                                double potvrzeneMnozstvi = 0;
                                if (e.NewValue != null && e.OldValue == null)
                                {
                                    rezervace -= data.RezervaceMnozstvi;
                                    potvrzeneMnozstvi -= data.PotvrzeneMnozstvi;
                                }
                                if (e.NewValue == null && e.OldValue != null)
                                {
                                    rezervace += data.RezervaceMnozstvi;
                                    potvrzeneMnozstvi += data.PotvrzeneMnozstvi;
                                }
                                data.Doklad.Rezervace.AktualizujSkladovouKartu(data.Produkt, data.Sklad, data.Strana, potvrzeneMnozstvi, 0, 0, rezervace);
                            }
                        }
                        // Closing an open row takes its confirmed and reserved quantities off the
                        // stock card and reopening restores them; the call is made only when both
                        // the old and new values are bool.
                        if (e.PropertyName == "Uzavreno")
                        {
                            if (data.Produkt != null && data.Produkt.JeSkladovaPolozka && data.DodanoRadek == null)
                            {
                                double rezervace = 0;
                                double potvrzeneMnozstvi = 0;
                                if (e.NewValue is bool && e.OldValue is bool)
                                {
                                    if ((bool)e.NewValue == true && (bool)e.OldValue == false)
                                    {
                                        rezervace -= data.RezervaceMnozstvi;
                                        potvrzeneMnozstvi -= data.PotvrzeneMnozstvi;
                                    }
                                    if ((bool)e.NewValue == false && (bool)e.OldValue == true)
                                    {
                                        rezervace += data.RezervaceMnozstvi;
                                        potvrzeneMnozstvi += data.PotvrzeneMnozstvi;
                                    }
                                    data.Doklad.Rezervace.AktualizujSkladovouKartu(data.Produkt, data.Sklad, data.Strana, potvrzeneMnozstvi, 0, 0, rezervace);
                                }
                            }
                        }
                        // Reservation edits post only the difference, so 3 to 5 posts +2; a null
                        // or non-double side counts as 0. TriggerPropertyChanged is then called
                        // for KDispozici2.
                        if (e.PropertyName == "RezervaceMnozstvi")
                        {
                            if (data.Produkt != null && data.Produkt.JeSkladovaPolozka && !data.Uzavreno && data.DodanoRadek == null)
                            {
                                double rezervaceZmena = 0;

                                if (e.OldValue is double) rezervaceZmena -= (double)e.OldValue;
                                if (e.NewValue is double) rezervaceZmena += (double)e.NewValue;
                                data.Doklad.Rezervace.AktualizujSkladovouKartu(data.Produkt, data.Sklad, data.Strana, 0, 0, 0, rezervaceZmena);
                                data.TriggerPropertyChanged("KDispozici2");
                            }
                        }
                        // Confirmed-quantity edits post new minus old in the same way, so 5 to 2
                        // posts −3, followed by TriggerPropertyChanged for KDispozici.
                        if (e.PropertyName == "PotvrzeneMnozstvi")
                        {
                            if (data.Produkt != null && data.Produkt.JeSkladovaPolozka && !data.Uzavreno && data.DodanoRadek == null)
                            {
                                double potvrzeneMnozstviZmena = 0;

                                if (e.OldValue is double) potvrzeneMnozstviZmena -= (double)e.OldValue;
                                if (e.NewValue is double) potvrzeneMnozstviZmena += (double)e.NewValue;
                                data.Doklad.Rezervace.AktualizujSkladovouKartu(data.Produkt, data.Sklad, data.Strana, potvrzeneMnozstviZmena, 0, 0, 0);
                                data.TriggerPropertyChanged("KDispozici");
                            }
                        }
                        // ZpracovanoMnozstvi is copied to VyskladnitMnozstvi only when the row's
                        // Ukol has a TypUkolu with FakturovatMnozstvi, and a null new value copies
                        // null. TriggerPropertyChanged for VyskladnitMnozstvi is called even when
                        // nothing was copied.
                        if (e.PropertyName == "ZpracovanoMnozstvi")
                        {
                            if (data.Produkt != null && data.Ukol != null && !data.Uzavreno && data.DodanoRadek == null)
                            {
                                double? zpracovanoMnozstvi = null;
                                if (e.NewValue is double?)
                                    zpracovanoMnozstvi = (double?)e.NewValue;
                                if(data.Ukol?.TypUkolu?.FakturovatMnozstvi == true)
                                    data.VyskladnitMnozstvi = zpracovanoMnozstvi;
                                data.TriggerPropertyChanged("VyskladnitMnozstvi");
                            }
                        }
                        // A new warehouse is remembered in the Sablona when its variant is
                        // Opakovat. For an open, unlinked stock product, the confirmed and
                        // reserved quantities move from the old warehouse's stock card to the new
                        // one, and a null side is skipped.
                        if (e.PropertyName == "Sklad")
                        {
                            var doklad = data.Doklad;
                            if (doklad.Sablona != null && doklad.Sablona.SkladVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                            {
                                doklad.Sablona.SkladHodnota = data.Sklad;
                            }
                            if (data.Produkt != null && data.Produkt.JeSkladovaPolozka && !data.Uzavreno && data.DodanoRadek == null)
                            {
                                if (e.OldValue is Sklad)
                                    data.Doklad.Rezervace.AktualizujSkladovouKartu(data.Produkt, (Sklad)e.OldValue, data.Strana, -data.PotvrzeneMnozstvi, 0, 0, -data.RezervaceMnozstvi);
                                if (e.NewValue is Sklad)
                                    data.Doklad.Rezervace.AktualizujSkladovouKartu(data.Produkt, (Sklad)e.NewValue, data.Strana, data.PotvrzeneMnozstvi, 0, 0, data.RezervaceMnozstvi);
                            }
                        }

                        if (e.PropertyName == "Produkt")
                        {
                            // A stock product with its own Sklad sets the row's warehouse, unless
                            // the row already has one and its SablonaObjednavkaDosla has
                            // NeprepisovatNenulovySkladPodleProduktu set.
                            if (data.Produkt != null && data.Produkt.JeSkladovaPolozka && data.Produkt.Sklad != null)
                            {
                                var sablonaOD = data.Doklad?.Sablona as SablonaObjednavkaDosla;
                                if (data.Sklad == null || sablonaOD == null || !sablonaOD.NeprepisovatNenulovySkladPodleProduktu)
                                    data.Sklad = data.Produkt.Sklad;
                            }

                            var oldProdukt = e.OldValue as Produkt;
                            // Clearing the product, or replacing one product with another, deletes
                            // any set children and removes the head mark; setting a product on a
                            // row that had none keeps them.
                            if (data.Produkt == null || (oldProdukt != null && oldProdukt.Oid != data.Produkt.Oid))
                            {
                                //produkt se změnil => smazání definice sady
                                foreach (var item in data.Doklad.PozadavkyNaProdukt.Where(x => x.RadekSady == data && x.RadekSady != x).ToList())
                                {
                                    item.Delete();
                                }
                                data.RadekSady = null;
                            }

                            //aktualizace didli po zadani produktu
                            if (data.Produkt != null)
                            {
                                // Texts, Jednotka and the non-null Stredisko, Cinnost and
                                // PredmetPlneniDPH come from the product, while ZpusobDodani,
                                // TypPrepravy and ZpusobUhrady are written to the Doklad header,
                                // not to the row.
                                data.Text1 = data.Produkt.Nazev;
                                data.Text2 = data.Produkt.Nazev2;
                                data.Jednotka = data.Produkt.Jednotka;
                                if (data.Produkt.Stredisko != null)
                                    data.Stredisko = data.Produkt.Stredisko;
                                if (data.Produkt.Cinnost != null)
                                    data.Cinnost = data.Produkt.Cinnost;
                                if (data.Produkt.ZpusobDodani != null && data.Doklad != null)
                                    data.Doklad.ZpusobDodani = data.Produkt.ZpusobDodani;
                                if (data.Produkt.TypPrepravy != null && data.Doklad != null)
                                    data.Doklad.TypPrepravy = data.Produkt.TypPrepravy;
                                if (data.Produkt.ZpusobUhrady != null && data.Doklad != null)
                                    data.Doklad.ZpusobUhrady = data.Produkt.ZpusobUhrady;
                                if (data.Produkt.PredmetPlneniDPH != null)
                                    data.PredmetPlneniDPH = data.Produkt.PredmetPlneniDPH;

                                // The Doklad's Sleva goes in by ref as the starting discount.
                                // NastavCenuASlevu returns the price and may change that discount,
                                // and the results, together with the PevnaSleva flag, replace the
                                // row's price and discount.
                                decimal cenaVynos;
                                float sleva;
                                if (data.Doklad != null)
                                    sleva = data.Doklad.Sleva;
                                else
                                    sleva = data.Sleva;
                                Cenik.NastavCenuASlevu(DataSpace.Session, data.Produkt, data.Doklad.Cenik, data.Doklad.Datum, data.Doklad.PravniSubjekt,
                                    out cenaVynos, ref sleva, out bool pevnaSleva, data.Doklad.JsouCenySDPH);
                                data.CenaVynos = cenaVynos;
                                data.Sleva = sleva;
                                data.PevnaSleva = pevnaSleva;

                                // The date used to choose the SkupinaDPH is the Doklad's Datum, or
                                // the DatumDo of an ObjednavkaDosla when that holds a DateTime; a
                                // date whose year is below the threshold in the code is replaced
                                // by today.
                                var datumplneni = data.Doklad.Datum;
                                if (data.Doklad is ObjednavkaDosla odknd && odknd.DatumDo is DateTime datumkndat)
                                    datumplneni = datumkndat;

                                if (datumplneni.Year < 2000)
                                    datumplneni = DateTime.Today;

                                // For a Tuzemsko or Neurceno MistoPlneni, the rate kind starts
                                // from the product's DruhSazbyDPH and prenesenaDP from the Doklad,
                                // then the LegislativaZeme rules below adjust them.
                                if (data.Doklad.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || data.Doklad.MistoPlneni == MistoPlneniDPHEnum.Neurceno)
                                {
                                    var druhPoKorekci = data.Produkt.DruhSazbyDPH;
                                    bool prenesenaDP = data.Doklad.PrenesenaDanovaPovinnost;
                                    // With LegislativaZeme "SK", a PlatceDPH Doklad and a product
                                    // carrying PredmetPlneniDPH force the prenesenaDP path.
                                    // Otherwise, from the year threshold in the code onward, a
                                    // Druhá_snížená_Sazba is looked up as Snížená_sazba.
                                    if (SupervisorKlasikCore.Nastaveni.LegislativaZeme == "SK")
                                    {
                                        if (data.Doklad.PlatceDPH && data.Produkt.PredmetPlneniDPH != null)
                                        {
                                            prenesenaDP = true;
                                            data.PredmetPlneniDPH = data.Produkt.PredmetPlneniDPH;
                                        }
                                    }
                                    else
                                    {
                                        if (datumplneni.Year >= 2024)
                                        {
                                            if (druhPoKorekci == DruhSazbyDPHEnum.Druhá_snížená_Sazba)
                                            {
                                                druhPoKorekci = DruhSazbyDPHEnum.Snížená_sazba;
                                            }
                                        }
                                    }
                                    if (prenesenaDP)
                                    {
                                        if (SupervisorKlasikCore.Nastaveni.LegislativaZeme == "SK")
                                        {
                                            // Each lookup takes SkupinaDPH rows that are valid on
                                            // datumplneni, offered for sale, carry the matching
                                            // JePrenesenaDanovaPovinnost flag and have a Tuzemsko
                                            // or Neurceno MistoPlneni, then picks the one with the
                                            // latest PlatnaOd. The "SK" query does not filter on
                                            // the rate kind, and no match sets SkupinaDPH to null.
                                            data.SkupinaDPH = DataSpace.Session.Query<SkupinaDPH>().Where(x => x.PlatnaOd <= datumplneni && x.PlatnaDo >= datumplneni
                                                    && x.NabizetProProdej == true && x.JePrenesenaDanovaPovinnost == true 
                                                    && (x.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || x.MistoPlneni == MistoPlneniDPHEnum.Neurceno))

                                                    .OrderByDescending(x => x.PlatnaOd).FirstOrDefault();
                                        } else
                                        {
                                            data.SkupinaDPH = DataSpace.Session.Query<SkupinaDPH>().Where(x => x.PlatnaOd <= datumplneni && x.PlatnaDo >= datumplneni
                                                    && x.NabizetProProdej == true && x.DruhSazby == druhPoKorekci && x.JePrenesenaDanovaPovinnost == true
                                                    && (x.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || x.MistoPlneni == MistoPlneniDPHEnum.Neurceno))

                                                    .OrderByDescending(x => x.PlatnaOd).FirstOrDefault();
                                        }
                                    }
                                    else
                                    {
                                        data.SkupinaDPH = DataSpace.Session.Query<SkupinaDPH>().Where(x => x.PlatnaOd <= datumplneni && x.PlatnaDo >= datumplneni
                                            && x.NabizetProProdej == true && x.DruhSazby == druhPoKorekci && x.JePrenesenaDanovaPovinnost == false
                                            && (x.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || x.MistoPlneni == MistoPlneniDPHEnum.Neurceno))

                                            .OrderByDescending(x => x.PlatnaOd).FirstOrDefault();
                                    }
                                }
                                else if (data.Doklad.MistoPlneni == MistoPlneniDPHEnum.Registrace_v_EU)
                                {
                                    // For Registrace_v_EU, the rate kind comes from the product
                                    // for the country of the Doklad's RegistracekDPH, and the
                                    // group must belong to that country. Without a country
                                    // SkupinaDPH keeps its previous value, and since this query
                                    // has no ordering, the first match returned wins.
                                    var zeme = data.Doklad.RegistracekDPH?.Zeme;
                                    if (zeme != null)
                                    {
                                        var druh = data.Produkt.dejDruhSazbyZeme(zeme);
                                        data.SkupinaDPH = DataSpace.Session.Query<SkupinaDPH>().Where(x => x.PlatnaOd <= datumplneni && x.PlatnaDo >= datumplneni
                                                && x.NabizetProProdej == true && x.DruhSazby == druh && x.JePrenesenaDanovaPovinnost == false
                                                && x.MistoPlneni == MistoPlneniDPHEnum.Registrace_v_EU
                                                && x.Zeme.Oid == data.Doklad.RegistracekDPH.Zeme.Oid)

                                                .FirstOrDefault();
                                    }

                                }
                                else  //jsou to osvobozené plnění
                                {
                                    // Any other MistoPlneni uses an Osvobozeno group of the same
                                    // MistoPlneni whose Zkratka contains "služba" when
                                    // DPHuDodaniMimoCR is Služba, or when it is
                                    // Dle_Materiálové_skupiny and the MS has SystemovyDruhProduktu
                                    // Služba; otherwise the Zkratka must contain "zboží".
                                    string textVeZkratce = "zboží";
                                    if (data.Produkt?.DPHuDodaniMimoCR == DPHuDodaniMimoCR.Služba)
                                        textVeZkratce = "služba";
                                    else if (data.Produkt?.DPHuDodaniMimoCR == DPHuDodaniMimoCR.Dle_Materiálové_skupiny && data.Produkt?.MS?.SystemovyDruhProduktu == DruhProduktuEnum.Služba)
                                        textVeZkratce = "služba";
                                    data.SkupinaDPH = DataSpace.Session.Query<SkupinaDPH>().Where(x => x.PlatnaOd <= datumplneni && x.PlatnaDo >= datumplneni
                                                && x.NabizetProProdej == true && x.DruhSazby == DruhSazbyDPHEnum.Osvobozeno && x.MistoPlneni == data.Doklad.MistoPlneni && x.Zkratka.Contains(textVeZkratce))
                                                .FirstOrDefault();
                                }

                                //defineSady
                                if (data.Doklad != null && data.Produkt.JeDefiniceSady)
                                {
                                    // A JeDefiniceSady product is expanded into child rows only
                                    // when the product is new or different, so setting the same
                                    // product again does not duplicate children. Changed events
                                    // and the default CisloRadku ordering are paused while rows
                                    // are inserted and renumbered, then resumed.
                                    if (oldProdukt == null || oldProdukt.Oid != data.Produkt.Oid)
                                    {
                                        data.Doklad.PozadavkyNaProdukt.SuspendChangedEvents();
                                        DatovyObjekt.ZastavVychoziRazeni<PozadavekNaProdukt>(data.Session, "CisloRadku");
                                        bool naklady = data.Produkt.PolozkyVSade.Any(x => x.KoeficientCeny != 0);
                                        // Rows after the head are pushed down to leave room for
                                        // the children: head 3 with two set items moves rows 4 and
                                        // 5 to 6 and 7, and the children take 4 and 5.
                                        int cislorady = data.Produkt.PolozkyVSade.Count + 1;
                                        foreach (var item in data.Doklad.PozadavkyNaProdukt.Where(x => x.CisloRadku > data.CisloRadku && !(x == data)).ToList())
                                        {
                                            item.CisloRadku = data.CisloRadku + cislorady;
                                            cislorady++;
                                        }
                                        cislorady = 1;
                                        foreach (var polozkaSady in data.Produkt.PolozkyVSade.OrderBy(x => x.Poradi))
                                        {
                                            var poh = new PozadavekNaProdukt(data.Session);
                                            poh.Doklad = data.Doklad;
                                            poh.RadekSady = data;
                                            poh.Produkt = polozkaSady.Polozka;
                                            poh.Sklad = data.Sklad;
                                            poh.Stredisko = data.Stredisko;
                                            poh.Cinnost = data.Cinnost;
                                            poh.Zakazka = data.Zakazka;
                                            // Child quantities are the head's quantities times the
                                            // per-set quantity, unrounded here; prices and amounts
                                            // start at zero and are spread later by the set
                                            // pricing block.
                                            poh.PotvrzeneMnozstvi = data.PotvrzeneMnozstvi * polozkaSady.Mnozstvi;
                                            poh.Pozadovano = data.Pozadovano * polozkaSady.Mnozstvi;
                                            poh.RezervaceMnozstvi = data.RezervaceMnozstvi * polozkaSady.Mnozstvi;
                                            poh.Mnozstvi = data.Mnozstvi * polozkaSady.Mnozstvi;
                                            poh.CenaVynos = 0;
                                            poh.CastkaVynos = 0;
                                            // When at least one set item has a non-zero
                                            // KoeficientCeny, every child uses its item's
                                            // coefficient, even a zero one. Otherwise the
                                            // coefficient is the item quantity times its
                                            // PosledniNakupCena, or 0 when the item has no
                                            // Polozka.
                                            if (naklady)
                                            {
                                                poh.KoeficientPolozkySady = polozkaSady.KoeficientCeny;
                                            }
                                            else
                                            {
                                                //u sady s měněným množstvím se poměrně množí náklady podle nákupky - důležité pro finanční analýzu VP
                                                poh.KoeficientPolozkySady = Convert.ToDecimal(polozkaSady.Mnozstvi) * polozkaSady.Polozka?.PosledniNakupCena ?? 0;
                                            }
                                            poh.CisloRadku = data.CisloRadku + cislorady;
                                            cislorady++;
                                        }
                                        // Pointing RadekSady at itself marks this row as the head
                                        // that the other set code checks for.
                                        data.RadekSady = data;
                                        DatovyObjekt.SpustVychoziRazeni<PozadavekNaProdukt>(data.Session, "CisloRadku");
                                        data.Doklad.PozadavkyNaProdukt.ResumeChangedEvents();
                                    }
                                }

                                // An ObjednavkaDosla row for a product with Výrobní_čísla starts
                                // with Pozadovano 1.
                                if (data.Produkt.DalsiCleneni == DalsiCleneniProduktu.Výrobní_čísla && data.Doklad is ObjednavkaDosla)
                                    data.Pozadovano = 1;

                                // A product with Konfigurovat and a Konfigurator gets a
                                // Konfigurace, created when absent and re-seeded through
                                // DefinujPolozkyPodleKonfiguratoru when its Konfigurator differs.
                                // Any other product deletes an existing Konfigurace and clears the
                                // reference.
                                if (data.Produkt.Konfigurovat && data.Produkt.Konfigurator != null)
                                {
                                    if (data.Konfigurace == null)
                                    {
                                        data.Konfigurace = new Konfigurace(data.Session);
                                    }

                                    if (data.Konfigurace.Konfigurator != data.Produkt.Konfigurator)
                                    {
                                        data.Konfigurace.Konfigurator = data.Produkt.Konfigurator;
                                        data.Konfigurace.DefinujPolozkyPodleKonfiguratoru();
                                    }
                                }
                                else
                                {
                                    (data.Konfigurace)?.Delete();
                                    data.Konfigurace = null;
                                }
                            }
                        }
                        // A Serie with a NaSklade warehouse moves the row to that warehouse.
                        if (e.PropertyName == "Serie")
                        {
                            if (data.Serie != null)
                            {
                                var sklad = data.Serie.NaSklade;
                                if (sklad != null)
                                {
                                    data.Sklad = sklad;
                                }
                            }
                            // For a saved Serie on a row with a Konfigurace, the configuration
                            // takes that Serie and its items are rebuilt from the items recorded
                            // on the Serie's movements.
                            if (e.NewValue != e.OldValue && (data.Konfigurace != null && data.Konfigurace != null))
                            {
                                if (data.Serie?.IsNew == false)
                                {
                                    //pokus o promazání a rebild položek konfigurace
                                    data.Konfigurace.Serie = data.Serie;
                                    // The current items are deleted before the new ones are
                                    // gathered.
                                    data.Session.Delete(data.Konfigurace.Polozky);
                                    if (data.Serie != null)
                                    {
                                        List<PolozkaKonfigurace> polozkyKonfigurace = new List<PolozkaKonfigurace>();
                                        // Only movements that carry a Konfigurace and belong to a
                                        // Prijemka, or to a Prevodka with DruhPrevodky Montáž,
                                        // contribute items.
                                        foreach (var pohyb in data.Serie.Pohyby)
                                        {
                                            if (pohyb.Konfigurace != null)
                                            {
                                                if (pohyb.Doklad is Prijemka || (pohyb.Doklad is Prevodka && ((Prevodka)pohyb.Doklad).DruhPrevodky == DruhPrevodkyEnum.Montáž))
                                                {
                                                    foreach (var item in pohyb.Konfigurace.Polozky)
                                                    {
                                                        polozkyKonfigurace.Add(item);
                                                    }
                                                }
                                            }
                                        }
                                        // Items are grouped by Polozka Oid with quantities summed,
                                        // and groups totalling zero or less are dropped, so +2 and
                                        // −2 of one item cancel out.
                                        var konf = polozkyKonfigurace.GroupBy(x => x.Polozka.Oid)
                                                        .Select(x => new { polozka = x.FirstOrDefault().Polozka, mnozstvi = x.Sum(y => y.Mnozstvi) })
                                                            .Where(x => x.mnozstvi > 0);
                                        // Each new item's Cena is taken from its Polozka and added
                                        // once to the total regardless of Mnozstvi, and that total
                                        // becomes the row's CenaVynos.
                                        decimal cena = 0;
                                        foreach (var item in konf)
                                        {
                                            PolozkaKonfigurace konfItem = new PolozkaKonfigurace(data.Session) { Polozka = item.polozka, Mnozstvi = item.mnozstvi };
                                            data.Konfigurace.Polozky.Add(konfItem);
                                            konfItem.Cena = konfItem.Polozka.Cena;
                                            cena += konfItem.Cena;
                                        }
                                        data.CenaVynos = cena;
                                    }
                                    else
                                    {
                                        data.Konfigurace.DefinujPolozkyPodleKonfiguratoru();
                                    }
                                };
                            }
                        }

                        // Cost price on ObjednavkaDosla: without both Produkt and Sklad it is the
                        // product's PosledniNakupCena, or 0 without a product. Otherwise three
                        // sources are tried in turn, each only while the price is still 0: the
                        // ZustatekCena of the KartaSkupiny of the product's first matching
                        // SkladoveZustatky entry, then PosledniNakupCena, then the supplier's
                        // Cenik.
                        if (data.Doklad is ObjednavkaDosla)
                        {
                            if (e.PropertyName == "Produkt" || e.PropertyName == "Sklad")
                            {
                                if (data.Produkt == null || data.Sklad == null)
                                {
                                    if (data.Produkt != null)
                                        data.CenaNaklad = data.Produkt.PosledniNakupCena;
                                    else
                                        data.CenaNaklad = 0;
                                }
                                else
                                //načti cenu z prodeje, nebo poslední nákupne
                                //Načtení hodnoty ceny podle skladové karty
                                if (data.Produkt != null)
                                {
                                    //default
                                    {
                                        data.CenaNaklad = 0;
                                        var zustatek = data.Produkt.SkladoveZustatky.Where(x => x.Polozka == data.Produkt).FirstOrDefault();
                                        if (zustatek != null && zustatek.KartaSkupiny != null)
                                        {
                                            data.CenaNaklad = zustatek.KartaSkupiny.ZustatekCena;
                                        }
                                    }
                                    //nacteni ceny nakupu
                                    if (data.CenaNaklad == 0)
                                        data.CenaNaklad = data.Produkt.PosledniNakupCena;

                                    if (data.CenaNaklad == 0)
                                    {
                                        if (data.Produkt?.Dodavatel?.Cenik != null)
                                        {
                                            // Takes the first price of this product in a
                                            // CenikNaObdobi of the supplier's Cenik with JePlatny
                                            // set, together with that Cenik's currency Oid; a
                                            // currency Oid of 0 or less skips the conversion.
                                            var query = data.Session.Query<CenaProduktu>().Where(x => x.CenikNaObdobi.Cenik.Oid == data.Produkt.Dodavatel.Cenik.Oid
                                                                && x.Produkt == data.Produkt && x.CenikNaObdobi.JePlatny == true)
                                                            .Select(x => new { mena = x.CenikNaObdobi.Cenik.Mena.Oid, Cena = x.Cena }).FirstOrDefault();
                                            if (query != null && query.mena > 0)
                                            {
                                                // The rate must come from a KurzovniListek whose
                                                // DatumOd equals the Doklad's Datum exactly; without
                                                // one the rate is 0 and the price stays 0 unless the
                                                // next check applies.
                                                float kurzMeny = data.Session.Query<KurzovniListekMena>().Where(x => x.KurzovniListek.DatumOd == data.Doklad.Datum
                                                    && x.Mena.Oid == query.mena).Select(x => x.KurzMeny).FirstOrDefault();
                                                if (kurzMeny > 0)
                                                {
                                                    data.CenaNaklad = query.Cena * Convert.ToDecimal(kurzMeny);
                                                }
                                                // A currency Oid of 1 takes the supplier price
                                                // unconverted, replacing any converted value.
                                                if (query.mena == 1)
                                                {
                                                    data.CenaNaklad = query.Cena;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (data.Doklad is ObjednavkaDosla)
                        {
                            // Product, warehouse or quantity changes on an ObjednavkaDosla call
                            // DoplnMozneDodani.
                            if (e.PropertyName == "Produkt" || e.PropertyName == "Sklad" || e.PropertyName == "Mnozstvi")
                            {
                                data.DoplnMozneDodani();
                            }
                        }

                        VyrobniPrikaz vyrobniPrikaz = data.Doklad as VyrobniPrikaz;
                        if (vyrobniPrikaz != null)
                        {
                            // A Příjem row on a VyrobniPrikaz manages its Výdej rows through
                            // VazbyPrijmuNaVydeje, unless the order has ProduktyBezKusovniku set.
                            if (e.PropertyName == "Produkt" || e.PropertyName == "Mnozstvi")
                            {
                                //kopírování produktu v příjmu z výrobního příkazu do jednotlivých komponent
                                //podle kusovníku nebo vazby mezi produkty
                                if (data.Strana == DruhPrijemVydejEnum.Příjem && !vyrobniPrikaz.ProduktyBezKusovniku)
                                {
                                    bool vytvorit = false;
                                    bool zadnavazba = true;
                                    bool aktualizace = false;
                                    double novemnozstvi = 0;
                                    // vytvorit means existing links are discarded, zadnavazba that
                                    // components may be generated, and aktualizace that existing
                                    // component quantities are rescaled. On a Produkt change,
                                    // vytvorit is set when the product was cleared or replaced,
                                    // and generation needs a non-zero Mnozstvi and a new or
                                    // changed product.
                                    if (e.PropertyName == "Produkt")
                                    {
                                        if (data.Produkt != null)
                                        {
                                            var oldProdukt = e.OldValue as Produkt;
                                            if (oldProdukt == null || oldProdukt == data.Produkt)
                                            { }
                                            else vytvorit = true;
                                        }
                                        else vytvorit = true;
                                        if (data.Mnozstvi != 0)
                                        {
                                            var oldProdukt = e.OldValue as Produkt;
                                            if (oldProdukt == null || oldProdukt != data.Produkt)
                                            {
                                            }
                                            else zadnavazba = false;
                                        }
                                        else zadnavazba = false;
                                    }
                                    else
                                    if (e.OldValue is double)
                                    {
                                        var olddouble = (double)e.OldValue;
                                        if (olddouble == 0)
                                            vytvorit = true;
                                        else
                                        {
                                            aktualizace = true;
                                            novemnozstvi = data.Mnozstvi / olddouble;
                                        }
                                    }
                                    else vytvorit = true;

                                    if (vytvorit)
                                    {
                                        // Discarding deletes each linked Výdej row and then the
                                        // link itself; ToList snapshots the links first.
                                        foreach (var item in data.VazbyPrijmuNaVydeje.ToList())
                                        {
                                            item.Vydej?.Delete();
                                            item.Delete();
                                        }
                                    }
                                    if (aktualizace)
                                    {
                                        foreach (var item in data.VazbyPrijmuNaVydeje)
                                        {
                                            if (item.Vydej != null)
                                                item.Vydej.Mnozstvi *= novemnozstvi;
                                        }
                                    }
                                    else if (data.Produkt != null && zadnavazba)
                                    {
                                        // Only the Kusovnik of the product's first Kusovniky entry
                                        // is used; without one a message is shown and no rows are
                                        // generated.
                                        var kusovnik = data.Produkt.Kusovniky.FirstOrDefault()?.Kusovnik;
                                        if (kusovnik == null)
                                        {
                                            SupervisorCore.ShowDialogMessage(String.Format("Produkt {0} nemá kusovník", data.Produkt));
                                        }
                                        else
                                        {
                                            if (kusovnik.Stredisko != null) data.Stredisko = kusovnik.Stredisko;
                                            if (kusovnik.Cinnost != null) data.Cinnost = kusovnik.Cinnost;
                                            int cisloRadku = 0;
                                            foreach (var komponenta in kusovnik.PolozkyKusovniku.OrderBy(x => x.Poradi))
                                            {
                                                // Components are taken in Poradi order and numbered
                                                // from the Příjem row, so CisloRadkuVP 2 gives 2001,
                                                // 2002 and so on.
                                                cisloRadku++;
                                                PozadavekNaProdukt vydej = new PozadavekNaProdukt(data.Session);
                                                vydej.Strana = DruhPrijemVydejEnum.Výdej;
                                                vyrobniPrikaz.PozadavkyNaProdukt.Add(vydej);
                                                vydej.CisloRadkuVP = data.CisloRadkuVP * 1000 + cisloRadku;
                                                vydej.Produkt = komponenta.Komponenta;
                                                // Component quantity is MnozstviHrube × Pocet × row
                                                // Mnozstvi, with a zero factor counted as 1, so
                                                // MnozstviHrube 0, Pocet 3 and Mnozstvi 2 give 6.
                                                vydej.Mnozstvi = ((komponenta.MnozstviHrube == 0 ? 1 : komponenta.MnozstviHrube) * (komponenta.Pocet == 0 ? 1 : komponenta.Pocet)) * data.Mnozstvi;
                                                data.VazbyPrijmuNaVydeje.Add(new VazbaRadkuVP(data.Session) { Prijem = data, Vydej = vydej });
                                            }

                                            // Each Normohodiny entry becomes a PozadavekNaPraci
                                            // linked back to this row, numbered by its Poradi,
                                            // with Hodin equal to Normohodiny × Mnozstvi, so 0.5 ×
                                            // 4 gives 2.
                                            foreach (var komponentaPV in kusovnik.Normohodiny.OrderBy(x => x.Poradi))
                                            {
                                                var pozadavek = new PozadavekNaPraci(data.Session);
                                                vyrobniPrikaz.PozadavkyNaPraci.Add(pozadavek);
                                                pozadavek.PozadavekNaProdukt = data;
                                                pozadavek.CisloRadku = komponentaPV.Poradi;
                                                pozadavek.Prace = komponentaPV.Prace;
                                                pozadavek.Hodin = komponentaPV.Normohodiny * data.Mnozstvi;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Stredisko and Cinnost edits are remembered in the Sablona when their
                        // variant is Opakovat, as the Sklad handler does.
                        if (e.PropertyName == "Stredisko")
                        {
                            var doklad = data.Doklad;
                            if (doklad.Sablona != null && doklad.Sablona.StrediskoVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                            {
                                doklad.Sablona.StrediskoHodnota = data.Stredisko;
                            }
                        }
                        if (e.PropertyName == "Cinnost")
                        {
                            var doklad = data.Doklad;
                            if (doklad.Sablona != null && doklad.Sablona.CinnostVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                            {
                                doklad.Sablona.CinnostHodnota = data.Cinnost;
                            }
                        }
                    }
                }

                // Product changes post to stock cards through a BLRezervace obtained for the row,
                // outside the deleted and Doklad checks above. The old stock product's confirmed
                // and reserved quantities are removed and the new one's added, both on the row's
                // current Sklad.
                if (e.PropertyName == "Produkt")
                {
                    var rezervace = BLRezervace.DejBLRezervaci(data);
                    if (e.OldValue is Produkt && ((Produkt)e.OldValue).JeSkladovaPolozka)
                    {
                        rezervace.AktualizujSkladovouKartu((Produkt)e.OldValue, data.Sklad, data.Strana, -data.PotvrzeneMnozstvi, 0, 0, -data.RezervaceMnozstvi);
                    }
                    if (e.NewValue is Produkt && ((Produkt)e.NewValue).JeSkladovaPolozka)
                    {
                        rezervace.AktualizujSkladovouKartu((Produkt)e.NewValue, data.Sklad, data.Strana, data.PotvrzeneMnozstvi, 0, 0, data.RezervaceMnozstvi);
                    }
                }

                // A new row attached to a Doklad takes its Strana from the Doklad type: Výdej for
                // ObjednavkaDosla and Příjem for ObjednavkaVystavena. It also inherits the
                // header's Zakazka when set and each discount only when non-zero; this runs after
                // the numbering and default blocks above.
                if (e.PropertyName == "Doklad" && data.IsNew)
                {
                    if (data.Doklad is ObjednavkaDosla)
                        data.Strana = DruhPrijemVydejEnum.Výdej;

                    if (data.Doklad is ObjednavkaVystavena)
                        data.Strana = DruhPrijemVydejEnum.Příjem;

                    if (data.Doklad != null)
                    {
                        if (data.Doklad.Zakazka != null)
                        {
                            data.Zakazka = data.Doklad.Zakazka;
                        }
                        if (data.Doklad.Sleva != 0)
                        {
                            data.Sleva = data.Doklad.Sleva;
                        }
                        if (data.Doklad.Sleva2 != 0)
                        {
                            data.Sleva2 = data.Doklad.Sleva2;
                        }
                    }
                }

                // Amount or SkupinaDPH changes refresh the totals. An ObjednavkaDosla recalculates
                // itself, while on an ObjednavkaVystavena CastkaBezDPH is summed over all rows and
                // CastkaDPH is the sum of CastkaSDph minus CastkaBezDph.
                if (e.PropertyName == "CastkaVynos" || e.PropertyName == "SkupinaDPH")
                {
                    if (!data.IsDeleted)
                    {
                        if (data.Doklad != null && data.Doklad is ObjednavkaDosla)
                            ((ObjednavkaDosla)data.Doklad).PrepoctiDoklad();

                        if (data.Doklad != null && data.Doklad is ObjednavkaVystavena)
                        {
                            ObjednavkaVystavena doklad = (ObjednavkaVystavena)data.Doklad;
                            doklad.CastkaBezDPH = doklad.PozadavkyNaProdukt.Sum(PohybProduktu => PohybProduktu.CastkaBezDph);
                            doklad.CastkaDPH = doklad.PozadavkyNaProdukt.Sum(PohybProduktu => PohybProduktu.CastkaSDph - PohybProduktu.CastkaBezDph);
                        }
                    }
                }
                // Keeps the link on the RadekNabidky in step: removing it clears ObjednanoRadek on
                // the previous RadekNabidky, setting it points ObjednanoRadek at this row, and in
                // both cases the Nabidka is revalidated.
                if (e.PropertyName == "RadekNabidky")
                {
                    if (data.RadekNabidky == null)
                    {
                        //radek nabidkz je odstranen v e.oldvalue je vazba na radek nabídky, která by měla projít propagací změny v nabídce 
                        if (e.OldValue is RadekNabidky)
                        {
                            RadekNabidky nabidka = (RadekNabidky)e.OldValue;
                            nabidka.ObjednanoRadek = null;

                            if (nabidka.Nabidka != null)
                                nabidka.Nabidka.ForceObjectValidation();
                        }
                    }
                    else
                    {
                        try
                        {
                            if (data.RadekNabidky.Nabidka != null)
                            {
                                data.RadekNabidky.ObjednanoRadek = data;

                                if (data.RadekNabidky.Nabidka != null)
                                    data.RadekNabidky.Nabidka.ForceObjectValidation();
                            }
                        }
                        catch (Exception exc)
                        {
                            // A failure while linking is logged with high severity and reported
                            // through e.Error instead of being thrown.
                            SupervisorCore.LogException(exc, LogSeverityEnum.High);
                            e.Error = "Neni zablokována nabídka";
                        }
                    }
                }
                // WMS_MobilniSkladnik_2025
                if (e.PropertyName == "MobilniSkladnik" && data.Doklad != null)
                {
                    // A change of MobilniSkladnik recomputes VyskladnitMnozstvi, which can switch
                    // the flag back off.
                    PriZmeneMobilnihoSkladniku(data);
                }
            }

            if (e.Reason == IAXObjectChangedReasonEnum.FinishedDataLoading)
            {
                // After loading, the linked RadekNabidky has its ObjednanoRadek cleared and its
                // Nabidka revalidated.
                if (data.RadekNabidky != null)
                {
                    //změna spojení mezi přednabídkou a radokem dokladu
                    data.RadekNabidky.ObjednanoRadek = null;
                    if (data.RadekNabidky.Nabidka != null)
                        data.RadekNabidky.Nabidka.ForceObjectValidation();
                }
            }

            if (e.Reason == IAXObjectChangedReasonEnum.DataValidation)
            {
                if (!data.IsDeleted)
                {
                    // Whole-row validation is signalled by a null PropertyName and applies only to
                    // rows that are not deleted.
                    if (e.PropertyName == null)
                    {
                        var sablona = data.Doklad?.Sablona as SablonaObjednavkaDosla;
                        if (sablona != null)
                        {
                            // A SablonaObjednavkaDosla can forbid open rows without a Produkt, or
                            // with neither Mnozstvi nor PotvrzeneMnozstvi; the product check comes
                            // first, so at most one message is set.
                            if (sablona.NepovolitRadekBezProduktu && data.Produkt == null && !data.Uzavreno)
                            {
                                e.Error = String.Format("Rezervace - nezadán produkt pro {0}", data.Text1);
                            }
                            else
                                if (sablona.NepovolitRadekBezMnozstvi && data.Mnozstvi == 0 && data.PotvrzeneMnozstvi == 0 && !data.Uzavreno)
                            {
                                e.Error = String.Format("Rezervace -nezadáno množství u produktu {0}", data.Produkt?.ThisString);
                            }
                        }
                        if (e.Error == null && data.Doklad != null && data.RadekNabidky != null)
                        {
                            bool preskocit = false;
                            // Splitting the RadekNabidky is skipped for a saved Doklad whose row
                            // had a RadekNabidky as its original value and whose Mnozstvi is
                            // unchanged from its original value, or whose original Mnozstvi is not
                            // a double.
                            if (!data.Doklad.IsNew && data.Values.GetValueInfo("RadekNabidky").OriginalValue != null)
                            {
                                object o1 = data.Values.GetValueInfo("Mnozstvi").OriginalValue;
                                if (o1 is double)
                                {
                                    double m1 = (double)o1;
                                    if (m1 == data.Mnozstvi)
                                        preskocit = true;
                                }
                                else
                                    preskocit = true;
                            }
                            // Splitting also needs a RadekNabidky that belongs to a Nabidka and is
                            // already saved.
                            if (!preskocit && data.RadekNabidky.Nabidka != null && !data.RadekNabidky.IsNew)
                            {
                                double mnozstviProObjednani = 0;

                                // The base quantity is the original value of the RadekNabidky's
                                // Mnozstvi as reported by GetValueInfo; a non-double counts as 0.
                                object o1 = data.RadekNabidky.Values.GetValueInfo("Mnozstvi").OriginalValue;
                                if (o1 is double)
                                {
                                    mnozstviProObjednani = (double)o1;
                                }

                                double zbyvajiciMnozstvi = 0;
                                // Something remains only when VybavitNabidku is off and the row
                                // orders less than the base: base 10 and Mnozstvi 6 leave 4, while
                                // Mnozstvi 12, or VybavitNabidku set, leave 0.
                                if(!data.VybavitNabidku && mnozstviProObjednani > 0)
                                {
                                    if (data.Mnozstvi < mnozstviProObjednani)
                                        zbyvajiciMnozstvi = mnozstviProObjednani - data.Mnozstvi;
                                }

                                // With nothing remaining, the remainder row is deleted and the
                                // RadekNabidky gets its base quantity back.
                                if (zbyvajiciMnozstvi == 0)
                                {
                                    if (data.NabidkaZbyva != null)
                                    {
                                        data.NabidkaZbyva.Delete();
                                        data.NabidkaZbyva = null;
                                    }
                                    data.RadekNabidky.Mnozstvi = mnozstviProObjednani;
                                }
                                else
                                {
                                    // Otherwise a remainder RadekNabidky in the same Nabidka is
                                    // created once and reused, with the linked row's fields copied
                                    // and Mnozstvi set to the remainder. Its Castka uses the row
                                    // amount formula including the "%" rule, so 4 × 50 with Sleva
                                    // 10 gives 180.00.
                                    if (data.NabidkaZbyva == null)
                                    {
                                        data.NabidkaZbyva = new RadekNabidky(data.Session);
                                        data.NabidkaZbyva.Nabidka = data.RadekNabidky.Nabidka;
                                    }
                                    data.NabidkaZbyva.CisloRadku = data.RadekNabidky.CisloRadku;
                                    data.NabidkaZbyva.Produkt = data.RadekNabidky.Produkt;
                                    data.NabidkaZbyva.Jednotka = data.RadekNabidky.Jednotka;
                                    data.NabidkaZbyva.Mnozstvi = zbyvajiciMnozstvi;
                                    data.NabidkaZbyva.Sleva = data.RadekNabidky.Sleva;
                                    data.NabidkaZbyva.Sleva2 = data.RadekNabidky.Sleva2;
                                    data.NabidkaZbyva.PevnaSleva = data.RadekNabidky.PevnaSleva;
                                    data.NabidkaZbyva.Cena = data.RadekNabidky.Cena;
                                    data.NabidkaZbyva.Castka = AXMath.Round((decimal)(data.NabidkaZbyva.Mnozstvi * (double)data.NabidkaZbyva.Cena * (100f - data.NabidkaZbyva.Sleva) / 100 * (100f - data.NabidkaZbyva.Sleva2) / 100), 2);
                                    if (data.NabidkaZbyva.Mnozstvi != 0 && data.NabidkaZbyva.Jednotka != null && data.NabidkaZbyva.Jednotka.Kod == "%")
                                    {
                                        data.NabidkaZbyva.Castka = AXMath.Round(data.NabidkaZbyva.Castka / 100, 2);
                                    }
                                    data.NabidkaZbyva.SkupinaDPH = data.RadekNabidky.SkupinaDPH;
                                    data.NabidkaZbyva.Text1 = data.RadekNabidky.Text1;
                                    data.NabidkaZbyva.Text2 = data.RadekNabidky.Text2;
                                    data.NabidkaZbyva.Poznamka = data.RadekNabidky.Poznamka;


                                    // The linked RadekNabidky is cut down to this row's Mnozstvi
                                    // and re-priced the same way, so the two rows together cover
                                    // the base: 6 plus 4 of 10.
                                    data.RadekNabidky.Mnozstvi = data.Mnozstvi;
                                    data.RadekNabidky.Castka = AXMath.Round((decimal)(data.RadekNabidky.Mnozstvi * (double)data.RadekNabidky.Cena * (100f - data.RadekNabidky.Sleva) / 100 * (100f - data.RadekNabidky.Sleva2) / 100), 2);
                                    if (data.RadekNabidky.Mnozstvi != 0 && data.RadekNabidky.Jednotka != null && data.RadekNabidky.Jednotka.Kod == "%")
                                    {
                                        data.RadekNabidky.Castka = AXMath.Round(data.RadekNabidky.Castka / 100, 2);
                                    }
                                }
                            }
                        }
                        // A row whose Ukol has FakturovatMnozstvi gets VyskladnitMnozstvi
                        // re-synced from ZpracovanoMnozstvi on each whole-row validation.
                        if (e.Error == null && data.Doklad != null && data.Ukol != null)
                        {
                            if (data.Ukol?.TypUkolu?.FakturovatMnozstvi == true)
                                data.VyskladnitMnozstvi = data.ZpracovanoMnozstvi;
                        }

                    }
                }

            }
        }

        /// <summary>
        /// WMS_MobilniSkladnik_2025
        /// </summary>
        /// <param name="data"></param>
        public void PriZmeneMobilnihoSkladniku(PozadavekNaProdukt data)
        {
            // Only open rows without DodanoRadek can get a VyskladnitMnozstvi; any other row, or
            // one whose MobilniSkladnik is off, gets null.
            if (!data.Uzavreno && data.DodanoRadek == null)
            {
                if (data.MobilniSkladnik)
                {
                    // A stock product uses KdispoziciNapoctene when it holds a value, otherwise
                    // the smaller of Skladem and PotvrzeneMnozstvi, so 3 in stock against 5
                    // confirmed gives 3. A non-stock product uses the absolute confirmed quantity,
                    // so −2 gives 2.
                    if (data.Produkt?.JeSkladovaPolozka ?? false)
                        data.VyskladnitMnozstvi = data.KdispoziciNapoctene ?? Math.Min(data.Skladem, data.PotvrzeneMnozstvi);
                    else
                        data.VyskladnitMnozstvi = Math.Abs(data.PotvrzeneMnozstvi);

                    if (data.Produkt?.JeSkladovaPolozka ?? false)
                    {
                        // For stock products a zero or negative quantity becomes null.
                        if (data.VyskladnitMnozstvi <= 0)
                        {
                            data.VyskladnitMnozstvi = null;
                        }
                    }
                }
                else
                {
                    data.VyskladnitMnozstvi = null;
                }
            }
            else
            {
                data.VyskladnitMnozstvi = null;
            }

            // When nothing is left to pick, MobilniSkladnik is switched off, so the flag stays set
            // only alongside a non-zero VyskladnitMnozstvi.
            if (data.VyskladnitMnozstvi == null || data.VyskladnitMnozstvi == 0)
            {
                data.MobilniSkladnik = false;
            }
        }

        /// <summary>
        /// Names of the row properties this rule lists for validation. Each get builds a new
        /// collection, so a caller that edits it does not change what later calls return.
        /// </summary>
        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get
            {
                System.Collections.ObjectModel.Collection<string> toValidate = new System.Collections.ObjectModel.Collection<string>()
                {
                    "Produkt", "Mnozstvi", "Pozadovano", "PotvrzeneMnozstvi", "Sleva", "Sleva2",
                    "DodanoRadek", "Stredisko", "Cinnost", "Zakazka", "CenaNaklad", "CenaVynos", "CastkaNaklad", "CastkaVynos", "SkupinaDPH", "Doklad", "Sklad",
                    "RezervaceMnozstvi", "Uzavreno", "RadekNabidky", "Serie", "VyskladnitMnozstvi", "MobilniSkladnik", "ZpracovanoMnozstvi"
                };
                return toValidate;
            }
        }
    }
}
