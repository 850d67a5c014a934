/*
 * Adds change handling for Reklamace on top of DokladValidace. It normalises the supplier e-mail,
 * makes sure an editable record has a DodavatelSidlo address object, and fills the supplier name,
 * address, e-mail and phone whenever Dodavatel changes. The address is copied into the existing
 * DodavatelSidlo rather than replaced, so that object must already exist for the address to be
 * filled. A Produkt change copies the product name into Text1.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace;

[AXProxy(typeof(Reklamace))]
public class ReklamaceValidace : DokladValidace<Reklamace>
{
    public ReklamaceValidace(AXSpace dataSpace) : base(dataSpace) { }

    public override Collection<string> PropertiesToValidate
    {
        get
        {
            // The base collection gets the three properties that OnChanged reacts to beyond the
            // base ones.
            var properties = base.PropertiesToValidate;
            properties.Add("Dodavatel");
            properties.Add("Produkt");
            properties.Add("DodavatelEmail");
            return properties;
        }

    }

    public override void OnChanged(Reklamace data, IAXObjectChangedEventArgs e)
    {
        base.OnChanged(data, e);
        // When ValidaceEmailu.MaOrezat accepts this event for DodavatelEmail, the value is
        // replaced by the result of ValidaceEmailu.Orez.
        if (ValidaceEmailu.MaOrezat(e, [nameof(Reklamace.DodavatelEmail)])) { data.DodavatelEmail = ValidaceEmailu.Orez(data.DodavatelEmail); }
        // A new record gets an empty address when it is opened. An existing record gets one when
        // it becomes editable outside a read-only space and still has none.
        if (e.Reason == IAXObjectChangedReasonEnum.OtviratSetNew && data.IsNew)
        {
            data.DodavatelSidlo = new PostovniAdresa(data.Session);
        }
        if (e.BecomeEditable && !data.IsNew && !DataSpace.ReadOnly && data.DodavatelSidlo == null)
        {
            data.DodavatelSidlo = new PostovniAdresa(data.Session);
        }
        if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && !data.IsDeleted)
        {
            if (e.PropertyName == "Dodavatel")
            {
                if (data.Dodavatel == null)
                {
                    // Clearing the supplier wipes DodavatelJmeno and resets the address only on a
                    // new record that had a supplier before. The second name, e-mail and phone are
                    // kept, as are all values on saved records.
                    if (data.IsNew && e.OldValue != null)
                    {
                        data.DodavatelJmeno = null;
                        if (data.DodavatelSidlo != null)
                        {
                            e.SuspendValidations();
                            data.DodavatelSidlo.Reset(true);
                            e.ResumeValidations();
                        }
                    }
                }
                else
                {
                    // A person supplier uses its SoukromaVazba, and any other supplier uses its
                    // VychoziVazba. E-mail and phone come from that link and become null when the
                    // link is missing.
                    var vw = data.Dodavatel is Osoba osoba ? osoba.SoukromaVazba : data.Dodavatel.VychoziVazba;
                    var PostAd = vw?.Sidlo;
                    string nam = "";
                    string nam2 = "";
                    // A person gives only CeleJmeno. A Pobocka gives its Firma's Nazev, its own
                    // Nazev as the second name, and its Firma's Sidlo in place of the link's
                    // address. Anything else is read as a Firma with an empty second name.
                    if (data.Dodavatel is Osoba) { nam = ((Osoba)data.Dodavatel).CeleJmeno; }
                    else if (data.Dodavatel is Pobocka) { var pob = (Pobocka)data.Dodavatel; nam = pob.Firma.Nazev; nam2 = pob.Nazev; PostAd = pob.Firma.Sidlo; }
                    else { nam = ((Firma)data.Dodavatel).Nazev; nam2 = ""; }
                    if (data.DodavatelSidlo != null)
                    {
                        if (PostAd != null)
                        {
                            data.DodavatelSidlo.Ulice = PostAd.Ulice;
                            data.DodavatelSidlo.Obec = PostAd.Obec;
                            data.DodavatelSidlo.PSC = PostAd.PSC;
                            data.DodavatelSidlo.Zeme = PostAd.Zeme;
                            data.DodavatelSidlo.Adresa_textem = PostAd.Adresa_textem;
                        }
                        else
                        {
                            // Without an address source the fields are blanked, so nothing carries
                            // over from the previous supplier.
                            data.DodavatelSidlo.Ulice = "";
                            data.DodavatelSidlo.Obec = "";
                            data.DodavatelSidlo.PSC = "";
                            data.DodavatelSidlo.Zeme = null;
                            data.DodavatelSidlo.Adresa_textem = "";
                        }
                    }
                    data.DodavatelJmeno = nam;
                    data.DodavatelJmeno2 = nam2;
                    data.DodavatelEmail = vw?.Email?.Email;
                    data.DodavatelTelefon = vw?.Telefon1?.Cislo;
                }
            }
            // Clearing Produkt leaves Text1 as it was.
            if (e.PropertyName == "Produkt" && data.Produkt != null)
            {
                data.Text1 = data.Produkt.Nazev;
            }
        }
    }
}
