/*
 * Keeps a Zapujcka consistent while it is edited and saved, and builds the DodaciList documents
 * that bill its rows. OnChanged handles three kinds of event. A NewObject event sets defaults. A
 * PropertyChanged event spreads each change into related fields, price lists and rows, often by
 * re-raising a row property so that row's RadekZapujckyValidace recomputes. An ObjectSaving event
 * runs the required checks and the receivables limit, writes the Vydejka and Prijemka stock
 * movements and the deposit documents, and then calls NastavStavZapujcky. The VytvorDL* methods
 * are called separately. Each fills a DodaciList with non-stock rows, links every DL row back to
 * its loan row through PridejVazbuVyuctovaniRadkuZapujcky, and sets type and payments in
 * NastavTypAPlatbyVyuctovacihoDL.
 */
using Torravio.Framework;
using Torravio.Shared;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using DevExpress.Xpo;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Validation and billing logic for Zapujcka objects. The class declares no fields of its own,
    /// so every member works only on the Zapujcka passed in and on what the base class provides,
    /// such as the SuspendValidations and ResumeValidations pair.
    /// </summary>
    [AXProxy(typeof(Zapujcka))]
    public class ZapujckaValidace : ZakazkaValidaceBase<Zapujcka>
    {
        /// <summary>
        /// Hands the data space straight to ZakazkaValidaceBase; nothing else is set up here.
        /// </summary>
        public ZapujckaValidace(AXSpace dataSpace) : base(dataSpace)
        {

        }

        /// <summary>
        /// Loads the Radky and Doklady collections of this one object in one batch through XPO
        /// PreFetchAsync, passing default as the cancellation argument, so the row and document
        /// loops in this class do not load them item by item.
        /// </summary>
        public override Task OnPrefetchAsync(Zapujcka data)
        {
            return data.Session.PreFetchAsync(data.ClassInfo ,new Zapujcka[] { data}, default, "Radky", "Doklady");
        }

        /// <summary>
        /// Synchronous counterpart of OnPrefetchAsync with the same two collection names; when a
        /// collection is added to one list it must be added to the other as well.
        /// </summary>
        public override void OnPrefetch(Zapujcka data)
        {
            data.Session.PreFetch(data.ClassInfo, new Zapujcka[] { data }, "Radky", "Doklady");
        }

        /// <summary>
        /// Returns a fixed list of five types in this order as the answer to the base class's
        /// query; the list does not depend on the object or on any setting.
        /// </summary>
        public override IEnumerable<Type> DejValidacniLogiky()
        {
            return new Type[] { typeof(ObjednavkaDosla),
                typeof(DodaciList),
                typeof(Prijemka),
                typeof(Vydejka),
                typeof(FakturaVystavena)};
        }

        /// <summary>
        /// Default end is exactly one day after the start with the time of day kept, so 5th 09:30
        /// gives 6th 09:30. It is virtual so a derived class can replace the rule.
        /// </summary>
        protected virtual DateTime DejDatumUkonceni(DateTime datumZahajeni)
        {
            DateTime datum = datumZahajeni.AddDays(1);
            return datum;
        }

        /// <summary>
        /// Hook called for every DL row built by the VytvorDL* methods after that row's own fields
        /// are set. It copies Stroj from the loan row only when the loan row has one and the DL row
        /// exists; otherwise the DL row is left unchanged.
        /// </summary>
        public virtual void UpravRadekDLVyuctovaniZapujcky(RadekZapujcky radekZapujcky, PohybProduktu radekDL)
        {
            if (radekZapujcky?.Stroj != null && radekDL != null)
            {

                radekDL.Stroj = radekZapujcky.Stroj;
            }
        }

        /// <summary>
        /// Creates the link that ties one DL row to the loan row it bills, recording the document
        /// kind (DL_konečný, DL_průběžný or DL_prodej) and the period from odData to doData. The
        /// link is created in the loan row's session and added to radekDL.RadkyVyuctovani before
        /// its fields are filled, so both rows must live in that same session.
        /// </summary>
        protected virtual VyuctovaniRadkuZapujcky PridejVazbuVyuctovaniRadkuZapujcky(RadekZapujcky radekZapujcky, PohybProduktu radekDL, DruhDokladuZapujckyEnum druhDokladu, DateTime? odData, DateTime? doData)
        {
            var vazba = new VyuctovaniRadkuZapujcky(radekZapujcky.Session);
            radekDL.RadkyVyuctovani.Add(vazba);
            vazba.RadekZapujcky = radekZapujcky;
            vazba.DruhDokladu = druhDokladu;
            vazba.OdData = odData;
            vazba.DoData = doData;
            return vazba;


        }

        /// <summary>
        /// The base handler runs first, then the code branches on e.Reason. Inside PropertyChanged
        /// every if is tested in turn, so one event can match several blocks; a DatumZahajeni
        /// change, for example, runs both its own block and the IsPropertyChanged block further
        /// down. Errors are reported by setting e.Error, and in the saving path the first error
        /// returns at once.
        /// </summary>
        public override void OnChanged(Zapujcka data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // NewObject defaults: the validation group index is written first for every new
            // object, and the start date and automatic e-mails follow only while the object is
            // still unsaved.
            if (e.Reason == IAXObjectChangedReasonEnum.NewObject)
            {
                data.ValidationGroupIndex = -100;

                if (data.IsNew)
                {
                    // With PujcovneNaDny the start is midnight today; otherwise the current time
                    // is kept, for example 14:37:12.
                    DateTime datNow = SupervisorKlasikCore.Nastaveni.PujcovneNaDny
                        ? DateTime.Today
                        : DateTime.Now;

                    // Only a Zápůjčka gets a start date here; Rezervace and Nabídka stay without
                    // one, and NastavStavZapujcky reads a missing start as not yet lent.
                    if (data.StavRezervace == Zapujcka.StavRezervaceEnum.Zápůjčka)
                        data.DatumZahajeni = datNow;

                    data.PosilatAutomatickeEmaily = true;
                }
            }

            if (e.BecomeEditable && !data.IsNew)
            {
                var cenik = data.Cenik; // nacte cenik cob je cachovaný a tedz pri dalsich pouzitich nebude potreba concrentni cteni do cenik je Marked For Delete
            }


            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged)
            {
                // A deleted loan skips every property reaction, so no rows, price lists or dialogs
                // are touched while it is being removed.
                if (!data.IsDeleted)
                {
                    if (e.PropertyName == nameof(Zapujcka.Cislo))
                    {
                        // Kod is built from Cislo and from the centre's Kod in DejKodZakazky, so
                        // it is rebuilt when the number changes; the Stredisko block further down
                        // does the same for the other input.
                        DoplnKodZakazky(data);
                    }

                    if (e.PropertyName == nameof(Zapujcka.Rada))
                    {
                        // Choosing a Rada applies its default template. The template fills centre,
                        // warehouse, JeVnitroZapujcka, both price lists, the protocol flag and
                        // starting rows. NastavCenik runs last, so its choice of Cenik and
                        // CenikProdej overrides the template values set just above.
                        SablonaZapujcka sablonaZapujcka = null;

                        // Only a SablonaZapujcka is taken; a default template of another type
                        // leaves Sablona untouched and sablonaZapujcka null, so the later template
                        // steps are skipped.
                        if (data.Rada.SablonaDefault is SablonaZapujcka sablona)
                        {
                            data.Sablona = sablona;
                            sablonaZapujcka = sablona;
                        }

                        // The centre comes from the template, or else from the logged-in user's
                        // role. If neither yields one, Stredisko and Sklad keep their current
                        // values.
                        var stredisko = sablonaZapujcka != null ? sablonaZapujcka.StrediskoHodnota : Role.RolePrihlasenehouzivatele?.Stredisko;
                        if (stredisko != null)
                        {
                            // The centre is fetched again by Oid in this object's session. XPO
                            // rejects references to objects from another session, and the role's
                            // centre is not guaranteed to come from this one.
                            data.Stredisko = data.Session.GetObjectByKey<Stredisko>(stredisko.Oid);
                            // Sklad becomes the first warehouse of that centre with
                            // JeSkladPujcovny set, or null when there is none.
                            data.Sklad = data.Session.Query<Sklad>().Where(x => x.Stredisko == data.Stredisko && x.JeSkladPujcovny).FirstOrDefault();
                        }

                        if (sablonaZapujcka != null)
                        {
                            data.JeVnitroZapujcka = sablonaZapujcka.JeVnitroZapujcka;

                            if (sablonaZapujcka.CenikHodnota != null)
                                data.Cenik = sablonaZapujcka.CenikHodnota;
                            if (sablonaZapujcka.CenikProdejHodnota != null)
                                data.CenikProdej = sablonaZapujcka.CenikProdejHodnota;

                            if (sablonaZapujcka.ProtokolPredanPoUlozeni)
                            {
                                data.PredaniSProtokolem = true;
                            }

                            // Each template row is appended as a new RadekZapujcky next to the
                            // rows already present. A null product, a zero quantity or a zero
                            // price in the template leaves that field of the new row at its own
                            // default.
                            if (sablonaZapujcka.Radky.Count > 0)
                            {
                                foreach (var radek in sablonaZapujcka.Radky)
                                {
                                    var radekZapujcky = new RadekZapujcky(data.Session);
                                    data.Radky.Add(radekZapujcky);
                                    if (radek.Produkt != null)
                                    {
                                        radekZapujcky.Produkt = radek.Produkt;
                                    }
                                    if (radek.Mnozstvi != 0)
                                    {
                                        radekZapujcky.Zapujceno = radek.Mnozstvi;
                                    }
                                    if (radek.Cena != 0)
                                    {
                                        radekZapujcky.Cena = radek.Cena;
                                    }
                                }
                            }
                        }

                        NastavCenik(data);
                    }

                    // Switching the calculation variant picks the price lists again and, if rows
                    // exist, re-runs each row's product logic so prices follow the new list. The
                    // running-billing default is then set from the variant.
                    if (e.PropertyName == nameof(Zapujcka.VariantaVypockuCastky) && e.NewValue != e.OldValue)
                    {
                        NastavCenik(data);

                        if (data.Radky.Any())
                        {
                            // neprepisovat true means keep the row prices and discounts. For Akce
                            // it is true without asking; otherwise the user is asked, Cancel keeps
                            // the prices and OK rewrites them.
                            bool neprepisovat = data.VariantaVypockuCastky == VariantaVypoctuCastkyZapujckyEnum.Akce || SupervisorCore.ShowDialogMessage($"Změnily se podklady ke stanovení ceny.{Environment.NewLine}Doplnit znovu ceny v řádcích?", "Změna ceníku", AXDialogButtons.OkCancel, AXDialogIcons.Question) == AXDialogResultEnum.Cancel;

                            foreach (var radek in data.Radky)
                            {
                                // The flag lives on each row's validator, so it is set just before
                                // the Produkt re-trigger and reset to false right after; this way
                                // it applies only to this one re-run.
                                var validaceRadku = radek.DejValidace<RadekZapujckyValidace>();
                                validaceRadku.NeprepisovatCenuASlevu = neprepisovat;
                                radek.TriggerPropertyChanged(nameof(RadekZapujcky.Produkt));
                                validaceRadku.NeprepisovatCenuASlevu = false;
                            }
                        }

                        // An Akce loan is set to Neúčtovat_průběžně. Every other variant takes the
                        // customer, legal-subject or global default from
                        // nastavDafaultVariantuPrubeznehoVyuctovani.
                        if (data.VariantaVypockuCastky == VariantaVypoctuCastkyZapujckyEnum.Akce)
                        {
                            data.PrubezneVyuctovat = VariantaPrubeznehoVyuctovaniEnum.Neúčtovat_průběžně;
                        }
                        else
                        {
                            data.PrubezneVyuctovat = nastavDafaultVariantuPrubeznehoVyuctovani(data);
                        }


                    }
                    // On a customer change the code sets, in order: TypDL, the representative,
                    // price lists, deposit and discount rules, the display name, row prices and
                    // days, and the totals. It then shows the receivables and ObecniUrad warnings,
                    // and finally copies the running-billing, sales-rep and group-invoicing
                    // defaults.
                    if (e.PropertyName == nameof(Zapujcka.Odberatel))
                    {
                        // Customer-level settings are read from the PravniSubjekt when the
                        // customer has one, and from the customer itself otherwise.
                        Subjekt pravniSubjekt = data.Odberatel?.PravniSubjekt ?? data.Odberatel;

                        // TypDL is recomputed on every customer change, overwriting any value
                        // chosen by hand before.
                        data.TypDL = DejVychoziTypVyuctovani(data);

                        var dlTyp = data.TypDL;

                        // An Osoba without JeOdberatel cannot stay as Odberatel. The person
                        // becomes ZastupceOdberatele, and Odberatel is replaced by the Nadsubjekt
                        // of the person's VychoziVazba, or null without one. The handler then
                        // returns, so none of the following steps run for this event.
                        if (data.Odberatel is Osoba os)
                        {
                            if (!os.JeOdberatel)
                            {
                                data.Odberatel = null;
                                data.EndPropertyChanged();
                                data.ZastupceOdberatele = os;
                                data.BeginPropertyChanged(nameof(data.Odberatel));
                                data.Odberatel = os.VychoziVazba?.Nadsubjekt;
                                return;
                            }
                            else
                            {
                                data.ZastupceOdberatele = os;
                            }
                        }
                        else if (data.ZastupceOdberatele?.Firma != data.Odberatel)
                        {
                            // When the representative does not belong to the new customer, the
                            // first Osoba linked under the customer through VazbaOsoby is taken.
                            // If there is none, a representative whose Firma is missing or
                            // different is cleared.
                            if (data.Odberatel != null)
                            {
                                if (data.Session.Query<VazbaOsoby>().Where(x => x.Nadsubjekt.Oid == ((Zakazka)data).Odberatel.Oid &&
                                    x.Podsubjekt is Osoba).Select(x => x.Podsubjekt).FirstOrDefault() is Osoba o2)
                                {
                                    data.ZastupceOdberatele = o2;
                                }
                                else
                                {
                                    if (data.ZastupceOdberatele != null)
                                    {
                                        if (data.ZastupceOdberatele.Firma == null || data.ZastupceOdberatele.Firma != data?.Odberatel)
                                        {
                                            data.ZastupceOdberatele = null;
                                        }

                                    }
                                }
                            }
                            else
                            {
                                // With no customer, the condition holds for any representative,
                                // because Firma is either null or not equal to null; so an
                                // existing representative is always cleared here.
                                if (data.ZastupceOdberatele != null)
                                {
                                    if (data.ZastupceOdberatele.Firma == null || data.ZastupceOdberatele.Firma != data?.Odberatel)
                                    {
                                        data.ZastupceOdberatele = null;
                                    }

                                }

                            }

                        }

                        if (pravniSubjekt?.Cenik2 != null || pravniSubjekt?.Cenik2 != null)
                        {
                            NastavCenik(data);
                        }


                        // PujcovneBezJistiny turns the deposit requirement off for every loan.
                        // Otherwise the subject's NepozadovatJistinu decides, and without a
                        // subject a deposit is required.
                        if (SupervisorKlasikCore.Nastaveni.PujcovneBezJistiny)
                            data.NevyzadovatJistinu = true;
                        else
                            data.NevyzadovatJistinu = pravniSubjekt?.NepozadovatJistinu ?? false;

                        // MinimalniSleva follows the subject's MinimalniSLevaPujcovna and falls to
                        // 0 when there is no subject.
                        data.MinimalniSleva = pravniSubjekt?.MinimalniSLevaPujcovna ?? 0;

                        // The flag is only switched on here; a later customer without it leaves an
                        // earlier true in place.
                        if (pravniSubjekt?.PredaniSProtokolem ?? false)
                            data.PredaniSProtokolem = true;

                        // The display name depends on the customer's type: CeleJmeno for an Osoba,
                        // the parent Firma's Nazev for a Pobocka, Nazev for a Firma. Any other
                        // type, or no customer, gives an empty string.
                        string nazevOdberatele = "";

                        if (data.Odberatel is Osoba)
                        {
                            nazevOdberatele = ((Osoba)data.Odberatel).CeleJmeno;
                        }
                        else if (data.Odberatel is Pobocka)
                        {
                            nazevOdberatele = ((Pobocka)data.Odberatel).Firma.Nazev;
                        }
                        else if (data.Odberatel is Firma)
                        {
                            nazevOdberatele = ((Firma)data.Odberatel).Nazev;
                        }

                        data.NazevOdberatele = nazevOdberatele;

                        // Rows are refreshed only when there is a customer and at least one row.
                        // The question is asked once for all rows; with OK, each row's product
                        // logic runs with PoZmeneOdberatele set, and its discount is applied again
                        // through NastavSlevuZapujcky.
                        if (data.Odberatel != null && data.Radky.Any())
                        {
                            bool neprepisovat = data.VariantaVypockuCastky == VariantaVypoctuCastkyZapujckyEnum.Akce || SupervisorCore.ShowDialogMessage($"Změnily se podklady ke stanovení množství a ceny.{Environment.NewLine}Doplnit znovu v řádcích?", "Změna ceníku", AXDialogButtons.OkCancel, AXDialogIcons.Question) == AXDialogResultEnum.Cancel;

                            if (!neprepisovat)
                            {
                                foreach (var radek in data.Radky)
                                {
                                    var validaceRadku = radek.DejValidace<RadekZapujckyValidace>();
                                    // Inside this branch neprepisovat is always false, so prices
                                    // and discounts may be rewritten; both flags are reset after
                                    // each row.
                                    validaceRadku.NeprepisovatCenuASlevu = neprepisovat;
                                    validaceRadku.PoZmeneOdberatele = true;
                                    radek.TriggerPropertyChanged(nameof(RadekZapujcky.Produkt));
                                    validaceRadku.NastavSlevuZapujcky(radek, true);
                                    validaceRadku.PoZmeneOdberatele = false;
                                    validaceRadku.NeprepisovatCenuASlevu = false;
                                }
                            }

                            // Day counts are recomputed for day-billed rows whose days are not
                            // pinned by NeprepisovatDny, even when the user chose to keep the
                            // prices.
                            foreach (var radek in data.Radky.Where(x => x.JeUctovaniZaDny && !x.NeprepisovatDny))
                            {
                                radek.DejValidace<RadekZapujckyValidace>().NastavDnyZapujcky(radek);
                            }
                        }

                        // Totals are recomputed after the rows change. The receivables query below
                        // excludes this loan by Oid, so its own new total never counts toward the
                        // limit.
                        data.PrepoctiZapujcku();

                        // Receivables warning; the save path repeats the same sums as a hard block
                        // when ZablokovatPriPrekroceniLimituPohledavek is on. A subject limit of 0
                        // falls back to the global LimitPohledavek, and a limit of 0 or less after
                        // that disables the check.
                        if (pravniSubjekt != null)
                        {
                            var limit = pravniSubjekt.LimitPohledavek;
                            if (limit == 0)
                                limit = SupervisorKlasikCore.Nastaveni.LimitPohledavek;

                            if (limit > 0)
                            {
                                // sum1 adds CastkaVynosSkutecnostJine of this subject's other
                                // loans that are Zapůjčeno or Vráceno; PrepoctiZapujcku stores
                                // CenaZapujcky in that field.
                                var sum1 = data.Session.Query<Zapujcka>()
                                    .Where(x => x.Oid != data.Oid && x.Odberatel != null &&
                                    x.Odberatel.PravniSubjekt == pravniSubjekt
                                        && (x.StavZapujcky == StavZapujckyEnum.Zapůjčeno || x.StavZapujcky == StavZapujckyEnum.Vráceno))
                                    .Sum(x => x.CastkaVynosSkutecnostJine);

                                // sum2 adds CastkaZbyvaUhraditNarMena of the subject's
                                // PolozkaSaldokonta items of the two receivable kinds.
                                var sum2 = data.Session.Query<PolozkaSaldokonta>().Where(x =>
                                    x.Subjekt != null && x.Subjekt.PravniSubjekt == pravniSubjekt && (
                                    x.Druh == DruhPolozkySaldaEnum.Pohledávka_z_fakturace ||
                                     x.Druh == DruhPolozkySaldaEnum.Jiná_pohledávka)
                                    ).Sum(x => x.CastkaZbyvaUhraditNarMena);

                                decimal sum3;

                                // sum3 adds the subject's Dodací_list documents that have no
                                // SkupinaFaktury, converted with KurzMeny. With NeprimaKotace the
                                // amount is divided by the rate, and a rate of 0 is taken as 1;
                                // otherwise it is multiplied. For example, Castka 100 at rate 25
                                // gives 4 or 2500.
                                if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                                {
                                    sum3 = data.Session.Query<DodaciList>().Where(x =>
                                    (x.Subjekt != null && x.Subjekt.PravniSubjekt == pravniSubjekt) &&
                                    x.Typ == TypDodacihoListuEnum.Dodací_list && x.SkupinaFaktury == null)
                                        .Sum(x => x.Castka / Convert.ToDecimal(x.KurzMeny == 0 ? 1 : x.KurzMeny));
                                }
                                else
                                {
                                    sum3 = data.Session.Query<DodaciList>().Where(x =>
                                    (x.Subjekt != null && x.Subjekt.PravniSubjekt == pravniSubjekt) &&
                                    x.Typ == TypDodacihoListuEnum.Dodací_list && x.SkupinaFaktury == null)
                                        .Sum(x => x.Castka * Convert.ToDecimal(x.KurzMeny));
                                }

                                // Example: limit 50 000 with sum1 20 000, sum2 25 000 and sum3 10
                                // 000 gives 55 000, which is over the limit, so the dialog shows.
                                // It is only a message; the customer change stays.
                                if (sum1 + sum2 + sum3 > limit)
                                {
                                    // Placeholders: {0} is a line break, {1} the limit, {2} sum2,
                                    // {3} sum3 and {4} sum1, matching the argument order of
                                    // string.Format below.
                                    string text = "Překročen limit pohledávek {1:N} Kč{0}Neuhrazené pohledávky {2:N} Kč{0}Nevyfakturované DL {3:N} Kč{0}Nevyúčtované zápůjčky {4:N} Kč";

                                    SupervisorCore.ShowDialogMessage(string.Format(text, Environment.NewLine, limit, sum2, sum3, sum1));

                                }
                            }
                        }

                        // When ObecniUrad.ZkontrolujObecniUrad returns an office for the
                        // customer's Sidlo, its name and postal address are shown as information;
                        // nothing on the loan changes.
                        if (data.Odberatel?.Sidlo != null)
                        {
                            var obecniUrad = ObecniUrad.ZkontrolujObecniUrad(data.Odberatel.Sidlo);
                            if (obecniUrad != null)
                            {
                                SupervisorCore.ShowDialogMessage($"{obecniUrad.Nazev}{Environment.NewLine}{obecniUrad.PostovniAdresa.ThisString}", "Kontrola na obecní úřad", AXDialogButtons.OK, AXDialogIcons.Information);
                            }
                        }

                        // These defaults apply only when a customer is set; with none,
                        // PrubezneVyuctovat, ObchodniZastupce and VariantaHromadneFakturace keep
                        // their values.
                        var odberatel = data.Odberatel;
                        if (odberatel != null)
                        {
                            data.PrubezneVyuctovat = nastavDafaultVariantuPrubeznehoVyuctovani(data);

                            // A customer without an ObchodniZastupce leaves the current one on the
                            // loan instead of clearing it.
                            if (odberatel.ObchodniZastupce != null)
                            {
                                data.ObchodniZastupce = odberatel.ObchodniZastupce;
                            }

                            // VariantaHromadneFakturace comes from the customer first, then from
                            // its PravniSubjekt; when neither has one, the field is kept.
                            if (odberatel.VariantaFakturaceZapujcky is VariantaHromadneFakturace varFakt)
                                data.VariantaHromadneFakturace = varFakt;
                            else if (odberatel.PravniSubjekt?.VariantaFakturaceZapujcky is VariantaHromadneFakturace varFakt2)
                                data.VariantaHromadneFakturace = varFakt2;

                        }

                    }
                    // Choosing a representative copies the ID numbers and full name onto the loan.
                    // Phone and e-mail come from SoukromaVazba when the representative is also the
                    // customer, and from VychoziVazba otherwise. With
                    // ZastupceOdberatejeKontaktniOsoba they are copied to the contact fields too.
                    if (e.PropertyName == nameof(Zapujcka.ZastupceOdberatele) && data.ZastupceOdberatele != null)
                    {
                        data.RidicskyPrukaz = data.ZastupceOdberatele.CisloRP;
                        data.ObcanskyPrukaz = data.ZastupceOdberatele.CisloOP;
                        data.CisloPasu = data.ZastupceOdberatele.CisloCP;
                        data.JmenoZastupceOdberatele = data.ZastupceOdberatele.CeleJmeno;

                        if (data.Odberatel == data.ZastupceOdberatele)
                        {
                            data.TelefonZastupceOdberatele = data.ZastupceOdberatele.SoukromaVazba?.Telefon1?.Cislo;
                            data.EmailZastupceOdberatele = data.ZastupceOdberatele.SoukromaVazba?.Email?.Email;

                            if (SupervisorKlasikCore.Nastaveni.ZastupceOdberatejeKontaktniOsoba)
                            {
                                data.KontaktniTelefon = data.ZastupceOdberatele.SoukromaVazba?.Telefon1?.Cislo;
                                data.KontaktniEmail = data.ZastupceOdberatele.SoukromaVazba?.Email?.Email;
                            }
                        }
                        else
                        {
                            data.TelefonZastupceOdberatele = data.ZastupceOdberatele.VychoziVazba?.Telefon1?.Cislo;
                            data.EmailZastupceOdberatele = data.ZastupceOdberatele.VychoziVazba?.Email?.Email;
                            if (SupervisorKlasikCore.Nastaveni.ZastupceOdberatejeKontaktniOsoba)
                            {
                                data.KontaktniTelefon = data.ZastupceOdberatele.VychoziVazba?.Telefon1?.Cislo;
                                data.KontaktniEmail = data.ZastupceOdberatele.VychoziVazba?.Email?.Email;
                            }
                        }
                    }
                    if (e.PropertyName == nameof(Zapujcka.CiziZakazka) && data.CiziZakazka != null)
                    {
                        // A set CiziZakazka copies its HS_Obj to the loan; clearing CiziZakazka
                        // leaves HS_Obj as it was.
                        data.HS_Obj = data.CiziZakazka.HS_Obj;
                    }
                    if (e.PropertyName == nameof(Zapujcka.Stredisko) && !data.IsDeleted)
                    {
                        DoplnKodZakazky(data);
                    }
                    // The start date is trimmed to whole minutes, and then DatumVratky is
                    // re-raised on every row. The rows are re-raised even when the start was
                    // cleared.
                    if (e.PropertyName == nameof(Zapujcka.DatumZahajeni))
                    {

                        if (data.DatumZahajeni is DateTime datum)
                        {
                            if (data.DatumZahajeni is DateTime dat)
                            {

                                SuspendValidations();
                                // Example: 10:37:45.500 becomes 10:37:00. The write sits between
                                // SuspendValidations and ResumeValidations, and the two calls must
                                // stay paired around it.
                                data.DatumZahajeni = (dat.Date.AddHours(dat.Hour)).AddMinutes(dat.Minute);
                                ResumeValidations();
                            }
                        }

                        // ToList takes a snapshot, so the loop is not broken if the re-raised row
                        // handlers change the Radky collection.
                        foreach (var radek in data.Radky.ToList())
                        {
                            radek.TriggerPropertyChanged(nameof(radek.DatumVratky));
                        }
                    }

                    // Leaving Zápůjčka clears the start and the planned end. Entering Zápůjčka
                    // sets the start to DatumRezervaceOd when that is now or later, else to now; a
                    // null DatumRezervaceOd compares false and so also gives now. DatumRezervaceDo
                    // becomes the planned end only when it is still in the future.
                    if (e.PropertyName == nameof(Zapujcka.StavRezervace) && e.OldValue != e.NewValue)
                    {
                        if (data.StavRezervace != Zapujcka.StavRezervaceEnum.Zápůjčka)
                        {
                            data.DatumZahajeni = null;
                            data.DatumUkonceniPlan = null;
                        }
                        else
                        {
                            data.DatumZahajeni = data.DatumRezervaceOd >= DateTime.Now ? data.DatumRezervaceOd : DateTime.Now;

                            if (data.DatumRezervaceDo >= DateTime.Now)
                                data.DatumUkonceniPlan = data.DatumRezervaceDo;
                        }
                    }

                    // Any of these four properties recomputes the loan state and each row's state;
                    // days are recomputed only when a reservation date itself changed.
                    if (e.IsPropertyChanged(nameof(Zapujcka.DatumRezervaceOd), nameof(Zapujcka.DatumRezervaceDo), nameof(Zapujcka.DatumZahajeni), nameof(Zapujcka.StavRezervace)))
                    {

                        if (!data.IsDeleted)
                        {
                            NastavStavZapujcky(data);

                            foreach (var radekZapujcky in data.Radky.ToList())
                            {
                                var validaceRadku = radekZapujcky.DejValidace<RadekZapujckyValidace>();
                                validaceRadku.NastavStavRadku(radekZapujcky);
                                if (e.IsPropertyChanged(nameof(Zapujcka.DatumRezervaceOd), nameof(Zapujcka.DatumRezervaceDo)))
                                    validaceRadku.NastavDnyZapujcky(radekZapujcky);
                            }
                        }
                    }

                    // Re-raises DnyZapujcky on every row so the row-level logic runs again after
                    // the minimum discount changes.
                    if (e.PropertyName == nameof(Zapujcka.MinimalniSleva))
                    {
                        foreach (var radek in data.Radky.ToList())
                        {
                            radek.TriggerPropertyChanged(nameof(RadekZapujcky.DnyZapujcky));
                        }
                    }

                    // The planned end is trimmed to whole minutes like the start, then copied to
                    // every row's DatumVratkyPlan, including null when it is cleared.
                    if (e.PropertyName == nameof(Zapujcka.DatumUkonceniPlan))
                    {
                        if (data.DatumUkonceniPlan != null)
                        {
                            SuspendValidations();
                            var dat = data.DatumUkonceniPlan.Value;
                            data.DatumUkonceniPlan = (dat.Date.AddHours(dat.Hour)).AddMinutes(dat.Minute);
                            ResumeValidations();
                        }

                        foreach (var radek in data.Radky.ToList())
                        {
                            radek.DatumVratkyPlan = data.DatumUkonceniPlan;
                        }
                    }

                    // The actual end is pushed into the rows. If the old value was a date and some
                    // row's DatumVratky differs from it, the user is asked: Yes overwrites every
                    // row, while No or Cancel moves only the rows still on the old date. Example:
                    // old 10th, rows 10th, 10th and 8th, new 12th and answer No gives rows 12th,
                    // 12th and 8th. Without an old date every row is set without asking.
                    if (e.PropertyName == nameof(Zapujcka.DatumUkonceni))
                    {
                        bool change = true;
                        DateTime? puvDatum = null;
                        if (e.OldValue is DateTime)
                        {
                            var puvDatum2 = (DateTime)e.OldValue;
                            puvDatum = puvDatum2;

                            if (data.Radky.Where(x => x.DatumVratky != puvDatum2).Any())
                            {
                                change = false;

                                if (SupervisorCore.ShowDialogMessage($"V řádcích různé Vráceno dne. Změnit všude na {data.DatumUkonceni}?", "", AXDialogButtons.YesNoCancel, AXDialogIcons.Question) == AXDialogResultEnum.Yes)
                                {
                                    change = true;
                                }
                            }
                        }

                        if (change)
                        {
                            var datum = data.DatumUkonceni;
                            foreach (var radek in data.Radky.ToList())
                            {
                                radek.DatumVratky = datum;
                            }

                        }
                        else
                        {
                            if (puvDatum is DateTime puvDatum2)
                            {
                                var soucasnyDatum = data.DatumUkonceni;
                                foreach (var radek in data.Radky.Where(x => x.DatumVratky == puvDatum2).ToList())
                                {
                                    radek.DatumVratky = soucasnyDatum;
                                }
                            }
                        }
                    }

                    // Checks TypDL against JePovolenoVyuctovaniNaFakturu and
                    // JeVynucenoVyuctovaniNaFakturu; a conflict sets e.Error and leaves the value
                    // as chosen.
                    if (e.PropertyName == nameof(Zapujcka.TypDL))
                    {
                        if (data.TypDL == ZpusobVyuctovaniZapujckyEnum.DL_k_fakturaci)
                        {
                            if (!JePovolenoVyuctovaniNaFakturu(data))
                            {
                                e.Error = "Nepřípustné vyúčtování na fakturu";
                            }
                        }
                        else
                        {
                            if (JeVynucenoVyuctovaniNaFakturu(data))
                            {
                                e.Error = "Vyúčtování prodejkou není povoleno";
                            }
                        }
                    }

                    // While the loan is still Rezervace, moving a reservation date checks stock
                    // per row through OverDostupnost. The texts of all failing rows are joined
                    // into one warning, which does not block the change.
                    if (e.IsPropertyChanged(nameof(Zapujcka.DatumRezervaceOd), nameof(Zapujcka.DatumRezervaceDo))&& data.StavZapujcky == StavZapujckyEnum.Rezervace)
                    {

                        string chyby = "";

                        foreach (var radek in data.Radky)
                        {
                            string text = "";

                            if (!radek.DejValidace<RadekZapujckyValidace>().OverDostupnost(radek, ref text))
                            {
                                chyby = chyby + text + Environment.NewLine;
                            }
                        }
                        if(!string.IsNullOrWhiteSpace(chyby))
                        {
                            SupervisorCore.ShowDialogMessage("POZOR, možné nedostatečné množství." + Environment.NewLine + chyby,"Upozornění", AXDialogButtons.OK, AXDialogIcons.Warning);
                        }



                    }
                        // A new Cenik prices every row again through NastavCenuZapujcky on that
                        // row's validator.
                        if (e.PropertyName == nameof(Zapujcka.Cenik))
                    {
                        foreach (var radek in data.Radky)
                        {
                            radek.DejValidace<RadekZapujckyValidace>().NastavCenuZapujcky(radek) ;
                        }
                    }

                    // PrubezneVyuctovat cannot be switched off once a DL_průběžný with a nonzero
                    // amount exists, and cannot be switched on for an Akce loan. In both cases an
                    // error dialog is shown and the value is rewritten with validations suspended.
                    if (e.PropertyName == nameof(Zapujcka.PrubezneVyuctovat))
                    {
                        if (data.PrubezneVyuctovat == VariantaPrubeznehoVyuctovaniEnum.Neúčtovat_průběžně)
                        {
                            // Only the first DL_průběžný link is checked, and one whose Castka is
                            // 0 does not block switching off.
                            var dlPrubezny = data.DokladyZapujcky.Where(x => x.DruhDokladu == DruhDokladuZapujckyEnum.DL_průběžný).FirstOrDefault()?.Doklad;
                            if (dlPrubezny != null && dlPrubezny.Castka != 0)
                            {
                                SupervisorCore.ShowDialogMessage("Nepřípustná změna - zápůjčka je již průběžne vyúčtována DL", "", AXDialogButtons.OK, AXDialogIcons.Error);
                                if (e.OldValue is VariantaPrubeznehoVyuctovaniEnum oldValue)
                                {
                                    SuspendValidations();
                                    data.PrubezneVyuctovat = oldValue;
                                    ResumeValidations();
                                }

                            }
                        }
                        else
                        {
                            if (data.VariantaVypockuCastky == VariantaVypoctuCastkyZapujckyEnum.Akce)
                            {
                                SupervisorCore.ShowDialogMessage("Nepřípustná změna - zápůjčka je AKCE", "", AXDialogButtons.OK, AXDialogIcons.Error);
                                // Here the value is forced to Neúčtovat_průběžně rather than to
                                // the old value, and only when OldValue holds an enum value.
                                if (e.OldValue is VariantaPrubeznehoVyuctovaniEnum oldValue)
                                {
                                    SuspendValidations();
                                    data.PrubezneVyuctovat = VariantaPrubeznehoVyuctovaniEnum.Neúčtovat_průběžně;
                                    ResumeValidations();
                                }
                            }
                            else
                            {
                                // Dle_periody copies PeriodaPrubeznehoVyuctovani from the global
                                // settings each time it is chosen, overwriting any period already
                                // on the loan.
                                if (data.PrubezneVyuctovat == VariantaPrubeznehoVyuctovaniEnum.Dle_periody)
                                {
                                    data.PeriodaPrubeznehoVyuctovani = SupervisorKlasikCore.Nastaveni.PeriodaPrubeznehoVyuctovani;
                                }

                                string upozorneni = "";

                                // Switching running billing on unpins and recomputes the days of
                                // every day-billed row. Each row whose days changed is listed in
                                // one information dialog, with old and new days in f1 format, for
                                // example 3 and 5 shown as 3.0 and 5.0.
                                foreach (var radek in data.Radky.Where(x => x.JeUctovaniZaDny))
                                {
                                    decimal puvDny = radek.DnyZapujcky;

                                    if (radek.NeprepisovatDny)
                                        radek.NeprepisovatDny = false;
                                    radek.DejValidace<RadekZapujckyValidace>().NastavDnyZapujcky(radek);
                                    if (puvDny != radek.DnyZapujcky)
                                    {
                                        upozorneni += $"{radek.Text1} - změněny dny z {puvDny:f1} na {radek.DnyZapujcky:f1}{Environment.NewLine}";
                                    }
                                }

                                if (!string.IsNullOrWhiteSpace(upozorneni))
                                {
                                    SupervisorCore.ShowDialogMessage(upozorneni, "", AXDialogButtons.OK, AXDialogIcons.Information);
                                }
                            }
                        }
                    }
                }
            }

            // Save path. The checks run in a fixed order, and the first failure sets e.Error and
            // returns: reservation start, loan start, receivables limit, Stredisko, Odberatel,
            // planned end. A failure among these writes nothing; the stock movements and deposit
            // documents come after them.
            if (e.Reason == IAXObjectChangedReasonEnum.ObjectSaving)
            {
                BLRezervace rezervace = null;

                // A Rezervace needs either DatumZahajeni or DatumRezervaceOd, while a Zápůjčka
                // always needs DatumZahajeni.
                if (data.DatumZahajeni == null && data.StavRezervace == Zapujcka.StavRezervaceEnum.Rezervace)
                {
                    if (data.DatumRezervaceOd == null)
                    {
                        e.Error = string.Format("Nezadáno datum počátku rezervace");
                        return;
                    }

                }
                if (data.DatumZahajeni == null && data.StavRezervace == Zapujcka.StavRezervaceEnum.Zápůjčka)
                {
                    e.Error = string.Format("Nezadáno datum počátku zápůjčky");
                    return;
                }

                var progr = data.PrubezneVyuctovat;

                if (SupervisorKlasikCore.Nastaveni.ZablokovatPriPrekroceniLimituPohledavek)
                {
                    // The hard limit check runs only for a new loan, or when Odberatel differs
                    // from the value loaded from the database (GetOriginalValue). Saving again
                    // without a customer change is never blocked by it. The sums match the warning
                    // in the Odberatel block.
                    if (data.IsNew || data.Odberatel != data.GetOriginalValue(nameof(data.Odberatel)))
                    {
                        var pravniSubjekt = data.Odberatel?.PravniSubjekt;
                        if (pravniSubjekt != null)
                        {
                            var limit = pravniSubjekt.LimitPohledavek;
                            if (limit == 0)
                                limit = SupervisorKlasikCore.Nastaveni.LimitPohledavek;

                            if (limit > 0)
                            {
                                var sum1 = data.Session.Query<Zapujcka>()
                                    .Where(x => x.Oid != data.Oid && x.Odberatel != null &&
                                    x.Odberatel.PravniSubjekt == pravniSubjekt
                                        && (x.StavZapujcky == StavZapujckyEnum.Zapůjčeno || x.StavZapujcky == StavZapujckyEnum.Vráceno))
                                    .Sum(x => x.CastkaVynosSkutecnostJine);

                                var sum2 = data.Session.Query<PolozkaSaldokonta>().Where(x =>
                                    x.Subjekt != null && x.Subjekt.PravniSubjekt == pravniSubjekt && (
                                    x.Druh == DruhPolozkySaldaEnum.Pohledávka_z_fakturace ||
                                     x.Druh == DruhPolozkySaldaEnum.Jiná_pohledávka)
                                    ).Sum(x => x.CastkaZbyvaUhraditNarMena);

                                decimal sum3 = 0;

                                if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                                {
                                    sum3 = data.Session.Query<DodaciList>().Where(x =>
                                    (x.Subjekt != null && x.Subjekt.PravniSubjekt == pravniSubjekt) &&
                                    x.Typ == TypDodacihoListuEnum.Dodací_list && x.SkupinaFaktury == null)
                                        .Sum(x => x.Castka / Convert.ToDecimal(x.KurzMeny == 0 ? 1 : x.KurzMeny));
                                }
                                else
                                {
                                    sum3 = data.Session.Query<DodaciList>().Where(x =>
                                    (x.Subjekt != null && x.Subjekt.PravniSubjekt == pravniSubjekt) &&
                                    x.Typ == TypDodacihoListuEnum.Dodací_list && x.SkupinaFaktury == null)
                                        .Sum(x => x.Castka * Convert.ToDecimal(x.KurzMeny));
                                }

                                if (sum1 + sum2 + sum3 > limit)
                                {
                                    e.Error = string.Format("Překročen limit neuhrazených pohledávek");
                                    return;
                                }
                            }
                        }
                    }
                }


                if (data.Stredisko == null)
                {
                    e.Error = "Chybi středisko půjčovny";
                    return;
                }
                // Relies on the declared order of StavZapujckyEnum: every state after Rezervace
                // requires an Odberatel.
                if (data.StavZapujcky > StavZapujckyEnum.Rezervace && data.Odberatel == null)
                {
                    e.Error = "Nezadán odběratel";
                    return;
                }

                // While DatumUkonceni is empty, a planned end before the start is rejected. If
                // either date is null, the lifted comparison is false and the check passes.
                if (data.DatumUkonceni == null && data.DatumUkonceniPlan < data.DatumZahajeni)
                {
                    e.Error = "Chybné datum zapůjčeno do";
                    return;
                }

                // dicVydejka caches one Vydejka per calendar day for this save, so rows issued on
                // the same day share one document instead of calling dejVydejkuProDatum again.
                Vydejka vydejka = null;

                var dicVydejka = new Dictionary<DateTime, Vydejka>();


                // && binds tighter than ||, so rows with a stock product are taken, and also any
                // row that already has a RadekVydeje. A row whose product is no longer a stock
                // item still has its movement updated or deleted.
                foreach (var radek in data.Radky.Where(x => x.Produkt != null && x.Produkt.JeSkladovaPolozka || x.RadekVydeje != null))
                {


                    if (radek.Produkt == null)
                    {
                        e.Error = string.Format("Řádek bez produktu");
                    }
                    else
                    {

                        // The issue date is the row's DatumZapujcky, else the loan start. With
                        // Sdopravou and a row DatumVydeje set, the earlier of the two is used:
                        // lend 12th and DatumVydeje 10th give 10th, while lend 9th and DatumVydeje
                        // 10th give 9th.
                        DateTime? datumZapujcky = radek.DatumZapujcky ?? data.DatumZahajeni;

                        DateTime? DatumVydeje = datumZapujcky;

                        if (data.Sdopravou)
                        {
                            if (radek.DatumVydeje != null)
                            {
                                DatumVydeje = radek.DatumVydeje;
                                if (datumZapujcky != null)
                                {
                                    var datumZapujcky2 = datumZapujcky.GetValueOrDefault();

                                    if (DatumVydeje != null)
                                    {
                                        var DatumVydeje2 = DatumVydeje.GetValueOrDefault();

                                        if (datumZapujcky2 < DatumVydeje2)
                                        {
                                            DatumVydeje = datumZapujcky2;
                                        }
                                    }
                                }
                            }
                        }


                        if (DatumVydeje != null)
                        {
                            var datum = DatumVydeje.GetValueOrDefault().Date;
                            // A product with DalsiCleneni other than Žádné needs a Serie, but in
                            // this pass the error is raised only when the row has a
                            // DatumVratkyPlan.
                            if (radek.Produkt.DalsiCleneni != DalsiCleneniProduktu.Žádné)
                            {
                                if (radek.Serie == null)
                                {

                                    if (radek.DatumVratkyPlan.HasValue)
                                    {
                                        e.Error = string.Format("U produktu {0} nezadáno výrobní číslo", radek.Produkt.ThisString);
                                    }
                                }

                            }

                            if (e.Error == null)
                            {
                                if (radek.RadekVydeje == null)
                                {

                                    // A day's document is cached only when dejVydejkuProDatum
                                    // returns one. If none comes back, the row stays without
                                    // RadekVydeje and the error further down ends the save.
                                    if (!dicVydejka.TryGetValue(datum, out vydejka))
                                    {
                                        vydejka = data.dejVydejkuProDatum(datum);
                                        if (vydejka != null)
                                            dicVydejka.Add(datum, vydejka);
                                    }
                                    if (vydejka != null)
                                    {
                                        // The movement kind is loaded by the fixed key
                                        // Zapujcka.OidDPVydej. When it is missing, e.Error is set
                                        // and the save returns once this row has been processed.
                                        var dp = data.Session.GetObjectByKey<DruhPohybuMaterialu>(Zapujcka.OidDPVydej);
                                        if (dp == null)
                                        {
                                            e.Error = string.Format("Nenalezen DP pro výdej z půjčovny");
                                        }

                                        radek.RadekVydeje = new PohybProduktu(data.Session);
                                        vydejka.PohybyProduktu.Add(radek.RadekVydeje);
                                        radek.RadekVydeje.DP = dp;
                                        radek.RadekVydeje.Zakazka = data;
                                        radek.RadekVydeje.Sklad = radek.Sklad;
                                    }
                                }
                                else
                                {
                                    // A movement whose Vydejka is for another day is moved to that
                                    // day's document. Doklad is set to null first, so the movement
                                    // is detached from the old document before it is attached to
                                    // the new one.
                                    var vydejZeVztahu = radek.RadekVydeje.Doklad as Vydejka;

                                    if (vydejZeVztahu != null)
                                    {
                                        if (vydejZeVztahu.Datum.Date != datum)
                                        {

                                            if (!dicVydejka.TryGetValue(datum, out vydejka))
                                            {
                                                vydejka = data.dejVydejkuProDatum(datum);
                                                if (vydejka != null)
                                                    dicVydejka.Add(datum, vydejka);
                                            }
                                            if (vydejka != null)
                                            {
                                                radek.RadekVydeje.Doklad = null;
                                                radek.RadekVydeje.Doklad = vydejka;
                                            }
                                        }


                                    }


                                }
                            }


                            // Product, Serie, Sklad and quantity are copied again from the loan
                            // row on every save, so later row edits reach the movement. The first
                            // Rezervace found on a movement document is kept for the stock-card
                            // recalculation at the end.
                            if (radek.RadekVydeje != null)
                            {
                                radek.RadekVydeje.Strana = DruhPrijemVydejEnum.Výdej;
                                radek.RadekVydeje.Sklad = radek.Sklad;
                                radek.RadekVydeje.Produkt = radek.Produkt;
                                radek.RadekVydeje.Serie = radek.Serie;
                                radek.RadekVydeje.Sklad = radek.Sklad;
                                radek.RadekVydeje.Mnozstvi = radek.evidencniMnozstvi;

                                if (rezervace == null)
                                {
                                    rezervace = radek.RadekVydeje.Doklad?.Rezervace;
                                }
                            }
                            else
                            {
                                e.Error = string.Format("Nezdařilo se vytvoření výdejky pro zápis zápůjčky produktu {0}", radek.Produkt?.ThisString ?? "");
                            }

                        }
                        else
                        {
                            // A row without an issue date loses its issue movement: the movement
                            // is deleted and the reference cleared.
                            if (radek.RadekVydeje != null)
                            {
                                radek.RadekVydeje.Delete();
                                radek.RadekVydeje = null;
                            }

                        }

                        // The error check follows each row, so rows before the failing one have
                        // already been changed when the save returns.
                        if (e.Error != null)
                        {
                            return;
                        }
                    }
                }

                // The receipt pass mirrors the issue pass, using DatumVratky as the date and its
                // own per-day cache of Prijemka documents. Only stock-product rows that already
                // have a RadekVydeje get a receipt, so the issue pass above must run first.
                Prijemka prijemka = null;

                var dicPrijemka = new Dictionary<DateTime, Prijemka>();

                foreach (var radek in data.Radky.Where(x => x.Produkt != null && x.Produkt.JeSkladovaPolozka))
                {
                    if (radek.Produkt == null)
                    {
                        e.Error = string.Format("Řádek bez produktu");
                    }
                    else
                    {
                        var dnyVratky = radek.DatumVratky;
                        if (dnyVratky != null && radek.RadekVydeje != null)
                        {
                            var datum = dnyVratky.GetValueOrDefault();

                            datum = datum.Date;

                            // Here the Serie is required for every row with a detailed product,
                            // without the DatumVratkyPlan condition of the issue pass.
                            if (radek.Produkt.DalsiCleneni != DalsiCleneniProduktu.Žádné)
                            {
                                if (radek.Serie == null)
                                {
                                    e.Error = string.Format("U produktu {0} nezadáno výrobní číslo", radek.Produkt.ThisString);
                                }
                            }

                            if (e.Error == null)
                            {
                                if (radek.RadekPrijmu == null)
                                {
                                    if (!dicPrijemka.TryGetValue(datum, out prijemka))
                                    {
                                        prijemka = data.dejPrijemkuProDatum(datum);
                                        if (prijemka != null)
                                            dicPrijemka.Add(datum, prijemka);
                                    }

                                    if (prijemka != null)
                                    {
                                        var dp = data.Session.GetObjectByKey<DruhPohybuMaterialu>(Zapujcka.OidDPPrijem);
                                        if (dp == null)
                                        {
                                            e.Error = string.Format("Nenalezen DP pro příjem na půjčovny");
                                        }

                                        radek.RadekPrijmu = new PohybProduktu(data.Session);
                                        prijemka.PohybyProduktu.Add(radek.RadekPrijmu);
                                        radek.RadekPrijmu.DP = dp;
                                        radek.RadekPrijmu.Zakazka = data;
                                    }
                                }
                                else
                                {
                                    var pZPrijmu = radek.RadekPrijmu.Doklad as Prijemka;

                                    if (pZPrijmu != null)
                                    {
                                        if (pZPrijmu.Datum.Date != datum)
                                        {
                                            if (!dicPrijemka.TryGetValue(datum, out prijemka))
                                            {
                                                prijemka = data.dejPrijemkuProDatum(datum);
                                                if (prijemka != null)
                                                    dicPrijemka.Add(datum, prijemka);
                                            }

                                            if (prijemka != null)
                                            {
                                                radek.RadekPrijmu.Doklad = null;
                                                radek.RadekPrijmu.Doklad = prijemka;
                                            }
                                        }
                                    }

                                }
                            }





                            if (radek.RadekPrijmu != null)
                            {

                                radek.RadekPrijmu.Strana = DruhPrijemVydejEnum.Příjem;


                                // Stock goes back to SkladVratky when set, else to the row's
                                // Sklad.
                                if (radek.SkladVratky != null)
                                {
                                    radek.RadekPrijmu.Sklad = radek.SkladVratky;
                                }
                                else
                                {
                                    radek.RadekPrijmu.Sklad = radek.Sklad;
                                }

                                // A JeProdej row books back only the Vraceno quantity; other rows
                                // book back their whole evidencniMnozstvi.
                                if (radek.JeProdej)
                                {
                                    radek.RadekPrijmu.Mnozstvi = radek.Vraceno;
                                }
                                else
                                {
                                    radek.RadekPrijmu.Mnozstvi = radek.evidencniMnozstvi;
                                }

                                radek.RadekPrijmu.Produkt = radek.Produkt;
                                radek.RadekPrijmu.Serie = radek.Serie;

                                // Each receipt movement is linked to its issue movement once. The
                                // Oid comparison, null-safe on both sides, keeps later saves from
                                // adding a second link.
                                if (!radek.RadekPrijmu.VazbyPrijmuNaVydeje.Any(x => x.Vydej?.Oid == radek.RadekVydeje?.Oid))
                                {
                                    radek.RadekPrijmu.VazbyPrijmuNaVydeje.Add(new VazbaRadkuPrevodky(data.Session) { Vydej = radek.RadekVydeje });
                                }
                                if (rezervace == null)
                                {
                                    rezervace = radek.RadekPrijmu.Doklad?.Rezervace;
                                }

                            }
                            else
                            {
                                e.Error = string.Format("Nezdařilo se vytvoření příjemky pro zápis vratky stroje{0}", radek.Produkt?.ThisString ?? "");
                            }

                        }
                        else
                        {
                            if (radek.RadekPrijmu != null)
                            {
                                radek.RadekPrijmu.Delete();
                                radek.RadekPrijmu = null;
                            }

                        }


                        if (e.Error != null)
                        {
                            return;
                        }
                    }
                }

                // The state is recomputed here, before the deposit documents, and again at the
                // very end of the save.
                NastavStavZapujcky(data);

                // Deposit documents are written only when deposits are enabled, PrijatJistinu is
                // set and the loan has a start. CastkaJistiny goes wholly to card or wholly to
                // cash, depending on JePlatbaJistinyKartou.
                if (!SupervisorKlasikCore.Nastaveni.PujcovneBezJistiny && data.PrijatJistinu)
                {
                    if (data.DatumZahajeni != null)
                    {
                        var druhDP = data.Session.GetObjectByKey<DruhPohybuPokladny>(Zapujcka.OidDPPrijemJistiny);

                        PokladniDoklad pokladniDoklad = null;

                        var stav = data.DokladyZapujcky.Where(x => x.DruhDokladu == DruhDokladuZapujckyEnum.Příjem_jistiny).FirstOrDefault()?.Doklad;
                        if (stav is PokladniDoklad)
                        {
                            pokladniDoklad = (PokladniDoklad)stav;
                        }

                        decimal castkaHotove = 0;
                        decimal castkaKartou = 0;

                        if (data.JePlatbaJistinyKartou)
                        {
                            castkaKartou = data.CastkaJistiny;
                        }
                        else
                        {
                            castkaHotove = data.CastkaJistiny;
                        }


                        // The payment date is DatumPrijetiJistiny, or today at midnight when it is
                        // empty.
                        var datumSplaceni = data.DatumPrijetiJistiny ?? DateTime.Now.Date;
                        // The cash document is rewritten when none exists yet but cash is due, or
                        // when the existing one differs in Castka or Datum. Example: a 5 000
                        // deposit paid by card gives cash 0, so an existing cash document of 5 000
                        // is rewritten with a single row of 0.
                        if ((pokladniDoklad == null && castkaHotove != 0) ||
                            (pokladniDoklad != null && (pokladniDoklad.Castka != castkaHotove || pokladniDoklad.Datum != datumSplaceni)))
                        {


                            // A new document comes from dejPokladniDoklad, is marked PŘÍJEM and is
                            // linked to the loan as Příjem_jistiny. If none is returned, e.Error
                            // is set in the else branch below.
                            if (pokladniDoklad == null)
                            {
                                pokladniDoklad = data.dejPokladniDoklad(datumSplaceni);

                                if (pokladniDoklad != null)
                                {
                                    pokladniDoklad.DruhDokladu = DruhPokladnihoDokladuEnum.PŘÍJEM;
                                    data.DokladyZapujcky.Add(new DokladZapujcky(data.Session)
                                    {
                                        DruhDokladu = DruhDokladuZapujckyEnum.Příjem_jistiny,
                                        Doklad = pokladniDoklad,
                                        KeDni = datumSplaceni

                                    });
                                }

                            }

                            if (pokladniDoklad != null)
                            {
                                pokladniDoklad.Datum = datumSplaceni;
                                // The old rows are deleted and one new row is written with the
                                // cash amount, the kind loaded by OidDPPrijemJistiny, the centre
                                // and the loan, so the document always holds exactly one row.
                                data.Session.Delete(pokladniDoklad.Radky);
                                pokladniDoklad.Subjekt = data.Odberatel;
                                pokladniDoklad.PravniSubjektJmeno = data.NazevOdberatele;

                                var rad = new RadekPokladnihoDokladu(data.Session);
                                pokladniDoklad.Radky.Add(rad);
                                rad.DruhPohybu = druhDP;
                                rad.Castka = castkaHotove;
                                rad.Stredisko = data.Stredisko;
                                rad.Zakazka = data;
                                pokladniDoklad.Zakazka = data;
                                var addDD = data.DokladyZapujcky.Where(x => x.DruhDokladu == DruhDokladuZapujckyEnum.Příjem_jistiny).FirstOrDefault();
                                if (addDD != null)
                                    addDD.KeDni = datumSplaceni;

                            }
                            else
                            {
                                e.Error = string.Format("Nezdařilo se vytvoření Pokladního dokladu - převzetí jistiny");
                            }
                        }

                        // The card part is kept in a PolozkaSaldokonta of kind Prijatá_záloha,
                        // created the first time a card amount is due. Its Polozka is the prefix,
                        // a dash and Cislo, and its VariabilniSymbol is Cislo. It is updated
                        // whenever its amount or date differ.
                        if ((data.PolozkaJistiny == null && castkaKartou != 0) ||
                        (data.PolozkaJistiny != null && (data.PolozkaJistiny.CastkaPredpis != castkaKartou
                         || data.PolozkaJistiny.DatumZapisu != data.DatumPrijetiJistiny)))
                        {
                            if (data.PolozkaJistiny == null)
                            {
                                PolozkaSaldokonta polozkaSald = null;
                                polozkaSald = new PolozkaSaldokonta(data.Session);
                                var pref = "JIS";
                                polozkaSald.Polozka = $"{pref}-{data.Cislo}";
                                polozkaSald.VariabilniSymbol = data.Cislo.ToString();
                                polozkaSald.Druh = DruhPolozkySaldaEnum.Prijatá_záloha;
                                data.PolozkaJistiny = polozkaSald;

                            }


                            if (data.PolozkaJistiny is object)
                            {
                                data.PolozkaJistiny.DatumZapisu = datumSplaceni;
                                data.PolozkaJistiny.CastkaPredpis = castkaKartou;
                                data.PolozkaJistiny.Subjekt = data.Odberatel;
                                data.PolozkaJistiny.NazevSubjektu = data.NazevOdberatele;

                            }
                            else
                            {
                                e.Error = string.Format("Nezdařilo se vytvoření saldokontní položky - převzetí jistiny");
                            }
                        }
                    }

                }

                // The stock cards of the reservation found on the movement documents are
                // recomputed once, after all movements are in place.
                if (rezervace != null)
                {
                    rezervace.PrepoctiSkladoveKarty();

                }

                NastavStavZapujcky(data);


            }
        }

        /// <summary>
        /// Picks Cenik and CenikProdej. For Akce the template's CenikAkceHodnota is used, else the
        /// Cenik whose Kod equals KodCenikPujcovneAkce, and CenikProdej is left alone. Otherwise
        /// each list falls through customer, template and global code: Cenik from Odberatel.Cenik2
        /// and CenikProdej from Odberatel.Cenik. A code without a matching Cenik gives null.
        /// </summary>
        private void NastavCenik(Zapujcka data)
        {
            if (data.VariantaVypockuCastky == VariantaVypoctuCastkyZapujckyEnum.Akce)
            {
                var hodnota = data.Sablona as SablonaZapujcka;
                if (hodnota != null && hodnota.CenikAkceHodnota != null)
                {
                    data.Cenik = hodnota.CenikAkceHodnota;
                }
                else
                {
                    string kodCenik = SupervisorKlasikCore.Nastaveni.KodCenikPujcovneAkce;
                    data.Cenik = data.Session.Query<Cenik>().Where(x => x.Kod == kodCenik).FirstOrDefault();
                }
            }
            else
            {
                // The customer's list wins; the template and the code setting are consulted only
                // when the customer has none.
                data.Cenik = data.Odberatel?.Cenik2;

                if (data.Cenik == null)
                {
                    var hodnota = data.Sablona as SablonaZapujcka;
                    if (hodnota != null && hodnota.CenikHodnota != null)
                    {
                        data.Cenik = hodnota.CenikHodnota;
                    }
                    else
                    {
                        string kodCenik = SupervisorKlasikCore.Nastaveni.KodCenikPujcovne;
                        data.Cenik = data.Session.Query<Cenik>().Where(x => x.Kod == kodCenik).FirstOrDefault();
                    }
                }
                data.CenikProdej = data.Odberatel?.Cenik;
                if (data.CenikProdej == null)
                {
                    var hodnota = data.Sablona as SablonaZapujcka;
                    if (hodnota != null && hodnota.CenikProdejHodnota != null)
                    {
                        data.CenikProdej = hodnota.CenikProdejHodnota;
                    }
                    else
                    {
                        string kodCenik = SupervisorKlasikCore.Nastaveni.KodCenikPujcovnyProdej;
                        data.CenikProdej = data.Session.Query<Cenik>().Where(x => x.Kod == kodCenik).FirstOrDefault();

                    }
                }
            }
        }


        /// <summary>
        /// Writes Kod from DejKodZakazky; called when Cislo or Stredisko changes.
        /// </summary>
        private void DoplnKodZakazky(Zapujcka data)
        {
            data.Kod = DejKodZakazky(data);

        }

        /// <summary>
        /// Returns -1 for three cases: members of Doklad that are references, RadekZapujcky members
        /// of type PohybProduktu, and any member whose reference type is Doklad. Every other member
        /// is answered by the base implementation.
        /// </summary>
        public override int? GetLoadingDepthInternal(Type type, string propertyName, DevExpress.Xpo.Metadata.XPMemberInfo mi)
        {
            if (type == typeof(Doklad) && mi.ReferenceType != null)
            {
                return -1;
            }
            if (type == typeof(RadekZapujcky) && mi.MemberType == typeof(PohybProduktu))
            {
                return -1;
            }
            if (mi.ReferenceType?.ClassType == typeof(Doklad))
            {
                return -1;
            }
            return base.GetLoadingDepthInternal(type, propertyName, mi);
        }

        /// <summary>
        /// Adds 18 loan property names to the collection obtained from the base getter, on each
        /// read of the property.
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                var list = base.PropertiesToValidate;
                list.Add(nameof(Zapujcka.DatumRezervaceOd));
                list.Add(nameof(Zapujcka.DatumRezervaceDo));
                list.Add(nameof(Zapujcka.DatumZahajeni));
                list.Add(nameof(Zapujcka.DatumUkonceniPlan));
                list.Add(nameof(Zapujcka.DatumUkonceni));
                list.Add(nameof(Zapujcka.Odberatel));
                list.Add(nameof(Zapujcka.ZastupceOdberatele));
                list.Add(nameof(Zapujcka.CiziZakazka));
                list.Add(nameof(Zapujcka.Stredisko));
                list.Add(nameof(Zapujcka.TypDL));
                list.Add(nameof(Zapujcka.StavZapujcky));
                list.Add(nameof(Zapujcka.CastkaJistiny));
                list.Add(nameof(Zapujcka.CenaZapujcky));
                list.Add(nameof(Zapujcka.MinimalniSleva));
                list.Add(nameof(Zapujcka.VariantaVypockuCastky));
                list.Add(nameof(Zapujcka.StavRezervace));
                list.Add(nameof(Zapujcka.Cenik));
                list.Add(nameof(Zapujcka.PrubezneVyuctovat));
                return list;
            }
        }

        /// <summary>
        /// Starts from the global PrubeznaFakturaceZapujcek, replaced by the customer's own value
        /// when it has one, else by its PravniSubjekt's. Without a customer the global value is
        /// returned.
        /// </summary>
        public VariantaPrubeznehoVyuctovaniEnum nastavDafaultVariantuPrubeznehoVyuctovani(Zapujcka data)
        {
            var defaultValue = SupervisorKlasikCore.Nastaveni.PrubeznaFakturaceZapujcek;

            var od = data.Odberatel;
            if (od != null)
            {
                if (od.PrubezneVyctovaniZapujcky is VariantaPrubeznehoVyuctovaniEnum varPrubVyuctOdberatel)
                {
                    defaultValue = varPrubVyuctOdberatel;
                }
                else if (od.PravniSubjekt?.PrubezneVyctovaniZapujcky is VariantaPrubeznehoVyuctovaniEnum varPrubVyuctPrSub)
                {
                    defaultValue = varPrubVyuctPrSub;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Only the global PujcovneVzdyFaktura decides here; the loan argument is there for derived
        /// classes that override this.
        /// </summary>
        public virtual bool JeVynucenoVyuctovaniNaFakturu(Zapujcka data)
        {
            return SupervisorKlasikCore.Nastaveni.PujcovneVzdyFaktura;
        }


        /// <summary>
        /// Invoicing is allowed when it is forced, when VzdyPovolitDLnaFakturu is on, or when the
        /// legal subject, else the customer, has ProdejNaFakturu. Without a customer it is allowed
        /// only through the two settings.
        /// </summary>
        public virtual bool JePovolenoVyuctovaniNaFakturu(Zapujcka data)
        {
            var subjekt = data?.Odberatel?.PravniSubjekt ?? data?.Odberatel;

            if (JeVynucenoVyuctovaniNaFakturu(data) || SupervisorKlasikCore.Nastaveni.VzdyPovolitDLnaFakturu)
                return true;


            return subjekt?.ProdejNaFakturu ?? false;
        }

        /// <summary>
        /// Uses the same inputs as JePovolenoVyuctovaniNaFakturu except VzdyPovolitDLnaFakturu.
        /// Forced invoicing or a subject with ProdejNaFakturu gives DL_k_fakturaci; anything else
        /// gives Prodejka, even when that setting allows invoicing.
        /// </summary>
        public virtual ZpusobVyuctovaniZapujckyEnum DejVychoziTypVyuctovani(Zapujcka data)
        {
            var subjekt = data?.Odberatel?.PravniSubjekt ?? data?.Odberatel;

            if (JeVynucenoVyuctovaniNaFakturu(data) || subjekt?.ProdejNaFakturu == true)
                return ZpusobVyuctovaniZapujckyEnum.DL_k_fakturaci;

            return ZpusobVyuctovaniZapujckyEnum.Prodejka;
        }



        /// <summary>
        /// Sets Vyuctovat true only for a Vráceno or billed loan whose JizVyuctovano differs from
        /// CenaZapujcky. For example, price 1 200 and billed 800 give true, while 1 200 and 1 200
        /// give false. Every other state gives false.
        /// </summary>
        private void nastavVyuctovat(Zapujcka data)
        {
            if (data.StavZapujcky == StavZapujckyEnum.Vráceno || data.StavZapujcky == StavZapujckyEnum.Vyúčtováno_DL || data.StavZapujcky == StavZapujckyEnum.Vyúčtováno_prodejka)
            {
                if (data.JizVyuctovano != data.CenaZapujcky)
                {
                    data.Vyuctovat = true;
                }
                else
                {
                    data.Vyuctovat = false;
                }


            }
            else
            {
                data.Vyuctovat = false;
            }
        }

        /// <summary>
        /// Only a new record with a Stredisko and a Cislo longer than 6 characters is reshaped: the
        /// number is split at the centre Kod and dashes are put around its first occurrence. Cislo
        /// 24AB0015 with Kod AB gives 24-AB-0015, and 24AB00AB1 gives 24-AB-00AB1. Without an
        /// occurrence, and in all other cases, the number is returned as text.
        /// </summary>
        public override string DejKodZakazky(Zakazka data)
        {
            if (data.IsNew && data.Stredisko != null)
            {
                if (data.Cislo.ToString()?.Length > 6)
                {

                    var retval = data.Cislo.ToString();
                    var split = retval.Split(new string[] { data.Stredisko.Kod }, StringSplitOptions.None);
                    if (split.Length > 1)
                    {
                        return $"{split[0]}-{data.Stredisko.Kod}-{string.Join(data.Stredisko.Kod, split.Skip(1).ToArray())}";

                    }
                    else
                    {
                        return retval;

                    }


                }
            }

            return data.Cislo.ToString();
        }

        /// <summary>
        /// All rows storno gives Nabídka. Otherwise Rezervace maps to Rezervace and Nabídka to
        /// Stornováno. With a start date the loan is Zapůjčeno when it has no rows or any row lacks
        /// DatumVratky, storno rows included; else it is Vráceno, refined by the Typ of the
        /// DL_konečný document to Vyúčtováno_prodejka or Vyúčtováno_DL. With no start date it stays
        /// Nabídka.
        /// </summary>
        public virtual void NastavStavZapujcky(Zapujcka data)
        {
            var stav = StavZapujckyEnum.Nabídka;

            if (data.Radky.Count == 0 || data.Radky.Any(x => x.Stav != StavZapujckyStrojeEnum.Stornováno))
            {
                if (data.StavRezervace == Zapujcka.StavRezervaceEnum.Rezervace)
                {
                    stav = StavZapujckyEnum.Rezervace;
                }
                else if (data.StavRezervace == Zapujcka.StavRezervaceEnum.Nabídka)
                {
                    stav = StavZapujckyEnum.Stornováno;
                }
                else if (data.DatumZahajeni != null)
                {
                    if (data.Radky.Count == 0)
                    {
                        stav = StavZapujckyEnum.Zapůjčeno;
                    }
                    else
                    {
                        stav = StavZapujckyEnum.Vráceno;

                        foreach (var r in data.Radky)
                        {
                            if (r.DatumVratky == null)
                            {
                                stav = StavZapujckyEnum.Zapůjčeno;
                                break;
                            }
                        }
                        var dl = data.DokladyZapujcky.Where(x => x.DruhDokladu == DruhDokladuZapujckyEnum.DL_konečný)
                            .FirstOrDefault()?.Doklad;

                        DodaciList dodaciList = null;

                        if (dl is DodaciList)
                        {
                            dodaciList = (DodaciList)dl;
                        }

                        if (stav == StavZapujckyEnum.Vráceno && dodaciList != null)
                        {
                            if (dodaciList.Typ == TypDodacihoListuEnum.Prodejka)
                            {
                                stav = StavZapujckyEnum.Vyúčtováno_prodejka;
                            }
                            else
                            {
                                stav = StavZapujckyEnum.Vyúčtováno_DL;
                            }
                        }
                    }
                }
            }

            // The state is written with validations suspended on the loan's own validator, fetched
            // through DejValidace, which need not be this instance; the null checks cover a loan
            // without one.
            var validace = data.DejValidace<ZapujckaValidace>();
            validace?.SuspendValidations();
            data.StavZapujcky = stav;
            validace?.ResumeValidations();
        }

        /// <summary>
        /// Sets the DL Typ from TypDL, and for a Prodejka splits the amount over the existing
        /// payment lines. Card 0: the card line is zeroed and cash takes the whole Castka. Card 300
        /// with cash 200: both values are copied. Card 300 with cash 0: the card takes the whole
        /// Castka and cash is left as it was. A missing cash line writes chyba and stops; a missing
        /// card line is skipped.
        /// </summary>
        private void NastavTypAPlatbyVyuctovacihoDL(Zapujcka data, DodaciList dl,ref string chyba)
        {
            if (data.TypDL == ZpusobVyuctovaniZapujckyEnum.DL_k_fakturaci)
            {
                dl.Typ = TypDodacihoListuEnum.Dodací_list;
            }
            else
            {
                dl.Typ = TypDodacihoListuEnum.Prodejka;

                var hotovost = dl.Platby.Where(x => x.Druh.Platidlo == SystemoveDruhyPlatbyEnum.Hotovost).FirstOrDefault();
                if (hotovost == null)
                {
                    chyba = "Nezdařilo se vytvoření DL - interní chyba (nenalezen druh platby hotovost)";
                    return;
                }

                var karta = dl.Platby.Where(x => x.Druh.Platidlo == SystemoveDruhyPlatbyEnum.Platební_karta).FirstOrDefault();

                if (data.CastkaKartou == 0)
                {
                    if (karta != null)
                    {
                        karta.Castka = 0;
                    }
                    hotovost.Castka = dl.Castka;
                }
                else
                {
                    if (karta != null)
                    {
                        if (data.CastkaHotove != 0)
                        {
                            karta.Castka = data.CastkaKartou;
                            hotovost.Castka = data.CastkaHotove;
                        }
                        else
                        {
                            karta.Castka = dl.Castka;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Builds or refreshes the final DL as of keDni, and needs a start date, else it sets chyby
        /// and returns null. A new DL, or one with StornovatDL false, is emptied and refilled.
        /// Otherwise the existing DL is cancelled, either by emptying it or by issuing a negated
        /// copy.
        /// </summary>
        public virtual DodaciList VytvorDLKonecnykZapujcce(Zapujcka data, DateTime keDni, ref string chyby)
        {
            if (data.DatumZahajeni is DateTime odData)
            {

                var dl = data.dejDL(keDni, false, DruhDokladuZapujckyEnum.DL_konečný);

                if (dl != null)
                {
                    dl.PotlacitLimitPohledavek = true;
                    if (dl.IsNew || !data.StornovatDL)
                    {
                        data.Session.Delete(dl.PohybyProduktu);
                        dl.Subjekt = data.Odberatel;
                        dl.Datum = keDni;
                        dl.PravniSubjektJmeno = data.NazevOdberatele;
                        dl.Zakazka = data;
                        dl.Poznamka = "Smlouva o zápujčce";
                        dl.CiziZakazka = data.CiziZakazka;
                        dl.HS_Obj = data.HS_Obj;

                        if (data.ProvozovnaAdresa?.JeNePrazdnaAdresa ?? false)
                        {
                            dl.DodaciAdresaShodna = false;
                            dl.ProvozovnaAdresa.Adresat1 = data.ProvozovnaAdresa.Adresat1;
                            dl.ProvozovnaAdresa.Adresat2 = data.ProvozovnaAdresa.Adresat2;
                            dl.ProvozovnaAdresa.Ulice = data.ProvozovnaAdresa.Ulice;
                            dl.ProvozovnaAdresa.PSC = data.ProvozovnaAdresa.PSC;
                            dl.ProvozovnaAdresa.Obec = data.ProvozovnaAdresa.Obec;
                            dl.ProvozovnaAdresa.Zeme = data.ProvozovnaAdresa.Zeme;
                        }

                        // Non-storno rows are taken in Poradi order. Rows already billed once, and
                        // rows without DatumVratky, get no line on the final DL.
                        foreach (var radek in data.Radky.Where(x => !x.Stornovano).OrderBy(x => x.Poradi))
                        {
                            if (radek.JeJednorazoveVyuctovan())
                                continue;

                            if (radek.DatumVratky is DateTime dVraceni)
                            {
                                // If running billing already covered the row up to puvHod and the
                                // row started on or before that day, billing resumes the next day.
                                // Example: lent 3rd 14:30 and billed to the 10th gives 11th 00:00,
                                // or 11th 14:30 unless VypocetDnuZapujcky is Zapocaty_den. A row
                                // billed by quantity that already has a DL_prodej resumes the day
                                // after it.
                                var datumUcto = radek.DatumZapujcky ?? odData;

                                DateTime dtOd = datumUcto.Date;

                                var vyuctovanoPrubezne = radek.DejVyuctovanoPoDen(DruhDokladuZapujckyEnum.DL_průběžný);

                                if (vyuctovanoPrubezne is DateTime puvHod)
                                {
                                    if (datumUcto.Date <= puvHod.Date)
                                    {
                                        dtOd = puvHod.Date.AddDays(1).Date;

                                        if (SupervisorKlasikCore.Nastaveni.VypocetDnuZapujcky != VypocetDnuZapujckyEnum.Zapocaty_den)
                                            dtOd = dtOd.AddHours(datumUcto.Hour).AddMinutes(datumUcto.Minute);
                                    }
                                    else
                                    {
                                        dtOd = datumUcto;
                                    }
                                }
                                else
                                {
                                    dtOd = datumUcto;
                                }

                                if (radek.DejVyuctovanoPoDen(DruhDokladuZapujckyEnum.DL_prodej) is DateTime puvProd)
                                {
                                    if (radek.JeUctovaniDleMnozstvi)
                                    {
                                        dtOd = puvProd.Date.AddDays(1);
                                    }
                                }

                                // A line is written only when the period starts on or before the
                                // return day, so a row fully covered by earlier running bills adds
                                // nothing.
                                if (dtOd.Date <= dVraceni.Date)
                                {
                                    var validace = radek.DejValidace<RadekZapujckyValidace>();

                                    validace?.SuspendValidations();

                                    // After running billing the figures are computed for dtOd to
                                    // the return date only; otherwise for the whole row. The tuple
                                    // is (quantity, unit, price, discount, amount, calculation
                                    // method, text), as named in VytvorDLPrubeznykZApujce.
                                    var udaje = vyuctovanoPrubezne != null ? validace.nastavUdajeVyuctovani(radek,dtOd,dVraceni) : validace.nastavUdajeVyuctovani(radek);

                                    var radekDL = new PohybProduktu(data.Session);
                                    dl.PohybyProduktu.Add(radekDL);

                                    // Only JeProdej rows keep a warehouse; all lines are
                                    // NeskladovyPohyb.
                                    if (radek.JeProdej)
                                    {
                                        radekDL.Sklad = radek.Sklad;
                                    }
                                    else
                                    {
                                        radekDL.Sklad = null;
                                    }

                                    radekDL.NeskladovyPohyb = true;
                                    radekDL.Produkt = radek.Produkt;
                                    radekDL.Serie = radek.Serie;

                                    var jednotkaRadku = radek.Produkt.Jednotka;
                                    // A percent-unit product is written as text with the row's own
                                    // Castka instead of quantity times price, for example 10.0 % x
                                    // 5.0 dny x 2000.00.
                                    if (jednotkaRadku?.Typ == Jednotka.TypJednotkyEnum.Procenta)
                                    {
                                        radekDL.Text1 = radek.Text1;
                                        radekDL.Text2 = $"{radek.Zapujceno:f1} % x {radek.DnyZapujcky:f1} dny x {radek.Cena:f2}";
                                        radekDL.CastkaVynos = radek.Castka;
                                        radekDL.Poznamka = radek.Poznamka;
                                        radekDL.Sklad = null;

                                    }
                                    else
                                    {
                                        radekDL.Mnozstvi = udaje.Item1;
                                        radekDL.Jednotka = udaje.Item2;
                                        radekDL.CenaVynos = udaje.Item3;
                                        radekDL.Sleva = udaje.Item4;

                                        // When both quantity and price are zero, the computed
                                        // amount is written directly, so a flat-amount row still
                                        // carries its value.
                                        if (udaje.Item1 == 0 && udaje.Item3 == 0)
                                        {
                                            radekDL.CastkaVynos = udaje.Item5;
                                        }

                                        radekDL.Text1 = radek.Text1;
                                        radekDL.Text2 = udaje.Item7;

                                        radekDL.Poznamka = radek.Poznamka;
                                    }

                                    // An internal loan takes the first SkupinaDPH that has
                                    // DruhSazby Není_předmětem_DPH and NabizetProProdej set.
                                    if (data.JeVnitroZapujcka)
                                    {
                                        radekDL.SkupinaDPH = dl.Session.Query<SkupinaDPH>().Where(x => x.DruhSazby == DruhSazbyDPHEnum.Není_předmětem_DPH && x.NabizetProProdej).FirstOrDefault();
                                    }

                                    if (radek.Stroj != null)
                                    {
                                        radekDL.Stroj = radek.Stroj;
                                    }

                                    UpravRadekDLVyuctovaniZapujcky(radek, radekDL);
                                    PridejVazbuVyuctovaniRadkuZapujcky(radek, radekDL, DruhDokladuZapujckyEnum.DL_konečný, dtOd, dl.Datum);

                                    validace?.ResumeValidations();
                                }

                            }
                        }



                        // Type and payments are set after all lines are added; any error text is
                        // returned through chyby.
                        NastavTypAPlatbyVyuctovacihoDL(data, dl, ref chyby);


                        // If a DL_konečný link exists, its KeDni becomes keDni; no link is created
                        // here.
                        var doklZapujck = data.DokladyZapujcky.Where(x => x.DruhDokladu == DruhDokladuZapujckyEnum.DL_konečný).FirstOrDefault();
                        if (doklZapujck != null)
                        {
                            doklZapujck.KeDni = keDni;
                        }
                    }
                    else
                    {
                        // Cancelling: a Dodací_list with no SkupinaFaktury that is not JeZuctovan
                        // is simply emptied and given a storno note. Any other DL gets a separate
                        // cancelling DL from dejDL with the cancel flag, which copies the header
                        // and every line with the quantity negated.
                        if (dl.Typ == TypDodacihoListuEnum.Dodací_list && dl.SkupinaFaktury == null && !dl.JeZuctovan)
                        {
                            data.Session.Delete(dl.PohybyProduktu);
                            dl.Poznamka = "Smlouva o zápujčce - stornováno";
                        }
                        else
                        {

                            var dlS = data.dejDL(keDni, true, DruhDokladuZapujckyEnum.DL_konečný);
                            dlS.Typ = dl.Typ;
                            dlS.Subjekt = dl.Subjekt;
                            dlS.Datum = keDni;
                            dlS.PravniSubjektJmeno = dl.PravniSubjektJmeno;
                            dlS.Zakazka = data;
                            dlS.Poznamka = string.Format("Storno {0}", dl.ThisString);
                            dlS.CiziZakazka = dl.CiziZakazka;
                            dlS.HS_Obj = dl.HS_Obj;

                            foreach (var radek in dl.PohybyProduktu)
                            {
                                var radekDLS = new PohybProduktu(data.Session);
                                dlS.PohybyProduktu.Add(radekDLS);

                                radekDLS.Produkt = radek.Produkt;
                                radekDLS.Sklad = radek.Sklad;
                                radekDLS.NeskladovyPohyb = radek.NeskladovyPohyb;
                                radekDLS.Serie = radek.Serie;
                                radekDLS.Mnozstvi = -(radek.Mnozstvi);
                                radekDLS.Jednotka = radek.Jednotka;
                                radekDLS.Text1 = radek.Text1;
                                radekDLS.Text2 = radek.Text2;
                                radekDLS.Poznamka = radek.Poznamka;
                                radekDLS.CenaVynos = radek.CenaVynos;
                                radekDLS.Sleva = radek.Sleva;

                            }


                            // A cancelling Prodejka gets the same cash and card split as
                            // NastavTypAPlatbyVyuctovacihoDL, applied to dlS; here the missing
                            // cash line reports its error through chyby.
                            if (dlS.Typ == TypDodacihoListuEnum.Prodejka)
                            {
                                var hotovost = dlS.Platby.Where(x => x.Druh.Platidlo == SystemoveDruhyPlatbyEnum.Hotovost).FirstOrDefault();
                                if (hotovost != null)
                                {
                                    var karta = dlS.Platby.Where(x => x.Druh.Platidlo == SystemoveDruhyPlatbyEnum.Platební_karta).FirstOrDefault();

                                    if (data.CastkaKartou == 0)
                                    {
                                        if (karta != null)
                                        {
                                            karta.Castka = 0;
                                        }
                                        hotovost.Castka = dlS.Castka;
                                    }
                                    else
                                    {
                                        if (karta != null)
                                        {
                                            if (data.CastkaHotove != 0)
                                            {
                                                karta.Castka = data.CastkaKartou;
                                                hotovost.Castka = data.CastkaHotove;
                                            }
                                            else
                                            {
                                                karta.Castka = dlS.Castka;
                                            }
                                        }

                                    }
                                }
                                else
                                {
                                    chyby = string.Format("Nezdařilo se vytvoření stornodokladu DL - interní chyba (nenelezen druh platby hotovost)");
                                }
                            }


                        }

                        // The loan's link to the original DL then changes to the matching cancel
                        // kind through DokladZapujcky.DejDruhStorna.
                        var addDD = data.DokladyZapujcky.Where(x => x.Doklad.Oid == dl.Oid).FirstOrDefault();
                        if (addDD != null)
                        {
                            addDD.DruhDokladu = DokladZapujcky.DejDruhStorna(addDD.DruhDokladu);
                        }

                    }
                }
                else
                {
                    chyby = string.Format("Nezdařilo se vytvoření DL s půjčovným");
                }

                return dl;
            }

            chyby = string.Format("Nezadán datum zahájení zápůjčky");
            return null;


        }

        /// <summary>
        /// Builds a running DL that bills day-rated rows from odData up to poDatum. It reuses
        /// existujiciDL, whose lines are replaced, or creates a new DL in the series found below.
        /// It returns null with chyba set when no series exists or no row qualifies, and chyba
        /// starts empty.
        /// </summary>
        public virtual DodaciList VytvorDLPrubeznykZApujce(Zapujcka zapujcka, DateTime odData, DateTime poDatum, ref string chyba, DodaciList existujiciDL = null)
        {
            DodaciList dlProDeleni = existujiciDL;
            chyba = "";
            if (zapujcka.DatumZahajeni is DateTime dtOdZap)
            {
                if (dlProDeleni == null)
                {

                    // The series code is the template's KodRadyDLHodnota, else the centre's
                    // KodRadyPujcovnyDL. The RadaDokladu must match the DL type, this code and the
                    // UcetniRok that contains poDatum.
                    string kodRady = null;
                    if (zapujcka.Sablona is SablonaZapujcka zap)
                    {
                        kodRady = zap.KodRadyDLHodnota;
                    }
                    if (string.IsNullOrWhiteSpace(kodRady))
                    {
                        kodRady = zapujcka.Stredisko?.KodRadyPujcovnyDL;
                    }

                    var datainfoDL = SupervisorKlasikCore.DejDataInfo(typeof(DodaciList), zapujcka.Session);

                    var rokOid = zapujcka.Session.Query<UcetniRok>().Where(x => x.DatumOd <= poDatum && x.DatumDo >= poDatum).FirstOrDefault()?.Oid;


                    var rada = zapujcka.Session.Query<RadaDokladu>().Where(x => x.TypDokladu != null && x.TypDokladu == datainfoDL && x.UcetniRok.Oid == rokOid && x.Rada == kodRady).FirstOrDefault();

                    if (rada == null)
                    {
                        chyba = string.Format("Nenalezena řada pro DL");

                        return null;
                    }

                    var doklad = Doklad.Poridit(rada);

                    if (doklad is DodaciList)
                    {
                        dlProDeleni = (DodaciList)doklad;
                    }
                }


                if (dlProDeleni != null)
                {
                    if (existujiciDL != null)
                    {
                        zapujcka.Session.Delete(dlProDeleni.PohybyProduktu);
                    }

                    dlProDeleni.PotlacitLimitPohledavek = true;
                    dlProDeleni.Subjekt = zapujcka.Odberatel;
                    dlProDeleni.Datum = poDatum;
                    dlProDeleni.PravniSubjektJmeno = zapujcka.NazevOdberatele;
                    dlProDeleni.Zakazka = zapujcka;
                    dlProDeleni.Poznamka = "Smlouva o zápujčce";
                    dlProDeleni.CiziZakazka = zapujcka.CiziZakazka;
                    dlProDeleni.HS_Obj = zapujcka.HS_Obj;

                    bool byl = false;

                    // Because && binds tighter than ||, a row passes when it has a product, is
                    // day-billed and is Zapůjčeno or Vráceno without JeVraceno. A row also passes
                    // on its own when it is JeVraceno and not storno.
                    foreach (var radek in zapujcka.Radky.Where(x => x.Produkt != null &&
                                            x.JeUctovaniZaDny && (x.Stav == StavZapujckyStrojeEnum.Zapůjčeno || (x.Stav == StavZapujckyStrojeEnum.Vráceno && !x.JeVraceno))
                                              || (x.JeVraceno && x.Stav != StavZapujckyStrojeEnum.Stornováno)
                                              ).OrderBy(x => x.Poradi))
                    {

                        // Rows that already have a DL_konečný link or were billed once are
                        // skipped, so a running bill does not cover what the final bill covers.
                        if (radek.DejVazbyVyuctovani(DruhDokladuZapujckyEnum.DL_konečný).Any() || radek.JeJednorazoveVyuctovan())
                            continue;

                        // The default period end is poDatum 23:59; a row returned inside the
                        // period ends at its return time instead.
                        var poDatum2 = poDatum.Date.AddHours(23).AddMinutes(59);

                        var dtOd = odData;
                        // A row billed by an earlier running DL continues from the next day:
                        // billed to the 10th gives the 11th.
                        if (radek.DejVyuctovanoPoDen(DruhDokladuZapujckyEnum.DL_průběžný) is DateTime puvDat)
                        {
                            dtOd = puvDat.Date.AddDays(1);
                        }


                        // Rows with Castka 0 get no line.
                        if (radek.Castka != 0)
                        {
                            if (radek.DatumZapujcky is DateTime value)
                            {
                                if (value.Date > poDatum.Date)
                                {
                                    continue;
                                }
                            }

                            if (radek.DatumVratky is DateTime vraceno)
                            {
                                // Skips a row returned before this period, or one billed by
                                // quantity and returned after poDatum. Example: dtOd 11th, poDatum
                                // 20th and a quantity-billed row returned on the 25th is skipped.
                                if ((radek.JeUctovaniDleMnozstvi && vraceno.Date > poDatum.Date) || vraceno.Date < dtOd)
                                {
                                    continue;
                                }
                                if (vraceno.Date >= dtOd && vraceno.Date <= poDatum.Date)
                                {
                                    poDatum2 = vraceno;
                                }
                            }
                            else
                            {
                                // Services billed by quantity that are not yet returned are left
                                // out of running bills.
                                if (radek.JeSluzba && radek.JeUctovaniDleMnozstvi)
                                {
                                    continue;
                                }
                            }

                            var validace = radek.DejValidace<RadekZapujckyValidace>();

                            validace?.SuspendValidations();

                            DateTime dtOd2 = dtOd;

                            // Start time: a row lent after dtOd starts at its lend time. Otherwise
                            // the start is dtOd's day plus the lend hour and lend second, so dtOd
                            // 11th with lend 3rd 14:25:30 gives 11th 14:00:30.
                            var datumZapujcky = radek.DatumZapujcky.GetValueOrDefault(dtOdZap);

                            if (datumZapujcky > dtOd2)
                            {
                                dtOd2 = datumZapujcky;
                            }
                            else
                            {
                                var dtOd3 = dtOd2.Date;
                                dtOd3 = dtOd3.AddHours(datumZapujcky.Hour);

                                dtOd2 = dtOd3.AddSeconds(datumZapujcky.Second);
                            }

                            (double mnoz, Jednotka jednS, decimal cenaUct, float slevaUct, decimal castkaVynosUct,
                                ZpusobVypoctuCastkyZapujckyEnum zpusobVypCastky, string text2) = validace.nastavUdajeVyuctovani(radek, dtOd2, poDatum2);

                            var radekDL = new PohybProduktu(zapujcka.Session);
                            dlProDeleni.PohybyProduktu.Add(radekDL);
                            // byl records that at least one line was added; without one the method
                            // returns null with a message.
                            byl = true;


                            radekDL.Sklad = null;
                            radekDL.NeskladovyPohyb = true;
                            radekDL.Produkt = radek.Produkt;
                            radekDL.Serie = radek.Serie;
                            radekDL.Mnozstvi = mnoz;
                            radekDL.Jednotka = jednS;
                            radekDL.CenaVynos = cenaUct;
                            radekDL.Sleva = slevaUct;
                            if (mnoz == 0 && cenaUct == 0)
                            {
                                radekDL.CastkaVynos = castkaVynosUct;
                            }

                            radekDL.Text1 = radek.Text1;
                            radekDL.Text2 = text2;
                            radekDL.Poznamka = radek.Poznamka;


                            if (zapujcka.JeVnitroZapujcka)
                            {
                                radekDL.SkupinaDPH = dlProDeleni.Session.Query<SkupinaDPH>().Where(x => x.DruhSazby == DruhSazbyDPHEnum.Není_předmětem_DPH && x.NabizetProProdej).FirstOrDefault();
                            }


                            UpravRadekDLVyuctovaniZapujcky(radek, radekDL);
                            PridejVazbuVyuctovaniRadkuZapujcky(radek, radekDL, DruhDokladuZapujckyEnum.DL_průběžný, dtOd2, dlProDeleni.Datum);

                            validace?.ResumeValidations();


                        }
                    }

                    if (!byl)
                    {
                        chyba = "Žádné řádky k průběžnému vyúčtování";
                        return null;
                    }

                    NastavTypAPlatbyVyuctovacihoDL(zapujcka, dlProDeleni, ref chyba);
                    _ = dlProDeleni.ThisString;
                    // Links the DL to the loan as DL_průběžný with KeDni set to poDatum. A reused
                    // DL's existing link is retyped instead of a second link being added.
                    var ddDL = zapujcka.DokladyZapujcky.Where(x => x.Doklad == dlProDeleni).FirstOrDefault();

                    if (ddDL == null)
                    {
                        zapujcka.DokladyZapujcky.Add(new DokladZapujcky(zapujcka.Session)
                        {
                            DruhDokladu = DruhDokladuZapujckyEnum.DL_průběžný,
                            Doklad = dlProDeleni,
                            KeDni = poDatum
                        });
                    }
                    else
                    {
                        ddDL.DruhDokladu = DruhDokladuZapujckyEnum.DL_průběžný;
                        ddDL.KeDni = poDatum;
                    }

                }
                else
                {
                    chyba = string.Format("Nezdařilo se vytvoření nevého DL");
                }
            }
            return dlProDeleni;
        }

        /// <summary>
        /// Creates a new Dodací_list for returned services and sold goods from
        /// DejRadkyKVyuctovaniProdej and links it as DL_prodej. It uses the same series lookup as
        /// VytvorDLPrubeznykZApujce. Without a start date it returns null and leaves chyba empty.
        /// </summary>
        public virtual DodaciList VytvorDLProdejPrvniPokus(Zapujcka zapujcka, DateTime odData, DateTime poDatum, ref string chyba)
        {
            DodaciList dlProDeleni = null;

            chyba = "";

            if (zapujcka.DatumZahajeni is DateTime dtOdZap)
            {

                var jednDni = zapujcka.Session.Query<Jednotka>()
                    .Where(x => x.Kod != null && (x.Kod.ToUpper() == "DEN" || x.Kod.ToUpper() == "DNY")).FirstOrDefault();


                string kodRady = null;
                if (zapujcka.Sablona is SablonaZapujcka zap)
                {
                    kodRady = zap.KodRadyDLHodnota;

                }
                if (string.IsNullOrWhiteSpace(kodRady))
                {
                    kodRady = zapujcka.Stredisko?.KodRadyPujcovnyDL;
                }


                var datainfoDL = SupervisorKlasikCore.DejDataInfo(typeof(DodaciList), zapujcka.Session);

                var rokOid = zapujcka.Session.Query<UcetniRok>().Where(x => x.DatumOd <= poDatum && x.DatumDo >= poDatum).FirstOrDefault()?.Oid;


                var rada = zapujcka.Session.Query<RadaDokladu>().Where(x => x.TypDokladu != null && x.TypDokladu == datainfoDL && x.UcetniRok.Oid == rokOid && x.Rada == kodRady).FirstOrDefault();

                if (rada != null)
                {
                    var doklad = Doklad.Poridit(rada);
                    if (doklad is DodaciList)
                    {
                        dlProDeleni = (DodaciList)doklad;
                    }

                    if (dlProDeleni != null)
                    {
                        dlProDeleni.PotlacitLimitPohledavek = true;
                        dlProDeleni.Typ = TypDodacihoListuEnum.Dodací_list;
                        dlProDeleni.Subjekt = zapujcka.Odberatel;
                        dlProDeleni.Datum = poDatum;
                        dlProDeleni.PravniSubjektJmeno = zapujcka.NazevOdberatele;
                        dlProDeleni.Zakazka = zapujcka;
                        dlProDeleni.Poznamka = "Smlouva o zápujčce - prodej zboží a služby";
                        dlProDeleni.CiziZakazka = zapujcka.CiziZakazka;
                        dlProDeleni.HS_Obj = zapujcka.HS_Obj;
                        foreach (var radek in DejRadkyKVyuctovaniProdej(zapujcka, odData, poDatum))
                        {
                            // The period end shown in the text is poDatum 23:00, or the return
                            // time when the row was returned inside the period.
                            var poDatum2 = poDatum.Date.AddHours(23);

                            if (radek.Castka != 0)
                            {
                                if (radek.DatumVratky is DateTime vraceno)
                                {
                                    if (vraceno.Date < odData)
                                    {
                                        continue;
                                    }

                                    if (vraceno.Date >= odData && vraceno.Date <= poDatum)
                                    {
                                        poDatum2 = vraceno;
                                    }
                                }
                                var validace = radek.DejValidace<RadekZapujckyValidace>();

                                validace?.SuspendValidations();

                                double mnoz = 0;

                                var mJednReal = radek.MJ;

                                string text2 = "";

                                var datUcto = odData;
                                var zacZap = radek.Cena;
                                // Unlike the running and final DLs, the row's fakturacniMnozstvi,
                                // MJfakturacni, Cena and Sleva are copied as they are, without
                                // nastavUdajeVyuctovani.
                                mnoz = radek.fakturacniMnozstvi;

                                var radekDL = new PohybProduktu(zapujcka.Session);
                                dlProDeleni.PohybyProduktu.Add(radekDL);

                                radekDL.Sklad = null;
                                radekDL.NeskladovyPohyb = true;
                                radekDL.Produkt = radek.Produkt;
                                radekDL.Serie = radek.Serie;
                                radekDL.Mnozstvi = mnoz;
                                radekDL.Jednotka = radek.MJfakturacni;

                                radekDL.Text1 = radek.Text1;
                                radekDL.Poznamka = radek.Poznamka;
                                radekDL.CenaVynos = radek.Cena;
                                radekDL.Sleva = radek.Sleva;

                                // Only day-billed rows get the period text; text2 is empty at this
                                // point.
                                if(radek.JeUctovaniZaDny)
                                {
                                    radekDL.Text2 = $"Zápůjčka {datUcto:d} - {poDatum2:d} {text2}";
                                }

                                if (zapujcka.JeVnitroZapujcka)
                                {
                                    radekDL.SkupinaDPH = dlProDeleni.Session.Query<SkupinaDPH>().Where(x => x.DruhSazby == DruhSazbyDPHEnum.Není_předmětem_DPH && x.NabizetProProdej).FirstOrDefault();
                                }

                                UpravRadekDLVyuctovaniZapujcky(radek, radekDL);
                                PridejVazbuVyuctovaniRadkuZapujcky(radek, radekDL, DruhDokladuZapujckyEnum.DL_prodej, datUcto, dlProDeleni.Datum);

                                validace?.ResumeValidations();
                            }
                        }

                        _ = dlProDeleni.ThisString;
                        // A new DL_prodej link is added on every call; no existing link is looked
                        // up.
                        zapujcka.DokladyZapujcky.Add(new DokladZapujcky(zapujcka.Session)
                        {
                            DruhDokladu = DruhDokladuZapujckyEnum.DL_prodej,
                            Doklad = dlProDeleni,
                            KeDni = poDatum
                        });
                    }
                    else
                    {
                        chyba = string.Format("Nezdařilo se vytvoření nevého DL");
                        return null;
                    }
                }
                else
                {
                    chyba = string.Format("Nenalezena řada pro DL");
                    return null;
                }
            }


            return dlProDeleni;
        }

        /// <summary>
        /// Bills rows that are not day-rated, that are returned and that were lent by keDni. The
        /// user sees the rows with amounts and confirms; an empty list or Cancel returns null.
        /// </summary>
        public virtual DodaciList VytvorDLProdejSluzby(Zapujcka data, DateTime keDni, ref string chyby, bool Potvrdit = false)
        {

            if (!(data.DatumZahajeni is DateTime dtOdZap))
            {
                chyby = string.Format("Nezadán datum zahájení zápůjčky");
                return null;
            }

            var radkyKVyuctovani = new List<RadekZapujcky>();
            foreach (var radek in data.Radky.Where(radek => !radek.Stornovano && !radek.JeUctovaniZaDny).OrderBy(radek => radek.Poradi))
            {
                if (radek.DatumVratky is DateTime dVraceni)
                {

                    var datumUcto = radek.DatumZapujcky ?? dtOdZap;

                    var dtOd = datumUcto.Date;


                    // Rows already billed once, or lent after keDni, are not offered.
                    if (radek.JeJednorazoveVyuctovan() || dtOd > keDni)
                        continue;

                    radkyKVyuctovani.Add(radek);

                }

            }

            var text = $"Vyúčtovat řádky:";
            if (radkyKVyuctovani.Count == 0)
            {
                SupervisorCore.ShowDialogMessage("Žádne služby a prodeje k vyúčtování");
                return null;
            }
            foreach (var u in radkyKVyuctovani)
            {
                text += string.Format("{3}{0} {1} {2:n2} Kč", u.Produkt, u.Text1, u.Castka, Environment.NewLine);
            }

            if (SupervisorCore.ShowDialogMessage(text, "", AXDialogButtons.OkCancel, AXDialogIcons.Question) == AXDialogResultEnum.Cancel)
                return null;

            // dejDL supplies the DL_prodej document for keDni. When it is new or not being
            // cancelled, it is emptied and refilled with the confirmed rows.
            var dlProDeleni = data.dejDL(keDni, false, DruhDokladuZapujckyEnum.DL_prodej);

            if (dlProDeleni != null)
            {
                dlProDeleni.PotlacitLimitPohledavek = true;
                if (dlProDeleni.IsNew || !data.StornovatDL)
                {
                    data.Session.Delete(dlProDeleni.PohybyProduktu);
                    dlProDeleni.Subjekt = data.Odberatel;
                    dlProDeleni.Datum = keDni;
                    dlProDeleni.PravniSubjektJmeno = data.NazevOdberatele;
                    dlProDeleni.Zakazka = data;
                    dlProDeleni.Poznamka = "Smlouva o zápujčce";
                    dlProDeleni.CiziZakazka = data.CiziZakazka;
                    dlProDeleni.HS_Obj = data.HS_Obj;
                    if (data.ProvozovnaAdresa?.JeNePrazdnaAdresa ?? false)
                    {
                        dlProDeleni.DodaciAdresaShodna = false;
                        dlProDeleni.ProvozovnaAdresa.Adresat1 = data.ProvozovnaAdresa.Adresat1;
                        dlProDeleni.ProvozovnaAdresa.Adresat2 = data.ProvozovnaAdresa.Adresat2;
                        dlProDeleni.ProvozovnaAdresa.Ulice = data.ProvozovnaAdresa.Ulice;
                        dlProDeleni.ProvozovnaAdresa.PSC = data.ProvozovnaAdresa.PSC;
                        dlProDeleni.ProvozovnaAdresa.Obec = data.ProvozovnaAdresa.Obec;
                        dlProDeleni.ProvozovnaAdresa.Zeme = data.ProvozovnaAdresa.Zeme;
                    }

                    foreach (var radek in radkyKVyuctovani.OrderBy(x => x.Poradi))
                    {
                        if (radek.DatumVratky is DateTime dVraceni)
                        {
                            var datumUcto = (radek.DatumZapujcky ?? dtOdZap).Date;


                            // A row is billed only when it was not billed once, was returned after
                            // PrubezneDLpoDen and after PrubezneDLProdejpoDen (each when set), and
                            // was returned no earlier than its lend day.
                            if (!radek.JeJednorazoveVyuctovan() &&
                                !(data.PrubezneDLpoDen is DateTime denPrubVyuct1 && dVraceni <= denPrubVyuct1)
                                && !(data.PrubezneDLProdejpoDen is DateTime denPrubProdej && dVraceni <= denPrubProdej)
                                && datumUcto <= dVraceni
                                )
                            {
                                var validace = radek.DejValidace<RadekZapujckyValidace>();
                                validace?.SuspendValidations();

                                var jednotkaRadku = radek.MJfakturacni;
                                var udaje = radek.JeUctovaniZaDny ? validace.nastavUdajeVyuctovani(radek)
                                                                                : validace.nastavUdajeVyuctovani(radek);

                                var radekDL = new PohybProduktu(data.Session);
                                dlProDeleni.PohybyProduktu.Add(radekDL);

                                if (radek.JeProdej)
                                {
                                    radekDL.Sklad = radek.Sklad;
                                }
                                else
                                {
                                    radekDL.Sklad = null;
                                }

                                radekDL.NeskladovyPohyb = true;
                                radekDL.Produkt = radek.Produkt;
                                radekDL.Serie = radek.Serie;

                                if (radek.Produkt.Jednotka?.Typ == Jednotka.TypJednotkyEnum.Procenta)
                                {
                                    radekDL.Text1 = radek.Text1;
                                    radekDL.Text2 = $"{radek.Zapujceno:f1} % x {radek.DnyZapujcky:f1} dny x {radek.Cena:f2}";
                                    radekDL.CastkaVynos = radek.Castka;
                                    radekDL.Poznamka = radek.Poznamka;
                                    radekDL.Sklad = null;
                                }
                                else
                                {
                                    radekDL.Mnozstvi = udaje.Item1;
                                    radekDL.Jednotka = udaje.Item2;
                                    radekDL.CenaVynos = udaje.Item3;
                                    radekDL.Sleva = udaje.Item4;

                                    if (udaje.Item1 == 0 && udaje.Item3 == 0)
                                    {
                                        radekDL.CastkaVynos = udaje.Item5;
                                    }

                                    radekDL.Text1 = radek.Text1;
                                    radekDL.Text2 = udaje.Item7;
                                    radekDL.Poznamka = radek.Poznamka;
                                }


                                if (data.JeVnitroZapujcka)
                                {
                                    radekDL.SkupinaDPH = dlProDeleni.Session.Query<SkupinaDPH>().Where(x => x.DruhSazby == DruhSazbyDPHEnum.Není_předmětem_DPH && x.NabizetProProdej).FirstOrDefault();
                                }

                                UpravRadekDLVyuctovaniZapujcky(radek, radekDL);
                                PridejVazbuVyuctovaniRadkuZapujcky(radek, radekDL, DruhDokladuZapujckyEnum.DL_prodej, datumUcto, dlProDeleni.Datum);

                                validace?.ResumeValidations();
                            }

                        }
                    }


                    NastavTypAPlatbyVyuctovacihoDL(data, dlProDeleni, ref chyby);


                    // KeDni is moved on the DL_konečný link, if one exists.
                    var pripojenySDkladZap = data.DokladyZapujcky.Where(x => x.DruhDokladu == DruhDokladuZapujckyEnum.DL_konečný).FirstOrDefault();


                    if (pripojenySDkladZap != null)
                    {
                        pripojenySDkladZap.KeDni = keDni;
                    }
                }
            }
            else
            {
                chyby = string.Format("Nezdařilo se vytvoření DL s půjčovným");
            }

            return dlProDeleni;
        }



        /// <summary>
        /// Selects returned, nonzero, non-storno JeSluzba or JeProdej rows in Poradi order that are
        /// neither billed once nor on a final DL. The start is odData, or the day after the row's
        /// latest DL_průběžný or DL_prodej billing. The return day must fall between that start and
        /// poDatum, with poDatum compared including its time.
        /// </summary>
        public virtual List<RadekZapujcky> DejRadkyKVyuctovaniProdej(Zapujcka zapujcka, DateTime odData, DateTime poDatum)
        {
            var lst = new List<RadekZapujcky>();
            foreach (var radek in zapujcka.Radky.Where(x => x.JeVraceno && x.Castka != 0 && (x.JeSluzba || x.JeProdej) && x.Stav != StavZapujckyStrojeEnum.Stornováno)
                                        .OrderBy(x => x.Poradi))
            {
                if (radek.JeJednorazoveVyuctovan() || radek.DejVazbyVyuctovani(DruhDokladuZapujckyEnum.DL_konečný).Any())
                    continue;

                DateTime dtOd = odData;
                if (radek.DejVyuctovanoPoDen(DruhDokladuZapujckyEnum.DL_průběžný, DruhDokladuZapujckyEnum.DL_prodej) is DateTime puvDat)
                {
                    dtOd = puvDat.Date.AddDays(1);
                }

                var dtDo = poDatum.Date;
                if (radek.DatumVratky is DateTime dVraceni)
                {
                    if (dVraceni.Date < dtOd || dVraceni.Date > poDatum)
                    {
                        continue;
                    }
                }
                lst.Add(radek);
            }
            return lst;
        }

        /// <summary>
        /// Totals from the rows, each rounded to 2 places. The day price sums Cena times Zapujceno
        /// over rows with a product and positive days, dividing percent-unit rows by 100: 200 for 3
        /// pieces adds 600, and 1 000 at 10 % adds 100. CenaZapujcky sums every row's Castka and is
        /// also stored in CastkaVynosSkutecnostJine, which the limit check sums for the subject's
        /// other loans.
        /// </summary>
        public virtual void PrepoctiZapujcku(Zapujcka data)
        {
            data.CenaZaDen = AXMath.Round(data.Radky.Where(x => x.Produkt != null && x.DnyZapujcky > 0)
                .Sum(x => x.Cena * Convert.ToDecimal(x.Zapujceno) / (x.Produkt.Jednotka.Typ == Jednotka.TypJednotkyEnum.Procenta ? 100 : 1)), 2);
            data.CenaZaDensDPH = AXMath.Round(data.Radky.Where(x => x.Produkt != null && x.DnyZapujcky > 0)
                .Sum(x => x.CenaSDph * Convert.ToDecimal(x.Zapujceno) / (x.Produkt.Jednotka.Typ == Jednotka.TypJednotkyEnum.Procenta ? 100 : 1)), 2);

            data.CenaZapujcky = AXMath.Round(data.Radky.Sum(x => x.Castka), 2);
            data.CenaZapujckysDPH = AXMath.Round(data.Radky.Sum(x => x.CastkaSDph), 2);
            data.CastkaVynosSkutecnostJine = data.CenaZapujcky;
        }

        /// <summary>
        /// Has no body here; a derived class can override it.
        /// </summary>
        public virtual void PrepoctiPojisteniZapujcky(Zapujcka data, bool zalozit = false)
        {
        }

        /// <summary>
        /// Returns a newly constructed NastaveniDialoguVyuctovaniZapujcky with its default values.
        /// </summary>
        public virtual NastaveniDialoguVyuctovaniZapujcky DejDefaultHodnotuVyuctovaniZapujcky(Zapujcka data)
        {
            return new();
        }

    }


}
