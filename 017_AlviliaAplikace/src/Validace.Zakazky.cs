/*
 * Business rules and display metadata for orders (Zakazka) and their contracts, tied to the data
 * types through AXProxy attributes. ValidaceSmluvZakazek numbers new contract amendments and
 * refreshes the order from its contracts. ZakazkaValidaceBase<T> reacts in OnChanged to single
 * property changes on an order: it fills defaults, copies addresses, contacts and offer data,
 * renumbers sibling sub-orders and syncs tasks on deletion. The metadata classes pick the display
 * mask, the allowed concrete order types and a state colour image, and PravaKZakazkam decides per
 * property whether the current user gets write, read or no access.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(SmlouvaZakazky))]
    public class ValidaceSmluvZakazek : Validace<SmlouvaZakazky>
    {
        public ValidaceSmluvZakazek(AXSpace dataSpace) : base(dataSpace) { }

        public override void OnChanged(SmlouvaZakazky data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // Při změně Zakázky u nového záznamu - automatické generování čísla dodatku
            if (e.IsPropertyChanged(nameof(SmlouvaZakazky.Zakazka)) && data.IsNew && data.Zakazka != null)
            {
                // Takes the contract with the highest amendment number, treating null as 0. For
                // example, amendments 0 and 2 give 2, so the new record gets 3. With an empty
                // collection nothing is set.
                SmlouvaZakazky poslednidodatek = data.Zakazka.Smlouvy.OrderByDescending(x => x.DodatekCislo ?? 0).FirstOrDefault();

                if (poslednidodatek != null)
                {
                    data.DodatekCislo = (poslednidodatek.DodatekCislo ?? 0) + 1;
                }
            }

            if (e.Reason == IAXObjectChangedReasonEnum.ContainerAfterMarkChanged)
            {
                // After each marked change the owning order reloads its contract data. The call is
                // skipped when the contract has no order.
                data.Zakazka?.NactiSmlouvuZeSmluv();
            }


        }

        /// <summary>
        /// Names of the contract properties handed to the Validace base as the ones this validator
        /// covers.
        /// </summary>
        public override Collection<string> PropertiesToValidate => new Collection<string>() { nameof(SmlouvaZakazky.DodatekCislo), nameof(SmlouvaZakazky.DatumPlanUkonceni), nameof(SmlouvaZakazky.DatumPlanZahajeni), nameof(SmlouvaZakazky.SmlCislo), nameof(SmlouvaZakazky.SmluvniCena) };

    }

    [AXProxy(typeof(Zakazka))]
    public class ZakazkaMetadataBase<T> : Metadata<T> where T : Zakazka
    {

        public override string GetShortDisplayMember(string propertyName)
        {
            return base.GetShortDisplayMember(propertyName);
        }

        public override string GetMask(string propertyName = null, object data = null)
        {
            // With the KodZakazkyJakoCislo setting on, the object-level mask (no property name) is
            // the Cislo member, so orders display by number alone.
            if (propertyName == null && SupervisorKlasikCore.Nastaveni.KodZakazkyJakoCislo)

                return nameof(Zakazka.Cislo);
            return base.GetMask(propertyName, data);
        }
        public override IList<Type> GetAssignableDataTypes(string propertyName = null)
        {
            // Base list of concrete order types that can be assigned. The service and sales
            // metadata classes below narrow it to one type each.
            return new List<Type> { typeof(ObchodniZakazka), typeof(ServisniZakazka), typeof(VyrobniZakazka) };
        }
        public override string GetImageName(string propertyName = null, IAXDataDescription data = null)
        {
            // Applies to any property path containing "Stav". It reads the state's colour as an
            // int, so Barva 3 gives the image name "color3". With no colour, the base image is
            // used.
            if (propertyName != null && data != null && propertyName.Contains(nameof(Zakazka.Stav)))
            {
                string memberName = "Stav.Barva";
                int? v = data.GetValue<int?>(memberName, default, false);
                if (v != null)
                {
                    return $"color{v}";
                }
            }
            return base.GetImageName(propertyName, data);
        }

    }

    [AXProxy(typeof(Zakazka))]
    public class ZakazkaMetadata : ZakazkaMetadataBase<Zakazka>
    {

    }

    [AXProxy(typeof(ServisniZakazka))]
    public class ServisniZakazkaMetadata : ZakazkaMetadataBase<ServisniZakazka>
    {
        public override IList<Type> GetAssignableDataTypes(string propertyName = null)
        {
            return new List<Type> { typeof(ServisniZakazka) };
        }
    }

    [AXProxy(typeof(ObchodniZakazka))]
    public class ObchodniZakazkaMetadata : ZakazkaMetadataBase<ObchodniZakazka>
    {
        public override IList<Type> GetAssignableDataTypes(string propertyName = null)
        {
            return new List<Type> { typeof(ObchodniZakazka) };
        }
    }

    [AXProxy(typeof(Zakazka))]
    public class PravaKZakazkam : PravaKBlokovanemuCisluDokladu
    {

        public PravaKZakazkam(AXSpace dataSpace) : base(dataSpace)
        {
        }

        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {


            // These five cost and hour fields are checked before the admin test, so they stay
            // read-only for everyone, admins included.
            if (propertyName == nameof(Zakazka.CenaKalkulacePrace)
                || propertyName == nameof(Zakazka.CenaKalkulaceSluzby)
                || propertyName == "HodinPlan"
                || propertyName == "HodinSkutecnost"
                || propertyName == nameof(Zakazka.CenaSkutecnostNaklad))
            {
                return RightEnum.Read;
            }

            if (Uzivatel.PrihlasenehyUzivatel.IsAdmin)
            {
                // Admins get write on every other property, so the plan and name limits below
                // apply to other users only.
                return RightEnum.Write;
            }
            // Bez nároku na zobrazení plánu
            if (data is Zakazka)
            {
                var z = (Zakazka)data;
                if (propertyName == "CenaPlan")
                    return RightEnum.NoAccess;

                // A sub-order takes its name from its parent, so neither its handler nor anyone
                // else may rename it.
                if (propertyName == nameof(Zakazka.Nazev) && z.Parent != null)
                    return RightEnum.Read;
            }


            // Any property not caught above is writable, including those on data that is not a
            // Zakazka.
            return RightEnum.Write;
        }


    }
    [AXProxy(typeof(Zakazka))]
    public class ZakazkaValidace : ZakazkaValidaceBase<Zakazka>
    {
        /// <summary>
        /// Binds the shared order validation to Zakazka itself.
        /// </summary>
        public ZakazkaValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }
    }
    public class ZakazkaValidaceBase<T> : Validace<T> where T : Zakazka
    {
        public static bool AutomatickyGenerovatCislo = false;
        public ZakazkaValidaceBase(AXSpace dataSpace) : base(dataSpace)
        {
        }

        protected void zkopirujAdresu(Zakazka data, PostovniAdresa adresaSidlo)
        {
            // Creates the site address when it is missing, so the copy below always has a target.
            if (data.ProvozovnaAdresa == null)
                data.ProvozovnaAdresa = new PostovniAdresa(data.Session);
            if (adresaSidlo != null)
            {
                data.ProvozovnaAdresa.Ulice = adresaSidlo.Ulice;
                data.ProvozovnaAdresa.Obec = adresaSidlo.Obec;
                data.ProvozovnaAdresa.PSC = adresaSidlo.PSC;
                data.ProvozovnaAdresa.Zeme = adresaSidlo.Zeme;
                data.ProvozovnaAdresa.Adresa_textem = adresaSidlo.Adresa_textem;
            }
            else
            {
                // With no source address, the site address is blanked: strings become empty and
                // the country becomes null.
                data.ProvozovnaAdresa.Ulice = "";
                data.ProvozovnaAdresa.Obec = "";
                data.ProvozovnaAdresa.PSC = "";
                data.ProvozovnaAdresa.Zeme = null;
                data.ProvozovnaAdresa.Adresa_textem = "";

            }

        }

        public override async void AfterSaved(T data, IEnumerable<IAXObject> allObjectsInTransaction)
        {
            base.AfterSaved(data, allObjectsInTransaction);

        }
        public virtual string DejKodZakazky(Zakazka data)
        {
            // Builds the order code: the number alone under KodZakazkyJakoCislo, otherwise series
            // prefix plus number. For example, series "ZK" with Cislo 15 gives "ZK15". A null
            // series adds nothing, giving "15".
            if (SupervisorKlasikCore.Nastaveni.KodZakazkyJakoCislo)
                return data.Cislo.ToString();
            else return data.Rada?.Rada + data.Cislo.ToString();
        }


        public override void OnChanged(T data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // ValidaceEmailu decides per change whether the address needs trimming. Only then is
            // the trimmed value written back.
            if (ValidaceEmailu.MaOrezat(e, nameof(Zakazka.KontaktniEmail)))
            {
                data.KontaktniEmail = ValidaceEmailu.Orez(data.KontaktniEmail);
            }

            if (ValidaceEmailu.MaOrezat(e, nameof(Zakazka.EmailZastupceOdberatele)))
            {
                data.EmailZastupceOdberatele = ValidaceEmailu.Orez(data.EmailZastupceOdberatele);
            }


            // Defaults for a brand-new order: start today, the logged-in user handles it and is
            // listed first among its users, and the state is the one with Poradi 1. The state is
            // null if no such state exists. The client link is set only when the user has a
            // subject.
            if (data.IsNew && e.Reason == IAXObjectChangedReasonEnum.ContainerBeforeNew)
            {
                data.DatumZahajeniPlan = DateTime.Now;
                if (Uzivatel.DejPrihlasenehoUzivatele(null).Subjekt != null)
                    data.Zadavatel = Uzivatel.DejPrihlasenehoUzivatele(data.Session).Subjekt.VychoziVazba;
                data.Vyrizuje = Uzivatel.DejPrihlasenehoUzivatele(data.Session);
                data.Uzivatele.Add(new UzivatelZakazky(data.Session) { Uzivatel = data.Vyrizuje, Poradi = 0 });

                data.Stav = data.Session.Query<StavZakazky>().FirstOrDefault(x => x.Poradi == 1);
            }

            if (e.BecomeEditable)
                data.DatovyProstor.PridejValidacniLogiku(typeof(PozadavekNaPraci));

            // Renumbers siblings around the order's new position, walking them in Poradi order
            // with a counter from 1. For example, with the moved order at 2 and siblings A1, B2,
            // C3: A stays 1, B becomes 3 and C becomes 4. The second test reads the value the
            // first may just have set.
            if (e.Reason == IAXObjectChangedReasonEnum.ContainerAfterMarkChanged && e.PropertyName == nameof(Zakazka.Poradi) && data.Parent != null)
            {
                int poradi = 1;
                foreach (var child in data.Parent.Children.OrderBy(x => x.Poradi))
                {
                    if (child == data) continue;
                    if (child.Poradi < data.Poradi)
                        child.Poradi = poradi;
                    if (child.Poradi >= data.Poradi)
                        child.Poradi = poradi + 1;
                    poradi++;
                }
            }
            if (e.PropertyName == nameof(Zakazka.DodaciAdresaShodna))
            {
                if (e.NewValue is bool v)
                {
                    // True copies the customer's registered address, or clears the site address if
                    // there is no customer. False always clears it.
                    zkopirujAdresu(data, v ? data.Odberatel?.Sidlo : null);
                }
            }

            if (e.PropertyName == nameof(Zakazka.ProvozovnaAdresa2))
            {
                // Choosing a site address copies it into ProvozovnaAdresa. A null or non-address
                // value clears the fields instead.
                zkopirujAdresu(data, e.NewValue as PostovniAdresa);
            }

            if (e.Reason == IAXObjectChangedReasonEnum.ContainerAfterMarkChanged && e.PropertyName == nameof(Zakazka.Rada))
            {
                // A newly chosen series brings its default template. That template change then
                // runs NastavHodnotyPodleSablony through the Sablona branch below.
                if (data.Rada != null)
                    data.Sablona = data.Rada.SablonaDefault;
            }

            if (e.IsPropertyChanged(nameof(Zakazka.Cislo), nameof(Zakazka.Rada)))
            {
                // The code is filled only while empty and once both a positive number and a series
                // exist, so a code typed by hand is never overwritten.
                if (string.IsNullOrWhiteSpace(data.Kod) && data.Cislo > 0 && data.Rada != null)
                    data.Kod = DejKodZakazky(data);
            }

            if (e.Reason == IAXObjectChangedReasonEnum.ContainerAfterMarkChanged && e.PropertyName == nameof(Zakazka.Vyrizuje))
            {
                // When the handler changes and the old handler is the only listed user, that
                // user's entry is deleted. The new handler is then always added with Poradi 0.
                if (e.OldValue is Uzivatel u)
                {
                    if (u != data.Vyrizuje && data.Uzivatele.Count == 1)
                    {
                        data.Uzivatele.FirstOrDefault(x => x.Uzivatel?.Oid == u.Oid)?.Delete();
                    }
                }
                data.Uzivatele.Add(new UzivatelZakazky(data.Session) { Uzivatel = data.Vyrizuje, Poradi = 0 });



            }


            if (e.Reason == IAXObjectChangedReasonEnum.ContainerAfterMarkChanged && e.PropertyName == nameof(Zakazka.Odberatel))
            {
                if (data.Odberatel != null)
                    data.NazevOdberatele = data.Odberatel.ThisString;
            }

            if (e.Reason == IAXObjectChangedReasonEnum.ContainerAfterMarkChanged && e.PropertyName == nameof(Zakazka.KontaktniOsoba))
            {
                if (data.KontaktniOsoba != null)
                {

                    // Loads phone and email for the contact person in the context of the customer.
                    // Item1 goes to the phone and Item2 to the email.
                    var kont = KontaktniUdajeOsoby.Nacti(data.KontaktniOsoba, data.Odberatel);
                    data.JmenoKontaktniOsoby = data.KontaktniOsoba.CeleJmeno;
                    data.KontaktniTelefon = kont.Item1;
                    data.KontaktniEmail = kont.Item2;
                }
            }


            // Zpracovat přiřazení nabídky
            if (e.PropertyName == nameof(Zakazka.Nabidka))
            {
                // This branch has no Reason filter. The previous offer is unlinked first, so at
                // most this order points back to one offer.
                var p = e.OldValue as Nabidka;
                if (p != null)
                {
                    p.Zakazka = null;
                }
                if (data.Nabidka != null)
                {
                    var n = data.Nabidka;
                    data.Odberatel = n.Subjekt?.GetDataObject(data.Session) as Subjekt;
                    // The offer's legal name becomes both the order name and the customer name.
                    // The state becomes the one named "Nabídka", or null if none is found.
                    data.Nazev = data.NazevOdberatele = n.PravniSubjektJmeno;
                    data.Stav = data.Space?.Query<StavZakazky>().Where(x => x.Nazev == "Nabídka").FirstOrDefault();
                    data.ZastupceOdberatele = n.ProvozovnaKontaktniOsoba?.Podsubjekt as Osoba;
                    // Contact fields are overwritten only when the offer has a non-blank value, so
                    // existing order contacts survive empty offer fields.
                    if (!string.IsNullOrWhiteSpace(n.ProvozovnaKontaktniEmail))
                    {
                        data.KontaktniEmail = n.ProvozovnaKontaktniEmail;
                    }
                    if (!string.IsNullOrWhiteSpace(n.ProvozovnaKontaktniTelefon))
                    {
                        data.KontaktniTelefon = n.ProvozovnaKontaktniTelefon;
                    }
                    if (!string.IsNullOrWhiteSpace(n.ProvozovnaKontaktniJmeno))
                    {
                        data.JmenoZastupceOdberatele = n.ProvozovnaKontaktniJmeno;
                    }


                    if (n.ProvozovnaAdresa != null)
                    {
                        if (data.ProvozovnaAdresa == null)
                            data.ProvozovnaAdresa = new PostovniAdresa(data.Session);
                        n.ProvozovnaAdresa.ZkopirujSe(data.ProvozovnaAdresa);
                    }
                    data.Popis = n.Popis;
                    // Links the offer back to this order, matching the unlinking of the old offer
                    // above.
                    n.Zakazka = data;
                }
            }

            if (e.Reason == IAXObjectChangedReasonEnum.ContainerAfterMarkChanged && e.PropertyName == nameof(Zakazka.Parent) && !data.IsDeleted && data.Parent != null)
            {
                // A sub-order inherits its dates, customer and, if its name is exactly "", the
                // parent's name. A parent start date of DateTime.MinValue (unset) is replaced by
                // today. A null name is not replaced.
                data.DatumZahajeniPlan = data.Parent.DatumZahajeniPlan == DateTime.MinValue ?
                    DateTime.Today : data.Parent.DatumZahajeniPlan;
                data.DatumUkonceniPlan = data.Parent.DatumUkonceniPlan;
                if (data.Nazev == "")
                    data.Nazev = data.Parent.Nazev;
                data.Odberatel = data.Parent.Odberatel;
            }

            if (e.Reason == IAXObjectChangedReasonEnum.ContainerAfterMarkChanged
                && e.PropertyName == nameof(Zakazka.Sablona) && !data.IsDeleted)
            {
                // Hook for derived validators. It is empty here, so a template change does nothing
                // unless a subclass overrides it.
                NastavHodnotyPodleSablony(data);
            }

            // When a sub-order whose state defines Splneno is deleted, every task tracking it
            // takes that Splneno value. Ukol validation is registered first, and afterwards the
            // parent's plan is recalculated.
            if (e.Reason == IAXObjectChangedReasonEnum.ContainerAfterMarkDeleted && data.Parent != null && data.Stav?.Splneno != null)
            {
                data.DatovyProstor.PridejValidacniLogiku(typeof(Ukol));
                foreach (var ukol in data.Session.Query<Ukol>().Where(x => x.ZakazkaPrubeh == data))
                {
                    if (data.Stav.Splneno.Value)
                        ukol.Splneno = true;
                    else
                        ukol.Splneno = false;
                }
                ZakazkaPlan.PrepoctiZakazku(data.Parent);
            }
        }

        /// <summary>
        /// Order properties handed to the Validace base as covered by this validator. "Pobocka" is
        /// given as a literal string rather than through nameof.
        /// </summary>
        public override Collection<string> PropertiesToValidate => new Collection<string>(){
            nameof(Zakazka.Parent), nameof(Zakazka.Sablona), "Pobocka",
            nameof(Zakazka.Odberatel), nameof(Zakazka.Cislo), nameof(Zakazka.Poradi),
            nameof(Zakazka.Zadavatel), nameof(Zakazka.Stredisko), nameof(Zakazka.Cislo), nameof(Zakazka.Rada),
            nameof(Zakazka.Nabidka), nameof(Zakazka.ProvozovnaAdresa2),nameof(Zakazka.DodaciAdresaShodna),
            nameof(Zakazka.KontaktniEmail), nameof(Zakazka.EmailZastupceOdberatele), nameof(Zakazka.KontaktniOsoba)};

        public virtual void NastavHodnotyPodleSablony(T data)
        {

        }




    }


}
