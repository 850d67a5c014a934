/*
 * Sends a delivery note or received order to a carrier through the Balikobot service. With
 * dopravcecheck set it only validates the data against a chosen delivery method; otherwise it
 * creates the shipments and stores the results. The method loads the document, the delivery method
 * and the transport type, then builds one data set per parcel in a carrier-specific switch. A
 * shared loop then adds weight, dimensions, recipient, insured value and cash on delivery. Finally
 * the sets go to the carrier client's Check or Add, and the returned ids and labels are saved. The
 * result is null on success or when nothing is sent, otherwise an error text.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Torravio.Framework;
using BalikoBot;

namespace Alvilia.Aplikace
{
    public partial class DodaciList : Doklad
    {
        /// <summary>
        /// Returns null when sending succeeded or was skipped, or a message to show the user. Every
        /// exception, including ones from the carrier client, is caught below and turned into that
        /// message, so callers never see a throw.
        /// </summary>
        public static async Task<string> OdeslatDoPrepravciAsync(Doklad dl, int? dopravcecheck = null, string kodbaliku = null)
        {
            try
            {
                // Objects created for returned packages, and the final Save, go through this data
                // space. It is disposed when the method exits.
                using var jedna = new DatovyProstor<DodaciList>("balikobot");
                var check = dopravcecheck.HasValue;
                // In check mode the caller's instance is used as it is. Otherwise the document is
                // reloaded by key into this method's own session, so the edits below belong to the
                // session that is saved.
                var doklad = dl is Doklad puvodni && check ? puvodni : await jedna.Session.GetObjectByKeyAsync<Doklad>(dl.Key);

                var dodaci = doklad as DodaciList;
                // Only a delivery note carries a parcel count; any other document is sent as one
                // parcel.
                var pocetbaliku = dodaci?.PocetBaliku ?? 1;
                var ojan = doklad as ObjednavkaDosla;
                // The note for the carrier comes from the received order if the document is one,
                // otherwise from the delivery note. It is null for any other type.
                var napravce = ojan != null ? ojan.PoznamkaPrepravci : dodaci?.PoznamkaPrepravci;
                var f = dodaci?.Faktura;
                // The pickup point configures the Balikobot factory below. It comes from the
                // delivery note, or else from the warehouse of the document's template.
                var vm = dodaci?.VydejniMisto ?? doklad.Sablona.SkladHodnota?.VydejniMisto;
                TypPrepravy tp2;
                // In check mode the delivery method comes from the given key, not from the
                // document. This lets a method be tested before it is assigned.
                var zd = dopravcecheck.HasValue ? await jedna.Session.GetObjectByKeyAsync<ZpusobDodani>(dopravcecheck) : dodaci.ZpusobDodani;
                if (zd is null)
                { return ("Nelze předat přepravci zboží bez určeného způsobu dodání."); }
                // The document's own transport type is kept only if it belongs to the chosen
                // delivery method; otherwise the method's default type is used.
                tp2 = (doklad.TypPrepravy?.ZpusobDodani?.Oid == zd.Oid ? doklad.TypPrepravy : zd.VychoziTypPrepravy);
                if (kodbaliku is null)
                {
                    // A package code passed by the caller wins. Otherwise it comes from the
                    // transport type, then from the delivery method. The carrier cases below may
                    // add their own default.
                    kodbaliku = tp2?.KodBalikuUPrepravce ?? zd?.KodTypuPrepravy;
                }
                if (doklad.ZpusobUhrady == null) { return ("Nelze předat přepravci zboží bez určeného způsobu úhrady."); }
                // Both user names are joined before the whitespace test, so either the test or the
                // production account is enough. With zero parcels or no account the method returns
                // null and sends nothing.
                if (pocetbaliku > 0 && !string.IsNullOrWhiteSpace(vm?.BalikobotAPIUserNameTEST + vm?.BalikobotAPIUserName))
                {
                    // A document with any stored package that already has a label counts as sent,
                    // so nothing is sent again.
                    if (doklad.Balikobot.Any(x => x.LabelURL != null))
                    { return (null); }
                    using (var bf = new BalikobotFactory(vm))
                    {

                        // Collects one data set per parcel, or per SPS entry. Each case fills it
                        // and sets hc to the matching client. A carrier type without a case leaves
                        // hc null and the list empty.
                        var lbc = new List<BalikoBotData>();
                        IClient hc = null;
                        // Holds the SDS suffix stamp so the shared loop can append it to the order
                        // id as well.
                        string d2 = null;
                        switch (zd.TypPrepravce)
                        {
                            case TypPrepravceEnum.GLS:
                                {
                                    hc = bf.GlsClient;
                                    for (var i = 0; i < pocetbaliku; i++)
                                    {
                                        // The note joins the document's HS_Obj and the carrier
                                        // note with ": " only when both are non-empty. For example
                                        // "123" and "call first" give "123: call first", while
                                        // "123" alone stays "123".
                                        var d = new BalikoBotData(doklad.ThisString, i + 1, kodbaliku ?? "1", task: true)
                                        {
                                            { "note", (doklad.HS_Obj+(string.IsNullOrEmpty(doklad.HS_Obj) || string.IsNullOrEmpty(napravce) ? "" : ": ") +napravce)?.Trim(64) },
                                            { "email_notification", doklad.SubjektSidlo?.Zeme?.Kod?.ToLower() != "pl" }, // jen GLS a jen pro veškeré země kromě Polska
                                        };
                                        lbc.Add(d);
                                    }
                                    break;
                                }

                            case TypPrepravceEnum.Zásilkovna:
                                {
                                    hc = bf.ZasilkovnaClient;
                                    for (var i = 0; i < pocetbaliku; i++)
                                    {
                                        var d = new BalikoBotData(doklad.ThisString, i + 1, kodbaliku ?? "1", task: true);
                                        lbc.Add(d);
                                    }
                                    break;
                                }

                            case TypPrepravceEnum.DPD:
                                {
                                    hc = bf.DpdClient;
                                    for (var i = 0; i < pocetbaliku; i++)
                                    {
                                        var d = new BalikoBotData(doklad.ThisString, i + 1, kodbaliku ?? "1", task: true);
                                        lbc.Add(d);
                                    }
                                    break;
                                }

                            case TypPrepravceEnum.Česká_Pošta:
                                {
                                    hc = bf.CpClient;
                                    for (var i = 0; i < pocetbaliku; i++)
                                    {
                                        // Unlike GLS, Zásilkovna and DPD, Česká pošta and PPL get
                                        // no default code here, so a null package code is passed
                                        // on as it is.
                                        var d = new BalikoBotData(doklad.ThisString, i + 1, kodbaliku, task: true);
                                        lbc.Add(d);
                                    }
                                    break;
                                }

                            case TypPrepravceEnum.PPL:
                                {
                                    hc = bf.PplClient;
                                    for (var i = 0; i < pocetbaliku; i++)
                                    {
                                        var d = new BalikoBotData(doklad.ThisString, i + 1, kodbaliku, task: true);
                                        lbc.Add(d);
                                    }
                                    break;
                                }

                            case TypPrepravceEnum.Schenker:
                                {
                                    hc = bf.SchenkerClient;
                                    for (var i = 0; i < pocetbaliku; i++)
                                    {
                                        // Schenker falls back to code "43" when no package code
                                        // was found above.
                                        var s = kodbaliku ?? "43";
                                        var d = new BalikoBotData(doklad.ThisString, i + 1, s, task: true)
                                        {
                                            { "reference", f?.PolozkaSalda?.VariabilniSymbol ?? doklad.Cislo.ToString() },
                                        };
                                        // Orders created at 14:00 or later are booked for pickup
                                        // the next day. For example, at 15:30 the pickup date is
                                        // tomorrow's, while at 13:59 it is today's.
                                        if (DateTime.Now.Hour >= 14) d.Add("pickup_date", DateTime.Today.AddDays(1).ToString("yyyy-MM-dd")); else d.Add("pickup_date", DateTime.Today.ToString("yyyy-MM-dd"));
                                        if (!string.IsNullOrWhiteSpace(napravce))
                                        {
                                            d.Add("note_driver", napravce?.Trim(57));
                                        }
                                        lbc.Add(d);
                                    }
                                    break;
                                }


                            case TypPrepravceEnum.Geis:
                                {
                                    hc = bf.GeisClient;
                                    for (var i = 0; i < pocetbaliku; i++)
                                    {
                                        var s = kodbaliku ?? "4";
                                        var d = new BalikoBotData(doklad.ThisString, i + 1, s, task: true);
                                        // Geis notifications are taken from the delivery note's
                                        // flags, so a received order gets none.
                                        if (dodaci is not null)
                                        {
                                            if (dodaci.SMSAvizoPrepravce)
                                            {
                                                d.Add("sms_notification", true);
                                            }
                                            if (dodaci.TelefonAvizoPrepravce)
                                            {
                                                d.Add("phone_notification", true);
                                            }
                                            if (dodaci.EmailAvizoPrepravce)
                                            {
                                                d.Add("email_notification", true);
                                            }

                                        }
                                        // Geis, Kurier123, FOFR, SDS, QDL and SPS add the note
                                        // only when it is not blank. Each case passes its own
                                        // value to Trim.
                                        if (!string.IsNullOrWhiteSpace(napravce))
                                        {
                                            d.Add("note", napravce?.Trim(57));
                                        }
                                        lbc.Add(d);
                                    }
                                    break;
                                }

                            case TypPrepravceEnum.Kurier123:
                                {
                                    hc = bf.Kurier123Client;
                                    for (var i = 0; i < pocetbaliku; i++)
                                    {
                                        var s = kodbaliku ?? "1";
                                        var d = new BalikoBotData(doklad.ThisString, i + 1, s, task: true);
                                        if (!string.IsNullOrWhiteSpace(napravce))
                                        {
                                            d.Add("note", napravce?.Trim(35));
                                        }
                                        lbc.Add(d);
                                    }
                                    break;
                                }


                            case TypPrepravceEnum.FOFR:
                                {
                                    hc = bf.FOFRClient;
                                    for (var i = 0; i < pocetbaliku; i++)
                                    {
                                        var s = kodbaliku ?? "1";
                                        var d = new BalikoBotData(doklad.ThisString, i + 1, s, task: true);
                                        if (!string.IsNullOrWhiteSpace(napravce))
                                        {
                                            d.Add("note_driver", napravce?.Trim(60));
                                        }
                                        lbc.Add(d);
                                    }
                                    break;
                                }



                            case TypPrepravceEnum.SDS:
                                {
                                    hc = bf.SDSClient;
                                    // Looks for the most recent stored COMBINE record without a
                                    // package id. If there is one, its time stamp becomes a suffix
                                    // that keeps the SDS shipment id distinct from earlier ones.
                                    var bp = dodaci?.Balikobot.Where(x => x.CarrierBalikobot == Carriers.COMBINE && x.PackageID == 0).OrderByDescending(x => x.DatumZmenyStavu)?.FirstOrDefault();
                                    var dorucovaci = doklad.ThisString;
                                    if (bp != null)
                                    {
                                        // The suffix is a 17-digit stamp in yyyyMMddHHmmssfff
                                        // format, or the record's Oid when it has no date. The
                                        // shipment id becomes the document string plus "-S" and
                                        // that stamp.
                                        d2 = bp.DatumZmenyStavu?.ToString("yyyyMMddHHmmssfff") ?? bp.Oid.ToString();
                                        dorucovaci += ("-S" + d2);
                                    }
                                    for (var i = 0; i < pocetbaliku; i++)
                                    {
                                        // SDS, QDL and SPS take the code from the transport type
                                        // or delivery method, never from the kodbaliku argument.
                                        var td = tp2?.KodBalikuUPrepravce ?? zd?.KodTypuPrepravy ?? "1";
                                        var data = new BalikoBotData(dorucovaci, i + 1, td, task: true);
                                        if (!string.IsNullOrWhiteSpace(napravce))
                                        {
                                            data.Add("note", napravce?.Trim(35));
                                        }
                                        // SDS always gets fixed time windows. Pickup is today from
                                        // 07:30 to 15:00, and delivery is tomorrow from 08:00 to
                                        // 19:00, based on the current clock.
                                        data.Add("pickup_date", DateTime.Now.ToString("yyyy-MM-dd"));
                                        data.Add("pickup_time_from", "07:30");
                                        data.Add("pickup_time_to", "15:00");
                                        data.Add("delivery_date", DateTime.Now.AddDays(1).ToString("yyyy-MM-dd"));
                                        data.Add("delivery_time_from", "08:00");
                                        data.Add("delivery_time_to", "19:00");
                                        if (dodaci != null)
                                        {
                                            // v services https://doc.balikobot.cz/api/#services
                                            var mju = (i < dodaci.Balikobot.Count) ? doklad.Balikobot[i]?.MJ : null;
                                            mju ??= zd.VychoziManimulacniJednotka;
                                            if (mju?.VratitEuropalety == true)
                                            {
                                                // The EUR service counts all stored packages whose
                                                // unit returns Euro pallets, plus parcels without a
                                                // stored package when the default unit returns them,
                                                // not only this parcel; e.g. 3 such pallets give
                                                // "EUR:3" on every parcel that has one.
                                                var ic = doklad.Balikobot.Where(x => x.MJ?.VratitEuropalety ?? false).Count();
                                                if (zd.VychoziManimulacniJednotka?.VratitEuropalety == true)
                                                    ic += Math.Max(0, pocetbaliku - dodaci.Balikobot.Count);
                                                data.Add("services", "EUR:" + ic.ToString());
                                            }
                                        }


                                        lbc.Add(data);
                                    }
                                    break;
                                }

                            case TypPrepravceEnum.QDL:
                                {
                                    hc = bf.QDLClient;
                                    for (var i = 0; i < pocetbaliku; i++)
                                    {
                                        var td = tp2?.KodBalikuUPrepravce ?? zd?.KodTypuPrepravy ?? "1";
                                        var data = new BalikoBotData(doklad.ThisString, i + 1, td, task: true);
                                        if (!string.IsNullOrWhiteSpace(napravce))
                                        {
                                            data.Add("note", napravce?.Trim(35));
                                        }
                                        lbc.Add(data);
                                        data.Add("pickup_date", DateTime.Now.ToString("yyyy-MM-dd"));
                                    }
                                    break;
                                }

                            case TypPrepravceEnum.SPS:
                                {
                                    hc = bf.SPSClient;
                                    // SPS sends a single entry unless payment is cash on delivery
                                    // with a non-zero amount. A null amount does not equal 0m, so
                                    // it keeps the full count.
                                    var c = pocetbaliku;
                                    var exo = "";
                                    if (dodaci is not null)
                                    {
                                        if (doklad.ZpusobUhrady?.JeDobirka == false || dodaci.CastkaDobirky == 0m)
                                        {
                                            c = 1;
                                        }
                                    }
                                    for (var i = 0; i < c; i++)
                                    {
                                        // With several entries each gets its own id, for example
                                        // "X-1", "X-2" and "X-3" for three parcels, each with one
                                        // piece. A single entry carries the whole parcel count in
                                        // pieces_count instead.
                                        if (c > 1) exo = $"-{i + 1}"; else exo = "";
                                        var td = tp2?.KodBalikuUPrepravce ?? zd?.KodTypuPrepravy ?? "1";
                                        // SPS entries pass null where the other carriers pass the
                                        // parcel number.
                                        var data = new BalikoBotData(doklad.ThisString + exo, null, td, task: true);
                                        if (!string.IsNullOrWhiteSpace(napravce))
                                        {
                                            data.Add("note", napravce?.Trim(35));
                                        }
                                        lbc.Add(data);
                                        data.Add("pickup_date", DateTime.Now.ToString("yyyy-MM-dd"));
                                        if (c > 1) data.Add("pieces_count", 1); else data.Add("pieces_count", pocetbaliku);
                                    }
                                    break;
                                }
                        }

                        if (hc != null && lbc.Any())
                        {
                            for (var i = 0; i < lbc.Count; i++)
                            {
                                var it = lbc[i];
                                // The default weight is the note's parcel weight if positive, then
                                // the delivery method's default weight, then 1. A document that is
                                // not a delivery note therefore gets 1.
                                var v = dodaci?.VahaBaliku > 0 ? dodaci.VahaBaliku : dodaci?.ZpusobDodani?.VychoziVaha ?? (double?)1d;
                                // In check mode, SDS with package code "F" is validated with a
                                // weight of 11.
                                if (check && hc.Carrier == Carriers.SDS && kodbaliku == "F")
                                { v = 11; }
                                it.Add("return_track", 1);
                                // A stored package at the same index supplies its own weight, unit
                                // and dimensions. Its weight also replaces v for the PPL note
                                // below.
                                if (dodaci is not null && i < dodaci.Balikobot.Count)
                                {
                                    var b = doklad.Balikobot[i];
                                    if (b.Vaha > 0)
                                    {
                                        it.AddHmotnost(Convert.ToDecimal(b.Vaha));
                                        v = b.Vaha;
                                    }
                                    else if (v > 0)
                                    {
                                        it.AddHmotnost(Convert.ToDecimal(v));
                                    }
                                    // Dimensions are sent only when all three are positive.
                                    if (b.Sirka > 0 && b.Delka > 0 && b.Vyska > 0)
                                    {
                                        it.AddRozmery(Convert.ToDecimal(b.Sirka), Convert.ToDecimal(b.Delka), Convert.ToDecimal(b.Vyska));
                                    }
                                    it.Add("mu_type", b.MJ?.Kod);
                                }
                                else
                                {
                                    // Without a stored package only the default weight is sent.
                                    // The unit code comes from the transport type, then the
                                    // delivery method.
                                    if (v > 0)
                                    {
                                        it.AddHmotnost(Convert.ToDecimal(v));
                                    }
                                    it.Add("mu_type", tp2?.VychoziManimulacniJednotka?.Kod ?? zd?.VychoziManimulacniJednotka?.Kod);
                                }
                                if (SupervisorKlasikCore.JeYpsilon)
                                {
                                    if (zd.TypPrepravce == TypPrepravceEnum.PPL)
                                    {
                                        it.Add("note", $"váha {v} kg");
                                    }
                                }
                                var telefon = doklad.ProvozovnaAdresa?.Telefon ?? doklad.ProvozovnaKontaktniTelefon;
                                if (telefon != null)
                                {
                                    // Spaces are removed and a "00" prefix becomes "+". A number
                                    // still without "+" gets +421 for Slovakia, else +420, keeping
                                    // at most its last 9 characters. For example "123 456 789"
                                    // becomes "+420123456789".
                                    telefon = telefon.Replace(" ", "");
                                    if (telefon.StartsWith("00") && telefon.Length > 2) telefon = "+" + telefon[2..];
                                    if (!telefon.StartsWith("+"))
                                    {
                                        if (doklad.ProvozovnaAdresa.Zeme?.Kod == "SK") telefon = "+421" + (telefon.Length <= 9 ? telefon : telefon[^9..]);
                                        else telefon = "+420" + (telefon.Length <= 9 ? telefon : telefon[^9..]);
                                    }
                                }
                                // Only the first address of a semicolon-separated list is used,
                                // trimmed.
                                var email = doklad.ProvozovnaKontaktniEmail?.Split(';').FirstOrDefault()?.Trim();
                                it = it.AddDoruceni(email, telefon,
                                    doklad.ProvozovnaAdresa.Adresat1,
                                    doklad.ProvozovnaAdresa.Ulice,
                                    doklad.ProvozovnaAdresa.Obec,
                                    doklad.ProvozovnaAdresa.PSC,
                                    doklad.ProvozovnaAdresa.Zeme?.Kod ?? "CZ",
                                    doklad.ProvozovnaAdresa.ExterniIdProvozovny);
                                if (zd.TypPrepravce == TypPrepravceEnum.FOFR)
                                {
                                    it = it.AddSafe("rec_firm", doklad.PravniSubjektJmeno);
                                }
                                // rec_firm comes from the second address line when the delivery
                                // address differs from the seat, otherwise from the legal
                                // subject's name.
                                if (!doklad.DodaciAdresaShodna)
                                {
                                    it = it.AddSafe("rec_firm", doklad.ProvozovnaAdresa.Adresat2);
                                }
                                else
                                {
                                    it = it.AddSafe("rec_firm", doklad.PravniSubjektJmeno);
                                }
                                var v1 = doklad.HS_Obj;
                                if (zd.TypPrepravce == TypPrepravceEnum.SDS)
                                {
                                    // SDS appends the same "-S" suffix to the order id as to the
                                    // shipment id, but only if both values exist.
                                    if (!string.IsNullOrEmpty(d2) && !string.IsNullOrEmpty(v1))
                                    {
                                        v1 = v1 + ("-S" + d2);
                                    }
                                }
                                it = it.AddSafe("real_order_id", v1);
                                // The insured value is the invoice amount if positive, then the
                                // document amount if positive, then 1000. The currency falls back
                                // from the invoice to the document, to the national currency
                                // setting and finally to CZK.
                                it = it.AddCena((f?.Castka ?? 0) > 0 ? f.Castka : (doklad.Castka > 0 ? doklad.Castka : 1000), f?.PolozkaSalda?.Mena?.ISOKod ?? doklad.Mena?.ISOKod ?? SupervisorKlasikCore.Nastaveni.KodNarodniMeny ?? "CZK");
                                it = it.AddSafe("ins_currency", f?.Mena?.ISOKod ?? doklad.Mena?.ISOKod ?? SupervisorKlasikCore.Nastaveni.KodNarodniMeny ?? "CZK");
                                // Cash on delivery is attached only to the first parcel, except
                                // for Zásilkovna, where every parcel carries it. It applies when
                                // the payment method is cash on delivery or an amount is already
                                // set.
                                if (i == 0 || zd.TypPrepravce == TypPrepravceEnum.Zásilkovna)
                                {
                                    if (dodaci != null && ((doklad.ZpusobUhrady?.JeDobirka ?? false) || (dodaci.CastkaDobirky ?? 0) > 0))
                                    {
                                        var ps = f?.PolozkaSalda;
                                        // The amount is the stored one if positive, then the
                                        // unpaid rest of the invoice's ledger item, then the
                                        // rounded cash amount of the delivery note. It is written
                                        // back to the note so later parcels and the save use the
                                        // same value.
                                        var cd = (dodaci.CastkaDobirky > 0 ? dodaci.CastkaDobirky.Value : (ps != null ? ps.CastkaZbyvaUhradit : BLFaktury.ZaokrouhliCastkuHotove(dodaci.DejCastkuDobirky(), dodaci.Mena?.Kod)));
                                        dodaci.CastkaDobirky = cd;
                                        var vc = dodaci?.DejVSDobirky() ?? doklad.Cislo.ToString();
                                        var isod = ps?.Mena?.ISOKod ?? doklad.Mena?.ISOKod ?? SupervisorKlasikCore.Nastaveni.KodNarodniMeny ?? "CZK";
                                        // A zero amount is sent as 500 in the first argument,
                                        // while the real amount of 0 goes in the third.
                                        it = it.AddDobirka(cd == 0 ? 500 : cd, vc, cd, isod);
                                        if (zd.TypPrepravce == TypPrepravceEnum.FOFR)
                                        {
                                            if (check)
                                            {
                                                // In check mode FOFR uses the licence owner's first
                                                // national-currency account with both a bank code
                                                // and a number. When sending it uses the invoice's
                                                // account.
                                                var ucet = SupervisorKlasikCore.FirmaMajiteleLicence.BankovniUcty.FirstOrDefault(x => x.Mena.JeNarodniMena && !string.IsNullOrEmpty(x.KodBanky) && !string.IsNullOrEmpty(x.Cislo));
                                                it = it.AddSafe("bank_account_number", ucet?.Cislo);
                                                it = it.AddSafe("bank_code", ucet?.KodBanky);
                                            }
                                            else
                                            {
                                                it = it.AddSafe("bank_account_number", f?.BankovniUcet?.Cislo);
                                                it = it.AddSafe("bank_code", f?.BankovniUcet?.KodBanky);
                                            }
                                        }
                                    }
                                }
                                else if (i > 0 && zd.TypPrepravce == TypPrepravceEnum.SPS && dodaci != null)
                                {
                                    if (!(doklad.ZpusobUhrady?.JeDobirka ?? false) && !(dodaci.CastkaDobirky > 0))
                                    {
                                        continue;
                                    }
                                    var ps = f?.PolozkaSalda;
                                    var cd = (dodaci.CastkaDobirky > 0 ? dodaci.CastkaDobirky.Value : (ps != null ? ps.CastkaZbyvaUhradit : BLFaktury.ZaokrouhliCastkuHotove(dodaci.DejCastkuDobirky(), dodaci.Mena?.Kod)));
                                    dodaci.CastkaDobirky = cd;
                                    var vc = dodaci?.DejVSDobirky() ?? doklad.Cislo.ToString();
                                    var isod = ps?.Mena?.ISOKod ?? doklad.Mena?.ISOKod ?? SupervisorKlasikCore.Nastaveni.KodNarodniMeny ?? "CZK";
                                    it = it.AddDobirka(cd == 0 ? 500 : cd, vc, 0, isod);
                                }
                            }
                            // Check mode only validates the data with the carrier client. Its
                            // result is discarded and nothing is saved.
                            if (check)
                            {
                                await hc.Check(lbc.ToArray());
                            }
                            else
                            {
                                var ret = (await hc.Add(lbc.ToArray())).ToArray();
                                // Results are stored only for a delivery note, and only when SPS
                                // answered or the number of results equals the parcel count.
                                // Otherwise the shipment is created at the carrier but nothing is
                                // recorded here.
                                if (dodaci != null && (zd.TypPrepravce == TypPrepravceEnum.SPS || ret.Count() == pocetbaliku))
                                {
                                    for (int u = 0; u < ret.Count(); u++)
                                    {
                                        var rr = ret[u];
                                        // Tracking is suspended while a new package is created, so
                                        // the created object and its Doklad and Vaha settings are
                                        // not tracked as changes.
                                        jedna.SuspendTrackingChanges();
                                        // Result u updates the stored package with the same index.
                                        // Results beyond the stored ones get a new package bound
                                        // to the document with the note's parcel weight.
                                        var bp = u < doklad.Balikobot.Count ? doklad.Balikobot[u] : new BalikobotPackage(jedna) { Doklad = doklad, Vaha = dodaci.VahaBaliku };
                                        jedna.ResumeTrackingChanges(false);
                                        bp.CarrierBalikobot = hc.Carrier;
                                        bp.TrackURL = rr.TrackUrl;
                                        bp.PackageID = rr.PackageId;
                                        bp.LabelURL = rr.LabelUrl;
                                        bp.CarrierID = rr.CarrierId;
                                        // The first result also becomes the note's own carrier
                                        // number, tracking link and status.
                                        if (u == 0)
                                        {
                                            dodaci.CisloPrepravy = rr.CarrierId;
                                            dodaci.TrackURL = rr.TrackUrl;
                                            dodaci.StavPrepravy = "Štítky";
                                        }
                                    }
                                    // Before saving, a cash-on-delivery note gets its variable
                                    // symbol and an amount, using the same fallbacks as above but
                                    // without rounding.
                                    if (dodaci.ZpusobUhrady.JeDobirka)
                                    {
                                        dodaci.VSDobirky = dodaci.DejVSDobirky();
                                        var ps = f?.PolozkaSalda;
                                        dodaci.CastkaDobirky = (dodaci.CastkaDobirky > 0 ? dodaci.CastkaDobirky.Value : (ps != null ? ps.CastkaZbyvaUhradit : dodaci.DejCastkuDobirky()));
                                    }
                                    // Save(true) returns false on failure. The stored exception,
                                    // or a generic one, is thrown and turned into the returned
                                    // message.
                                    if (!jedna.Save(true))
                                        throw jedna.Exception ?? new Exception("nepodařilo se uložit štítky ...");
                                }
                            }
                        }
                        else if (dodaci != null)
                        {
                            if (dodaci.ZpusobUhrady.JeDobirka)
                            {
                                dodaci.VSDobirky = dodaci.DejVSDobirky();
                                var ps = f?.PolozkaSalda;
                                dodaci.CastkaDobirky = (dodaci.CastkaDobirky > 0 ? dodaci.CastkaDobirky.Value : (ps != null ? ps.CastkaZbyvaUhradit : dodaci.DejCastkuDobirky()));
                            }
                            if (!jedna.Save(true))
                                throw jedna.Exception ?? new Exception("nepodařilo se uložit štítky ...");
                        }
                        hc = null;
                    }
                }
                return (null);
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
                // Balikobot add errors are reported as all their messages, one per line, after a
                // "Balikobot: " prefix. Other errors return their own message.
                if (ex is BalikoBotAddException bba)
                {
                    return "Balikobot: " + string.Join(Environment.NewLine, bba.Errors.Select(x => x.Message));
                }
                else
                {
                    return ex.Message;
                }
            }
        }
    }
}
