/*
 * Pushes one local company (Firma) or person (Osoba) record to a remote account or contact API.
 * The task logs in with credentials from the settings, then creates the remote record when CiziOid
 * is empty and stores the returned Name as CiziOid, or updates the remote record when CiziOid is
 * set. Tabulka selects which record kind is handled; any other value does nothing and succeeds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Oid identifies the local record and Tabulka names its kind, "Firma" or "Osoba", compared
    /// exactly.
    /// </summary>
    public class DaktelaSynchronizaceParams : AXAutomatParams
    {
        public DaktelaSynchronizaceParams()
        {
        }

        public DaktelaSynchronizaceParams(int oid, string tabulka)
        {
            this.Oid = oid;
            Tabulka = tabulka;
        }
        public int Oid { get; set; }

        public string Tabulka { get; set; }

    }
    public class DaktelaSynchronizaceAutomat : AXAutomatMetadataExplicit<DaktelaSynchronizaceParams>
    {
        public DaktelaSynchronizaceAutomat()
        {
        }

        /// <summary>
        /// Returns false on failure, which is also logged as an entry truncated to 100 characters.
        /// </summary>
        protected async override Task<bool> Run(DaktelaSynchronizaceParams input)
        {
            // A missing API address, login errors, remote call errors and failed saves all end in
            // the catch block.
            try
            {
                // Settings are read on every run, so changed credentials take effect on the next
                // task.
                string Login = SupervisorKlasikCore.Nastaveni.DaktelaLogin;
                string Password = SupervisorKlasikCore.Nastaveni.DaktelaHeslo;
                string ApiUrl = SupervisorKlasikCore.Nastaveni.DaktelaApi;

                // Daktela Api
                if (String.IsNullOrEmpty(ApiUrl)) throw new Exception("Není zadaná adresa Daktela API");

                var apiClient = new DaktelaApi.DaktelaApiClient(ApiUrl);

                // Login
                await apiClient.LoginAsync(Login, Password);
                var helper = new DaktelaApi.DaktelaHelper(apiClient);

                using DatovyProstor prostor = new DatovyProstor();
                if (input.Tabulka == "Firma")
                {
                    var Firma = prostor.Session.GetObjectByKey<Firma>(input.Oid);
                    // A missing firm, or one without a name, is treated as nothing to send and
                    // reported as success.
                    if (Firma == null || String.IsNullOrEmpty(Firma.Nazev))
                    {
                        return true;
                    }
                    if (String.IsNullOrEmpty(Firma.CiziOid))
                    {
                        var res = await helper.CreateAccountAsync(new Dictionary<string, object> {
                            { "title", Firma.Nazev },
                            { "customFields", new Dictionary<string, string[]>
                                {
                                    { "ico", new[] { Firma.Ico } },
                                    { "dic", new[] { Firma.Dic } },
                                    { "psc", new[] { Firma.Sidlo?.PSC } },
                                    { "ulice", new[] { Firma.Sidlo?.Ulice } },
                                    { "mesto", new[] { Firma.Sidlo?.Obec } },
                                    { "number", new[] { Firma.VychoziTelefon1?.Cislo } },
                                    { "email", new[] { Firma.VychoziEmail?.Email } },
                                }
                            },
                        });
                        // A null response leaves CiziOid null, so a later run creates the account
                        // again.
                        Firma.CiziOid = res?.Name;
                        // Saved immediately so the remote id persists and later runs update the
                        // account instead of creating it.
                        if (!prostor.Save()) throw prostor.Exception;
                    }
                    else
                    {
                        await helper.UpdateAccountAsync(Firma.CiziOid, new Dictionary<string, object> {
                            { "title", Firma.Nazev },
                            { "customFields", new Dictionary<string, string[]>
                                {
                                    { "ico", new[] { Firma.Ico } },
                                    { "dic", new[] { Firma.Dic } },
                                    { "psc", new[] { Firma.Sidlo?.PSC } },
                                    { "ulice", new[] { Firma.Sidlo?.Ulice } },
                                    { "mesto", new[] { Firma.Sidlo?.Obec } },
                                    { "number", new[] { Firma.VychoziTelefon1?.Cislo } },
                                    { "email", new[] { Firma.VychoziEmail?.Email } },
                                }
                            },
                        });
                    }
                }

                // A separate check rather than an else branch; each value matches at most one
                // block.
                if (input.Tabulka == "Osoba")
                {
                    var Osoba = prostor.Session.GetObjectByKey<Osoba>(input.Oid);
                    string FirmaOid = null;
                    if (Osoba == null || String.IsNullOrEmpty(Osoba.Prijmeni)) {
                        return true; 
                    }
                    // A person's firm without a remote id is created first, so the contact can be
                    // linked to an existing account.
                    if (Osoba.Firma != null && Osoba.Firma.CiziOid == null)
                    {
                        var Firma = prostor.Session.GetObjectByKey<Firma>(Osoba.Firma.Oid);
                        var res = await helper.CreateAccountAsync(new Dictionary<string, object> {
                            { "title", Firma.Nazev },
                            { "customFields", new Dictionary<string, string[]>
                                {
                                    { "ico", new[] { Firma.Ico } },
                                    { "dic", new[] { Firma.Dic } },
                                    { "psc", new[] { Firma.Sidlo?.PSC } },
                                    { "ulice", new[] { Firma.Sidlo?.Ulice } },
                                    { "mesto", new[] { Firma.Sidlo?.Obec } },
                                    { "number", new[] { Firma.VychoziTelefon1?.Cislo } },
                                    { "email", new[] { Firma.VychoziEmail?.Email } },
                                }
                            },
                        });
                        // FirmaOid keeps the new id as a fallback for the contact's account field.
                        Firma.CiziOid = FirmaOid = res?.Name;
                        if (!prostor.Save()) throw prostor.Exception;
                    }
                    if (String.IsNullOrEmpty(Osoba.CiziOid))
                    {
                        var res = await helper.CreateContactAsync(new Dictionary<string, object> {
                            { "title", Osoba.CeleJmeno },
                            { "firstname", Osoba.Jmeno },
                            { "lastname", Osoba.Prijmeni },
                            { "account", Osoba.Firma?.CiziOid ?? FirmaOid },
                            { "customFields", new Dictionary<string, string[]>
                                {
                                    { "email", new[] { Osoba.VychoziEmail?.Email } },
                                    { "number", new[] { Osoba.VychoziTelefon1?.Cislo } },
                                }
                            },
                        });
                        Osoba.CiziOid = res?.Name;
                        if (!prostor.Save()) throw prostor.Exception;
                    }
                    else
                    {
                        // The update sends no title, unlike the create call.
                        await helper.UpdateContactAsync(Osoba.CiziOid, new Dictionary<string, object> {
                            { "firstname", Osoba.Jmeno },
                            { "lastname", Osoba.Prijmeni },
                            { "account", Osoba.Firma?.CiziOid ?? FirmaOid },
                            { "customFields", new Dictionary<string, string[]>
                                {
                                    { "email", new[] { Osoba.VychoziEmail?.Email } },
                                    { "number", new[] { Osoba.VychoziTelefon1?.Cislo } },
                                }
                            },
                        });
                    }

                }
            }
            catch (Exception e)
            {
                // The inner exception is preferred. A 250-character text is stored as its first
                // 100 characters.
                var msg = (e.InnerException != null) ? e.InnerException.ToString() : e.ToString();
                input.Log(msg.Length > 100 ? msg.Substring(0, 100) : msg);
                return false;
            }


            // Also reached when Tabulka matches neither kind.
            return true;
        }
    }

}
