/*
 * Checks and reacts to changes on DodaciList documents, both ordinary delivery notes and those of
 * type Prodejka, and runs batch operations that build them from received orders and invoice them.
 * OnChanged is the central hook. On property writes it sets dependent values such as payment
 * method, dates, VAT groups, rounding and Balikobot package records. On whole-object validation it
 * builds ledger items, cash documents and VAT rows, checks receivable limits and EET, and reports
 * problems through e.Error. The instance flags NacitaniObjednavky, VynutitKontroluDPH, RezimKASA
 * and PriFakturaci change how OnChanged behaves, and NactiPohybyZObjednavekDoslych switches the
 * first two on and off around its own writes. The invoicing methods open their own data spaces and
 * save one invoice at a time, calling Prerusit(false) on a failure before going on to the next
 * group or note.
 */
using Torravio.Framework;
using Torravio.WMS;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Validation logic registered for DodaciList through the AXProxy attribute. The public flags
    /// below belong to this validator instance, so a flag left set by one operation still affects
    /// later change events handled by the same instance.
    /// </summary>
    [AXProxy(typeof(DodaciList))]
    public class DodaciListValidace : DokladValidace<DodaciList>
    {
        public DodaciListValidace(AXSpace dataSpace) : base(dataSpace)
        {

        }
        /// <summary>
        /// Batch job that fills the cash-on-delivery variable symbol from Balikobot. It selects
        /// notes with no VSDobirky, a cash-on-delivery payment method, a VydejniMisto and at least
        /// one package with a positive PackageID, and it handles only those that already have an
        /// invoice. Each note is saved on its own. A save failure is logged as Critical and
        /// rethrown, which ends the run while notes saved earlier stay saved. The 100 ms delay runs
        /// after every note, skipped ones included, so a run over 50 notes takes at least five
        /// seconds.
        /// </summary>
        [GodFunction]
        public static async Task NactiVSDoDLzBalikobot()
        {
            using (DatovyProstor<DodaciList> ds = new DatovyProstor<DodaciList>(null, true))
            {
                // Validation logic for PolozkaSaldokonta is added to the space because the loop
                // writes to the invoice's ledger item as well as to the note.
                ds.PridejValidacniLogiku(typeof(PolozkaSaldokonta));
                var dls = ds.Query<DodaciList>().Where(x => x.VSDobirky == null && x.ZpusobUhrady.JeDobirka && x.VydejniMisto != null && x.Balikobot.Any(y => y.PackageID > 0));
                foreach (DodaciList dl in dls)
                {
                    // Notes without an invoice are passed over, because the symbol is copied onto
                    // the invoice's ledger item and there would be nowhere to put it.
                    if (dl.Faktura != null)
                    {
                        // A null result means no symbol could be obtained, and the note is then
                        // left as it is.
                        string vs = await DodaciList.DejBalikobotVS(dl);
                        if (vs != null)
                        {
                            dl.VSDobirky = vs;
                            // The ledger item's symbol is written only when it differs, so a
                            // matching value does not cause a needless property write.
                            if (dl.Faktura.PohybSaldokonta.PolozkaSalda.VariabilniSymbol != vs)
                            {
                                dl.Faktura.PohybSaldokonta.PolozkaSalda.VariabilniSymbol = vs;
                            }
                            // Saving inside the loop commits each note on its own, so a later
                            // failure does not undo earlier ones.
                            if (!ds.Save(true))
                            {
                                SupervisorCore.LogException(ds.Exception, LogSeverityEnum.Critical);
                                throw ds.Exception;
                            }

                        }
                    }
                    await Task.Delay(100);
                }
            }
        }

        /// <summary>
        /// When true, validation of a Prodejka skips building ledger movements and cash documents
        /// for its payments, but it still recalculates VAT rows, EET and the other checks.
        /// </summary>
        public bool RezimKASA { get; set; }
        /// <summary>
        /// True while NactiPohybyZObjednavekDoslych copies the order header onto the note. It stops
        /// the Cenik and JsouCenySDPH dialogs and the DUZP VAT-group recheck from running during
        /// the copy.
        /// </summary>
        public bool NacitaniObjednavky { get; set; }
        /// <summary>
        /// When true, a DUZP write rechecks VAT groups even if the year did not change, and it
        /// applies new groups without asking the user.
        /// </summary>
        public bool VynutitKontroluDPH { get; set; }
        /// <summary>
        /// A public field rather than a property. When true, the container-quantity check at the
        /// end of validation is skipped.
        /// </summary>
        public bool PriFakturaci;

        /// <summary>
        /// Whenever SupervisorKlasikCore.JeBrirovan is set, workflow DL1 is returned whatever the
        /// document is. Otherwise the base class decides.
        /// </summary>
        public override AXWorkflowType DejWorkflow(DatovyObjekt data)
        {
            if (SupervisorKlasikCore.JeBrirovan)
                return AXWorkflowType.DL1;
            return base.DejWorkflow(data);
        }

        /// <summary>
        /// Handles several kinds of change events in turn. On PropertyRead of a new note, Typ is
        /// set to Dodací_list. On BecomeEditable of a saved Prodejka, payment placeholders are
        /// added. On PropertyWritten, the named property's dependent values are updated. On
        /// Validated with no property name, the save-time rules run. Some branches add to e.Error
        /// on a new line and others overwrite it, so a later overwrite can hide an earlier message.
        /// </summary>
        public override void OnChanged(DodaciList data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            if (e.Reason == IAXObjectChangedReasonEnum.PropertyRead && data.IsNew)
                data.Typ = TypDodacihoListuEnum.Dodací_list;
            // Runs only when this validator sets the logic type and a saved Prodejka becomes
            // editable. It makes sure the note has one payment per payment kind that is either
            // unbound (RadaProdejek null) or bound to the note's series. Payments added here are
            // flagged Fake and existing ones are left alone. For example, with three matching
            // kinds and a saved cash payment, two Fake payments are added. data.Rada is
            // dereferenced, so the note must have a series.
            if (UrcujiciTypLogiky == typeof(DodaciList) && e.BecomeEditable && data.Typ == TypDodacihoListuEnum.Prodejka && !data.IsNew)
            {
                foreach (DruhPlatbyProdejky item in data.Session.Query<DruhPlatbyProdejky>().Where(x => x.RadaProdejek == null || x.RadaProdejek.Oid == data.Rada.Oid))
                {
                    // Payments are matched to kinds by Oid, so a kind never gets a second payment.
                    PlatbaProdejky platba = data.Platby.Where(x => x.Druh.Oid == item.Oid).FirstOrDefault();
                    if (platba == null)
                    {
                        platba = new PlatbaProdejky(data.Session);
                        data.Platby.Add(platba);
                        platba.Druh = item;
                        platba.Fake = true;
                    }
                }

            }
            // Property-write handling applies only to notes not marked deleted. Each branch below
            // checks e.PropertyName on its own, so one write can match more than one branch, as
            // Typ and DUZP do.
            if (e.Reason == IAXObjectChangedReasonEnum.PropertyWritten && !data.IsDeleted)
            {
                // A new customer causes three things in order: an informative receivable-limit
                // message, Typ taken from the customer's TypDL, and the payment method. The
                // message here never blocks. The blocking check is in the Validated branch.
                if (e.PropertyName == nameof(DodaciList.Subjekt) && data.Subjekt != null)
                {
                    if (!data.PotlacitLimitPohledavek)
                    {
                        var sub = data.Subjekt.PravniSubjekt;
                        if (sub != null)
                        {
                            // A zero limit on the legal entity falls back to the global
                            // LimitPohledavek. If the result is still zero or negative, no check
                            // is done. For example, an entity limit of 0 with a global limit of
                            // 50000 gives 50000.
                            decimal limit = sub.LimitPohledavek;
                            if (limit == 0m)
                                limit = SupervisorKlasikCore.Nastaveni.LimitPohledavek;
                            if (limit > 0)
                            {
                                // Adds up the national-currency amount still to be paid on the
                                // legal entity's ledger items of the two receivable kinds listed.
                                // Receivables from receipts (Pohledávka_z_prodejek) are not
                                // counted.
                                decimal nezaplaceno = data.Session.Query<PolozkaSaldokonta>()
                                .Where(x => x.Subjekt != null && x.Subjekt.PravniSubjekt == sub &&
                                (x.Druh == DruhPolozkySaldaEnum.Pohledávka_z_fakturace || x.Druh == DruhPolozkySaldaEnum.Jiná_pohledávka)).Sum(x => x.CastkaZbyvaUhraditNarMena);

                                decimal nevyfakturovano = 0;

                                // Delivery notes of type Dodací_list that are not yet in an
                                // invoice group count as uninvoiced, unless
                                // NezahrnovatDLDoLimituPohledavek is set. NeprimaKotace decides
                                // how the rate converts the amount. For Castka 1000 and KurzMeny
                                // 25, the indirect branch gives 1000 / 25 = 40 and the direct
                                // branch gives 1000 × 25 = 25000. Only the indirect branch treats
                                // a zero rate as 1.
                                if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                                {
                                    if (!SupervisorKlasikCore.Nastaveni.NezahrnovatDLDoLimituPohledavek)
                                    {
                                        nevyfakturovano = data.Session.Query<DodaciList>()
                                        .Where(x => x.Subjekt != null && x.Subjekt.PravniSubjekt == sub && x.Typ == TypDodacihoListuEnum.Dodací_list && x.SkupinaFaktury == null).Sum(x => x.Castka / Convert.ToDecimal(x.KurzMeny == 0 ? 1f : x.KurzMeny));
                                    }
                                }
                                else
                                {
                                    if (!SupervisorKlasikCore.Nastaveni.NezahrnovatDLDoLimituPohledavek)
                                    {
                                        nevyfakturovano = data.Session.Query<DodaciList>()
                                       .Where(x => x.Subjekt != null && x.Subjekt.PravniSubjekt == sub && x.Typ == TypDodacihoListuEnum.Dodací_list && x.SkupinaFaktury == null).Sum(x => x.Castka * Convert.ToDecimal(x.KurzMeny));
                                    }
                                    else
                                    {
                                        nevyfakturovano = 0;
                                    }
                                }
                                // The comparison is strict, so a total exactly equal to the limit
                                // produces no message.
                                if (nezaplaceno + nevyfakturovano > limit)
                                {
                                    SupervisorCore.ShowDialogMessage($"Překročen limit pohledávek {limit:N} Kč{Environment.NewLine}Neuhrazené pohledávky {nezaplaceno:N} Kč{Environment.NewLine}Nevyfakturované DL {nevyfakturovano:N} Kč");
                                }
                            }
                        }
                    }

                    // The customer's TypDL overrides the type before the payment method is chosen.
                    // So when the customer forces Prodejka, the check below leaves that type's
                    // payment method alone.
                    if (data.Subjekt?.TypDL != null)
                        data.Typ = data.Subjekt.TypDL.Value;

                    // The customer's own payment method is used first, then its legal entity's. If
                    // both are null, ZpusobUhrady is left unchanged.
                    var zu = (data.Subjekt?.ZpusobUhrady ?? data.Subjekt?.PravniSubjekt?.ZpusobUhrady);

                    if (data.Subjekt != null && zu != null && data.Typ != TypDodacihoListuEnum.Prodejka)
                        data.ZpusobUhrady = zu;
                }
                // A new Datum on or before the stock closing date (UzaverkaZasob.BlokacePoDatum)
                // only adds an error, and the value is not copied on. Otherwise DUZP and the date
                // of every product movement follow Datum, and writing DUZP can start the DUZP
                // branches below.
                if (e.PropertyName == nameof(data.Datum))
                {
                    if (data.Datum <= UzaverkaZasob.BlokacePoDatum)
                    {
                        // This adds to any existing error text: an empty error stays empty, and a
                        // non-empty one gets a line break before the new message.
                        e.Error = string.IsNullOrWhiteSpace(e.Error) ? "" : e.Error + Environment.NewLine;
                        e.Error += $"Sklad je uzavřen k editaci po datum {UzaverkaZasob.BlokacePoDatum.ToShortDateString()}";
                    }
                    else
                    {
                        data.DUZP = data.Datum;

                        foreach (PohybProduktu pp in data.PohybyProduktu)
                            pp.Datum = data.Datum;
                    }
                }

                // nastavMesicDPH picks the VAT period record that matches the new DUZP.
                if (e.PropertyName == nameof(DodaciList.DUZP))
                {
                    nastavMesicDPH(data);
                }
                // Every package record takes the carrier type of the new delivery method, or Jiný
                // if none is set. A method for which JeWedo is true turns on SMS and e-mail
                // carrier notices. No branch turns them off again.
                if (e.PropertyName == nameof(DodaciList.ZpusobDodani))
                {
                    foreach (var bb in data.Balikobot)
                        bb.TypPrepravce = data.ZpusobDodani?.TypPrepravce ?? TypPrepravceEnum.Jiný;
                    if (JeWedo(data.ZpusobDodani))
                    {
                        data.SMSAvizoPrepravce = true;
                        data.EmailAvizoPrepravce = true;
                    }

                }
                // Switching to Prodejka makes the note a tax document with the "HOT" payment
                // method and adds one payment per matching kind. Unlike the editable case above,
                // these payments are not flagged Fake. EET is on only when EET evidence is
                // configured and the series has an EET profile. Switching to any other type sets
                // "PRE", clears the tax-document flag, zeroes payment amounts but keeps the
                // payments, deletes advance deductions and turns off EET. VAT is recalculated in
                // both cases.
                if (e.PropertyName == nameof(DodaciList.Typ))
                {
                    if (data.Typ == TypDodacihoListuEnum.Prodejka)
                    {
                        data.JeDanovyDoklad = true;
                        data.ZpusobUhrady = ZpusobUhrady.DejZpusobUhradyProKod(data.Session, "HOT");
                        foreach (DruhPlatbyProdejky item in data.Session.Query<DruhPlatbyProdejky>().Where(x => x.RadaProdejek == null || x.RadaProdejek.Oid == data.Rada.Oid))
                        {
                            PlatbaProdejky platba = data.Platby.Where(x => x.Druh.Oid == item.Oid).FirstOrDefault();
                            if (platba == null)
                            {
                                platba = new PlatbaProdejky(data.Session);
                                data.Platby.Add(platba);
                                platba.Druh = item;
                            }
                        }
                        if (SupervisorKlasikCore.Nastaveni.DruhEET != DruhEETEnum.Bez_evidence && data.Rada.ProfilEET != null)
                            data.JeTrzbaEET = true;
                        else
                            data.JeTrzbaEET = false;
                    }
                    else
                    {
                        data.ZpusobUhrady = ZpusobUhrady.DejZpusobUhradyProKod(data.Session, "PRE");
                        data.JeDanovyDoklad = false;
                        foreach (PlatbaProdejky plat in data.Platby.ToList())
                        {
                            plat.Castka = 0;
                        }
                        // The loop runs over a ToList copy, so deleting deductions does not
                        // disturb the loop over the live collection.
                        foreach (OdpocetZalohy odpocet in data.OdpoctyZaloh.ToList())
                        {
                            odpocet.Delete();
                        }

                        data.JeTrzbaEET = false;
                    }
                    data.PrepoctiDPH();
                }

                // Recomputes the rounding difference, where the rounded total equals net + VAT +
                // CastkaZaokrouhleni. Nezaokrouhlovat forces 0. A Prodejka rounds to whole units,
                // or, when the legislation setting is "SK", uses BLFaktury cash rounding for the
                // currency code. Other types round to DesetinnychMistZaokrohleni places. For
                // example, net 100.40 + VAT 21.08 = 121.48 rounds to 121 and gives −0.48, while
                // with two places it gives 0.
                if (e.PropertyName == nameof(DodaciList.CastkaDPH)
                    || e.PropertyName == nameof(DodaciList.CastkaBezDPH)
                    || e.PropertyName == nameof(DodaciList.Typ)
                    || e.PropertyName == nameof(DodaciList.Nezaokrouhlovat))
                {
                    if (!data.IsDeleted)
                    {
                        if (data.Nezaokrouhlovat)
                        {
                            data.CastkaZaokrouhleni = 0;
                        }
                        else if (data.Typ == TypDodacihoListuEnum.Prodejka)
                        {
                            if (SupervisorKlasikCore.Nastaveni.LegislativaZeme == "SK")
                            {
                                decimal castkaUhrada = data.CastkaBezDPH + data.CastkaDPH;
                                decimal zaokrouhleno = BLFaktury.ZaokrouhliCastkuHotove(castkaUhrada, data.Mena?.Kod);
                                data.CastkaZaokrouhleni = zaokrouhleno - castkaUhrada;
                            }
                            else
                            {
                                decimal castkaUhrada = data.CastkaBezDPH + data.CastkaDPH;
                                decimal zaokrouhleno = AXMath.Round(castkaUhrada, 0);
                                data.CastkaZaokrouhleni = zaokrouhleno - data.CastkaBezDPH - data.CastkaDPH;
                            }
                        }
                        else
                        {
                            decimal castkaUhrada = data.CastkaBezDPH + data.CastkaDPH;
                            decimal zaokrouhleno = AXMath.Round(castkaUhrada, data.DesetinnychMistZaokrohleni);
                            data.CastkaZaokrouhleni = zaokrouhleno - data.CastkaBezDPH - data.CastkaDPH;
                        }
                    }
                }

                // A return (VytvorVratku) is created only when PuvodniDL is set and the old value
                // was not a DodaciList. So setting it for the first time creates the return, but
                // replacing one original note with another does not.
                if (e.PropertyName == nameof(DodaciList.PuvodniDL) && !data.IsDeleted)
                {
                    string textChyby = "";
                    if (data.PuvodniDL != null && !(e.OldValue is DodaciList))
                        data.VytvorVratku(data.PuvodniDL.Oid, ref textChyby);
                }

                // A price-list change on a note that already has lines asks whether to fill in
                // prices again. It does not ask while an order is being loaded, because
                // NacitaniObjednavky then suppresses it.
                if (e.PropertyName == nameof(DodaciList.Cenik) && data.Cenik != null && !data.IsDeleted && data.PohybyProduktu.Count > 0 && !NacitaniObjednavky)
                {
                    if (SupervisorCore.ShowDialogMessage($"Změnily se podklady ke stanovení ceny.{Environment.NewLine}Doplnit znovu ceny v řádcích?", "Změna ceníku", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.Yes)
                    {
                        if (e.PropertyName == nameof(DodaciList.JsouCenySDPH) && data.Cenik == null && e.OldValue is bool oldValue)
                            data.DoplnProdejniCeny(oldValue);
                        else
                            data.DoplnProdejniCeny();
                    }
                }

                // Runs only when the old value is a bool. Switching from NO to YES offers to add
                // VAT to unit prices, and switching from YES to NO offers to remove it. The result
                // is rounded to 3 places using the product's VAT rate. For example, at 21 %, 100
                // becomes 121.000, and 121 becomes 121 × 100 / 121 = 100.000. VAT and document
                // totals are recalculated even when the user answers No.
                if (e.PropertyName == nameof(Doklad.JsouCenySDPH) && !data.IsDeleted && data.PohybyProduktu.Count > 0 && !NacitaniObjednavky)
                {
                    if (e.OldValue is bool jeSDPH)
                    {
                        bool prevestNaCenuBezDph = false;
                        bool prevestNaCenuSDph = false;
                        if (!jeSDPH && data.JsouCenySDPH)
                        {
                            if (SupervisorCore.ShowDialogMessage($"Změněno Ceny s DPH z NE na ANO.{Environment.NewLine}Dodanit ceny v řádcích?", "Změna stanovení DPH u cen", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.Yes)
                                prevestNaCenuSDph = true;
                        }
                        else
                        if (jeSDPH && !data.JsouCenySDPH)
                        {
                            if (SupervisorCore.ShowDialogMessage($"Změněno Ceny s DPH z ANO na NE.{Environment.NewLine}Oddanit ceny v řádcích?", "Změna stanovení DPH u cen", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.Yes)
                                prevestNaCenuBezDph = true;
                        }
                        foreach (PohybProduktu pp in data.PohybyProduktu)
                        {
                            // Lines without a product or a document are also left unchanged.
                            if (pp.Produkt != null && pp.Doklad != null && (pp.RadekSady == null || pp.RadekSady == pp)) // sady - u subproduktu v sadě se počítá cena sady, ne produktu
                            {
                                if (prevestNaCenuSDph)
                                {
                                    pp.CenaVynos = AXMath.Round((pp.CenaVynos * (100m + Convert.ToDecimal(pp.Produkt.SazbaDPH)) / 100m), 3);
                                }
                                else if (prevestNaCenuBezDph)
                                {
                                    pp.CenaVynos = AXMath.Round((pp.CenaVynos * (100m) / (100m + Convert.ToDecimal(pp.Produkt.SazbaDPH))), 3);
                                }
                            }
                        }
                        data.PrepoctiDPH();
                        data.PrepoctiDoklad();
                    }
                }
                // Only a note not yet saved gets EvidencniCisloDD. A Prodejka with Cislo 1234 gets
                // "P1234", and any other type gets "1234". After the first save the value is no
                // longer derived from Cislo.
                if (e.PropertyName == "Cislo" || e.PropertyName == "Rada" || e.PropertyName == "Typ")
                {
                    if (data.IsNew)
                    {
                        if (data.Typ == TypDodacihoListuEnum.Prodejka)
                            data.EvidencniCisloDD = $"P{data.Cislo}";
                        else
                            data.EvidencniCisloDD = $"{data.Cislo}";
                    }
                }
                // A new place of supply re-derives the VAT group of every line with a product
                // straight away, without asking. All lines share one XPCollection of VAT groups.
                if (e.PropertyName == nameof(data.MistoPlneni))
                {

                    XPCollection<SkupinaDPH> skupinyDPH = new XPCollection<SkupinaDPH>(data.Session);
                    foreach (var r in data.PohybyProduktu.Where(x => x.Produkt != null))
                    {
                        r.SkupinaDPH = SkupinaDPH.DejSkupinuProdejPodleProduktu(
                           r.Produkt,
                           data.PrenesenaDanovaPovinnost,
                           data.MistoPlneni,
                           data.RegistracekDPH,
                           data.DUZP,
                           skupinyDPH,
                           data);
                    }
                }
                // A change of reverse-charge status re-derives the VAT groups the same way as a
                // change of place of supply.
                if (e.PropertyName == nameof(data.PrenesenaDanovaPovinnost) && !data.IsDeleted)
                {

                    XPCollection<SkupinaDPH> skupinyDPH = new XPCollection<SkupinaDPH>(data.Session);
                    foreach (var r in data.PohybyProduktu.Where(x => x.Produkt != null))
                    {
                        r.SkupinaDPH = SkupinaDPH.DejSkupinuProdejPodleProduktu(
                            r.Produkt,
                            data.PrenesenaDanovaPovinnost,
                            data.MistoPlneni,
                            data.RegistracekDPH,
                            data.DUZP,
                            skupinyDPH,
                           data);
                    }
                }
                // When the delivery status becomes Doručeno, DatumDo is set to today. The deferred
                // batch invoicing later uses DatumDo as the invoice DUZP.
                if (e.PropertyName == nameof(data.StavPrepravyTorravio))
                {
                    if (data.StavPrepravyTorravio?.StavTorravio == StavyDopravyTorravioEnum.Doručeno)
                    {
                        data.DatumDo = DateTime.Today;
                    }
                }
                if (e.PropertyName == nameof(DodaciList.DUZP))
                {
                    // The condition reads as (old value is a date AND its year differs from the
                    // new DUZP year) OR VynutitKontroluDPH. So moving DUZP from December 31 of one
                    // year to January 2 of the next triggers the check, but a move within the same
                    // year does not unless it is forced.
                    if ( e.OldValue is DateTime oldDatum && oldDatum.Year != data.DUZP.Year || VynutitKontroluDPH)
                    {
                        // Notes that are already invoiced or still loading an order, and notes
                        // without lines, keep their VAT groups.
                        if (data.PohybyProduktu.Count > 0 && !NacitaniObjednavky && data.Faktura == null)
                        {
                            XPCollection<SkupinaDPH> skupinyDPH = new XPCollection<SkupinaDPH>(data.Session);
                            bool zmena = false;
                            foreach (PohybProduktu pp in data.PohybyProduktu.Where(x => x.Produkt != null))
                            {
                                // pokusit se stanovit platnou skupinu DPH za produkt
                                var novaSkupinaDPH = SkupinaDPH.DejSkupinuProdejPodleProduktu(
                                    pp.Produkt,
                                    data.PrenesenaDanovaPovinnost,
                                    data.MistoPlneni,
                                    data.RegistracekDPH,
                                    data.DUZP,
                                    skupinyDPH,
                                    data);
                                // The first pass only finds out whether any line's group would
                                // change, so the user is asked at most once instead of once per
                                // line.
                                if (novaSkupinaDPH != pp.SkupinaDPH)
                                {
                                    zmena = true;
                                }
                            }
                            if (zmena)
                            {
                                // With VynutitKontroluDPH set, the new groups are applied without
                                // a dialog. This is how NactiPohybyZObjednavekDoslych forces a VAT
                                // check after loading.
                                if (VynutitKontroluDPH || SupervisorCore.ShowDialogMessage($"Změnily se podklady pro stanovení DPH.{Environment.NewLine}Doplnit znovu skupiny DPH v řádcích?", "Změna DPH", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.Yes)
                                {
                                    foreach (var r in data.PohybyProduktu.Where(x => x.Produkt != null))
                                    {
                                        r.SkupinaDPH = SkupinaDPH.DejSkupinuProdejPodleProduktu(
                                            r.Produkt,
                                            data.PrenesenaDanovaPovinnost,
                                            data.MistoPlneni,
                                            data.RegistracekDPH,
                                            data.DUZP,
                                            skupinyDPH,
                                            data);
                                    }
                                }
                            }
                        }
                    }
                }
                if (e.PropertyName == "CisloPrepravy" || e.PropertyName == "ZpusobDodani")
                {

                    // A single package record is created automatically only while the note has
                    // none and a tracking number and a delivery method with a carrier type are
                    // set. Its weight stays 0 unless GenerovatVychoziBaliky is on. In that case it
                    // uses VahaBaliku when positive, and otherwise the sum of product weight ×
                    // quantity. For example, 2 × 1.5 kg + 1 × 0.4 kg = 3.4 kg.
                    if (!data.Balikobot.Any() && !string.IsNullOrEmpty(data.CisloPrepravy) && data.ZpusobDodani != null && data.ZpusobDodani.TypPrepravce != null)
                    {
                        BalikobotPackage p = new BalikobotPackage(data.Session) { Doklad = data, CarrierID = data.CisloPrepravy, TypPrepravce = (TypPrepravceEnum)data.ZpusobDodani.TypPrepravce, Vaha = 0, CarrierBalikobot = GetCarrier((TypPrepravceEnum)data.ZpusobDodani.TypPrepravce), TrackURL = data.TrackURL };
                        if (SupervisorKlasikCore.Nastaveni.GenerovatVychoziBaliky)
                        {
                            p.Vaha = data.VahaBaliku > 0 ? data.VahaBaliku : data.PohybyProduktu.Sum(x => (x.Produkt?.VahaKg ?? 0) * x.Mnozstvi);
                        }
                    }
                }
            }

            // Local helper that maps the delivery method's carrier type to the Balikobot carrier
            // value. Any type without its own case, Jiný included, maps to GLS.
            BalikoBot.Carriers GetCarrier(TypPrepravceEnum typPrepravce)
            {
                switch (typPrepravce)
                {
                    case TypPrepravceEnum.GLS:
                        return BalikoBot.Carriers.GLS;
                    case TypPrepravceEnum.Zásilkovna:
                        return BalikoBot.Carriers.ZASILKOVNA;
                    case TypPrepravceEnum.DPD:
                        return BalikoBot.Carriers.DPD;
                    case TypPrepravceEnum.Česká_Pošta:
                        return BalikoBot.Carriers.CP;
                    case TypPrepravceEnum.PPL:
                        return BalikoBot.Carriers.PPL;
                    case TypPrepravceEnum.Schenker:
                        return BalikoBot.Carriers.SCHENKER;
                    case TypPrepravceEnum.Geis:
                        return BalikoBot.Carriers.GEIS;
                    case TypPrepravceEnum.Kurier123:
                        return BalikoBot.Carriers.KURIER_123;
                    case TypPrepravceEnum.FOFR:
                        return BalikoBot.Carriers.FOFR;
                    case TypPrepravceEnum.DHL:
                        return BalikoBot.Carriers.DHL;
                    case TypPrepravceEnum.SDS:
                        return BalikoBot.Carriers.SDS;
                    case TypPrepravceEnum.QDL:
                        return BalikoBot.Carriers.QDL;
                    case TypPrepravceEnum.SPS:
                        return BalikoBot.Carriers.SPS;
                    default:
                        return BalikoBot.Carriers.GLS;
                }
            }

            // Save-time validation runs only for the whole object (PropertyName null), only when
            // the note is not deleted, and only when it is not opened just for settlement
            // (OtevrenJenKZuctovani). DatumPoslZmeny is stamped first. A zero exchange rate then
            // ends validation with an error, before any ledger, VAT, EET or container step.
            if (e.Reason == IAXObjectChangedReasonEnum.Validated && e.PropertyName == null && !data.IsDeleted && !data.OtevrenJenKZuctovani)
            {
                data.DatumPoslZmeny = DateTime.Now;
                if (data.KurzMeny == 0)
                {
                    e.Error = "Nazadán kurz měny";
                    return;
                }
                // aktualizovat evidenci v pokladně
                if (data.Typ == TypDodacihoListuEnum.Prodejka)
                {
                    // For a Prodejka, any remaining DoplatitCastka is added to the cash payment in
                    // the national currency. For example, cash 500 with 20 still due becomes 520.
                    // If there is no such payment, the error is set but processing continues.
                    PlatbaProdejky ppkOhotove = data.Platby.Where(x => x.Druh?.Mena?.Oid == Mena.OidNarodniMeny && x.Druh.Platidlo == SystemoveDruhyPlatbyEnum.Hotovost).FirstOrDefault();
                    if (data.DoplatitCastka != 0m)
                    {
                        if (ppkOhotove == null)
                            e.Error = "Nanalezen druh platby pro platbu v hotovosti";
                        else
                            ppkOhotove.Castka = ppkOhotove.Castka + data.DoplatitCastka;
                    }
                    if (!RezimKASA)
                    {
                        foreach (PlatbaProdejky platbaProdejky in data.Platby.ToList())
                        {
                            // Each payment takes its exchange rate from its payment kind.
                            DruhPlatbyProdejky druh = platbaProdejky.Druh;
                            // nastavit měnu na platbě - vycházeli jsme při pořízení dokladu z měny dokumentu
                            platbaProdejky.MenaKurz = druh.KurzMeny;

                            // propojit pohyb?
                            PohybSaldokonta pokPro = platbaProdejky.PohybSalda;
                            // je platba > 0 nebo se projevila na salde někdy dříve?
                            if (platbaProdejky.Castka != 0)
                            {
                                // For a non-zero payment whose kind keeps no ledger
                                // (Bez_saldokonta), any linked movement is deleted. Before that,
                                // its ledger item's prescribed amount is set to 0, and the item
                                // itself is kept.
                                if (druh.VariantaPohledávky == VariantaPohledavkyZProdejky.Bez_saldokonta)
                                {
                                    // nejsou pravidla pro založení položky salda, ale existuje navázaný pohyb salda
                                    if (platbaProdejky.PohybSalda != null)
                                    {
                                        if (platbaProdejky.PohybSalda.PolozkaSalda != null)
                                            platbaProdejky.PohybSalda.PolozkaSalda.CastkaPredpis = 0;
                                        platbaProdejky.PohybSalda.Delete();
                                    }
                                    platbaProdejky.PohybSalda = null;
                                }
                                else
                                {
                                    // dle pravidla pro druh pohybu na položku salda pro saldokonto (dle č.dokladu, ...)
                                    string cisloPolozky = "";
                                    string doklad = "";
                                    // The ledger item number is the accounting-year value, then
                                    // the trimmed KodPohledavky, then the note number, or the sale
                                    // date as yyMMdd. For example, for year value Y, code "AB" and
                                    // Cislo 57, the number is Y followed by AB57. With the date
                                    // variant, all receipts of one kind sold on the same day share
                                    // one item number.
                                    if (druh.VariantaPohledávky == VariantaPohledavkyZProdejky.Cislo_DL)
                                    {
                                        cisloPolozky = $"{data.Rada.UcetniRok.Rok}{druh.KodPohledavky.Trim()}{data.Cislo}";
                                        doklad = data.Cislo.ToString();
                                    }
                                    else if (druh.VariantaPohledávky == VariantaPohledavkyZProdejky.Datum_prodeje)
                                    {
                                        cisloPolozky = $"{data.Rada.UcetniRok.Rok}{druh.KodPohledavky.Trim()}{data.Datum.ToString("yyMMdd")}";
                                        doklad = data.Datum.ToString("yyMMdd");
                                    }
                                    // načtení / vytvoření pohybu salda s přiřazenou položkou pro naše saldo ...
                                    if (pokPro == null)
                                        pokPro = new PohybSaldokonta(data.Session);
                                    pokPro.Objekt = data.GUID;
                                    // If the item number has changed, for example because Cislo or
                                    // Datum was edited, the old item is unlinked so that the item
                                    // for the new number is looked up or created instead.
                                    if (pokPro.PolozkaSalda != null && pokPro.PolozkaSalda.Polozka != cisloPolozky)
                                        pokPro.PolozkaSalda = null;
                                    PolozkaSaldokonta polP = pokPro.PolozkaSalda;
                                    if (polP == null)
                                    {
                                        // je k položce již vytvořen jiný pohyb s touto položkou?
                                        polP = data.Session.Query<PolozkaSaldokonta>().Where(x => x.Polozka == cisloPolozky).FirstOrDefault();
                                        if (polP == null)
                                        {
                                            // nebo jedem novou ?
                                            polP = new PolozkaSaldokonta(data.Session);
                                            polP.Polozka = cisloPolozky;
                                            polP.Druh = DruhPolozkySaldaEnum.Pohledávka_z_prodejek;
                                            polP.VariabilniSymbol = doklad;
                                            polP.ZpusobUhrady = ZpusobUhrady.DejZpusobUhradyProDruhPlatby(data.Session, druh.Platidlo);
                                        }
                                    }
                                    // povinný text položky (po tom, zda-li je nová či ne)
                                    polP.Text = $"{druh.TextPohledavky} *{platbaProdejky.Poznamka?.Trim()}";
                                    polP.DatumZapisu = data.Datum;
                                    polP.DatumSplatnosti = data.Datum;
                                    polP.Ucet = druh.UcetPohledavky;
                                    if (druh.VariantaPohledávky == VariantaPohledavkyZProdejky.Datum_prodeje)
                                    {
                                        // na datum nepřipojujeme doklad, aby mohl být položek > než 1
                                        polP.Doklad = null;
                                        polP.Subjekt = data.PravniSubjekt;
                                        polP.Mena = druh.Mena;
                                        polP.KurzMeny = druh.KurzMeny;
                                    }
                                    else
                                    {
                                        // normálně přidáme doklad odkud platba pochází
                                        polP.Doklad = data;
                                        polP.Subjekt = data.PravniSubjekt;
                                        polP.Mena = druh.Mena;
                                        polP.KurzMeny = druh.KurzMeny;
                                    }
                                    // The movement's amount fields are zeroed, and then Castka is
                                    // set from the payment below. CastkaNaDokladu stays 0.
                                    pokPro.Druh = DruhPohybuSaldaOperativniEnum.Dodáno;
                                    pokPro.Strana = StranaPohybuSaldokonta.My;
                                    pokPro.Datum = data.Datum;
                                    pokPro.Castka = 0;
                                    pokPro.KurzMeny = data.KurzMeny;
                                    pokPro.CastkaNaDokladu = 0;
                                    pokPro.MenaDokladu = data.Mena;
                                    pokPro.KurzDokladu = data.KurzMeny;
                                    // natahneme nastavené vlastnosti zpátky na platbu
                                    pokPro.PolozkaSalda = polP;
                                    platbaProdejky.PohybSalda = pokPro;
                                    decimal castkaPred = platbaProdejky.Castka;
                                    platbaProdejky.PohybSalda.Castka = castkaPred;
                                    // The item's prescribed amount is set to this payment's
                                    // amount, replacing the earlier value rather than adding to
                                    // it.
                                    polP.CastkaPredpis = castkaPred;
                                }
                            }
                            else if (platbaProdejky.PohybSalda != null)
                            {
                                // platba = 0, existující pohyb salda se smaže
                                if (platbaProdejky.PohybSalda.PolozkaSalda != null)
                                {
                                    // A zero payment with an existing movement deletes the
                                    // movement. A ledger item that is new in this session is
                                    // deleted, while a saved one only has its prescribed amount
                                    // set to 0.
                                    if (platbaProdejky.PohybSalda.PolozkaSalda.IsNew)
                                        platbaProdejky.PohybSalda.PolozkaSalda.Delete();
                                    else
                                        platbaProdejky.PohybSalda.PolozkaSalda.CastkaPredpis = 0;
                                }
                                platbaProdejky.PohybSalda.Delete();
                                platbaProdejky.PohybSalda = null;
                            }
                            // pokladní doklad
                            if (platbaProdejky?.Druh?.RadaPokladny != null) // jen pokud by se mělo zapsat do pokladny
                            {
                                // A cash document is handled only when the payment kind has a cash
                                // series. A new one is created only for a non-zero amount, but an
                                // already linked one is always updated, so a payment reduced to 0
                                // also sets its cash line to 0.
                                if (platbaProdejky.PokladniDoklad != null || platbaProdejky.Castka != 0)
                                {
                                    PokladniDoklad pokladniDoklad = null;
                                    if (platbaProdejky.PokladniDoklad == null)
                                    {
                                        RadaDokladu radaPokladny = platbaProdejky.Druh.RadaPokladny;
                                        // A cash document is created only when the series'
                                        // document type is PokladniDoklad and Doklad.Poridit
                                        // returns one. Otherwise the error below is set.
                                        if (radaPokladny.TypDokladu?.ObjectDataType == typeof(PokladniDoklad))
                                        {
                                            Doklad d = Doklad.Poridit(radaPokladny, null);
                                            if (d is PokladniDoklad)
                                                platbaProdejky.PokladniDoklad = (PokladniDoklad)d;
                                        }
                                    }
                                    pokladniDoklad = platbaProdejky.PokladniDoklad;
                                    if (pokladniDoklad == null)
                                    {
                                        e.Error = "Nelze připojit pokladní doklad";
                                    }
                                    else
                                    {
                                        pokladniDoklad.DruhDokladu = DruhPokladnihoDokladuEnum.PŘÍJEM;
                                        // With AktualniDatumPokladnihoDokladuzDLFV, only a newly
                                        // created cash document gets the current time, limited to
                                        // the accounting year of the cash series, and a saved one
                                        // keeps its date. For example, a time after the year's
                                        // DatumDo becomes DatumDo. Without the setting, the cash
                                        // document always takes the note's Datum.
                                        if (SupervisorKlasikCore.Nastaveni.AktualniDatumPokladnihoDokladuzDLFV)
                                        {
                                            if (pokladniDoklad.IsNew)
                                            {
                                                DateTime datum = DateTime.Now;
                                                if (datum.Date > pokladniDoklad.Rada.UcetniRok.DatumDo.Date)
                                                {
                                                    datum = pokladniDoklad.Rada.UcetniRok.DatumDo.Date;
                                                }
                                                if (datum.Date < pokladniDoklad.Rada.UcetniRok.DatumOd.Date)
                                                {
                                                    datum = pokladniDoklad.Rada.UcetniRok.DatumOd.Date;
                                                }
                                                pokladniDoklad.Datum = datum;
                                            }
                                        }
                                        else
                                        {
                                            pokladniDoklad.Datum = data.Datum;
                                        }
                                        pokladniDoklad.Subjekt = data.Subjekt;
                                        pokladniDoklad.PravniSubjektJmeno = data.PravniSubjektJmeno;
                                        pokladniDoklad.KurzMeny = data.KurzMeny;
                                        pokladniDoklad.Popis = $"Platba prodejky č. {data.Cislo}";
                                        // a jedem udělat radek ...
                                        PolozkaSaldokonta polSalda = null;
                                        decimal castkaPu = 0;
                                        // je připojena položka salda? pokud ano, vytažení i s částkou
                                        polSalda = platbaProdejky?.PohybSalda?.PolozkaSalda;
                                        // One cash line is kept per cash movement kind. A line
                                        // found by DruhPohybu gets only its amount updated.
                                        // JeUhradaSalda and PolozkaSalda are set only when the
                                        // line is created.
                                        castkaPu = platbaProdejky.Castka;
                                        RadekPokladnihoDokladu radekPu = pokladniDoklad.Radky.FirstOrDefault(x => x.DruhPohybu == platbaProdejky?.Druh?.DruhPohybuPokladny);
                                        if (radekPu == null)
                                        {
                                            radekPu = new RadekPokladnihoDokladu(data.Session);
                                            pokladniDoklad.Radky.Add(radekPu);
                                            radekPu.DruhPohybu = platbaProdejky?.Druh?.DruhPohybuPokladny;
                                            radekPu.Text = $"Platba prodejky č. {data.Cislo}";
                                            if (polSalda != null)
                                            {
                                                radekPu.JeUhradaSalda = true;
                                                radekPu.PolozkaSalda = polSalda;
                                            }
                                            else
                                                radekPu.JeUhradaSalda = false;
                                        }
                                        radekPu.Castka = castkaPu;
                                    }
                                }
                            }
                        }
                    }

                    // After payments are handled, VAT is recalculated. VAT rows with zero base and
                    // zero total are deleted. The others are synchronised with the note's VAT
                    // period, DIC, DUZP and EvidencniCisloDD, and lose their pending-approval
                    // flag. This step runs only for a Prodejka.
                    data.PrepoctiDPH();
                    foreach (RadekDPH radekDPH in data.RadkyDPH.ToList())
                    {
                        if (radekDPH.ZakladCM == 0 && radekDPH.CelkemCM == 0)
                        {
                            radekDPH.Delete();
                        }
                        else
                        {
                            radekDPH.MesicDPH = data.MesicDPH;
                            radekDPH.DIC = data.DIC;
                            radekDPH.Datum = data.DUZP;
                            radekDPH.EvidencniCisloDD = data.EvidencniCisloDD;
                            radekDPH.CekaNaSchvaleni = false;
                        }
                    }
                }
                else
                {
                    // For any type other than Prodejka, every payment is removed with its ledger
                    // links. A ledger item new in this session is deleted. A saved item has the
                    // movement's CastkaNaDokladu subtracted from its prescribed amount. The linked
                    // cash document loses its lines but is itself kept.
                    foreach (PlatbaProdejky platba in data.Platby.ToList())
                    {
                        if (platba.PohybSalda != null)
                        {
                            PolozkaSaldokonta polP = platba.PohybSalda.PolozkaSalda;
                            platba.PohybSalda.PolozkaSalda = null;
                            if (polP != null)
                            {
                                if (polP.IsNew)
                                    polP.Delete();
                                else
                                    polP.CastkaPredpis -= platba.PohybSalda.CastkaNaDokladu;
                            }
                            platba.PohybSalda.Delete();
                        }
                        // zrušit řádky připojeného pokladního dokladu
                        if (platba.PokladniDoklad != null)
                        {
                            PokladniDoklad pokladniDoklad = platba.PokladniDoklad;
                            data.Session.Delete(pokladniDoklad.Radky);
                        }
                        platba.Delete();
                    }

                    // The blocking receivable-limit check runs only with
                    // ZablokovatPriPrekroceniLimituPohledavek set and PotlacitLimitPohledavek off.
                    // It uses the same sums as the message shown on a customer change, but sets an
                    // error instead of showing a message.
                    if (!data.PotlacitLimitPohledavek && SupervisorKlasikCore.Nastaveni.ZablokovatPriPrekroceniLimituPohledavek)
                    {
                        var sub = data.Subjekt?.PravniSubjekt;
                        if (sub != null)
                        {
                            decimal limit = sub.LimitPohledavek;
                            if (limit == 0m)
                                limit = SupervisorKlasikCore.Nastaveni.LimitPohledavek;
                            if (limit > 0)
                            {
                                // A saved note that keeps its original customer and whose net
                                // amount has not grown is not rechecked. For example, with 10000
                                // saved, 8000 skips the check and 12000 runs it. A new note is
                                // always checked.
                                if (!data.IsNew && data.Subjekt == data.GetOriginalValue("Subjekt") && !(data.GetOriginalValue("CastkaBezDPH") is decimal odCastky && odCastky < data.CastkaBezDPH))
                                {
                                    // beze změny odběratele a bez navýšení částky se limit nekontroluje
                                }
                                else
                                {
                                    decimal nezaplaceno = data.Session.Query<PolozkaSaldokonta>()
                                      .Where(x => x.Subjekt != null && x.Subjekt.PravniSubjekt == sub &&
                                      (x.Druh == DruhPolozkySaldaEnum.Pohledávka_z_fakturace || x.Druh == DruhPolozkySaldaEnum.Jiná_pohledávka)).Sum(x => x.CastkaZbyvaUhraditNarMena);

                                    decimal nevyfakturovano = 0;

                                    if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                                    {
                                        if (!SupervisorKlasikCore.Nastaveni.NezahrnovatDLDoLimituPohledavek)
                                        {
                                            nevyfakturovano = data.Session.Query<DodaciList>()
                                            .Where(x => x.Subjekt != null && x.Subjekt.PravniSubjekt == sub && x.Typ == TypDodacihoListuEnum.Dodací_list && x.SkupinaFaktury == null).Sum(x => x.Castka / Convert.ToDecimal(x.KurzMeny == 0 ? 1f : x.KurzMeny));
                                        }
                                    }
                                    else
                                    {
                                        if (!SupervisorKlasikCore.Nastaveni.NezahrnovatDLDoLimituPohledavek)
                                        {
                                            nevyfakturovano = data.Session.Query<DodaciList>()
                                            .Where(x => x.Subjekt != null && x.Subjekt.PravniSubjekt == sub && x.Typ == TypDodacihoListuEnum.Dodací_list && x.SkupinaFaktury == null).Sum(x => x.Castka * Convert.ToDecimal(x.KurzMeny));
                                        }
                                        else
                                        {
                                            nevyfakturovano = 0;
                                        }
                                    }
                                    if (nezaplaceno + nevyfakturovano > limit)
                                    {
                                        e.Error = string.IsNullOrWhiteSpace(e.Error) ? "" : e.Error + Environment.NewLine;
                                        e.Error += $"Překročen limit neuhrazených pohledávek";
                                    }
                                }
                            }
                        }
                    }
                    data.PrepoctiDPH();
                }

                // EET is recalculated for every type. For a correction of an existing EET sale
                // (OpravaDokladuEET), the note must still be an EET sale and must re-sign with a
                // matching checksum. Otherwise an EET sale is signed as new. Each failure
                // overwrites e.Error.
                data.PrepoctiEET();
                if (data.OpravaDokladuEET)
                {
                    if (!data.JeTrzbaEET)
                        e.Error = "Již vytvořena tržba EET, nelze změnit charakter dokladu";
                    else if (!data.PodepisTrzbuEET(true))
                        e.Error = "Kontrolní součet neodpovídá již vytvořené tržbě EET";
                }
                else if (data.JeTrzbaEET && !data.PodepisTrzbuEET(false))
                {
                    e.Error = "Nepodařilo se vytvořit tržbu EET";
                }

                // The container check blocks only when the user answers No. Yes and Cancel both
                // let the save go ahead.
                if (SupervisorKlasikCore.Nastaveni.DOplnitObalyNaDL && !PriFakturaci)
                {
                    string text = data.ZkontrolujObaly();
                    if (!string.IsNullOrWhiteSpace(text) && SupervisorCore.ShowDialogMessage($"Nesouhlasí množství obalů {Environment.NewLine}{text}. Přesto uložit?", "Kontrola obalů", SupervisorCore.AXDialogButtons.YesNoCancel) == SupervisorCore.AXDialogResultEnum.No)
                    {
                        e.Error = "Nesouhlasí obaly";
                    }
                }
            }
        }

        /// <summary>
        /// Extends the base list of validated properties with those handled in OnChanged, so their
        /// writes reach the branches above.
        /// </summary>
        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get
            {
                System.Collections.ObjectModel.Collection<string> ret = base.PropertiesToValidate;
                ret.Add(nameof(DodaciList.DUZP));
                ret.Add(nameof(DodaciList.Typ));
                ret.Add(nameof(DodaciList.CastkaDPH));
                ret.Add(nameof(DodaciList.CastkaBezDPH));
                ret.Add(nameof(DodaciList.Nezaokrouhlovat));
                ret.Add(nameof(DodaciList.PuvodniDL));
                ret.Add(nameof(DodaciList.ZpusobDodani));
                ret.Add(nameof(DodaciList.MistoPlneni));
                ret.Add(nameof(DodaciList.CisloPrepravy));
                ret.Add(nameof(DodaciList.StavPrepravyTorravio));
                ret.Add(nameof(DodaciList.PrenesenaDanovaPovinnost));
                return ret;
            }
        }

        /// <summary>
        /// After the base template values are applied, the template sets Typ either to its fixed
        /// value or to the previous document's type (variant Opakovat, when a previous document
        /// exists), and it always copies Nezaokrouhlovat.
        /// </summary>
        public override void NastavHodnotyPodleSablony(DodaciList data)
        {
            base.NastavHodnotyPodleSablony(data);
            if (data.Sablona is SablonaDodaciList)
            {
                SablonaDodaciList sablona = (SablonaDodaciList)data.Sablona;
                if (sablona != null)
                {
                    DodaciList opakovat = (DodaciList)data.PredchazejiciDoklad;

                    if (sablona.TypDLVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                        data.Typ = sablona.TypDLHodnota;

                    if (sablona.TypDLVarianta == VariantaDoplneniZSablonyEnum.Opakovat && opakovat != null)
                        data.Typ = opakovat.Typ;

                    data.Nezaokrouhlovat = sablona.Nezaokrouhlovat;
                }
            }
        }


        /// <summary>
        /// Case-insensitive prefix test on the delivery method code against the three prefixes. A
        /// null method or code gives false, and a code such as "wedo" in lower case matches.
        /// </summary>
        private static bool JeWedo(ZpusobDodani zpusobDodani)
        {
            var kod = zpusobDodani?.Kod;

            return kod != null && (
                kod.StartsWith("WEDO", StringComparison.OrdinalIgnoreCase) ||
                kod.StartsWith("WE|DO", StringComparison.OrdinalIgnoreCase) ||
                kod.StartsWith("One", StringComparison.OrdinalIgnoreCase)
            );
        }

        /// <summary>
        /// Fills the note with lines from the given received orders. It takes only order lines that
        /// are not yet fulfilled and have no product, a service, or a non-zero confirmed quantity,
        /// in the order given by BLDodaciList. Errors are added to textChyby, and exceptions are
        /// shown to the user and not rethrown. Change events on the line collection are suspended
        /// during the load. Afterwards, a DUZP change is raised with VynutitKontroluDPH set, so VAT
        /// groups are re-derived without asking.
        /// </summary>
        public virtual void NactiPohybyZObjednavekDoslych(DodaciList dl, IEnumerable<int> KliceObjenavekKNacteni, ref string textChyby, int? zeskladu = null)
        {
            SupervisorCore.ShowWaitWindow("Načítám podklady k vyskladnení");
            dl.PohybyProduktu.SuspendChangedEvents();
            try
            {

                // vedoucy stays true until the first accepted line has been processed. That line's
                // order supplies the header and decides JsouCenySDPH and PlatceDPH. Later
                // mismatches only add text to textChyby.
                bool vedoucy = true;
                var radky = BLDodaciList.SeradRadkyObjednavkyProNacteni(
                    dl.Session.Query<PozadavekNaProdukt>().Where(x => KliceObjenavekKNacteni.Contains(x.Doklad.Oid) && !x.Vybaveno &&
                    (x.Produkt == null || x.Produkt.JeSluzba || x.PotvrzeneMnozstvi != 0))
                    .ToArray());
                BLRezervace rezervace = null;

                Prevodka prevodkaZManipulacniZony = null;
                int odChybyD = 0;
                bool nastaveno = false;
                foreach (PozadavekNaProdukt radek in radky.Where(x => x.Produkt != null))
                {
                    if (radek.Doklad is ObjednavkaDosla doklad)
                    {
                        if (doklad.SystemovyStav == SystemoveStavyObjednavkyEnum.Zápis || doklad.SystemovyStav == SystemoveStavyObjednavkyEnum.Zrušeno ||
                            doklad.SystemovyStav == SystemoveStavyObjednavkyEnum.Schválení)
                        {
                            // odChybyD remembers the last order reported, so a blocked order is
                            // reported once for each run of its consecutive lines rather than once
                            // per line.
                            if (doklad.Oid != odChybyD)
                            {
                                textChyby += $"Řádky z OD {doklad.ThisString} nelze načíst do DL - stav {doklad.Stav?.Nazev}{Environment.NewLine}";
                                odChybyD = doklad.Oid;
                            }
                            continue;
                        }

                        if (rezervace == null)
                        {
                            // nastaveno is decided once, from the first accepted order. If that
                            // order has any unfulfilled line with a positive VyskladnitMnozstvi,
                            // only such lines are taken for all orders, and their quantity comes
                            // from VyskladnitMnozstvi. The reservation helper is also created once
                            // and loads stock cards for the first line's order.
                            nastaveno = doklad.PozadavkyNaProdukt.Any(x => x.VyskladnitMnozstvi > 0 && !x.Vybaveno);
                            rezervace = BLRezervace.DejBLRezervaci(dl.Space);
                            rezervace.NactiSkladoveKartyProDoklad(radky.FirstOrDefault()?.Doklad);
                        }


                        //jiz vlozeno? nemelo by proběhnout
                        if (dl.PohybyProduktu.Any(x => x.Pozadavek?.Oid == radek.Oid))
                            continue;

                        if (dl.PravniSubjekt == null || vedoucy)
                        {
                            doklad.Rozdelit = false;
                            // NacitaniObjednavky is set only while header fields such as Subjekt,
                            // Cenik and ZpusobDodani are copied, so their write branches do not
                            // open dialogs. It is cleared before FakturaceAzPoDoruceni and
                            // PrenesenaDanovaPovinnost are copied.
                            NacitaniObjednavky = true;
                            dl.Subjekt = doklad.Subjekt;
                            dl.PravniSubjektJmeno = doklad.PravniSubjektJmeno;
                            dl.PravniSubjektJmeno2 = doklad.PravniSubjektJmeno2;
                            dl.ProvozovnaJmeno = doklad.ProvozovnaJmeno;
                            dl.ZkopirujSidloZ(doklad);
                            // The order's external branch id is copied onto the registered-office
                            // address that ZkopirujSidloZ has just filled.
                            if (doklad.SubjektSidlo != null)
                            {
                                dl.SubjektSidlo.ExterniIdProvozovny = doklad.SubjektSidlo.ExterniIdProvozovny;
                            }
                            dl.CastkaDobirky = doklad.CastkaDobirky;
                            dl.PoznamkaPrepravci = doklad.PoznamkaPrepravci;
                            dl.Linka = doklad.Linka;
                            dl.Ridic = doklad.Ridic;

                            var sablonaListek = dl.Sablona as SablonaDodaciList;
                            if (sablonaListek != null)
                            {
                                if (sablonaListek.PrebiratZapatiZOD)
                                    dl.Zapati = doklad.Zapati;
                                if (sablonaListek.PrebiratZahlaviZOD)
                                    dl.Zahlavi = doklad.Zahlavi;
                            }

                            if (doklad.DodaciAdresaShodna)
                            {
                                dl.DodaciAdresaShodna = true;
                            }
                            else
                            {
                                dl.DodaciAdresaShodna = false;
                                dl.ProvozovnaAdresa.Adresat1 = doklad.ProvozovnaAdresa.Adresat1;
                                dl.ProvozovnaAdresa.Adresat2 = doklad.ProvozovnaAdresa.Adresat2;
                                dl.ProvozovnaAdresa.Ulice = doklad.ProvozovnaAdresa.Ulice;
                                dl.ProvozovnaAdresa.PSC = doklad.ProvozovnaAdresa.PSC;
                                dl.ProvozovnaAdresa.Obec = doklad.ProvozovnaAdresa.Obec;
                                dl.ProvozovnaAdresa.Zeme = doklad.ProvozovnaAdresa.Zeme;
                                dl.ProvozovnaAdresa.ExterniIdProvozovny = doklad.ProvozovnaAdresa.ExterniIdProvozovny;
                                dl.ProvozovnaAdresa.Telefon = doklad.ProvozovnaAdresa.Telefon;
                                dl.ProvozovnaAdresa.Email = doklad.ProvozovnaAdresa.Email;
                            }
                            dl.Cenik = doklad.Cenik;
                            dl.ZpusobDodani = doklad.ZpusobDodani;
                            dl.TypPrepravy = doklad.TypPrepravy;
                            dl.ZpusobUhrady = doklad.ZpusobUhrady;
                            dl.Rozvoz = doklad.Rozvoz;
                            dl.RozvozPoradi = doklad.RozvozPoradi;
                            dl.RozvozPredpokladanyCasVykladky = doklad.RozvozPredpokladanyCasVykladky;
                            dl.ProvozovnaKontaktniOsoba = doklad.ProvozovnaKontaktniOsoba;
                            dl.ProvozovnaKontaktniEmail = doklad.ProvozovnaKontaktniEmail;
                            dl.ProvozovnaKontaktniJmeno = doklad.ProvozovnaKontaktniJmeno;
                            dl.ProvozovnaKontaktniTelefon = doklad.ProvozovnaKontaktniTelefon;
                            dl.ObchodniZastupce = doklad.ObchodniZastupce;
                            dl.DopravniDispozice = doklad.DopravniDispozice;
                            dl.HS_Obj = doklad.HS_Obj;
                            dl.Mena = doklad.Mena;
                            if (doklad.Zakazka != null)
                                dl.Zakazka = doklad.Zakazka;
                            NacitaniObjednavky = false;
                            dl.FakturaceAzPoDoruceni = doklad.FakturaceAzPoDoruceni;
                            dl.PrenesenaDanovaPovinnost = doklad.PrenesenaDanovaPovinnost;
                        }
                    }
                    else
                    {
                        // A line from a document that is not an ObjednavkaDosla is skipped, with
                        // an error, when its legal entity differs from the note's.
                        if (dl.PravniSubjekt != radek.Doklad.PravniSubjekt)
                        {
                            textChyby += $"U objednávky {radek.Doklad} je jiný odběratel{Environment.NewLine}";
                            continue;
                        }
                    }
                    if (dl.JsouCenySDPH != radek.Doklad.JsouCenySDPH)
                    {
                        if (vedoucy)
                        {
                            dl.JsouCenySDPH = radek.Doklad.JsouCenySDPH;
                        }
                        else
                            textChyby += $"Rozdílné způsoby výpočtu DPH";
                    }
                    if (dl.PlatceDPH != radek.Doklad.PlatceDPH)
                    {
                        if (vedoucy)
                        {
                            dl.PlatceDPH = radek.Doklad.PlatceDPH;
                        }
                        else
                            textChyby += $"Rozdílné údaje o plátci DPH";
                    }
                    // DIC is overwritten for every line, so the last processed line's order
                    // decides it.
                    dl.DIC = radek.Doklad.DIC;
                    vedoucy = false;

                    // A warehouse passed in zeskladu overrides the order line's own warehouse for
                    // every new line.
                    Sklad sklad = zeskladu != null ? dl.Session.GetObjectByKey<Sklad>((int)zeskladu) : null;

                    // An existing manual line (no Pozadavek) for the same product takes the order
                    // line instead of a new line being added. Its quantity and warehouse stay as
                    // they are, but its link, prices and discounts are overwritten below.
                    PohybProduktu pohyb = dl.PohybyProduktu.FirstOrDefault(x => x.Pozadavek == null && x.Produkt?.Oid == radek.Produkt?.Oid);
                    if (pohyb == null)
                    {
                        // With nastaveno, a line whose VyskladnitMnozstvi is null or not positive
                        // produces no movement.
                        if (nastaveno && !(radek.VyskladnitMnozstvi > 0))
                            continue;

                        pohyb = new PohybProduktu(dl.Session);
                        dl.PohybyProduktu.Add(pohyb);
                        pohyb.Sklad = sklad ?? radek.Sklad;
                        pohyb.Produkt = radek.Produkt;
                        pohyb.Text1 = radek.Text1;
                        pohyb.Text2 = radek.Text2;
                        pohyb.Poznamka = radek.Poznamka;
                        pohyb.PredmetPlneniDPH = radek.PredmetPlneniDPH;
                        if (radek.Serie != null)
                            pohyb.Serie = radek.Serie;

                        // vylepšit nastavení množství na základě potvrzeného množství
                        if (nastaveno)
                        {
                            // The quantity is VyskladnitMnozstvi under nastaveno, and otherwise
                            // the confirmed quantity, whether or not the product is a stock item.
                            pohyb.Mnozstvi = radek.VyskladnitMnozstvi.Value;
                        }
                        else if (radek.Produkt != null && radek.Produkt.JeSkladovaPolozka)
                        {
                            pohyb.Mnozstvi = radek.PotvrzeneMnozstvi;
                        }
                        else
                            pohyb.Mnozstvi = radek.PotvrzeneMnozstvi;

                        // In a warehouse with locations, the line is placed at the packing
                        // location with stock that has the highest Poradi. If that location holds
                        // less than needed and other locations exist, transfers from them are
                        // added to one transfer document created on first use. For example,
                        // needing 10 with stocks 4, 5 and 3: 6 is missing, 5 is moved, then 1, and
                        // the loop stops. The line still takes the full quantity even if the total
                        // stock is too small.
                        if ((pohyb?.Sklad?.MaLokace ?? false) && pohyb.Produkt != null && pohyb.Mnozstvi > 0)
                        {
                            // má lokace, a má toto zboží na stavu alespoň na jednom místě.
                            var lokace = pohyb.Session.Query<SkladovaKartaSerieLokace>().Where(x => x.Produkt.Oid == pohyb.Produkt.Oid && x.Sklad.Oid == pohyb.Sklad.Oid && x.Lokace.MistoKBaleni && x.ZustatekMnozstvi > 0).OrderByDescending(x => x.Lokace.Poradi).ToArray();
                            var lokaceToDodat = lokace.FirstOrDefault();
                            if (lokaceToDodat != null)
                            {
                                var potrebaPrevodu = pohyb.Mnozstvi - lokaceToDodat.ZustatekMnozstvi;
                                if (potrebaPrevodu > 0 && lokace.Count() > 1)
                                {
                                    if (prevodkaZManipulacniZony == null) //lazy loading
                                    {
                                        prevodkaZManipulacniZony = Doklad.Poridit<Prevodka>(RadaDokladu.DejVychoziRadu(typeof(Prevodka), UcetniRok.AktualniRok, TypPraceSDatyEnum.Zalozeni, pohyb.Session), 0L);
                                    }
                                    if (prevodkaZManipulacniZony == null)
                                    {
                                        // A transfer document that cannot be created throws here,
                                        // and the outer catch shows the exception.
                                        throw new Exception("nelze převest zboží k nabalení na jednu lokaci ...");
                                    }
                                    foreach (var lok in lokace.Skip(1))
                                    {
                                        var lp = new PohybProduktu(pohyb.Session);
                                        prevodkaZManipulacniZony.Vydaje.Add(lp);
                                        // Each transfer line looks up the movement kind with code
                                        // "80". If no kind has that code, DP is set to null.
                                        lp.DP = pohyb.Session.Query<DruhPohybuMaterialu>().FirstOrDefault(x => x.Kod == "80");
                                        lp.Produkt = pohyb.Produkt;
                                        lp.Sklad = pohyb.Sklad;
                                        lp.NaSklad = pohyb.NaSklad;
                                        lp.Lokace = lok.Lokace;
                                        lp.NaLokaci = lokaceToDodat.Lokace;
                                        lp.Mnozstvi = Math.Min(potrebaPrevodu, lok.ZustatekMnozstvi);
                                        potrebaPrevodu -= lok.ZustatekMnozstvi;
                                        if (potrebaPrevodu <= 0) break;
                                    }
                                }
                                pohyb.Lokace = lokaceToDodat.Lokace;
                            }
                        }

                        // Only newly created lines take the VAT group from the order line. A
                        // merged manual line keeps its own group.
                        SkupinaDPH novaSkupinaDPH = radek.SkupinaDPH;
                        pohyb.SkupinaDPH = novaSkupinaDPH;
                    }
                    // The set-line preparation runs before Pozadavek is linked, and the price
                    // fields are copied after that.
                    BLDodaciList.PripravRadekSadyPredNavazanim(pohyb, radek);
                    pohyb.Pozadavek = radek;
                    pohyb.CenaVynos = radek.CenaVynos;
                    pohyb.Sleva = radek.Sleva;
                    pohyb.Sleva2 = radek.Sleva2;
                    pohyb.PredmetPlneniDPH = radek.PredmetPlneniDPH;
                    if (pohyb.RadekSady != null) // sady - subprodukty mají množství už sadou naplněné v samotných radcích
                        pohyb.KoeficientPolozkySady = radek.KoeficientPolozkySady;
                    // With nastaveno, a line that is not a set gets price × VyskladnitMnozstvi,
                    // rounded to 2 places. For example, 10.555 × 2 = 21.11. Otherwise the order
                    // line's amount is copied unchanged.
                    if (nastaveno && !pohyb.JeSada && radek.VyskladnitMnozstvi != null) // cenu jen u jednotlivých produktů
                        pohyb.CastkaVynos = AXMath.Round((radek.CenaVynos * (decimal)radek.VyskladnitMnozstvi.Value), 2);
                    else
                        pohyb.CastkaVynos = radek.CastkaVynos;
                    if (radek.Stredisko != null)
                        pohyb.Stredisko = radek.Stredisko;
                    if (radek.Zakazka != null)
                        pohyb.Zakazka = radek.Zakazka;
                }

                // sady se přepočtou dle nově načteného množství
                foreach (PohybProduktu pp in dl.PohybyProduktu.Where(x => x.RadekSady == x))
                {
                    pp.TriggerPropertyChanged(nameof(pp.Mnozstvi));
                }
                // u prodejky dotvořit odpočty záloh k objednávkám
                if (dl.Typ == TypDodacihoListuEnum.Prodejka)
                {
                    // For a Prodejka, each advance invoice of the loaded orders that has a ledger
                    // item gets one advance deduction. The deduction is matched by ledger-item
                    // Oid, so loading again adds no duplicates.
                    foreach (ZalohaVystavena zaloha in dl.Session.Query<ZalohaVystavena>().Where(x => KliceObjenavekKNacteni.Contains(x.Objednavka.Oid)))
                    {
                        if (zaloha.PolozkaSalda != null)  //nelze odečíst bez připojené položky
                        {
                            OdpocetZalohy odpocet = dl.OdpoctyZaloh.Where(x => x.PolozkaSaldaZalohy?.Oid == zaloha.PolozkaSalda?.Oid).FirstOrDefault();
                            if (odpocet == null)
                            {
                                odpocet = new OdpocetZalohy(dl.Session);
                                dl.OdpoctyZaloh.Add(odpocet);
                                odpocet.PolozkaSaldaZalohy = zaloha.PolozkaSalda;
                            }
                        }
                    }
                }
                if (dl.ZpusobDodani != null && SupervisorKlasikCore.Nastaveni.GenerovatVychoziBaliky)
                {
                    // Package records are added until the note has the delivery method's default
                    // count. For example, a default of 3 with 1 existing adds 2, and each added
                    // record gets the total weight of all lines. If the note already has that many
                    // or more, nothing is added.
                    int pocetBaliku = dl.ZpusobDodani.VychoziPocetBaliku - dl.Balikobot.Count();
                    for (int i = 0; i < pocetBaliku; i++)
                        dl.Balikobot.Add(new BalikobotPackage(dl.Session) { Vaha = dl.PohybyProduktu.Sum(x => (x.Produkt?.VahaKg ?? 0) * x.Mnozstvi) });
                }
            }

            catch (Exception ex)
            {
                // The exception is only shown to the user. Because it is caught, the statements
                // below run after both success and failure.
                SupervisorCore.ShowException(ex);
            }
            SupervisorCore.HideWaitForm();
            dl.PohybyProduktu.ResumeChangedEvents();
            // The flag is set only for the DUZP change raised next and is cleared straight
            // afterwards, so later DUZP edits ask the user again.
            VynutitKontroluDPH = true;
            dl.TriggerPropertyChanged(nameof(dl.DUZP));
            VynutitKontroluDPH = false;
        }

        
        /// <summary>
        /// A note with a negative net amount and a DIC gets no VAT period. Otherwise the period is
        /// looked up by DUZP month and year, and only when the current one does not match. If no
        /// MesicDPH record exists for that month, the result is null.
        /// </summary>
        private void nastavMesicDPH(DodaciList dl)
        {
            int mesic = 0;
            int rok = 0;
            if ((dl.CastkaBezDPH < 0) && (!string.IsNullOrWhiteSpace(dl.DIC)))
            {
                dl.MesicDPH = null;
            }
            else
            {
                mesic = dl.DUZP.Month;
                rok = dl.DUZP.Year;
                if (dl.MesicDPH == null || dl.MesicDPH.Mesic != mesic || dl.MesicDPH.Rok != rok)
                    dl.MesicDPH = dl.Session.Query<MesicDPH>().FirstOrDefault(x => x.Rok == rok && x.Mesic == mesic);
            }
        }

        /// <summary>
        /// Creates one issued invoice for each SkupinaFakturace among the rows that have no invoice
        /// yet, all in one data space. The first note of each group sets the accounting year, by
        /// its Datum, and the series is looked up by kodRadyFV, which defaults to "F1". Each
        /// invoice is saved on its own. Its number and Oid, or else an error text, are written back
        /// to the group's rows. ticho suppresses the confirmation, the wait window and the final
        /// protocol dialog.
        /// </summary>
        public virtual void FakturovatDL(List<DLkFakturaci> DLkFakturaci, ref string protokol, bool ticho = false, string kodRadyFV = null, DateTime? datumVystaveni = null)
        {
            // odKolika counts every row passed in, including rows already invoiced. For example, 5
            // rows with one invoiced and the rest in groups A, A, B and C ask about 3 invoices
            // from 5 notes.
            int odKolika = DLkFakturaci.Count;
            var skupinyFaktur = DLkFakturaci.Where(x => string.IsNullOrWhiteSpace(x.Faktura)).GroupBy(item => item.SkupinaFakturace).Select(
                group => new
                {
                    Skupina = group.Key,
                    Items = group.ToList()
                });
            int pocetFaktur = skupinyFaktur.Count();
            if (ticho || SupervisorCore.ShowDialogMessage($"{pocetFaktur} faktur z {odKolika} DL{Environment.NewLine}Vystavit?", "Potvrzení fakturace", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.Yes)
            {
                if (string.IsNullOrWhiteSpace(kodRadyFV))
                    kodRadyFV = "F1";
                string textChyby = "";
                int oid = 0;
                using (DatovyProstor space = new DatovyProstor<FakturaVystavena>(null, true))
                {
                    DataInfo datainfoFV = SupervisorKlasikCore.DejDataInfo(typeof(FakturaVystavena), space.Session);
                    List<FakturaVystavena> vystavene = new List<FakturaVystavena>();
                    foreach (var Fakturace in skupinyFaktur)
                    {
                        List<DodaciList> akceptovatelneDodaciLists = new();
                        foreach (DLkFakturaci dlFakt in Fakturace.Items)
                        {
                            akceptovatelneDodaciLists.Add(space.Session.GetObjectByKey<DodaciList>(dlFakt.OidDL));
                        }

                        string cisloFaktury = null;
                        // textChyby is reset for each group, so a row's Poznamka shows only its
                        // own group's error.
                        textChyby = null;
                        int oidFaktury = 0;
                        DodaciList DL = akceptovatelneDodaciLists[0];
                        if (DL != null)
                        {
                            if (!ticho)
                            {
                                // protože může být pomalé, zobrazíme hlášku ...
                                SupervisorCore.ShowWaitWindow($"Probíhá fakturace {oid}/{pocetFaktur}");
                            }

                            // načtení řady faktur ve správném účetním roce (dle data DL)
                            RadaDokladu radaRez = null;
                            // The accounting year is the one whose date range contains the first
                            // note's Datum. If no year or no series for the invoice type with that
                            // code is found, the group fails and a line is added to the protocol.
                            int? oidRoku = space.Session.Query<UcetniRok>().Where(x => x.DatumOd.Date <= DL.Datum.Date && x.DatumDo.Date >= DL.Datum.Date).FirstOrDefault()?.Oid;
                            radaRez = space.Session.Query<RadaDokladu>().Where(x => x.TypDokladu != null && x.TypDokladu == datainfoFV && x.UcetniRok.Oid == oidRoku && x.Rada == kodRadyFV).FirstOrDefault();
                            if (radaRez == null)
                            {
                                // protokol
                                protokol += $"DL {DL.ThisString} - nelze stanovit řadu FV{Environment.NewLine}";
                                textChyby = $"Nelze stanovit řadu FV";
                            }
                            else
                            {
                                // jedem do toho ...
                                Doklad d = Doklad.Poridit(radaRez, null);

                                FakturaVystavena faktura;
                                if (d is FakturaVystavena)
                                    faktura = (FakturaVystavena)d;
                                else
                                {
                                    protokol += $"FV nelze pořídit (neočekávaná chyba){Environment.NewLine}";
                                    textChyby = $"Chyba při vytvoření FV: {space.Exception?.Message}";
                                    // continue also skips the write-back loop below, so the rows
                                    // of this group are left unchanged.
                                    continue;
                                }
                                if (datumVystaveni != null)
                                    faktura.DatumPorizeni = (DateTime)datumVystaveni;
                                // načteme pohyby z dodacích listů skupiny
                                string vysledekFV = "";
                                // The invoice loads the movements of every note in the group. If
                                // that fails, the group's error is recorded and Prerusit(false) is
                                // called on the shared space before the next group.
                                if (!faktura.NactiPohybyZDodacichListu(akceptovatelneDodaciLists, ref vysledekFV))
                                {
                                    protokol += $"FV nelze vytvořit{Environment.NewLine} {vysledekFV}{Environment.NewLine}";
                                    textChyby = $"Chyba při vytvoření fakt. pro skupinu: {Fakturace.Skupina}";
                                    space.Prerusit(false);
                                }
                                else
                                {
                                    // uložení FV
                                    if (space.Save(true))
                                    {
                                        // The invoice number is read only after a successful save,
                                        // and it is what marks the group's rows as invoiced.
                                        cisloFaktury = faktura.ThisString;
                                        oidFaktury = faktura.Oid;
                                        vystavene.Add(faktura);
                                        oid++;
                                    }
                                    else
                                    {
                                        protokol += $"FV nelze uložit{Environment.NewLine} {space.Exception?.Message}{Environment.NewLine}";
                                        textChyby = $"Chyba při vytvoření FV: {space.Exception?.Message}";
                                        space.Prerusit(false);
                                    }
                                }
                            }
                        }
                        // předáme informaci zpět ...získávat cislo FV.
                        foreach (DLkFakturaci zaFa in Fakturace.Items)
                        {
                            // A null or blank invoice number means the group failed, and its rows
                            // get the error text instead.
                            if (!String.IsNullOrWhiteSpace(cisloFaktury))
                            {
                                zaFa.Faktura = cisloFaktury;
                                zaFa.OidFaktury = oidFaktury;
                            }
                            else
                                zaFa.Poznamka = textChyby;
                        }
                    }
                }
                // The summary counts only saved invoices, and the protocol is shown only when
                // ticho is false.
                protokol += $"{Environment.NewLine}Vystaveno {oid} faktur";
                if (!ticho)
                {
                    SupervisorCore.HideWaitForm();
                    SupervisorCore.ShowDialogMessage(protokol);
                }
            }
        }

        /// <summary>
        /// Scheduled job that collects Oids of notes waiting for delivery before invoicing
        /// (FakturaceAzPoDoruceni), with no invoice, with status Doručeno and with at least one
        /// line. It passes them to HromadnaOdlozenaFakturaceDodacihoListu and logs the protocol. If
        /// nothing qualifies, it returns without logging, and exceptions are shown rather than
        /// rethrown.
        /// </summary>
        [GodFunction]
        public static void HromadnaOdlozenaFakturaceDL()
        {
            using (DatovyProstor zkl = new DatovyProstor())
            {
                try
                {
                    var dodaciKFaktuvaci = zkl.Query<DodaciList>().Where(x => x.FakturaceAzPoDoruceni == true && x.Faktura == null && x.StavPrepravyTorravio != null && x.StavPrepravyTorravio.StavTorravio == StavyDopravyTorravioEnum.Doručeno && x.PohybyProduktu.Any()).Select(x => x.Oid).ToArray();
                    if (dodaciKFaktuvaci.Length == 0) return;

                    var vysledek = DodaciListValidace.HromadnaOdlozenaFakturaceDodacihoListu(dodaciKFaktuvaci);
                    SupervisorCore.LogEvent("Odložená fakturace", vysledek.protokol);
                }
                catch (Exception e)
                {
                    SupervisorCore.ShowException(e);
                }
            }

        }

        /// <summary>
        /// Result of the deferred batch invoicing: Oids of the invoices saved and the protocol
        /// text.
        /// </summary>
        public struct VysledekOdlozeneFakturace
        {
            public int[] faktury { get; set; }
            public string protokol { get; set; }
        }
        /// <summary>
        /// Invoices each key's note on its own invoice. Each note is locked with ZablokujKOprave
        /// beforehand and unlocked in finally. An empty key array returns only a message, with
        /// faktury left null. The query filters again by status Doručeno, so keys not delivered are
        /// silently left out and are counted only under "Označeno".
        /// </summary>
        public static VysledekOdlozeneFakturace HromadnaOdlozenaFakturaceDodacihoListu(int[] klice)
        {
            if (!klice.Any())
                return new VysledekOdlozeneFakturace() { protokol = "Nevybrány žadné Dodací listy" };
            {
                string protokol = null;
                {
                    List<FakturaVystavena> vystavene = new();
                    // One space is used for every note, with calculated-field notifications off. A
                    // failed note calls Prerusit(false) on it before the next one.
                    using (var dodaciKFaktuvaciSpace = new DatovyProstor<FakturaVystavena>(null, true) { NotifyCalculatedFields = false, SuspendAfterSaved = true })
                    {
                        dodaciKFaktuvaciSpace.Editable = true;
                        string kodRadyFV = "";
                        CriteriaOperator where = new DevExpress.Data.Filtering.InOperator(nameof(DatovyObjekt.Oid), klice);
                        string chyby = "";
                        protokol = "";
                        // Invoice series codes are read once from the templates. A note whose
                        // template has no code gets a null kodRadyFV when the series is looked up.
                        var sablonyListku = dodaciKFaktuvaciSpace.Query<SablonaDodaciList>().Where(x => x.KodRadyFakturHodnota != null).Select(x => new { oid = x.Oid, kodfv = x.KodRadyFakturHodnota }).ToList();
                        dodaciKFaktuvaciSpace.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);
                        string textChyby = "";
                        var dodaciKFakturaci = dodaciKFaktuvaciSpace.Query<DodaciList>().AddWherePart(where).Where(x => x.StavPrepravyTorravio != null && x.StavPrepravyTorravio.StavTorravio == StavyDopravyTorravioEnum.Doručeno)
                            .Select(x => new { id = x.Oid, doklad = x.ThisString, mena = x.Mena.Kod, sablona = x.Sablona.Oid, datumDoruceni = x.DatumDo, zaokrouhleni = x.DesetinnychMistZaokrohleni });
                        int oid = 0;
                        int errors = 0;
                        bool OKVse = true;
                        foreach (var dodak in dodaciKFakturaci)
                        {
                            DodaciList dodaciList = dodaciKFaktuvaciSpace.Session.GetObjectByKey<DodaciList>(dodak.id);
                            if (!dodaciList.ZablokujKOprave())
                            {
                                chyby += $"DL {dodak.doklad} (OID {dodak.id}) - nejde zablokovat{Environment.NewLine}";
                                continue;
                            }
                            try
                            {
                                {
                                    // oid counts every note that was locked successfully,
                                    // including those that then fail. So "zpracováno DL" can be
                                    // higher than the number of invoices.
                                    oid++;
                                    //najdeme si správnou řadu faktur
                                    kodRadyFV = sablonyListku.FirstOrDefault(x => x.oid == dodak.sablona)?.kodfv;
                                    // Unlike FakturovatDL, the accounting year comes from today's
                                    // date and not from the note's date.
                                    var radaFaktury = RadaDokladu.DejRadu(typeof(FakturaVystavena), UcetniRok.DejRokProDatum(DateTime.Today, dodaciKFaktuvaciSpace), kodRadyFV, dodaciKFaktuvaciSpace);

                                    if (radaFaktury == null || radaFaktury.TypDokladu?.ObjectDataType != typeof(FakturaVystavena))
                                    {
                                        chyby += $"DL {dodak.doklad} (OID {dodak.id}) - nenalezena řada dokladů FV pro kód řady {kodRadyFV}{Environment.NewLine}";
                                        continue;
                                    }

                                    var fa = Doklad.Poridit(radaFaktury, null);
                                    if (fa is not FakturaVystavena faktura)
                                    {
                                        chyby += $"DL {dodak.doklad} (OID {dodak.id}) - FV nejde pořídit (neočekávaná chyba){Environment.NewLine}";
                                        OKVse = false;
                                        continue;
                                    }

                                    textChyby = "";
                                    List<int> lsoids = new() { dodak.id };
                                    if (!faktura.NactiPohybyZDodacichListu(lsoids, ref textChyby))
                                    {
                                        chyby += $"DL {dodak.doklad} (OID {dodak.id}) - FV nejde vytvořit{Environment.NewLine} {textChyby}{Environment.NewLine}";
                                        OKVse = false;
                                        dodaciKFaktuvaciSpace.Prerusit(false);
                                        continue;
                                    }
                                    int zaokrouhloval = dodak.zaokrouhleni;
                                    // DUZP and the invoice date both take the delivery date stored
                                    // in DatumDo, or today if it is null.
                                    if (dodak.datumDoruceni != null)
                                    {
                                        faktura.DUZP = (DateTime)dodak.datumDoruceni;
                                        faktura.Datum = faktura.DUZP;
                                    }
                                    else
                                    {
                                        faktura.DUZP = DateTime.Today;
                                        faktura.Datum = faktura.DUZP;
                                    }

                                    // The invoice keeps the note's number of rounding places.
                                    faktura.DesetinnychMistZaokrohleni = zaokrouhloval;

                                    if (dodaciKFaktuvaciSpace.Save(true))
                                    {
                                        vystavene.Add(faktura);
                                        chyby += $" FV {faktura.ThisString}";
                                        // errors is increased once for each saved invoice and is
                                        // printed as the "vystaveno FV" count. Saved invoice
                                        // numbers are also added to chyby.
                                        errors++;
                                    }
                                    else
                                    {
                                        string hlaska = $"DL {dodak.doklad} (OID {dodak.id}) - FV nejde uložit{Environment.NewLine} {dodaciKFaktuvaciSpace.Exception?.Message}";

                                        chyby += hlaska + Environment.NewLine;
                                        // OKVse is cleared only by creation, loading and save
                                        // failures. Lock and series failures add to chyby without
                                        // clearing it, and chyby appears in the protocol only when
                                        // OKVse is false.
                                        OKVse = false;

                                        SupervisorCore.LogException(dodaciKFaktuvaciSpace.Exception, LogSeverityEnum.Critical);
                                        SupervisorCore.LogEvent("HromadnaOdlozenaFakturaceDL", hlaska);

                                        dodaciKFaktuvaciSpace.Prerusit(false);
                                        continue;
                                    }
                                }
                            }
                            finally
                            {
                                dodaciList.OdblokujCislo(false);
                            }
                        }

                        protokol ??= "";
                        // For example, 5 keys, 4 processed and 3 saved give "Označeno k
                        // fakturaci5", "zpracováno DL4" and " vystaveno FV 3" on separate lines.
                        protokol += $"Označeno k fakturaci{klice.Count()}{Environment.NewLine}zpracováno DL{oid}{Environment.NewLine} vystaveno FV {errors}{Environment.NewLine}";

                        if (!OKVse)
                            protokol += $"{Environment.NewLine}{Environment.NewLine}CHYBY:{chyby}";
                    }

                    // Only invoices whose save succeeded were added to vystavene, so faktury lists
                    // exactly those Oids.
                    return new VysledekOdlozeneFakturace() { faktury = vystavene.Select(x => x.Oid).ToArray(), protokol = protokol };
                }
            }
        }
    }
}
