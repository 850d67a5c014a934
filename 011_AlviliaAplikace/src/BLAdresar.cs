/*
 * Fills a company record from public registers and checks its VAT registration.
 * NactiZAresuPodleIca loads data by company ID through BLAdresarCore and, when sk is false and a
 * VAT number is present, continues into OverPlatceDPH. That method validates the VAT number and
 * sends it to one of two services. CZ numbers go to the domestic payer registry, and
 * ZpracujInformaceOPlatci writes that answer into the firm's message and bank accounts. Other
 * numbers go to VIES, whose result NactiAdresuZVies can later copy into the firm's name and seat
 * address. DoplneniVychoziVazbyOsob is a separate batch repair of persons who have no default
 * link.
 */
using Alvilia.Komunikace;
using Alvilia.Komunikace.core.GoogleApi;
using static Alvilia.Komunikace.Core.OvereniPlatceDPH;
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Result of one VAT check: the message for the user, the VIES answer on the non-CZ path, and
    /// whether the caller may offer to load the address.
    /// </summary>
    public sealed class OvereniPlatceDPHVysledek
    {
        public string Hlaska { get; set; }

        public VATCheckerResult Vies { get; set; }

        public bool NabidnoutNacteniAdresy { get; set; }
    }

    public static class BLAdresar
    {
        /// <summary>
        /// Returns null when the VAT check is skipped: when sk is true, when nactidph is false, or
        /// when the loaded Dic is blank.
        /// </summary>
        public static async Task<OvereniPlatceDPHVysledek> NactiZAresuPodleIca(this Firma firma, bool nactidph = true, bool sk = false)
        {
            await BLAdresarCore.NactiZAresuPodleIca(firma, sk);
            if (!sk && nactidph && !string.IsNullOrWhiteSpace(firma.Dic))
            {
                return await firma.OverPlatceDPH();
            }

            return null;
        }

        /// <summary>
        /// Throws AXValidationException rather than returning a failed result, both for a malformed
        /// number and for a VIES number that is invalid or unregistered.
        /// </summary>
        public static async Task<OvereniPlatceDPHVysledek> OverPlatceDPH(this Firma firma, bool opakovani = false, bool nactiAdresu = false)
        {
            AXSourceGuard.Require(firma, "firma pro ověření plátce DPH");

            string chyba = IdentifikacniUdajeValidation.DejChybuDic(firma.Dic);
            if (chyba != null)
            {
                throw new AXValidationException(chyba);
            }

            // The number is normalised before the prefix test, so " cz12345678" becomes
            // "CZ12345678" and the registry is then asked for "12345678".
            string overovaneDic = firma.Dic.Trim().ToUpperInvariant();
            if (overovaneDic.StartsWith("CZ"))
            {
                var iopCZ = await Alvilia.Komunikace.Core.OvereniPlatceDPH.OverPlatceDPH(overovaneDic.Substring(2));
                // The awaited call lets the firm be edited meanwhile, so the answer is applied
                // only if the firm's current Dic still matches the number that was sent.
                if (!string.Equals(overovaneDic, firma.Dic?.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    throw new AXValidationException("DIČ firmy se během ověřování změnilo. Proveďte kontrolu nového DIČ.");
                }

                firma.ZpracujInformaceOPlatci(iopCZ, out string hlaskaCZ);
                return new OvereniPlatceDPHVysledek { Hlaska = hlaskaCZ };
            }

            // On the VIES path no data is written to the firm; the caller receives the VIES result
            // and can pass it to NactiAdresuZVies.
            var vat = await BLAdresarCore.OverPlatceDPHViesAsync(firma, true);
            if (vat.Valid)
            {
                return new OvereniPlatceDPHVysledek
                {
                    Hlaska = vat.Name + " (" + vat.VatNumber + ") je registrovaný.",
                    Vies = vat,
                    NabidnoutNacteniAdresy = nactiAdresu
                };
            }

            throw new AXValidationException("DIČ " + firma.Dic + " není platné nebo není registrované v systému VIES.");
        }

        /// <summary>
        /// Logs and swallows every exception, including validation errors, and reduces the outcome
        /// to true or false.
        /// </summary>
        public static async Task<bool> ZkusOveritPlatceDPH(this Firma firma, bool opakovani = false, bool nactiAdresu = false)
        {
            try
            {
                await OverPlatceDPH(firma, opakovani, nactiAdresu);
                return true;
            }
            catch (Exception e)
            {
                SupervisorCore.LogException(e);
                return false;
            }
        }

        /// <summary>
        /// Overwrites the firm's name and each address part the geocoder returns; parts the
        /// geocoder does not return keep their old values.
        /// </summary>
        public static void NactiAdresuZVies(this Firma firma, VATCheckerResult vatResult)
        {
            firma.Nazev = vatResult.Name;
            GeocodeResult geo2 = GoogleGeocodingApi.Geocode(vatResult.Address, out List<GeocodeResult> _);

            // The seat record is created first because every component below writes into
            // firma.Sidlo.
            if (firma.VychoziVazba.Sidlo == null)
            {
                firma.VychoziVazba.CreateIfNull("Sidlo");
            }

            bool uliceZGeokodovani = false;
            if (geo2?.AddressComponents != null)
            {
                foreach (AddressComponent component in geo2.AddressComponents)
                {
                    if (component.Types.Contains("street_number"))
                    {
                        firma.Sidlo.CisloPopisne = component.LongName;
                    }

                    if (component.Types.Contains("route"))
                    {
                        firma.Sidlo.Ulice = component.LongName;
                        uliceZGeokodovani = true;
                    }

                    if (component.Types.Contains("locality"))
                    {
                        firma.Sidlo.Obec = component.LongName;
                    }

                    if (component.Types.Contains("postal_code"))
                    {
                        firma.Sidlo.PSC = component.LongName;
                    }

                    if (component.Types.Contains("country"))
                    {
                        // The country is matched case-insensitively on Zeme.Kod against the
                        // component's short name; if no code matches, Zeme becomes null.
                        firma.Sidlo.Zeme = firma.Session.Query<Zeme>().FirstOrDefault(x => x.Kod.ToLower() == component.ShortName.ToLower());
                    }
                }
            }

            // The house number is appended to a street read from geocoding, e.g. "Main" and "12" give "Main 12".
            if (uliceZGeokodovani && !string.IsNullOrWhiteSpace(firma.Sidlo.CisloPopisne))
            {
                firma.Sidlo.Ulice = firma.Sidlo.Ulice + " " + firma.Sidlo.CisloPopisne;
            }
        }

        /// <summary>
        /// Returns true only when the recorded check result is a reliable payer, and always sets
        /// hlaska to null first so that it is defined on every path.
        /// </summary>
        public static bool ZpracujInformaceOPlatci(this Firma firma, InformaceOPlatciType iop, out string hlaska)
        {
            AXSourceGuard.Require(firma, "firma pro zpracování ověření plátce DPH");
            AXSourceGuard.Require(iop, "odpověď registru plátců DPH");
            // Bank accounts are required only when the registry published accounts; otherwise ucty
            // stays null and is never touched.
            XPCollection<BankovniUcet> ucty = iop.zverejneneUcty != null
                ? AXSourceGuard.Require(firma.BankovniUcty, "bankovní účty firmy")
                : null;

            hlaska = null;
            switch (iop.nespolehlivyPlatce)
            {
                case NespolehlivyPlatceType.NE:
                    hlaska = "Plátce " + firma.ThisString + " je spolehlivý.";
                    break;
                case NespolehlivyPlatceType.ANO:
                    hlaska = "Plátce " + firma.ThisString + " NENÍ spolehlivý.";
                    break;
                case NespolehlivyPlatceType.NENALEZEN:
                    hlaska = "Plátce " + firma.ThisString + " nenalezen.";
                    break;
            }

            if (iop.zverejneneUcty != null)
            {
                // Every existing account is unflagged first, so accounts that no longer appear in
                // the registry end up marked as not published.
                foreach (BankovniUcet b in ucty)
                {
                    b.ZverejnenVRegistruPlatcuDPH = false;
                }

                foreach (StandardniUcetType su in iop.zverejneneUcty)
                {
                    string cisloUctu = su.cislo;
                    string iban = "";
                    if (!string.IsNullOrWhiteSpace(su.predcisli))
                    {
                        // A prefix is joined with a dash, so prefix "19" and number "123457" are
                        // stored as "19-123457".
                        cisloUctu = su.predcisli + "-" + cisloUctu;
                    }

                    // An existing account is matched on prefix, number and bank code; if none
                    // matches, a new account is created and added to the firm's accounts.
                    BankovniUcet bu = ucty.FirstOrDefault(x => x.PorovnejSUctem(su.predcisli, su.cislo, su.kodBanky));
                    if (bu == null)
                    {
                        bu = new BankovniUcet(firma.Session)
                        {
                            Cislo = cisloUctu,
                            KodBanky = su.kodBanky
                        };

                        ucty.Add(bu);
                    }

                    iban = bu?.CalculateIBAN(su.cislo, su.kodBanky, "CZ", su.predcisli ?? "");
                    // An IBAN the account already has is kept; the computed one fills only a blank
                    // IBAN.
                    if (string.IsNullOrWhiteSpace(bu.IBAN))
                    {
                        bu.IBAN = iban;
                    }

                    bu.ZverejnenVRegistruPlatcuDPH = true;
                }
            }

            // The result is recorded after the accounts are updated, and the return value reads
            // the firm's VysledekKontrolyDPH afterwards.
            BLAdresarCore.ZaznamenejOvereniPlatceDPH(firma, iop);
            return firma.VysledekKontrolyDPH == Firma.VysledekKontrolyDPHEnum.Spolehlivý_plátce;
        }

        [GodFunction]
        public static void DoplneniVychoziVazbyOsob()
        {
            using (DatovyProstor s = new DatovyProstor<Produkt>())
            {
                string log = "";
                // Handles only persons whose VychoziVazba is null, and saves all of them together
                // in one call after the loop.
                foreach (Osoba o in s.Query<Osoba>().Where(x => x.VychoziVazba == null))
                {
                    // The ordering puts links already marked Vychozi ('A') before the others
                    // ('N'), so an existing default link is reused when there is one.
                    VazbaOsoby vazba = s.Query<VazbaOsoby>().Where(x => x.Podsubjekt.Oid == o.Oid).OrderBy(x => x.Vychozi ? 'A' : 'N').FirstOrDefault();
                    if (vazba == null)
                    {
                        // A person with no link at all gets a new link to itself as both
                        // Nadsubjekt and Podsubjekt.
                        vazba = new VazbaOsoby(s)
                        {
                            Nadsubjekt = o,
                            Podsubjekt = o,
                        };
                    }

                    vazba.Vychozi = true;

                    o.VychoziVazba = vazba;
                }

                if (s.Save())
                {
                    log = $"OK";
                }
                else
                {
                    // On failure the dialog shows the session's exception message instead of "OK".
                    log += $"Chyba při uložení dat{Environment.NewLine}{s.Exception.Message}";
                }

                SupervisorCore.ShowDialogMessage(log);
            }
        }
    }
}
