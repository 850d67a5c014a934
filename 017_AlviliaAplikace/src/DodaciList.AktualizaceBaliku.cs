/*
 * Builds one Balikobot shipment entry per package of a delivery note and hands them all to a
 * carrier-specific client's Check call. The method returns early when there are no packages, no
 * API user name on the dispatch point, or a stored package already has a label URL. One carrier
 * branch picks the client and creates the entries with its own service code and extra fields. A
 * shared loop then adds weight, dimensions, recipient contact and address to each entry, plus cash
 * on delivery or declared value. Any exception, including the method's own invoice check, is shown
 * through SupervisorCore and not rethrown.
 */
using DevExpress.Xpo;

using Torravio.Framework;

using System.Runtime.Serialization.Json;



using DevExpress.XtraRichEdit;
using DevExpress.Data.Filtering;
using System.ServiceModel;
using System.Text.Json;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;
using DevExpress.XtraRichEdit.Services;

using Microsoft.Extensions.Primitives;
using BalikoBot;

using Torravio.Shared;
using System.Text.Json.Serialization;





namespace Alvilia.Aplikace;

public partial class DodaciList : Doklad
{
    public async Task UpdateBalikoBotPackages()
    {
        try
        {
            // The test and production user names are concatenated, so the guard passes when either
            // one is set; a null VydejniMisto yields an empty string and returns.
            if (PocetBaliku <= 0 || string.IsNullOrWhiteSpace(VydejniMisto?.BalikobotAPIUserNameTEST + VydejniMisto?.BalikobotAPIUserName)) return;
            else if (Balikobot.Any(x => x.LabelURL is not null)) return;

            // The factory is disposed when the method ends, so its clients are used only within
            // this call.
            using var balikobot = new BalikobotFactory(VydejniMisto);

            // Stays null when the carrier type matches no branch below, and then nothing is sent.
            BalikoBotClient client = null;

            var packets = new List<BalikoBotData>();

            // Only the branch matching the one TypPrepravce value runs. Each branch numbers its
            // entries from 1, so PocetBaliku 3 gives entries 1, 2 and 3. The service code falls
            // back from TypPrepravy to ZpusobDodani, then to a carrier default.
            if (ZpusobDodani.TypPrepravce == TypPrepravceEnum.GLS)
            {
                client = balikobot.GlsClient;
                for (int i = 0; i < PocetBaliku; i++)
                {
                    var j = new BalikoBotData(ThisString, i + 1, TypPrepravy?.KodBalikuUPrepravce ?? ZpusobDodani?.KodTypuPrepravy ?? "1", true);
                    // Email notification is false only when the seat country code is "pl" in any
                    // letter case; a missing country gives true.
                    j.Add("email_notification", SubjektSidlo?.Zeme?.Kod?.ToLower() != "pl");
                    packets.Add(j);
                }
            }
            if (ZpusobDodani.TypPrepravce == TypPrepravceEnum.Zásilkovna)
            {
                client = balikobot.ZasilkovnaClient;
                for (int i = 0; i < PocetBaliku; i++)
                {
                    packets.Add(new BalikoBotData(ThisString, i + 1, TypPrepravy?.KodBalikuUPrepravce ?? ZpusobDodani?.KodTypuPrepravy ?? "1", true));
                }
            }
            if (ZpusobDodani.TypPrepravce == TypPrepravceEnum.DPD)
            {
                client = balikobot.DpdClient;
                for (int i = 0; i < PocetBaliku; i++)
                {
                    packets.Add(new BalikoBotData(ThisString, i + 1, TypPrepravy?.KodBalikuUPrepravce ?? ZpusobDodani?.KodTypuPrepravy ?? "1", true));
                }
            }
            if (ZpusobDodani.TypPrepravce == TypPrepravceEnum.Česká_Pošta)
            {
                client = balikobot.CpClient;
                for (int i = 0; i < PocetBaliku; i++)
                {
                    // Česká Pošta and PPL have no literal default, so the service code passed here
                    // can be null.
                    packets.Add(new BalikoBotData(ThisString, i + 1, TypPrepravy?.KodBalikuUPrepravce ?? ZpusobDodani?.KodTypuPrepravy, true));
                }
            }
            if (ZpusobDodani.TypPrepravce == TypPrepravceEnum.PPL)
            {
                client = balikobot.PplClient;
                for (int i = 0; i < PocetBaliku; i++)
                {
                    packets.Add(new BalikoBotData(ThisString, i + 1, TypPrepravy?.KodBalikuUPrepravce ?? ZpusobDodani?.KodTypuPrepravy, true));
                }
            }
            if (ZpusobDodani.TypPrepravce == TypPrepravceEnum.Schenker)
            {
                client = balikobot.SchenkerClient;
                for (int i = 0; i < PocetBaliku; i++)
                {
                    var j = new BalikoBotData(ThisString, i + 1, TypPrepravy?.KodBalikuUPrepravce ?? ZpusobDodani?.KodTypuPrepravy ?? "43", true);
                    // Pickup is set to the next local calendar day, formatted as yyyy-MM-dd.
                    j.Add("pickup_date", DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"));
                    // Notes go through Trim(57) for Schenker and Geis, and Trim(35) for Kurier123,
                    // SDS, QDL and SPS.
                    if (!string.IsNullOrWhiteSpace(PoznamkaPrepravci)) j.Add("note_driver", PoznamkaPrepravci?.Trim(57));
                    packets.Add(j);
                }
            }
            if (ZpusobDodani.TypPrepravce == TypPrepravceEnum.Geis)
            {
                client = balikobot.GeisClient;
                for (int i = 0; i < PocetBaliku; i++)
                {
                    var j = new BalikoBotData(ThisString, i + 1, TypPrepravy?.KodBalikuUPrepravce ?? ZpusobDodani?.KodTypuPrepravy ?? "4", true);
                    // Each notification field is added only when its flag on the note is set.
                    if (SMSAvizoPrepravce) j.Add("sms_notification", true);
                    if (TelefonAvizoPrepravce) j.Add("phone_notification", true);
                    if (EmailAvizoPrepravce) j.Add("email_notification", true);
                    if (!string.IsNullOrWhiteSpace(PoznamkaPrepravci)) j.Add("note", PoznamkaPrepravci?.Trim(57));
                    packets.Add(j);
                }
            }
            if (ZpusobDodani.TypPrepravce == TypPrepravceEnum.Kurier123)
            {
                client = balikobot.Kurier123Client;
                for (int i = 0; i < PocetBaliku; i++)
                {
                    var j = new BalikoBotData(ThisString, i + 1, TypPrepravy?.KodBalikuUPrepravce ?? ZpusobDodani?.KodTypuPrepravy ?? "1", true);
                    if (!string.IsNullOrWhiteSpace(PoznamkaPrepravci)) j.Add("note", PoznamkaPrepravci?.Trim(35));
                    packets.Add(j);
                }
            }

            if (ZpusobDodani.TypPrepravce == TypPrepravceEnum.SDS)
            {
                client = balikobot.SDSClient;
                for (int i = 0; i < PocetBaliku; i++)
                {
                    var j = new BalikoBotData(ThisString, i + 1, TypPrepravy?.KodBalikuUPrepravce ?? ZpusobDodani?.KodTypuPrepravy ?? "1", true);
                    if (!string.IsNullOrWhiteSpace(PoznamkaPrepravci)) j.Add("note", PoznamkaPrepravci?.Trim(35));
                    packets.Add(j);
                }
            }

            if (ZpusobDodani.TypPrepravce == TypPrepravceEnum.QDL)
            {
                client = balikobot.QDLClient;
                for (int i = 0; i < PocetBaliku; i++)
                {
                    var j = new BalikoBotData(ThisString, i + 1, TypPrepravy?.KodBalikuUPrepravce ?? ZpusobDodani?.KodTypuPrepravy ?? "1", true);
                    if (!string.IsNullOrWhiteSpace(PoznamkaPrepravci)) j.Add("note", PoznamkaPrepravci?.Trim(35));
                    packets.Add(j);
                }
            }
            if (ZpusobDodani.TypPrepravce == TypPrepravceEnum.SPS)
            {
                client = balikobot.SPSClient;
                for (int i = 0; i < PocetBaliku; i++)
                {
                    var j = new BalikoBotData(ThisString, i + 1, TypPrepravy?.KodBalikuUPrepravce ?? ZpusobDodani?.KodTypuPrepravy ?? "1", true);
                    if (!string.IsNullOrWhiteSpace(PoznamkaPrepravci)) j.Add("note", PoznamkaPrepravci?.Trim(35));
                    packets.Add(j);
                }
            }

            // Entries are enriched in place, in the order they were created.
            if (client is not null && packets.Any())
            {
                for (int i = 0; i < packets.Count; i++)
                {
                    BalikoBotData data = packets[i];
                    data.Add("return_track", 1);
                    // Entries pair with stored package records by index. With 3 entries and 2
                    // records, the third entry gets only the note-level VahaBaliku.
                    if (i < Balikobot.Count)
                    {
                        var balik = Balikobot[i];
                        if (balik.Vaha > 0) data.AddHmotnost(Convert.ToDecimal(balik.Vaha));
                        // Dimensions are sent only when all three are positive.
                        if (balik.Sirka > 0 && balik.Delka > 0 && balik.Vyska > 0) data.AddRozmery(Convert.ToDecimal(balik.Sirka), Convert.ToDecimal(balik.Delka), Convert.ToDecimal(balik.Vyska));
                        data.Add("mu_type", balik.MJ?.Kod);
                    }
                    else if (VahaBaliku > 0)
                    {
                        data.AddHmotnost(Convert.ToDecimal(VahaBaliku));
                    }

                    // The phone number is normalised the same way for every entry. Example: "00
                    // 420 777 123 456" becomes "00420777123456" and then "+420777123456". For an
                    // SK address, "0777 123 456" keeps its last 9 digits and becomes
                    // "+421777123456".
                    var ug = ProvozovnaAdresa?.Telefon ?? ProvozovnaKontaktniTelefon;

                    if (ug != null)
                    {
                        ug = ug.Replace(" ", "");
                        if (ug.StartsWith("00") && ug.Length > 2) ug = "+" + ug.Substring(2);
                        if (!ug.StartsWith("+"))
                        {
                            if (ProvozovnaAdresa.Zeme?.Kod == "SK")
                            {
                                // Numbers without a plus sign get a country prefix: +421 for SK,
                                // +420 for every other country.
                                ug = "+421" + (ug.Length <= 9 ? ug : ug.Substring(ug.Length - 9));
                            }
                            else
                            {
                                ug = "+420" + (ug.Length <= 9 ? ug : ug.Substring(ug.Length - 9));
                            }
                        }
                    }


                    string? email = ProvozovnaKontaktniEmail?.Split(';').FirstOrDefault()?.Trim();

                    // AddDoruceni's return value replaces data. The country defaults to "CZ" when
                    // the address has none.
                    data = data.AddDoruceni(email, ug, ProvozovnaAdresa.Adresat1, ProvozovnaAdresa.Ulice, ProvozovnaAdresa.Obec, ProvozovnaAdresa.PSC, ProvozovnaAdresa.Zeme?.Kod ?? "CZ", ProvozovnaAdresa.ExterniIdProvozovny);

                    data = data.AddSafe("real_order_id", HS_Obj);

                    // Cash on delivery or declared value goes on the first entry only, except for
                    // Zásilkovna, where every entry gets it.
                    if (i == 0 || ZpusobDodani.TypPrepravce == TypPrepravceEnum.Zásilkovna)
                    {
                        if (ZpusobUhrady?.JeDobirka ?? false)
                        {
                            // If any product movement comes from a received order that has
                            // advances, COD needs an invoice with a balance item. Otherwise the
                            // exception ends the method and nothing is submitted.
                            if (PohybyProduktu.Any(x => x.Pozadavek?.Doklad is ObjednavkaDosla o && o.Zalohy.Any()))
                            {
                                if (Faktura?.PolozkaSalda is null) throw new Exception("nelze předat dopravci dodací list s dobírkou bez vystavené faktury");
                            }

                            var pol = Faktura?.PolozkaSalda;
                            // The amount is the invoice's remaining unpaid balance, else
                            // CastkaDobirky, else Castka. When it comes out as zero, the first
                            // argument gets 500 while the third still gets the zero.
                            decimal dob = pol?.CastkaZbyvaUhradit ?? CastkaDobirky ?? Castka;
                            string var = pol?.VariabilniSymbol ?? Cislo.ToString();
                            // The currency falls back from the invoice item to the note, then to
                            // the configured national currency, then to "CZK".
                            string mn = pol?.Mena?.ISOKod ?? Mena?.ISOKod ?? SupervisorKlasikCore.Nastaveni.KodNarodniMeny ?? "CZK";
                            data = data.AddDobirka(dob == default ? 500 : dob, var, dob, mn, false);
                        }
                        else
                        {
                            // The declared value is the invoice amount if positive, else the note
                            // amount if positive, else 1000. Its currency follows a similar chain,
                            // starting from the invoice.
                            data = data.AddCena(Faktura?.Castka > 0 ? Faktura.Castka : Castka > 0 ? Castka : 1000, false).AddSafe("ins_currency", Faktura?.Mena?.ISOKod ?? Mena?.ISOKod ?? SupervisorKlasikCore.Nastaveni.KodNarodniMeny ?? "CZK");
                        }
                    }
                }
                // All entries are passed together in a single call.
                await client.Check(packets.ToArray());
            }
        }
        catch (Exception ex)
        {
            // The exception is only displayed, so the caller's await completes normally even when
            // nothing was sent.
            SupervisorCore.ShowException(ex);
        }

    }
}
