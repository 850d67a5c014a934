/*
 * Reacts to change events on a service order (ServisniZakazka): it fills defaults when the order
 * is created, copies data into dependent fields and linked documents when single properties
 * change, and checks the order and its material issues before save. Choosing a document series
 * creates an internal order that is linked both ways, and later changes to customer and price list
 * flow into it and into the issue documents. A separate set of public methods turns the order's
 * issues and work records into delivery-note lines or invoice lines. The NezobrazovatHlasku
 * property is shared state between the machine branch and the customer branch of OnChanged, so it
 * is set and restored around one nested assignment.
 */
#pragma warning disable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using Torravio.Shared;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Torravio.Model;
#pragma warning restore
namespace Alvilia.Aplikace
{
    /// <summary>
    /// Binds this logic to ServisniZakazka objects through AXProxy and inherits the generic order
    /// handling of ZakazkaValidaceBase, which OnChanged and OnPrefetch call first.
    /// </summary>
    [AXProxy(typeof(ServisniZakazka))]
    public class ServisniZakazkaValidace : ZakazkaValidaceBase<ServisniZakazka>
    {
        public ServisniZakazkaValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }
        /// <summary>
        /// When true, the notice that the customer already has machines is not shown after the
        /// customer changes; the machine branch sets it only for the duration of its own customer
        /// assignment.
        /// </summary>
        public bool NezobrazovatHlasku { get; set; }

        /// <summary>
        /// Preloads the product movements of the linked issue document in one round trip; with no
        /// issue document it returns a task that is already complete, so callers can always await
        /// the result.
        /// </summary>
        public override Task OnPrefetchAsync(ServisniZakazka data)
        {
            if (data.Vydejka != null)
            {
                // The ClassInfo and the object array come from the same Vydejka, so only that
                // document's PohybyProduktu collection is fetched.
                return data.Session.PreFetchAsync(data.Vydejka?.ClassInfo, new[] { data.Vydejka }, default(CancellationToken), nameof(Vydejka.PohybyProduktu));
            }
            else return Task.Delay(0);
        }

        public override void OnPrefetch(ServisniZakazka data)
        {
            base.OnPrefetch(data);
        }
        /// <summary>
        /// Returns the four document types ObjednavkaDosla, DodaciList, VykazPrace and Vydejka as a
        /// collection expression.
        /// </summary>
        public override IEnumerable<Type> DejValidacniLogiky()
        {
            return
            [
                typeof(ObjednavkaDosla),
                typeof(DodaciList),
                typeof(VykazPrace),
                typeof(Vydejka),
            ];
        }
        /// <summary>
        /// Each branch below checks e.Reason or e.PropertyName, so one call runs only the branches
        /// for that event; base.OnChanged runs first so the shared order logic is applied before
        /// these service-specific steps.
        /// </summary>
        public override void OnChanged(ServisniZakazka data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // On creation the cost centre comes from the logged-in user's role and the price list
            // from the code in global settings; when the role has no cost centre or the code is
            // blank, the field keeps its value.
            if (e.Reason == IAXObjectChangedReasonEnum.NewObjectCreated && data.IsNew)
            {
                var stred = Role.RolePrihlasenehouzivatele?.Stredisko;
                if (stred != null)
                {
                    // The cost centre is looked up again by Oid in the order's own session, so the
                    // assigned object belongs to the same session as the order.
                    data.Stredisko = data.Session.GetObjectByKey<Stredisko>(stred.Oid);
                }
                string kodCenik = SupervisorKlasikCore.Nastaveni?.KodCenikServis;
                if (!string.IsNullOrWhiteSpace(kodCenik))
                {
                    data.Cenik = (from x in data.Session.Query<Cenik>() where x.Kod == kodCenik select x).FirstOrDefault();
                }
            }
            // DatumVzniku is stamped when a new object first becomes editable, not when it is
            // saved.
            if ((e.BecomeEditable == true) && (data.IsNew))
            {
                data.DatumVzniku = DateTime.Now;
            }
            if (e.Reason == IAXObjectChangedReasonEnum.SingleObjectChanged && !data.IsDeleted)
            {
                // Picking a series only matters for a new order; the series' default template is
                // copied in and its "Zadaná_hodnota" variants fill cost centre, service warehouse
                // and rental warehouse, the last one only if the template actually has one.
                if (e.PropertyName == nameof(data.Rada) && data.IsNew && data.Rada != null)
                {
                    data.Sablona = data.Rada.SablonaDefault;
                    if (data.Sablona is SablonaServisniZakazka)
                    {
                        var sablona = data.Sablona as SablonaServisniZakazka;
                        if (sablona.StrediskoVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                        {
                            data.Stredisko = sablona.StrediskoHodnota;
                        }
                        if (sablona.SkladVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                        {
                            data.SkladServis = sablona.SkladHodnota;
                        }
                        if (sablona.SkladPujcovnaVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                        {
                            if (sablona.SkladPujcovna != null)
                            {
                                data.SkladPujcovna = sablona.SkladPujcovna;
                            }
                        }
                    }
                    // The current fiscal year is needed both to find the internal order series and
                    // to keep the internal order's date inside that year.
                    UcetniRok aktuRok = UcetniRok.DejAktualniRok(data.Session);

                    // An internal order is created only once per service order; later series
                    // changes leave an existing one untouched.
                    if (data.VnitroObjednavka == null)
                    {
                        int? rokOid;
                        // The series code comes from the cost centre, which may just have been
                        // replaced from the template above, and a non-blank KodRadyODHodnota on
                        // the template overrides it; if both are missing, no internal order is
                        // created.
                        string kodRady = data.Stredisko?.KodRadyServisOD;
                        if (data.Sablona is SablonaServisniZakazka)
                        {
                            var sablona = data.Sablona as SablonaServisniZakazka;
                            if (!string.IsNullOrWhiteSpace(sablona.KodRadyODHodnota))
                            {
                                kodRady = sablona.KodRadyODHodnota;
                            }
                        }
                        ObjednavkaDosla vnitroObjednavka = null;
                        var datainfoOD = SupervisorKlasikCore.DejDataInfo(typeof(ObjednavkaDosla), data.Session);
                        if (kodRady is not null && aktuRok is not null)
                        {
                            rokOid = aktuRok.Oid;
                            // Finds the series for the ObjednavkaDosla document type in the
                            // current fiscal year with that code; if none exists, the order simply
                            // gets no internal order.
                            RadaDokladu rada = (from x in data.Session.Query<RadaDokladu>() where x.TypDokladu != null && x.TypDokladu == datainfoOD && x.UcetniRok.Oid == rokOid && x.Rada == kodRady select x).FirstOrDefault();
                            if (rada != null)
                            {
                                // Doklad.Poridit creates a document from the series; only an
                                // ObjednavkaDosla result is used, any other type is ignored.
                                Doklad doklad = Doklad.Poridit(rada, null);
                                if (doklad is ObjednavkaDosla)
                                {
                                    vnitroObjednavka = (ObjednavkaDosla)doklad;
                                    vnitroObjednavka.Zakazka = data;
                                    var now = DateTime.Now;
                                    // The date is clamped to the fiscal year: today is used when
                                    // it lies inside DatumOd..DatumDo, a day after DatumDo gives
                                    // DatumDo, and a day before DatumOd gives DatumOd.
                                    if (now.Date <= aktuRok.DatumDo && now.Date >= aktuRok.DatumOd)
                                    {
                                        vnitroObjednavka.Datum = now;
                                    }
                                    else if (now.Date > aktuRok.DatumDo)
                                    {
                                        vnitroObjednavka.Datum = aktuRok.DatumDo;
                                    }
                                    else
                                    {
                                        vnitroObjednavka.Datum = aktuRok.DatumOd;
                                    }
                                    // The link goes both ways: the internal order points to this
                                    // order via Zakazka, and the order holds it in
                                    // VnitroObjednavka; the internal order also takes the order's
                                    // price list.
                                    data.VnitroObjednavka = vnitroObjednavka;
                                    vnitroObjednavka.Cenik = data.Cenik;
                                }
                            }
                        }
                    }
                }

                // Choosing an offer copies its machine, loads its product requests into the
                // internal order and adds one work record per work request of the offer; clearing
                // the offer does nothing.
                if (e.PropertyName == nameof(data.Nabidka))
                {
                    var nabidka = data.Nabidka;
                    if (nabidka is not null)
                    {
                        string chyba = null;
                        if (nabidka.Stroj != null)
                        {
                            data.Stroj = data.Session.GetObjectByKey<Stroj>(nabidka.Stroj.Oid);
                        }
                        var vnitrniObjednavka = data.VnitroObjednavka;
                        if (vnitrniObjednavka is not null)
                        {
                            // NactiNabidky reports problems through the chyba reference instead of
                            // throwing, so the work records below are still copied and the message
                            // is shown only at the end.
                            vnitrniObjednavka.NactiNabidky([data.Nabidka.Oid], ref chyba);
                            foreach (var pozadavek in vnitrniObjednavka.PozadavkyNaProdukt)
                            {
                                // Requests loaded from the offer without a warehouse default to
                                // the order's service warehouse; requests that already have one
                                // keep it.
                                if (pozadavek.Sklad == null)
                                    pozadavek.Sklad = data.SkladServis;
                            }
                        }
                        // Each work request becomes a new PohybPrace added to SkutecnostPrace
                        // first and filled afterwards; the work item is fetched by Oid into this
                        // order's session, while hours, price, discount, amount and text are
                        // copied as values.
                        foreach (var pozadavekNaPraci in nabidka.PozadavkyNaPraci)
                        {
                            PohybPrace pohybPrace = new PohybPrace(data.Session);
                            data.SkutecnostPrace.Add(pohybPrace);
                            if (pozadavekNaPraci.Prace != null)
                            {
                                pohybPrace.Prace = data.Session.GetObjectByKey<PolozkaPrace>(pozadavekNaPraci.Prace.Oid);
                            }
                            pohybPrace.Hodin = pozadavekNaPraci.Hodin;
                            pohybPrace.CenaVynos = pozadavekNaPraci.CenaVynos;
                            pohybPrace.Sleva = pozadavekNaPraci.Sleva;
                            pohybPrace.CastkaVynos = pozadavekNaPraci.CastkaVynos;
                            pohybPrace.Text = pozadavekNaPraci.Text1;
                        }
                        if (chyba != null)
                        {
                            SupervisorCore.ShowDialogMessage(chyba);
                        }
                        // The offer is pointed back at this order after all copying is done.
                        nabidka.Zakazka = data;
                    }
                }
                if (e.PropertyName == nameof(data.PoznamkaZahlavi))
                {
                    if (data.PoznamkaZahlavi != null)
                    {
                        // The selected header note text is appended to Popis, not substituted, so
                        // each new selection adds another note to the end; the footer note below
                        // does the same with Poznamka.
                        data.Popis += data.PoznamkaZahlavi.Poznamka;
                    }
                }
                if (e.PropertyName == nameof(data.PoznamkaZapati))
                {
                    if (data.PoznamkaZapati != null)
                    {
                        data.Poznamka += data.PoznamkaZapati.Poznamka;
                    }
                }
                // A customer price list overrides the current one only when the customer has one;
                // a customer without a price list leaves the order's price list as it was.
                if (e.PropertyName == nameof(data.Odberatel))
                {
                    Cenik cenik = data.Odberatel?.Cenik;
                    if (cenik != null)
                    {
                        data.Cenik = cenik;
                    }
                    // Clearing the customer on a new order that had one before empties the
                    // customer name and resets the site address; an order that never had a
                    // customer is left alone.
                    if (data.Odberatel == null)
                    {
                        if (data.IsNew && e.OldValue != null)
                        {
                            data.NazevOdberatele = null;
                            if (data.ProvozovnaAdresa != null)
                            {
                                // Validations on e are suspended only around Reset, so the field
                                // changes it makes are done while validations are off.
                                e.SuspendValidations();
                                data.ProvozovnaAdresa.Reset(true);
                                e.ResumeValidations();
                            }
                        }
                    }
                    else
                    {
                        // A person uses its private contact relation, any other subject its
                        // default relation; the site address comes from that relation's delivery
                        // address and falls back to its registered seat when there is no delivery
                        // address.
                        var stred = data.Odberatel is Osoba ? (data.Odberatel as Osoba).SoukromaVazba : data.Odberatel.VychoziVazba;
                        var adresaFirmy = stred?.Sidlo;
                        var adresaDorucovaci = stred?.DodaciAdresa ?? adresaFirmy;
                        string nazev = "";
                        // The display name is the full name for a person and the parent company's
                        // name for a branch; every other subject is cast to Firma, so a subject of
                        // another type would raise an invalid cast here.
                        if (data.Odberatel is Osoba)
                        {
                            nazev = ((Osoba)data.Odberatel).CeleJmeno;
                        }
                        else if (data.Odberatel is Pobocka)
                        {
                            var pob = (Pobocka)data.Odberatel;
                            nazev = pob.Firma.Nazev;
                            adresaFirmy = pob.Firma.Sidlo;
                        }
                        else
                        {
                            nazev = ((Firma)data.Odberatel).Nazev;
                        }
                        // The site address object is created on first use so it can be filled;
                        // with no source address its fields are cleared to empty strings and no
                        // country.
                        if (data.ProvozovnaAdresa == null)
                        {
                            data.ProvozovnaAdresa = new PostovniAdresa(data.Session);
                        }

                        if (data.ProvozovnaAdresa != null)
                        {
                            if (adresaDorucovaci != null)
                            {
                                data.ProvozovnaAdresa.Ulice = adresaDorucovaci.Ulice;
                                data.ProvozovnaAdresa.Obec = adresaDorucovaci.Obec;
                                data.ProvozovnaAdresa.PSC = adresaDorucovaci.PSC;
                                data.ProvozovnaAdresa.Zeme = adresaDorucovaci.Zeme;
                                data.ProvozovnaAdresa.Adresa_textem = adresaDorucovaci.Adresa_textem;
                            }
                            else
                            {
                                data.ProvozovnaAdresa.Ulice = "";
                                data.ProvozovnaAdresa.Obec = "";
                                data.ProvozovnaAdresa.PSC = "";
                                data.ProvozovnaAdresa.Zeme = null;
                                data.ProvozovnaAdresa.Adresa_textem = "";
                            }
                        }
                        // Phone and e-mail come from the same contact relation as the address and
                        // become null when that relation or its entries are missing.
                        data.NazevOdberatele = nazev;
                        data.KontaktniTelefon = stred?.Telefon1?.Cislo;
                        data.KontaktniEmail = stred?.Email?.Email;
                        // The notice is shown only when the database already holds at least one
                        // machine whose subject is this customer and NezobrazovatHlasku is false.
                        if ((from x in data.Session.Query<Stroj>() where x.Subjekt.Oid == data.Odberatel.Oid select x).Count() > 0 && !NezobrazovatHlasku)
                        {
                            SupervisorCore.ShowDialogMessage("U odběratele již evidujeme stroje");
                        }
                    }
                }
                // A second handler for the same property: the new customer is also written to the
                // internal order and to each issue document, and only when an internal order
                // exists.
                if (e.PropertyName == nameof(data.Odberatel))
                {
                    if (data.VnitroObjednavka != null)
                    {
                        data.VnitroObjednavka.Subjekt = data.Odberatel;
                        // Grouping the issues by their document visits each issue document once
                        // even when it carries many issue lines.
                        foreach (var dokladVydeju in data.Vydeje.GroupBy(x => x.Doklad))
                        {
                            var doklad = dokladVydeju.Key;
                            if (doklad != null)
                            {
                                doklad.Subjekt = data.Odberatel;
                            }
                        }
                    }
                }
                // For a representative who is the customer itself, contacts come from the private
                // relation; for anyone else from the default relation; clearing the representative
                // leaves name and contacts unchanged.
                if (e.PropertyName == nameof(data.ZastupceOdberatele))
                {

                    if (data.ZastupceOdberatele != null)
                    {
                        data.JmenoZastupceOdberatele = data.ZastupceOdberatele.CeleJmeno;
                        if (data.Odberatel == data.ZastupceOdberatele)
                        {
                            data.KontaktniTelefon = data.ZastupceOdberatele.SoukromaVazba?.Telefon1?.Cislo;
                            data.KontaktniEmail = data.ZastupceOdberatele.SoukromaVazba?.Email?.Email;
                        }
                        else
                        {
                            data.KontaktniTelefon = data.ZastupceOdberatele.VychoziVazba?.Telefon1?.Cislo;
                            data.KontaktniEmail = data.ZastupceOdberatele.VychoziVazba?.Email?.Email;
                        }
                    }
                }
                // Selecting a machine copies its name and serial number and, when the machine has
                // them, its task template and serial series; the customer is taken from the
                // machine only when the order has none yet.
                if (e.PropertyName == nameof(data.Stroj))
                {
                    var stroj = data.Stroj;
                    if (stroj is not null)
                    {
                        data.NazevStroje = stroj.Nazev;
                        data.VyrobniCislo = stroj.VyrobniCislo;
                        if (data.Odberatel == null)
                        {
                            // Setting the customer from the machine runs the customer handling
                            // with the "already has machines" notice turned off, and the flag's
                            // earlier value is restored right after.
                            bool hodnotaPuv = NezobrazovatHlasku;
                            NezobrazovatHlasku = true;
                            data.Odberatel = data.Stroj?.Subjekt;
                            NezobrazovatHlasku = hodnotaPuv;
                        }
                        if (stroj.SablonaServisnichUkonu != null)
                        {
                            data.SablonaUkonu = stroj.SablonaServisnichUkonu;
                        }
                        if(stroj.Serie != null)
                        {
                            data.Serie = stroj.Serie;
                        }
                    }
                }
                // A series brings both its product and its machine, keeping Produkt consistent
                // with the check made before save.
                if (e.PropertyName == nameof(data.Serie))
                {
                    if (data.Serie != null)
                    {
                        data.Produkt = data.Serie.Produkt;
                        data.Stroj = data.Serie.Stroj;
                    }
                }
                // The start date is set the first time a responsible person is assigned and is
                // never overwritten by later changes.
                if (e.PropertyName == nameof(data.ZodpovednaOsoba))
                {
                    if (data.ZodpovednaOsoba != null)
                    {
                        if (!data.DatumZahajeni.HasValue)
                        {
                            data.DatumZahajeni = DateTime.Now;
                        }
                    }
                }
                // When the order is finished while it is out at an external service that has not
                // reported a return, the return date is set to the finish date; an existing return
                // date is kept.
                if (e.PropertyName == nameof(data.DatumUkonceni))
                {
                    if (data.DatumUkonceni.HasValue)
                    {
                        if (data.DatumOdeslaniExtServis.HasValue)
                        {
                            if (!data.DatumNavraceniExtServis.HasValue)
                            {
                                data.DatumNavraceniExtServis = data.DatumUkonceni;
                            }
                        }
                    }
                }
                // A new price list goes to the internal order, if any, and to each issue document,
                // grouped so every document is updated once.
                if (e.PropertyName == nameof(data.Cenik))
                {
                    if (data.VnitroObjednavka != null)
                    {
                        data.VnitroObjednavka.Cenik = data.Cenik;
                    }
                    foreach (var dokladVydeju in data.Vydeje.GroupBy(x => x.Doklad))
                    {
                        var doklad = dokladVydeju.Key;
                        if (doklad != null)
                        {
                            doklad.Cenik = data.Cenik;
                        }
                    }
                }
                // Choosing a task template replaces the whole task list: existing performed tasks
                // are deleted and one new ProvedenyServisniUkon is added per task of the template,
                // in the template's order; clearing the template keeps the list.
                if (e.PropertyName == nameof(data.SablonaUkonu))
                {
                    if (data.SablonaUkonu is not null)
                    {
                        data.Session.Delete(data.SeznamUkonu);
                        foreach (var ukon in data.SablonaUkonu.SeznamUkonu)
                        {
                            var ukonek = new ProvedenyServisniUkon(data.Session);
                            ukonek.ServisniUkon = ukon;
                            data.SeznamUkonu.Add(ukonek);
                        }
                    }
                }
            }
            // Before save the order is recalculated first, so the checks below see current values;
            // each check sets e.Error and returns, and later steps run only if all earlier ones
            // passed.
            if (e.Reason == IAXObjectChangedReasonEnum.BeforeSave)
            {
                data.PrepoctiServisniZakazku();
                // With a series set, the order's product must be that series' product.
                if (data.Serie != null && data.Produkt != data.Serie.Produkt)
                {
                    e.Error = "Nesoulad mezi produktem a sérii";
                    return;
                }
                BLRezervace rezervace = null;
                // An external repair needs a customer, either on the order itself or on its parent
                // order.
                if (data.InterniOprava == false && data.Odberatel == null)
                {
                    if (data.Parent?.Odberatel == null)
                    {
                        e.Error = "Nezadán odběratel extení opravy";
                        return;
                    }
                }
                // The loop works on a copy of the issue list and stops at the first issue without
                // a document or with zero quantity; issues before that one have already been given
                // the order's machine and this order.
                foreach (var vydej in data.Vydeje.ToList())
                {
                    if (vydej.Doklad == null)
                    {
                        e.Error = $"Interní chyba - chybí výdejka na řádku {vydej.CisloRadku}";
                        break;
                    }
                    else if (vydej.Mnozstvi == 0)
                    {
                        e.Error = $"Nezadáno množství na výdaji materiálů.";
                        break;
                    }
                    vydej.Stroj = data.Stroj;
                    vydej.Zakazka = data;
                    // Only the reservation of the first issue document is kept, so at most one
                    // reservation gets its stock cards recalculated below.
                    if (vydej.Doklad != null && rezervace == null)
                    {
                        rezervace = vydej.Doklad.Rezervace;
                    }
                }

                // Any error from the issue loop ends the save handling here, before the system
                // state or stock cards are touched.
                if (!string.IsNullOrWhiteSpace(e.Error))
                {
                    return;
                }

                // The system state is set before the status check below, which reads
                // data.SystemovyStav.
                data.NastavSystemovyStav();
                if (rezervace != null)
                {
                    rezervace.PrepoctiSkladoveKarty();
                }

                var interniObjednavka = data.VnitroObjednavka;
                if (interniObjednavka is not null)
                {
                    // A new internal order without requests is skipped; otherwise each of its
                    // product requests is tied to this order.
                    if (!interniObjednavka.IsNew || interniObjednavka.PozadavkyNaProdukt.Any())
                    {
                        foreach (var pozadavek in interniObjednavka.PozadavkyNaProdukt)
                        {
                            pozadavek.Zakazka = data;
                        }
                    }
                    // In the four states Dokončeno, Uzavřeno, Předáno and Stornováno, unfulfilled
                    // requests on the internal order trigger a Yes/No question; answering No sets
                    // an error, while Yes lets the save continue.
                    if (data.SystemovyStav == SystemovyStavServisniZakazkyEnum.Dokončeno ||
                        data.SystemovyStav == SystemovyStavServisniZakazkyEnum.Uzavřeno ||
                        data.SystemovyStav == SystemovyStavServisniZakazkyEnum.Předáno ||
                        data.SystemovyStav == SystemovyStavServisniZakazkyEnum.Stornováno)
                    {
                        if (interniObjednavka.PozadavkyNaProdukt.Any(x => !x.Vybaveno))
                        {
                            if (SupervisorCore.ShowDialogMessage("Existují nevybavené rezervace." + Environment.NewLine +
                                    "Přesto uložit?", "Kontrola rezervací", SupervisorCore.AXDialogButtons.YesNo, null) == SupervisorCore.AXDialogResultEnum.No)
                            {
                                e.Error = string.Format("Existují nevybavené požadavky");
                            }
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Extends the base list with property names; most match PropertyName branches in
        /// OnChanged, and DatumPredani, Produkt and NazevOdberatele are listed although OnChanged
        /// has no branch for them.
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                var sez = base.PropertiesToValidate;
                sez.Add("ZodpovednaOsoba");
                sez.Add("DatumPredani");
                sez.Add("DatumUkonceni");
                sez.Add("Produkt");
                sez.Add("Serie");
                sez.Add("Stroj");
                sez.Add("Odberatel");
                sez.Add("NazevOdberatele");
                sez.Add("ZastupceOdberatele");
                sez.Add("Cenik");
                sez.Add("PoznamkaZahlavi");
                sez.Add("PoznamkaZapati");
                sez.Add("SablonaUkonu");
                return sez;
            }
        }
        /// <summary>
        /// Builds the code of a new loan (Zapujcka) from its number by putting dashes around the
        /// cost centre code; numbers of four characters or fewer leave Kod unchanged.
        /// </summary>
        private void DoplnKodZakazky(Zapujcka data)
        {
            if (data.IsNew && data.Stredisko is not null)
            {
                if (data.Cislo.ToString()?.Length > 4)
                {
                    string cislo = data.Cislo.ToString();
                    // Example: number "25ABC0012" with cost centre code "ABC" splits into "25" and
                    // "0012" and gives "25-ABC-0012"; if the code is not found the number itself
                    // is used, and if it occurs more than once only the first two parts are used.
                    string[] part2 = cislo.Split(new string[] { data.Stredisko.Kod }, StringSplitOptions.None);
                    if (part2.Length > 1)
                    {
                        data.Kod = $"{part2[0]}-{data.Stredisko.Kod}-{part2[1]}";
                    }
                    else
                    {
                        data.Kod = cislo;
                    }
                }
            }
        }
        /// <summary>
        /// Fills a delivery note from the service order: the header comes from the order, the
        /// note's earlier lines for this order are removed, and then one amount-only line is added
        /// per material group, work product and travel product; rerunning it rebuilds this order's
        /// lines.
        /// </summary>
        public virtual void NactiDLzeServisniZakazky(ServisniZakazka zakazka, DodaciList DL)
        {
            DL.Subjekt = zakazka.Odberatel;
            DL.Zakazka = zakazka;
            DL.Cenik = zakazka.Cenik;
            DL.Zapati = zakazka.Poznamka;
            DL.Zahlavi = zakazka.Popis;
            // The note date takes the order's finish date only when
            // SupervisorKlasikCore.JeNordadex is false and a finish date exists; otherwise the
            // note keeps its date.
            if (!SupervisorKlasikCore.JeNordadex)
            {
                if (zakazka.DatumUkonceni != null)
                {
                    DL.Datum = zakazka.DatumUkonceni.GetValueOrDefault();
                }
            }
            // The order is marked closed and linked to the note (zakazka.DL) as part of filling
            // it.
            zakazka.Uzavreno = true;
            DruhPohybuMaterialu druhPohybu = null;
            // The movement kind is looked up by the code from settings; without a code or a match
            // the lines keep their default kind.
            var kodDP = SupervisorKlasikCore.Nastaveni?.KodDPnaDLvyuctovaniservis; ;
            if (!string.IsNullOrWhiteSpace(kodDP))
            {
                druhPohybu = (from x in DL.Session.Query<DruhPohybuMaterialu>() where x.Kod == kodDP select x).FirstOrDefault();
            }
            // Only lines belonging to this order are deleted, so lines of other orders on the same
            // note stay; ToList takes a copy because Delete changes the collection being read.
            foreach (var data in DL.PohybyProduktu.Where(x => x.Zakazka != null && x.Zakazka.Oid == zakazka.Oid).ToList())
            {
                data.Delete();
            }

            var kodMaterial = SupervisorKlasikCore.Nastaveni?.KodProduktuServisMaterial;
            if(string.IsNullOrWhiteSpace(kodMaterial))
            {
                // toto by se nemelo nikdy stat ale z nejakeho duvodu ma nekteru data alvilia v nastaveni KodProduktuServisMaterial prazdne (Mise 1201646)
                kodMaterial = "SERMAT";
            }
            var kodPrace = SupervisorKlasikCore.Nastaveni?.KodProduktuServisPrace;

            zakazka.DL = DL;
            var polMaterialDefault = (from x in zakazka.Session.Query<Produkt>() where x.Kod == kodMaterial select x).FirstOrDefault();
            // Issues marked AnoNe1 or AnoNe2 are left out; the rest are grouped by service product
            // (the product's MS.ProduktServis, or the default material product) and VAT kind.
            // Example: two issues with no service product and the same VAT kind, amounts 100 and
            // 50, notes "A" and empty, give one line of 150 with note ", A", because the aggregate
            // starts from "" and prepends ", " to each non-blank note.
            foreach (var item in (from x in zakazka.Vydeje where !x.AnoNe1 && !x.AnoNe2 select x).OrderBy(x => x.Produkt.Kod).GroupBy(x => new
            {
                produkt = (x.Produkt.MS.ProduktServis == null ? polMaterialDefault : x.Produkt.MS.ProduktServis),
                druhSazbyDPH = x.Produkt.DruhSazbyDPH
            }).Select(x => new
            {
                x.Key.produkt,
                x.Key.druhSazbyDPH,
                poznamka = x.Where(y => !string.IsNullOrWhiteSpace(y.Poznamka)).Aggregate("", (a, b) => a + ", " + b.Poznamka),
                castka = x.Sum(y => y.CastkaVynos),
            }))
            {
                var polozka = new PohybProduktu(zakazka.Session);
                DL.PohybyProduktu.Add(polozka);
                if (druhPohybu != null)
                {
                    polozka.DP = druhPohybu;
                }
                polozka.Zakazka = zakazka;
                polozka.Produkt = item.produkt;
                polozka.Text1 = item.produkt?.Nazev;
                // The VAT group is the newest one valid on the note's DUZP that is offered for
                // sale, matches the VAT kind, is not reverse charge and is domestic or
                // unspecified; with no match SkupinaDPH is null.
                polozka.SkupinaDPH = (from x in DL.Session.Query<SkupinaDPH>() where x.PlatnaOd <= DL.DUZP && x.PlatnaDo >= DL.DUZP && x.NabizetProProdej && (int)x.DruhSazby == (int)item.druhSazbyDPH && !x.JePrenesenaDanovaPovinnost && (x.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || x.MistoPlneni == MistoPlneniDPHEnum.Neurceno) orderby x.PlatnaOd descending select x).FirstOrDefault();

                polozka.Poznamka = item.poznamka;
                // Lines carry only an amount: quantity and unit price are zero and CastkaVynos
                // holds the group sum.
                polozka.Mnozstvi = 0;
                polozka.CenaVynos = 0;
                polozka.CastkaVynos = item.castka;
            }
            var session = DL.Session;
            // Work amounts are grouped by the work's product. An existing line of this order for
            // the same product gets the amount added with +=, which also merges into a material
            // line that has the same product.
            foreach (var item in (from x in zakazka.SkutecnostPrace where x.Prace?.Produkt != null && !x.AnoNe1 && !x.AnoNe2 select x).GroupBy(x => new { produkt = x.Prace.Produkt, druhSazbyDPH = x.Prace.Produkt.DruhSazbyDPH }).Select(x => new { x.Key.produkt, druhSazby = x.Key.druhSazbyDPH, castka = x.Sum(y => y.CastkaVynos) }).OrderBy(x => x.produkt.MS.SystemovyDruhProduktu))
            {
                // Lookup is by this order and product among the note's lines, including material
                // lines just added above.
                var polozka = DL.PohybyProduktu.FirstOrDefault(x => x.Zakazka != null && x.Zakazka.Oid == zakazka.Oid && x.Produkt.Oid == item.produkt.Oid);
                if (polozka == null)
                {
                    polozka = new PohybProduktu(zakazka.Session);
                    // A new line is attached by setting its Doklad to the note rather than adding
                    // it to PohybyProduktu, yet the next lookup finds it in that collection.
                    polozka.Doklad = DL;
                }
                if (druhPohybu != null)
                {
                    polozka.DP = druhPohybu;
                }
                polozka.Zakazka = zakazka;
                polozka.Produkt = item.produkt;
                polozka.Text1 = item.produkt.Nazev;
                polozka.SkupinaDPH = (from x in DL.Session.Query<SkupinaDPH>() where x.PlatnaOd <= DL.DUZP && x.PlatnaDo >= DL.DUZP && x.NabizetProProdej && (int)x.DruhSazby == (int)item.druhSazby && !x.JePrenesenaDanovaPovinnost && (x.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || x.MistoPlneni == MistoPlneniDPHEnum.Neurceno) orderby x.PlatnaOd descending select x).FirstOrDefault();

                polozka.Mnozstvi = 0;
                polozka.CenaVynos = 0;
                polozka.CastkaVynos += item.castka;
            }

            // Travel costs are grouped by the work item's travel product and summed from
            // CestovneCastkaKc, while the VAT kind still comes from the work item's main product.
            foreach (var item in (from x in zakazka.SkutecnostPrace where x.Prace?.ProduktCestovne != null && !x.AnoNe1 && !x.AnoNe2 select x).GroupBy(x => new { produkt = x.Prace.ProduktCestovne, druhSazbyDPH = x.Prace.Produkt.DruhSazbyDPH }).Select(x => new { x.Key.produkt, druhSazby = x.Key.druhSazbyDPH, castka = x.Sum(y => y.CestovneCastkaKc) }))
            {
                var polozka = DL.PohybyProduktu.FirstOrDefault(x => x.Zakazka != null && x.Zakazka.Oid == zakazka.Oid && x.Produkt.Oid == item.produkt.Oid);
                if (polozka == null)
                {
                    polozka = new PohybProduktu(zakazka.Session);
                    polozka.Doklad = DL;
                }
                if (druhPohybu != null)
                {
                    polozka.DP = druhPohybu;
                }
                polozka.Zakazka = zakazka;
                polozka.Produkt = item.produkt;
                polozka.Text1 = item.produkt.Nazev;
                polozka.SkupinaDPH = (from x in DL.Session.Query<SkupinaDPH>() where x.PlatnaOd <= DL.DUZP && x.PlatnaDo >= DL.DUZP && x.NabizetProProdej && (int)x.DruhSazby == (int)item.druhSazby && !x.JePrenesenaDanovaPovinnost && (x.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || x.MistoPlneni == MistoPlneniDPHEnum.Neurceno) orderby x.PlatnaOd descending select x).FirstOrDefault();
                polozka.Mnozstvi = 0;
                polozka.CenaVynos = 0;
                polozka.CastkaVynos += item.castka;
            }
        }
        /// <summary>
        /// Rebuilds an invoice's lines for the order's warranty part and returns true on success;
        /// false means the invoice's data space is read-only or the order is null, and the reason
        /// stays local without being shown.
        /// </summary>
        public virtual bool NactiZarucniServis(FakturaVystavena faktura, ServisniZakazka zakazka)
        {
            string chyba = "";
            if (faktura.DatovyProstor.ReadOnly)
            {
                chyba = "Faktura není ve stavu editace";
            }
            else if (zakazka != null)
            {
                // The invoice subject is the legal entity of the order's external service, not the
                // order's customer, and becomes null when there is no external service.
                faktura.Subjekt = zakazka.ExterniServis?.PravniSubjekt;
                faktura.Zakazka = zakazka;
                // Earlier invoice lines of this order are deleted from a copied list so that
                // repeated calls do not duplicate them.
                foreach (var polozka in faktura.Radky.Where(x => x.Zakazka != null && x.Zakazka.Oid == zakazka.Oid).ToList())
                {
                    polozka.Delete();
                }
                // Only issues marked AnoNe1 are invoiced, in row-number order, priced at the
                // product's last purchase price, or 0 without a product.
                foreach (var polozka in zakazka.Vydeje.Where(x => x.AnoNe1).OrderBy(x => x.CisloRadku))
                {
                    var radek = new RadekFakturyVystavene(faktura.Session);
                    faktura.Radky.Add(radek);
                    radek.Produkt = polozka.Produkt;
                    radek.Text = polozka.Text1;
                    radek.Text2 = polozka.Text2;
                    radek.Mnozstvi = polozka.Mnozstvi;
                    radek.Cena = polozka.Produkt != null ? polozka.Produkt.PosledniNakupCena : 0;
                    radek.Poznamka = polozka.Poznamka;
                    radek.Stredisko = polozka.Stredisko;
                    radek.Cinnost = polozka.Cinnost;
                    radek.Zakazka = polozka.Zakazka;
                }

                // Work records of this order marked AnoNe1 are queried from the session, not taken
                // from the order's collection.
                foreach (var polozka in faktura.Session.Query<PohybPrace>().Where(x => x.Zakazka != null && x.Zakazka.Oid == zakazka.Oid && x.Prace != null && x.AnoNe1))
                {
                    var radek = new RadekFakturyVystavene(faktura.Session);
                    radek.Faktura = faktura;
                    radek.Produkt = polozka.Prace.Produkt;
                    radek.Zakazka = zakazka;
                    // Work not billed by the hour becomes one unit priced at work amount plus
                    // travel, e.g. 800 + 200 gives 1 × 1000 with Castka also 1000; otherwise
                    // quantity is the hours and price the unit price.
                    if (polozka.Prace.NeuctovatHodinove)
                    {
                        radek.Mnozstvi = 1;
                        radek.Castka = radek.Cena = polozka.CastkaVynos + polozka.CestovneCastkaKc;
                    }
                    else
                    {
                        radek.Mnozstvi = polozka.Hodin;
                        radek.Cena = polozka.CenaVynos;
                    }
                }

                // Totals are recalculated after all lines are added, and the invoice is then
                // stored on the order as FakturaZarucniOpravy.
                faktura.PrepoctiDoklad();
                zakazka.FakturaZarucniOpravy = faktura;
            }
            else
            {
                chyba = "Zakázka nemá výdejku";
            }
            if (string.IsNullOrWhiteSpace(chyba))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Builds the same lines, from the same AnoNe1 selection and the same subject, as
        /// NactiZarucniServis and stores the invoice in the same FakturaZarucniOpravy field; only
        /// the message for a null order differs, and it is not returned either.
        /// </summary>
        public virtual bool NactiServisOdberateli(FakturaVystavena faktura, ServisniZakazka zakazka)
        {
            string chyba = "";
            if (faktura.DatovyProstor.ReadOnly)
            {
                chyba = "Faktura není ve stavu editace";
            }
            else if (zakazka != null)
            {
                faktura.Subjekt = zakazka.ExterniServis?.PravniSubjekt;
                faktura.Zakazka = zakazka;
                foreach (var polozka in faktura.Radky.Where(x => x.Zakazka != null && x.Zakazka.Oid == zakazka.Oid).ToList())
                {
                    polozka.Delete();
                }
                foreach (var polozka in zakazka.Vydeje.Where(x => x.AnoNe1).OrderBy(x => x.CisloRadku))
                {
                    var radek = new RadekFakturyVystavene(faktura.Session);
                    faktura.Radky.Add(radek);
                    radek.Produkt = polozka.Produkt;
                    radek.Text = polozka.Text1;
                    radek.Text2 = polozka.Text2;
                    radek.Mnozstvi = polozka.Mnozstvi;
                    radek.Cena = polozka.Produkt != null ? polozka.Produkt.PosledniNakupCena : 0;
                    radek.Poznamka = polozka.Poznamka;
                    radek.Stredisko = polozka.Stredisko;
                    radek.Cinnost = polozka.Cinnost;
                    radek.Zakazka = polozka.Zakazka;
                }

                foreach (var polozka in faktura.Session.Query<PohybPrace>().Where(x => x.Zakazka != null && x.Zakazka.Oid == zakazka.Oid && x.Prace != null && x.AnoNe1))
                {
                    var radek = new RadekFakturyVystavene(faktura.Session);
                    radek.Faktura = faktura;
                    radek.Produkt = polozka.Prace.Produkt;
                    radek.Zakazka = zakazka;
                    if (polozka.Prace.NeuctovatHodinove)
                    {
                        radek.Mnozstvi = 1;
                        radek.Castka = radek.Cena = polozka.CastkaVynos + polozka.CestovneCastkaKc;
                    }
                    else
                    {
                        radek.Mnozstvi = polozka.Hodin;
                        radek.Cena = polozka.CenaVynos;
                    }
                }

                faktura.PrepoctiDoklad();
                zakazka.FakturaZarucniOpravy = faktura;
            }
            else
            {
                chyba = "Neočekávaná chyba";
            }
            if (string.IsNullOrWhiteSpace(chyba))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Applies the service template to a new order: internal-repair flag, automatic e-mails and
        /// the template's price list are copied, and cost centre, service warehouse and rental
        /// warehouse are copied only where the template's variant is "Zadaná_hodnota".
        /// </summary>
        public override void NastavHodnotyPodleSablony(ServisniZakazka data)
        {
            if (data.Sablona is SablonaServisniZakazka)
            {
                var sablona = data.Sablona as SablonaServisniZakazka;
                if (data.IsNew)
                {
                    data.InterniOprava = sablona.InterniOprava;
                    data.PosilatAutomatickeEmaily = sablona.PosilatAutomatickeEmaily;
                    if (sablona.StrediskoVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                    {
                        data.Stredisko = sablona.StrediskoHodnota;
                    }
                    if (sablona.SkladVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                    {
                        data.SkladServis = sablona.SkladHodnota;
                    }
                    // Unlike the variant-controlled fields, the price list is taken whenever the
                    // template has one, replacing a price list set at creation from the settings
                    // code.
                    if (sablona.CenikHodnota != null)
                    {
                        data.Cenik = sablona.CenikHodnota;
                    }
                    if (sablona.SkladPujcovnaVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                    {
                        if (sablona.SkladPujcovna != null)
                        {
                            data.SkladPujcovna = sablona.SkladPujcovna;
                        }
                    }
                }
            }
        }
    }
}
