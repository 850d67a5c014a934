/*
 * Keeps a ServisniZakazka consistent while it is edited and saved, and fills linked documents from
 * it. OnChanged branches on the event reason: it fills defaults for a new job, creates the linked
 * ObjednavkaDosla and Vydejka once Rada is set, and copies Odberatel, Cenik and notes into the job
 * and those documents. On BeforeSave it recalculates the job, checks it and reports problems
 * through e.Error. NactiDLzeServisniZakazky turns the Vydejka movements and the work records into
 * summed DodaciList lines grouped by product and VAT rate kind, and NactiZarucniServis builds
 * FakturaVystavena lines from movements and work flagged with AnoNe1. Queries and new objects go
 * through the session of the job or of the target document.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    public class ServisniZakazkaValidace : ZakazkaValidaceBase<ServisniZakazka>
    {
        public ServisniZakazkaValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }
        /// <summary>
        /// When a Vydejka exists, its PohybyProduktu collection is prefetched for that single
        /// object with a token that cannot cancel. Without one, Task.Delay(0) hands back a task
        /// that is already complete, so callers can await either way.
        /// </summary>
        public override Task OnPrefetchAsync(ServisniZakazka data)
        {
            if (data.Vydejka != null)
                return data.Session.PreFetchAsync(data.Vydejka.ClassInfo, new Vydejka[] { data.Vydejka }, default(CancellationToken), "PohybyProduktu");
            return Task.Delay(0);
        }

        public override IEnumerable<Type> DejValidacniLogiky()
        {
            // A new array of the four related document types is built on each call, so no caller
            // can change what another one receives.
            return new Type[] { typeof(ObjednavkaDosla), typeof(DodaciList), typeof(VykazPrace), typeof(Vydejka) };
        }

        /// <summary>
        /// The base handler runs first. After it, the branches test e.Reason and e.BecomeEditable
        /// separately, so one event can run the PropertyChanged or NewValueSet branch and also the
        /// editability step.
        /// </summary>
        public override void OnChanged(ServisniZakazka data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // Branch and price list are filled from the logged-in role and the settings on a
            // property change while the job is new, only while they are still empty, so values
            // entered by hand before the first save are kept.
            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && data.IsNew)
            {
                var poradiCislo = Role.RolePrihlasenehouzivatele?.Stredisko;
                if (poradiCislo != null && data.Stredisko == null)
                {
                    // The Stredisko is reloaded by its Oid through the job's own session, so the
                    // job refers to an object from the same session rather than the one held by
                    // the role.
                    data.Stredisko = data.Session.GetObjectByKey<Stredisko>(poradiCislo.Oid);
                }

                var kodCenik = SupervisorKlasikCore.Nastaveni?.KodCenikServis;
                if (!string.IsNullOrWhiteSpace(kodCenik) && data.Cenik == null)
                {
                    // The first Cenik whose Kod equals the configured code is taken. If none
                    // matches, Cenik stays null.
                    data.Cenik = data.Session.Query<Cenik>().FirstOrDefault(x => x.Kod == kodCenik);
                }
            }

            if (e.BecomeEditable && data.IsNew)
            {
                // DatumVzniku is set to the current time each time a job that is still new becomes
                // editable, not only the first time.
                data.DatumVzniku = DateTime.Now;
            }

            // Field-level reactions run only when a property has received a new value and the job
            // is not deleted.
            if (e.Reason == IAXObjectChangedReasonEnum.NewValueSet && !data.IsDeleted)
            {
                // The linked documents are created only for a new job, and only while each link is
                // still empty, so setting Rada again never creates a second order or Vydejka.
                if (e.PropertyName == "Rada" && data.IsNew)
                {
                    //Rok
                    var rok = UcetniRok.DejAktualniRok(data.Session);


                    // If no current accounting year is found, neither document is created, because
                    // both series lookups need rok.
                    if (data.VnitroObjednavka == null)
                    {
                        //   Rada
                        var kodRady = data.Stredisko?.KodRadyServisOD;
                        var sablon = data.Sablona as SablonaServisniZakazka;
                        if (sablon != null && !string.IsNullOrWhiteSpace(sablon.KodRadyODHodnota))
                        {
                            kodRady = sablon.KodRadyODHodnota;
                        }

                        //   Doplneni Radu
                        ObjednavkaDosla VnitroObjednavka = null;
                        var datainfoOD = SupervisorKlasikCore.DejDataInfo(typeof(ObjednavkaDosla), data.Session);
                        if (kodRady != null && rok != null)
                        {
                            var rokOid = rok.Oid;
                            // A RadaDokladu matches only when its document type is the
                            // ObjednavkaDosla data info, it belongs to the current year by Oid,
                            // and its Rada equals the code. The first match is used, and with no
                            // match nothing is created.
                            var radaod = data.Session.Query<RadaDokladu>().FirstOrDefault(x => x.TypDokladu != null
                                                                                             && x.TypDokladu == datainfoOD
                                                                                             && x.UcetniRok.Oid == rokOid
                                                                                             && x.Rada == kodRady);
                            if (radaod != null)
                            {
                                var newOD = Doklad.Poridit(radaod);
                                // The object made by Doklad.Poridit is used only if it really is
                                // an ObjednavkaDosla. Anything else is ignored and the link stays
                                // empty.
                                if (newOD is ObjednavkaDosla od)
                                {
                                    VnitroObjednavka = od;
                                    VnitroObjednavka.Zakazka = data;
                                    var aktualniDatum = DateTime.Now;
                                    // The order date is clamped into the accounting year. Today
                                    // within DatumOd..DatumDo keeps the current time, a day after
                                    // DatumDo becomes DatumDo, and a day before DatumOd becomes
                                    // DatumOd.
                                    if (aktualniDatum.Date <= rok.DatumDo && aktualniDatum.Date >= rok.DatumOd)
                                    {
                                        VnitroObjednavka.Datum = aktualniDatum;
                                    }
                                    else if (aktualniDatum.Date > rok.DatumDo)
                                    {
                                        VnitroObjednavka.Datum = rok.DatumDo;
                                    }
                                    else
                                    {
                                        VnitroObjednavka.Datum = rok.DatumOd;
                                    }
                                    data.VnitroObjednavka = VnitroObjednavka;
                                    // The order always takes the job's Cenik, even when that Cenik
                                    // is null.
                                    VnitroObjednavka.Cenik = data.Cenik;
                                }
                            }
                        }
                    }

                    // VYDEJKA
                    if (data.Vydejka == null)
                    {
                        //   Rada
                        var kodRady = data.Stredisko?.KodRadyServisVY;
                        var sablon = data.Sablona as SablonaServisniZakazka;
                        if (sablon != null && !string.IsNullOrWhiteSpace(sablon.KodRadyVYHodnota))
                        {
                            kodRady = sablon.KodRadyVYHodnota;
                        }
                        Vydejka Vydej = null;
                        var datainfoVY = SupervisorKlasikCore.DejDataInfo(typeof(Vydejka), data.Session);
                        if (kodRady != null && rok != null)
                        {
                            var rokOid = rok.Oid;
                            var radaVY = data.Session.Query<RadaDokladu>().FirstOrDefault(x => x.TypDokladu != null
                                                                                             && x.TypDokladu == datainfoVY 
                                                                                             && x.UcetniRok.Oid == rokOid
                                                                                             && x.Rada == kodRady);
                            if (radaVY != null)
                            {
                                var newVY = Doklad.Poridit(radaVY);
                                if (newVY is Vydejka vy)
                                {
                                    Vydej = vy;
                                    Vydej.Zakazka = data;
                                    var aktualniDatum = DateTime.Now;
                                    if (aktualniDatum.Date <= rok.DatumDo && aktualniDatum.Date >= rok.DatumOd)
                                    {
                                        Vydej.Datum = aktualniDatum;
                                    }
                                    else if (aktualniDatum.Date > rok.DatumDo)
                                    {
                                        Vydej.Datum = rok.DatumDo;
                                    }
                                    else
                                    {
                                        Vydej.Datum = rok.DatumOd;
                                    }
                                    // Unlike the order, the Vydejka keeps any Cenik it already got
                                    // when it was created, and takes the job's Cenik only when its
                                    // own is still empty.
                                    if (Vydej.Cenik == null)
                                    {
                                        Vydej.Cenik = data.Cenik;
                                    }
                                    data.Vydejka = Vydej;
                                }
                            }
                        }
                    }

                }
                if (e.PropertyName == "PoznamkaZahlavi" && data.PoznamkaZahlavi != null)
                {
                    // The chosen note is appended rather than assigned, so picking a note twice
                    // adds its text twice. Appending to a null Popis yields just the note text.
                    data.Popis += data.PoznamkaZahlavi.Poznamka;
                }
                if (e.PropertyName == "PoznamkaZapati" && data.PoznamkaZapati != null)
                {
                    data.Poznamka += data.PoznamkaZapati.Poznamka;
                }
                if (e.PropertyName == "Odberatel" || e.PropertyName == "NazevOdberatele")
                {
                    if (data.Vydejka != null)
                    {
                        // Both the subject and its name are copied whenever either one changes, so
                        // the Vydejka always carries the pair currently on the job.
                        data.Vydejka.Subjekt = data.Odberatel;
                        data.Vydejka.PravniSubjektJmeno = data.NazevOdberatele;
                    }
                }
                if (e.PropertyName == "Odberatel")
                {
                    // A Cenik set on the new Odberatel replaces the job's Cenik. An Odberatel
                    // without a Cenik leaves the current one in place.
                    var cenik = data.Odberatel?.Cenik;
                    if (cenik != null)
                    {
                        data.Cenik = cenik;
                    }
                    if (data.Odberatel == null)
                    {
                        // The name and address are wiped only for a new job whose Odberatel had a
                        // value before. Clearing the Odberatel on a saved job leaves them as they
                        // are.
                        if (data.IsNew)
                        {
                            if (e.OldValue != null)
                            {
                                data.NazevOdberatele = null;
                                if (data.ProvozovnaAdresa != null)
                                {
                                    e.SuspendValidations();
                                    data.ProvozovnaAdresa.Reset(true);
                                    e.ResumeValidations();
                                }
                            }
                        }
                    }
                    else
                    {
                        // An Osoba uses its SoukromaVazba and other subjects use VychoziVazba. The
                        // address prefers DodaciAdresa and falls back to Sidlo, and stays null
                        // when there is no vazba.
                        var vazba = data.Odberatel is Osoba subjekt ? subjekt.SoukromaVazba : data.Odberatel.VychoziVazba;
                        var sidlo = vazba?.Sidlo;
                        var adresa = vazba?.DodaciAdresa ?? sidlo;
                        string nazev = "";
                        // Osoba gives CeleJmeno and Pobocka gives its Firma's Nazev. Any other
                        // Odberatel is cast to Firma, so it must be one, or the cast throws.
                        if (data.Odberatel is Osoba osoba)
                        {
                            nazev = osoba.CeleJmeno;
                        }
                        else if (data.Odberatel is Pobocka objpobomcka)
                        {
                            nazev = objpobomcka.Firma.Nazev;
                            sidlo = objpobomcka.Firma.Sidlo;
                        }
                        else
                        {
                            var objpfirma = (Firma)data.Odberatel;
                            nazev = objpfirma.Nazev;
                        }
                        if (data.ProvozovnaAdresa == null)
                        {
                            data.ProvozovnaAdresa = new PostovniAdresa(data.Session);
                        }
                        if (data.ProvozovnaAdresa != null)
                        {

                            // With a found address, the five fields are copied. Without one, the
                            // text fields become empty strings and Zeme becomes null, so no part
                            // of a previous subject's address survives.
                            if (adresa != null)
                            {
                                data.ProvozovnaAdresa.Ulice = adresa.Ulice;
                                data.ProvozovnaAdresa.Obec = adresa.Obec;
                                data.ProvozovnaAdresa.PSC = adresa.PSC;
                                data.ProvozovnaAdresa.Zeme = adresa.Zeme;
                                data.ProvozovnaAdresa.Adresa_textem = adresa.Adresa_textem;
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
                        data.NazevOdberatele = nazev;
                        // Phone and email are overwritten only when the vazba has them. Otherwise
                        // the previous contact values stay on the job.
                        if (vazba?.Telefon1 != null)
                        {
                            data.KontaktniTelefon = vazba.Telefon1.Cislo;
                        }
                        if (vazba?.Email != null)
                        {
                            data.KontaktniEmail = vazba.Email.Email;
                        }
                    }

                }
                if (e.PropertyName == "Odberatel" && data.VnitroObjednavka != null)
                {
                    // The internal order's Subjekt follows the Odberatel, including when it is
                    // cleared to null.
                    data.VnitroObjednavka.Subjekt = data.Odberatel;
                }
                if (e.PropertyName == "Stroj" && data.Stroj != null)
                {
                    data.NazevStroje = data.Stroj.Nazev;
                    data.VyrobniCislo = data.Stroj.VyrobniCislo;
                    // The machine's Subjekt becomes the Odberatel only when none is set yet, so a
                    // customer chosen by hand is not replaced.
                    if (data.Odberatel == null)
                        data.Odberatel = data.Stroj?.Subjekt;
                }
                if (e.PropertyName == "Serie" && data.Serie != null)
                {
                    // Choosing a Serie overwrites both Produkt and Stroj from it. This keeps
                    // Produkt matching the Serie, which the BeforeSave check requires.
                    data.Produkt = data.Serie.Produkt;
                    data.Stroj = data.Serie.Stroj;
                }
                if (e.PropertyName == "ZodpovednaOsoba" && data.ZodpovednaOsoba != null)
                {
                    if (!data.DatumZahajeni.HasValue)
                    {
                        // The first assignment of a responsible person starts the job today,
                        // unless a start date is already present.
                        data.DatumZahajeni = DateTime.Today;
                    }
                }
                if (e.PropertyName == "DatumUkonceni")
                {
                    // The end date also becomes the return date from the external service when the
                    // job was sent out and no return date is recorded yet.
                    if (data.DatumUkonceni != null &&
                        data.DatumOdeslaniExtServis != null &
                        data.DatumNavraceniExtServis == null)
                    {
                        data.DatumNavraceniExtServis = data.DatumUkonceni;
                    }
                }
                if (e.PropertyName == "Cenik")
                {
                    // Both linked documents follow the job's Cenik, including null.
                    if (data.Vydejka != null)
                    {
                        data.Vydejka.Cenik = data.Cenik;
                    }
                    if (data.VnitroObjednavka != null)
                    {
                        data.VnitroObjednavka.Cenik = data.Cenik;
                    }
                }
            }
            if (e.Reason == IAXObjectChangedReasonEnum.BeforeSave)
            {
                // e.Error is cleared first and the job is recalculated before any check reads its
                // values. Some failures return at once. Others let processing continue, so a later
                // message can replace an earlier one.
                e.Error = null;
                data.PrepoctiServisniZakazku();
                if (data.Serie != null && data.Produkt != data.Serie.Produkt)
                {
                    e.Error = "Nesoulad mezi produktem a sérii";
                    return;
                }
                // An internal repair needs a Produkt. Any other job needs an Odberatel on itself
                // or on its Parent, and only that case returns early.
                if (data.InterniOprava)
                {
                    if (data.Produkt == null)
                    {
                        e.Error = "Nazedán produkt interní opravy";
                    }
                }
                else if (data.Odberatel == null)
                {
                    if (data.Parent?.Odberatel == null)
                    {
                        e.Error = "Nezadán odběratel extení opravy";
                        return;
                    }
                }

                var vydejka = data.Vydejka;
                if (vydejka != null)
                {
                    // Every movement of the Vydejka is tied to the job's Stroj and to the job
                    // itself. A zero quantity sets the error but does not stop the loop, so all
                    // movements are still updated.
                    foreach (var x in vydejka.PohybyProduktu)
                    {
                        if (x.Mnozstvi == 0)
                        {
                            e.Error = "Nezadáno množství na výdaji materiálů.";
                        }
                        x.Stroj = data.Stroj;
                        x.Zakazka = data;
                    }
                    vydejka.Subjekt = data.Odberatel;
                    // With an end date, the Vydejka date becomes that date clamped into the
                    // accounting year of the Vydejka's Rada: after DatumDo gives DatumDo and
                    // before DatumOd gives DatumOd. Without a year, the date is left unchanged.
                    if (data.DatumUkonceni.HasValue)
                    {
                        var datum = data.DatumUkonceni.GetValueOrDefault();
                        var rok = vydejka.Rada?.UcetniRok;
                        if (rok != null)
                        {
                            if (datum.Date > rok.DatumDo.Date)
                            {
                                vydejka.Datum = rok.DatumDo.Date;
                            }
                            else if (datum.Date < rok.DatumOd.Date)
                            {
                                vydejka.Datum = rok.DatumOd.Date;
                            }
                            else
                            {
                                vydejka.Datum = datum;
                            }
                        }
                    }
                }
                // NastavSystemovyStav runs before the reservation check below, so that check sees
                // the status produced by this save.
                data.NastavSystemovyStav();



#pragma warning disable IDE0019 // Use pattern matching
                var dlvnitro = data.VnitroObjednavka;
                if (dlvnitro != null)
#pragma warning restore IDE0019 // Use pattern matching
                {
                    if (!dlvnitro.IsNew || dlvnitro.PozadavkyNaProdukt.Any())
                    {
                        foreach (var x in dlvnitro.PozadavkyNaProdukt)
                        {
                            x.Zakazka = data;
                        }
                    }
                    // For the four final states, unresolved requirements trigger a Yes/No/Cancel
                    // prompt. Only the answer No sets e.Error, so Yes and Cancel both let the save
                    // continue.
                    if (data.SystemovyStav == SystemovyStavServisniZakazkyEnum.Dokončeno || data.SystemovyStav == SystemovyStavServisniZakazkyEnum.Uzavřeno || data.SystemovyStav == SystemovyStavServisniZakazkyEnum.Předáno || data.SystemovyStav == SystemovyStavServisniZakazkyEnum.Stornováno)
                    {
                        var nevybaveno = dlvnitro.PozadavkyNaProdukt.Any(x => x.Vybaveno == false);
                        if (nevybaveno)
                        {
                            if (SupervisorCore.ShowDialogMessage(string.Format("Existují nevybavené rezervace.{0}Přesto uložit?", Environment.NewLine), "Kontrola rezervací", SupervisorCore.AXDialogButtons.YesNoCancel) == SupervisorCore.AXDialogResultEnum.No)
                            {

                                e.Error = string.Format("Existují nevybavené požadavky");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The base list is extended with eleven property names, each added once per call, which
        /// includes the names the NewValueSet branch reacts to.
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                var seznam = base.PropertiesToValidate;
                seznam.Add("ZodpovednaOsoba");
                seznam.Add("DatumPredani");
                seznam.Add("DatumUkonceni");
                seznam.Add("Produkt");
                seznam.Add("Serie");
                seznam.Add("Stroj");
                seznam.Add("Odberatel");
                seznam.Add("NazevOdberatele");
                seznam.Add("Cenik");
                seznam.Add("PoznamkaZahlavi");
                seznam.Add("PoznamkaZapati");
                return seznam;
            }
        }
        /// <summary>
        /// When the Stredisko code occurs inside the number text, the text is split around it and
        /// the code is framed with dashes. For example, code "S1" and number "77S10005" give
        /// "77-S1-0005". If the code is absent, the number text is used unchanged, and numbers of
        /// four characters or fewer are skipped.
        /// </summary>
        private void DoplnKodZakazky(Zapujcka data)
        {
            if (data.IsNew && data.Stredisko != null)
            {
                if (data.Cislo.ToString()?.Length > 4)
                {
                    var kod0 = data.Cislo.ToString();
                    // If the code occurs more than once, only the parts before and after its first
                    // occurrence are kept in Kod.
                    var kod = kod0.Split(new string[] { data.Stredisko.Kod }, StringSplitOptions.None);
                    if (kod.Length > 1)
                    {
                        data.Kod = kod[0] + "-" + data.Stredisko.Kod + "-" + kod[1];
                    }
                    else
                    {
                        data.Kod = kod0;
                    }
                }
            }
        }


        /// <summary>
        /// The DodaciList takes the job's subject, Cenik and texts, and the job is marked Uzavreno.
        /// Lines created earlier for this job are deleted first, so running again rebuilds them
        /// instead of adding to them. Material, work and travel are then summed into lines that
        /// have Mnozstvi and CenaVynos set to 0, so only CastkaVynos carries the amount.
        /// </summary>
        public virtual void NactiDLzeServisniZakazky(ServisniZakazka zakazka, DodaciList DL)
        {
            DL.Subjekt = zakazka.Odberatel;
            DL.Zakazka = zakazka;
            DL.Cenik = zakazka.Cenik;
            DL.Zapati = zakazka.Poznamka;
            DL.Zahlavi = zakazka.Popis;
            zakazka.Uzavreno = true;
            var vydejka = zakazka.Vydejka;
            DruhPohybuMaterialu druhPohybu = null;
            var kodDP = SupervisorKlasikCore.Nastaveni?.KodDPnaDLvyuctovaniservis;
            if (!string.IsNullOrWhiteSpace(kodDP))
            {
                // The movement kind comes from the settings code. When the code is blank or
                // unknown, druhPohybu stays null and DP on the lines is left untouched.
                druhPohybu = DL.Session.Query<DruhPohybuMaterialu>().FirstOrDefault(x => x.Kod == kodDP);
            }

            foreach (var x in DL.PohybyProduktu.Where(x => x.Zakazka != null && x.Zakazka.Oid == zakazka.Oid).ToList())
            {
                x.Delete();
            }

            if (vydejka != null)
            {
                var kodMaterial = SupervisorKlasikCore.Nastaveni?.KodProduktuServisMaterial;
                if (string.IsNullOrWhiteSpace(kodMaterial))
                {
                    // "SERMAT" is used as the material product code when the setting is blank. If
                    // no Produkt has that code, polMaterialDefault is null.
                    kodMaterial = "SERMAT";
                }


                vydejka.DL = DL;
                var polMaterialDefault = zakazka.Session.Query<Produkt>().FirstOrDefault(x => x.Kod == kodMaterial);

                // Only movements with both AnoNe1 and AnoNe2 false are billed. The group key is
                // the product's MS.ProduktServis, or the default material product when it is
                // missing, together with the VAT rate kind. Notes are joined with a leading
                // separator, so "A" and "B" give ", A, B". For example, two movements of 100 and
                // 50 with no ProduktServis and the same rate kind produce a single default-product
                // line of 150.
                foreach (var item in vydejka.PohybyProduktu.Where(x => x.AnoNe1 == false && x.AnoNe2 == false)
                                                           .OrderBy(x => x.Produkt.Kod)
                                                           .GroupBy(x => new { produkt = x.Produkt.MS.ProduktServis == null ? polMaterialDefault : x.Produkt.MS.ProduktServis, druhSazbyDPH = x.Produkt.DruhSazbyDPH })
                                                           .Select(x => new { produkt = x.Key.produkt, druhSazbyDPH = x.Key.druhSazbyDPH, poznamka = x.Where(y => !string.IsNullOrWhiteSpace(y.Poznamka)).Aggregate("", (a, b) => a + ", " + b.Poznamka), castka = x.Sum(y => y.CastkaVynos) }))
                {
                    var polOut = new PohybProduktu(zakazka.Session);
                    DL.PohybyProduktu.Add(polOut);
                    if (druhPohybu != null)
                    {
                        polOut.DP = druhPohybu;
                    }
                    polOut.Zakazka = zakazka;
                    polOut.Produkt = item.produkt;
                    polOut.Text1 = item.produkt.Nazev;
                    // The VAT group chosen is one valid on DL.DUZP, offered for sale, with the
                    // same rate kind, not reverse charge and with MistoPlneni 0 or 1. The most
                    // recent PlatnaOd wins, and the result is null when nothing qualifies.
                    polOut.SkupinaDPH = DL.Session.Query<SkupinaDPH>().Where(x => x.PlatnaOd <= DL.DUZP && x.PlatnaDo >= DL.DUZP && x.NabizetProProdej && ((int)x.DruhSazby == (int)item.druhSazbyDPH) && x.JePrenesenaDanovaPovinnost == false && ((int)x.MistoPlneni == 1 || (int)x.MistoPlneni == 0)).OrderByDescending(x => x.PlatnaOd).FirstOrDefault();
                    polOut.Poznamka = item.poznamka;
                    polOut.Mnozstvi = 0;
                    polOut.CenaVynos = 0;
                    polOut.CastkaVynos = item.castka;
                }
            }

            // Work records whose Prace has a Produkt are summed per product and rate kind. An
            // existing line of this job with the same product is reused, by product alone, and its
            // CastkaVynos is increased. A product already billed as material therefore grows that
            // line, and its SkupinaDPH follows the last group processed.
            foreach (var item in zakazka.SkutecnostPrace.Where(x => x.Prace?.Produkt != null && x.AnoNe1 == false && x.AnoNe2 == false).GroupBy(x => new { produkt = x.Prace.Produkt, druhSazbyDPH = x.Prace.Produkt.DruhSazbyDPH }).Select(x => new { produkt = x.Key.produkt, druhSazbyDPH = x.Key.druhSazbyDPH, castka = x.Sum(y => y.CastkaVynos) }).OrderBy(x => x.produkt.MS.SystemovyDruhProduktu))
            {
                var polOut = DL.PohybyProduktu.FirstOrDefault(x => x.Zakazka != null && x.Zakazka.Oid == zakazka.Oid && x.Produkt.Oid == item.produkt.Oid);
                if (polOut == null)
                {
                    polOut = new PohybProduktu(zakazka.Session);
                    // A new line is attached through its Doklad property rather than added to the
                    // collection as in the material loop.
                    polOut.Doklad = DL;
                }
                if (druhPohybu != null)
                {
                    polOut.DP = druhPohybu;
                }
                polOut.Zakazka = zakazka;
                polOut.Produkt = item.produkt;
                polOut.Text1 = item.produkt.Nazev;
                polOut.SkupinaDPH = DL.Session.Query<SkupinaDPH>().Where(x => x.PlatnaOd <= DL.DUZP && x.PlatnaDo >= DL.DUZP && x.NabizetProProdej && ((int)x.DruhSazby == (int)item.druhSazbyDPH) && x.JePrenesenaDanovaPovinnost == false && ((int)x.MistoPlneni == 1 || (int)x.MistoPlneni == 0)).OrderByDescending(x => x.PlatnaOd).FirstOrDefault();
                polOut.Mnozstvi = 0;
                polOut.CenaVynos = 0;
                polOut.CastkaVynos += item.castka;            //mohlo by se stat, ze jeden produkt (prace) je zaroven i v jinem zpusobu DPH
            }

            // The travel line is grouped by the VAT rate kind of the travel product.
            foreach (var item in zakazka.SkutecnostPrace.Where(x => x.Prace?.ProduktCestovne != null && x.AnoNe1 == false && x.AnoNe2 == false).GroupBy(x => new { produkt = x.Prace.ProduktCestovne, druhSazbyDPH = x.Prace.ProduktCestovne.DruhSazbyDPH }).Select(x => new { produkt = x.Key.produkt, druhSazbyDPH = x.Key.druhSazbyDPH, castka = x.Sum(y => y.CestovneCastkaKc) }))
            {
                var polOut = DL.PohybyProduktu.FirstOrDefault(x => x.Zakazka != null && x.Zakazka.Oid == zakazka.Oid && x.Produkt.Oid == item.produkt.Oid);
                if (polOut == null)
                {
                    polOut = new PohybProduktu(zakazka.Session);
                    polOut.Doklad = DL;
                }
                if (druhPohybu != null)
                {
                    polOut.DP = druhPohybu;
                }
                polOut.Zakazka = zakazka;
                polOut.Produkt = item.produkt;
                polOut.Text1 = item.produkt.Nazev;
                polOut.SkupinaDPH = DL.Session.Query<SkupinaDPH>().Where(x => x.PlatnaOd <= DL.DUZP && x.PlatnaDo >= DL.DUZP && x.NabizetProProdej && ((int)x.DruhSazby == (int)item.druhSazbyDPH) && x.JePrenesenaDanovaPovinnost == false && ((int)x.MistoPlneni == 1 || (int)x.MistoPlneni == 0)).OrderByDescending(x => x.PlatnaOd).FirstOrDefault();
                polOut.Mnozstvi = 0;
                polOut.CenaVynos = 0;
                polOut.CastkaVynos += item.castka;          //mohlo by se stat, ze jeden produkt (prace) je zaroven i v jinem zpusobu DPH
            }

        }

        /// <summary>
        /// Returns true only when no error text was produced. A read-only data space or a job
        /// without a Vydejka, including a null job, returns false without touching the invoice. A
        /// failed ZablokujKOprave also returns false, although the recalculation and the
        /// FakturaZarucniOpravy link below still run because a Vydejka exists.
        /// </summary>
        public virtual bool NactiZarucniServis(FakturaVystavena faktura, ServisniZakazka zakazka)
        {
            var errorstring = "";
            if (faktura.DatovyProstor.ReadOnly)
            {
                errorstring = "Faktura není ve stavu editace";
            }
            else
            {
                var vydejka = zakazka?.Vydejka;
                if (vydejka != null)
                {
                    if (!vydejka.ZablokujKOprave())
                    {
                        errorstring = "Nejde zablokovat výdejka " + vydejka.ThisString;
                    }
                    else
                    {
                        // The invoice subject comes from the external service's PravniSubjekt.
                        // Lines already linked to this job are deleted first, so running again
                        // replaces them.
                        faktura.Subjekt = zakazka.ExterniServis?.PravniSubjekt;
                        faktura.Zakazka = zakazka;
                        foreach (var item in faktura.Radky.Where(x => x.Zakazka != null && x.Zakazka.Oid == zakazka.Oid).ToList())
                        {
                            item.Delete();
                        }
                        // Movements flagged with AnoNe1 are copied in CisloRadku order, priced at
                        // the product's PosledniNakupCena, or 0 when the movement has no product.
                        foreach (var item in vydejka.PohybyProduktu.Where(x => x.AnoNe1 == true).OrderBy(x => x.CisloRadku))
                        {
                            var faktitem = new RadekFakturyVystavene(faktura.Session);
                            faktura.Radky.Add(faktitem);
                            faktitem.Produkt = item.Produkt;
                            faktitem.Text = item.Text1;
                            faktitem.Text2 = item.Text2;
                            faktitem.Mnozstvi = item.Mnozstvi;
                            faktitem.Cena = item.Produkt?.PosledniNakupCena ?? 0;
                            faktitem.Poznamka = item.Poznamka;
                            faktitem.Stredisko = item.Stredisko;
                            faktitem.Cinnost = item.Cinnost;
                            faktitem.Zakazka = item.Zakazka;
                        }
                        // Work records are read through the invoice's session by job Oid rather
                        // than through the job's collection. Each new line is attached by setting
                        // its Faktura property.
                        foreach (var item in faktura.Session.Query<PohybPrace>().Where(x => x.Zakazka != null && x.Zakazka.Oid == zakazka.Oid && x.Prace != null && x.AnoNe1 == true))
                        {
                            var faktitem = new RadekFakturyVystavene(faktura.Session)
                            {
                                Faktura = faktura,
                                Zakazka = zakazka
                            };
                            faktitem.Produkt = item.Prace.Produkt;
                            // Work not billed by the hour becomes one unit priced at its revenue
                            // plus travel, so 800 plus 200 gives quantity 1 with Cena and Castka
                            // both 1000. Otherwise the line bills Hodin at CenaVynos, for example
                            // 3 hours at 500.
                            if (item.Prace.NeuctovatHodinove)
                            {
                                faktitem.Mnozstvi = 1;
                                faktitem.Castka = faktitem.Cena = item.CastkaVynos + item.CestovneCastkaKc;
                            }
                            else
                            {
                                faktitem.Mnozstvi = item.Hodin;
                                faktitem.Cena = item.CenaVynos;
                            }
                        }
                    }
                    faktura.PrepoctiDoklad();
                    zakazka.FakturaZarucniOpravy = faktura;
                }
                else
                {
                    errorstring = "Zakázka nemá výdejku";
                }
            }
            if (string.IsNullOrWhiteSpace(errorstring))
                return true;
            return false;
        }
        public override void NastavHodnotyPodleSablony(ServisniZakazka data)
        {
            if (!(data.Sablona is SablonaServisniZakazka sablonaSK))
                return;
        }
    }
}
