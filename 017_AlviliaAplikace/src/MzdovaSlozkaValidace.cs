/*
 * Keeps the lines of a payroll document consistent as they are edited. When a line's form row or
 * one of its day, hour, quantity, rate or amount values changes, it fills in values the form row
 * prescribes, recomputes every line of the line's group in form-row order, and notifies the group
 * and document so their totals refresh. OnChanged is the entry point for both recalculation and
 * whole-object validation. DoplnHodnotyDleFormulare fills one line from its form row and the
 * employee's month data. The static PrepoctiSkupinuDleFormulare derives values from row 1 or from
 * the line's own fields, then computes and rounds the amount. The only instance state,
 * pozastavitPrepocetFormulare, holds back group recalculation while a line is being filled, and
 * the fill always runs before that recalculation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo.DB.Helpers;
using Torravio.Model;
using Alvilia.Komunikace.Core;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Core;
using Alvilia.Komunikace;

namespace Alvilia.Aplikace {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;
    using Torravio.Framework;
    using DevExpress.Xpo.DB.Helpers;
    
    
    /// <summary>
    /// Rule typed to MzdovaSlozka lines; all its work happens in OnChanged and the two helpers it
    /// calls, one of which is static and needs no instance.
    /// </summary>
    [AXProxy(typeof(MzdovaSlozka))]
    public class MzdovaSlozkaValidace : AXDataRule<MzdovaSlozka> {
        
        /// <summary>
        /// Guard that is true while DoplnHodnotyDleFormulare writes Dny, Hodiny, Mnozstvi, Sazba or
        /// Castka. If those writes come back into OnChanged, the group is then not recalculated
        /// once per field; a single recalculation follows the fill. OnChanged saves and restores
        /// the previous value rather than resetting it to false, so a nested fill keeps the guard
        /// raised.
        /// </summary>
        private bool pozastavitPrepocetFormulare = false;
        
        /// <summary>
        /// Only passes the data space to the base rule; the guard field is the sole state of an
        /// instance.
        /// </summary>
        public MzdovaSlozkaValidace(AXSpace dataSpace) : 
                base(dataSpace) {
        }
        
        /// <summary>
        /// Acts on two event reasons: Recalculate, for a live line whose group has a document, and
        /// ValidateObject when PropertyName is null. Any other reason, and property-level
        /// validation, goes only through the base.
        /// </summary>
        public override void OnChanged(MzdovaSlozka data, IAXObjectChangedEventArgs e) {
            // Base handling runs first, before this rule changes any value or sets any error.
            base.OnChanged(data, e);
            // Deleted lines, and lines not yet in a group that has a document, are left alone on
            // recalculation.
            if ((((e.Reason == IAXObjectChangedReasonEnum.Recalculate) 
                        && (data.IsDeleted == false))) 
                        && (data.SkupinaDokladu?.Doklad != null)) {
                MzdovyDoklad doklad = data.SkupinaDokladu?.Doklad;
                // The owning document's validation is forced before any line value below is
                // changed.
                doklad.ForceObjectValidation();
                // May be null when the document has no employee or the employee has no current
                // month record; every later use of zm allows for that.
                ZamestnanecMesic zm = DejAktualniMesicniUdaje(doklad.Zamestnanec);
                // Pocet hodin prace v rizikovych profesich je dana v udajich o zam za dany mesic 
                //proto si zkontrolujem, jestli je u hodinove nemocenske zkopirovany z udaju nebo
                //se muze pouzit ten ulozeny na radku dokladu
                if (((data.DruhMzdy?.Skupina == SkupinaDruhuMezdEnum.ZákladníMzda) 
                            && (data.DruhMzdy.PracovniDny 
                            && (zm != null)))) {
                    // Copied only for base-wage lines whose wage type counts working days, and
                    // only when month data exists; other lines keep the value stored on the line.
                    data.PraceVRizikovychProfesich = zm.PraceVRizikovychProfesich;
                }
                // A new form row was chosen: fill the line from the row's fixed values and
                // employee data, then recompute the group once.
                if ((e.PropertyName == "RadekFormulare")) {
                    // Previous guard value, restored after the fill so that an outer fill still in
                    // progress keeps its guard.
                    bool pozastavitPrepocetFormulare0 = this.pozastavitPrepocetFormulare;
                    this.pozastavitPrepocetFormulare = true;
                    // With the guard raised, the field writes made here do not each start a group
                    // recalculation in the branch below.
                    DoplnHodnotyDleFormulare(data);
                    this.pozastavitPrepocetFormulare = pozastavitPrepocetFormulare0;
                    // Runs after the guard is restored, so it is the one group recalculation for
                    // this event even though the fill changed several fields.
                    PrepoctiSkupinuDleFormulare(data.SkupinaDokladu);
                }
                // Edits to the five computed fields. Group recalculation and derived-field updates
                // happen only outside a fill, but the amount notifications and the summary refresh
                // below run in either case.
                if ((((((e.PropertyName == "Dny") 
                                || (e.PropertyName == "Hodiny")) 
                                || (e.PropertyName == "Mnozstvi")) 
                                || (e.PropertyName == "Sazba")) 
                                || (e.PropertyName == "Castka"))) {
                    // Skipped while DoplnHodnotyDleFormulare has the guard raised; the
                    // RadekFormulare branch recalculates the group once afterwards instead.
                    if (((data.SkupinaDokladu != null) 
                                && (this.pozastavitPrepocetFormulare == false))) {
                        // Recomputes every line of the group, so lines that copy from row 1 follow
                        // a change made on row 1.
                        PrepoctiSkupinuDleFormulare(data.SkupinaDokladu);
                        if ((e.PropertyName == "Dny")) {
                            MzdovyFormularRadek r = data.RadekFormulare;
                            // With Dny_x_Uvazek the hours follow the days. The daily load comes
                            // from the shift if one is set, else from the month data, else it is
                            // 0. Example: Dny 3 with a load of 7.5 gives Hodiny 22.5; with neither
                            // source Hodiny becomes 0.
                            if (((r != null) 
                                        && (r.DoplnitHodiny == VariantaDoplneniHodinEnum.Dny_x_Uvazek))) {
                                decimal uvazek = default(decimal);
                                if (data.SkupinaDokladu.Smena != null) {
                                    uvazek = data.SkupinaDokladu.Smena.Uvazek;
                                }
                                else {
                                    if (data.SkupinaDokladu.ZamestnanecMesic != null) {
                                        uvazek = data.SkupinaDokladu.ZamestnanecMesic.DenniUvazek;
                                    }
                                }
                                data.Hodiny = (uvazek * data.Dny);
                            }
                            // Notifies the day totals of the group and, when present, of the
                            // document.
                            data.SkupinaDokladu.TriggerPropertyChanged("DnyKalendarni");
                            data.SkupinaDokladu.TriggerPropertyChanged("DnyPracovni");
                            data.SkupinaDokladu.Doklad?.TriggerPropertyChanged("DnyKalendarni");
                            data.SkupinaDokladu.Doklad?.TriggerPropertyChanged("DnyPracovni");
                        }
                        if ((e.PropertyName == "Hodiny")) {
                            data.SkupinaDokladu.TriggerPropertyChanged("HodinyPracovni");
                            data.SkupinaDokladu.Doklad?.TriggerPropertyChanged("HodinyPracovni");
                            // In the newer entry mode, hours on a form-based line are turned back
                            // into days when they make whole or half days of the employee's daily
                            // load. With no month data the load is 0 and Dny is untouched.
                            if (((SupervisorKlasikCore.Nastaveni.PouzivatNoveZadavaniMzdovychDokladu 
                                        && (data.RadekFormulare != null)))) {
                                decimal denniUvazek = zm?.DenniUvazek ?? 0.0m;
                                if ((denniUvazek > 0.0m)) {
                                    // Double is used only for the whole-or-half test; the stored
                                    // Dny is computed in decimal below.
                                    double dnyPodleHodin = ((double)(data.Hodiny) / (double)(denniUvazek));
                                    // Accepts a whole number, or a value whose fraction is within
                                    // 0.00001 of .5. Example: Hodiny 12 with load 8 gives 1.5, so
                                    // Dny becomes 1.5; Hodiny 10 gives 1.25 and Dny stays as it
                                    // was.
                                    if (((dnyPodleHodin == System.Math.Floor(dnyPodleHodin)) 
                                                || (System.Math.Abs((dnyPodleHodin 
                                                        - System.Math.Floor(dnyPodleHodin) - 0.5)) < 0.00001))) {
                                        // jsou to pulky nebo cele dny
                                        if (((data.DruhMzdy != null) 
                                                    && data.DruhMzdy.Kod != "128")) {
                                            // Prescasy Sluzby nemaji dny
                                            data.Dny = (data.Hodiny / denniUvazek);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Outside the guard check, so the group and document amount totals are
                    // notified for every amount write, including those made during a fill.
                    if ((e.PropertyName == "Castka")) {
                        data.SkupinaDokladu.TriggerPropertyChanged("Castka");
                        data.SkupinaDokladu.Doklad?.TriggerPropertyChanged("CastkaZaklad");
                        data.SkupinaDokladu.Doklad?.TriggerPropertyChanged("CastkaPremie");
                        data.SkupinaDokladu.Doklad?.TriggerPropertyChanged("CastkaPriplatky");
                        data.SkupinaDokladu.Doklad?.TriggerPropertyChanged("CastkaOstatni");
                        data.SkupinaDokladu.Doklad?.TriggerPropertyChanged("CastkaCelkem");
                    }
                    // Runs for each of the five property changes, guarded or not; the document is
                    // known to be non-null from the entry check.
                    data.SkupinaDokladu.Doklad.AktualizujSumarDM();
                }
            }
            if ((e.Reason == IAXObjectChangedReasonEnum.ValidateObject)) { 
                // Only whole-object validation; a property-level validation event sets no error
                // here.
                if ((e.PropertyName == null)) { 
                    // A missing wage type is reported on its own, because the cost-centre and
                    // activity checks below read the wage type's accounts.
                    if ((data.DruhMzdy == null)) { 
                        e.Error = string.Format("Chybí druh mzdy na řádku {0} - {1}", data.SkupinaDokladu?.Zamestnanec?.ThisString, data.SkupinaDokladu?.Formular?.Nazev);
                    }
                    else {
                        // The two checks exclude each other. When cost centres are mandatory and
                        // this line has none, the activity check is never reached, even if the
                        // cost-centre check ends without an error because no account is a result
                        // account.
                        if (SupervisorKlasikCore.Nastaveni.PovinneStredisko && data.Stredisko == null) {
                            // The error is raised only when at least one of MDZamestnanec,
                            // MDSpolecnik, DalZamestnanec or DalSpolecnik is set and marked
                            // JeVysledkovy. A line whose wage type posts only to other accounts
                            // may leave the field empty.
                            if ((data.DruhMzdy.MDZamestnanec != null && data.DruhMzdy.MDZamestnanec.JeVysledkovy) || (data.DruhMzdy.MDSpolecnik != null && data.DruhMzdy.MDSpolecnik.JeVysledkovy) || (data.DruhMzdy.DalZamestnanec != null && data.DruhMzdy.DalZamestnanec.JeVysledkovy) || (data.DruhMzdy.DalSpolecnik != null && data.DruhMzdy.DalSpolecnik.JeVysledkovy)) {
                                e.Error = string.Format("Nezadáno středisko na řádku {0} - {1} DM {2}", data.SkupinaDokladu?.Zamestnanec?.ThisString, data.SkupinaDokladu?.Formular?.Nazev, data.DruhMzdy.ThisString);
                            }
                        } else if (SupervisorKlasikCore.Nastaveni.PovinnaCinnost && data.Cinnost == null) {
                            // Same four-account test as for the cost centre, applied here to the
                            // missing activity.
                            if ((data.DruhMzdy.MDZamestnanec != null && data.DruhMzdy.MDZamestnanec.JeVysledkovy) || (data.DruhMzdy.MDSpolecnik != null && data.DruhMzdy.MDSpolecnik.JeVysledkovy) || (data.DruhMzdy.DalZamestnanec != null && data.DruhMzdy.DalZamestnanec.JeVysledkovy) || (data.DruhMzdy.DalSpolecnik != null && data.DruhMzdy.DalSpolecnik.JeVysledkovy)) {
                                e.Error = string.Format("Nezadána činnost na řádku {0} - {1} DM {2}", data.SkupinaDokladu?.Zamestnanec?.ThisString, data.SkupinaDokladu?.Formular?.Nazev, data.DruhMzdy.ThisString);
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns null for a null employee instead of throwing; OnChanged uses it for the
        /// document's employee.
        /// </summary>
        public static ZamestnanecMesic DejAktualniMesicniUdaje(Zamestnanec zamestnanec) {
            return zamestnanec?.AktualniMesicniUdaje;
        }
        
        /// <summary>
        /// A new collection is built on each get, so a caller that changes it does not affect the
        /// next caller. It contains every property name OnChanged tests during recalculation.
        /// </summary>
        public override Collection<string> PropertiesToValidate {
            get {
                return new Collection<string>() {
                        "Prace",
                        "Hodin",
                        "Mnozstvi",
                        "Sleva",
                        "Pozadavek",
                        "Zakazka",
                        "CenaNaklad",
                        "CenaVynos",
                        "CastkaNaklad",
                        "CastkaVynos",
                        "SkupinaDPH",
                        "Doklad",
                        "Dny",
                        "Hodiny",
                        "Mnozstvi",
                        "Sazba",
                        "Castka",
                        "CestovneCastkaKc",
                        "DruhMzdy",
                        "RadekFormulare"};
            }
        }
        
        /// <summary>
        /// Fills one line from its form row. Each field whose variant is Zadaná_hodnota takes the
        /// row's stored value, and quantity and rate may instead come from the group's month data.
        /// Unlike PrepoctiSkupinuDleFormulare, it overwrites a field whatever it held. Variants
        /// that copy from row 1 or multiply by days are left to that method. Nothing happens if the
        /// line has no group or no form row.
        /// </summary>
        public void DoplnHodnotyDleFormulare(MzdovaSlozka slozka) {
            SkupinaMzdovehoDokladu skupina = slozka.SkupinaDokladu;
            if ((skupina != null)) {
                MzdovyFormularRadek r = slozka.RadekFormulare;
                if ((r != null)) {
                    if ((r.DoplnitDny == VariantaDoplneniDnuEnum.Zadaná_hodnota)) {
                        slozka.Dny = r.HodnotaDny;
                    }
                    if ((r.DoplnitHodiny == VariantaDoplneniHodinEnum.Zadaná_hodnota)) {
                        slozka.Hodiny = r.HodnotaHodiny;
                    }
                    // Month-data sources fall back to 0 when the group has no month data, so the
                    // quantity is cleared rather than kept.
                    if ((r.DoplnitMnozstvi == VariantaDoplneniMnozstviEnum.Sazba1_zaměstnance)) {
                        slozka.Mnozstvi = (skupina.ZamestnanecMesic?.Sazba1 ?? Decimal.Zero);
                    }
                    else {
                        if ((r.DoplnitMnozstvi == VariantaDoplneniMnozstviEnum.Sazba2_zaměstnance)) {
                            slozka.Mnozstvi = (skupina.ZamestnanecMesic?.Sazba2 ?? Decimal.Zero);
                        }
                        else {
                            if ((r.DoplnitMnozstvi == VariantaDoplneniMnozstviEnum.Sazba3_zaměstnance)) {
                                slozka.Mnozstvi = (skupina.ZamestnanecMesic?.Sazba3 ?? Decimal.Zero);
                            }
                            else {
                                if ((r.DoplnitMnozstvi == VariantaDoplneniMnozstviEnum.Sazba4_zaměstnance)) {
                                    slozka.Mnozstvi = (skupina.ZamestnanecMesic?.Sazba4 ?? Decimal.Zero);
                                }
                                else {
                                    if ((r.DoplnitMnozstvi == VariantaDoplneniMnozstviEnum.Zadaná_hodnota)) {
                                        slozka.Mnozstvi = r.HodnotaMnozstvi;
                                    }
                                }
                            }
                        }
                    }
                    // Rate variants are tested in turn; a variant not listed here leaves Sazba
                    // unchanged.
                    if ((r.DoplnitSazbu == VariantaDoplneniSazbyEnum.Zadaná_hodnota)) {
                        slozka.Sazba = r.HodnotaSazby;
                    }
                    else {
                        if ((r.DoplnitSazbu == VariantaDoplneniSazbyEnum.Měsíční_sazba)) {
                            slozka.Sazba = (skupina.ZamestnanecMesic?.MesicniMzda ?? Decimal.Zero);
                        }
                        else {
                            if ((r.DoplnitSazbu == VariantaDoplneniSazbyEnum.Osobní_hodnocení)) {
                                slozka.Sazba = (skupina.ZamestnanecMesic?.OsobniHodnoceni ?? Decimal.Zero);
                            }
                            else {
                                if ((r.DoplnitSazbu == VariantaDoplneniSazbyEnum.Měs_sazba_a_osobní_ohod)) {
                                    // Example: MesicniMzda 30000 and OsobniHodnoceni 5000 give
                                    // Sazba 35000; a missing part counts as 0.
                                    slozka.Sazba = ((skupina.ZamestnanecMesic?.MesicniMzda ?? Decimal.Zero) 
                                                + (skupina.ZamestnanecMesic?.OsobniHodnoceni ?? Decimal.Zero));
                                }
                                else {
                                    if ((r.DoplnitSazbu == VariantaDoplneniSazbyEnum.Hodinová_sazba)) {
                                        slozka.Sazba = (skupina.ZamestnanecMesic?.HodinovaMzda ?? Decimal.Zero);
                                    }
                                    else {
                                        // Each of the three average variants uses the group's
                                        // stored average when month data exists. Otherwise it asks
                                        // BLMzdyZalnovio.DejPrumer for the document's year and
                                        // month, passing 0 for both when the group has no
                                        // document.
                                        if ((r.DoplnitSazbu == VariantaDoplneniSazbyEnum.Denní_průměr)) {
                                            if ((skupina.ZamestnanecMesic != null)) {
                                                // ted je to uloženo v prumeru, kdyz existuje zamestnanec mesic 
                                                // (neukladá se už denni prumer v zamestnanec mesic, naopak mesicni prumer v zamestnanecovi)
                                                slozka.Sazba = skupina.PrumerDenni;
                                            }
                                            else {
                                                slozka.Sazba = BLMzdyZalnovio.DejPrumer(skupina.Zamestnanec, 
                                                        (skupina.Doklad?.Rok ?? 0), 
                                                        (skupina.Doklad?.Mesic ?? 0), 
                                                        BLMzdyZalnovio.TypPrumeruMzdyEnum.Denní_PPV, 
                                                        r.Session, 
                                                        skupina.Doklad?.MzdoveParametry);
                                            }
                                        }
                                        else {
                                            if ((r.DoplnitSazbu == VariantaDoplneniSazbyEnum.Hodinový_průměr)) {
                                                if ((skupina.ZamestnanecMesic != null)) {
                                                    // ted je to uloženo v prumeru, kdyz existuje zamestnanec mesic 
                                                    // (neukladá se už denni prumer v zamestnanec mesic, naopak mesicni prumer v zamestnanecovi)
                                                    slozka.Sazba = skupina.PrumerHodinovy;
                                                }
                                                else {
                                                    // Unlike the daily and sickness variants, the hourly
                                                    // average is computed only when an employee is
                                                    // present; otherwise Sazba keeps its value.
                                                    if ((skupina.Zamestnanec != null)) {
                                                        slozka.Sazba = BLMzdyZalnovio.DejPrumer(skupina.Zamestnanec, 
                                                                (skupina.Doklad?.Rok ?? 0), 
                                                                (skupina.Doklad?.Mesic ?? 0), 
                                                                BLMzdyZalnovio.TypPrumeruMzdyEnum.Hodinový_PPV, 
                                                                r.Session, 
                                                                skupina.Doklad?.MzdoveParametry);
                                                    }
                                                }
                                            }
                                            else {
                                                if ((r.DoplnitSazbu == VariantaDoplneniSazbyEnum.RedukPrůměr_na_nemoc)) {
                                                    if ((skupina.ZamestnanecMesic != null)) {
                                                        // ted je to uloženo v prumeru, kdyz existuje zamestnanec mesic 
                                                        // (neukladá se už denni prumer v zamestnanec mesic, naopak mesicni prumer v zamestnanecovi)
                                                        slozka.Sazba = skupina.PrumerNemNahr;
                                                    }
                                                    else {
                                                        slozka.Sazba = BLMzdyZalnovio.DejPrumer(skupina.Zamestnanec, 
                                                                (skupina.Doklad?.Rok ?? 0), 
                                                                (skupina.Doklad?.Mesic ?? 0), 
                                                                BLMzdyZalnovio.TypPrumeruMzdyEnum.Hodinový_nem_náhrada, 
                                                                r.Session, 
                                                                skupina.Doklad?.MzdoveParametry);
                                                    }
                                                }
                                                else {
                                                    // Sazba1 to Sazba4 read the same month-data rates as
                                                    // the quantity variants above, again with 0 as the
                                                    // fallback.
                                                    if ((r.DoplnitSazbu == VariantaDoplneniSazbyEnum.Sazba1)) {
                                                        slozka.Sazba = (skupina.ZamestnanecMesic?.Sazba1 ?? Decimal.Zero);
                                                    }
                                                    else {
                                                        if ((r.DoplnitSazbu == VariantaDoplneniSazbyEnum.Sazba2)) {
                                                            slozka.Sazba = (skupina.ZamestnanecMesic?.Sazba2 ?? Decimal.Zero);
                                                        }
                                                        else {
                                                            if ((r.DoplnitSazbu == VariantaDoplneniSazbyEnum.Sazba3)) {
                                                                slozka.Sazba = (skupina.ZamestnanecMesic?.Sazba3 ?? Decimal.Zero);
                                                            }
                                                            else {
                                                                if ((r.DoplnitSazbu == VariantaDoplneniSazbyEnum.Sazba4)) {
                                                                    slozka.Sazba = (skupina.ZamestnanecMesic?.Sazba4 ?? Decimal.Zero);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Only a fixed amount is set here; every computed amount comes from
                    // PrepoctiSkupinuDleFormulare.
                    if ((r.VypocistCastku == VariantaVypocetCastkyEnum.Zadaná_hodnota)) {
                        slozka.Castka = r.HodnotaCastky;
                    }
                }
            }
        }
        
        /// <summary>
        /// Recomputes every line of a group from its form row. It fills fields that derive from row
        /// 1 or from the line's own days, computes the amount by the row's formula, and rounds it.
        /// A derived field is written only when it is 0 or when the form row makes it not editable
        /// (its Zpristupnit flag is false), so a non-zero value typed into an editable field
        /// survives. Throws on a null group; OnChanged calls it only after checking for one.
        /// </summary>
        public static void PrepoctiSkupinuDleFormulare(SkupinaMzdovehoDokladu skupina) {
            // Lines are taken in form-row order, so row 1 is recomputed before later rows copy its
            // values in the same pass. Lines without a form row sort first and are skipped.
            foreach (MzdovaSlozka rdk in skupina.Radky.OrderBy(x => x.RadekFormulare?.Radek)) {
                MzdovyFormularRadek mfr = rdk.RadekFormulare;
                if ((mfr != null)) {
                    if ((mfr.DoplnitDny == VariantaDoplneniDnuEnum.Dny_z_1_řádku)) {
                        // Example: with Dny_z_1_řádku, this line's Dny at 0 and row 1's Dny at 12,
                        // Dny becomes 12. A Dny of 5 in an editable field is kept. Row 1 is the
                        // first line numbered 1 in the group's order; if there is none, the value
                        // becomes 0.
                        if (((rdk.Dny == Decimal.Zero) 
                                    || (mfr.ZpristupnitDny == false))) {
                            MzdovaSlozka radek1 = skupina.Radky.FirstOrDefault(x => x.RadekFormulare?.Radek == 1);
                            rdk.Dny = (radek1?.Dny ?? Decimal.Zero);
                        }
                    }
                    if ((mfr.DoplnitHodiny == VariantaDoplneniHodinEnum.Hodiny_z_1_řádku)) {
                        if (((rdk.Hodiny == Decimal.Zero) 
                                    || (mfr.ZpristupnitHodiny == false))) {
                            MzdovaSlozka radek1 = skupina.Radky.FirstOrDefault(x => x.RadekFormulare?.Radek == 1);
                            rdk.Hodiny = (radek1?.Hodiny ?? Decimal.Zero);
                        }
                    }
                    else {
                        // Same daily-load source as in OnChanged: the shift's Uvazek, else the
                        // month DenniUvazek, else 0.
                        if ((mfr.DoplnitHodiny == VariantaDoplneniHodinEnum.Dny_x_Uvazek)) {
                            if ((((rdk.Hodiny == Decimal.Zero) 
                                        || (mfr.ZpristupnitHodiny == false)))) {
                                decimal realnyUvazek = default(decimal);
                                if (skupina.Smena != null) {
                                    realnyUvazek = skupina.Smena.Uvazek;
                                }
                                else {
                                    if (skupina.ZamestnanecMesic != null) {
                                        realnyUvazek = skupina.ZamestnanecMesic.DenniUvazek;
                                    }
                                }
                                rdk.Hodiny = (realnyUvazek * rdk.Dny);
                            }
                        }
                        else {
                            if ((mfr.DoplnitHodiny == VariantaDoplneniHodinEnum.Dny_x_Hodnota)) {
                                if ((((rdk.Hodiny == Decimal.Zero) 
                                            || (mfr.ZpristupnitHodiny == false)))) {
                                    // Here the row's HodnotaMnozstvi serves as hours per day.
                                    // Example: HodnotaMnozstvi 4 and Dny 5 give Hodiny 20.
                                    rdk.Hodiny = (mfr.HodnotaMnozstvi * rdk.Dny);
                                }
                            }
                        }
                    }
                    // Quantity can take row 1's hours or row 1's quantity, under the same
                    // zero-or-locked rule.
                    if ((mfr.DoplnitMnozstvi == VariantaDoplneniMnozstviEnum.Hodiny_z_1_řádku)) {
                        if (((rdk.Mnozstvi == Decimal.Zero) 
                                    || (mfr.ZpristupnitMnozstvi == false))) {
                            MzdovaSlozka radek1 = skupina.Radky.FirstOrDefault(x => x.RadekFormulare?.Radek == 1);
                            rdk.Mnozstvi = (radek1?.Hodiny ?? Decimal.Zero);
                        }
                    }
                    else {
                        if ((mfr.DoplnitMnozstvi == VariantaDoplneniMnozstviEnum.Množství_z_1_řádku)) {
                            if (((rdk.Mnozstvi == Decimal.Zero) 
                                        || (mfr.ZpristupnitMnozstvi == false))) {
                                MzdovaSlozka radek1 = skupina.Radky.FirstOrDefault(x => x.RadekFormulare?.Radek == 1);
                                rdk.Mnozstvi = (radek1?.Mnozstvi ?? Decimal.Zero);
                            }
                        }
                    }
                    if ((mfr.DoplnitSazbu == VariantaDoplneniSazbyEnum.Sazba_z_1_řádku)) {
                        if (((rdk.Sazba == Decimal.Zero) 
                                    || (mfr.ZpristupnitSazbu == false))) {
                            MzdovaSlozka radek1 = skupina.Radky.FirstOrDefault(x => x.RadekFormulare?.Radek == 1);
                            rdk.Sazba = (radek1?.Sazba ?? Decimal.Zero);
                        }
                    }
                    else {
                        // Puts row 1's amount, not its rate, into this line's Sazba.
                        if ((mfr.DoplnitSazbu == VariantaDoplneniSazbyEnum.Částka_z_1_řádku)) {
                            if (((rdk.Sazba == Decimal.Zero) 
                                        || (mfr.ZpristupnitSazbu == false))) {
                                MzdovaSlozka radek1 = skupina.Radky.FirstOrDefault(x => x.RadekFormulare?.Radek == 1);
                                rdk.Sazba = (radek1?.Castka ?? Decimal.Zero);
                            }
                        }
                    }
                    // Starts from the current amount. A formula not listed below, or a branch that
                    // cannot compute, keeps that amount, and it is still rounded at the end.
                    decimal castka = rdk.Castka;
                    if ((mfr.VypocistCastku == VariantaVypocetCastkyEnum.Dny_x_Sazba)) {
                        castka = (rdk.Dny * rdk.Sazba);
                    }
                    else {
                        if ((mfr.VypocistCastku == VariantaVypocetCastkyEnum.Hodiny_x_Sazba)) {
                            castka = (rdk.Hodiny * rdk.Sazba);
                        }
                        else {
                            if ((mfr.VypocistCastku == VariantaVypocetCastkyEnum.Množství_x_Sazba)) {
                                castka = (rdk.Mnozstvi * rdk.Sazba);
                            }
                            else {
                                // A working-day count of zero is replaced by 1 to avoid dividing
                                // by zero. Example: Dny 10, PracovniDnyVMesici 20 and Sazba 30000
                                // give 15000.
                                if ((mfr.VypocistCastku == VariantaVypocetCastkyEnum.Dny_lom_PovDny_x_Sazba)) {
                                    castka = ((rdk.Dny 
                                                / (skupina.PracovniDnyVMesici == Decimal.Zero ? Decimal.One : skupina.PracovniDnyVMesici)) 
                                                * rdk.Sazba);
                                }
                                else {
                                    // Example: Dny 15 of KalendarniDnyVMesici 30 with Sazba 30000
                                    // give 15000.
                                    if ((mfr.VypocistCastku == VariantaVypocetCastkyEnum.Poměr_kal_dnů)) {
                                        castka = ((rdk.Dny / skupina.KalendarniDnyVMesici) * rdk.Sazba);
                                    }
                                    else {
                                        // Hours over the month's working hours, times the rate.
                                        // Zero working days give 0. Otherwise the group's working
                                        // hours are used when positive, and the daily load times
                                        // working days when they are not.
                                        if ((mfr.VypocistCastku == VariantaVypocetCastkyEnum.Hod_lom_PovHod_x_Sazba)) {
                                            if ((skupina.PracovniDnyVMesici == Decimal.Zero)) {
                                                castka = 0.0m;
                                            }
                                            else {
                                                // je-li zadan uvazek pouzije se
                                                if ((skupina.PracovniHodinyVMesici > Decimal.Zero)) {
                                                    decimal povHodiny = skupina.PracovniHodinyVMesici;
                                                    // First and last day of the document's month, used
                                                    // to tell whether the employee was employed for the
                                                    // whole month.
                                                    DateTime datumOd = new DateTime(skupina.Doklad.Rok, skupina.Doklad.Mesic, 1);
                                                    DateTime datumDo = datumOd.AddMonths(1).AddDays(-1);
                                                    decimal sazba = rdk.Sazba;
                                                    Zamestnanec zam = skupina.Zamestnanec;
                                                    if (((zam != null) 
                                                                && (skupina.Doklad != null))) {
                                                        // A missing end date counts as the month's last day,
                                                        // so only a start after the 1st or an end before
                                                        // month end prorates the rate.
                                                        if (((zam.DatumNastupu > datumOd) 
                                                                    || (zam.DatumUkonceni.GetValueOrDefault(datumDo) < datumDo))) {
                                                            decimal kaldni;
                                                            DateTime od;
                                                            DateTime dod;
                                                            decimal dnu;
                                                            // Calendar days in the month, counted inclusively.
                                                            kaldni = Convert.ToDecimal((datumDo.Date - datumOd.Date).TotalDays) + 1;
                                                            od = datumOd.Date;
                                                            if ((zam.DatumNastupu.Date > datumOd.Date)) {
                                                                od = zam.DatumNastupu.Date;
                                                            }
                                                            dod = datumDo.Date;
                                                            if ((zam.DatumUkonceni.GetValueOrDefault(datumDo).Date < datumDo.Date)) {
                                                                dod = zam.DatumUkonceni.GetValueOrDefault(datumDo).Date;
                                                            }
                                                            // Days employed within the month, counted
                                                            // inclusively. Example: June with a start on 16 June
                                                            // and no end gives od 16, dod 30 and dnu 15, so
                                                            // Sazba 30000 becomes 30000 / 30 * 15 = 15000.
                                                            dnu = (Convert.ToDecimal((dod - od).TotalDays) + 1);
                                                            sazba = AXMath.Round(((sazba / kaldni) * dnu), 2);
                                                        }
                                                    }
                                                    // Example: with that prorated 15000, Hodiny 80 and
                                                    // PracovniHodinyVMesici 160 give 7500.
                                                    castka = ((rdk.Hodiny / povHodiny) * sazba);
                                                }
                                                else {
                                                    // je-li vse v poradku, uvazek by mel byt u pracovniku
                                                    decimal uvazekDen = skupina.ZamestnanecMesic?.DenniUvazek ?? Decimal.Zero;
                                                    // A daily load of 0 from month data, or no month
                                                    // data, also gives 0.
                                                    if (((uvazekDen) == Decimal.Zero)) {
                                                        castka = 0.0m;
                                                    }
                                                    else {
                                                        // Example: Hodiny 40, 20 working days, a load of 8
                                                        // and Sazba 32000 give 40 / 160 * 32000 = 8000.
                                                        castka = ((rdk.Hodiny / ((skupina.PracovniDnyVMesici * (skupina.ZamestnanecMesic?.DenniUvazek ?? Decimal.Zero)))) * rdk.Sazba);
                                                    }
                                                }
                                            }
                                        }
                                        else {
                                            if ((mfr.VypocistCastku == VariantaVypocetCastkyEnum.Proc_Dny_x_Sazba)) {
                                                // Mnozstvi is a percentage of the rate. The daily
                                                // amount has 0.01 subtracted before AXMath.Round to
                                                // 0 places and is then multiplied by the days.
                                                // Example: Sazba 500, Mnozstvi 60 and Dny 5 give 5 *
                                                // Round(299.99, 0).
                                                castka = (rdk.Dny * AXMath.Round((rdk.Sazba * (rdk.Mnozstvi / 100) - 0.01m), 0));
                                            }
                                            else {
                                                if ((mfr.VypocistCastku == VariantaVypocetCastkyEnum.Proc_Hod_x_Sazba)) {
                                                    // Example: Hodiny 8, Sazba 200 and Mnozstvi 25 give
                                                    // 400.
                                                    castka = ((rdk.Hodiny * rdk.Sazba) 
                                                                * (rdk.Mnozstvi / 100));
                                                }
                                                else {
                                                    if ((mfr.VypocistCastku == VariantaVypocetCastkyEnum.Proc_Sazba)) {
                                                        castka = (rdk.Sazba * (rdk.Mnozstvi / 100));
                                                    }
                                                    else {
                                                        // The daily load is the span of the shift's basic
                                                        // hours when a shift is set, else the month
                                                        // DenniUvazek; a shift from 6:00 to 14:00 gives 8.
                                                        // With a load of 0 the current amount is kept.
                                                        if ((mfr.VypocistCastku == VariantaVypocetCastkyEnum.Proc_Hod_lom_uvazek_x_sazba)) {
                                                            decimal uvazekDen = default(decimal);
                                                            if (skupina.Smena != null) {
                                                                uvazekDen = Convert.ToDecimal((skupina.Smena.ZakladniDobaDo 
                                                                                - skupina.Smena.ZakladniDobaOd).TotalHours);
                                                            }
                                                            else {
                                                                uvazekDen = skupina.ZamestnanecMesic?.DenniUvazek ?? Decimal.Zero;
                                                            }
                                                            if ((uvazekDen > Decimal.Zero)) {
                                                                // Example: Hodiny 16, load 8, Sazba 1000 and
                                                                // Mnozstvi 60 give Round(1199.99, 0).
                                                                castka = AXMath.Round(((rdk.Hodiny / uvazekDen) * rdk.Sazba * (rdk.Mnozstvi / 100) - 0.01m), 0);
                                                            }
                                                        }
                                                        else {
                                                            if ((mfr.VypocistCastku == VariantaVypocetCastkyEnum.Nemoc_davka_dny)) {
                                                                // Daily benefit: 0.49 is added before AXMath.Round
                                                                // to 0 places, then the result is multiplied by the
                                                                // days. Example: Sazba 1000, Mnozstvi 60 and Dny 3
                                                                // give Round(600.49, 0) * 3.
                                                                castka = (AXMath.Round((rdk.Sazba * (rdk.Mnozstvi / 100) + 0.49m), 0) 
                                                                            * rdk.Dny);
                                                            }
                                                            else {
                                                                if ((mfr.VypocistCastku == VariantaVypocetCastkyEnum.Nemoc_dávka_hod)) {
                                                                    // The load here comes only from month data, not from
                                                                    // the shift; when it is 0 the current amount is
                                                                    // kept.
                                                                    decimal uvazekDen = (skupina.ZamestnanecMesic?.DenniUvazek ?? Decimal.Zero);
                                                                    if ((uvazekDen > Decimal.Zero)) {
                                                                        // Example: Hodiny 24, load 8, Sazba 1000 and
                                                                        // Mnozstvi 60 give Round(1800.49, 0).
                                                                        castka = AXMath.Round(((((rdk.Hodiny / uvazekDen) * rdk.Sazba) 
                                                                                        * (rdk.Mnozstvi / 100)) 
                                                                                        + 0.49m), 0);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Rounding applies to every line that has a form row, whichever amount formula
                    // ran, and its result is always written back to Castka.
                    if ((mfr.ZpusobZaokrouhleni == VariantaZaokrouhlenitCastkyEnum.Nahoru)) {
                        if ((mfr.DesMistZaokr == 0)) {
                            // With 0 places the amount goes up to a whole number, so 10.01 becomes
                            // 11.
                            rdk.Castka = System.Math.Ceiling(castka);
                        }
                        else {
                            // With a non-zero digit count this multiplies by ten to that power,
                            // so DesMistZaokr = 2 gives Ceiling(castka * 100) / 100: 10.301
                            // becomes 10.31.
                            var rad = (decimal)System.Math.Pow(10, mfr.DesMistZaokr);
                            rdk.Castka = System.Math.Ceiling(castka * rad) / rad;
                        }
                    }
                    else {
                        if ((mfr.ZpusobZaokrouhleni == VariantaZaokrouhlenitCastkyEnum.Dolu)) {
                            if ((mfr.DesMistZaokr == 0)) {
                                // With 0 places the amount goes down to a whole number, so 10.99
                                // becomes 10.
                                rdk.Castka = System.Math.Floor(castka);
                            }
                            else {
                                // Same scaling as the upward branch: DesMistZaokr = 2 gives
                                // Floor(castka * 100) / 100, so 10.709 becomes 10.70.
                                var rad = (decimal)System.Math.Pow(10, mfr.DesMistZaokr);
                                rdk.Castka = System.Math.Floor(castka * rad) / rad;
                            }
                        }
                        else {
                            // Any rounding mode other than up or down falls through here, and
                            // DesMistZaokr is used as a count of decimal places, as in the two
                            // branches above.
                            rdk.Castka = AXMath.Round(castka, mfr.DesMistZaokr);
                        }
                    }
                }
            }
        }
    }
}
