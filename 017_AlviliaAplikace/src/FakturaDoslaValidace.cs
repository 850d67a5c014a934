/*
 * Keeps a FakturaDosla document consistent while it is edited, validated, checked before saving
 * and deleted, and fills it from templates, receipts (Prijemka) and earlier FakturaDosla records.
 * OnChanged is the hub. Property changes cascade into derived values such as the due date, VAT
 * rows, bank account, VAT month and the pairing of VariabilniSymbol with EvidencniCisloDD. Object
 * validation repeats the header checks, asks about duplicates and dates, and stops at the first
 * e.Error. NastavSaldokonto builds, updates or dismantles the ledger movement and ledger item
 * according to Schvaleno, and runs both on that change and on every validation. The loading
 * methods suspend row events and show a wait window, and they resume the events and hide the
 * window on each return path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;
using System.Data;
using System.Collections.ObjectModel;
using System.Net.Mail;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Overrides the hooks of DokladValidace&lt;FakturaDosla&gt;. Instance members use the base
    /// DataSpace for their dialogs, while the static helpers take the document or the space as
    /// arguments.
    /// </summary>
    [AXProxyAttribute(typeof(FakturaDosla))]
    public class FakturaDoslaValidace : DokladValidace<FakturaDosla>
    {
        /// <summary>
        /// Each validator built on a space adds one more dataSpace_SavingExceptionOccured handler
        /// to that space's SavingExceptionOccured event.
        /// </summary>
        public FakturaDoslaValidace(AXSpace dataSpace) :
            base(dataSpace)
        {
            dataSpace.SavingExceptionOccured += new SavingExceptionHandler(dataSpace_SavingExceptionOccured);
        }

        /// <summary>
        /// Yields messages lazily, so nothing is checked until the caller enumerates the result. It
        /// yields at most one currency message and at most one rate message. A zero rate counts as
        /// missing, and a foreign currency (not JeNarodniMena) with a rate of exactly 1 counts as a
        /// missing foreign rate. Example: Mena null and KurzMeny 0 give two messages; a foreign
        /// Mena with KurzMeny 1 gives one.
        /// </summary>
        public static IEnumerable<string> ChybyPovinnychUdajuHlavicky(FakturaDosla data)
        {
            if (data.Mena == null) yield return "Nezadána měna";
            if (data.KurzMeny == 0)
            {
                yield return "Nezadán kurz měny";
            }
            else if (data.Mena != null && (!data.Mena.JeNarodniMena && data.KurzMeny == 1))
            {
                yield return "Nezadán kurz cizí měny";
            }
        }

        /// <summary>
        /// Asks through ProtokolDotazuDokladu.Zobrazit the same date and posting questions that
        /// object validation asks, but discards the answers, so none of them becomes an error here.
        /// It needs a read-only space with a question log, otherwise it throws
        /// InvalidOperationException. The final result is whatever ZkontrolovatExistujiciRezervace
        /// returns.
        /// </summary>
        public static string ZkontrolovatDotazyPriPriprave(DatovyProstor prostor, FakturaDosla data)
        {
            if (!prostor.ReadOnly || prostor.ProtokolDotazuDokladu == null)
                throw new InvalidOperationException("Kontrola dotazů přípravy vyžaduje prostor pouze pro čtení s protokolem dotazů.");
            // Only the date parts are compared: a DUZP at 23:00 on the issue day does not trigger
            // the question, while one a day later does.
            if (data.DUZP.Date > data.DatumVystaveni.Date)
            {
                ProtokolDotazuDokladu.Zobrazit(prostor, $"DUZP je vyšší než datum vystavení faktury.{Environment.NewLine}Uložit?",
                        "Kontrola DUZP", AXDialogButtons.YesNo, doklad: data);
            }
            if (data.DUZP.Date > data.DatumPorizeni.Date)
            {
                ProtokolDotazuDokladu.Zobrazit(prostor, $"DUZP je vyšší než datum doručení faktury.{Environment.NewLine}Uložit?",
                        "Kontrola DUZP", AXDialogButtons.YesNo, doklad: data);
            }
            // Compares CastkaPredpisNarMena with the sum of CastkaDAL over the accounting entries
            // booked to UcetZavazku. Example: a prescription of 1210 against entries of 1000 on
            // that account raises the question. It applies only to accounting documents that have
            // at least one entry and a set UcetZavazku.
            if (data.JeUcetniDoklad && data.UcetniZapisy.Count > 0 && data.UcetZavazku != null)
            {
                if (data.CastkaPredpisNarMena != data.UcetniZapisy.Where(x => x.Ucet == data.UcetZavazku).Sum(x => x.CastkaDAL))
                {
                    ProtokolDotazuDokladu.Zobrazit(prostor, $"Nekompletně zúčtovaná faktura.{Environment.NewLine}Uložit?",
                        "Kontrola zúčtování", AXDialogButtons.YesNo, doklad: data);
                }
            }
            // Runs only for an edited, already posted document, and only when the logged-in role
            // has the posting right.
            if (data.EditaceZuctovanehoDokladu && Role.RolePrihlasenehouzivatele.PravoUctovat)
            {
                MaSeProvestZuctovani(prostor, data);
            }
            return ZkontrolovatExistujiciRezervace(prostor, data);
        }

        /// <summary>
        /// Counts other FakturaDosla records with the same Subjekt and VariabilniSymbol, excluding
        /// this one by Oid. The only caller checks that Subjekt is set.
        /// </summary>
        static int PocetDuplicitnichVs(FakturaDosla data)
        {
            Func<int> dotaz = () => data.Session.Query<FakturaDosla>()
                .Count(x => x.Subjekt.Oid == data.Subjekt.Oid && x.VariabilniSymbol == data.VariabilniSymbol && x.Oid != data.Oid);
            // When the document's space has DavkovaCacheImportuFakturDoslych, the cache supplies
            // the count and receives the query as a delegate. With no space or no cache, the query
            // runs directly.
            return data.DatovyProstor?.DavkovaCacheImportuFakturDoslych
                ?.PocetDuplicitnichVs(data, dotaz) ?? dotaz();
        }

        /// <summary>
        /// After the base prefetch, one PreFetch call loads the Radky, Skupiny and RadkyDPH
        /// collections for this single object.
        /// </summary>
        public override void OnPrefetch(FakturaDosla data)
        {
            base.OnPrefetch(data);

            data.Session.PreFetch(data.ClassInfo, new FakturaDosla[] { data }, "Radky", "Skupiny", "RadkyDPH");
        }

        private void zaktualizujdatumsplatnosti(FakturaDosla data)
        {
            // The due date is DatumVystaveni plus the Firma's Splatnost days when that is
            // positive, otherwise plus 10 days. A missing Subjekt or Firma also takes the 10-day
            // default. Example: Splatnost 14 gives the issue day plus 14, and Splatnost 0 gives
            // plus 10. Any due date entered by hand is overwritten.
            if ((data.Subjekt?.Firma?.Splatnost ?? 0) > 0)
            {
                double dd = Convert.ToDouble(data.Subjekt.Firma.Splatnost);
                data.DatumSplatnosti = data.DatumVystaveni.AddDays(dd);
            }
            else
            {
                data.DatumSplatnosti = data.DatumVystaveni.AddDays(10);
            }
        }

        internal static string VytvorVariabilniSymbolZEvidencnihoCisla(string evidencniCislo)
        {
            if (string.IsNullOrEmpty(evidencniCislo))
                return string.Empty;

            // Keeps only digit characters, then strips leading zeros. Example: "AB-00123" becomes
            // "00123", then "123". Null, empty, digit-free or all-zero input such as "000" gives
            // an empty string, which the caller treats as nothing to set.
            string digits = new string(evidencniCislo.Where(char.IsDigit).ToArray());
            return digits.TrimStart('0');
        }

        public override void OnChanged(FakturaDosla data, IAXObjectChangedEventArgs e)
        {
            // One handler serves every change reason. The blocks below are independent checks of
            // e.Reason and e.PropertyName that run after the base handler. Deleted objects skip
            // both the property and the validation blocks.
            base.OnChanged(data, e);

            if (e.BecomeEditable)
            {
                if (!data.IsNew)
                {
                    // The VAT template rows are refreshed only when all of these hold: the
                    // document is existing, the space is writable, the space's determining logic
                    // type is FakturaDosla, the document was entered in Zápis_DPH mode, and it is
                    // approved or has RozpisDPH.
                    if (data.DatovyProstor.UrcujiciTypDatLogiky == typeof(FakturaDosla) && !DataSpace.ReadOnly && data.ZpusobPorizeni == ZpusobPorizeniFDEnum.Zápis_DPH)
                    {
                        if (data.Schvaleno || data.RozpisDPH)
                        {
                            data.DoplnSablonuRadkuDPH();
                            data.ForceObjectValidation();
                        }
                    }
                    // Restores the PolozkaSalda link from the saved movement, so the
                    // VariabilniSymbol handler and NastavSaldokonto see the existing ledger item.
                    if (data.PohybSaldokonta != null)
                        data.PolozkaSalda = data.PohybSaldokonta.PolozkaSalda;
                }
                // A new document starts with its own empty BankovniUcet object and today's date as
                // DatumVystaveni.
                if (data.IsNew)
                {
                    data.BankovniUcet = new BankovniUcet(data.Session);
                    data.DatumVystaveni = DateTime.Today;
                }

                // The handler is added on every BecomeEditable event. It reacts only to removals
                // of RadekFakturyDosle rows.
                data.Radky.CollectionChanged += Radky_CollectionChanged;
            }

            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && !data.IsDeleted)
            {
                if (e.PropertyName == "Popis")
                {
                    // The row with the lowest CisloRadku takes Popis cut to 100 characters. A null
                    // Popis clears that row's text, and a document without rows is left alone.
                    var r = data.Radky.OrderBy(x => x.CisloRadku).FirstOrDefault();
                    if (r != null)
                        r.Text = data.Popis?.Substring(0, Math.Min(data.Popis.Length, 100));
                }

                if (e.PropertyName == "Subjekt")
                {
                    if (data.Subjekt != null && data.Subjekt.Firma != null)
                    {
                        zaktualizujdatumsplatnosti(data);
                    }

                    // Takes the payment method from Subjekt, falling back to its PravniSubjekt. If
                    // neither has one, the current value stays. UcetZavazku below likewise changes
                    // only when the subject has one.
                    var zu = data.Subjekt?.ZpusobUhrady ?? data.Subjekt?.PravniSubjekt?.ZpusobUhrady;
                    if (zu != null)
                    {
                        data.ZpusobUhrady = zu;
                    }

                    if (data.Subjekt?.UcetZavazku != null)
                    {
                        data.UcetZavazku = data.Subjekt?.UcetZavazku;
                    }
                  
                    // Reuses the document's own BankovniUcet object and copies values into it,
                    // rather than pointing the document at one of the subject's account objects.
                    if (data.Subjekt != null)
                    {
                        //získání nebo vytvoření účtu
                        BankovniUcet ba = data.BankovniUcet;
                        if (ba == null)
                        {
                            ba = new BankovniUcet(data.Session);
                            data.BankovniUcet = ba;
                        }

                        //získání účtu pobočky
                        var ub = data.Subjekt.BankovniUcty.Where(x => x.Nenabizet == false).OrderBy(x => x.Poradi).FirstOrDefault();
                        if (ub == null && data.Subjekt is Pobocka bp && bp.Firma != null)
                        {
                            ub = bp.Firma.BankovniUcty.Where(x => x.Nenabizet == false).OrderBy(x => x.Poradi).FirstOrDefault();
                        }

                        if (ub != null)
                        {
                            ba.Cislo = ub.Cislo;
                            ba.KodBanky = ub.KodBanky;
                            ba.Banka = ub.Banka;
                            ba.IBAN = ub.IBAN;
                            ba.BIC = ub.BIC;
                            ba.ZverejnenVRegistruPlatcuDPH = ub.ZverejnenVRegistruPlatcuDPH;
                            // Clearing and then reassigning the same object gives two property
                            // changes, rather than an assignment of the value the property already
                            // holds.
                            data.BankovniUcet = null;
                            data.BankovniUcet = ba;                        
                        }
                        else
                        {
                            // With no account to offer, the document's account fields are blanked
                            // instead of keeping the previous subject's details.
                            ba.Cislo = null;
                            ba.KodBanky = null;
                            ba.Banka = null;
                            ba.IBAN = null;
                            ba.BIC = null;
                            ba.ZverejnenVRegistruPlatcuDPH = false;
                        }
                    }

                    // The unreliable-payer flag only shows an OK dialog through the question log.
                    // It does not block the change.
                    if (data.Subjekt?.Firma?.NespolehlivyPlatceDPH ?? false)
                    {
                        ProtokolDotazuDokladu.Zobrazit(DataSpace, "Nespolehlivý plátce", "", AXDialogButtons.Ok, doklad: data);
                    }
                }

                if (e.PropertyName == "MistoPlneni")
                {
                    // Place-of-supply changes rebuild the template VAT rows and the VAT month only
                    // for Zápis_DPH documents that are approved or have RozpisDPH.
                    if (data.Schvaleno || data.RozpisDPH)
                    {
                        if (data.ZpusobPorizeni == ZpusobPorizeniFDEnum.Zápis_DPH)
                        {
                            data.DoplnSablonuRadkuDPH();
                            data.nastavMesicDPH();
                        }
                    }
                }

                if (e.PropertyName == "Schvaleno")
                {
                    // The ledger is synced first. Approval then fills the template VAT rows for
                    // Zápis_DPH and turns RozpisDPH on. Withdrawal deletes every VAT row,
                    // recomputes the VAT totals and turns RozpisDPH off.
                    NastavSaldokonto(data, data.Schvaleno);

                    if (data.Schvaleno)
                    {
                        if (data.ZpusobPorizeni == ZpusobPorizeniFDEnum.Zápis_DPH)
                        {
                            data.DoplnSablonuRadkuDPH();
                        }

                        if (!data.RozpisDPH)
                        {
                            data.RozpisDPH = data.Schvaleno;
                        }
                    }
                    else
                    {
                        // ToList takes a copy, so deleting rows does not alter the collection
                        // being enumerated.
                        foreach (var item in data.RadkyDPH.ToList())
                            item.Delete();
                        data.PrepoctiSouctyDPH();

                        if (data.RozpisDPH) data.RozpisDPH = data.Schvaleno;
                    }
                }

                if (e.PropertyName == "RozpisDPH")
                {
                    // RozpisDPH is acted on only while the document is not approved. In the
                    // approved state, the VAT rows stay whatever this flag does.
                    if (data.RozpisDPH && !data.Schvaleno)
                    {
                        if (data.ZpusobPorizeni == ZpusobPorizeniFDEnum.Zápis_DPH)
                        {
                            data.DoplnSablonuRadkuDPH();
                        }
                    }
                    else if (!data.RozpisDPH && !data.Schvaleno)
                    {
                        foreach (var item in data.RadkyDPH.ToList())
                            item.Delete();
                        data.PrepoctiSouctyDPH();
                    }
                }

                // EvidencniCisloDD fills VariabilniSymbol only while VariabilniSymbol is blank, so
                // a symbol already entered is never replaced.
                if (e.PropertyName == "EvidencniCisloDD" && string.IsNullOrWhiteSpace(data.VariabilniSymbol))
                {
                    string variabilniSymbol = VytvorVariabilniSymbolZEvidencnihoCisla(data.EvidencniCisloDD);
                    if (!string.IsNullOrEmpty(variabilniSymbol))
                    {
                        // This flag keeps the VariabilniSymbol block below from copying the
                        // derived digits back into EvidencniCisloDD, which would overwrite
                        // "AB-00123" with "123". The finally block clears the flag even if the
                        // assignment throws.
                        data.PotlacitPrepisEvidencnihoCislaZVariabilnihoSymbolu = true;
                        try
                        {
                            data.VariabilniSymbol = variabilniSymbol;
                        }
                        finally
                        {
                            data.PotlacitPrepisEvidencnihoCislaZVariabilnihoSymbolu = false;
                        }
                    }
                }

                if (e.PropertyName == "VariabilniSymbol")
                {
                    // The duplicate check needs a Subjekt and a non-blank symbol. A blank symbol
                    // still flows into EvidencniCisloDD and the ledger item below.
                    if (data.Subjekt != null && !string.IsNullOrWhiteSpace(data.VariabilniSymbol))
                    {
                        if (PocetDuplicitnichVs(data) > 0)
                        {
                            // Any answer other than Yes stores the symbol in NepovolenyVS, which
                            // validation checks again later. Yes clears that field.
                            if (ProtokolDotazuDokladu.Zobrazit(DataSpace, $"Zadán duplicitní VS číslo {data.VariabilniSymbol} u stejné firmy{Environment.NewLine}Je to správně?", 
                                "Dotaz", AXDialogButtons.YesNo, AXDialogIcons.Question, doklad: data) != AXDialogResultEnum.Yes)
                            {
                                data.NepovolenyVS = data.VariabilniSymbol;
                                ProtokolDotazuDokladu.Zobrazit(DataSpace, "Duplicitní VS číslo " + data.VariabilniSymbol, "", AXDialogButtons.Ok, doklad: data);
                            }
                            else
                            {
                                data.NepovolenyVS = null;
                            }
                        }
                    }
                    // Unless the flag is set, EvidencniCisloDD mirrors the symbol, and an existing
                    // ledger item takes the new symbol as well.
                    if (!data.PotlacitPrepisEvidencnihoCislaZVariabilnihoSymbolu)
                    {
                        data.EvidencniCisloDD = data.VariabilniSymbol;
                    }
                    if (data.PolozkaSalda != null)
                    {
                        data.PolozkaSalda.VariabilniSymbol = data.VariabilniSymbol;
                    }
                }

                // A new issue date recomputes the due date, the VAT month and the accounting date.
                if (e.PropertyName == "DatumVystaveni")
                {
                    zaktualizujdatumsplatnosti(data);

                    data.nastavMesicDPH();
                    data.nastavUcetniDatum();
                }

                if (e.PropertyName == "DUZP")
                {
                    data.nastavMesicDPH();
                    data.nastavUcetniDatum();
                }

                if (e.PropertyName == "DatumPorizeni")
                {
                    // DatumPorizeni overwrites both DatumVystaveni and DUZP, so those dates follow
                    // the receipt date whenever it changes.
                    data.DatumVystaveni = data.DatumPorizeni;
                    data.DUZP = data.DatumPorizeni;

                    data.nastavMesicDPH();
                    data.nastavUcetniDatum();
                }

                // A change of either rate converts the VAT rows to the national currency again.
                // Rows tied to an advance (DokladZaloha) are left out, and nothing is converted
                // while ManualniKorekceDPH is set.
                if (e.PropertyName == "KurzMeny" || e.PropertyName == "KurzDPH")
                {
                    if (!data.ManualniKorekceDPH)
                    {
                        foreach (RadekDPH item in data.RadkyDPH.Where(x => x.DokladZaloha == null))
                        {
                            item.prepoctiNaNarodniMenu();
                        }
                    }
                }
            }

            if (e.Reason == IAXObjectChangedReasonEnum.ValidateObject && !data.IsDeleted)
            {
                // A null PropertyName marks whole-object validation. The checks run in a fixed
                // order, and each failing step sets e.Error and returns, so no later prompt is
                // shown.
                if (e.PropertyName == null)
                {
                    // These are the same header rules as ChybyPovinnychUdajuHlavicky, but only the
                    // first failing one is reported.
                    if (data.Mena == null)
                        e.Error = "Nezadána měna";
                    else if (data.KurzMeny == 0)
                        e.Error = "Nazadán kurz měny";
                    else if ((!data.Mena.JeNarodniMena && data.KurzMeny == 1))
                        e.Error = "Nazadán kurz cizí měny";

                    if (e.Error != null) return;

                    //kontrola duplicitní VS
                    if (data.NepovolenyVS != null)
                    {
                        if (data.NepovolenyVS == data.VariabilniSymbol)
                        {
                            if (ProtokolDotazuDokladu.Zobrazit(DataSpace, $"Zadán duplicitní VS číslo {data.VariabilniSymbol} u stejné firmy{Environment.NewLine}Je to správně?", 
                                "Dotaz", AXDialogButtons.YesNo, AXDialogIcons.Question, doklad: data) != AXDialogResultEnum.Yes)
                            {
                                data.NepovolenyVS = data.VariabilniSymbol;
                                e.Error = "Duplicitní VS číslo " + data.VariabilniSymbol;
                            }
                            else
                            {
                                data.NepovolenyVS = null;
                            }
                        }
                    }

                    // The ledger is synced before the VAT rows and advances are handled, so that
                    // data.PolozkaSalda is current for the advance loop below.
                    NastavSaldokonto(data, data.Schvaleno);

                    // VAT rows with zero base and zero total in CM are deleted. The others take
                    // MesicDPH, DIC, DUZP, EvidencniCisloDD and PomerDPH from the header, and
                    // CekaNaSchvaleni is the opposite of Schvaleno.
                    foreach (RadekDPH item in data.RadkyDPH.ToList())
                    {
                        if (item.ZakladCM == 0 && item.CelkemCM == 0)
                        {
                            item.Delete();
                            continue;
                        }
                        item.MesicDPH = data.MesicDPH;
                        item.DIC = data.DIC;
                        item.Datum = data.DUZP;
                        item.EvidencniCisloDD = data.EvidencniCisloDD;
                        if (!data.Schvaleno)
                        {
                            item.CekaNaSchvaleni = true;
                        }
                        else
                        {
                            item.CekaNaSchvaleni = false;
                        }

                        item.PouzitPomer = data.PomerDPH;
                    }


                    // An advance deduction whose invoice movement lacks a ledger item gets this
                    // document's item, which is null while the document is not approved.
                    foreach (OdpocetZalohy item in data.OdpoctyZaloh)
                    {
                        if (item.PohybSaldaFaktury != null && item.PohybSaldaFaktury.PolozkaSalda == null)
                            item.PohybSaldaFaktury.PolozkaSalda = data.PolozkaSalda;
                    }

                    // Totals are recomputed before the duplicate-row check and the closed-month
                    // check.
                    data.PrepoctiDoklad();

                    //určitě nechceme duplicitní řádky dph
                    foreach (var item in data.RadkyDPH.Where(x => x.DokladZaloha == null).GroupBy(s => new { s.SkupinaDPH, s.Kratit }))
                    {
                        if (item.Count() > 1)
                        {
                            e.Error = string.Format("Duplicitní řádek DPH {0} {1}", item.Key.SkupinaDPH, item.Key.Kratit ? "Krátit" : "");
                            return;
                        }
                    }

                    // A new document in a closed VAT month always fails. An existing one fails
                    // only when it is moved into a closed month, so an unchanged closed month
                    // passes.
                    if (data.IsNew)
                    {
                        if (data.MesicDPH != null && data.MesicDPH.Uzavren)
                        {
                            e.Error = "Nelze zapisovat do uzavřeného měsíce DPH";
                        }
                    }
                    else
                    {
                        if (data.GetOriginalValue<MesicDPH>("MesicDPH") != data.MesicDPH && data.MesicDPH != null && data.MesicDPH.Uzavren)
                        {
                            e.Error = "Nelze zapisovat do uzavřeného měsíce DPH";
                        }
                    }

                    if (e.Error != null) return;

                    //kontrola data duzp
                    if (data.DUZP.Date > data.DatumVystaveni.Date)
                    {
                        if (ProtokolDotazuDokladu.Zobrazit(base.DataSpace,
                            $"DUZP je vyšší než datum vystavení faktury.{Environment.NewLine}Uložit?",
                            "Kontrola DUZP",
                            AXDialogButtons.YesNo,
                            doklad: data) == AXDialogResultEnum.No)
                        {
                            e.Error = "Chybné datum DUZP";
                        }
                    }
                    if (e.Error != null) return;

                    if (data.DUZP.Date > data.DatumPorizeni.Date)
                    {
                        if (ProtokolDotazuDokladu.Zobrazit(base.DataSpace,
                            $"DUZP je vyšší než datum doručení faktury.{Environment.NewLine}Uložit?",
                            "Kontrola DUZP",
                            AXDialogButtons.YesNo,
                            doklad: data) == AXDialogResultEnum.No)
                        {
                            e.Error = "Chybné datum DUZP";
                        }
                    }

                    if (e.Error != null) return;

                    // This is the same posting comparison as in ZkontrolovatDotazyPriPriprave, but
                    // here a No answer fails validation.
                    if (data.JeUcetniDoklad && data.UcetniZapisy.Count > 0 && data.UcetZavazku != null)
                    {
                        if (data.CastkaPredpisNarMena != data.UcetniZapisy.Where(x => x.Ucet == data.UcetZavazku).Sum(x => x.CastkaDAL))
                        {
                            if (ProtokolDotazuDokladu.Zobrazit(base.DataSpace,
                                $"Nekompletně zúčtovaná faktura.{Environment.NewLine}Uložit?",
                                "Kontrola zúčtování",
                                AXDialogButtons.YesNo,
                                doklad: data) == AXDialogResultEnum.No)
                            {
                                e.Error = "Chyba při zúčtování";
                            }
                        }
                    }
                }
            }

            // Deletion detaches the ledger item from the document and deletes only the movement.
            // The item itself stays.
            if (e.Reason == IAXObjectChangedReasonEnum.ObjectDeleting && data.PohybSaldokonta != null)
            {
                if (data.PolozkaSalda != null)
                {
                    data.PolozkaSalda.Doklad = null;
                }

                data.PohybSaldokonta.Delete();
            }
        }

        private void Radky_CollectionChanged(object sender, XPCollectionChangedEventArgs e)
        {
            // Other collection change types and other object types are ignored. A removed row
            // whose Faktura is null raises nothing.
            if (e.ChangedObject is RadekFakturyDosle)
            {
                RadekFakturyDosle r = (RadekFakturyDosle)e.ChangedObject;

                if (e.CollectionChangedType == XPCollectionChangedType.AfterRemove)
                {
                    r.Faktura?.TriggerPropertyChanged(nameof(r.Faktura.CastkaRadky));
                }
            }
        }

        /// <summary>
        /// With schvaleno true, it makes sure a movement and a ledger item exist, links them, and
        /// copies the document's values into both. With false, it removes a new ledger item, zeroes
        /// the prescription of a stored one, and deletes the movement.
        /// </summary>
        private void NastavSaldokonto(FakturaDosla fd, bool schvaleno)
        {
            if (schvaleno)
            {
                if (fd.PohybSaldokonta == null)
                {
                    // The movement is created with Druh Dodáno and Strana Oni, and its Objekt is
                    // set to the document's GUID.
                    fd.PohybSaldokonta = new PohybSaldokonta(fd.Session)
                    {
                        Druh = DruhPohybuSaldaOperativniEnum.Dodáno,
                        Objekt = fd.GUID,
                        Strana = StranaPohybuSaldokonta.Oni
                    };
                }
                // Lookup order for the ledger item: the movement's item first, then a stored item
                // whose Doklad is this document (existing documents only), and finally a new item
                // with Druh Závazek_z_fakturace.
                if (fd.PolozkaSalda == null)
                {
                    if (fd.PohybSaldokonta.PolozkaSalda != null)
                    {
                        fd.PolozkaSalda = fd.PohybSaldokonta.PolozkaSalda;
                    }

                    if (fd.PolozkaSalda == null)
                    {
                        if (!fd.IsNew)
                        {
                            // The cache receives the query as a delegate. If there is no space or
                            // no cache, or the cache yields null, the same query runs directly.
                            fd.PolozkaSalda = fd.DatovyProstor?.DavkovaCacheImportuFakturDoslych
                                ?.NajdiPolozkuSalda(fd,
                                    () => fd.Session.Query<PolozkaSaldokonta>().FirstOrDefault(x => x.Doklad.Oid == fd.Oid))
                                ?? fd.Session.Query<PolozkaSaldokonta>().FirstOrDefault(x => x.Doklad.Oid == fd.Oid);
                        }

                        if (fd.PolozkaSalda == null)
                        {
                            fd.PolozkaSalda = new PolozkaSaldokonta(fd.Session)
                            {
                                Druh = DruhPolozkySaldaEnum.Závazek_z_fakturace
                            };
                        }
                    }
                }
                fd.PohybSaldokonta.PolozkaSalda = fd.PolozkaSalda;

                PolozkaSaldokonta ps = fd.PolozkaSalda;

                ps.Doklad = fd;
                // Builds the item text from "Z", the Rok of Rada.UcetniRok, "-" and Cislo, so Rada
                // and its UcetniRok must be set.
                ps.Polozka = string.Format("Z{0}-{1}", fd.Rada.UcetniRok.Rok, fd.Cislo);
                ps.Ucet = fd.UcetZavazku;
                ps.VariabilniSymbol = fd.VariabilniSymbol;
                ps.KonstantniSymbol = fd.KonstantniSymbol;
                ps.SpecifickySymbol = fd.SpecifickySymbol;
                ps.DatumZapisu = fd.Datum;
                ps.DatumSplatnosti = fd.DatumSplatnosti;
                ps.Subjekt = fd.PravniSubjekt;
                ps.NazevSubjektu = fd.PravniSubjektJmeno;
                ps.CastkaPredpis = fd.CastkaPredpis;
                ps.Mena = fd.Mena;
                // The rate is updated in three cases: national currency, a current item rate that
                // is whole at four decimals, or no Preceneni dated on or after the document date.
                // Example: an item rate of 25 is updated. A rate of 24.515 is updated only if no
                // such revaluation exists.
                if (fd.Mena.JeNarodniMena || AXMath.Round((double)ps.KurzMeny, 4) == AXMath.Round((double)ps.KurzMeny, 0) || !ps.Preceneni.Any(x => x.Doklad.Datum.Date >= fd.Datum.Date))
                {
                    ps.KurzMeny = fd.KurzMeny;
                }
                ps.ZpusobUhrady = fd.ZpusobUhrady;
                ps.CisloBU = fd.BankovniUcet?.CisloBUKomplet;
                // The item gets its own BankovniUcet object when it has none. Only IBAN and BIC go
                // into that object; the account number goes to CisloBU as text.
                if (ps.BankovniUcet == null)
                    ps.BankovniUcet = new BankovniUcet(ps.Session);
                if (ps.BankovniUcet != null)
                {
                    ps.BankovniUcet.IBAN = fd.BankovniUcet?.IBAN;
                    ps.BankovniUcet.BIC = fd.BankovniUcet?.BIC;
                }
                ps.Text = fd.Popis?.Substring(0, Math.Min(fd.Popis.Length, 100));

                // The movement records Castka and KurzMeny both as its own values and as the
                // document values.
                fd.PohybSaldokonta.Datum = fd.Datum;
                fd.PohybSaldokonta.Castka = fd.Castka;
                fd.PohybSaldokonta.KurzMeny = fd.KurzMeny;
                fd.PohybSaldokonta.CastkaNaDokladu = fd.Castka;
                fd.PohybSaldokonta.KurzDokladu = fd.KurzMeny;
            }
            else
            {
                if (fd.PolozkaSalda != null)
                {
                    // A ledger item never saved is deleted and unlinked. A stored one stays with
                    // CastkaPredpis set to zero and its other fields refreshed.
                    if (fd.PolozkaSalda.IsNew)
                    {
                        fd.PolozkaSalda.Delete();
                        fd.PolozkaSalda = null;
                    }
                    else
                    {
                        PolozkaSaldokonta ps = fd.PolozkaSalda;

                        ps.Doklad = fd;
                        ps.Polozka = string.Format("Z{0}-{1}", fd.Rada.UcetniRok.Rok, fd.Cislo);
                        ps.Ucet = fd.UcetZavazku;
                        ps.VariabilniSymbol = fd.VariabilniSymbol;
                        ps.KonstantniSymbol = fd.KonstantniSymbol;
                        ps.SpecifickySymbol = fd.SpecifickySymbol;
                        ps.DatumZapisu = fd.Datum;
                        ps.DatumSplatnosti = fd.DatumSplatnosti;
                        ps.Subjekt = fd.PravniSubjekt;
                        ps.NazevSubjektu = fd.PravniSubjektJmeno;
                        ps.CastkaPredpis = decimal.Zero;
                        ps.Mena = fd.Mena;
                        ps.KurzMeny = fd.KurzMeny;
                        ps.ZpusobUhrady = fd.ZpusobUhrady;
                        ps.CisloBU = fd.BankovniUcet?.CisloBUKomplet;
                        ps.Text = fd.Popis?.Substring(0, Math.Min(fd.Popis.Length, 100));
                    }
                }
                // The movement is deleted whenever it exists, and the reference is cleared either
                // way.
                if(fd.PohybSaldokonta != null) { 
                    fd.PohybSaldokonta.Delete();
                }
                fd.PohybSaldokonta = null;
            }
        }

        public override void NastavHodnotyPodleSablony(FakturaDosla data)
        {
            base.NastavHodnotyPodleSablony(data);

            // Only a SablonaFakturaDosla template applies. A null Sablona also fails this type
            // test, so the method returns.
            if(!(data.Sablona is SablonaFakturaDosla))
            {
                return;
            }

            SablonaFakturaDosla sablona = (SablonaFakturaDosla)data.Sablona;
            if (sablona != null)
            {
                FakturaDosla predchozi = (FakturaDosla)data.PredchazejiciDoklad;

                data.ZpusobPorizeni = sablona.ZpusobPorizeniHodnota;

                // Popis, KonstantniSymbol and Mena each follow the same rule. Zadaná_hodnota takes
                // the template value, Opakovat copies from PredchazejiciDoklad when there is one,
                // and any other variant leaves the field as it is.
                if (sablona.PopisVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                {
                    data.Popis = sablona.PopisHodnota;
                }
                else if (sablona.PopisVarianta == VariantaDoplneniZSablonyEnum.Opakovat && predchozi != null)
                {
                    data.Popis = predchozi.Popis;
                }
                if (sablona.KSVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                {
                    data.KonstantniSymbol = sablona.KSHodnota;
                }
                else if (sablona.KSVarianta == VariantaDoplneniZSablonyEnum.Opakovat && predchozi != null)
                {
                    data.KonstantniSymbol = predchozi.KonstantniSymbol;
                }
                if (sablona.MenaVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                {
                    data.Mena = sablona.MenaHodnota;
                }
                else if (sablona.MenaVarianta == VariantaDoplneniZSablonyEnum.Opakovat && predchozi != null)
                {
                    data.Mena = predchozi.Mena;
                }
                // UcetZavazku is always overwritten, even when the template's value is null.
                data.UcetZavazku = sablona.UcetHodnota;
                // Template rows are appended to any existing rows. Each new row joins the
                // collection before its fields are set, and a field is copied only when the
                // template holds a value.
                if (sablona.Radky.Count > 0)
                {
                    foreach (SablonaRadekFakturyDosle item in sablona.Radky)
                    {
                        RadekFakturyDosle r = new RadekFakturyDosle(data.Session);
                        data.Radky.Add(r);

                        if (item.Produkt != null)
                            r.Produkt = item.Produkt;

                        if (item.SkupinaDPH != null)
                            r.SkupinaDPH = item.SkupinaDPH;

                        if (!string.IsNullOrWhiteSpace(item.Text))
                            r.Text = item.Text;

                        if (item.Mnozstvi != 0)
                            r.Mnozstvi = item.Mnozstvi;

                        if (item.Cena != decimal.Zero)
                            r.Cena = item.Cena;

                        // A fixed amount is used only when the template row has neither price nor
                        // quantity. Example: Castka 500 with Cena 0 and Mnozstvi 0 gives 500. With
                        // Mnozstvi 2 and Cena 250, Castka is not set directly.
                        if (item.Castka != decimal.Zero && item.Cena == decimal.Zero && item.Mnozstvi == 0)
                            r.Castka = item.Castka;

                        if (item.Ucet != null)
                            r.Ucet = item.Ucet;

                        if (item.Stredisko != null)
                            r.Stredisko = item.Stredisko;

                        if (item.Cinnost != null)
                            r.Cinnost = item.Cinnost;

                        if (item.Zakazka != null)
                            r.Zakazka = item.Zakazka;
                    }
                }
                // Schvaleno is set last, after the header fields and rows are in place.
                data.Schvaleno = sablona.SchvalenoHodnota;
            }
        }

        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get
            {
                // Adds these names to the collection returned by base.PropertiesToValidate and
                // returns that same collection.
                Collection<string> mp = base.PropertiesToValidate;

                mp.Add("Schvaleno");
                mp.Add("RozpisDPH");
                mp.Add("DUZP");
                mp.Add("CastkaPredpis");
                mp.Add("VariabilniSymbol");
                mp.Add("EvidencniCisloDD");
                mp.Add("DatumVystaveni");
                mp.Add("DatumPorizeni");
                mp.Add("MistoPlneni");
                mp.Add("BankovniUcet");

                mp.Add("Popis");

                return mp;
            }
        }

        #region METODY NACTENI PRIJEMEK

        public virtual bool NactiPohybyZPrijemek(FakturaDosla faktura, IEnumerable<Prijemka> prijemky, ref string chyba)
        {
            // Row events are suspended for the whole load; the early return below resumes them.
            faktura.Radky.SuspendChangedEvents();
            // The early return leaves the receipts untouched.
            if (faktura.DatovyProstor.ReadOnly)
            {
                chyba = "Faktura není ve stavu editace";
                SupervisorCore.HideWaitForm();
                faktura.Radky.ResumeChangedEvents();
                return false;
            }

            //pri ukladani chceme zablokovat vsechny prijemky, ktere jsou zahrnuty do generovani tak, aby se behem ukladani
            //fakturydosle nezmenily. ak niektora neje zablokovana, vsetky sa odblokuju
            bool OK = true;
            bool bezChyb = true;
            // Locking stops at the first failure. OdblokujCislo(false) is then called on every
            // receipt in the list, including ones never locked, and nothing is loaded. On success
            // the receipts stay locked when this method returns.
            foreach (Prijemka item in prijemky)
            {
                if (!item.ZablokujKOprave())
                {
                    chyba = "Nejde zablokovat příjemka " + item.ThisString;
                    OK = false;
                    break;
                }
            }
            if (!OK)
            {
                foreach (Prijemka item in prijemky)
                {
                    item.OdblokujCislo(false);
                }
                bezChyb = false;
            }
            else
            {
                // prazdna records whether the invoice had no rows at the start. It turns false
                // after the first receipt taken, so only that receipt sets HS_Obj,
                // VariabilniSymbol and ObchodniZastupce.
                bool prazdna = true;
                if (faktura.Radky.Any())
                {
                    prazdna = false;
                }
                // jeJichVice is false only for an existing invoice loaded with exactly one
                // receipt. In that case the supplier check is skipped and the receipt's Subjekt
                // replaces the invoice's.
                bool jeJichVice = true;
                if (!faktura.IsNew && prijemky.Count() == 1)
                {
                    jeJichVice = false;
                }
                List<RadekFakturyDosle> noveRadky = new List<RadekFakturyDosle>();
                List<Prijemka> nactene = new List<Prijemka>();
                foreach (Prijemka prijemka in prijemky)
                {
                    // A receipt linked to another invoice is skipped and bezChyb turns false. Each
                    // later skip overwrites chyba, so only the last message remains.
                    if (prijemka.FakturaDosla != null)
                    {
                        if (prijemka.FakturaDosla.Oid != faktura.Oid)
                        {
                            chyba = string.Format("Příjemka {0} nepřevzata, již přiřazena k faktuře {1}", prijemka.ThisString, prijemka.FakturaDosla.ThisString);
                            bezChyb = false;
                            continue;
                        }
                    }

                    // Prepise dodavatele na jeho PS
                    var prip = prijemka.Subjekt;
                  
                    // A receipt from a different Subjekt that shares the invoice subject's
                    // PravniSubjekt is taken under that PravniSubjekt. Example: two branches of
                    // one legal entity leave the invoice on the legal entity. Any other supplier
                    // is skipped.
                    if (jeJichVice && faktura.Subjekt != null && faktura.Subjekt != prip)
                    {
                        if (faktura.Subjekt.PravniSubjekt == prip.PravniSubjekt)
                        {
                            prip = prip.PravniSubjekt;
                        }
                        else
                        {
                            bezChyb = false;
                            chyba = string.Format("Příjemka {0} nepřevzata, jiný dodavatel", prijemka.ThisString);
                            continue;
                        }
                    }

                    // Each receipt taken overwrites the header, so for name, addresses, Zakazka,
                    // Mena and Popis the last receipt wins.
                    faktura.Subjekt = prip;

                    faktura.PravniSubjektJmeno = prijemka.PravniSubjektJmeno;
                    faktura.PravniSubjektJmeno2 = prijemka.PravniSubjektJmeno2;

                    faktura.ProvozovnaJmeno = prijemka.ProvozovnaJmeno;

                    // Address objects are created only when missing. A receipt without an address
                    // leaves the earlier values in place.
                    if (faktura.SubjektSidlo == null)
                    {
                        faktura.SubjektSidlo = new PostovniAdresa(faktura.Session);
                    }
                    if (prijemka.SubjektSidlo != null)
                    {
                        faktura.SubjektSidlo.Adresat1 = prijemka.SubjektSidlo.Adresat1;
                        faktura.SubjektSidlo.Adresat2 = prijemka.SubjektSidlo.Adresat2;
                        faktura.SubjektSidlo.Ulice = prijemka.SubjektSidlo.Ulice;
                        faktura.SubjektSidlo.PSC = prijemka.SubjektSidlo.PSC;
                        faktura.SubjektSidlo.Obec = prijemka.SubjektSidlo.Obec;
                        faktura.SubjektSidlo.Zeme = prijemka.SubjektSidlo.Zeme;
                    }
                    faktura.Zakazka = prijemka.Zakazka;

                    if (prijemka.DodaciAdresaShodna)
                    {
                        faktura.DodaciAdresaShodna = true;
                    }
                    else
                    {
                        if (faktura.ProvozovnaAdresa == null)
                        {
                            faktura.ProvozovnaAdresa = new PostovniAdresa(faktura.Session);
                        }
                        faktura.DodaciAdresaShodna = false;
                        if (prijemka.ProvozovnaAdresa != null)
                        {
                            faktura.ProvozovnaAdresa.Adresat1 = prijemka.ProvozovnaAdresa.Adresat1;
                            faktura.ProvozovnaAdresa.Adresat2 = prijemka.ProvozovnaAdresa.Adresat2;
                            faktura.ProvozovnaAdresa.Ulice = prijemka.ProvozovnaAdresa.Ulice;
                            faktura.ProvozovnaAdresa.PSC = prijemka.ProvozovnaAdresa.PSC;
                            faktura.ProvozovnaAdresa.Obec = prijemka.ProvozovnaAdresa.Obec;
                            faktura.ProvozovnaAdresa.Zeme = prijemka.ProvozovnaAdresa.Zeme;
                        }
                    }

                    faktura.Mena = prijemka.Mena;
                    faktura.Popis = prijemka.Popis;

                    // Example on an empty invoice: receipts dated day 3 and then day 1. The first
                    // sets DUZP and Datum to day 3; the second is neither first nor later, so day
                    // 3 stays. With several receipts, the latest date ends up on the invoice.
                    if (prazdna || faktura.Datum == DateTime.MinValue || faktura.Datum < prijemka.Datum)
                    {
                        faktura.DUZP = prijemka.Datum;
                        faktura.Datum = faktura.DUZP;
                    }

                    if (prazdna)
                    {
                        faktura.HS_Obj = prijemka.HS_Obj;
                        faktura.VariabilniSymbol = prijemka.HS_Obj;
                        faktura.Mena = prijemka.Mena;

                        if (prijemka.ObchodniZastupce != null)
                        {
                            faktura.ObchodniZastupce = prijemka.ObchodniZastupce;
                        }
                    }
                    prazdna = false;
                    
                    //vytvoření jednoho kumulovaného řádku
                    RadekFakturyDosle rf = new RadekFakturyDosle(faktura.Session);

                    // A receipt already linked to this invoice replaces the rows that existed
                    // before this load, so loading it again does not add a second row.
                    if (prijemka.FakturaDosla != null)
                    {
                        foreach (RadekFakturyDosle item in faktura.Radky.Except(noveRadky).ToList())
                        {
                            item.Delete();
                        }
                    }

                    faktura.Radky.Add(rf);
                    // Each receipt becomes one row carrying its CastkaBezDPH and a link to the
                    // receipt.
                    rf.Castka = prijemka.CastkaBezDPH;
                    rf.Prijemka = prijemka;
                    noveRadky.Add(rf);
                    nactene.Add(prijemka);

                    Ucet analytickyUcet = null;
                    // The account comes from the first movement of a stock product: a VazbaDPMS
                    // matching its DP and the product's MS supplies Protiucet. Otherwise the row's
                    // account stays null.
                    PohybProduktu pp = prijemka.PohybyProduktu.FirstOrDefault(x => x.Produkt != null && x.Produkt.JeSkladovaPolozka);
                    if (pp != null && pp.DP != null)
                    {
                        if (pp.Produkt?.MS != null)
                        {
                            analytickyUcet = faktura.Session.Query<VazbaDPMS>().
                                FirstOrDefault(x => x.DP.Oid == pp.DP.Oid && x.MS.Oid == pp.Produkt.MS.Oid)?.Protiucet;
                        }
                    }
                    rf.Ucet = analytickyUcet;

                    rf.Text = "Pořízení zásob";

                    //prikopirovani soboru z prijemky do faktury
                    AXGUID guidFa = faktura.GetAXGUID();
                    AXGUID guidPri = prijemka.GetAXGUID();
                    if (guidFa != null && guidPri != null)
                    {
                        guidFa.VytvorSlozkuObjektuPokudPotreba(false);
                        foreach (SouborVeSlozce soubor in guidPri.Soubory)
                        {
                            if (guidFa.Slozka.Soubory.FirstOrDefault(x => x.Soubor.Oid == soubor.Soubor.Oid) == null)
                                guidFa.Slozka.Soubory.Add(new SouborVeSlozce(faktura.Session)
                                {
                                    Soubor = soubor.Soubor
                                });
                        }
                    }
                }
                // Only the first loaded receipt is linked to the invoice with its unbilled product
                // movements.
                doplnFakturuZPrijemek(faktura, nactene);
            }

            // The wait form is hidden here even though this overload does not show it. The
            // key-based overload shows it before delegating.
            SupervisorCore.HideWaitForm();
            faktura.Radky.ResumeChangedEvents();
            return bezChyb;
        }

        public virtual bool NactiPohybyZPrijemek(FakturaDosla faktura,
            IEnumerable<int> klicePrijemekKNacteni, ref string chyba)
        {
            // Shows the wait window that the called overload later hides.
            SupervisorCore.ShowWaitWindow("Načítám příjemky", null);

            if (faktura.DatovyProstor.ReadOnly)
            {
                chyba = "Faktura není ve stavu editace";
                SupervisorCore.HideWaitForm();
                return false;
            }

            List<Prijemka> prijemky = new List<Prijemka>();
            foreach (int item in klicePrijemekKNacteni)
            {
                // Objects already loaded in the session are taken first. Only the remaining keys
                // go to one database query, and keys matching nothing are dropped.
                Prijemka prij = faktura.Session.GetLoadedObjectByKey<Prijemka>(item);
                if (prij != null)
                {
                    prijemky.Add(prij);
                }
            }

            IEnumerable<int> klice = klicePrijemekKNacteni.Except(prijemky.Select(x => x.Oid).ToArray());

            prijemky.AddRange(faktura.Session.Query<Prijemka>().Where(x => klice.Contains(x.Oid)).ToList());

            return NactiPohybyZPrijemek(faktura, prijemky, ref chyba);
        }

        public virtual void doplnFakturuZPrijemek(FakturaDosla faktura, IEnumerable<Prijemka> prijemky)
        {
            // An empty list does nothing. Otherwise only the first receipt is linked, and its
            // product movements that have a product but no invoice are assigned to this invoice.
            Prijemka prijemka = prijemky.FirstOrDefault();
            if (prijemka == null)
                return;
            prijemka.FakturaDosla = faktura;
            List<PohybProduktu> ppRadky = prijemka.PohybyProduktu.Where(x => x.FakturaDosla == null && x.Produkt != null).ToList();
            if (ppRadky.Any())
            {
                foreach (PohybProduktu item in ppRadky)
                {
                    item.FakturaDosla = prijemka.FakturaDosla;
                }
            }
        }

        //metoda nacita z minula
        public virtual bool NactiUcetZPredchoziFaktury(FakturaDosla faktura, ref string chyba)
        {
            // Copies the posting of an earlier FakturaDosla onto this invoice's rows, and copies
            // its Popis when a match is found. Returns false with a message in chyba when no
            // earlier invoice matches, leaving the rows as they were.
            faktura.Radky.SuspendChangedEvents();
            if (faktura.DatovyProstor.ReadOnly)
            {
                chyba = "Faktura není ve stavu editace";
                SupervisorCore.HideWaitForm();
                faktura.Radky.ResumeChangedEvents();
                return false;
            }
            bool OK = true;
            bool bezChyb = false;
            // castkaCelkem is taken before any row changes. It is the target that the copied row
            // amounts are checked against.
            decimal castkaCelkem = faktura.CastkaBezDPH, castkaRadku = 0;
            // datumDo is midnight after the invoice date, so "< datumDo" includes the whole
            // invoice day. Example: an invoice dated day 10 at 15:00 gives datumDo day 11 at
            // 00:00.
            DateTime datumDo = faktura.Datum.Date.AddDays(1);

            // The first search looks for the same Subjekt, dated up to the end of the invoice day,
            // a different Oid and the same CastkaBezDPH. It takes the newest by Datum, then by
            // Oid. The query reads faktura.Subjekt.Oid, so Subjekt must be set.
            FakturaDosla f = faktura.Session.Query<FakturaDosla>().
                Where(y =>
                y.Subjekt.Oid == faktura.Subjekt.Oid &&
                y.Datum < datumDo &&
                y.Oid != faktura.Oid &&
                y.CastkaBezDPH == faktura.CastkaBezDPH).OrderByDescending(y => y.Datum).ThenByDescending(y => y.Oid).FirstOrDefault();

            // With a single-row match, every current row takes its Ucet, Stredisko, Zakazka,
            // Cinnost and Stroj. Amounts and texts stay as they are, and no remainder row is
            // added.
            if (f != null && f.Radky.Count == 1)
            {
                foreach (RadekFakturyDosle ri in f.Radky)
                {
                    foreach (RadekFakturyDosle item in faktura.Radky)
                    {
                        item.Ucet = ri.Ucet;
                        item.Stredisko = ri.Stredisko;
                        item.Zakazka = ri.Zakazka;
                        item.Cinnost = ri.Cinnost;
                        item.Stroj = ri.Stroj;
                    }
                    bezChyb = true;
                }
            }
            else if (f != null && faktura.Radky.Count == f.Radky.Count)
            {
                // With equal row counts, rows are paired by CisloRadku and take amount, text and
                // dimensions. castkaRadku sums the amounts of the matched rows.
                foreach (RadekFakturyDosle ri in f.Radky)
                {
                    foreach (RadekFakturyDosle item in faktura.Radky)
                    {
                        if (item.CisloRadku == ri.CisloRadku)
                        {
                            item.CisloRadku = ri.CisloRadku; 
                            item.Castka = ri.Castka;
                            item.Text = ri.Text;
                            item.Ucet = ri.Ucet;
                            item.Stredisko = ri.Stredisko;
                            item.Zakazka = ri.Zakazka;
                            item.Cinnost = ri.Cinnost;
                            item.Stroj = ri.Stroj;
                            castkaRadku += ri.Castka;
                        }
                    }
                    bezChyb = true;
                }
                //došoupal jsem částku a není rozepsaná celá
                if (castkaCelkem - castkaRadku != decimal.Zero)
                {
                    RadekFakturyDosle r = new RadekFakturyDosle(faktura.Session);
                    faktura.Radky.Add(r);
                    r.Text = "Zbýva rozepsat";
                }
            }
            else if (f != null && faktura.Radky.Count != f.Radky.Count)
            {
                // With a different row count, all current rows are deleted and replaced with
                // copies of the earlier rows, keeping their CisloRadku.
                foreach (RadekFakturyDosle item in faktura.Radky.ToList())
                {
                    item.Delete();
                }

                foreach (RadekFakturyDosle ri in f.Radky)
                {
                    RadekFakturyDosle r = new RadekFakturyDosle(faktura.Session);
                    faktura.Radky.Add(r);

                    r.CisloRadku = ri.CisloRadku;
                    r.Castka = ri.Castka;
                    r.Text = ri.Text;
                    r.Ucet = ri.Ucet;
                    r.Stredisko = ri.Stredisko;
                    r.Zakazka = ri.Zakazka;
                    r.Cinnost = ri.Cinnost;
                    r.Stroj = ri.Stroj;
                    castkaRadku += ri.Castka;
                }
                //došoupal jsem částku a není rozepsaná celá
                if (castkaCelkem - castkaRadku != decimal.Zero)
                {
                    RadekFakturyDosle r = new RadekFakturyDosle(faktura.Session);
                    faktura.Radky.Add(r);
                    r.Text = "Zbýva rozepsat";
                }
                bezChyb = true;
            }
            else
            {
                // Reached only when the first search found nothing, because the three branches
                // above cover every non-null match. The fallback looks for the same
                // PravniSubjektJmeno, dated from 140 days before the invoice date to the end of
                // its day, with a different CastkaBezDPH. The same three cases then apply.
                DateTime datumNa = faktura.Datum.AddDays(-140);
                f = faktura.Session.Query<FakturaDosla>().
                Where(y => y.PravniSubjektJmeno == faktura.PravniSubjektJmeno &&
                y.Datum >= datumNa && y.Datum < datumDo && y.Oid != faktura.Oid &&
                y.CastkaBezDPH != faktura.CastkaBezDPH).OrderByDescending(y => y.Datum).ThenByDescending(y => y.Oid).FirstOrDefault();

                if (f != null && f.Radky.Count == 1)
                {
                    foreach (RadekFakturyDosle ri in f.Radky)
                    {
                        foreach (RadekFakturyDosle item in faktura.Radky)
                        {
                            item.Ucet = ri.Ucet;
                            item.Stredisko = ri.Stredisko;
                            item.Zakazka = ri.Zakazka;
                            item.Cinnost = ri.Cinnost;
                            item.Stroj = ri.Stroj;
                        }
                        bezChyb = true;
                    }
                }
                else if (f != null && faktura.Radky.Count == f.Radky.Count)
                {
                    foreach (RadekFakturyDosle ri in f.Radky)
                    {
                        foreach (RadekFakturyDosle item in faktura.Radky)
                        {
                            if (item.CisloRadku == ri.CisloRadku)
                            {
                                item.CisloRadku = ri.CisloRadku;
                                item.Castka = ri.Castka;
                                item.Text = ri.Text;
                                item.Ucet = ri.Ucet;
                                item.Stredisko = ri.Stredisko;
                                item.Zakazka = ri.Zakazka;
                                item.Cinnost = ri.Cinnost;
                                item.Stroj = ri.Stroj;
                                castkaRadku += ri.Castka;
                            }
                        }
                        bezChyb = true;
                    }
                    //došoupal jsem částku a není rozepsaná celá
                    if (castkaCelkem - castkaRadku != decimal.Zero)
                    {
                        RadekFakturyDosle r = new RadekFakturyDosle(faktura.Session);
                        faktura.Radky.Add(r);
                        r.Text = "Zbýva rozepsat";
                    }
                }
                else if (f != null && faktura.Radky.Count != f.Radky.Count)
                {
                    foreach (RadekFakturyDosle item in faktura.Radky.ToList())
                    {
                        item.Delete();
                    }

                    foreach (RadekFakturyDosle ri in f.Radky)
                    {
                        RadekFakturyDosle r = new RadekFakturyDosle(faktura.Session);
                        faktura.Radky.Add(r);

                        r.CisloRadku = ri.CisloRadku;
                        r.Castka = ri.Castka;
                        r.Text = ri.Text;
                        r.Ucet = ri.Ucet;
                        r.Stredisko = ri.Stredisko;
                        r.Zakazka = ri.Zakazka;
                        r.Cinnost = ri.Cinnost;
                        r.Stroj = ri.Stroj;
                        castkaRadku += ri.Castka;
                    }
                    bezChyb = true;
                    //došoupal jsem částku a není rozepsaná celá
                    if (castkaCelkem - castkaRadku != decimal.Zero)
                    {
                        RadekFakturyDosle r = new RadekFakturyDosle(faktura.Session);
                        faktura.Radky.Add(r);
                        r.Text = "Zbýva rozepsat";
                    }
                }
            }
           
            // bezChyb is true only when some earlier invoice supplied the posting, and that
            // invoice's Popis replaces the current one.
            if (bezChyb)
            {
                faktura.Popis = f.Popis;
            }

            if (!bezChyb)
            {
                chyba  = "Nenalezena vhodná faktura pro pro doplnění účtování z minula.";
                OK = false;
            }

            SupervisorCore.HideWaitForm();
            faktura.Radky.ResumeChangedEvents();
            return OK;
        }


        public virtual bool NactiUcetZPredchoziFaktury(FakturaDosla faktura, IEnumerable<int> KliceFakturkKNacteni, ref string chyba)
        {
            // Shows the wait window and checks the read-only state before delegating to the
            // overload that hides the window.
            SupervisorCore.ShowWaitWindow("Načítam účet z předchozích dokladů", null);

            if (faktura.DatovyProstor.ReadOnly)
            {
                chyba = "Faktura není ve stavu editace";
                SupervisorCore.HideWaitForm();
                return false;
            }

            return NactiUcetZPredchoziFaktury(faktura, ref chyba);
        }


        public virtual bool PoZuctujRadkyFaktury(FakturaDosla data, DateTime datum, UcetniMesic ucetniMesic, ref string chyby)
        {
            return true;
        }



        #endregion
    }
}
