/*
 * Sends receipts and delivery documents to the fulfillment service through FulfillmentAPI, then
 * reads the service's event log back to update those documents. Both exports load the first Eshop
 * record of type Fullfillment for its API token and warehouse. Each export checks the document,
 * builds header and item objects, posts them, and on success writes "Processing" into the
 * document's FulfillmentState member. GetEventStoreFulfillment reads events after the stored
 * LastIdEventFulfillment, resolves each event's RemoteId GUID to a document type, and hands it to
 * ZpracujDoklad, which dispatches to receipt or delivery-note processing. Failures are logged and
 * returned or shown as Czech text rather than rethrown.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Alvilia.Komunikace.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using static Alvilia.Komunikace.Core.FulfillmentAPI;

namespace Alvilia.Aplikace
{
    public static class KomunikaceFulfillment
    {

        /// <summary>
        /// Shows the message in a dialog and returns the same text, so a validation branch can
        /// report and exit in one statement.
        /// </summary>
        public static string ShowAndReturn(string message)
        {
            SupervisorCore.ShowDialogMessage(message);
            return message;
        }

        /// <summary>
        /// Exports receipt oid as a receiving order. It checks the fulfillment e-shop and token,
        /// then locks the receipt and fills in a missing warehouse. It copies quantities into
        /// Pozadovano and saves before posting, so those edits persist even when the API call later
        /// fails. The method returns the response body on success and Czech error text on any
        /// failure. Exceptions are logged and returned as "Chyba: " plus the full exception text.
        /// </summary>
        public static async Task<string> ExportPrijemAsync(int oid)
        {
            try
            {
                using (Session session = SupervisorCore.GetSession())
                {
                    string token = string.Empty;
                    Eshop eshop = session.Query<Eshop>()
                                .Where(x => x.Typ == EshopyEnum.Fullfillment)
                                .FirstOrDefault();
                    if (eshop == null)
                    {
                        return ShowAndReturn("Nenalezen e-shop typu Fulfillment");
                    }
                    token = eshop.Token;
                    // Warehouse of the fulfillment e-shop, captured as an Oid so it can be loaded
                    // in the receipt's own DatovyProstor session below; null when the e-shop has
                    // no warehouse.
                    int? oidSkladu = eshop.Sklad?.Oid;


                    if (string.IsNullOrEmpty(token))
                    {
                        SupervisorCore.LogEvent("Export do Fulfillment API se nezdařil", "Nenalezen API token pro komunikaci s Fulfillment API");
                        return ShowAndReturn("Nenalezen API token pro komunikaci s Fulfillment API");

                    }

                    // An oid of 0 refers to no receipt and is rejected.
                    if (oid == 0)
                    {
                        return ShowAndReturn($"Nenalezena příjemka pro oid = {oid}");
                    }

                    // The receipt is edited in a separate DatovyProstor session, not the session
                    // used to find the e-shop. Objects assigned to it, such as the warehouse, are
                    // therefore loaded through prostor.Session.
                    using (var prostor = new DatovyProstor<Prijemka>())
                    {
                        Prijemka prijemka = prostor.Session.GetObjectByKey<Prijemka>(oid);
                        if (prijemka == null)
                        {

                            return ShowAndReturn($"Nenalezena příjemka pro oid = {oid}");
                        }

                        // When ZablokujKOprave returns false, the export stops before any field is
                        // changed or saved.
                        if (!prijemka.ZablokujKOprave())
                        {
                            return ShowAndReturn($"Nepodařilo se zablokovat příjemku {prijemka}");

                        }


                        // The e-shop's warehouse is only a fallback; a warehouse already on the
                        // receipt is kept.
                        if (prijemka.Sklad == null && oidSkladu.HasValue)
                        {
                            Sklad sklad = prostor.Session.GetObjectByKey<Sklad>(oidSkladu);
                            prijemka.Sklad = sklad;
                        }

                        if (prijemka.Sklad == null)
                        {
                            return ShowAndReturn("Příjemka nemá doplnění sklad na hlaviččce dokladu");

                        }

                        // Pozadovano is overwritten from Mnozstvi on every movement, including
                        // non-stock ones and zero quantities, not only on those sent below.
                        foreach (var pp in prijemka.PohybyProduktu)
                        {
                            pp.Pozadovano = pp.Mnozstvi;
                        }
                        
                        // Any exception thrown here is caught by the outer catch and turned into
                        // the "Chyba: " return text. When prostor.Exception is null, a generic
                        // exception with the receipt text is thrown instead.
                        if (!prostor.Save(true))
                        {
                            throw prostor.Exception ?? new Exception($"Nepodadařilo se upravit příjemku {prijemka} před exportem do Fulfillment");
                        }

                        List<ReceivingItem> radkyPrijemky;
                        // remoteId carries the receipt Guid, which later comes back in event
                        // payloads and is matched against Prijemka.Guid. warehouseId uses the
                        // warehouse's CiziOid and the delivery date is formatted as yyyy-MM-dd.
                        var hlavicka = new ReceivingHeader
                        {
                            remoteId = prijemka.Guid.ToString(),
                            remoteNumber = prijemka.Oid.ToString(),
                            warehouseId = prijemka.Sklad.CiziOid,
                            inventoryId = "d52f6096-e0c0-4d86-9075-85a3147c815c",
                            dateOfDelivery = prijemka.Datum.ToString("yyyy-MM-dd"),
                        };

                        // A null note is sent as an empty string.
                        hlavicka.note = prijemka?.Poznamka ?? "";


                        // Only stock items with a positive quantity are sent. The quantity is
                        // converted to float and cast to int, which truncates toward zero: 2.7
                        // becomes 2, and 0.4 is sent as 0 although it passed the filter.
                        radkyPrijemky = prijemka.PohybyProduktu
                        .Where(x => x.JeSkladovaPolozka && x.Mnozstvi > 0)
                        .Select(x => new ReceivingItem
                        {
                            remoteCode = x.Produkt.Kod,
                            unitPrice = x.CenaNaklad,
                            quantity = (int)Convert.ToSingle(x.Mnozstvi)
                        })
                       .ToList();


                        // The JSON is built from the header and items before the client exists;
                        // the client only receives the finished body.
                        var jsonBody = FulfillmentAPI.GenerateJsonBodyReceiving(hlavicka, radkyPrijemky);


                        var api = new FulfillmentAPI(token, "https://integration.fulfillment.cz/erp/api/");

                        // Volání POST
                        ApiResult result = await api.PostReceiving(jsonBody);

                        if (result.IsSuccess)
                        {
                            // After a successful post the receipt is marked blocked, and the state
                            // is written by member name through class metadata rather than a typed
                            // property.
                            prijemka.JeBlokovan = true;
                            prijemka.ClassInfo.GetMember("FulfillmentState")?.SetValue(prijemka, "Processing");

                            // This is the second save in the method. If it fails after a
                            // successful post, the exception reaches the outer catch and the
                            // caller gets an error text although the service already accepted the
                            // receipt.
                            if (!prostor.Save(true))
                            {
                                throw prostor.Exception ?? new Exception($"Nepodařilo se upravit příjemku {prijemka} po exportu do Fulfillment");
                            }
                            // The raw response body of the service is the success result.
                            return result.ResponseBody;
                        }
                        else
                        {
                            // The dialog shows the response body, but the returned text contains
                            // only the status code and error message.
                            SupervisorCore.ShowDialogMessage($"Chyba při exportu: {result.StatusCode} - {result.ErrorMessage}\n{result.ResponseBody}");
                            return $"Chyba při exportu: {result.StatusCode} - {result.ErrorMessage}";
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                // Every exception in the method, including the save failures thrown above, ends
                // here.
                SupervisorCore.LogException(ex);
                return "Chyba: " + ex.ToString();

            }

        }

        /// <summary>
        /// Exports a DodaciList or Vydejka as a dispatch order. A document whose FulfillmentState
        /// is already non-blank is rejected, and a successful export sets it to "Processing", so
        /// each document is posted at most once. DodaciList needs delivery and payment methods,
        /// cash on delivery needs an invoice, and Vydejka must target the fulfillment warehouse.
        /// The recipient comes from the target warehouse's subject for Vydejka and from the
        /// document for other types. Unlike ExportPrijemAsync, the session is opened outside the
        /// try block, so a failure in GetSession reaches the caller.
        /// </summary>
        public static async Task<string> ExportDodaciListAsync(int oid)
        {
            using (Session session = SupervisorCore.GetSession())
            {
                try
                {
                    string token = string.Empty;
                    Eshop eshop = session.Query<Eshop>()
                                .Where(x => x.Typ == EshopyEnum.Fullfillment)
                                .FirstOrDefault();
                    if (eshop == null)
                    {
                        
                        return ShowAndReturn("Nenalezen e-shop typu Fulfillment");

                    }
                    token = eshop.Token;


                    if (string.IsNullOrEmpty(token))
                    {
                        SupervisorCore.LogEvent("Export do Fulfillment API se nezdařil", "Nenalezen API token pro komunikaci s Fulfillment API");
                        return ShowAndReturn("Nenalezen API token pro komunikaci s Fulfillment API");

                    }


                    using (var prostor = new DatovyProstor<Doklad>())
                    {
                        var doklad = prostor.Session.GetObjectByKey<Doklad>(oid);

 
                        // The state is read through class metadata. When the member is missing or
                        // its value is not a string, fulfillmentState is null and the already-sent
                        // check passes.
                        var fulfillmentStateProperty = doklad.ClassInfo.GetMember("FulfillmentState");

                        var fulfillmentState = fulfillmentStateProperty?.GetValue(doklad) as string;

                        // Only a blank or missing state allows export; any non-blank value, such
                        // as "Processing" or an event name written by event processing, blocks it.
                        if (fulfillmentState != null && !string.IsNullOrWhiteSpace(fulfillmentState))
                        {
                            return ShowAndReturn($"Doklad {doklad.ThisString} byl již zaslán na API Fulfillment");

                        }

                        // Delivery and payment methods are required only for DodaciList; other
                        // document types skip both checks.
                        if (doklad is DodaciList dodaciList2)
                        {
                            
                            if (dodaciList2.ZpusobDodani == null)
                            {
                                 return ShowAndReturn($"Nenalezen způsob dodání k dodacímu listu {doklad?.ThisString}");

                            }

                        }
                        if(doklad is DodaciList dodaciList3)
                        {
                            if(doklad.ZpusobUhrady == null)
                            {
                                return ShowAndReturn($"Nenalezen způsob úhrady k dodacímu listu {doklad?.ThisString}");
                            }
                        }

                        // The carrier mapping is the first entry of the e-shop's
                        // ZpusobyDodaniUhrady whose delivery method has the same Oid as the
                        // document's. Its Kod becomes shipperId below.
                        var vazaZpDodUhr = eshop.ZpusobyDodaniUhrady
                            .FirstOrDefault(x => x.ZpusobDodani?.Oid == doklad.ZpusobDodani.Oid);

                        if (vazaZpDodUhr == null)
                        {
                            return ShowAndReturn($"Nenalezena vazba na dopravce Fulfillment k způsobu dodání {doklad.ZpusobDodani.ThisString}");
                        }

                        // The invoice ledger item exists only for a DodaciList with an invoice. It
                        // supplies currency, declared value and cash-on-delivery data in
                        // preference to the document's own values.
                        PolozkaSaldokonta fakturaPolozkaSaldokonta = (doklad as DodaciList)?.Faktura?.PohybSaldokonta.PolozkaSalda;

                        // Cash on delivery needs the invoice because the collected amount and
                        // payment reference are taken from its ledger item.
                        bool jeDobirka = doklad.ZpusobUhrady?.JeDobirka ?? false;
                        if (jeDobirka && fakturaPolozkaSaldokonta == null)
                        {
                            return ShowAndReturn($"Pro způsob úhrady {doklad.ZpusobUhrady.ThisString} musí existovat faktura");

                        }


                        if (doklad is Vydejka vydejka2)
                        {
                            // The target warehouse must have a subject because the recipient of a
                            // Vydejka is built from NaSklad.Subjekt.
                            if (vydejka2.NaSklad?.Subjekt == null)
                            {
                                return ShowAndReturn($"Pro výdejku je povinné vyplnit pole NaSklad se skladem s nastaveným subjektem");

                            }
                        }
                        // A Vydejka passes only when NaSklad has the same Oid as the e-shop
                        // warehouse. If both are null the Oids compare equal, but the subject
                        // check above has already rejected a null NaSklad.
                        if (doklad is Vydejka vydejkaNaSklad  && vydejkaNaSklad.NaSklad?.Oid != eshop.Sklad?.Oid)
                        {
                            
                            return ShowAndReturn("Lze exportovat jen výdejky kde pole NaSklad = sklad určený pro Fulfillmnet");

                        }
                        bool currencyExist = fakturaPolozkaSaldokonta?.ZpusobUhrady?.JeDobirka ?? false;
                        // currencyId takes the first non-null of invoice international code,
                        // invoice code, document international code and document code, lowercased.
                        // For example, an invoice currency with MezinarodniKod "EUR" yields "eur",
                        // even when the document's own currency differs.
                        OrderData hlavicka = new OrderData
                        {
                            remoteId = doklad.Guid.ToString(),
                            remoteNumber = doklad.Oid.ToString(),
                            warehouseId = eshop.Sklad.CiziOid,
                            inventoryId = "d52f6096-e0c0-4d86-9075-85a3147c815c",
                            currencyId = (fakturaPolozkaSaldokonta?.Mena?.MezinarodniKod ?? fakturaPolozkaSaldokonta?.Mena?.Kod ?? doklad.Mena?.MezinarodniKod ?? doklad.Mena?.Kod).ToLower(),

                            note = doklad.Poznamka ?? ""

                        };

                        // For Vydejka no document is passed, so the recipient uses only the
                        // warehouse subject's name, contacts and seat address, never the
                        // document's contact or pickup address fields.
                        Recipient subjektPrijemce;
                        var vydejka = doklad as Vydejka;
                        if (vydejka != null)
                        {
                            subjektPrijemce = GetSubjectPartnerType(vydejka.NaSklad.Subjekt, null);
                        }
                        else
                        {
                            subjektPrijemce = GetSubjectPartnerType(doklad.Subjekt, doklad);
                        }


                        // Payment stays null unless the payment method is cash on delivery. The
                        // amount is what remains to be paid on the invoice, and the reference is
                        // its variable symbol.
                        Payment platba = null;
                        if (jeDobirka)
                        {
                            platba = new Payment
                            {
                                amount = jeDobirka && fakturaPolozkaSaldokonta != null ? fakturaPolozkaSaldokonta.CastkaZbyvaUhradit : 0,
                                reference = jeDobirka && fakturaPolozkaSaldokonta != null ? fakturaPolozkaSaldokonta.VariabilniSymbol : ""
                            };
                        }

                        // Způsob dodání (doklad.ZpusobDodani) např: Zásilkovna, DPD, GLS atd.)
                        var delivery = new Delivery
                        {
                            shipperId = vazaZpDodUhr.Kod.ToString(),
                            pickupId = doklad?.ProvozovnaAdresa?.ExterniIdProvozovny ?? "", // id pobočky/výdejna dopravce
                            value = fakturaPolozkaSaldokonta?.CastkaPredpis ?? doklad.CastkaBezDPH
                        };

                        // Items use the same filter and int truncation as receipts: stock items
                        // with positive quantity only, 2.7 sent as 2.
                        var orderItems = doklad.PohybyProduktu
                            .Where(x => x.JeSkladovaPolozka && x.Mnozstvi > 0)
                            .Select(x => new OrderItem
                            {
                                remoteCode = x.Produkt.Kod,

                                //SKLADOVÉ POLOŽKY
                                quantity = (int)Convert.ToSingle(x.Mnozstvi)
                            })
                           .ToList();

                        // Generování JSON pro Výdejku
                        //hlavička, příjemce, platba,  doprava, zboží (pohybyProduktu - pouze skladové položky)
                        string jsonBody = FulfillmentAPI.GenerateJsonBodyDispatching(hlavicka, subjektPrijemce, platba, delivery, orderItems);                        // Vytvoření instance s tokenem
                        var api = new FulfillmentAPI(token, "https://integration.fulfillment.cz/erp/api/");

                        // Volání POST
                        ApiResult result = await api.PostDispatching(jsonBody);

                        // Setting FulfillmentState here is what makes the check at the top reject
                        // a second export of the same document.
                        if (result.IsSuccess)
                        {
                            doklad.ClassInfo.GetMember("FulfillmentState")?.SetValue(doklad, "Processing");

                            if (!prostor.Save(true))
                            {
                                throw prostor.Exception ?? new Exception($"Nepodadařilo se upravit doklad {doklad.ThisString} po exportu do Fulfillment");
                            }
                            return result.ResponseBody;
                        }
                        else
                        {
                            // As in the receipt export, the response body is shown in the dialog
                            // but left out of the returned text.
                            SupervisorCore.ShowDialogMessage($"Chyba při exportu: {result.StatusCode} - {result.ErrorMessage}\n{result.ResponseBody}");

                            return $"Chyba při exportu: {result.StatusCode} - {result.ErrorMessage}";
                        }


                    }

                }
                catch (Exception ex)
                {
                    // Exceptions from loading, validation, JSON building, the API call and the
                    // throw after a failed save all end here as "Chyba: " text.
                    SupervisorCore.LogException(ex);
                    return "Chyba: " + ex.ToString();

                }

            }

        }
        /// <summary>
        /// Builds the recipient by taking, field by field, the first non-null value in order:
        /// document contact data, then subject, then the company. The ?? operator falls through
        /// only on null, so an empty string on the document wins over a filled subject value. When
        /// doklad is given, PravniSubjektJmeno precedes even a person's first name. Surname is
        /// filled only for Osoba. Missing address parts default to "", zipcode to "0" and country
        /// to "CZ".
        /// </summary>
        private static Recipient GetSubjectPartnerType(Subjekt subjekt, Doklad doklad)
        {
            var subjektFirma = subjekt as Firma;
            var subjektOsoba = subjekt as Osoba;

            string jmenoSubjektu = doklad?.PravniSubjektJmeno ?? doklad?.ProvozovnaKontaktniJmeno ?? subjektFirma?.ThisString ?? subjektOsoba?.Jmeno ?? subjekt.ThisString ?? "";

            // For a branch, the parent company becomes the source of the company name and fallback
            // contacts, and the branch name replaces firstname regardless of the document fields
            // chosen above.
            var subjektPobocka = subjekt as Pobocka;
            if (subjektPobocka != null)
            {
                subjektFirma = subjektPobocka.Firma;
                jmenoSubjektu = subjektPobocka.Nazev ?? "";
            }

            return new Recipient
            {
                company = subjektFirma?.Nazev ?? subjekt.ThisString,
                firstname = jmenoSubjektu,
                surname = subjektOsoba?.Prijmeni ?? "",

                email = doklad?.ProvozovnaKontaktniEmail ?? subjekt.VychoziEmail?.Email ?? subjektFirma?.VychoziEmail?.Email ?? "", // defaultní hodnota pokud chybí
                phone = doklad?.ProvozovnaKontaktniTelefon ?? subjekt.VychoziTelefon1?.Cislo ?? subjektFirma?.VychoziTelefon1?.Cislo ?? subjekt.VychoziTelefon2?.Cislo ?? "", // defaultní hodnota pokud chybí

                // Adresa příjemce
                street = doklad?.ProvozovnaAdresa?.Ulice ?? subjekt.Sidlo?.Ulice ?? "",
                city = doklad?.ProvozovnaAdresa?.Obec ?? subjekt.Sidlo?.Obec ?? "",
                zipcode = doklad?.ProvozovnaAdresa?.PSC ?? subjekt.Sidlo?.PSC ?? "0",
                country = doklad?.ProvozovnaAdresa?.Zeme?.Kod ?? subjekt.Sidlo?.Zeme?.Kod ?? "CZ"
            };
        }

        /// <summary>
        /// Polls the event store for events after LastIdEventFulfillment and processes them in
        /// returned order. After each successful event the id is stored and the e-shop saved, so
        /// completed events are not read again. A failed event or an undeterminable document type
        /// stops the batch without moving the id, so that event is read again on the next run.
        /// Unknown event types are logged and skipped without stopping or moving the id. Being
        /// async void, the caller cannot await it; exceptions are logged inside.
        /// </summary>
        [GodFunction]
        public async static void GetEventStoreFulfillment()
        {
            using (Session session = SupervisorCore.GetSession())
            {
                try
                {

                    string token = string.Empty;
                    long lastId = 0;
                    Eshop eshop = session.Query<Eshop>()
                                .Where(x => x.Typ == EshopyEnum.Fullfillment)
                                .FirstOrDefault();
                    // Without an e-shop the token stays empty and reading starts from id 0.
                    if (eshop != null)
                    {
                        token = eshop.Token;
                        lastId = eshop.LastIdEventFulfillment.HasValue ? eshop.LastIdEventFulfillment.Value : 0;

                    }


                    // An empty token is only logged; execution continues to the API call with that
                    // token.
                    if (string.IsNullOrEmpty(token))
                    {
                        SupervisorCore.LogEvent("Export do Fulfillment API se nezdařil", "Nenalezen API token pro komunikaci s Fulfillment API");
                    }
                    // Vytvoření instance s tokenem
                    var api = new FulfillmentAPI(token, "https://integration.fulfillment.cz/erp/api/");

                    var result = await api.GetEventStore(lastId);

                    if (result.Data.Count > 0)
                    {
                        foreach (EventData eventData in result.Data)
                        {
                            // RemoteId is expected to be the Guid sent as remoteId during export.
                            // Guid.Parse throws on any other text, which reaches the catch and
                            // ends the batch.
                            string guid = eventData.Payload.RemoteId;
                            TypeEventEnum? typeEventEnum = GetTypeEventEnum(eventData.Type);
                            if (typeEventEnum != null)
                            {
                                // GetTypeDoklad opens its own session, so the type lookup does not
                                // use this session or see its unsaved changes.
                                Type typ = GetTypeDoklad(Guid.Parse(guid));
                                if (typ == null)
                                {
                                    string message = "Nebylo možné určit typ dokladu ke zpracování";
                                    SupervisorCore.LogEvent($"Zpracován Event logu z API Fulfillment se nezdařilo Id ={eventData.Id}, stav zpracování {message} ", $"Nezpracovaná data: {eventData}");
                                    // Returning leaves LastIdEventFulfillment at the previous
                                    // event, so this event blocks later ones until its document
                                    // type can be resolved.
                                    return;
                                }
                                var (ok, zprava) = await ZpracujDoklad(typeEventEnum.Value, typ,  Guid.Parse( guid), eventData.Payload, eventData.DateTime);

                                if (ok)
                                {
                                    // The id is saved per event, not once per batch, so progress
                                    // survives a later failure in the same batch.
                                    eshop.LastIdEventFulfillment = eventData.Id;
                                    eshop.Save();
                                    // The event is serialized only for the log entry, indented and
                                    // with null properties omitted.
                                    string jsonEventData = System.Text.Json.JsonSerializer.Serialize(eventData, new JsonSerializerOptions
                                    {
                                        WriteIndented = true,
                                        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull
                                    });
                                    SupervisorCore.LogEvent($"Zpracován Event logu z API Fulfillment Id = {eventData.Id}, stav zpracování {zprava} ", "zpracovaná data: " + jsonEventData );

                                }
                                else if (!ok)
                                {
                                      SupervisorCore.LogEvent($"Zpracován Event logu z API Fulfillment se nezdařilo Id ={eventData.Id}, stav zpracování {zprava} ", $"Nezpracovaná data: {eventData}");
                                    // A failed event ends the batch, so events after it are not
                                    // processed until it succeeds.
                                    return;

                                }

                            }
                            else
                            {
                                // This branch does not update the stored id. If a later event
                                // succeeds, the id moves past this one and it is not read again.
                                SupervisorCore.LogEvent($"Zpracování Event logu se nezdařilo Id ={eventData.Id}", "Neplatný typ události " + eventData.Type);
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex);

                }

            }
        }

        /// <summary>
        /// Parses the event type name into TypeEventEnum, returning null when parsing fails.
        /// Enum.TryParse is case-sensitive here and also accepts numeric strings, even numbers with
        /// no defined member.
        /// </summary>
        public static TypeEventEnum? GetTypeEventEnum(string eventType)
        {
            if (Enum.TryParse<TypeEventEnum>(eventType, out var typeEvent))
            {
                return typeEvent;
            }
            return null;
        }
        /// <summary>
        /// Finds the AXGUID record with this GUID and passes its DataInfo Oid to
        /// SupervisorKlasikCore.DejTypDat to get the document's .NET type. With no matching record,
        /// FirstOrDefault yields 0 and that 0 is passed on. Any exception is logged and gives null.
        /// </summary>
        public static Type GetTypeDoklad(Guid guidDokladu)
        {
            using (Session session = SupervisorCore.GetSession())
            {
                try
                {

                    int typParovani = session.Query<AXGUID>().Where(x => x.GUID == guidDokladu).Select(x => x.DataInfo.Oid).FirstOrDefault();
                    Type typ = SupervisorKlasikCore.DejTypDat(typParovani);
                    if(typ != null)
                    {
                        return typ;
                    }
                    else
                    {
                        return null;
                    }



                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex);
                    return null;

                }
                
            }

        }
        /// <summary>
        /// Routes one event to the matching processor and appends "." to its message. The change
        /// time is parsed as yyyy-MM-dd HH:mm:ss in the invariant culture and falls back to the
        /// current local time when it does not match. Exceptions are logged and returned as a
        /// failure with the exception message.
        /// </summary>
        public static async Task<(bool ok, string zprava)> ZpracujDoklad(TypeEventEnum typeEvent,Type typDokladu, Guid guidDokladu, Payload dataEvent, string stringDateZmeny)
        {
            try
            {
                DateTime datumZmeny;
                datumZmeny = DateTime.TryParseExact(stringDateZmeny, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var datumZmeny2)
                        ? datumZmeny2
                        : DateTime.Now;
                (bool ok, string message) vysledek = (false, "");
                switch (typeEvent)
                {


                    // ReceivingReceived goes to receipt processing whatever document type was
                    // resolved.
                    case TypeEventEnum.ReceivingReceived:
                        vysledek = await ZpracovaniPrijemky(typeEvent, guidDokladu, dataEvent);
                        break;
                    // Every other event type is handled only for DodaciList. For other types
                    // vysledek stays (false, ""), so the caller gets (false, ".") and stops its
                    // batch.
                    default:
                        if (typDokladu == typeof(DodaciList))
                        {
                            vysledek = await ZpracovaniDodacihoListu(typeEvent, guidDokladu, dataEvent, datumZmeny);
                        }

                        break;
                }
                if (vysledek.ok == true)
                {
                    return (true, vysledek.message + ".") ;
                }
                else
                {
                    return (false, vysledek.message + ".") ;
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
                return (false, "Chyba při zpracování: " + ex.Message);
            }
        }

        /// <summary>
        /// Rewrites receipt quantities from the event payload: lines whose product code matches get
        /// the payload quantity, and unmatched codes of known products become new lines. Lines
        /// missing from the payload keep their quantities. It works synchronously and wraps the
        /// result with Task.FromResult. It returns false when the receipt is not found or anything
        /// throws, including a failed save.
        /// </summary>
        public static Task<bool> ZpracovaniPrijemky_old(Guid guidPrijemky, Payload dataEvent)
        {
            try
            {
                using (DatovyProstor<Prijemka> prostor = new DatovyProstor<Prijemka>())
                {
                    Prijemka prijemka = prostor.Session.Query<Prijemka>().FirstOrDefault(p => p.Guid == guidPrijemky);

                    if (prijemka != null)
                    {
                        prijemka.JeBlokovan = false;
                        prijemka.NeskladovyDoklad = false;

                        var pohyby = prijemka.PohybyProduktu.Where(x => x.JeSkladovaPolozka && x.Mnozstvi > 0).ToList();
                        if (pohyby.Any())
                        {
                            foreach (var p in pohyby)
                            {
                            }
                        }

                        foreach (var item in dataEvent.Items)
                        {

                            var pohyb = prijemka.PohybyProduktu.FirstOrDefault(p => p.Produkt.Kod == item.RemoteId);

                            if (pohyb != null)
                            {
                                // Aktualizace množství
                                pohyb.Mnozstvi = item.Quantity;

                            }
                            else
                            {
                                // Pokud neexistuje, vytvoříme nový pohyb produktu
                               
                                Produkt produkt = prostor.Session.Query<Produkt>().FirstOrDefault(p => p.Kod == item.RemoteId);
                                if (produkt != null)
                                {
                                    var novyPohyb = new PohybProduktu(prostor.Session)
                                    {
                                        Produkt = produkt,
                                        Mnozstvi = item.Quantity
                                    };
                                    prijemka.PohybyProduktu.Add(novyPohyb);
                                }
                            }

                        }

                        if (!prostor.Save(true))
                        {
                            throw prostor.Exception;
                        }
                        return Task.FromResult(true);


                    }

                }



            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);

            }
            return Task.FromResult(false);

        }

        /// <summary>
        /// Applies a receiving event to the receipt with this Guid. It unblocks the receipt and
        /// clears NeskladovyDoklad. Stock lines take the received quantity per product code, and
        /// missing lines are added for products known locally. The event name is stored as
        /// FulfillmentState. It returns (false, "Chyba při zpracování:") when the receipt is not
        /// found or an exception occurs, and a message with the save error when saving fails.
        /// </summary>
        public static async Task<(bool ok, string message)> ZpracovaniPrijemky(TypeEventEnum typeEvent,Guid guidPrijemky, Payload dataEvent)
        {
            try
            {
                using (DatovyProstor<Prijemka> prostor = new DatovyProstor<Prijemka>())
                {
                    Prijemka prijemka = prostor.Session.Query<Prijemka>().FirstOrDefault(p => p.Guid == guidPrijemky);

                    if (prijemka != null)
                    {
                        prijemka.JeBlokovan = false;
                        prijemka.NeskladovyDoklad = false;

                        // Maps product code to received quantity. A payload listing the same
                        // RemoteId twice makes ToDictionary throw, which the catch turns into a
                        // failed result.
                        var fulfillmentItems = dataEvent.Items
                                       .ToDictionary(item => item.RemoteId, item => item.Quantity);

                        // Each stock line is matched on its own, so several lines with the same
                        // product all receive the full payload quantity. Example: payload {A: 5};
                        // lines A=10 and B=3 become A=5 and B=0. Non-stock lines are left
                        // untouched.
                        foreach (var pohyb in prijemka.PohybyProduktu.Where(x => x.JeSkladovaPolozka))
                        {
                            // Hledání odpovídající pozice v Fulfillment
                            if (fulfillmentItems.TryGetValue(pohyb.Produkt.Kod, out var novaHmotnost))
                            {
                                pohyb.Mnozstvi = novaHmotnost;
                            }
                            else
                            {
                                // Pokud v Fulfillment tato pozice neexistuje → nastavíme ji na 0
                                pohyb.Mnozstvi = 0;

                            }
                        }

                        foreach (var item in dataEvent.Items)
                        {

                            // The lookup covers all lines, non-stock included, so a non-stock line
                            // with the same code prevents a new line. Payload codes with no local
                            // Produkt are ignored.
                            var pohyb = prijemka.PohybyProduktu.FirstOrDefault(p => p.Produkt.Kod == item.RemoteId);

                            //Kontrola jestli pohyb není jiz v Klasiku vytvořen
                            if (pohyb == null)
                            {
                                // Pokud neexistuje, vytvoříme nový pohyb produktu

                                Produkt produkt = prostor.Session.Query<Produkt>().FirstOrDefault(p => p.Kod == item.RemoteId);
                                if (produkt != null)
                                {
                                    var novyPohyb = new PohybProduktu(prostor.Session)
                                    {
                                        Produkt = produkt,
                                        Mnozstvi = item.Quantity
                                    };
                                    prijemka.PohybyProduktu.Add(novyPohyb);
                                }
                            }

                        }
                        // The state becomes the event name, for example "ReceivingReceived"; being
                        // non-blank, it also blocks re-export.
                        prijemka.ClassInfo.GetMember("FulfillmentState")?.SetValue(prijemka, typeEvent.ToString());

                        if (!prostor.Save(true))
                        {
                            if(prostor.Exception != null)
                            {
                                SupervisorCore.LogException(prostor.Exception);
                            }
                            return (ok: false, message: "Chyba: Doklad "+ prijemka.ThisString + " nebylo možné uložit: "+ prostor.Exception?.Message);
                        }
                        
                        return (ok: true, message:"OK: Doklad " + prijemka.ThisString + " změněn.");


                    }

                }



            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);

            }
            return (ok: false, message:"Chyba při zpracování:");

        }
        /// <summary>
        /// Applies a dispatch event to the delivery note with this Guid. It records the package
        /// count and, for exactly one package, the tracking number and status "Štítky". It creates
        /// one BalikobotPackage per delivery unit and adds a billing product line per size that has
        /// one. The event name is stored as FulfillmentState. It returns (false, "Chyba při
        /// zpracování:") when the note is not found or an exception occurs.
        /// </summary>
        public static async Task<(bool ok, string message)> ZpracovaniDodacihoListu(TypeEventEnum typeEvent,Guid guidDodaciListPrijemky, Payload dataEvent, DateTime datumZmeny)
        {
            try
            {
                using (DatovyProstor<DodaciList> prostor = new DatovyProstor<DodaciList>())
                {
                    DodaciList DodaciList = prostor.Session.Query<DodaciList>().FirstOrDefault(p => p.Guid == guidDodaciListPrijemky);

                    // All handling units with a non-empty code are loaded once and matched against
                    // each delivery unit's SizeId below.
                    List<ManipulacniJednotkaBaliku> mj = prostor.Session.Query<ManipulacniJednotkaBaliku>().Where(x => x.Kod != "").ToList();//vsechnz nemusi mit fakturacniprodukt

                    

                    if (DodaciList != null)
                    {

                        //Tracking není pokud je DX PARSEL
                        string cisloPrepravy = dataEvent.TrackingNumber;
                        // With no delivery units the note gets neither package count nor tracking
                        // data, only the new state.
                        if (dataEvent.DeliveryUnits?.Count() > 0)
                        {
                            int pocetBaliku = dataEvent.DeliveryUnits.Count();
                            DodaciList.PocetBaliku = pocetBaliku;
                            // With more than one package, CisloPrepravy and StavPrepravy stay
                            // unchanged, though every package below still gets the tracking number
                            // as CarrierID.
                            if (pocetBaliku == 1)
                            {
                                DodaciList.CisloPrepravy = cisloPrepravy;
                                DodaciList.StavPrepravy = "Štítky";
                            }

                         
                            // Units are grouped by size so that each size yields one billing line.
                            // Example: sizes S, S, M give PocetBaliku 3, two packages with size S
                            // and one with M, and billing lines S×2 and M×1 where those handling
                            // units have a FakturacniProdukt.
                            var groupedSizes = dataEvent.DeliveryUnits
                                         .GroupBy(x => x.SizeId)
                                         .ToList();

                            foreach (var grupa in groupedSizes)
                            {
                                
                                string sizeId = grupa.Key;
                                int pocetBalikuSizeId = grupa.Count();
                                var manipulacniJednotka = mj.FirstOrDefault(x => x.Kod == sizeId);



                                var fakturacniProdukt = manipulacniJednotka?.FakturacniProdukt;

                                for (int i = 0; i < pocetBalikuSizeId; i++)
                                {
                                    // The package is constructed with change tracking suspended;
                                    // the properties set after ResumeTrackingChanges are assigned
                                    // with tracking active again.
                                    prostor.SuspendTrackingChanges();
                                    BalikobotPackage balik = new BalikobotPackage(prostor)
                                    {
                                        Doklad = DodaciList,
                                        Vaha = DodaciList.VahaBaliku
                                    };
                                    prostor.ResumeTrackingChanges(false);
                                    balik.CarrierID = cisloPrepravy;
                                    // ElementAt(i) picks the i-th unit of the group, so each
                                    // package gets the DeliveryUnitId of its own unit. A SizeId
                                    // without a matching handling unit still creates packages,
                                    // just without MJ.
                                    balik.CiziOid = grupa.ElementAt(i).DeliveryUnitId;
                                    balik.DatumZmenyStavu = datumZmeny;
                                    if (manipulacniJednotka != null)
                                    {
                                        balik.MJ = manipulacniJednotka;
                                    }
                                    // Carrier type comes from the delivery method, defaulting to
                                    // TypPrepravceEnum.Jiný when there is none.
                                    balik.TypPrepravce =DodaciList.ZpusobDodani?.TypPrepravce ?? TypPrepravceEnum.Jiný;
                                }

                                // The billing line quantity is the number of packages of this
                                // size, added as a new product line on the delivery note.
                                if (fakturacniProdukt != null)
                                {
                                    var pohybNovy = new PohybProduktu(prostor.Session);
                                    DodaciList.PohybyProduktu.Add(pohybNovy);
                                    pohybNovy.Produkt = fakturacniProdukt;
                                    pohybNovy.Mnozstvi = pocetBalikuSizeId;

                                }
                            }
                        }

                        DodaciList.ClassInfo.GetMember("FulfillmentState")?.SetValue(DodaciList, typeEvent.ToString());

                        // Packages and product lines are saved together with the state change; on
                        // failure the error is logged and returned in the message.
                        if (!prostor.Save(true))
                        {
                            if (prostor.Exception != null)
                            {
                                SupervisorCore.LogException(prostor.Exception);
                            }
                            return (ok: false, message: "Chyba: Doklad  " + DodaciList.ThisString + " nebylo možné uložit: " + prostor.Exception?.Message);
                        }
                        
                        
                        return (ok: true, message: "OK: Doklad  " + DodaciList.ThisString + " změněn.");

                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
                
            }
            return(ok: false, message: "Chyba při zpracování:");
        }
    }
}
