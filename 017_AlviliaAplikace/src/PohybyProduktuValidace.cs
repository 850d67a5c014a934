/*
 * Handles changes to PohybProduktu rows and validates them through the framework hooks OnChanged
 * and AfterSaved. The rows sit on documents such as Prijemka, Vydejka, DodaciList and Prevodka. On
 * PropertyChanged, OnChanged fills defaults from the document and its template, keeps running
 * stock-card totals in step through BLRezervace, and recomputes prices and amounts. It also
 * expands kits and bills of material into linked rows, and mirrors transfer issue rows onto their
 * receipt rows. On Validate with no property name, it checks the whole row and splits an attached
 * requirement. Because branches assign properties of the same or linked rows, one edit can cascade
 * into further handling. The only shared instance state is the ceny cache filled by
 * NactiSkladoveCeny and the potlacitPrepocetCastky flag.
 */
namespace Alvilia.Aplikace {
    using Torravio.Framework;
    using DevExpress.Xpo;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using static Torravio.Framework.SupervisorCore;

    /// <summary>
    /// Validation bound to PohybProduktu rows. One instance keeps the ceny cache and the flags
    /// below across the rows it handles, so what a caller sets on it affects every later row.
    /// </summary>
    [AXProxy(typeof(PohybProduktu))]
    public class PohybyProduktuValidace : Validace<PohybProduktu> {
        /// <summary>
        /// Set to true only while the Prijemka branch derives CenaVynos from an edited CastkaVynos.
        /// While it is true, the Mnozstvi/CenaVynos/Sleva branch skips recomputing CastkaVynos from
        /// CenaVynos. This stops the two values from overwriting each other and stops rounding from
        /// drifting back and forth.
        /// </summary>
        private bool potlacitPrepocetCastky = false;
        /// <summary>
        /// When true, typing a SerioveCislo that matches no existing Serie creates a new Serie
        /// straight away instead of asking through the Yes/No dialog. When false, answering No
        /// clears the typed number.
        /// </summary>
        public bool vytvoritSeriiBezDotaz = false;
        /// <summary>
        /// Price cache keyed by (product Oid, warehouse group Oid), mapping to that card's
        /// ZustatekCena. It stays null until NactiSkladoveCeny runs. While it is non-null,
        /// DoplnSKladovouCenu reads from it instead of querying, and a missing key counts the same
        /// as a zero price.
        /// </summary>
        Dictionary<(int, int), decimal> ceny = null;

        /// <summary>
        /// Runs after a save. It collects the product Oids of saved rows whose product is a stock
        /// item; a null product or a null flag counts as not a stock item. If any were found and
        /// the setting allows it, it hands them to the received-order state update. The method is
        /// async void, so the caller is not held until that update finishes.
        /// </summary>
        public override async void AfterSaved(IEnumerable<PohybProduktu> data, IEnumerable<IAXObject> allObjectsInTransaction) {
            base.AfterSaved(data, allObjectsInTransaction);

            // Holds one product Oid per matching row, so a product that appears on several rows
            // appears several times in the array.
            var skladskeObjednavky = data.Where(x => x.Produkt?.JeSkladovaPolozka??false).Select(x => x.Produkt.Oid).ToArray();
            if (skladskeObjednavky.Length>0 && SupervisorKlasikCore.Nastaveni.AktualizovatStavyObjednavekPoZmenachVDokladech) {
                await ObjednavkaDoslaValidace.AktualizujStavyObjenavekDoslych(skladskeObjednavky);
            }
        }

        /// <summary>
        /// Kit pricing switch used when no kit component has a non-zero KoeficientCeny. The base
        /// class returns false, so each component coefficient is its quantity times its last
        /// purchase price. A subclass returning true makes the coefficient come from the price list
        /// instead.
        /// </summary>
        protected virtual bool vypocetKoeficientuSadyPodleProdejniCeny { get { return false; } }

        public PohybyProduktuValidace(AXSpace dataSpace) : base(dataSpace) { }

        /// <summary>
        /// Works out how much of a requirement stays open after this row. Example: vybavit false,
        /// original confirmed 10, row quantity 4, other batches 2. The total supplied is 6, which
        /// is between 0 and 10, so it returns 4. It returns 0 when vybavit is true, when nothing
        /// was confirmed, when nothing was supplied, or when the supply reaches or exceeds the
        /// confirmed quantity.
        /// </summary>
        internal static double SpocitejZbyvajiciMnozstviPozadavku(bool vybavit, double puvodniPotvrzeneMnozstvi, double mnozstvi, double mnozstviDodanoJineSarze) {
            var celkemVybaveno = mnozstvi + mnozstviDodanoJineSarze;
            if (!vybavit && puvodniPotvrzeneMnozstvi > 0 && celkemVybaveno > 0 && celkemVybaveno < puvodniPotvrzeneMnozstvi) {
                return puvodniPotvrzeneMnozstvi - celkemVybaveno;
            }
            return 0;
        }

        /// <summary>
        /// True when this row and the quantities delivered on other batches add up to more than
        /// zero. For example, 0 and 0 gives false, and 3 and -1 gives true. The Validate branch
        /// uses this to decide whether to split a requirement at all.
        /// </summary>
        internal static bool MaKladneMnozstviProVybaveniPozadavku(double mnozstvi, double mnozstviDodanoJineSarze) {
            return (mnozstvi + mnozstviDodanoJineSarze) > 0;
        }

        /// <summary>
        /// Keeps a warehouse transfer pair equal. The receipt takes the issue quantity, then the
        /// issue's NaMnozstvi takes the receipt quantity. With this order all three values end up
        /// equal to the issue quantity. Reversing the two lines would copy the receipt's old
        /// quantity into NaMnozstvi.
        /// </summary>
        internal static void SynchronizujMnozstviSkladovehoPrevodu(PohybProduktu radekVydej, PohybProduktu radekPrijem) {
            radekPrijem.Mnozstvi = radekVydej.Mnozstvi;
            radekVydej.NaMnozstvi = radekPrijem.Mnozstvi;
        }


        /// <summary>
        /// Creates the receipt rows of a Výroba_rozborka transfer from bill-of-material items in
        /// Poradi order, then links each new receipt to the issue row through VazbaRadkuPrevodky.
        /// Line numbers continue after the highest receipt line that is not deleted. The links are
        /// added in a second loop, after all the rows exist.
        /// </summary>
        static void VytvorPrijmyRozborky(Prevodka prevodka, PohybProduktu vydej, IEnumerable<PolozkaKusovniku> polozky, Sklad skladPrijmu, DruhPohybuMaterialu dpPrijem) {
            var cisloRadkuPrijmu = prevodka.Prijmy.Where(x => !x.IsDeleted).Max(x => (int?)x.CisloRadku) ?? 0;
            List<PohybProduktu> noveRadkyPrijmu = new();
            foreach (var polozkaKusovniku in polozky.OrderBy(x => x.Poradi)) {
                var noveVydej = new PohybProduktu(vydej.Session) {
                    Strana = DruhPrijemVydejEnum.Příjem,
                };
                // The row joins prevodka.Prijmy before its fields are set, so every following
                // assignment happens on a row that already belongs to the transfer.
                prevodka.Prijmy.Add(noveVydej);
                noveVydej.CisloRadku = ++cisloRadkuPrijmu;
                noveVydej.DP = dpPrijem;
                noveVydej.Sklad = skladPrijmu;
                noveVydej.PevnaCenaNaklad = true;
                noveVydej.Produkt = polozkaKusovniku.Komponenta;
                // A zero MnozstviHrube or Pocet counts as 1. Example: MnozstviHrube 0.5, Pocet 0
                // and an issue quantity of 4 give 0.5 × 1 × 4 = 2 units received.
                noveVydej.Mnozstvi = (polozkaKusovniku.MnozstviHrube == 0 ? 1 : polozkaKusovniku.MnozstviHrube) * (polozkaKusovniku.Pocet == 0 ? 1 : polozkaKusovniku.Pocet) * vydej.Mnozstvi;
                noveRadkyPrijmu.Add(noveVydej);
            }
            foreach (var noveVydej in noveRadkyPrijmu) {
                vydej.VazbyVydejeNaPrijmy.Add(new VazbaRadkuPrevodky(vydej.Session) {
                    Vydej = vydej,
                    Prijem = noveVydej
                });
            }
        }

        /// <summary>
        /// Single entry point for every change on a row, dispatched on e.Reason: Save,
        /// BecomeEditable, PropertyChanged (a long chain of per-property branches) and Validate
        /// with no property name, plus RemoveProperty. Several branches can fire for the same
        /// property in the order written. Assignments inside them can start further changes, so
        /// moving a branch can change the result.
        /// </summary>
        public override void OnChanged(PohybProduktu data, IAXObjectChangedEventArgs e) {
            base.OnChanged(data, e);

            // When a row on a Vydejka for a ServisniZakazka is saved, the row takes the document
            // date. The assignment is bracketed by SuspendValidations/ResumeValidations so the
            // Datum change is not routed back through this validation.
            if (e.Reason == IAXObjectChangedReasonEnum.Save && data.Doklad is Vydejka && data.Zakazka is ServisniZakazka) {
                SuspendValidations();
                data.Datum = data.Doklad.Datum;
                ResumeValidations();
            }
 
            // When an existing row becomes editable, each of its values whose template variant is
            // Opakovat is written back into the document template. The new-row branch reads those
            // template values, so the next new row repeats what was last used.
            if (e.BecomeEditable && data.Doklad != null && !data.IsNew && data.Doklad.Sablona != null) {
                var sablona = data.Doklad.Sablona;
                if (data.Sklad != null && sablona.SkladVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                    sablona.SkladHodnota = data.Sklad;
                }
                if (data.DP != null && sablona.DPVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                    sablona.DPHodnota = data.DP;
                }
                // A zero quantity is not written back, so the template keeps the last non-zero
                // quantity.
                if (data.Mnozstvi != 0 && sablona.MnozstviVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                    sablona.MnozstviHodnota = data.Mnozstvi;
                }
                if (data.Stredisko != null && sablona.StrediskoVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                    sablona.StrediskoHodnota = data.Stredisko;
                }
                if (data.Cinnost != null && sablona.CinnostVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                    sablona.CinnostHodnota = data.Cinnost;
                }
                if (data.Zakazka != null && sablona.ZakazkaVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                    sablona.ZakazkaHodnota = data.Zakazka;
                }
            }

            // Opening an existing Prevodka issue row shows the target side from the first linked
            // receipt in the Na* fields. Validations are suspended so these assignments are not
            // mirrored back onto the same receipt by the transfer-sync branch, which copies
            // NaSklad, NaLokaci and the other Na* fields to the receipt.
            if (e.BecomeEditable && !data.IsNew && data.Doklad is Prevodka && data.Strana == DruhPrijemVydejEnum.Výdej) {
                SuspendValidations();
                var vazbaNaPrijmovyDoklad = data.VazbyVydejeNaPrijmy.FirstOrDefault()?.Prijem;
                if (vazbaNaPrijmovyDoklad != null) {
                    data.NaSklad = vazbaNaPrijmovyDoklad.Sklad;
                    data.NaLokaci = vazbaNaPrijmovyDoklad.Lokace;
                    data.NaProdukt = vazbaNaPrijmovyDoklad.Produkt;
                    data.NaSerii = vazbaNaPrijmovyDoklad.Serie;
                    data.NaMnozstvi = vazbaNaPrijmovyDoklad.Mnozstvi;
                }
                ResumeValidations();
            }


            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged) {
                // Any property change on the row forces the owning document to validate again.
                data.Doklad?.ForceObjectValidation();
                // The row has been detached from its document, so its links to rows on the other
                // side of a transfer, or to issues from a receipt, are undone here.
                if (e.PropertyName == "Doklad" && data.Doklad == null) {
                    //kdyz se odvazbi polozka od dokladu, tak jsou zrusene i vazby na vazbu pohybu - prijmovou/vydejovou stranu
                    if (e.OldValue is Prevodka) {
                        var oldDoklad = (Prevodka)e.OldValue;
                        // On a disassembly transfer, every receipt row that was generated from the
                        // issue is deleted together with its link. A copy of the link collection
                        // is iterated because the deletions act on it.
                        if(oldDoklad.DruhPrevodky == DruhPrevodkyEnum.Výroba_rozborka && data.Strana == DruhPrijemVydejEnum.Výdej) {
                            foreach(var vazba in data.VazbyVydejeNaPrijmy.ToList()) {
                                vazba.Prijem?.Delete();
                                vazba.Delete();
                            }    
                        } else if(data.Strana == DruhPrijemVydejEnum.Výdej) {
                            var vazba = data.VazbyVydejeNaPrijmy.FirstOrDefault();
                            if (vazba != null) {
                                var prijem = vazba.Prijem;
                                if(oldDoklad.DruhPrevodky == DruhPrevodkyEnum.Skladový_převod) { //u přemístění se příjmová strana vytváří automaticky
                                    if (prijem != null) {
                                        prijem.Delete();
                                    }
                                }
                                vazba.Delete();
                            }
                        }
                    } else if (e.OldValue is Prijemka && data.Strana == DruhPrijemVydejEnum.Příjem) {
                        // A receipt row taken off a Prijemka loses all its links to issue rows in
                        // one Session.Delete call.
                        if (data.VazbyPrijmuNaVydeje.Any()) {
                            data.Session.Delete(data.VazbyPrijmuNaVydeje);
                        }
                    }
                    // With detailed pairing on, invoice rows that still point at the old Prijemka
                    // for this product and exact quantity are unpaired. The VyfakturovanoRadek
                    // match narrows this to one row when it is set. Unpaired rows get the invoice
                    // number as their pairing key, so they can be matched again later.
                    if (data?.FakturaDosla != null) {
                        if (e.OldValue is Prijemka puvodniPrijemka) {
                            if (SupervisorKlasikCore.Nastaveni?.DetailniParovani ?? false) {
                                var faktura = data.FakturaDosla;
                                List<RadekFakturyDosle> radky = faktura.Radky.ToList();
                                if (data.VyfakturovanoRadek != null) {
                                    radky =  faktura.Radky.Where(x => x.Prijemka == puvodniPrijemka && x.Produkt == data.Produkt && x.Mnozstvi == data.Mnozstvi && data.VyfakturovanoRadek == x.This).ToList();
                                } else {
                                    radky = faktura.Radky.Where(x => x.Prijemka == puvodniPrijemka && x.Produkt == data.Produkt && x.Mnozstvi == data.Mnozstvi).ToList();
                                }
                                if (radky.Any()) {
                                    foreach (var rad in radky) {
                                        rad.Prijemka = null;
                                        rad.PrijatoRadek = null;
                                        rad.ParovaciKlic = $"{faktura.Cislo}";
                                    }
                                }
                            }
                        }

                    }
                    // Clean-up that depends on the document the row just left: kit rows,
                    // production-order requirements, then a recalculation of the old document.
                    if (e.OldValue is Doklad) {
                        var doklad = (Doklad)e.OldValue;
                        if (data.RadekSady != null) {
                            // A row whose RadekSady is itself is a kit header. Removing it asks
                            // once whether to delete its components. Yes deletes them, and No
                            // leaves them on the document detached from the kit.
                            if (data.RadekSady == data) {
                                var vymazat = SupervisorCore.ShowDialogMessage("Přejete si vymazat všechny položky sady?") == AXDialogResultEnum.OK;
                                foreach (var radek in doklad.PohybyProduktu.Where(x => x.RadekSady == data && x.RadekSady != x).ToList()) {
                                    if (vymazat) {
                                        radek.Delete();
                                    } else {
                                        radek.RadekSady = null;
                                    }

                                }
                            } else {
                                if (!data.RadekSady.IsDeleted) {
                                    // A removed component makes its header re-run its Mnozstvi
                                    // handling, which spreads the header price over the components
                                    // that remain.
                                    data.RadekSady.TriggerPropertyChanged(nameof(PohybProduktu.Mnozstvi));
                                }
                            }
                        }

                        // For a requirement from a VyrobniPrikaz, another row of the old document
                        // that points at the same requirement becomes its DodanoRadek. If no such
                        // row exists, the link is cleared and the order is revalidated.
                        if (data.Pozadavek != null && data.Pozadavek.Doklad is VyrobniPrikaz) {
                            var radekVyrobku = doklad.PohybyProduktu.Where(x => x.Pozadavek == data.Pozadavek).FirstOrDefault();
                            if (radekVyrobku == null) {
                                data.Pozadavek.DodanoRadek = null;
                                data.Pozadavek.Doklad?.ForceObjectValidation();
                            } else {
                                data.Pozadavek.DodanoRadek = radekVyrobku;
                            }
                        }

                        // The old document's totals and validation are refreshed after the row is
                        // gone.
                        doklad.PrepoctiDoklad();
                        doklad.ForceObjectValidation();
                    }
                }
                // A new row has just been put on a document, so defaults are filled. Template
                // values come first. The document's own non-null fields then overwrite them, so
                // the document wins over the template. The type-specific defaults below run last.
                if (e.PropertyName == "Doklad" && data.IsNew) {
                    if (data.Doklad != null) {
                        Doklad doklad = data.Doklad;
                        if (doklad.Sablona != null) {
                            // On a Prevodka only issue rows take template values here. Receipt
                            // rows get theirs from the Strana branch, using the template's NaSklad
                            // and DPPrijem fields.
                            if (!(data.Doklad is Prevodka) || data.Strana == DruhPrijemVydejEnum.Výdej) {
                                var sablonaDokladu = data.Doklad.Sablona;
                                if (sablonaDokladu.DPVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablonaDokladu.DPVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                                    data.DP = sablonaDokladu.DPHodnota;
                                }
                                if (sablonaDokladu.SkladVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablonaDokladu.SkladVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                                    data.Sklad = sablonaDokladu.SkladHodnota;
                                }
                                if (sablonaDokladu.MnozstviVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablonaDokladu.MnozstviVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                                    data.Mnozstvi = sablonaDokladu.MnozstviHodnota;
                                }
                                if (sablonaDokladu.StrediskoVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablonaDokladu.StrediskoVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                                    data.Stredisko = sablonaDokladu.StrediskoHodnota;
                                }
                                if (sablonaDokladu.CinnostVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablonaDokladu.CinnostVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                                    data.Cinnost = sablonaDokladu.CinnostHodnota;
                                }
                                // The template order is used only when the row has none yet. A
                                // non-null doklad.Zakazka below still replaces it.
                                if (data.Zakazka == null) {
                                    if (sablonaDokladu.ZakazkaVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablonaDokladu.ZakazkaVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                                        data.Zakazka = sablonaDokladu.ZakazkaHodnota;
                                    }
                                }
                            }
                        }
                        if (doklad.Zakazka != null) {
                            data.Zakazka = doklad.Zakazka;
                        }
                        if (doklad.Stroj != null) {
                            data.Stroj = doklad.Stroj;
                        }
                        if (doklad.Stredisko != null) {
                            data.Stredisko = doklad.Stredisko;
                        }
                        if (doklad.Cinnost != null) {
                            data.Cinnost = doklad.Cinnost;
                        }
                        if (doklad.Sklad != null) {
                            data.Sklad = doklad.Sklad;
                        }
                        if (doklad.Lokace != null) {
                            data.Lokace = doklad.Lokace;
                        }
                        // A transfer with a target location also sets the target warehouse, taken
                        // from that location's own warehouse.
                        if (doklad is Prevodka prevodka) {
                            if(prevodka.NaLokaci != null) {
                                data.NaSklad = prevodka.NaLokaci.Sklad;
                                data.NaLokaci = prevodka.NaLokaci;
                            }
                        }
                        // Rows on a non-stock document are marked as non-stock, which keeps them
                        // out of the stock-card updates further down.
                        if (doklad.NeskladovyDoklad) {
                            data.NeskladovyPohyb = true;
                        }
                    }

                    // A row on a DodaciList is an issue. Its DP falls back to the movement type
                    // whose Kod is "50". FirstOrDefault leaves DP null if no such record exists.
                    if (data.Doklad is DodaciList dodaci) {
                        data.Strana = DruhPrijemVydejEnum.Výdej;
                        var defaultDP = data.DP;
                        if (defaultDP == null) {
                            defaultDP = DataSpace.Session.Query<DruhPohybuMaterialu>().Where(x => x.Kod == "50").FirstOrDefault();
                        }

                        data.DP = defaultDP;
                        // A Prodejka-type DodaciList starts each row at quantity 1.
                        if (dodaci.Typ == TypDodacihoListuEnum.Prodejka) {
                            data.Mnozstvi = 1;
                        }
                        // The settings can mark new rows on a DodaciList as Vybavit from the
                        // start.
                        if (SupervisorKlasikCore.Nastaveni.DefaultVybavitNaDL) {
                            data.Vybavit = true;
                        }
                    }
                    // A row on a VykazPrace is an issue, and its DP falls back to the one with Kod
                    // "50", as on a DodaciList.
                    if (data.Doklad is VykazPrace) {
                        var vr = (VykazPrace)data.Doklad;
                        data.Strana = DruhPrijemVydejEnum.Výdej;
                        var defaultDP = data.DP;
                        if (defaultDP == null) {
                            defaultDP = DataSpace.Session.Query<DruhPohybuMaterialu>().Where(x => x.Kod == "50").FirstOrDefault();
                        }

                        data.DP = defaultDP;
                    }

                    if (data.Doklad is Vydejka vydejka) {
                        data.Strana = DruhPrijemVydejEnum.Výdej;
                        if (data.IsNew) {
                            // For a service order, a warranty repair sets AnoNe1. DP comes from a
                            // service template whose DP variant is Zadaná_hodnota. If DP is still
                            // empty, it comes from the KodDPVydejServis setting code when that
                            // code is not blank.
                            if (vydejka.Zakazka is ServisniZakazka) {
                                var zakazka = vydejka.Zakazka as ServisniZakazka;
                                if (zakazka.ZarucniOprava) {
                                    data.AnoNe1 = true;
                                }

                                var sablona = zakazka.Sablona as SablonaServisniZakazka;
                                if (sablona != null) {
                                    if (sablona.DPVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota) {
                                        data.DP = sablona.DPHodnota;
                                    }
                                }
                                if (data.DP == null) {
                                    var kodPDNastaveni = SupervisorKlasikCore.Nastaveni.KodDPVydejServis;
                                    if (!string.IsNullOrWhiteSpace(kodPDNastaveni)) {
                                        data.DP = DataSpace.Session.Query<DruhPohybuMaterialu>().Where(x => x.Kod == kodPDNastaveni).FirstOrDefault();
                                    }
                                }
                                // The template's warehouse is used only for the Zadaná_hodnota
                                // variant.
                                var sablonaSk = zakazka.Sablona as SablonaServisniZakazka;
                                if (sablonaSk != null) {
                                    if (sablonaSk.SkladVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota) {
                                        data.Sklad = sablona.SkladHodnota;
                                    }
                                }
                            }
                        }
                        // The issue's subject is copied onto the row whenever the Vydejka has one.
                        if (vydejka.Subjekt != null) {
                            data.Subjekt = vydejka.Subjekt;
                        }

                    }

                    // A row on a Prijemka is a receipt. Its DP falls back to Kod "10", and it
                    // inherits the Prijemka's received invoice.
                    if (data.Doklad is Prijemka) {
                        data.Strana = DruhPrijemVydejEnum.Příjem;

                        var defaultDP = data.DP;
                        if (defaultDP == null) {
                            defaultDP = DataSpace.Session.Query<DruhPohybuMaterialu>().Where(x => x.Kod == "10").FirstOrDefault();
                        }
                        data.DP = defaultDP;
                        if (((Prijemka)data.Doklad).FakturaDosla != null) {
                            data.FakturaDosla = ((Prijemka)data.Doklad).FakturaDosla;
                        }
                        if (SupervisorKlasikCore.Nastaveni.DefaultVybavitNaPR) {
                            data.Vybavit = true;
                        }
                    }
                }
                // Numbering happens when a new row on a document gets its Strana and has no number
                // yet: it takes the highest number on the same side plus one. On a Výroba transfer
                // both sides count by CisloRadkuVP. Example: receipts with CisloRadkuVP 1 and 2
                // give the new receipt CisloRadkuVP 3 and CisloRadku 3. Receipt rows on other
                // transfer kinds keep 0 here and so get 1.
                if (e.PropertyName == "Strana" && data.IsNew && !data.IsDeleted && data.Doklad != null && data.CisloRadku == 0) {
                    int cisloRadku = 0;
                    if (data.Doklad is Prevodka prevodka) {
                        if (prevodka.DruhPrevodky == DruhPrevodkyEnum.Výroba) {
                            if (data.Strana == DruhPrijemVydejEnum.Výdej) {
                                cisloRadku = prevodka.PohybyProduktu.Where(x => x.Strana == DruhPrijemVydejEnum.Výdej).Max(x => (int?)x.CisloRadkuVP) ?? 0;
                            }
                            if (data.Strana == DruhPrijemVydejEnum.Příjem) {
                                cisloRadku = prevodka.PohybyProduktu.Where(x => x.Strana == DruhPrijemVydejEnum.Příjem).Max(x => (int?)x.CisloRadkuVP) ?? 0;
                                data.CisloRadkuVP = cisloRadku + 1;
                            }
                        } else if (data.Strana == DruhPrijemVydejEnum.Výdej) {
                            if (data.Doklad.PohybyProduktu.Where(x => x.Strana == DruhPrijemVydejEnum.Výdej).Any()) {
                                cisloRadku = data.Doklad.PohybyProduktu.Where(x => x.Strana == data.Strana).Max(x => x.CisloRadku);
                            }
                        }
                    } else if (data.Doklad.PohybyProduktu.Count > 0) {
                        cisloRadku = data.Doklad.PohybyProduktu.Where(x => x.Strana == data.Strana).Max(x => x.CisloRadku);
                    }
                    // The renumbering is bracketed by ZastavVychoziRazeni/SpustVychoziRazeni on
                    // CisloRadku, the same pair this class puts around every line-number change.
                    DatovyObjekt.ZastavVychoziRazeni<PohybProduktu>(data.Session, nameof(PohybProduktu.CisloRadku));
                    data.CisloRadku = cisloRadku + 1;
                    DatovyObjekt.SpustVychoziRazeni<PohybProduktu>(data.Session, nameof(PohybProduktu.CisloRadku));
                }
                // Side-specific defaults for a new transfer row. For Výroba and Výroba_rozborka,
                // receipt rows use the template's NaSklad and DPPrijem values, and issue rows use
                // Sklad and DP, each when the variant is Zadaná_hodnota or Opakovat.
                if (e.PropertyName == "Strana" && data.IsNew && !data.IsDeleted && data.Doklad is Prevodka convert) {
                    if (convert.DruhPrevodky == DruhPrevodkyEnum.Výroba || convert.DruhPrevodky == DruhPrevodkyEnum.Výroba_rozborka) {
                        if (convert.Sablona is SablonaPrevodka sablona) {
                            if (data.Strana == DruhPrijemVydejEnum.Příjem) {
                                if (sablona.NaSkladVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.NaSkladVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                                    data.Sklad = sablona.NaSkladHodnota;
                                }
                                if (sablona.DPPrijemVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.DPPrijemVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                                    data.DP = sablona.DPPrijemHodnota;
                                }
                            }
                            if (data.Strana == DruhPrijemVydejEnum.Výdej) {
                                if (sablona.SkladVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.SkladVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                                    data.Sklad = sablona.SkladHodnota;
                                }
                                if (sablona.DPVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.DPVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                                    data.DP = sablona.DPHodnota;
                                }
                            }
                        }
                        // On disassembly, ?? keeps any value already set. Otherwise issue rows
                        // fall back to the transfer's ZeSkladu and DPVydej, then to the DP with
                        // Kod "80". Receipt rows fall back to NaSklad and DPPrijem, then to Kod
                        // "40".
                        if(convert.DruhPrevodky == DruhPrevodkyEnum.Výroba_rozborka) {
                            if (data.Strana == DruhPrijemVydejEnum.Výdej) {
                                data.Sklad = data.Sklad ?? convert.ZeSkladu;
                                data.DP = data.DP ?? convert.DPVydej ?? data.Session.Query<DruhPohybuMaterialu>().FirstOrDefault(x => x.Kod == "80");
                            } else {
                                data.Sklad = data.Sklad ?? convert.NaSklad;
                                data.DP = data.DP ?? convert.DPPrijem ?? data.Session.Query<DruhPohybuMaterialu>().FirstOrDefault(x => x.Kod == "40");
                            }

                        }
                    } else if (convert.DruhPrevodky == DruhPrevodkyEnum.Balení) {
                        // Packing transfers use the same template rules as production but have no
                        // further fallbacks.
                        if (convert.Sablona is SablonaPrevodka sablona) {
                            if (data.Strana == DruhPrijemVydejEnum.Příjem) {
                                if (sablona.NaSkladVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.NaSkladVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                                    data.Sklad = sablona.NaSkladHodnota;
                                }
                                if (sablona.DPPrijemVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.DPPrijemVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                                    data.DP = sablona.DPPrijemHodnota;
                                }
                            }
                            if (data.Strana == DruhPrijemVydejEnum.Výdej) {
                                if (sablona.SkladVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.SkladVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                                    data.Sklad = sablona.SkladHodnota;
                                }
                                if (sablona.DPVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.DPVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                                    data.DP = sablona.DPHodnota;
                                }
                            }
                        }
                    } else if (convert.DruhPrevodky == DruhPrevodkyEnum.Skladový_převod) {
                        // An issue row on a warehouse transfer copies the transfer's from/to
                        // warehouse and location when they are set. DPVydej is assigned even when
                        // it is null. A template DP with variant Zadaná_hodnota or Opakovat then
                        // overrides it.
                        if (data.Strana == DruhPrijemVydejEnum.Výdej) {
                            if(convert.ZeSkladu != null) {
                                data.Sklad = convert.ZeSkladu;
                            }
                            if(convert.ZLokace != null) {
                                data.Lokace = convert.ZLokace;
                            }
                            if (convert.NaSklad != null) {
                                data.NaSklad = convert.NaSklad;
                            }
                            if(convert.NaLokaci != null) {
                                data.NaLokaci = convert.NaLokaci;
                            }
                            data.DP = convert.DPVydej;
                            if (convert.Sablona is SablonaPrevodka sablona) {
                                if (sablona.DPVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.DPVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                                    data.DP = sablona.DPHodnota;
                                }
                            }
                        }

                    }
                }


                // New rows on a Vydejka take its ZeSkladu and NaSklad whenever Strana is set,
                // which can overwrite values filled earlier from the template.
                if (e.PropertyName == "Strana" && data.IsNew && !data.IsDeleted && data.Doklad is Vydejka vydejkaStrany) {
                    if (vydejkaStrany.ZeSkladu != null) {
                        data.Sklad = vydejkaStrany.ZeSkladu;
                    }
                    if (vydejkaStrany.NaSklad != null) {
                        data.NaSklad = vydejkaStrany.NaSklad;
                    }
                }


                // A change to the revenue amount or the VAT group refreshes the document totals,
                // unless the row is deleted.
                if (e.PropertyName == "CastkaVynos" || e.PropertyName == "SkupinaDPH") {
                    if (!data.IsDeleted) {
                        data.Doklad?.PrepoctiDoklad();
                    }
                }

                // A scanned barcode is resolved to a Produkt or a Serie. Any other kind of object,
                // or no match, leaves the row unchanged.
                if(e.PropertyName == "CarovyKod") {
                    if(!string.IsNullOrWhiteSpace(data.CarovyKod)) {
                        var objekt = CarovyKodObjektu.DejObjektPodleCarovehoKodu(data.Session, data.CarovyKod);
                        if (objekt is Produkt produkt) {
                            data.Produkt = produkt;
                        } else if (objekt is Serie serie) {
                            data.Serie = serie;
                        }
                    }
                }

                // Swapping the product moves this row's running stock-card figures from the old
                // product to the new one. Example: a row of 5 units costing 100 changed from
                // product A to product B gives card A -5/-100 and card B +5/+100. Only stock-item
                // products are touched. Nothing is done when the data space sets
                // NeaktualizujPrubezneNapoctoveKarty.
                if (e.PropertyName == "Produkt" && data.Sklad != null && !data.NeskladovyPohyb) {
                    var bdMnozstvi = data.Mnozstvi;
                    var bdCena = data.CastkaNaklad;
                    if(DatovyProstor?.NeaktualizujPrubezneNapoctoveKarty != true) {
                        var rezervace = BLRezervace.DejBLRezervaci(data);
                        if (e.OldValue is Produkt old) {
                            if (old.JeSkladovaPolozka) {
                                rezervace.AktualizujSkladovouKartu(old, data.Sklad, data.Strana, 0, -bdMnozstvi, -bdCena, 0);
                            }
                        }
                        if (e.NewValue is Produkt newProdukt) {
                            if (newProdukt.JeSkladovaPolozka) {
                                rezervace.AktualizujSkladovouKartu(newProdukt, data.Sklad, data.Strana, 0, bdMnozstvi, bdCena, 0);
                            }
                        }
                    }
                }

                // In a warehouse with locations, the new product's default location, or its
                // Vyrobce's, replaces the current location only when the row has none or still
                // holds the old product's default. A location picked by hand is kept. After a
                // Sklad change, OldValue is not a Produkt, so only an empty location is filled. A
                // warehouse without locations clears Lokace.
                if (e.PropertyName == "Produkt" || e.PropertyName == "Sklad") {
                    if (data.Sklad?.MaLokace ?? false) {
                        UlozneMisto vychoziLokace = null;
                        if (e.OldValue is Produkt oldProdukt) {
                            vychoziLokace = oldProdukt?.VychoziLokace ?? oldProdukt?.Vyrobce?.VychoziLokace;
                        }
                        var newLokace = data.Produkt?.VychoziLokace ?? data.Produkt?.Vyrobce?.VychoziLokace;
                        if (newLokace != null
                            && (data.Lokace == null || data.Lokace.Oid == vychoziLokace?.Oid)) {
                            data.Lokace = newLokace;
                        }
                        if (data.Lokace == null) {
                            if (data.Sklad?.VychoziUlozneMisto != null) {
                                data.Lokace = data.Sklad.VychoziUlozneMisto;
                            }
                        }
                    } else {
                        data.Lokace = null;
                    }
                }

                // Picking a location pulls its warehouse onto the row.
                if (e.PropertyName == "Lokace") {
                    if (data.Lokace?.Sklad != null) {
                        data.Sklad = data.Lokace.Sklad;
                    }
                }

                // Descriptive fields are copied from the product. A subject that is an Osoba gets
                // Zaruka. Any other subject, or none, gets ZarukaNaIco, falling back to Zaruka
                // when that is null.
                if (e.PropertyName == "Produkt") {
                    if (data.Produkt != null) {
                        data.Zaruka = data.Doklad?.Subjekt is Osoba ? data.Produkt.Zaruka : data.Produkt.ZarukaNaIco ?? data.Produkt.Zaruka;
                        data.Text1 = data.Produkt.Nazev;
                        data.Text2 = data.Produkt.Nazev2;
                        if (data.Produkt.Stredisko != null) {
                            data.Stredisko = data.Produkt.Stredisko;
                        }
                        if (data.Produkt.Cinnost != null) {
                            data.Cinnost = data.Produkt.Cinnost;
                        }
                        data.Jednotka = data.Produkt.Jednotka;

                        if (data.Produkt.PredmetPlneniDPH != null) {
                            data.PredmetPlneniDPH = data.Produkt.PredmetPlneniDPH;
                        }
                        // The EAN is filled only when no barcode was entered. Validations are
                        // suspended so the barcode branch does not look the product up again.
                        SuspendValidations();
                        if (data.CarovyKod == null) {
                            data.CarovyKod = data.Produkt.EAN;
                        }
                        ResumeValidations();
                        if (data.Doklad is DodaciList || data.Doklad is Vydejka) {
                            if (data.Produkt.JeDefiniceSady || data.RadekSady != null) {
                                // Changing a kit header to a different product asks whether to
                                // delete the old components or keep them detached, and the row
                                // stops being a header.
                                var stariSada = e.OldValue as Produkt;
                                if (stariSada != null && stariSada.Oid != data.Produkt.Oid) {
                                    var vymazat = SupervisorCore.ShowDialogMessage("Přejete si vymazat všechny položky sady?") == AXDialogResultEnum.OK;
                                    foreach (var radek in data.Doklad.PohybyProduktu.Where(x => x.RadekSady == data && x != data).ToList()) {
                                        if (vymazat) {
                                            radek.Delete();
                                        } else {
                                            radek.RadekSady = null;
                                        }

                                    }
                                    data.RadekSady = null;
                                }
                                if (data.Produkt.JeDefiniceSady && data.Pozadavek == null) {
                                    data.Doklad.PohybyProduktu.SuspendChangedEvents();
                                    DatovyObjekt.ZastavVychoziRazeni<PohybProduktu>(data.Session, nameof(PohybProduktu.CisloRadku));
                                    // If any component has a non-zero KoeficientCeny, all
                                    // components use their own coefficient, even zeros. Otherwise
                                    // the coefficient comes from the price list, when the virtual
                                    // switch is on, or from component quantity times last purchase
                                    // price. The Mnozstvi branch later uses these coefficients as
                                    // weights to split the header price.
                                    var podleProdejni = data.Produkt.PolozkyVSade.Any(x => x.KoeficientCeny != 0);
                                    var cisloRadku = data.Produkt.PolozkyVSade.Count + 1;
                                    foreach (var radek in data.Doklad.PohybyProduktu.Where(x => x.CisloRadku > data.CisloRadku).OrderBy(x => x.CisloRadku).ToList()) {
                                        radek.CisloRadku = data.CisloRadku + cisloRadku;
                                        cisloRadku++;
                                    }
                                    cisloRadku = 1;
                                    foreach (var polozkaSady in data.Produkt.PolozkyVSade.OrderBy(x => x.Poradi)) {
                                        if (polozkaSady.Polozka != null && !data.Doklad.PohybyProduktu.Any(x => x.RadekSady == data && x.Produkt?.Oid == polozkaSady.Polozka.Oid)) {
                                            var radek = new PohybProduktu(data.Session);
                                            radek.Doklad = data.Doklad;
                                            radek.RadekSady = data;
                                            radek.Produkt = polozkaSady.Polozka;
                                            radek.Sklad = data.Sklad;
                                            radek.Stredisko = data.Stredisko;
                                            radek.Cinnost = data.Cinnost;
                                            radek.Zakazka = data.Zakazka;

                                            decimal sleva;
                                            float procentSleva = 0;
                                            // Component quantity is the kit's per-unit quantity
                                            // times the header quantity. The Mnozstvi branch
                                            // rounds it to 3 decimals when the header quantity
                                            // changes.
                                            radek.Mnozstvi = polozkaSady.Mnozstvi * data.Mnozstvi;

                                            if (podleProdejni) {
                                                radek.KoeficientPolozkySady = polozkaSady.KoeficientCeny;
                                            } else if (vypocetKoeficientuSadyPodleProdejniCeny) {
                                                bool pevnaSleva;
                                                Cenik.NastavCenuASlevu(DataSpace.Session, radek.Produkt, data.Doklad.Cenik, data.Doklad.Datum, data.Doklad.PravniSubjekt, out sleva, ref procentSleva, out pevnaSleva, data.Doklad.JsouCenySDPH);
                                                radek.KoeficientPolozkySady = sleva;
                                            } else {
                                                // The ?? applies to the whole product, so a missing
                                                // Polozka or a null last purchase price gives a
                                                // coefficient of 0.
                                                radek.KoeficientPolozkySady = Convert.ToDecimal(polozkaSady.Mnozstvi) * polozkaSady.Polozka?.PosledniNakupCena ?? 0;
                                            }

                                            radek.CisloRadku = data.CisloRadku + cisloRadku;
                                            cisloRadku++;
                                        }
                                    }
                                    // A header refers to itself through RadekSady. Other branches
                                    // use this self-reference to tell a header (RadekSady ==
                                    // itself) from a component (RadekSady == another row).
                                    data.RadekSady = data;
                                    DatovyObjekt.SpustVychoziRazeni<PohybProduktu>(data.Session, nameof(PohybProduktu.CisloRadku));
                                    data.Doklad.PohybyProduktu.ResumeChangedEvents();
                                }
                            }
                        }
                        // Sales-type documents price the row from the price list. The discount
                        // starts from the document discount and is passed by ref, so the price
                        // list can replace it. When the data space's Logika is
                        // "vybaveniobjednavek", the existing price is left as it is.
                        if (data.Doklad is DodaciList || data.Doklad is Vydejka || data.Doklad is VykazPrace) {
                            decimal cena;
                            float sleva = data.Doklad.Sleva;
                            if (((DatovyProstor)DataSpace).Logika != "vybaveniobjednavek") {
                                bool pevnaSleva;
                                Cenik.NastavCenuASlevu(DataSpace.Session, data.Produkt, data.Doklad.Cenik, data.Doklad.Datum, data.Doklad.PravniSubjekt, out cena, ref sleva, out pevnaSleva, data.Doklad.JsouCenySDPH);
                                data.CenaVynos = cena;
                                data.Sleva = sleva;
                                data.PevnaSleva = pevnaSleva;
                            }

                            // A tax-point date before the year 2000 counts as unset, and today is
                            // used to pick the VAT group.
                            var datumplneni = data.Doklad.DUZP;
                            if (datumplneni.Year < 2000) {
                                datumplneni = DateTime.Today;
                            }
                            // Domestic or EU-registered documents look for the most recent VAT
                            // group valid on the tax-point date, offered for sale, with place
                            // Tuzemsko or Neurceno. Under SK legislation a VAT payer's product
                            // with a PredmetPlneniDPH switches to reverse charge. Elsewhere, from
                            // the year tested below, the second reduced rate is mapped to the
                            // reduced rate before matching.
                            if (data.Doklad.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || data.Doklad.MistoPlneni == MistoPlneniDPHEnum.Registrace_v_EU) {
                                var druhPoKorekci = data.Produkt.DruhSazbyDPH;
                                bool prenesenaDanovaPovinnost = data.Doklad.PrenesenaDanovaPovinnost;
                                if(SupervisorKlasikCore.Nastaveni.LegislativaZeme == "SK") {
                                    if (data.Doklad.PlatceDPH && data.Produkt.PredmetPlneniDPH != null) {
                                        prenesenaDanovaPovinnost = true;
                                        data.PredmetPlneniDPH = data.Produkt.PredmetPlneniDPH;
                                    }
                                } else {
                                    if (datumplneni.Year >= 2024 && druhPoKorekci == DruhSazbyDPHEnum.Druhá_snížená_Sazba) {
                                        druhPoKorekci = DruhSazbyDPHEnum.Snížená_sazba;
                                    }
                                }
                                                          
                                // A reverse-charge DodaciList under SK legislation matches any
                                // rate, and elsewhere the corrected rate is required. All other
                                // documents and cases use a non-reverse-charge group of the
                                // corrected rate. The query returns null when nothing matches.
                                if (data.Doklad is DodaciList && prenesenaDanovaPovinnost) {
                                    if(SupervisorKlasikCore.Nastaveni.LegislativaZeme == "SK") {
                                        data.SkupinaDPH = DataSpace.Session.Query<SkupinaDPH>()
                                        .Where(x => x.PlatnaOd <= datumplneni && x.PlatnaDo >= datumplneni && x.NabizetProProdej && x.JePrenesenaDanovaPovinnost && (x.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || x.MistoPlneni == MistoPlneniDPHEnum.Neurceno))
                                        .OrderByDescending(x => x.PlatnaOd)
                                        .FirstOrDefault();
                                    } else {
                                        data.SkupinaDPH = DataSpace.Session.Query<SkupinaDPH>()
                                        .Where(x => x.PlatnaOd <= datumplneni && x.PlatnaDo >= datumplneni && x.NabizetProProdej && x.DruhSazby == druhPoKorekci && x.JePrenesenaDanovaPovinnost && (x.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || x.MistoPlneni == MistoPlneniDPHEnum.Neurceno))
                                        .OrderByDescending(x => x.PlatnaOd)
                                        .FirstOrDefault();
                                    }
                                    
                                } else if (data.Doklad is DodaciList && !prenesenaDanovaPovinnost) {
                                    data.SkupinaDPH = DataSpace.Session.Query<SkupinaDPH>()
                                    .Where(x => x.PlatnaOd <= datumplneni && x.PlatnaDo >= datumplneni && x.NabizetProProdej && x.DruhSazby == druhPoKorekci && !x.JePrenesenaDanovaPovinnost && (x.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || x.MistoPlneni == MistoPlneniDPHEnum.Neurceno))
                                    .OrderByDescending(x => x.PlatnaOd)
                                    .FirstOrDefault();
                                } else {
                                    data.SkupinaDPH = DataSpace.Session.Query<SkupinaDPH>()
                                    .Where(x => x.PlatnaOd <= datumplneni && x.PlatnaDo >= datumplneni && x.NabizetProProdej && x.DruhSazby == druhPoKorekci && !x.JePrenesenaDanovaPovinnost && (x.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || x.MistoPlneni == MistoPlneniDPHEnum.Neurceno))
                                    .OrderByDescending(x => x.PlatnaOd)
                                    .FirstOrDefault();
                                }
                            } else if (data.Doklad.MistoPlneni == MistoPlneniDPHEnum.Registrace_v_EU) {
                                if (data.Doklad.RegistracekDPH != null) {
                                    var druh = data.Produkt.dejDruhSazbyZeme(data.Doklad.RegistracekDPH.Zeme);
                                    data.SkupinaDPH = DataSpace.Session.Query<SkupinaDPH>()
                                    .Where(x => x.PlatnaOd <= datumplneni && x.PlatnaDo >= datumplneni && x.NabizetProProdej && x.DruhSazby == druh && !x.JePrenesenaDanovaPovinnost && x.MistoPlneni == MistoPlneniDPHEnum.Registrace_v_EU && x.Zeme == data.Doklad.RegistracekDPH.Zeme)
                                    .OrderByDescending(x => x.PlatnaOd)
                                    .FirstOrDefault();
                                }
                            } else {
                                // Other places of supply get an exempt group for that place whose
                                // Zkratka contains "zboží" or "služba". "služba" is chosen when
                                // the product says so, or when it defers to its material group and
                                // data.Produkt.MS has SystemovyDruhProduktu Služba.
                                string textVeZkratce = "zboží";
                                if (data.Produkt?.DPHuDodaniMimoCR == DPHuDodaniMimoCR.Služba) {
                                    textVeZkratce = "služba";
                                } else if (data.Produkt?.DPHuDodaniMimoCR == DPHuDodaniMimoCR.Dle_Materiálové_skupiny) {
                                    if (data.Produkt?.MS?.SystemovyDruhProduktu == DruhProduktuEnum.Služba) {
                                        textVeZkratce = "služba";
                                    }
                                }
                                data.SkupinaDPH = DataSpace.Session.Query<SkupinaDPH>()
                                .Where(x => x.PlatnaOd <= datumplneni && x.PlatnaDo >= datumplneni && x.NabizetProProdej && x.DruhSazby == DruhSazbyDPHEnum.Osvobozeno && x.MistoPlneni == data.Doklad.MistoPlneni && x.Zkratka.Contains(textVeZkratce))
                                .OrderByDescending(x => x.PlatnaOd)
                                .FirstOrDefault();
                            }
                        }

                        // On a Prijemka or ObjednavkaVystavena, the unit price comes from the
                        // first source that gives one. First is another row of the same product on
                        // this document, when its price is above 0. Next is the document's price
                        // list, queried with no subject and without VAT. Next is the product's
                        // CenaNaklad. Last is the last purchase price, when the template's
                        // NabizetPosledniCenu is on.
                        if (data.Doklad is Prijemka || data.Doklad is ObjednavkaVystavena) {
                            decimal cenaNaklad = data.Doklad.PohybyProduktu.FirstOrDefault(x => x != data && x.Produkt != null && data.Produkt != null && x.Produkt.Oid == data.Produkt.Oid)?.CenaVynos ?? 0;
                            if (cenaNaklad > 0) {
                                data.CenaVynos = cenaNaklad;
                            } else if (data.Doklad.Cenik != null) {
                                decimal cena;
                                float sleva = data.Doklad.Sleva;
                                bool pevnaSleva;
                                Cenik.NastavCenuASlevu(DataSpace.Session, data.Produkt, data.Doklad.Cenik, data.Doklad.Datum, null, out cena, ref sleva, out pevnaSleva, false);
                                data.CenaVynos = cena;
                            } else if(data.Produkt.CenaNaklad != 0) {
                                data.CenaVynos = data.Produkt.CenaNaklad;
                            }else {
                                if(data?.Doklad?.Sablona is SablonaPrijemka sablona) {
                                    if (sablona.NabizetPosledniCenu) {
                                        data.CenaVynos = data.Produkt.PosledniNakupCena;
                                    }
                                }
                            }
                        }

                        // Serial-numbered products are forced to quantity 1, except on a Montáž
                        // transfer.
                        if (data.Produkt.DalsiCleneni == DalsiCleneniProduktu.Výrobní_čísla) {
                            if ((data.Doklad is Prevodka prevody)) {
                                if (prevody.DruhPrevodky != DruhPrevodkyEnum.Montáž) {
                                    data.Mnozstvi = 1;
                                } 
                            } else {
                                data.Mnozstvi = 1;
                            }
                            
                        }
                        // Non-stock products take a fixed cost price from the product, because
                        // they have no stock card to price from.
                        if (data.Produkt != null && !data.Produkt.JeSkladovaPolozka) {
                            data.CenaNaklad = data.Produkt.CenaNaklad;
                        }
                    }
                }

                if (e.PropertyName == "Produkt") {
                    data.ResetCachedValues(nameof(data.SpalneTeploProdukt));
                    // A configuration can exist only for a configurable product, so clearing the
                    // product or choosing a non-configurable one deletes it.
                    if (data.Produkt == null || !data.Produkt.Konfigurovat) {
                        data.Konfigurace?.Delete();
                        data.Konfigurace = null;
                    }

                    // A series belongs to one product, so it is dropped when the new product has
                    // no further breakdown or is a different product.
                    if (data.Serie != null && data.Produkt != null) {
                        if (data.Produkt.DalsiCleneni == DalsiCleneniProduktu.Žádné || data.Produkt != data.Serie.Produkt) {
                            data.Serie = null;
                        }
                    }
                }

                if (e.PropertyName == "Lokace" && data.Lokace != null) {
                    data.Sklad = data.Lokace.Sklad;
                }

                // A real change of series makes the product follow the series. Serial-numbered
                // items on issue documents move to the warehouse where the series is. A Prijemka
                // takes its requirement's warehouse. A LokaceOid above 0 loads that location; when
                // it is null, the comparison is false and nothing is loaded.
                if (e.PropertyName == "Serie" && e.OldValue != e.NewValue) {
                    if (data.Serie != null) {
                        if (data.Serie.Produkt != null) {
                            data.Produkt = data.Serie.Produkt;
                        }
                        if (data.Produkt.DalsiCleneni == DalsiCleneniProduktu.Výrobní_čísla && (data.Doklad is DodaciList || data.Doklad is Vydejka)) {
                            var sklad = data.Serie?.NaSklade;
                            if (sklad != null) {
                                data.Sklad = sklad;
                            }
                        } else if (data.Doklad is Prijemka) {
                            if (data.Pozadavek?.Sklad != null) {
                                data.Sklad = data.Pozadavek?.Sklad;
                            }
                        }

                        var lok = data.Serie?.LokaceOid;
                        if (lok > 0) {
                            data.Lokace = data.Session.GetObjectByKey<UlozneMisto>(lok);
                        }


                    }

                    // A configurable product with a series needs a Konfigurace. An existing one is
                    // kept only on a Prijemka and only while its configurator is for the same
                    // product; anywhere else it is deleted and rebuilt.
                    var nutnaKonfigurace = false;
                    if(data.Serie != null && data.Produkt != null && data.Produkt.Konfigurovat) {
                        nutnaKonfigurace = true;
                    }
                    if (data.Konfigurace != null) {
                        if (!(data.Doklad is Prijemka) || data.Konfigurace?.Konfigurator?.Produkt != data.Produkt) {
                            data.Konfigurace.Delete();
                            data.Konfigurace = null;
                        }
                    }

                    // The configuration's Strana follows the document type: issue on
                    // DodaciList/Vydejka, receipt on Prijemka, and the row's own Strana on
                    // Prevodka. Other document types get no new configuration.
                    if (nutnaKonfigurace) {
                        if (data.Konfigurace == null) {
                            if (data.Doklad is DodaciList || data.Doklad is Vydejka) {
                                data.Konfigurace = new Konfigurace(data.Session) {
                                    PohybProduktu = data,
                                    Strana = DruhPrijemVydejEnum.Výdej
                                };

                            } else if (data.Doklad is Prijemka) {
                                data.Konfigurace = new Konfigurace(data.Session) {
                                    PohybProduktu = data,
                                    Strana = DruhPrijemVydejEnum.Příjem
                                };

                            } else if (data.Doklad is Prevodka) {
                                data.Konfigurace = new Konfigurace(data.Session) {
                                    PohybProduktu = data,
                                    Strana = data.Strana
                                };
                            }
                        }

                        if (data.Konfigurace != null) {
                            if (data.Doklad is DodaciList || data.Doklad is Vydejka) {
                                data.Konfigurace.Strana = DruhPrijemVydejEnum.Výdej;
                            } else if (data.Doklad is Prijemka) {
                                data.Konfigurace.Strana = DruhPrijemVydejEnum.Příjem;
                            } else if (data.Doklad is Prevodka) {
                                data.Konfigurace.Strana = data.Strana;
                            }

                            data.Konfigurace.Konfigurator = data.Produkt.Konfigurator;
                            if(data.Serie != null) {
                                //Doplneni konfigurace z cerpadla na vydejku
                                if (data.Doklad is DodaciList || data.Doklad is Vydejka || (data.Doklad is Prevodka && ((Prevodka)data.Doklad).DruhPrevodky == DruhPrevodkyEnum.Skladový_převod && data.Strana == DruhPrijemVydejEnum.Výdej)) {
                                    List<PolozkaKonfigurace> vSouctu = new List<PolozkaKonfigurace>();
                                    foreach (var pohyb in data.Serie.Pohyby) {
                                        if (pohyb.Konfigurace != null) {
                                            if (pohyb.Doklad is Prijemka || (pohyb.Doklad is Prevodka && ((Prevodka)pohyb.Doklad).DruhPrevodky == DruhPrevodkyEnum.Montáž)) {
                                                foreach (var item in pohyb.Konfigurace.Polozky) {
                                                    vSouctu.Add(item);
                                                }
                                            }
                                        }
                                    }
                                    var soucet = vSouctu.GroupBy(x => x.Polozka.Oid).Select(x => new { polozka = x.FirstOrDefault().Polozka, mnozstvi = x.Sum(y => y.Mnozstvi) });
                                    var konfObjednavky = data.Serie.Pozadavky.Where(y => y.Doklad is ObjednavkaDosla).Select(x => x.Konfigurace).FirstOrDefault();
                                    foreach (var polozkaVeVydejce in soucet.Where(x => x.mnozstvi > 0)) {
                                        var p = new PolozkaKonfigurace(data.Session) {
                                            Polozka = polozkaVeVydejce.polozka,
                                            Mnozstvi = polozkaVeVydejce.mnozstvi
                                        };
                                        data.Konfigurace.Polozky.Add(p);
                                        if(konfObjednavky == null) {
                                            p.Cena = p.Polozka.Cena;
                                        } else {
                                            p.Cena = konfObjednavky.Polozky.Where(y => y.Polozka.Oid == p.Polozka.Oid).Select(y => y.Cena).FirstOrDefault();
                                        }
                                    }
                                }

                                //Doplneni polozek konfigurace z konfiguratoru na prijemce
                                if (data.Doklad is Prijemka && data.Konfigurace.Polozky.Any() == false) {
                                    // A Prijemka whose configuration is still empty gets its items
                                    // from the configurator.
                                    data.Konfigurace.DefinujPolozkyPodleKonfiguratoru();
                                }
                            }
                           
                      
                        }
                    }

                    // Whatever branch ran above, issue rows of serial-numbered series end up in
                    // the warehouse where the series currently is.
                    if (data.Serie?.Produkt != null && data.Serie.Produkt.DalsiCleneni == DalsiCleneniProduktu.Výrobní_čísla) {
                        if (data.Serie?.NaSklade != null && data.Strana == DruhPrijemVydejEnum.Výdej) {
                            data.Sklad = data.Serie?.NaSklade;
                        }
                    } 
                }

                if (e.PropertyName == "Produkt" || e.PropertyName == "Serie") {
                    // The machine comes from the series first, then from the product. A null on
                    // both leaves the current Stroj as it is.
                    var stroj = data.Serie?.Stroj ?? data.Produkt?.Stroj;
                    if(stroj != null) {
                        data.Stroj = stroj;
                    }
                }

                // A typed serial number is resolved for the current product. Other rows of the
                // same document are searched first, then the session query. When nothing matches,
                // a new Serie is created if vytvoritSeriiBezDotaz is set or the user answers Yes.
                // Otherwise the typed text is cleared.
                if (e.PropertyName == "SerioveCislo" && data.Doklad != null && data.Produkt != null && data.Serie == null && !string.IsNullOrWhiteSpace(data.SerioveCislo)) {
                    var serie = data.Doklad.PohybyProduktu.Where(x => x.Produkt.Oid == data.Produkt.Oid && x.SerioveCislo == data.SerioveCislo).FirstOrDefault()?.Serie;
                    if (serie == null) {
                        serie = data.Session.Query<Serie>().Where(x => x.Produkt.Oid == data.Produkt.Oid && x.Cislo == data.SerioveCislo).FirstOrDefault();
                    }
                    if (serie != null) {
                        data.Serie = serie;
                    } else {
                        if (vytvoritSeriiBezDotaz || SupervisorCore.ShowDialogMessage($"Založit novou sérii číslo {data.SerioveCislo} k produktu {data.Produkt.Kod}", "Založeni série", AXDialogButtons.YesNo, AXDialogIcons.Question) == AXDialogResultEnum.OK) {
                            var novaSerie = new Serie(data.Session);
                            novaSerie.Produkt = data.Produkt;
                            novaSerie.Cislo = data.SerioveCislo;
                            data.Serie = novaSerie;
                        } else {
                            data.SerioveCislo = "";
                        }
                    }
                }

                // Price and amount recalculation. On a row with zero quantity, a price or discount
                // edit does nothing, while a quantity change always recalculates.
                if (e.PropertyName == "Mnozstvi" || e.PropertyName == "CenaVynos" || e.PropertyName == "Sleva" || e.PropertyName == "Sleva2") {
                    if (!data.IsDeleted) {
                        data.ResetCachedValues(nameof(data.SpalneTeploProdukt));
                        if (data.Mnozstvi != 0 || e.PropertyName == "Mnozstvi") {
                            // For a kit header, component quantities are reset from the kit
                            // definition. The header total is then spread over the components in
                            // proportion to their coefficients. Example: header 2 × 100 = 200,
                            // with components A (coefficient 30) and B (coefficient 70), each of
                            // quantity 2. A gets unit price 30 × 200 / 100 / 2 = 30 and amount 60.
                            // B gets 70 and amount 140.
                            if (data.RadekSady != null && data.Produkt != null && data.Doklad != null && data.RadekSady == data) {
                                if (data.Produkt.PolozkyVSade.Where(x => x.Polozka != null).Any()) {
                                    e.SuspendValidations();
                                    decimal cur = new decimal();
                                    foreach (var polozkaSady in data.Produkt.PolozkyVSade.Where(x => x.Polozka != null)) {
                                        var radek = data.Doklad?.PohybyProduktu.Where(x => x.RadekSady == data && x.RadekSady != x && x.Produkt == polozkaSady.Polozka).FirstOrDefault();
                                        if (radek != null) {
                                            radek.Mnozstvi = AXMath.Round(data.Mnozstvi * polozkaSady.Mnozstvi, 3);
                                        }
                                    }
                                    foreach (var ppp in data.Doklad.PohybyProduktu.Where(x => x.RadekSady == data && x.RadekSady != x).ToList()) {
                                        cur += AXMath.Round(ppp.KoeficientPolozkySady, 2);
                                    }
                                    decimal danSoucet = AXMath.Round((decimal)data.Mnozstvi * data.CenaVynos, 2);
                                    decimal cenaSouhrn = 0;
                                    PohybProduktu changes = null;
                                    foreach (var radek in data.Doklad.PohybyProduktu.Where(x => x.RadekSady == data && x.RadekSady != x).ToList()) {
                                        if (radek.Mnozstvi != 0 && cur != 0) {
                                            // Components with zero quantity, or a zero coefficient
                                            // total, get zero amounts instead, which avoids
                                            // dividing by zero.
                                            radek.CenaVynos = AXMath.Round(radek.KoeficientPolozkySady * danSoucet / cur / Convert.ToDecimal(radek.Mnozstvi), 4);
                                            radek.Sleva = data.Sleva;
                                            radek.Sleva2 = data.Sleva2;

                                            radek.CastkaVynos = AXMath.Round(Convert.ToDecimal((decimal)radek.Mnozstvi * radek.CenaVynos * (100 - (decimal)radek.Sleva) / 100 * (100 - (decimal)radek.Sleva2) / 100), 2);

                                            cenaSouhrn += radek.CastkaVynos;
                                            radek.CastkaNaklad = AXMath.Round(Convert.ToDecimal((decimal)radek.Mnozstvi * radek.CenaNaklad), 2);
                                            changes = radek;
                                        } else {
                                            radek.CastkaNaklad = 0;
                                            radek.CastkaVynos = 0;
                                        }
                                    }
                                    // A rounding gap below 0.1 goes onto the last priced
                                    // component. Example: three equal coefficients and a header
                                    // total of 100 give 33.33 each, totalling 99.99, so the last
                                    // component's amount becomes 33.34.
                                    if (danSoucet != cenaSouhrn) {
                                        if (changes != null && Math.Abs(danSoucet - cenaSouhrn) < 0.1m) {
                                            changes.CastkaVynos += danSoucet - cenaSouhrn;
                                        }
                                    }
                                    e.ResumeValidations();
                                }

                                if (e.PropertyName == "Mnozstvi") {
                                    // A header's quantity change also raises a CastkaVynos change,
                                    // so the branches keyed on CastkaVynos run for it too.
                                    data.TriggerPropertyChanged(nameof(data.CastkaVynos));
                                }
                            } else {
                                e.SuspendValidations();
                                if (!potlacitPrepocetCastky) {
                                    // The amount is quantity × price × (100 − Sleva)/100 × (100 −
                                    // Sleva2)/100, rounded to 2 decimals. Example: 3 × 50 with
                                    // discounts 10 and 5 gives 150 × 0.9 × 0.95 = 128.25. For the
                                    // unit "%" it is divided by 100: quantity 10 at 200 gives
                                    // 2000, then 20. It is skipped while potlacitPrepocetCastky is
                                    // set.
                                    data.CastkaVynos = AXMath.Round(Convert.ToDecimal((decimal)data.Mnozstvi * data.CenaVynos * (100 - (decimal)data.Sleva) / 100 * (100 - (decimal)data.Sleva2) / 100), 2);
                                    if (data.Mnozstvi != 0 && data.Jednotka != null && data.Jednotka.Kod == "%") {
                                        data.CastkaVynos = AXMath.Round(data.CastkaVynos / 100, 2);
                                    }
                                }
                                e.ResumeValidations();
                                // A row on a service order also refreshes the order's totals.
                                if (data.Zakazka != null) {
                                    var pp = data.Zakazka as ServisniZakazka;
                                    if (pp != null) {
                                        pp.PrepoctiServisniZakazku();
                                        pp.TriggerPropertyChanged(nameof(pp.CastkaCelkem));
                                    }
                                }
                            }
                            data.Doklad?.PrepoctiDoklad();
                        }
                    }
                }

                if (data.Doklad is Prijemka) {
                    // On a Prijemka the unit price is derived from an edited amount, the reverse
                    // of the amount formula, rounded to 4 decimals. Example: 128.25 / 3 / 0.9 /
                    // 0.95 = 50. A discount of 100 would mean dividing by zero, so that case is
                    // excluded. The flag stops the resulting CenaVynos change from recomputing the
                    // amount.
                    if (e.PropertyName == "CastkaVynos" && data.Mnozstvi != 0 && data.Sleva != 100 && data.Sleva2 != 100 && !data.IsDeleted) {
                        potlacitPrepocetCastky = true;
                        data.CenaVynos = AXMath.Round(Convert.ToDecimal(data.CastkaVynos / (decimal)data.Mnozstvi * 100 / (100 - (decimal)data.Sleva) * 100 / (100 - (decimal)data.Sleva2)), 4);
                        potlacitPrepocetCastky = false;
                    }
                    if (e.PropertyName == "Mnozstvi" || e.PropertyName == "CastkaNaklad") {
                        if (data.Mnozstvi != 0 && !data.IsDeleted) {
                            // A receipt's cost price is derived from the entered total cost:
                            // CastkaNaklad / quantity, rounded to 3 decimals.
                            data.CenaNaklad = AXMath.Round(Convert.ToDecimal(data.CastkaNaklad / (decimal)data.Mnozstvi), 3);
                        }
                    }
                    if (e.PropertyName == "CenaNaklad") {
                        data.TriggerPropertyChanged(nameof(data.NovaProdejniMarze));
                    }
                } else {
                    if (e.PropertyName == "Mnozstvi" || e.PropertyName == "CenaNaklad") {
                        if (!data.IsDeleted) {
                            // Outside a Prijemka the direction is the other way: the total cost is
                            // quantity × cost price, rounded to 2 decimals, and then the document
                            // is recalculated.
                            data.CastkaNaklad = AXMath.Round(Convert.ToDecimal((decimal)data.Mnozstvi * data.CenaNaklad), 2);
                            data.Doklad?.PrepoctiDoklad();
                        }
                    }
                }


                if (data.Doklad != null) {
                    if (!data.IsDeleted && e.PropertyName == "Produkt" && data.Produkt != null) {

                        // A DodaciList fills a missing DP from its defaultDP or the Kod "50"
                        // record, and a missing warehouse from its defaultSklad.
                        if (data.Doklad is DodaciList) {
                            if (data.DP == null) {
                                var defaultDP = ((DodaciList)data.Doklad).defaultDP;
                                if (defaultDP == null) {
                                    defaultDP = DataSpace.Session.Query<DruhPohybuMaterialu>().Where(x => x.Kod == "50").FirstOrDefault();
                                }
                                data.DP = defaultDP;
                            }

                            if (data.Sklad == null) {
                                var defaultsklad = ((DodaciList)data.Doklad).defaultSklad;
                                data.Sklad = defaultsklad;
                            }
                            //doplneni recyklacniho poplatku na radek
                            var poplatek = data.Produkt.poplatek;
                            if (poplatek != null) {
                                var produkt = poplatek.Produkt;
                                if (produkt != null) {
                                    if (SupervisorKlasikCore.Nastaveni.RecyklacniPoplatekNaDLSamostatne) {
                                        data.Doklad.PohybyProduktu.SuspendChangedEvents();
                                        PohybProduktu novyRadek = null;
                                        var cisloRadkuPoplatku = data.CisloRadku + 1;
                                        var radekKandidata = data.Doklad.PohybyProduktu.FirstOrDefault(x => x.CisloRadku == cisloRadkuPoplatku);
                                        var produktKandidata = radekKandidata?.Produkt;
                                        if (produktKandidata != null && data.Session.Query<RecyklacniPoplatek>().Where(x => x.Produkt == produktKandidata).Any()) {
                                            novyRadek = radekKandidata;
                                        } else {
                                            foreach (var rad in data.Doklad.PohybyProduktu.Where(x => x.CisloRadku >= cisloRadkuPoplatku).ToList()) {
                                                rad.CisloRadku++;
                                            }
                                            novyRadek = new PohybProduktu(data.Session);
                                            novyRadek.Doklad = data.Doklad;
                                            novyRadek.CisloRadku = cisloRadkuPoplatku;
                                        }

                                        novyRadek.Produkt = produkt;
                                        novyRadek.Mnozstvi = data.Mnozstvi;
                                        novyRadek.CenaVynos = poplatek.Castka;
                                        data.Doklad.PohybyProduktu.ResumeChangedEvents();
                                    }
                                }

                            }

                        }

                        // A Prijemka fills a missing DP from its defaultDP or Kod "10", and a
                        // missing warehouse from its defaultSklad. The product's own warehouse is
                        // the last fallback for any document type.
                        if (data.Doklad is Prijemka) {
                            if (data.DP == null) {
                                var defaultDP = ((Prijemka)data.Doklad).defaultDP;
                                if (defaultDP == null) {
                                    defaultDP = DataSpace.Session.Query<DruhPohybuMaterialu>().Where(x => x.Kod == "10").FirstOrDefault();
                                }
                                data.DP = defaultDP;
                            }

                            if (data.Sklad == null) {
                                var defaultsklad = ((Prijemka)data.Doklad).defaultSklad;
                                data.Sklad = defaultsklad;
                            }
                        }
                        if (data.Sklad == null && data.Produkt.Sklad != null) {
                            data.Sklad = data.Produkt.Sklad;
                        }

                    }
                    // Edits to the warehouse, Stredisko, Cinnost or DP are written back into the
                    // document template when its variant is Opakovat. A warehouse with a
                    // VydejniMisto also sets the document's VydejniMisto.
                    if (e.PropertyName == "Sklad") {
                        var doklad = data.Doklad;
                        if (doklad.Sablona != null && doklad.Sablona.SkladVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                            doklad.Sablona.SkladHodnota = data.Sklad;
                        }
                        if (data.Sklad?.VydejniMisto != null) {
                            doklad.VydejniMisto = data.Sklad.VydejniMisto;
                        }
                    }

                    if (e.PropertyName == "Stredisko") {
                        var doklad = data.Doklad;
                        if (doklad.Sablona != null && doklad.Sablona.StrediskoVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                            doklad.Sablona.StrediskoHodnota = data.Stredisko;
                        }
                        // On a transfer, the Stredisko is also pushed to the linked receipt row.
                        if (doklad is Prevodka) {
                            var prijem = data.VazbaNaPrijmovyDoklad?.Prijem;
                            if (prijem != null) {
                                prijem.Stredisko = data.Stredisko;
                            }
                        }
                    }

                    if (e.PropertyName == "Cinnost") {
                        var doklad = data.Doklad;
                        if (doklad.Sablona != null && doklad.Sablona.CinnostVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                            doklad.Sablona.CinnostHodnota = data.Cinnost;
                        }
                    }
                    if (!data.IsDeleted && e.PropertyName == "DP") {
                        var doklad = data.Doklad;
                        if (doklad.Sablona != null && doklad.Sablona.DPVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                            doklad.Sablona.DPHodnota = data.DP;
                        }
                    }

                    if (e.PropertyName == "FakturaDosla") {
                        // The Prijemka keeps the received invoice at document level only while
                        // every row carries that same invoice. A single row with a different
                        // invoice clears it.
                        if (data.FakturaDosla != null && data.Doklad is Prijemka) {
                            var faktura = data.FakturaDosla;
                            var doklad = (Prijemka)data.Doklad;
                            if (doklad.FakturaDosla == null || data.FakturaDosla.Oid != doklad.FakturaDosla?.Oid) {
                                if (doklad.PohybyProduktu.Where(x => x.FakturaDosla != data.FakturaDosla).Count() > 0) {
                                    doklad.FakturaDosla = null;
                                } else {
                                    doklad.FakturaDosla = data.FakturaDosla;
                                }
                            }
                            // A pairing key is set only when the invoice has been posted, the
                            // receipt has not, the row is paired to an invoice row, and detailed
                            // pairing is on. In every other case it is cleared.
                            if (faktura.JeZuctovan && !doklad.JeZuctovan && data.VyfakturovanoRadek != null && (SupervisorKlasikCore.Nastaveni?.DetailniParovani ?? false)) {
                                data.ParovaciKlic = $"{faktura.Cislo}";
                            } else {
                                data.ParovaciKlic = null;
                            }
                        }
                    }
                    if (e.PropertyName == "FakturaDosla") {
                        // Clearing the invoice unpairs the invoice rows that point at this
                        // Prijemka. Detailed pairing matches product and exact quantity, and keeps
                        // the invoice number as their key. The simple mode, taken only when the
                        // setting is explicitly false, falls back to every row of this Prijemka
                        // and clears their key. An exception while writing is turned into an error
                        // text instead of being thrown.
                        if (data?.FakturaDosla == null) {
                            if (e.OldValue is FakturaDosla faktura) {
                                if (data.Doklad is Prijemka) {
                                    List<RadekFakturyDosle> radky = faktura.Radky.ToList();
                                    if (SupervisorKlasikCore.Nastaveni?.DetailniParovani ?? false) {
                                        if (data.VyfakturovanoRadek != null) {
                                            radky = faktura.Radky.Where(x => x.Prijemka == data.Doklad && x.Produkt == data.Produkt && x.Mnozstvi == data.Mnozstvi && data.VyfakturovanoRadek == x.This).ToList();
                                        } else {
                                            radky = faktura.Radky.Where(x => x.Prijemka == data.Doklad && x.Produkt == data.Produkt && x.Mnozstvi == data.Mnozstvi).ToList();
                                        }
                                        if (radky.Any()) {
                                            try {
                                                foreach (var rad in radky) {
                                                    rad.Prijemka = null;
                                                    rad.ParovaciKlic = $"{faktura.Cislo}";
                                                }
                                            } catch (Exception) {
                                                e.Error = "Neni zablokována faktura";
                                            }
                                        }
                                    }
                                    if(SupervisorKlasikCore.Nastaveni?.DetailniParovani == false) {
                                        if (data.VyfakturovanoRadek != null) {
                                            radky = faktura.Radky.Where(x => x.Prijemka == data.Doklad && x.Produkt == data.Produkt && x.Mnozstvi == data.Mnozstvi && data.VyfakturovanoRadek == x.This).ToList();
                                        } else {
                                            radky = faktura.Radky.Where(x => x.Prijemka == data.Doklad && x.Produkt == data.Produkt && x.Mnozstvi == data.Mnozstvi).ToList();
                                        }
                                        if (!radky.Any()) {
                                            radky = faktura.Radky.Where(x => x.Prijemka == data.Doklad).ToList();
                                        }
                                        if (radky.Any()) {
                                            try {
                                                foreach (var rad in radky) {
                                                    rad.Prijemka = null;
                                                    rad.ParovaciKlic = null;
                                                }
                                            } catch (Exception) {
                                                e.Error = "Neni zablokována faktura";
                                            }
                                        }
                                    }
                                    if (data.ParovaciKlic != null) {
                                        data.ParovaciKlic = null;
                                    }
                                    if (data.VyfakturovanoRadek != null) {
                                        data.VyfakturovanoRadek = null;
                                    }
                                }
                            }
                        }
                    }
                }
                // A quantity edit moves the stock card by the difference. Example: 5 changed to 8
                // adds +3 to the card.
                if (e.PropertyName == "Mnozstvi" && data.Produkt != null && data.Sklad != null && data.Produkt.JeSkladovaPolozka && !data.NeskladovyPohyb) {
                    if (DatovyProstor?.NeaktualizujPrubezneNapoctoveKarty  != true) {
                        var bdMnozstvi = 0.0;
                        if (e.OldValue is double && !data.NeskladovyPohyb) {
                            bdMnozstvi -= (double)e.OldValue;
                        }
                        if (e.NewValue is double) {
                            bdMnozstvi += (double)e.NewValue;
                        }
                        BLRezervace.DejBLRezervaci(data).AktualizujSkladovouKartu(data.Produkt, data.Sklad, data.Strana, 0, bdMnozstvi, 0, 0);
                    }
                }

                // A total-cost edit moves the card's value by new minus old. A value that is not
                // decimal counts as 0.
                if (e.PropertyName == "CastkaNaklad" && data.Produkt != null && data.Sklad != null && data.Produkt.JeSkladovaPolozka && !data.NeskladovyPohyb) {
                    if (DatovyProstor?.NeaktualizujPrubezneNapoctoveKarty != true) {
                        decimal bdCena = 0;
                        if (e.OldValue is decimal) {
                            bdCena -= (decimal)e.OldValue;
                        } 
                        if(e.NewValue is decimal) {
                            bdCena += (decimal)e.NewValue;
                        }
                        BLRezervace.DejBLRezervaci(data).AktualizujSkladovouKartu(data.Produkt, data.Sklad, data.Strana, 0, 0, bdCena, 0);
                    }
                }

                // Switching NeskladovyPohyb on takes this row's quantity and cost off the card
                // (factor −1). Switching it off puts them back (factor +1).
                if (e.PropertyName == "NeskladovyPohyb" && (data.Produkt?.JeSkladovaPolozka ?? false) && data.Sklad != null) {
                    if (e.OldValue is bool oldValue) {
                        if (e.NewValue is bool newValue) {
                            if (oldValue != newValue) {
                                if (DatovyProstor?.NeaktualizujPrubezneNapoctoveKarty != true) {
                                    double soucinnost = newValue ? -1 : 1;
                                    BLRezervace.DejBLRezervaci(data).AktualizujSkladovouKartu(data.Produkt, data.Sklad, data.Strana, 0, soucinnost * data.Mnozstvi, Convert.ToDecimal(soucinnost) * data.CastkaNaklad, 0);
                                }
                            }
                        }
                    }
                }

                // Moving a stock row to another warehouse moves its quantity and cost between the
                // two warehouses' cards through the document's Rezervace. The warehouse is also
                // written back into the template when its variant is Opakovat.
                if (e.PropertyName == "Sklad" && data.Doklad != null &&  data.Produkt != null && data.Produkt.JeSkladovaPolozka && !data.NeskladovyPohyb) {
                    var bdMnozstvi = data.Mnozstvi;
                    var bdCena = data.CastkaNaklad;
                    if (data.Produkt != null) {
                        if(DatovyProstor?.NeaktualizujPrubezneNapoctoveKarty != true) {
                            if (e.OldValue is Sklad) {
                                data.Doklad?.Rezervace.AktualizujSkladovouKartu(data.Produkt, (Sklad)e.OldValue, data.Strana, 0, -bdMnozstvi, -bdCena, 0);
                            }
                            if (e.NewValue is Sklad) {
                                data.Doklad?.Rezervace.AktualizujSkladovouKartu(data.Produkt, (Sklad)e.NewValue, data.Strana, 0, bdMnozstvi, bdCena, 0);
                            }
                        }
                    }
                    var doklad = data.Doklad;
                    if (doklad.Sablona != null && doklad.Sablona.SkladVarianta == VariantaDoplneniZSablonyEnum.Opakovat) {
                        doklad.Sablona.SkladHodnota = data.Sklad;
                    }
                }
                // Issue documents, and transfer issues without a fixed cost, fill the cost price
                // from stock. Products that are null or stock items are included; non-stock
                // products keep the cost set from the product.
                if (e.PropertyName == "Produkt" || e.PropertyName == "Sklad" || e.PropertyName == "Serie") {
                    if (data.Produkt == null || data.Produkt.JeSkladovaPolozka) {
                        if ((data.Doklad is DodaciList || data.Doklad is Vydejka) || (data.Doklad is Prevodka && data.Strana == DruhPrijemVydejEnum.Výdej && !data.PevnaCenaNaklad)) {
                            DoplnSKladovouCenu(data);
                        }
                    }
                }

                // Excise is recalculated only when the settings have a rate for either excise
                // type.
                if (e.PropertyName == "Produkt" || e.PropertyName == "Mnozstvi" || e.PropertyName == "DP") {
                    if(SupervisorKlasikCore.Nastaveni.SazbaSpotrebniDaneLih > 0 || SupervisorKlasikCore.Nastaveni.SazbaDaneZPevnychPaliv > 0) {
                        data.PrepoctiSPotrebniDan();
                    }
                }

                // Linking the row to a requirement makes it the requirement's DodanoRadek, and
                // unlinking clears that. The requirement's document is revalidated either way. A
                // failure while writing is reported as an error instead of being thrown.
                if (e.PropertyName == "Pozadavek") {

                    if (data.Pozadavek == null) {
                        if (e.OldValue is PozadavekNaProdukt) {
                            var pozadavek = (PozadavekNaProdukt)e.OldValue;
                            pozadavek.DodanoRadek = null;
                            pozadavek.Doklad?.ForceObjectValidation();
                        }
                    } else {
                        try {
                            if (data.Pozadavek.Doklad != null) {
                                data.Pozadavek.DodanoRadek = data;
                                data.Pozadavek.Doklad?.ForceObjectValidation();
                            }
                        } catch (Exception) {
                            e.Error = "Neni zablokovan pozadavek";
                        }
                    }
                }
                // Clearing the paired invoice row unpairs it, revalidates the invoice and drops
                // the row's invoice. Setting it with detailed pairing on points the invoice row
                // back at this row and its Prijemka. A Doklad that is not a Prijemka makes the
                // cast throw, and the catch turns that into the error text.
                if (e.PropertyName == "VyfakturovanoRadek") {
                    if (data.VyfakturovanoRadek == null) {
                        if (e.OldValue is RadekFakturyDosle) {
                            var radek = (RadekFakturyDosle)e.OldValue;
                            radek.PrijatoRadek = null;
                            radek.Prijemka = null;
                            radek.Faktura?.ForceObjectValidation();
                            if(data.FakturaDosla != null) {
                                data.FakturaDosla = null;
                            }
                        }
                    } else {

                        if (SupervisorKlasikCore.Nastaveni?.DetailniParovani ?? false) {
                            try {
                                if (data.VyfakturovanoRadek.Faktura != null) {
                                    data.VyfakturovanoRadek.PrijatoRadek = data;
                                    data.VyfakturovanoRadek.Prijemka = (Prijemka)data.Doklad;
                                    data.VyfakturovanoRadek.Faktura?.ForceObjectValidation();
                                }
                            } catch (Exception) {
                                e.Error = "Neni zablokována faktura";
                            }
                        }
                    }
                }

                if (data.Doklad is Prevodka) {
                    var doklad = (Prevodka)data.Doklad;
                    // In a Montáž transfer, any cost change on an issue row sets the first
                    // receipt's cost to the sum of all issue costs.
                    if (doklad.DruhPrevodky == DruhPrevodkyEnum.Montáž) {
                        if(!data.IsDeleted && data.Strana == DruhPrijemVydejEnum.Výdej && e.PropertyName == "CastkaNaklad") {
                            var prijem = doklad.Prijmy.FirstOrDefault();
                            if(prijem != null) {
                                prijem.CastkaNaklad = doklad.Vydaje.Sum(x => x.CastkaNaklad);
                            }
                        }
                    }
                    if (doklad.DruhPrevodky == DruhPrevodkyEnum.Výroba_rozborka) {
                        if (!data.IsDeleted && data.Strana == DruhPrijemVydejEnum.Výdej) {
                            // A disassembly issue row gets a fixed cost once its product is set.
                            // The stock-price branch above has already run for this same event.
                            if(e.PropertyName == "Produkt" && !data.PevnaCenaNaklad) {
                                data.PevnaCenaNaklad = true;
                            }
                            if (e.PropertyName == "Produkt" || e.PropertyName == "Mnozstvi") {
                                var prodZmenaPuvodni = e.PropertyName == "Produkt";
                                var startMnozstvi = e.OldValue is double ? (double)e.OldValue : (double)0;
                                // Receipts are rebuilt when the product changed or either the old
                                // or new quantity is not positive. Otherwise they are scaled: an
                                // old quantity of 2 and a new one of 6 multiply each linked
                                // receipt quantity by 3.
                                if (prodZmenaPuvodni || data.Mnozstvi <= 0 || startMnozstvi <= 0) {
                                    //vymaz
                                    foreach (var vazba in data.VazbyVydejeNaPrijmy.ToList()) {
                                        vazba.Prijem?.Delete();
                                        vazba.Delete();
                                    }
                                } else {
                                    //korektura
                                    foreach (var vazbaVydej in data.VazbyVydejeNaPrijmy.Where(x => x.Prijem != null && !x.Prijem.IsDeleted)) {
                                        vazbaVydej.Prijem.Mnozstvi = vazbaVydej.Prijem.Mnozstvi * (data.Mnozstvi / startMnozstvi);
                                    }
                                }
                                // A positive issue with no live links gets fresh receipts from the
                                // product's first kusovnik. A missing kusovnik, an empty one, or
                                // an item without a Komponenta reports an error instead.
                                if(data.Produkt != null && data.Mnozstvi > 0) {
                                    if (!data.VazbyVydejeNaPrijmy.Any(x => !x.IsDeleted)) {
                                        //novy
                                        var kusovnik = data.Produkt.Kusovniky.FirstOrDefault()?.Kusovnik;
                                        if (kusovnik == null || !kusovnik.PolozkyKusovniku.Any()) {
                                            e.Error = $"Produkt {data.Produkt} nemá položky kusovníku pro rozborku.";
                                        } else {
                                            var sablona = doklad.Sablona as SablonaPrevodka;
                                            // The receipt warehouse comes from the template's
                                            // NaSklad value when its variant is Zadaná_hodnota or
                                            // Opakovat, else the transfer's NaSklad, else the
                                            // issue row's own warehouse. DP follows the same
                                            // pattern, ending with Kod "40".
                                            var skaldPrijmu = (sablona?.NaSkladVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona?.NaSkladVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                                                            ? sablona.NaSkladHodnota 
                                                            : doklad.NaSklad ?? data.Sklad;
                                            var dpPrijmu = (sablona?.DPPrijemVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona?.DPPrijemVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                                                            ? sablona.DPPrijemHodnota
                                                            : doklad.DPPrijem ?? data.Session.Query<DruhPohybuMaterialu>().FirstOrDefault(x => x.Kod == "40");
                                            var polozky = kusovnik.PolozkyKusovniku.OrderBy(x => x.Poradi).ToList();
                                            if (polozky.Any(x => x.Komponenta == null)) {
                                                e.Error = $"Kusovník {kusovnik} obsahuje položku bez komponenty.";
                                            } else {
                                                VytvorPrijmyRozborky(doklad, data, polozky, skaldPrijmu, dpPrijmu);
                                            }
                                        }
                                    }
                                }

                                doklad.PrepoctiDoklad();
                            } else if(e.PropertyName == "CastkaNaklad") {
                                doklad.PrepoctiDoklad();
                            }
                        }
                    }
                    if (doklad.DruhPrevodky == DruhPrevodkyEnum.Výroba) {
                        // A production receipt row drives its issue rows from its kusovnik, unless
                        // the transfer has ProduktyBezKusovniku set. podleMnozstvi deletes the
                        // existing issues, korekce scales them, and purge creates or updates them
                        // from the kusovnik.
                        if ((e.PropertyName == "Produkt" || e.PropertyName == "Mnozstvi") && data.Strana == DruhPrijemVydejEnum.Příjem && !doklad.ProduktyBezKusovniku) {
                            bool podleMnozstvi = false;
                            bool purge = true;
                            bool korekce = false;
                            double pomer = 0;
                            // Changing from product A to B deletes the old issues and rebuilds
                            // them. Setting a first product or clearing the old one keeps matching
                            // issues and updates them. Setting the same product again does
                            // nothing. Clearing the product deletes the issues with no rebuild.
                            // Rebuilding needs a non-zero quantity unless the virtual override
                            // allows zero.
                            if (e.PropertyName == "Produkt") {
                                if (data.Produkt != null) {
                                    var oldProdukt = e.OldValue as Produkt;
                                    if (oldProdukt == null || oldProdukt == data.Produkt) {
                                    } else {
                                        podleMnozstvi = true;
                                    }
                                } else {
                                    podleMnozstvi = true;
                                }

                                if (data.Mnozstvi != 0 || KomponenetyDleKusovnikuIProNuloveMnozstvi) {
                                    var oldProdukt = e.OldValue as Produkt;
                                    if (oldProdukt == null || oldProdukt != data.Produkt) {
                                    } else {
                                        purge = false;
                                    }
                                } else {
                                    purge = false;
                                }

                            } else
                            if (e.OldValue is double) {
                                var oldmnozstvi = (double)e.OldValue;
                                if (oldmnozstvi == 0) {
                                    if (!KomponenetyDleKusovnikuIProNuloveMnozstvi) {
                                        podleMnozstvi = true;
                                    }
                                } else {
                                    korekce = true;
                                    pomer = data.Mnozstvi / oldmnozstvi;
                                }
                            } else {
                                podleMnozstvi = true;
                            }
                            if (podleMnozstvi) {
                                foreach (var vazba in data.VazbyPrijmuNaVydeje.ToList()) {
                                    vazba.Vydej?.Delete();
                                    vazba.Delete();
                                }
                            }
                            if (korekce) {
                                foreach (var vazba in data.VazbyPrijmuNaVydeje) {
                                    if (vazba.Vydej != null) {
                                        vazba.Vydej.Mnozstvi = vazba.Vydej.Mnozstvi * pomer;
                                    }
                                }
                            } else if (data.Produkt != null && purge) {
                                var kusovnik = data.Produkt.Kusovniky.FirstOrDefault()?.Kusovnik;
                                if (kusovnik == null) {
                                    e.Error = string.Format("Produkt {0} nemá kusovník", data.Produkt);
                                } else {
                                    // The kusovnik's Stredisko and Cinnost, when set, replace the
                                    // receipt row's values.
                                    if (kusovnik.Stredisko != null) {
                                        data.Stredisko = kusovnik.Stredisko;
                                    }
                                    if (kusovnik.Cinnost != null) {
                                        data.Cinnost = kusovnik.Cinnost;
                                    }
                                    int cisloRadku = 0;
                                    DatovyObjekt.ZastavVychoziRazeni<PohybProduktu>(data.Session, nameof(PohybProduktu.CisloRadku));
                                    foreach (var pk in kusovnik.PolozkyKusovniku) {
                                        cisloRadku++;
                                        PohybProduktu noveVydej = null;
                                        // Unless old issues were just deleted, an issue of the
                                        // same component product is reused. Otherwise a new issue
                                        // is created and linked to this receipt.
                                        if (!podleMnozstvi) {
                                            noveVydej = doklad.Vydaje.FirstOrDefault(x => x.Produkt.Oid == pk.Komponenta.Oid);
                                        }
                                        if (noveVydej == null) {
                                            noveVydej = new PohybProduktu(data.Session) {
                                                Strana = DruhPrijemVydejEnum.Výdej,
                                            };
                                            data.VazbyPrijmuNaVydeje.Add(new VazbaRadkuPrevodky(data.Session) {
                                                Prijem = data,
                                                Vydej = noveVydej
                                            });
                                            doklad.Vydaje.Add(noveVydej);
                                            noveVydej.Produkt = pk.Komponenta;
                                        }
                                        // Every generated issue takes the receipt row's line
                                        // number. Its quantity follows the same rule as
                                        // disassembly: MnozstviHrube and Pocet of 0 count as 1,
                                        // times the receipt quantity.
                                        noveVydej.CisloRadku = data.CisloRadku;
                                        noveVydej.Mnozstvi = (pk.MnozstviHrube == 0 ? 1 : pk.MnozstviHrube) * (pk.Pocet == 0 ? 1 : pk.Pocet) * data.Mnozstvi;
                                    }
                                    DatovyObjekt.SpustVychoziRazeni<PohybProduktu>(data.Session, nameof(PohybProduktu.CisloRadku));
                                }
                            }

                            doklad.PrepoctiDoklad();
                        }
                    }
                }

                if (data.Doklad is Prevodka) {
                    var doklad = (Prevodka)data.Doklad;
                    if (doklad.DruhPrevodky == DruhPrevodkyEnum.Skladový_převod) {
                        // For a warehouse transfer, any change on a live issue row except Doklad
                        // makes sure a receipt row exists, creating one if needed. The changed
                        // field is then mirrored onto the receipt. Na* fields map to the receipt's
                        // own fields, Produkt goes to NaProdukt, and quantity is synced through
                        // SynchronizujMnozstviSkladovehoPrevodu.
                        if (data.Strana == DruhPrijemVydejEnum.Výdej && !data.IsDeleted && e.PropertyName != "Doklad") {
                            var radekPrijem = DejPrimovyRadekKVydajovemUPrevodky(data);

                            if (radekPrijem != null) {
                                if (e.PropertyName == "DP") {
                                    var kodPD = data.DP?.Kod;
                                    if (!string.IsNullOrEmpty(kodPD)) {
                                        // The receipt's DP is found by replacing the first
                                        // character of the issue DP code with "4". Example: Kod
                                        // "57" looks up "47". No match leaves the receipt DP null.
                                        kodPD = $"4{kodPD.Substring(1)}";
                                        radekPrijem.DP = data.Session.Query<DruhPohybuMaterialu>().Where(x => x.Kod == kodPD).FirstOrDefault();
                                    }
                                }
                                if (e.PropertyName == "Mnozstvi") {
                                    SynchronizujMnozstviSkladovehoPrevodu(data, radekPrijem);
                                }
                                if (e.PropertyName == "NaProdukt") {
                                    radekPrijem.Produkt = data.NaProdukt;
                                }
                                if (e.PropertyName == "Produkt") {
                                    data.NaProdukt = data.Produkt;
                                }
                                if (e.PropertyName == "Serie") {
                                    radekPrijem.Serie = data.Serie;
                                }
                                if (e.PropertyName == "CenaNaklad") {
                                    radekPrijem.CenaNaklad = data.CenaNaklad;
                                }
                                if (e.PropertyName == "NaSklad") {
                                    radekPrijem.Sklad = data.NaSklad;
                                }
                                if (e.PropertyName == "NaLokaci") {
                                    radekPrijem.Lokace = data.NaLokaci;
                                }
                                if (e.PropertyName == "NaSerii") {
                                    radekPrijem.Serie = data.NaSerii;
                                }
                                if (e.PropertyName == "Stredisko") {
                                    radekPrijem.Stredisko = data.Stredisko;
                                }
                            }
                        }
                    }
                    if (doklad.DruhPrevodky == DruhPrevodkyEnum.Balení) {
                        // Packing transfers mirror only DP, target product, target quantity and
                        // target warehouse. The issue's own Mnozstvi is not copied, so the two
                        // sides can differ.
                        if (data.Strana == DruhPrijemVydejEnum.Výdej && !data.IsDeleted && e.PropertyName != "Doklad") {
                            var radekPrijem = DejPrimovyRadekKVydajovemUPrevodky(data);

                            if (radekPrijem != null) {
                                if (e.PropertyName == "DP") {
                                    var kodPD = data.DP?.Kod;
                                    if (!string.IsNullOrEmpty(kodPD)) {
                                        kodPD = $"4{kodPD.Substring(1)}";
                                        radekPrijem.DP = data.Session.Query<DruhPohybuMaterialu>().Where(x => x.Kod == kodPD).FirstOrDefault();
                                    }
                                }
                                if (e.PropertyName == "NaProdukt" && data.NaProdukt != null) {
                                    radekPrijem.Produkt = data.NaProdukt;
                                }
                                if (e.PropertyName == "NaMnozstvi") {
                                    radekPrijem.Mnozstvi = data.NaMnozstvi;
                                }
                                if (e.PropertyName == "NaSklad" && data.NaSklad != null) {
                                    radekPrijem.Sklad = data.NaSklad;
                                }
                            }
                        }
                    }
                }

                if(data.Doklad is Prevodka prevodkaVyroby) {
                    // An issue row on a production transfer with no link is tied to the first
                    // receipt row of the document.
                    if(prevodkaVyroby.DruhPrevodky == DruhPrevodkyEnum.Výroba && data.Strana == DruhPrijemVydejEnum.Výdej && !data.VazbyVydejeNaPrijmy.Any()) {
                        var prijem = data.Doklad.PohybyProduktu.FirstOrDefault(x => x.Strana == DruhPrijemVydejEnum.Příjem);
                        if(prijem != null) {
                            data.VazbyVydejeNaPrijmy.Add(new VazbaRadkuPrevodky(data.Session) {
                                Prijem = prijem
                            });
                        }
                    }
                }

                if (data.Doklad is Vydejka vydejkaData && e.PropertyName == "CastkaNaklad") {
                    vydejkaData.PrepoctiDoklad();
                }
                // On a DodaciList, a quantity change is copied to the fee row directly below, but
                // only when that row carries this product's recycling fee product.
                if (data.Doklad is DodaciList && e.PropertyName == "Mnozstvi") {
                    var produkt = data.Produkt;
                    if(produkt != null && produkt.poplatek != null && SupervisorKlasikCore.Nastaveni.RecyklacniPoplatekNaDLSamostatne) {
                        var radekVDokladu = data.Doklad.PohybyProduktu.FirstOrDefault(x => x.CisloRadku == data.CisloRadku + 1 && x.Produkt == produkt.poplatek.Produkt);
                        if (radekVDokladu != null) {
                            radekVDokladu.Mnozstvi = data.Mnozstvi;
                        }
                    }
                }

                if (e.PropertyName == "Zakazka") {
                    // A new row created on a service order before it has a document is dated now.
                    if (data.IsNew && data.Zakazka is ServisniZakazka && data.Doklad == null) {
                        data.Datum = DateTime.Now;
                    }
                }

                // Rows on a service order keep it in step. AnoNe1 set to true marks the order as a
                // warranty repair, amount-related changes recalculate the order, and product or
                // quantity changes revalidate it.
                if (data.Zakazka != null) {
                    var sk = data.Zakazka as ServisniZakazka;

                    if (sk != null) {
                        if (e.IsPropertyChanged(nameof(data.AnoNe1)) && data.AnoNe1) {
                            sk.ZarucniOprava = true;
                        }
                        if (e.IsPropertyChanged(nameof(data.CastkaVynos), nameof(PohybPrace.CestovneCastkaKc), nameof(data.AnoNe1), nameof(data.AnoNe2))) {
                            sk.PrepoctiServisniZakazku();
                        }
                        if (e.IsPropertyChanged(nameof(data.Produkt), nameof(data.Mnozstvi), nameof(data.AnoNe1), nameof(data.AnoNe2))) {
                            sk.ForceObjectValidation();
                        }

                        if (e.PropertyName == nameof(data.CastkaVynos) || e.PropertyName == nameof(data.CenaVynos) || e.PropertyName == nameof(data.Mnozstvi)) {
                            sk.TriggerPropertyChanged(nameof(sk.CastkaCelkem));
                        }
                    }
                }
                // Attaching a work record copies its document, machine and order onto the row.
                if (e.PropertyName == nameof(data.Prace) && data.Prace != null) {
                    data.Doklad = data.Prace.Doklad;
                    data.Stroj = data.Prace.Stroj;
                    data.Zakazka = data.Prace.Zakazka;
                }
                if (e.PropertyName == "Produkt" && data.Doklad is Vydejka) {
                    var zakazka = data.Doklad.Zakazka as ServisniZakazka;
                    if (zakazka != null) {
                        // A product picked on the service order's own Vydejka, when the row has no
                        // requirement yet, is checked against open internal-order requirements.
                        // The first unfulfilled one for the same product is offered. If accepted,
                        // this row fulfils it and takes its confirmed quantity.
                        if (zakazka.Vydejka == data.Doklad && zakazka.VnitroObjednavka != null && data.Pozadavek == null && e.OldValue != e.NewValue) {
                            var kandidat = zakazka.VnitroObjednavka.PozadavkyNaProdukt.FirstOrDefault(x => !x.Vybaveno && x.Produkt?.Oid == data.Produkt?.Oid);
                            if (kandidat != null) {
                                if(SupervisorCore.ShowDialogMessage("Produkt je v požadavcích. Vybavit?", "Vybavení požadavku", AXDialogButtons.YesNo, AXDialogIcons.Question) == AXDialogResultEnum.OK) {
                                    kandidat.DodanoRadek = data;
                                    data.Mnozstvi = kandidat.PotvrzeneMnozstvi;
                                }
                            }

                        }
                    }

                }
                if (e.PropertyName == "MobilniSkladnik" && data.Doklad != null) {
                    var rules = data.Doklad.DataRules;
                    rules?.SuspendValidations();
                    // The document flag is true only when every row has MobilniSkladnik. The
                    // document's own rules are suspended while it is set, so the assignment is not
                    // validated at that point.
                    data.Doklad.MobilniSkladnik = data.Doklad.PohybyProduktu.All(x => x.MobilniSkladnik);
                    rules?.ResumeValidations();
                }

                if(e.PropertyName == "Datum") {
                    if(data.Doklad == null || data.Doklad is Vydejka) {
                        if(data.Zakazka is ServisniZakazka zak) {
                            // A date on a service-order row with no document, or on a Vydejka,
                            // lets the order update its issue with doplnVydejkuNaPP. The pattern
                            // matches only when Datum has a value.
                            if (data.Datum is DateTime d) {
                                zak.doplnVydejkuNaPP(data);
                            }
                        }
                    }
                }
            }

            // Whole-row validation runs when no single property triggered it. A row with no
            // product, no amount and blank Text1 is deleted silently. Otherwise checks run in
            // order and the first failure sets e.Error. Some checks return at once, skipping the
            // follow-up work at the end.
            if (e.Reason == IAXObjectChangedReasonEnum.Validate && !data.IsDeleted && e.PropertyName == null) {  
                if (data.Produkt == null && data.CastkaVynos == 0 && string.IsNullOrWhiteSpace(data.Text1)) {
                    data.Delete();
                } else {
                    if (data.Produkt == null) {
                        e.Error = $"Řádek {data.CisloRadku} " + "Nezadána položka";
                    } else if (data.Produkt != null && data.Produkt.MS != null && data.Produkt.MS.SystemovyDruhProduktu == DruhProduktuEnum.SkladováPoložka && !data.NeskladovyPohyb && data.Sklad == null) {
                        e.Error = $"Řádek {data.CisloRadku} " + "Nezadán sklad";
                    } else if (data.Sklad != null && data.Sklad.MaLokace && data.Lokace == null && data.Produkt.JeSkladovaPolozka) {
                        e.Error = $"Řádek {data.CisloRadku} " + $"Nezadána lokace pro sklad {data.Sklad.ThisString}";
                    } else if (data.Doklad is Prevodka prevod && prevod.DruhPrevodky == DruhPrevodkyEnum.Skladový_převod && data.Mnozstvi == 0) {
                        e.Error = $"Řádek {data.CisloRadku} " + $"Nezadáno množství převodu u produktu {data.Produkt.ThisString}";
                    } else if (data.DP == null) {
                        e.Error = $"Řádek {data.CisloRadku} " + "Nezadán DP";
                    } else {
                        // An issue whose DP is a transfer must not cross between a loan warehouse
                        // and a non-loan warehouse. Both being loan warehouses is allowed.
                        if(data.Strana == DruhPrijemVydejEnum.Výdej && data.DP.JePrevod && data.Sklad != null && data.NaSklad != null) {
                            if (data.Sklad.JeSkladPujcovny || data.NaSklad.JeSkladPujcovny) {
                                if (data.Sklad.JeSkladPujcovny != data.NaSklad.JeSkladPujcovny) {
                                    e.Error = $"Řádek {data.CisloRadku} " + $"Nepřípustný převod půjčovny produktu {data.Produkt.ThisString}";
                                    return;
                                }
                            }
                        }
                        // When the link check is on, a transfer receipt on a Prijemka must match
                        // its linked issue's target warehouse, and a new one without a link is
                        // rejected. This branch excludes the series, configuration, price and
                        // stock checks in the else branch.
                        if(SupervisorKlasikCore.Nastaveni.KontrolaVazbyVydejPrijemUPrevodu && data.Strana == DruhPrijemVydejEnum.Příjem
                            && data.DP.JePrevod && data.Doklad is Prijemka) {
                            var vazba = data.VazbyPrijmuNaVydeje.FirstOrDefault();
                            if (vazba != null) {
                                if(data.Sklad != null) {
                                    var skDoslyVydej = vazba.Vydej?.NaSklad;
                                    if (skDoslyVydej != null && skDoslyVydej.Oid != data.Sklad.Oid) {
                                        e.Error = $"U produktu {data.Produkt.ThisString}{Environment.NewLine}sklad příjmu {data.Sklad} neodpvidá hodnotě na sklad {skDoslyVydej} z výdejky";
                                    }
                                }
                            } else if (data.IsNew) {
                                e.Error = $"Příjem z převodu bez vazby na výdej u produktu {data.Produkt.ThisString}";
                            }
                        } else {
                            if (data.Produkt.DalsiCleneni == DalsiCleneniProduktu.Výrobní_čísla || data.Produkt.DalsiCleneni == DalsiCleneniProduktu.Šarže) {
                                // Series-tracked products need a series. A zero-quantity row on a
                                // Výroba transfer is the one exception.
                                if (data.Serie == null && !(data.Doklad is Prevodka && ((Prevodka)data.Doklad).DruhPrevodky == DruhPrevodkyEnum.Výroba && data.Mnozstvi == 0)) {
                                    e.Error = $"Řádek {data.CisloRadku} " + $"Nezadána série u produktu {data.Produkt.ThisString}";
                                    return;
                                }
                            }

                            if (data.Produkt.Konfigurovat && !(data.Doklad is Prevodka) && data.Konfigurace == null) {
                                e.Error = $"Řádek {data.CisloRadku} " + $"Nezadána konfigurace produktu {data.Produkt.ThisString}";
                                return;
                            }
                            if (SupervisorKlasikCore.Nastaveni.ZakazatPrijemBezCeny && data.Doklad is Prijemka && data.CenaNaklad == 0 && data.Produkt != null && data.Produkt.MS != null && data.Produkt.MS.SystemovyDruhProduktu == DruhProduktuEnum.SkladováPoložka && !data.NeskladovyPohyb) {
                                e.Error = $"Řádek {data.CisloRadku} " + $"Nezadána skladová cena u produktu {data.Produkt.ThisString}";
                                return;
                            }

                            // The negative-stock check applies only to stock issues and only when
                            // the quantity was raised above its value before editing. With a
                            // series or location, available stock is the card remainder plus this
                            // row's quantity. Example: a remainder of −2 with this row at 5 gives
                            // 3 < 5, which is an error. A missing card counts as 0 available. A
                            // warehouse with PovolitMinus is let through only under the
                            // Podle_nastavení_skladu setting.
                            if (data.Strana == DruhPrijemVydejEnum.Výdej && SupervisorKlasikCore.Nastaveni.VydejZasobyDoMinusu != VydejZasobDoMinusuEnum.Povolit_vždy && data.Produkt != null && data.Produkt.MS != null && data.Produkt.MS.SystemovyDruhProduktu == DruhProduktuEnum.SkladováPoložka && !data.NeskladovyPohyb) {
                                var originalMnozstvi = 0.0;
                                var originalValue = data.Values.GetValueInfo("Mnozstvi").OriginalValue;
                                if (originalValue is double ) {
                                    originalMnozstvi = (double)originalValue;
                                }
                                if (data.Serie != null || data.Lokace != null) {
                                    double skupS = 0;
                                    var kartaserie = data.Doklad?.Rezervace?.DejSkladovouKartuSerieLokace(data.Produkt, data.Serie, data.Sklad, data.Lokace, true, false);
                                    if (kartaserie != null) {
                                        skupS = kartaserie.ZustatekMnozstvi + data.Mnozstvi;

                                    }
                                    if (skupS < data.Mnozstvi && data.Mnozstvi > originalMnozstvi) {
                                        if (SupervisorKlasikCore.Nastaveni.VydejZasobyDoMinusu != VydejZasobDoMinusuEnum.Podle_nastavení_skladu
                                            || !data.Sklad.PovolitMinus) {
                                            e.Error =
                                            $"Řádek {data.CisloRadku} " +
                                            $"Produkt {data.Produkt.ThisString}/{data.Serie?.Cislo}{Environment.NewLine}" +
                                            $"Množství není k dispozici na skladě {data.Sklad?.Kod}/{data.Lokace?.Kod}";
                                        }
                                    }
                                } else if (data.Produkt != null) {
                                    if (data.SklademMnozstvi is double den && den < 0 && data.Mnozstvi > originalMnozstvi) {
                                        if (SupervisorKlasikCore.Nastaveni.VydejZasobyDoMinusu != VydejZasobDoMinusuEnum.Podle_nastavení_skladu
                                            || !data.Sklad.PovolitMinus) {
                                            e.Error = $"Řádek {data.CisloRadku} " + $"Produkt {data.Produkt.ThisString}{Environment.NewLine}" + $"Množství není k dispozici na skladě {data.Sklad?.Kod} ";
                                        }
                                    }
                                }
                            }

                        }
                        
                    }
                    // A disposal DP on a valid individually numbered series marks the series as
                    // disposed. The series' machine gets the document date, text and the row's
                    // price before VAT. Serie validation logic is added to the data space before
                    // the series is edited.
                    if (e.Error == null && data.DP != null && data.DP.JeVyrazeni && data.Serie != null
                        && data.Produkt != null && data.Produkt.DalsiCleneni == DalsiCleneniProduktu.Výrobní_čísla && !data.Serie.SkupinaVC) {
                        data.DatovyProstor.PridejValidacniLogiku(typeof(Serie));

                        data.Serie.Vyrazeno = true;
                        var stroj = data.Serie.Stroj;
                        if (stroj != null) {
                            stroj.DatumVyrazeni = data.Doklad.Datum;
                            stroj.DuvodVyrazeni = data.Doklad.Popis;
                            stroj.CenaVyrazeni = data.CenaBezDph;
                        }
                    }
                    // Under the A_třída_1_Zásoby variant, the DP and material-group pair must have
                    // a VazbaDPMS record. If that record's counter account is a result account,
                    // the required-Stredisko and Cinnost settings apply to the row.
                    if (e.Error == null && SupervisorKlasikCore.Nastaveni.VariantaUctovaniZasob == VariantaUctovaniZasobEnum.A_třída_1_Zásoby 
                        && data.DP != null && data.Produkt.MS != null && data.Produkt.MS.SystemovyDruhProduktu != DruhProduktuEnum.Služba) {
                        if (!DataSpace.Session.Query<VazbaDPMS>().Any(x => x.MS.Oid == data.Produkt.MS.Oid && x.DP.Oid == data.DP.Oid)) {
                            e.Error = $"Řádek {data.CisloRadku} " + $"Nepřípustná vazba DP={data.DP.Kod} MS={data.Produkt.MS.Kod}";
                        } else {
                            if (SupervisorKlasikCore.Nastaveni.PovinneStredisko || SupervisorKlasikCore.Nastaveni.PovinnaCinnost) {
                                if (DataSpace.Session.Query<VazbaDPMS>().Any(x => x.MS.Oid == data.Produkt.MS.Oid && x.DP.Oid == data.DP.Oid && x.Protiucet != null && x.Protiucet.JeVysledkovy)) {
                                    if (SupervisorKlasikCore.Nastaveni.PovinneStredisko && data.Stredisko == null) {
                                        e.Error = $"Řádek {data.CisloRadku} " + $"Nezadáno středisko pro vazbu DP={data.DP.Kod} MS={data.Produkt.MS.Kod}";
                                    } else if (SupervisorKlasikCore.Nastaveni.PovinnaCinnost && data.Cinnost == null) {
                                        e.Error = $"Řádek {data.CisloRadku} " + $"Nezadána činnost pro vazbu DP={data.DP.Kod} MS={data.Produkt.MS.Kod}";
                                    }
                                }
                            }
                        }
                    }

                    // With Cinnost required, the chosen Stredisko and Cinnost must have a
                    // VazbaStrediskoCinnost record.
                    if (e.Error == null && data.Stredisko != null && data.Cinnost != null && SupervisorKlasikCore.Nastaveni.PovinnaCinnost) {
                        if (!DataSpace.Session.Query<VazbaStrediskoCinnost>().Any(x => x.Stredisko.Oid == data.Stredisko.Oid && x.Cinnost.Oid == data.Cinnost.Oid)) {
                            e.Error = $"Řádek {data.CisloRadku} " + $"Nepřípustná vazba středisko={data.Stredisko.Kod} činnost={data.Cinnost.Kod}";
                        }
                    }

                    if (e.Error == null) {
                        if (SupervisorKlasikCore.Nastaveni.SazbaSpotrebniDaneLih > 0 || SupervisorKlasikCore.Nastaveni.SazbaDaneZPevnychPaliv > 0) {
                            data.PrepoctiSPotrebniDan();
                        }
                    }

                    if(e.Error == null) {
                        // Only an error-free row updates the product's last purchase data.
                        AktualizujNakupNaProduktu(data);
                    }

                }

                // A row with positive supply for a requirement may split that requirement. It is
                // left alone when the document already existed, the requirement link existed
                // before, and the quantity is unchanged. VyrobniPrikaz requirements and
                // requirements not yet saved are skipped. The remainder is based on the
                // requirement's original confirmed quantity.
                if (e.Error == null && data.Doklad != null && data.Pozadavek != null && MaKladneMnozstviProVybaveniPozadavku(data.Mnozstvi, data.MnozstviDodanoJineSarze)) {
                    if (!data.Doklad.IsNew && (data.Values.GetValueInfo("Pozadavek").OriginalValue != null && data.Values.GetValueInfo("Mnozstvi").OriginalValue is double originalMenosti && originalMenosti == data.Mnozstvi)) {
                        //nothing
                    } else {
                        if (data.Pozadavek.Doklad != null && !(data.Pozadavek.Doklad is VyrobniPrikaz) && !data.Pozadavek.IsNew) {
                            var PPMnozstviOrg = 0.0;
                            var pros = data.Pozadavek.Values.GetValueInfo("PotvrzeneMnozstvi").OriginalValue;
                            if (pros is double) {
                                PPMnozstviOrg = (double)pros;
                            }
                            var PMnozstviOrg = 0.0;
                            var tarif = data.Pozadavek.Values.GetValueInfo("Mnozstvi").OriginalValue;
                            if (tarif is double) {
                                PMnozstviOrg = (double)tarif;
                            }
                            var novyZustatek = SpocitejZbyvajiciMnozstviPozadavku(data.Vybavit, PPMnozstviOrg, data.Mnozstvi, data.MnozstviDodanoJineSarze);

                            // With nothing left open, any earlier remainder requirement is
                            // deleted. Unless other batches were involved, the requirement gets
                            // back its original quantities.
                            if (novyZustatek == 0) {
                                if (data.PozadavekZbyva != null) {
                                    data.PozadavekZbyva.Delete();
                                    data.PozadavekZbyva = null;
                                }

                                if (data.MnozstviDodanoJineSarze == 0) {
                                    data.Pozadavek.Mnozstvi = PMnozstviOrg;
                                    data.Pozadavek.PotvrzeneMnozstvi = PPMnozstviOrg;
                                }
                            } else {
                                // With some left open, a remainder requirement is created or
                                // updated with copied fields and the open quantity, and the
                                // original shrinks to this row. Example: 10 confirmed, row
                                // quantity 6, Vybavit off gives a remainder of 4 and an original
                                // set to 6.
                                if (data.PozadavekZbyva == null) {
                                    data.PozadavekZbyva = new PozadavekNaProdukt(data.Session);
                                    data.PozadavekZbyva.Doklad = data.Pozadavek.Doklad;
                                }
                                data.PozadavekZbyva.Strana = data.Pozadavek.Strana;
                                data.PozadavekZbyva.CisloRadku = data.Pozadavek.CisloRadku;
                                data.PozadavekZbyva.Produkt = data.Pozadavek.Produkt;
                                data.PozadavekZbyva.Sklad = data.Pozadavek.Sklad;
                                data.PozadavekZbyva.Mnozstvi = novyZustatek;
                                data.PozadavekZbyva.PotvrzeneMnozstvi = novyZustatek;
                                if (data.Pozadavek.RezervaceMnozstvi > 0) {
                                    data.PozadavekZbyva.RezervaceMnozstvi = novyZustatek;
                                }
                                data.PozadavekZbyva.Sleva = data.Pozadavek.Sleva;
                                data.PozadavekZbyva.Sleva2 = data.Pozadavek.Sleva2;
                                data.PozadavekZbyva.PevnaSleva = data.Pozadavek.PevnaSleva;
                                data.PozadavekZbyva.CenaVynos = data.CenaVynos;
                                data.PozadavekZbyva.CenaNaklad = data.Pozadavek.CenaNaklad;
                                data.PozadavekZbyva.SkupinaDPH = data.Pozadavek.SkupinaDPH;
                                data.PozadavekZbyva.Stredisko = data.Pozadavek.Stredisko;
                                data.PozadavekZbyva.Cinnost = data.Pozadavek.Cinnost;
                                data.PozadavekZbyva.Zakazka = data.Pozadavek.Zakazka;
                                data.PozadavekZbyva.Text1 = data.Pozadavek.Text1;
                                data.PozadavekZbyva.Text2 = data.Pozadavek.Text2;
                                data.PozadavekZbyva.Poznamka = data.Pozadavek.Poznamka;
                                data.Pozadavek.Mnozstvi = data.Mnozstvi;
                                data.Pozadavek.PotvrzeneMnozstvi = data.Mnozstvi;
                            }
                        }
                    }
                }
            }
            // Removing the requirement link releases the requirement, except for VyrobniPrikaz
            // requirements, which are handled by the Doklad branch.
            if (e.Reason == IAXObjectChangedReasonEnum.RemoveProperty && data.Pozadavek != null && !(data.Pozadavek.Doklad is VyrobniPrikaz)) {  
                data.Pozadavek.DodanoRadek = null;
                data.Pozadavek.Doklad?.ForceObjectValidation();
            }
        }

        /// <summary>
        /// Property names declared by this validation. Many OnChanged branches compare
        /// e.PropertyName with these names, including PohybPrace.Hodin from a derived row type. A
        /// new branch for another property needs its name listed here.
        /// </summary>
        public override Collection<string> PropertiesToValidate {
            get {
                return new Collection<string> {
                    nameof(PohybProduktu.CarovyKod),
                    nameof(PohybProduktu.Produkt),
                    nameof(PohybPrace.Hodin),
                    nameof(PohybProduktu.Mnozstvi),
                    nameof(PohybProduktu.Sleva), nameof(PohybProduktu.Sleva2),
                    nameof(PohybProduktu.Pozadavek), nameof(PohybProduktu.VyfakturovanoRadek),
                    nameof(PohybProduktu.Zakazka), nameof(PohybProduktu.Subjekt),
                    nameof(PohybProduktu.CenaNaklad), nameof(PohybProduktu.CenaVynos),
                    nameof(PohybProduktu.CastkaNaklad),nameof(PohybProduktu.CastkaVynos),
                    nameof(PohybProduktu.SkupinaDPH),
                    nameof(PohybProduktu.Doklad), nameof(PohybProduktu.DP),
                    nameof(PohybProduktu.Sklad), nameof(PohybProduktu.NaSklad), nameof(PohybProduktu.NaProdukt), nameof(PohybProduktu.NaLokaci), nameof(PohybProduktu.NaMnozstvi), nameof(PohybProduktu.NaSerii),
                    nameof(PohybProduktu.Strana),
                    nameof(PohybProduktu.Serie), nameof(PohybProduktu.SerioveCislo),
                    nameof(PohybProduktu.Stredisko), nameof(PohybProduktu.Cinnost),
                    nameof(PohybProduktu.FakturaDosla),nameof(PohybProduktu.Vybavit),
                    nameof(PohybProduktu.Lokace),
                    nameof(PohybProduktu.AnoNe1), nameof(PohybProduktu.AnoNe2),
                    nameof(PohybProduktu.Prace),nameof(PohybProduktu.Datum),
                    nameof(PohybProduktu.MobilniSkladnik), 
                    nameof(PohybProduktu.NeskladovyPohyb), nameof(PohybProduktu.SklKartaSerie)
                };
            }
        }

        /// <summary>
        /// Returns the first receipt linked to a transfer issue row. If none exists, it creates one
        /// on the same document with the same line number and links it. Calling it therefore has a
        /// side effect even when the caller only wants to read.
        /// </summary>
        public PohybProduktu DejPrimovyRadekKVydajovemUPrevodky(PohybProduktu radekVydej) {
            var radekPrijem = radekVydej.VazbyVydejeNaPrijmy.FirstOrDefault()?.Prijem;
            if(radekPrijem == null) {
                radekPrijem = new PohybProduktu(radekVydej.Session) {
                    Strana = DruhPrijemVydejEnum.Příjem
                };
                radekPrijem.Doklad = radekVydej.Doklad;
                radekPrijem.CisloRadku = radekVydej.CisloRadku;
                radekVydej.VazbyVydejeNaPrijmy.Add(new VazbaRadkuPrevodky(radekVydej.Session) { Prijem = radekPrijem });
            }
            
            return radekPrijem;
        }

        /// <summary>
        /// Stores this row as the product's last purchase. This needs a purchase DP, a positive
        /// quantity and cost, and a document date no earlier than the stored date. A row with the
        /// same date therefore overwrites the stored price.
        /// </summary>
        public void AktualizujNakupNaProduktu(PohybProduktu data) {
            if(data.DP != null && data.DP.JeNakup && data.Produkt != null && data.Doklad != null && data.Mnozstvi > 0 && data.CenaNaklad > 0 && data.Produkt.PosledniNakupDatum <= data.Doklad.Datum) {
                data.Produkt.PosledniNakupCena = data.CenaNaklad;
                data.Produkt.PosledniNakupDatum = data.Doklad.Datum;
            }
        }

        /// <summary>
        /// Loads every warehouse-group card into ceny in one query, so DoplnSKladovouCenu avoids
        /// one query per row. It is a snapshot and is not refreshed. Each product and
        /// warehouse-group pair must be unique, because ToDictionary throws on a duplicate key.
        /// </summary>
        public void NactiSkladoveCeny(Session session) {
            ceny = session.Query<SkladovaKartaSkupiny>()
                   .Select(x => new {
                       Oid = x.Polozka.Oid,
                       sk = x.SkupinaSkladu.Oid,
                       ZustatekCena = x.ZustatekCena
                   })
                   .AsEnumerable()
                   .ToDictionary(
                       x => (x.Oid, x.sk),
                       x => x.ZustatekCena
                   );
        }

        /// <summary>
        /// Fills the cost price of a row. A product with no breakdown, or series pricing turned off
        /// in the settings, uses the warehouse-group card remainder price, falling back to the last
        /// purchase price when it is missing or zero. Otherwise it uses the series remainder price
        /// or its average receipt price. Loan items, or rows with no warehouse group, get 0.
        /// </summary>
        public void DoplnSKladovouCenu(PohybProduktu data) {
            if (data.Produkt != null && data.Sklad?.Skupina != null && data.Produkt?.JePolozkaPujcovny != true) {
                decimal? cenaNaklad;
                if (data.Produkt.DalsiCleneni == DalsiCleneniProduktu.Žádné || !SupervisorKlasikCore.Nastaveni.SkladoveCenyZaSerie) {
                    cenaNaklad = null;
                    if (ceny != null) {
                        if (ceny.TryGetValue((data.Produkt.Oid, data.Sklad.Skupina.Oid), out decimal cena)) {
                            cenaNaklad = cena;
                        }
                    } else {
                        // Max over decimal? gives null instead of throwing when there is no card.
                        cenaNaklad = data.Session.Query<SkladovaKartaSkupiny>().Where(x => x.Polozka.Oid == data.Produkt.Oid && x.SkupinaSkladu.Oid == data.Sklad.Skupina.Oid).Max(x => (decimal?)x.ZustatekCena);
                    }
                    
                    if (cenaNaklad!=null && cenaNaklad !=0) {
                        data.CenaNaklad = cenaNaklad.Value;
                    } else {
                        data.CenaNaklad = data.Produkt.PosledniNakupCena;
                    }
                } else {
                    cenaNaklad = 0;
                    // A series with no receipt quantity gives 0. When the remainder price is zero,
                    // the average is used. Example: a receipt amount of 1000 over 3 units gives
                    // 333.3333.
                    if (data.Serie != null && data.Serie.PrijemMnozstvi != 0) {
                        cenaNaklad = data.Serie.ZustatekCena;
                        if (cenaNaklad == 0) {
                            var mnozstvi = data.Serie.PrijemMnozstvi;
                            if (mnozstvi != 0) {
                                cenaNaklad = AXMath.Round(data.Serie.PrijemCastka / Convert.ToDecimal(mnozstvi), 4);
                            }
                        }
                    }

                    data.CenaNaklad = cenaNaklad.Value;
                }

            } else {
                data.CenaNaklad = 0;
            }

        }

        /// <summary>
        /// Switch for production transfers: when true, issue rows are generated from the kusovnik
        /// even for a zero receipt quantity. The base class returns false.
        /// </summary>
        public virtual bool KomponenetyDleKusovnikuIProNuloveMnozstvi { get { return false; } }
        /// <summary>
        /// Spreads one row's quantity over series cards with stock in this warehouse, earliest
        /// Trvanlivost first; cards without one count as now, and ties are broken by number. The
        /// first card reuses the row and later cards get new rows inserted below it. Example: 10
        /// requested and cards of 4, 3 and 5 give rows of 4, 3 and 3. It returns true when fully
        /// allocated and puts messages in chyby.
        /// </summary>
        public virtual bool RozepsatRadekDleSarzi(PohybProduktu radekKrozepsani, ref string chyby) {
            bool kompletni = false;
            chyby = "";
            if (radekKrozepsani.Produkt == null) {
                chyby = "Nazadán produkt";
            } else if (radekKrozepsani.Sklad == null) {
                chyby = "Nazadán sklad";
            } else if (radekKrozepsani.Produkt.DalsiCleneni == DalsiCleneniProduktu.Žádné) {
                chyby = "Produkt není členěn na šarže";
            } else {
                var zbyva = radekKrozepsani.Mnozstvi;
                bool poprve = true;
                var cisloRadku = 0;
                ObjednavkaDosla objRozepis = null;
                var pozadavekCIsloRadku = 0;
                var zbyvaPozadavek = 0.0;
                var rozepsanoPozadavek = 0.0;
                // When the row fulfils a requirement from an ObjednavkaDosla, each extra row also
                // gets its own new requirement line on that order.
                var PPoPPoz = radekKrozepsani.Pozadavek;
                if (PPoPPoz != null) {
                    pozadavekCIsloRadku = PPoPPoz.CisloRadku;
                    zbyvaPozadavek = PPoPPoz.PotvrzeneMnozstvi;
                    if (PPoPPoz.Doklad is ObjednavkaDosla objRozpisAkt) {
                        objRozepis = objRozpisAkt;
                    }
                }
                DatovyObjekt.ZastavVychoziRazeni<PohybProduktu>(radekKrozepsani.Session, nameof(PohybProduktu.CisloRadku));
                var kasr = radekKrozepsani.Session.Query<SkladovaKartaSerieLokace>().Where(x => x.Produkt.Oid == radekKrozepsani.Produkt.Oid && x.ZustatekMnozstvi > 0 && x.Sklad.Oid == radekKrozepsani.Sklad.Oid);
                string vynechane = "";
                bool vynechaneVypisovat = false;
                foreach (var serie in kasr.OrderBy(x => x.Serie.Trvanlivost ?? DateTime.Now).ThenBy(x => x.Serie.Cislo)) {
                    // Series flagged AnoNe1 are skipped and listed in the message.
                    if (serie.Serie.AnoNe1) {
                        vynechane += string.Format("{0}{1}", serie.Serie.Cislo, Environment.NewLine);
                        continue;
                    }
                    vynechaneVypisovat = true;
                    // Each card contributes at most its remaining stock or what is still needed.
                    var prirustek = Math.Min(zbyva, serie.ZustatekMnozstvi);
                    PohybProduktu radek;
                    if (poprve) {
                        radek = radekKrozepsani;
                        radek.Serie = serie.Serie;
                        radek.Mnozstvi = prirustek;
                        poprve = false;
                        cisloRadku = radekKrozepsani.CisloRadku;
                        // The original requirement's confirmed quantity becomes the first portion.
                        // Mnozstvi is read before and written back after, so it keeps its earlier
                        // value whatever the PotvrzeneMnozstvi setter does.
                        if (PPoPPoz != null) {
                            var puvmnozstvi = PPoPPoz.Mnozstvi;
                            PPoPPoz.PotvrzeneMnozstvi = prirustek;
                            PPoPPoz.Mnozstvi = puvmnozstvi;
                            zbyvaPozadavek -= prirustek;
                        }
                    } else {
                        radek = new PohybProduktu(radekKrozepsani.Session);
                        // Rows below the insertion point move down one line before the new row
                        // takes the next line.
                        foreach (var radekVDoklad in radekKrozepsani.Doklad.PohybyProduktu.Where(x => x.CisloRadku > cisloRadku).ToList()) {
                            radekVDoklad.CisloRadku++;
                        }
                        cisloRadku++;
                        radekKrozepsani.Doklad.PohybyProduktu.Add(radek);
                        radek.CisloRadku = cisloRadku;
                        radek.Strana = radekKrozepsani.Strana;
                        radek.Sklad = radekKrozepsani.Sklad;
                        radek.Produkt = radekKrozepsani.Produkt;

                        radek.Sleva = radekKrozepsani.Sleva;
                        radek.Text1 = radekKrozepsani.Text1;
                        radek.Text2 = radekKrozepsani.Text2;
                        radek.Poznamka = radekKrozepsani.Poznamka;
                        radek.SkupinaDPH = radekKrozepsani.SkupinaDPH;
                        radek.Serie = serie.Serie;
                        radek.Mnozstvi = prirustek;
                        if (objRozepis != null) {
                            // Requirement lines after the current one on the order also move down
                            // one line to make room for the new requirement.
                            foreach (var radekObjednavkyVDoklade in objRozepis.PozadavkyNaProdukt.Where(x => x.CisloRadku > pozadavekCIsloRadku).ToList()) {
                                radekObjednavkyVDoklade.CisloRadku++;
                            }
                            pozadavekCIsloRadku++;
                            radek.Pozadavek = new PozadavekNaProdukt(objRozepis.Session);
                            radek.Pozadavek.Doklad = objRozepis;
                            radek.Pozadavek.Strana = DruhPrijemVydejEnum.Výdej;
                            radek.Pozadavek.CisloRadku = pozadavekCIsloRadku;
                            radek.Pozadavek.Sklad = PPoPPoz.Sklad;
                            radek.Pozadavek.Produkt = PPoPPoz.Produkt;
                            radek.Pozadavek.Sleva = PPoPPoz.Sleva;
                            radek.Pozadavek.Sleva2 = PPoPPoz.Sleva2;
                            radek.Pozadavek.PevnaSleva = PPoPPoz.PevnaSleva;
                            radek.Pozadavek.CenaVynos = PPoPPoz.CenaVynos;
                            radek.Pozadavek.CenaNaklad = PPoPPoz.CenaNaklad;
                            radek.Pozadavek.SkupinaDPH = PPoPPoz.SkupinaDPH;
                            radek.Pozadavek.Stredisko = PPoPPoz.Stredisko;
                            radek.Pozadavek.Cinnost = PPoPPoz.Cinnost;
                            radek.Pozadavek.Zakazka = PPoPPoz.Zakazka;
                            radek.Pozadavek.Text1 = PPoPPoz.Text1;
                            radek.Pozadavek.Text2 = PPoPPoz.Text2;
                            radek.Pozadavek.Poznamka = PPoPPoz.Poznamka;
                            radek.Pozadavek.DodanoRadek = radek;
                            radek.Pozadavek.Mnozstvi = radek.Mnozstvi;
                            radek.Pozadavek.PotvrzeneMnozstvi = radek.Mnozstvi;
                            zbyvaPozadavek -= prirustek;
                            rozepsanoPozadavek += radek.Mnozstvi;
                        }
                    }
                    radek.Vybavit = true;
                    zbyva -= prirustek;
                    // The loop stops as soon as the remainder reaches exactly 0.
                    if (zbyva == 0) {
                        break;
                    }
                }
                // The total moved onto extra rows with their own requirements is kept on the
                // original row. Validation adds it in when deciding and splitting the requirement.
                radekKrozepsani.MnozstviDodanoJineSarze = rozepsanoPozadavek;
                DatovyObjekt.SpustVychoziRazeni<PohybProduktu>(radekKrozepsani.Session, nameof(PohybProduktu.CisloRadku));
                if (zbyva == 0) {
                    kompletni = true;
                } else {
                    // A shortfall after at least one usable card becomes a new requirement line on
                    // the order for the remaining quantity.
                    if (vynechaneVypisovat && objRozepis != null) {
                        foreach (var radekObjednavkyVDoklade in objRozepis.PozadavkyNaProdukt.Where(x => x.CisloRadku > pozadavekCIsloRadku).ToList()) {
                            radekObjednavkyVDoklade.CisloRadku++;
                        }
                        pozadavekCIsloRadku++;
                        PozadavekNaProdukt radek = new PozadavekNaProdukt(objRozepis.Session);
                        radek.Doklad = objRozepis;
                        radek.Strana = DruhPrijemVydejEnum.Výdej;
                        radek.CisloRadku = pozadavekCIsloRadku;
                        radek.Sklad = PPoPPoz.Sklad;
                        radek.Produkt = PPoPPoz.Produkt;
                        radek.Sleva = PPoPPoz.Sleva;
                        radek.Sleva2 = PPoPPoz.Sleva2;
                        radek.PevnaSleva = PPoPPoz.PevnaSleva;
                        radek.CenaVynos = PPoPPoz.CenaVynos;
                        radek.CenaNaklad = PPoPPoz.CenaNaklad;
                        radek.SkupinaDPH = PPoPPoz.SkupinaDPH;
                        radek.Stredisko = PPoPPoz.Stredisko;
                        radek.Cinnost = PPoPPoz.Cinnost;
                        radek.Zakazka = PPoPPoz.Zakazka;
                        radek.Text1 = PPoPPoz.Text1;
                        radek.Text2 = PPoPPoz.Text2;
                        radek.Poznamka = PPoPPoz.Poznamka;
                        radek.Mnozstvi = zbyva;
                        radek.PotvrzeneMnozstvi = zbyva;
                    }

                    chyby = $"Zbývá rozepsat {zbyva} {radekKrozepsani.Jednotka.ThisString}";
                    kompletni = false;
                }
                // Skipped series are appended to the message whether or not the allocation was
                // complete.
                if (!string.IsNullOrWhiteSpace(vynechane)) {
                    chyby = chyby + $"{Environment.NewLine}Vynechány série v karanténě:{Environment.NewLine}{vynechane}";
                }

            }
            return kompletni;
        }
    }
}
