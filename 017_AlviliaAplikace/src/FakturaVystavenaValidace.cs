/*
 * Validation and change handling for FakturaVystavena, attached to an AXSpace as its proxy. It
 * also imports header data and rows into an invoice from DodaciList, Vydejka and PohybPrace
 * records. Static checks feed both the preparation-time questions and the object validation in
 * OnChanged, which also covers initialization, property changes and deletion. The import overloads
 * that take integer keys show the wait window, turn the keys into objects and delegate to the
 * object-list overloads. Those overloads hide the wait window, and each exit path resumes the
 * suspended Radky change events. Import failures go back through the ref parameter chyba and a
 * false result.
 */
using Torravio.Framework;
using Torravio.WMS;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Net.Mail;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Web;
using System.Xml.Serialization;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(FakturaVystavena))]
    public partial class FakturaVystavenaValidace : DokladValidace<FakturaVystavena>
    {
        /// <summary>
        /// Every validation instance subscribes dataSpace_SavingExceptionOccured to the space it is
        /// built for, so each construction adds one more handler to that space's
        /// SavingExceptionOccured event.
        /// </summary>
        public FakturaVystavenaValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
            dataSpace.SavingExceptionOccured += dataSpace_SavingExceptionOccured;
        }

        /// <summary>
        /// Yields one message per missing header item, lazily and in a fixed order: payment method,
        /// receivable account, currency, then exchange rate. OnChanged takes only the first
        /// message, so a caller that needs every problem must enumerate the whole sequence. With
        /// ZpusobUhrady set but Mena null and KurzMeny 0, the sequence is the currency message
        /// followed by the rate message.
        /// </summary>
        public static IEnumerable<string> ChybyPovinnychUdajuHlavicky(FakturaVystavena data)
        {
            if (data.ZpusobUhrady == null)
            {
                yield return "Nazadán způsob úhrady";
            }
            if (data.UcetPohledavky == null)
            {
                yield return "Nazadán účet pohledávky";
            }
            if (data.Mena == null)
            {
                yield return "Nazadána měna";
            }
            // A rate of 0 is always reported. A rate of 1 is reported only for a currency whose
            // JeNarodniMena is false: a foreign currency at 1 yields the foreign-rate message,
            // while the national currency at 1 passes. When Mena is null, only the zero-rate case
            // can be reported here.
            if (data.KurzMeny == 0)
            {
                yield return "Nazadán kurz měny";
            }
            else if (data.Mena != null && !data.Mena.JeNarodniMena && data.KurzMeny == 1)
            {
                yield return "Nazadán kurz cizí měny";
            }
        }

        /// <summary>
        /// Precondition: the space must be read-only and must carry a ProtokolDotazuDokladu,
        /// otherwise the call throws before any check runs. The DUZP question and the
        /// incomplete-posting notice run only when the invoice is not opened just for posting.
        /// MaSeProvestZuctovani runs only for an edit of a posted document by a user whose role has
        /// PravoUctovat. The string result comes from ZkontrolovatExistujiciRezervace.
        /// </summary>
        public static string ZkontrolovatDotazyPriPriprave(DatovyProstor prostor, FakturaVystavena data)
        {
            // Both conditions are required. A writable space, or a read-only space without a
            // question log, raises InvalidOperationException.
            if (!prostor.ReadOnly || prostor.ProtokolDotazuDokladu == null)
            {
                throw new InvalidOperationException("Kontrola dotazů přípravy vyžaduje prostor pouze pro čtení s protokolem dotazů.");
            }
            if (!data.OtevrenJenKZuctovani)
            {
                PotvrditDatumDuzp(prostor, data);

                UpozornitNaNeuplneZuctovani(prostor, data);
            }
            if ((data.EditaceZuctovanehoDokladu) && (Role.RolePrihlasenehouzivatele.PravoUctovat))
            {
                MaSeProvestZuctovani(prostor, data);
            }
            return ZkontrolovatExistujiciRezervace(prostor, data);
        }

        /// <summary>
        /// Compares calendar dates only, so the time of day never triggers the question. Example:
        /// DUZP on the 10th and DatumPorizeni on the 9th raises a YesNoCancel question through
        /// ProtokolDotazuDokladu.Zobrazit. Only a No answer returns false; Yes, Cancel or an equal
        /// or earlier DUZP return true. OnChanged turns false into a validation error.
        /// </summary>
        internal static bool PotvrditDatumDuzp(AXSpace prostor, FakturaVystavena data)
        {
            if (data.DUZP.Date > data.DatumPorizeni.Date)
            {
                var vysledekDialogu = ProtokolDotazuDokladu.Zobrazit(prostor, "DUZP je vyšší než datum vystavení faktury." + Environment.NewLine + "Uložit?", "Kontrola DUZP", SupervisorCore.AXDialogButtons.YesNoCancel, null, data);
                if (vysledekDialogu == SupervisorCore.AXDialogResultEnum.No)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true when it shows the notice, meaning the receivable is not fully posted. It
        /// checks only accounting documents that have at least one entry and a receivable account.
        /// The MD-side entries on UcetPohledavky are summed and compared with Castka. Example:
        /// Castka 1210 with MD entries of 1000 on the receivable and 210 on another account gives
        /// 1000, which differs from 1210, so the notice is shown and true is returned.
        /// </summary>
        internal static bool UpozornitNaNeuplneZuctovani(AXSpace prostor, FakturaVystavena data)
        {
            if ((data.JeUcetniDoklad == true) && (data.UcetniZapisy.Count > 0) && (data.UcetPohledavky != null))
            {
                if (data.Castka != data.UcetniZapisy.Where(x => x.Strana == StranaObratuUctuEnum.MD && x.Ucet == data.UcetPohledavky).Sum(x => x.Castka))
                {
                    ProtokolDotazuDokladu.Zobrazit(prostor, "Nekompletně zúčtovaná faktura.", "", SupervisorCore.AXDialogButtons.OK, null, data);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// After the base prefetch, the four child collections of this one invoice are loaded in a
        /// single PreFetch call, so later access to rows, groups, DPH rows and advance deductions
        /// does not load each collection separately.
        /// </summary>
        public override void OnPrefetch(FakturaVystavena data)
        {
            base.OnPrefetch(data);

            data.Session.PreFetch(data.ClassInfo, new FakturaVystavena[] { data }, "Radky", "Skupiny", "RadkyDPH", "OdpoctyZaloh");
        }

        /// <summary>
        /// Shows the wait window first, so every return path must hide it. The read-only exit hides
        /// it here, and the delegated overload hides it on its own paths. Objects already loaded in
        /// the session are reused, and only the remaining keys are queried. Example: keys 5, 7 and
        /// 9 with 7 already loaded query only 5 and 9, and the list holds 7 followed by 5 and 9.
        /// </summary>
        public virtual bool NactiPohybyZDodacichListu(FakturaVystavena faktura, IEnumerable<int> kliceDodacichListuKNacteni, ref string chyba)
        {
            SupervisorCore.ShowWaitWindow("Načítám podklady k fakturaci");
            if (faktura.DatovyProstor.ReadOnly)
            {
                chyba = "Faktura není ve stavu editace";
                SupervisorCore.HideWaitForm();
                return false;
            }
            List<DodaciList> dodaky = new List<DodaciList>();
            foreach (int klic in kliceDodacichListuKNacteni)
            {
                var objekt = faktura.Session.GetLoadedObjectByKey<DodaciList>(klic);
                if (objekt != null)
                {
                    dodaky.Add(objekt);
                }
            }
            // Except yields each remaining key once, and it is evaluated when the query below
            // runs, after the loaded objects have been collected.
            IEnumerable<int> klice = kliceDodacichListuKNacteni.Except(dodaky.Select(x => x.Oid).ToArray());
            dodaky.AddRange(faktura.Session.Query<DodaciList>().Where(x => klice.Contains(x.Oid)).ToList());
            return NactiPohybyZDodacichListu(faktura,dodaky, ref chyba);
        }

        /// <summary>
        /// Flow: read the cumulation setting, suspend row events, stop if read-only, build the
        /// DP-MS account index, lock every note, then process each note. A rejected note sets vseOk
        /// to false and moves on to the next, and chyba keeps only the last message written. Per
        /// note, the header is copied and checked against the first note, old rows of its group are
        /// replaced, and advance deductions are linked. After the loop come rounding and the refund
        /// account for a negative invoice.
        /// </summary>
        public virtual bool NactiPohybyZDodacichListu(FakturaVystavena faktura, IEnumerable<DodaciList> dodaky, ref string chyba)
        {

            // With a SablonaFakturaVystavena whose KumulovatRadkyFV is true, movements are grouped
            // into cumulated rows. Otherwise, or without such a template, each movement becomes
            // its own row.
            bool preberatPolozky = false;
            if(faktura.Sablona != null &&faktura.Sablona is SablonaFakturaVystavena)
            {
                preberatPolozky= ((SablonaFakturaVystavena)faktura.Sablona).KumulovatRadkyFV;
            }
            
            // Row change events stay suspended for the whole import. The read-only exit, the index
            // failure exit and the normal end each resume them.
            faktura.Radky.SuspendChangedEvents();
            if (faktura.DatovyProstor.ReadOnly)
            {
                chyba = "Faktura není ve stavu editace";
                SupervisorCore.HideWaitForm();
                faktura.Radky.ResumeChangedEvents();
                return false;
            }
            bool lzeZamykat = true;
            bool vseOk = true;

            UniqueCaseInsensitiveIndex<VazbaDPMS> vazbyDPMS;
            try
            {
                // The index is keyed by the DP code concatenated with the MS code, compared
                // case-insensitively, and is later searched with the same concatenation built from
                // each movement. Any exception while building it aborts the import before any note
                // is locked, with a message about an incomplete DP-MS table.
                vazbyDPMS = new UniqueCaseInsensitiveIndex<VazbaDPMS>(faktura.DatovyProstor, x => x.DP?.Kod + x.MS?.Kod);
            }
            catch
            {
                ProtokolDotazuDokladu.Zobrazit(DataSpace, "Nekompletní číselník vazeb DP-MS.");
                SupervisorCore.HideWaitForm();
                faktura.Radky.ResumeChangedEvents();
                return false;
            }

            // Locking is all-or-nothing. The first note that ZablokujKOprave refuses stops the
            // loop, and OdblokujCislo is then called on every note in the list, including notes
            // the loop never reached. Nothing on the invoice is changed in that case.
            foreach (DodaciList dl in dodaky)
            {
                if (!dl.ZablokujKOprave())
                {
                    chyba = "Nejde zablokovat DL " + dl.ThisString;
                    lzeZamykat = false;
                    break;
                }
            }
            if (!lzeZamykat)
            {
                foreach (DodaciList dl in dodaky)
                {
                    dl.OdblokujCislo();
                }
                vseOk = false;
            }
            else
            {
                // prvni is true only for an invoice without rows. In that case the first accepted
                // note may overwrite JsouCenySDPH, PlatceDPH and Mena. On an invoice that already
                // has rows, any difference in these fields rejects the note instead.
                bool prvni = true;
                if (faktura.Radky.Any())
                {
                    prvni = false;
                }
                // A saved invoice receiving exactly one note skips the customer comparison below,
                // so that note's subject simply replaces the invoice's. New invoices, and imports
                // of several notes, keep the comparison.
                bool povolitRuzneOdberatele = true;
                if (!faktura.IsNew && dodaky.Count() == 1)
                {
                    povolitRuzneOdberatele = false;
                }

                FakturaVystavena vyfakturovana = null;
                bool korekceDPH = false;
                // vyfakturovana holds the invoice of an original note, for the rounding step.
                // korekceDPH records that at least one new advance deduction was added, so the DPH
                // correction runs once after all notes are processed.
                foreach (DodaciList dl in dodaky)
                {
                    // Only notes of type Dodací_list are invoiced. Any other type is rejected with
                    // a message and skipped.
                    if (dl.Typ != TypDodacihoListuEnum.Dodací_list)
                    {
                        chyba = string.Format("Dodací list {0} nepřevzán, není doklad k fakturaci", dl.ThisString);
                        vseOk = false;
                        continue;
                    }
                    // The note's validation gets PriFakturaci before any of the checks below, so
                    // the flag stays set even when the note is rejected later in this iteration.
                    dl.DejValidace<DodaciListValidace>().PriFakturaci = true;
                    Subjekt subjektFaktury = dl.Subjekt;
                    Firma novyOdberatel = null;

                    // When the note's firm has FakturovatNaFirmu, that firm becomes the invoiced
                    // subject and novyOdberatel. This later fills the header from the firm and
                    // skips copying contacts, addresses, Zakazka and header and footer texts from
                    // the note.
                    if (dl.Subjekt != null && dl.Subjekt.Firma != null)
                    {
                        Firma fakturacePodrizena = dl.Subjekt.Firma.FakturovatNaFirmu;

                        if (fakturacePodrizena != null)
                        {
                            subjektFaktury = fakturacePodrizena;
                            novyOdberatel = fakturacePodrizena;
                        }
                    }

                    // A different subject is still accepted when both share the same
                    // PravniSubjekt; the invoice subject then becomes that PravniSubjekt. Example:
                    // two branches of one legal entity are billed to the entity itself. Different
                    // legal entities reject the note.
                    if (povolitRuzneOdberatele && faktura.Subjekt != null && faktura.Subjekt != subjektFaktury)
                    {
                        if (faktura.Subjekt?.PravniSubjekt == subjektFaktury?.PravniSubjekt)
                        {
                            subjektFaktury = subjektFaktury?.PravniSubjekt;
                        }
                        else
                        {
                            vseOk = false;
                            chyba = string.Format("Dodací list {0} nepřevzán, jiný odběratel", dl.ThisString);
                            continue;
                        }
                    }

                    // The VAT-payer flag comes from the note unless billing was redirected, in
                    // which case the redirected firm's PlatceDPH is used.
                    bool platceFaktury = dl.PlatceDPH;
                    if (novyOdberatel != null)
                    {
                        faktura.Ico = novyOdberatel.Ico;
                        faktura.DIC = novyOdberatel.Dic;
                        faktura.Subjekt = novyOdberatel;
                        faktura.PravniSubjektJmeno = novyOdberatel.Nazev;
                        faktura.PravniSubjektJmeno2 = novyOdberatel.Nazev1;
                        // The registered address object is created only when the invoice has none,
                        // and its fields are then overwritten from the redirected firm's Sidlo.
                        if (faktura.SubjektSidlo == null)
                        {
                            faktura.SubjektSidlo = new PostovniAdresa(faktura.Session);
                        }
                        faktura.SubjektSidlo.Adresat1 = novyOdberatel.Sidlo.Adresat1;
                        faktura.SubjektSidlo.Adresat2 = novyOdberatel.Sidlo.Adresat2;
                        faktura.SubjektSidlo.Ulice = novyOdberatel.Sidlo.Ulice;
                        faktura.SubjektSidlo.PSC = novyOdberatel.Sidlo.PSC;
                        faktura.SubjektSidlo.Obec = novyOdberatel.Sidlo.Obec;
                        faktura.SubjektSidlo.Zeme = novyOdberatel.Sidlo.Zeme;
                        platceFaktury = novyOdberatel.PlatceDPH;
                    }
                    else
                    {
                        faktura.Ico = dl.Ico;
                        faktura.DIC = dl.DIC;
                        faktura.Subjekt = subjektFaktury;
                        faktura.PravniSubjektJmeno = dl.PravniSubjektJmeno;
                        faktura.PravniSubjektJmeno2 = dl.PravniSubjektJmeno2;
                        faktura.ProvozovnaJmeno = dl.ProvozovnaJmeno;
                        faktura.ZkopirujSidloZ(dl);
                    }
                    // The original tax document number is taken only while the invoice's own value
                    // is blank, from the first note whose PuvodniDL is invoiced. The same
                    // condition records that invoice in vyfakturovana, so later notes cannot
                    // change it.
                    if (string.IsNullOrWhiteSpace(faktura.CisloPuvodnihoDD) && dl.PuvodniDL != null && dl.PuvodniDL.Faktura != null)
                    {
                        faktura.CisloPuvodnihoDD = dl.PuvodniDL.Faktura.EvidencniCisloDD;
                        vyfakturovana = dl.PuvodniDL.Faktura;
                    }
                    if (novyOdberatel == null)
                    {
                        if (dl.Zakazka != null)
                        {
                            // The check runs before this note adds its rows. If any existing row
                            // has no Zakazka or another Zakazka, the header Zakazka is cleared
                            // with validations suspended. Otherwise the note's Zakazka and its
                            // representative details are copied. Example: rows on Zakazka 10 and a
                            // note on Zakazka 12 leave the header without a Zakazka.
                            if (faktura.Radky.Any(x => x.Zakazka == null || (x.Zakazka != null && x.Zakazka.Oid != dl.Zakazka.Oid)))
                            {
                                // Nastavkat zakázku je až po naplnění řádků dokladu
                                base.SuspendValidations();
                                faktura.Zakazka = null;
                                base.ResumeValidations();
                            }
                            else
                            {
                                faktura.Zakazka = dl.Zakazka;
                                Zakazka zakazka = dl.Zakazka;
                                if (subjektFaktury != null && zakazka.ZastupceOdberatele != null)
                                {
                                    // The contact person is the first VazbaOsoby linking the
                                    // invoiced subject to the Zakazka's ZastupceOdberatele. With
                                    // no such link it becomes null.
                                    faktura.ProvozovnaKontaktniOsoba = faktura.Session.Query<VazbaOsoby>().FirstOrDefault(x => x.Nadsubjekt.Oid == subjektFaktury.Oid && x.Podsubjekt.Oid == zakazka.ZastupceOdberatele.Oid);
                                }
                                faktura.ProvozovnaKontaktniJmeno = zakazka.JmenoZastupceOdberatele;
                                // Email and phone come from the Zakazka only when the invoice
                                // ended up without a Subjekt, that is when the note carried none.
                                if (faktura.Subjekt == null)
                                {
                                    faktura.ProvozovnaKontaktniEmail = zakazka.KontaktniEmail;
                                    faktura.ProvozovnaKontaktniTelefon = zakazka.KontaktniTelefon;
                                }
                            }
                        }
                        else
                        {
                            faktura.ProvozovnaKontaktniEmail = dl.ProvozovnaKontaktniEmail;
                            faktura.ProvozovnaKontaktniJmeno = dl.ProvozovnaKontaktniJmeno;
                            faktura.ProvozovnaKontaktniTelefon = dl.ProvozovnaKontaktniTelefon;
                        }

                        // With DodaciAdresaShodna false, the six delivery address fields are
                        // copied one by one into the invoice's existing ProvozovnaAdresa. With
                        // true, only the flag is set and the address fields are left as they were.
                        if (dl.DodaciAdresaShodna)
                        {
                            faktura.DodaciAdresaShodna = true;
                        }
                        else
                        {
                            faktura.DodaciAdresaShodna = false;
                            faktura.ProvozovnaAdresa.Adresat1 = dl.ProvozovnaAdresa.Adresat1;
                            faktura.ProvozovnaAdresa.Adresat2 = dl.ProvozovnaAdresa.Adresat2;
                            faktura.ProvozovnaAdresa.Ulice = dl.ProvozovnaAdresa.Ulice;
                            faktura.ProvozovnaAdresa.PSC = dl.ProvozovnaAdresa.PSC;
                            faktura.ProvozovnaAdresa.Obec = dl.ProvozovnaAdresa.Obec;
                            faktura.ProvozovnaAdresa.Zeme = dl.ProvozovnaAdresa.Zeme;
                        }

                        // Header and footer texts follow the note only when the template's
                        // PrebiratZahlaviZDL or PrebiratZapatiZDL is true. With no template of
                        // this type, nothing is copied.
                        if (((faktura.Sablona as SablonaFakturaVystavena)?.PrebiratZahlaviZDL) == true)
                        {
                            faktura.Zahlavi = dl.Zahlavi;
                        }
                        if (((faktura.Sablona as SablonaFakturaVystavena)?.PrebiratZapatiZDL) == true)
                        {
                            faktura.Zapati = dl.Zapati;
                        }
                    }
                    faktura.Popis = dl.Popis;

                    // Place of supply and the DPH registration are copied only for
                    // Registrace_v_EU. Any other value leaves the invoice's current settings
                    // unchanged.
                    if (dl.MistoPlneni == MistoPlneniDPHEnum.Registrace_v_EU)
                    {
                        faktura.MistoPlneni = dl.MistoPlneni;
                        faktura.RegistracekDPH = dl.RegistracekDPH;
                    }
                    // The three consistency checks run after the customer and address fields have
                    // already been written. A rejection therefore leaves those header values from
                    // the rejected note on the invoice, but adds no rows.
                    if (faktura.JsouCenySDPH != dl.JsouCenySDPH)
                    {
                        if (prvni)
                        {
                            faktura.JsouCenySDPH = dl.JsouCenySDPH;
                        }
                        else
                        {
                            chyba = string.Format("Dodací list {0} nepřevzán, rozdílné způsoby výpočtu DPH", dl.ThisString);
                            vseOk = false;
                            continue;
                        }
                    }
                    if (faktura.PlatceDPH != platceFaktury)
                    {
                        if (prvni)
                        {
                            faktura.PlatceDPH = platceFaktury;
                        }
                        else
                        {
                            chyba = string.Format("Dodací list {0} nepřevzán, rozdílné údaje o plátci DPH", dl.ThisString);
                            vseOk = false;
                            continue;
                        }
                    }
                    if (faktura.Mena != dl.Mena)
                    {
                        if (prvni)
                        {
                            faktura.Mena = dl.Mena;
                        }
                        else
                        {
                            chyba = string.Format("Dodací list {0} nepřevzán, rozdílná měna", dl.ThisString);
                            vseOk = false;
                            continue;
                        }
                    }

                    // DUZP and Datum move to the newest note date. Example: notes dated the 3rd
                    // and then the 8th end with both fields on the 8th. Datum is assigned from
                    // DUZP afterwards, which keeps the two equal.
                    if (prvni || faktura.Datum == DateTime.MinValue || faktura.Datum < dl.Datum)
                    {
                        faktura.DUZP = dl.Datum;
                        faktura.Datum = faktura.DUZP;
                    }
                    // These header fields are taken only from the first accepted note. Payment
                    // method, sales representative and the variable symbol are overwritten only
                    // when the note actually has a value.
                    if (prvni)
                    {
                        faktura.ZpusobDodani = dl.ZpusobDodani;
                        if (dl.ZpusobUhrady != null)
                        {
                            faktura.ZpusobUhrady = dl.ZpusobUhrady;
                        }
                        faktura.HS_Obj = dl.HS_Obj;
                        faktura.Mena = dl.Mena;
                        if (dl.ObchodniZastupce != null)
                        {
                            faktura.ObchodniZastupce = dl.ObchodniZastupce;
                        }
                        if (!string.IsNullOrWhiteSpace(dl.VSDobirky))
                        {
                            faktura.VariabilniSymbol = dl.VSDobirky;
                        }
                    }
                    // After the first note, a later note with a non-null representative different
                    // from the current one overrides it. The representative of the last such note
                    // is kept.
                    if (prvni || (faktura.ObchodniZastupce != dl.ObchodniZastupce && dl.ObchodniZastupce != null))
                    {
                        faktura.ObchodniZastupce = dl.ObchodniZastupce;
                    }
                    // From here on every later note is compared against the header fields set so
                    // far.
                    prvni = false;

                    SkupinaFakturyVystavene skupina = null;

                    // A note already linked to another invoice's group is rejected. If the group
                    // belongs to this invoice, that group's rows are deleted, so importing the
                    // same note again replaces its rows instead of duplicating them.
                    if (dl.SkupinaFaktury?.Faktura != null)
                    {
                        if (dl.SkupinaFaktury.Faktura.Oid != faktura.Oid)
                        {
                            chyba = string.Format("Dodací list {0} nepřevzán, již vyfakturován dokladem {1}", dl.ThisString, dl.SkupinaFaktury.Faktura.ThisString);
                            vseOk = false;
                            continue;
                        }
                        skupina = faktura.Skupiny.FirstOrDefault(x => x.Oid == dl.SkupinaFaktury.Oid);
                        if (skupina != null)
                        {
                            foreach (RadekFakturyVystavene radek in faktura.Radky.Where(x => x.Skupina?.Oid == skupina.Oid).ToList())
                            {
                                radek.Delete();
                            }
                        }
                    }
                    // The reverse-charge flag follows the last note that reaches this point, and
                    // changing it triggers the SkupinaDPH recalculation in OnChanged.
                    faktura.PrenesenaDanovaPovinnost = dl.PrenesenaDanovaPovinnost;

                    // A note with no movements adds no rows and instead deletes every advance
                    // deduction on the invoice.
                    if (dl.PohybyProduktu.Count > 0)
                    {
                        // A new group is created when the note has no group on this invoice or its
                        // group was deleted. The note is then linked to the group, so a later
                        // import finds it.
                        if (skupina == null || skupina.IsDeleted)
                        {
                            skupina = new SkupinaFakturyVystavene(faktura.Session);
                            faktura.Skupiny.Add(skupina);
                            skupina.Text = "Dodávka dle DL";
                            skupina.Podklad = dl;
                        }
                        dl.SkupinaFaktury = skupina;

                        List<int> kliceObjednavek = new List<int>();

                        if (!preberatPolozky)
                        {
                            foreach (PohybProduktu pohyb in dl.PohybyProduktu.OrderBy(x => x.CisloRadku))
                            {
                                RadekFakturyVystavene radek = new RadekFakturyVystavene(faktura.Session);
                                faktura.Radky.Add(radek);
                                // The row account comes from the DP-MS index only when the
                                // movement has a DP and its product has an MS. If no entry is
                                // found, or the entry has no UcetProdej, the row keeps its default
                                // account.
                                if (pohyb.DP != null)
                                {
                                    if (pohyb.Produkt?.MS != null)
                                    {
                                        string klic = pohyb.DP.Kod + pohyb.Produkt.MS.Kod;
                                        var vazbaDPMS = vazbyDPMS.Find(klic);
                                        if (vazbaDPMS?.UcetProdej != null)
                                        {
                                            radek.Ucet = vazbaDPMS.UcetProdej;
                                        }
                                    }
                                }
                                radek.Produkt = pohyb.Produkt;
                                radek.Text = pohyb.Text1;
                                radek.Text2 = pohyb.Text2;
                                radek.Jednotka = pohyb.Jednotka;
                                // DataRules validations on the row are suspended while quantity,
                                // DPH data, price, discount and amount are assigned, and are
                                // resumed right after the amount is set.
                                radek.DataRules.SuspendValidations();
                                radek.Mnozstvi = pohyb.Mnozstvi;
                                radek.SkupinaDPH = pohyb.SkupinaDPH;
                                radek.PredmetPlneniDPH = pohyb.PredmetPlneniDPH;
                                radek.Stroj = pohyb.Stroj;
                                if (pohyb.RadekSady != null)
                                {
                                    // Set handling: the set's own movement carries
                                    // CastkaZohlednujiciSady. A member of a set whose head has a
                                    // zero price keeps its own price and amount. A member of a
                                    // priced set gets zero. Example: a head priced 500 with
                                    // members of 200 and 300 yields the head amount on the head
                                    // row and 0 on both member rows.
                                    if (pohyb.RadekSady == pohyb || pohyb.RadekSady.CenaVynos == 0)
                                    {
                                        radek.Cena = pohyb.CenaVynos;
                                        radek.Sleva = pohyb.Sleva;
                                        if (pohyb.RadekSady == pohyb)
                                        {
                                            radek.Castka = pohyb.CastkaZohlednujiciSady;
                                        }
                                        else
                                        {
                                            radek.Castka = pohyb.CastkaVynos;
                                        }
                                    }
                                    else
                                    {
                                        radek.Cena = 0;
                                        radek.Sleva = 0;
                                        radek.Castka = 0;
                                    }
                                }
                                else
                                {
                                    radek.Cena = pohyb.CenaVynos;
                                    radek.Sleva = pohyb.Sleva;
                                    radek.Castka = pohyb.CastkaVynos;
                                }
                                radek.DataRules.ResumeValidations();
                                radek.Serie = pohyb.Serie;
                                radek.Poznamka = pohyb.Poznamka;
                                // A configuration is copied only when the movement has one. A row
                                // without a configuration gets a new one bound to the same
                                // Konfigurator before ZkopirujKonfiguraci copies the items.
                                if (pohyb.Konfigurace != null)
                                {
                                    if (radek.Konfigurace == null)
                                    {
                                        radek.Konfigurace = new Konfigurace(faktura.Session);
                                        radek.Konfigurace.Konfigurator = pohyb.Konfigurace.Konfigurator;
                                    }
                                    PolozkaKonfigurace.ZkopirujKonfiguraci(pohyb.Konfigurace, radek.Konfigurace, false);
                                }
                                radek.Stredisko = pohyb.Stredisko;
                                radek.Cinnost = pohyb.Cinnost;
                                radek.Zakazka = pohyb.Zakazka;
                                radek.SpotrebniDan = pohyb.SpotrebniDan;
                                radek.Skupina = skupina;
                                // Oids of ObjednavkaDosla orders behind the movements are
                                // collected without duplicates, to find advance invoices below.
                                if (pohyb?.Pozadavek?.Doklad is ObjednavkaDosla objednavkaDodavatele)
                                {
                                    int kljObjednavky = objednavkaDodavatele.Oid;
                                    if (!kliceObjednavek.Contains(kljObjednavky))
                                    {
                                        kliceObjednavek.Add(kljObjednavky);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Movements with the same product, price, both discounts, unit, DPH
                            // group, centre, activity, Zakazka and Stroj form one row, and rows
                            // are ordered by their largest Text1. Example: quantities 2 and 3 with
                            // amounts 200 and 300 at price 100 give one row with quantity 5 and
                            // amount 500. This mode sets no DP-MS account, series, configuration
                            // or excise tax.
                            foreach (var grupObj in dl.PohybyProduktu.GroupBy(x => new
                            {
                                x.Produkt,
                                x.CenaVynos,
                                x.Sleva,
                                x.Sleva2,
                                x.Jednotka,
                                x.SkupinaDPH,
                                x.Stredisko,
                                x.Cinnost,
                                x.Zakazka,
                                x.Stroj
                            }).OrderBy(g => g.Max(x => x.Text1)))
                            {
                                RadekFakturyVystavene radek = new RadekFakturyVystavene(faktura.Session);
                                faktura.Radky.Add(radek);

                                radek.Produkt = grupObj.Key.Produkt;
                                // Texts, note and machine take the maximum value in the group, so
                                // one value from the group represents all of its movements.
                                radek.Text = grupObj.Max(x => x.Text1);
                                radek.Text2 = grupObj.Max(x => x.Text2);
                                radek.Jednotka = grupObj.Key.Jednotka;
                                radek.DataRules.SuspendValidations();
                                radek.Mnozstvi = grupObj.Sum(x => x.Mnozstvi);
                                radek.Sleva = grupObj.Key.Sleva;
                                radek.SkupinaDPH = grupObj.Key.SkupinaDPH;
                                radek.Cena = grupObj.Key.CenaVynos;
                                radek.Sleva = grupObj.Key.Sleva;
                                radek.Castka = grupObj.Sum(x => x.CastkaVynos);
                                radek.DataRules.ResumeValidations();
                                radek.Poznamka = grupObj.Max(x => x.Poznamka);
                                radek.Stredisko = grupObj.Key.Stredisko;
                                radek.Cinnost = grupObj.Key.Cinnost;
                                radek.Zakazka = grupObj.Key.Zakazka;
                                radek.Stroj=  grupObj.Max(x=>x.Stroj);
                                radek.Skupina = skupina;
                            }
                            // The order keys are collected in a separate pass over all movements,
                            // because the grouping above does not keep the individual movements.
                            foreach (PohybProduktu pohyb in dl.PohybyProduktu)
                            {
                                if (pohyb?.Pozadavek?.Doklad is ObjednavkaDosla objednavkaDodavatele)
                                {
                                     int kljObjednavky = objednavkaDodavatele.Oid;
                                    if (!kliceObjednavek.Contains(kljObjednavky))
                                    {
                                        kliceObjednavek.Add(kljObjednavky);
                                    }
                                }
                            }
                        }


                        // The invoice is recalculated after the rows are added and before advances
                        // are matched.
                        faktura.PrepoctiDoklad();
                        if (kliceObjednavek.Any())
                        {
                            // Advance invoices are found through the collected orders and
                            // processed by ascending amount. Only those whose saldo item has a
                            // nonzero CastkaPredpis or CastkaUhrazeno are used. Each saldo item
                            // gets at most one OdpocetZalohy, matched by PolozkaSaldaZalohy, and
                            // only a newly created deduction sets korekceDPH.
                            var navazaneZalohy = faktura.Session.Query<ZalohaVystavena>().Where(x => kliceObjednavek.Contains(x.Objednavka.Oid));
                            var zustatekZalohy = faktura.CastkaPoOdpoctuZalohy;

                            foreach (ZalohaVystavena zaloha in navazaneZalohy.OrderBy(x => x.Castka).ToList())
                            {
                                if (zaloha != null)
                                {
                                    if (zaloha.PolozkaSalda != null)
                                    {
                                        if (zaloha.PolozkaSalda.CastkaPredpis != 0 || zaloha.PolozkaSalda.CastkaUhrazeno != 0)
                                        {
                                            OdpocetZalohy odpocetZalohy = faktura.OdpoctyZaloh.FirstOrDefault(x => x.PolozkaSaldaZalohy.Oid == zaloha.PolozkaSalda.Oid);
                                            if (odpocetZalohy == null)
                                            {
                                                odpocetZalohy = new OdpocetZalohy(faktura.Session);
                                                faktura.OdpoctyZaloh.Add(odpocetZalohy);
                                                odpocetZalohy.PolozkaSaldaZalohy = zaloha.PolozkaSalda;
                                                korekceDPH = true;
                                            }
                                            odpocetZalohy.PolozkaSaldaZalohy = zaloha.PolozkaSalda;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        faktura.Session.Delete(faktura.OdpoctyZaloh);
                    }
                }
                // Applies to a negative invoice. If it differs from the negated original invoice
                // by less than 0.05, a rounding row closes the gap. Example: original Castka
                // 1000.00 and current Castka -999.97 give castkaMensi -1000.00 and a row of
                // -1000.00 - (-999.97) = -0.03.
                if (faktura.CastkaBezDPH < 0)
                {
                    if (vyfakturovana != null)
                    {
                        decimal castkaMensi = -vyfakturovana.Castka;
                        if (faktura.Castka != castkaMensi && Math.Abs(faktura.Castka - castkaMensi) < new decimal(0.05))
                        {
                            RadekFakturyVystavene radek = new RadekFakturyVystavene(faktura.Session);
                            faktura.Radky.Add(radek);
                            radek.Text = "Zaokrouhlenie";
                            // The rounding row uses the first DPH group with Není_předmětem_DPH
                            // and JePovinnost set, and the account loaded by
                            // Ucet.OidUcetZaokrohleni.
                            radek.SkupinaDPH = faktura.Session.Query<SkupinaDPH>().Where(x => x.DruhSazby == DruhSazbyDPHEnum.Není_předmětem_DPH && x.JePovinnost == true).FirstOrDefault();
                            radek.Castka = castkaMensi - faktura.Castka;
                            radek.Ucet = faktura.Session.GetObjectByKey<Ucet>(Ucet.OidUcetZaokrohleni);
                        }
                    }
                    // Platba záporné faktury
                    RadekBankovnihoDokladu cizi = null;
                    // Fills the refund bank account of a negative invoice and stops at the first
                    // account found. For a note with an invoiced PuvodniDL paid by Převodem and
                    // not delivered by Přepravce, it takes the largest incoming bank row on that
                    // invoice's saldo item whose IBAN or account number is longer than 2
                    // characters. Otherwise it falls back to the row from
                    // dejRadekUhradyZalohyBankou on the original note, or on the note itself.
                    foreach (DodaciList DL in dodaky)
                    {
                        RadekBankovnihoDokladu zalohaBU;
                        var dlVyfakt = DL;
                        if (DL.PuvodniDL != null)
                        {
                            dlVyfakt = DL.PuvodniDL;
                            if (dlVyfakt.Faktura != null)
                            {
                                if (dlVyfakt.ZpusobUhrady?.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Převodem)
                                {
                                    if (dlVyfakt.ZpusobDodani?.Typ != TypDodaniEnum.Přepravce)
                                    {
                                        cizi = dlVyfakt.Session.Query<RadekBankovnihoDokladu>().Where(x => x.PolozkaSalda.Oid == dlVyfakt.Faktura.PolozkaSalda.Oid && x.Strana == StranaBankovniTransakceEnum.Příjem && ((x.IBAN != null && x.IBAN.Length > 2) || (x.CisloBU != null && x.CisloBU.Length > 2))).OrderByDescending(x => x.Castka).FirstOrDefault();
                                    }
                                }
                            }
                            if (cizi != null && (!string.IsNullOrWhiteSpace(cizi.IBAN) || !string.IsNullOrWhiteSpace(cizi.CisloBU)))
                            {
                                faktura.BUvratkyCislo = cizi.CisloBU;
                                faktura.BUvratkyIBAN = cizi.IBAN;
                                break;
                            }
                        }
                        zalohaBU = dlVyfakt.dejRadekUhradyZalohyBankou();
                        if (zalohaBU != null)
                        {
                            if (!string.IsNullOrWhiteSpace(zalohaBU.IBAN) || !string.IsNullOrWhiteSpace(zalohaBU.CisloBU))
                            {
                                faktura.BUvratkyCislo = zalohaBU.CisloBU;
                                faktura.BUvratkyIBAN = zalohaBU.IBAN;
                                break;
                            }
                        }
                    }
                }
                // The DPH correction for advance deductions runs once, after all notes, and only
                // when a new deduction was created.
                if (korekceDPH)
                {
                    faktura.KorekceOdpoctuDPHZalohPriZmeneSazby();
                }
            }
            // On the normal end, including the locking failure, the wait window is hidden and row
            // events are resumed. The result is false if any note was rejected or locking failed.
            SupervisorCore.HideWaitForm();
            faktura.Radky.ResumeChangedEvents();
            return vseOk;
        }

        /// <summary>
        /// Same loading steps as the DodaciList key overload: show the wait window, reuse objects
        /// already loaded in the session, query the remaining keys, then delegate.
        /// </summary>
        public virtual bool NactiPohybyZVydejek(FakturaVystavena faktura, IEnumerable<int> kliceVydejekKNacteni, ref string chyba)
        {
            SupervisorCore.ShowWaitWindow("Načítám podklady k fakturaci");
            if (faktura.DatovyProstor.ReadOnly)
            {
                chyba = "Faktura není ve stavu editace";
                SupervisorCore.HideWaitForm();
                return false;
            }
            List<Vydejka> vydejky = new List<Vydejka>();
            foreach (int klic in kliceVydejekKNacteni)
            {
                var objekt = faktura.Session.GetLoadedObjectByKey<Vydejka>(klic);
                if (objekt != null)
                {
                    vydejky.Add(objekt);
                }
            }
            IEnumerable<int> klice = kliceVydejekKNacteni.Except(vydejky.Select(x => x.Oid).ToArray());
            vydejky.AddRange(faktura.Session.Query<Vydejka>().Where(x => klice.Contains(x.Oid)).ToList());
            return NactiPohybyZVydejek(faktura, vydejky, ref chyba);
        }

        /// <summary>
        /// Follows the DodaciList import, with these differences. There is no document-type check
        /// and no billing redirection. Currency is checked before the other consistency checks. DIC
        /// is copied again for the first item. A null movement DPH group leaves the row's own
        /// group, and grouping ignores Stroj. No advance deductions, rounding or refund account are
        /// handled.
        /// </summary>
        public virtual bool NactiPohybyZVydejek(FakturaVystavena faktura, IEnumerable<Vydejka> vydejky, ref string chyba)
        {
            bool preberatPolozky = false;
            if (faktura.Sablona != null && faktura.Sablona is SablonaFakturaVystavena)
            {
                preberatPolozky = ((SablonaFakturaVystavena)faktura.Sablona).KumulovatRadkyFV;
            }

            faktura.Radky.SuspendChangedEvents();

            if (faktura.DatovyProstor.ReadOnly)
            {
                chyba = "Faktura není ve stavu editace";
                SupervisorCore.HideWaitForm();
                faktura.Radky.ResumeChangedEvents();
                return false;
            }
            bool lzeZamykat = true;
            bool vseOk = true;

            UniqueCaseInsensitiveIndex<VazbaDPMS> vazbyDPMS;
            try
            {
                vazbyDPMS = new UniqueCaseInsensitiveIndex<VazbaDPMS>(faktura.DatovyProstor, x => x.DP?.Kod + x.MS?.Kod);
            }
            catch
            {
                ProtokolDotazuDokladu.Zobrazit(DataSpace, "Nekompletní číselník vazeb DP-MS.");
                SupervisorCore.HideWaitForm();
                faktura.Radky.ResumeChangedEvents();
                return false;
            }

            // All-or-nothing locking: the first Vydejka that cannot be locked stops the loop, and
            // all of them are unlocked again.
            foreach (Vydejka dl in vydejky)
            {
                if (!dl.ZablokujKOprave())
                {
                    chyba = "Nejde zablokovat VY " + dl.ThisString;
                    lzeZamykat = false;
                    break;
                }
            }
            if (!lzeZamykat)
            {
                foreach (Vydejka dl in vydejky)
                {
                    dl.OdblokujCislo();
                }
                vseOk = false;
            }
            else
            {
                // prvni is true only when the invoice has no rows, which lets the first accepted
                // Vydejka set currency, DPH mode and payer flag.
                bool prvni = true;
                if (faktura.Radky.Any())
                {
                    prvni = false;
                }
                // A saved invoice receiving a single Vydejka skips the customer comparison, and
                // that Vydejka's subject replaces the invoice's.
                bool povolitRuzneOdberatele = true;
                if (!faktura.IsNew && vydejky.Count() == 1)
                {
                    povolitRuzneOdberatele = false;
                }
                foreach (Vydejka vydejka in vydejky)
                {
                    // PriFakturaci is set before any rejection, so it stays set on a Vydejka
                    // rejected later in this iteration.
                    vydejka.DejValidace<VydejkaValidace>().PriFakturaci = true;
                    Subjekt subjektFaktury = vydejka.Subjekt;
                    // A different subject under the same PravniSubjekt is accepted and billed to
                    // that PravniSubjekt. A different legal entity rejects the Vydejka.
                    if (povolitRuzneOdberatele && faktura.Subjekt != null && faktura.Subjekt != subjektFaktury)
                    {
                        if (faktura.Subjekt?.PravniSubjekt == subjektFaktury?.PravniSubjekt)
                        {
                            subjektFaktury = subjektFaktury?.PravniSubjekt;
                        }
                        else
                        {
                            vseOk = false;
                            chyba = string.Format("Vydejka {0} nepřevzata, jiný odběratel", vydejka.ThisString);
                            continue;
                        }
                    }

                    // Customer identity, names and registered address are copied from every
                    // Vydejka without conditions, before any consistency check can reject it.
                    faktura.Ico = vydejka.Ico;
                    faktura.DIC = vydejka.DIC;
                    faktura.Subjekt = subjektFaktury;
                    faktura.PravniSubjektJmeno = vydejka.PravniSubjektJmeno;
                    faktura.PravniSubjektJmeno2 = vydejka.PravniSubjektJmeno2;
                    faktura.ProvozovnaJmeno = vydejka.ProvozovnaJmeno;
                    faktura.ZkopirujSidloZ(vydejka);
                    // The header Zakazka is cleared, with validations suspended, when any existing
                    // row lacks it or differs. Otherwise it and the representative's contact
                    // details are taken over.
                    if (vydejka.Zakazka != null)
                    {
                        if (faktura.Radky.Any(x => x.Zakazka == null || (x.Zakazka != null && x.Zakazka.Oid != vydejka.Zakazka.Oid)))
                        {
                            // Nastavkat zakázku je až po naplnění řádků dokladu
                            base.SuspendValidations();
                            faktura.Zakazka = null;
                            base.ResumeValidations();
                        }
                        else
                        {
                            faktura.Zakazka = vydejka.Zakazka;
                            Zakazka zakazka = vydejka.Zakazka;
                            if (subjektFaktury != null && zakazka.ZastupceOdberatele != null)
                            {
                                faktura.ProvozovnaKontaktniOsoba = faktura.Session.Query<VazbaOsoby>().FirstOrDefault(x => x.Nadsubjekt.Oid == subjektFaktury.Oid && x.Podsubjekt.Oid == zakazka.ZastupceOdberatele.Oid);
                            }
                            faktura.ProvozovnaKontaktniJmeno = zakazka.JmenoZastupceOdberatele;
                            if (faktura.Subjekt == null)
                            {
                                faktura.ProvozovnaKontaktniEmail = zakazka.KontaktniEmail;
                                faktura.ProvozovnaKontaktniTelefon = zakazka.KontaktniTelefon;
                            }
                        }
                    }
                    else
                    {
                        faktura.ProvozovnaKontaktniEmail = vydejka.ProvozovnaKontaktniEmail;
                        faktura.ProvozovnaKontaktniJmeno = vydejka.ProvozovnaKontaktniJmeno;
                        faktura.ProvozovnaKontaktniTelefon = vydejka.ProvozovnaKontaktniTelefon;
                    }

                    // With DodaciAdresaShodna false, the delivery address fields are copied into
                    // the invoice's ProvozovnaAdresa. With true, only the flag is set.
                    if (vydejka.DodaciAdresaShodna)
                    {
                        faktura.DodaciAdresaShodna = true;
                    }
                    else
                    {
                        faktura.DodaciAdresaShodna = false;
                        faktura.ProvozovnaAdresa.Adresat1 = vydejka.ProvozovnaAdresa.Adresat1;
                        faktura.ProvozovnaAdresa.Adresat2 = vydejka.ProvozovnaAdresa.Adresat2;
                        faktura.ProvozovnaAdresa.Ulice = vydejka.ProvozovnaAdresa.Ulice;
                        faktura.ProvozovnaAdresa.PSC = vydejka.ProvozovnaAdresa.PSC;
                        faktura.ProvozovnaAdresa.Obec = vydejka.ProvozovnaAdresa.Obec;
                        faktura.ProvozovnaAdresa.Zeme = vydejka.ProvozovnaAdresa.Zeme;
                    }
                    if (((faktura.Sablona as SablonaFakturaVystavena)?.PrebiratZahlaviZDL) == true)
                    {
                        faktura.Zahlavi = vydejka.Zahlavi;
                    }
                    if (((faktura.Sablona as SablonaFakturaVystavena)?.PrebiratZapatiZDL) == true)
                    {
                        faktura.Zapati = vydejka.Zapati;
                    }
                    // A currency mismatch is accepted only for the first Vydejka. A later Vydejka
                    // in another currency is rejected before its description and DPH settings are
                    // copied.
                    if (faktura.Mena != vydejka.Mena)
                    {
                        if (prvni)
                        {
                            faktura.Mena = vydejka.Mena;
                        }
                        else
                        {
                            chyba = string.Format("Výdejka {0} nepřevzata, rozdílná měna", vydejka.ThisString);
                            vseOk = false;
                            continue;
                        }
                    }
                    faktura.Popis = vydejka.Popis;
                    // Place of supply and registration follow the Vydejka only for
                    // Registrace_v_EU.
                    if (vydejka.MistoPlneni == MistoPlneniDPHEnum.Registrace_v_EU)
                    {
                        faktura.MistoPlneni = vydejka.MistoPlneni;
                        faktura.RegistracekDPH = vydejka.RegistracekDPH;
                    }
                    if (faktura.JsouCenySDPH != vydejka.JsouCenySDPH)
                    {
                        if (prvni)
                        {
                            faktura.JsouCenySDPH = vydejka.JsouCenySDPH;
                        }
                        else
                        {
                            chyba = string.Format("Výdejka {0} nepřevzaná, rozdílné způsoby výpočtu DPH", vydejka.ThisString);
                            vseOk = false;
                            continue;
                        }
                    }
                    if (faktura.PlatceDPH != vydejka.PlatceDPH)
                    {
                        if (prvni)
                        {
                            faktura.PlatceDPH = vydejka.PlatceDPH;
                        }
                        else
                        {
                            chyba = string.Format("Výdejka {0} nepřevzata, rozdílné údaje o plátci DPH", vydejka.ThisString);
                            vseOk = false;
                            continue;
                        }
                    }
                    // DUZP and Datum move to the newest Vydejka date, or to the first Vydejka's
                    // date when no rows existed.
                    if (prvni || faktura.Datum == DateTime.MinValue || faktura.Datum < vydejka.Datum)
                    {
                        faktura.DUZP = vydejka.Datum;
                        faktura.Datum = faktura.DUZP;
                    }
                    // These fields come from the first accepted Vydejka only. Payment method,
                    // representative and variable symbol are set only when the Vydejka has a
                    // value.
                    if (prvni)
                    {
                        faktura.ZpusobDodani = vydejka.ZpusobDodani;
                        if (vydejka.ZpusobUhrady != null)
                        {
                            faktura.ZpusobUhrady = vydejka.ZpusobUhrady;
                        }
                        faktura.HS_Obj = vydejka.HS_Obj;
                        faktura.Mena = vydejka.Mena;
                        if (vydejka.ObchodniZastupce != null)
                        {
                            faktura.ObchodniZastupce = vydejka.ObchodniZastupce;
                        }
                        faktura.DIC = vydejka.DIC;
                        if (!string.IsNullOrWhiteSpace(vydejka.VSDobirky))
                        {
                            faktura.VariabilniSymbol = vydejka.VSDobirky;
                        }
                    }
                    // A later Vydejka with a non-null representative different from the current
                    // one overrides it.
                    if (prvni || (faktura.ObchodniZastupce != vydejka.ObchodniZastupce && vydejka.ObchodniZastupce != null))
                    {
                        faktura.ObchodniZastupce = vydejka.ObchodniZastupce;
                    }
                    prvni = false;
                    SkupinaFakturyVystavene skupina = null;
                    // A Vydejka whose group belongs to another invoice is rejected. One already
                    // invoiced here has its group's rows deleted, to be rebuilt below.
                    if (vydejka.SkupinaFaktury?.Faktura != null)
                    {
                        if (vydejka.SkupinaFaktury.Faktura.Oid != faktura.Oid)
                        {
                            chyba = string.Format("Výdejka {0} nepřevzata, již vyfakturováno dokladem {1}", vydejka.ThisString, vydejka.SkupinaFaktury.Faktura.ThisString);
                            vseOk = false;
                            continue;
                        }
                        skupina = faktura.Skupiny.FirstOrDefault(x => x.Oid == vydejka.SkupinaFaktury.Oid);
                        if (skupina != null)
                        {
                            foreach (RadekFakturyVystavene radek in faktura.Radky.Where(x => x.Skupina?.Oid == skupina.Oid).ToList())
                            {
                                radek.Delete();
                            }
                        }
                    }

                    // Without movements, all advance deductions on the invoice are deleted and no
                    // rows are added.
                    if (vydejka.PohybyProduktu.Count > 0)
                    {
                        // A missing or deleted group is replaced by a new one with the Vydejka as
                        // its Podklad. The Vydejka is then linked to it.
                        if (skupina == null || skupina.IsDeleted)
                        {
                            skupina = new SkupinaFakturyVystavene(faktura.Session);
                            faktura.Skupiny.Add(skupina);
                            skupina.Text = "Dodávka dle VY";
                            skupina.Podklad = vydejka;
                        }
                        vydejka.SkupinaFaktury = skupina;

                        List<int> kliceObjednavek = new List<int>();

                        if (!preberatPolozky)
                        {
                            foreach (PohybProduktu pohyb in vydejka.PohybyProduktu.OrderBy(x => x.CisloRadku))
                            {
                                RadekFakturyVystavene radek = new RadekFakturyVystavene(faktura.Session);
                                faktura.Radky.Add(radek);
                                // The row account comes from the DP-MS index using the movement's
                                // DP code and the product's MS code. With no match, the row keeps
                                // its default account.
                                if (pohyb.DP != null)
                                {
                                    if (pohyb.Produkt?.MS != null)
                                    {
                                        string klic = pohyb.DP.Kod + pohyb.Produkt.MS.Kod;
                                        var vazbaDPMS = vazbyDPMS.Find(klic);
                                        if (vazbaDPMS?.UcetProdej != null)
                                        {
                                            radek.Ucet = vazbaDPMS.UcetProdej;
                                        }
                                    }
                                }
                                radek.Produkt = pohyb.Produkt;
                                radek.Text = pohyb.Text1;
                                radek.Text2 = pohyb.Text2;
                                radek.Jednotka = pohyb.Jednotka;
                                radek.DataRules.SuspendValidations();
                                radek.Mnozstvi = pohyb.Mnozstvi;
                                // The DPH group is assigned only when the movement has one.
                                // Otherwise the row keeps whatever group it already received.
                                if (pohyb.SkupinaDPH != null)
                                {
                                    radek.SkupinaDPH = pohyb.SkupinaDPH;
                                }

                                // Set pricing matches the DodaciList import: the set head carries
                                // CastkaZohlednujiciSady, members of an unpriced set keep their
                                // own values, and members of a priced set get zero.
                                if (pohyb.RadekSady != null)
                                {
                                    if (pohyb.RadekSady == pohyb || pohyb.RadekSady.CenaVynos == 0)
                                    {
                                        radek.Cena = pohyb.CenaVynos;
                                        radek.Sleva = pohyb.Sleva;
                                        if (pohyb.RadekSady == pohyb)
                                        {
                                            radek.Castka = pohyb.CastkaZohlednujiciSady;
                                        }
                                        else
                                        {
                                            radek.Castka = pohyb.CastkaVynos;
                                        }
                                    }
                                    else
                                    {
                                        radek.Cena = 0;
                                        radek.Sleva = 0;
                                        radek.Castka = 0;
                                    }
                                }
                                else
                                {
                                    radek.Cena = pohyb.CenaVynos;
                                    radek.Sleva = pohyb.Sleva;
                                    radek.Castka = pohyb.CastkaVynos;
                                }
                                radek.DataRules.ResumeValidations();
                                radek.Serie = pohyb.Serie;
                                radek.Poznamka = pohyb.Poznamka;
                                if (pohyb.Konfigurace != null)
                                {
                                    if (radek.Konfigurace == null)
                                    {
                                        radek.Konfigurace = new Konfigurace(faktura.Session);
                                        radek.Konfigurace.Konfigurator = pohyb.Konfigurace.Konfigurator;
                                    }
                                    PolozkaKonfigurace.ZkopirujKonfiguraci(pohyb.Konfigurace, radek.Konfigurace, false);
                                }
                                radek.Stredisko = pohyb.Stredisko;
                                radek.Cinnost = pohyb.Cinnost;
                                radek.Zakazka = pohyb.Zakazka;
                                radek.SpotrebniDan = pohyb.SpotrebniDan;

                                radek.Skupina = skupina;

                                // Order Oids behind the movements are collected once each.
                                if (pohyb?.Pozadavek?.Doklad is ObjednavkaDosla objednavkaDodavatele)
                                {
                                    int kljObjednavky = objednavkaDodavatele.Oid;
                                    if (!kliceObjednavek.Contains(kljObjednavky))
                                    {
                                        kliceObjednavek.Add(kljObjednavky);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Cumulated mode groups on the same fields as the DodaciList import
                            // except Stroj, so movements differing only in machine share a row,
                            // and no machine is set on it. Quantities and amounts are summed, and
                            // texts and note take the group maximum.
                            foreach (var grupObj in vydejka.PohybyProduktu.GroupBy(x => new
                            {
                                x.Produkt,
                                x.CenaVynos,
                                x.Sleva,
                                x.Sleva2,
                                x.Jednotka,

                                x.SkupinaDPH,
                                x.Stredisko,
                                x.Cinnost,
                                x.Zakazka
                            }).OrderBy(g => g.Max(x => x.Text1)))
                            {
                                RadekFakturyVystavene radek = new RadekFakturyVystavene(faktura.Session);
                                faktura.Radky.Add(radek);

                                radek.Produkt = grupObj.Key.Produkt;
                                radek.Text = grupObj.Max(x => x.Text1);
                                radek.Text2 = grupObj.Max(x => x.Text2);
                                radek.Jednotka = grupObj.Key.Jednotka;
                                radek.DataRules.SuspendValidations();
                                radek.Mnozstvi = grupObj.Sum(x => x.Mnozstvi);
                                radek.Sleva = grupObj.Key.Sleva;
                                radek.SkupinaDPH = grupObj.Key.SkupinaDPH;
                                radek.Cena = grupObj.Key.CenaVynos;
                                radek.Sleva = grupObj.Key.Sleva;
                                radek.Castka = grupObj.Sum(x => x.CastkaVynos);
                                radek.DataRules.ResumeValidations();
                                radek.Poznamka = grupObj.Max(x => x.Poznamka);
                                radek.Stredisko = grupObj.Key.Stredisko;
                                radek.Cinnost = grupObj.Key.Cinnost;
                                radek.Zakazka = grupObj.Key.Zakazka;
                                radek.Skupina = skupina;
                            }

                            // Order keys are gathered from all movements in a separate pass.
                            foreach (PohybProduktu pohyb in vydejka.PohybyProduktu)
                            {
                                if (pohyb?.Pozadavek?.Doklad is ObjednavkaDosla objednavkaDodavatele)
                                {
                                    int kljObjednavky = objednavkaDodavatele.Oid;
                                    if (!kliceObjednavek.Contains(kljObjednavky))
                                    {
                                        kliceObjednavek.Add(kljObjednavky);
                                    }
                                }
                            }
                        }
                        // Totals are recalculated after each Vydejka's rows are added.
                        faktura.PrepoctiDoklad();
                    }
                    else
                    {
                        faktura.Session.Delete(faktura.OdpoctyZaloh);
                    }



                }


            }
            SupervisorCore.HideWaitForm();
            faktura.Radky.ResumeChangedEvents();
            return vseOk;
        }

        public virtual bool NactiPohybyZeZakazek(FakturaVystavena faktura, IEnumerable<int> KliceZakazekKNacteni, ref string chyba, string varianta=null)
        {
            return true;
        }

        /// <summary>
        /// One invoice row per work movement that is not invoiced yet: its product, text, billed
        /// hours (or hours), revenue price and amount; the movement is then linked to the row.
        /// </summary>
        public virtual bool NactiPohybyZVykazuPrace(FakturaVystavena faktura, IEnumerable<int> klicePohybuPraci, ref string chyba, string varianta = null)
        {
            // Unlike the other imports, no wait window is shown, so none needs hiding on this
            // exit.
            if (faktura.DatovyProstor.ReadOnly)
            {
                chyba = "Faktura není ve stavu editace";
                return false;
            }
            // Null keys are treated as an empty list. No rows are added, but the invoice is still
            // recalculated and true is returned.
            var klice = klicePohybuPraci?.ToList() ?? new List<int>();
            var pohyby = faktura.Session.Query<PohybPrace>().Where(x => klice.Contains(x.Oid)).ToList();
            faktura.Radky.SuspendChangedEvents();
            // Only movements not yet linked to an invoice row are imported, oldest first. Linking
            // each movement to its new row means a repeated call with the same keys adds nothing.
            foreach (PohybPrace pohyb in pohyby.Where(x => x.RadekFaktury == null).OrderBy(x => x.Datum))
            {
                RadekFakturyVystavene radek = new RadekFakturyVystavene(faktura.Session);
                faktura.Radky.Add(radek);
                radek.Produkt = pohyb.TypPrace?.Produkt;
                // A blank FakturacniText falls back to Text.
                radek.Text = string.IsNullOrWhiteSpace(pohyb.FakturacniText) ? pohyb.Text : pohyb.FakturacniText;
                radek.DataRules.SuspendValidations();
                // FakturacniHodiny overrides Hodin when set. Example: FakturacniHodiny null and
                // Hodin 7.5 give a quantity of 7.5, while FakturacniHodiny 6 gives 6.
                radek.Mnozstvi = pohyb.FakturacniHodiny ?? pohyb.Hodin;
                radek.SkupinaDPH = pohyb.SkupinaDPH;
                radek.Cena = pohyb.CenaVynos;
                radek.Castka = pohyb.CastkaVynos;
                radek.DataRules.ResumeValidations();
                radek.Stredisko = pohyb.Stredisko;
                radek.Zakazka = pohyb.Zakazka;
                radek.Stroj = pohyb.Stroj;
                pohyb.RadekFaktury = radek;
            }
            // Events are resumed before PrepoctiDoklad, so the recalculation runs with row change
            // events active.
            faktura.Radky.ResumeChangedEvents();
            faktura.PrepoctiDoklad();
            return true;
        }

        /// <summary>
        /// Adds to the base list the header properties that this validation checks by name.
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                Collection<string> vlastnosti = base.PropertiesToValidate;
                vlastnosti.Add("DUZP");
                vlastnosti.Add("DatumPorizeni");
                vlastnosti.Add("MistoPlneni");
                vlastnosti.Add("ZpusobUhrady");
                vlastnosti.Add("ManualniKorekceDPH");
                vlastnosti.Add("PredmetPlneniDPH");
                vlastnosti.Add("SkupinaDPH");
                vlastnosti.Add("UcetTrzby");
                vlastnosti.Add("PrenesenaDanovaPovinnost");
                return vlastnosti;
            }
        }

        /// <summary>
        /// A negative invoice with a DIC gets no MesicDPH. Otherwise the month is looked up again
        /// only when the current one is missing or belongs to another month or year than DUZP.
        /// Example: DUZP in month 3 with MesicDPH set to month 2 triggers a lookup, and a missing
        /// record leaves null.
        /// </summary>
        private void nastavMesicDPH(FakturaVystavena fv)
        {
            if (fv.CastkaBezDPH < 0 && !string.IsNullOrWhiteSpace(fv.DIC))
            {
                fv.MesicDPH = null;
                return;
            }
            int mesic = fv.DUZP.Month;
            int rok = fv.DUZP.Year;
            if (fv.MesicDPH == null || fv.MesicDPH.Mesic != mesic || fv.MesicDPH.Rok != rok)
            {
                fv.MesicDPH = fv.Session.Query<MesicDPH>().FirstOrDefault(x => x.Rok == rok && x.Mesic == mesic);
            }
        }

        /// <summary>
        /// Does nothing without a saldo item. The day count uses the first rule that applies: cash
        /// or card payment gives 0, then the subject's own Splatnost, then the parent firm's for a
        /// Pobocka, then the template's SplatnostDnu, then the global setting. Example: a Pobocka
        /// with Splatnost 0 whose Firma has 30 is due 30 days after DatumPorizeni.
        /// </summary>
        public void NastavDatumSplatnosti(FakturaVystavena data)
        {
            if (data.PolozkaSalda != null)
            {
                int dnySplatnosti;
                if (data.ZpusobUhrady != null && data.ZpusobUhrady.JeUhradaHotoveKartou)
                {
                    dnySplatnosti = 0;
                }
                else if (data.Subjekt != null && data.Subjekt.Splatnost > 0)
                {
                    dnySplatnosti = data.Subjekt.Splatnost;
                }
                else if (data.Subjekt is Pobocka && data.Subjekt.Firma != null && data.Subjekt.Firma.Splatnost > 0)
                {
                    dnySplatnosti = data.Subjekt.Firma.Splatnost;
                }
                else if (data.Sablona is SablonaFakturaVystavena sablona && sablona.SplatnostDnu > 0)
                {
                    dnySplatnosti = sablona.SplatnostDnu;
                }
                else
                {
                    dnySplatnosti = SupervisorKlasikCore.Nastaveni.DnySplatnostiFaktury;
                }
                data.PolozkaSalda.DatumSplatnosti = data.DatumPorizeni.AddDays(dnySplatnosti);
            }
        }

        /// <summary>
        /// Runs only for a SablonaFakturaVystavena. Each of description, bank account, DPH group
        /// and supply subject takes either the template's value or, for Opakovat, the previous
        /// document's value when one exists. The receivable account and rounding precision are
        /// always taken from the template. The due date is recomputed last.
        /// </summary>
        public override void NastavHodnotyPodleSablony(FakturaVystavena data)
        {
            base.NastavHodnotyPodleSablony(data);
            if (!(data.Sablona is SablonaFakturaVystavena sablona))
            {
                return;
            }
            FakturaVystavena predchozi = (FakturaVystavena)data.PredchazejiciDoklad;
            if (sablona.PopisVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
            {
                data.Popis = sablona.PopisHodnota;
            }
            else if (sablona.PopisVarianta == VariantaDoplneniZSablonyEnum.Opakovat && predchozi != null)
            {
                data.Popis = predchozi.Popis;
            }
            if (sablona.BankovniUcetVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
            {
                data.BankovniUcet = sablona.BankovniUcetHodnota;
            }
            else if (sablona.BankovniUcetVarianta == VariantaDoplneniZSablonyEnum.Opakovat && predchozi != null)
            {
                data.BankovniUcet = predchozi.BankovniUcet;
            }
            if (sablona.SkupinaDPHVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
            {
                data.SkupinaDPH = sablona.SkupinaDPHHodnota;
            }
            else if (sablona.SkupinaDPHVarianta == VariantaDoplneniZSablonyEnum.Opakovat && predchozi != null)
            {
                data.SkupinaDPH = predchozi.SkupinaDPH;
            }
            if (sablona.PredmetPlneniDPHVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
            {
                data.PredmetPlneniDPH = sablona.PredmetPlneniDPHHodnota;
            }
            else if (sablona.PredmetPlneniDPHVarianta == VariantaDoplneniZSablonyEnum.Opakovat && predchozi != null)
            {
                data.PredmetPlneniDPH = predchozi.PredmetPlneniDPH;
            }
            data.UcetPohledavky = sablona.UcetHodnota;
            data.DesetinnychMistZaokrohleni = sablona.ZaokrouhleniDesMist;
            // One invoice row is added per template row. Product, quantity and price are copied
            // only when set, so a zero quantity or price leaves the row's own default.
            if (sablona.Radky.Count > 0)
            {
                foreach (SablonaRadekFaktury radekSablony in sablona.Radky)
                {
                    RadekFakturyVystavene radek = new RadekFakturyVystavene(data.Session);
                    data.Radky.Add(radek);
                    if (radekSablony.Produkt != null)
                    {
                        radek.Produkt = radekSablony.Produkt;
                    }
                    if (radekSablony.Mnozstvi != 0)
                    {
                        radek.Mnozstvi = radekSablony.Mnozstvi;
                    }
                    if (radekSablony.Cena != 0)
                    {
                        radek.Cena = radekSablony.Cena;
                    }
                }
            }
            NastavDatumSplatnosti(data);
        }

        /// <summary>
        /// Dispatches on the change reason. Initialization creates or attaches the saldo item.
        /// Property changes push header DPH settings into the rows. Whole-object validation runs
        /// the checks, recalculations, EET and cash-document creation. Deleting removes the saldo
        /// item.
        /// </summary>
        public override void OnChanged(FakturaVystavena data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            if (e.Reason == IAXObjectChangedReasonEnum.Initialized)
            {
                // A new invoice gets a new receivable saldo item with one Dodáno movement on our
                // side, whose Objekt is the invoice GUID. A loaded invoice picks up the saldo item
                // through its existing movement.
                if (data.IsNew)
                {
                    PolozkaSaldokonta polozkaSalda = new PolozkaSaldokonta(data.Session) { Druh = DruhPolozkySaldaEnum.Pohledávka_z_fakturace };
                    PohybSaldokonta pohybSalda = new PohybSaldokonta(data.Session) { PolozkaSalda = polozkaSalda, Druh = DruhPohybuSaldaOperativniEnum.Dodáno, Objekt = data.GUID, Strana = StranaPohybuSaldokonta.My };
                    polozkaSalda.Pohyby.Add(pohybSalda);
                    data.PohybSaldokonta = pohybSalda;
                    data.PolozkaSalda = polozkaSalda;
                }
                else if (data.PohybSaldokonta != null)
                {
                    data.PolozkaSalda = data.PohybSaldokonta.PolozkaSalda;
                }
            }
            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged)
            {
                // A non-null header value is written into every row. When the header value is
                // cleared, each row gets a Produkt change notification instead, so its
                // product-based handling runs again.
                if (e.PropertyName == "PredmetPlneniDPH")
                {
                    foreach (RadekFakturyVystavene radek in data.Radky)
                    {
                        if (data.PredmetPlneniDPH == null)
                        {
                            radek.TriggerPropertyChanged("Produkt");
                        }
                        else
                        {
                            radek.PredmetPlneniDPH = data.PredmetPlneniDPH;
                        }
                    }
                }
                if (e.PropertyName == "SkupinaDPH")
                {
                    foreach (RadekFakturyVystavene radek in data.Radky)
                    {
                        if (data.SkupinaDPH == null)
                        {
                            radek.TriggerPropertyChanged("Produkt");
                        }
                        else
                        {
                            radek.SkupinaDPH = data.SkupinaDPH;
                        }
                    }
                }
                if (e.PropertyName == "UcetTrzby")
                {
                    foreach (RadekFakturyVystavene radek in data.Radky)
                    {
                        if (data.UcetTrzby == null)
                        {
                            radek.TriggerPropertyChanged("Produkt");
                        }
                        else
                        {
                            radek.Ucet = data.UcetTrzby;
                        }
                    }
                }
                // A new place of supply recomputes the DPH group of every row with a product,
                // using one SkupinaDPH collection shared across all rows.
                if (e.PropertyName == "MistoPlneni")
                {
                    XPCollection<SkupinaDPH> skupinyDPH = new XPCollection<SkupinaDPH>(data.Session);
                    foreach (RadekFakturyVystavene radek in data.Radky.Where(x => x.Produkt != null))
                    {
                        radek.SkupinaDPH = SkupinaDPH.DejSkupinuProdejPodleProduktu(radek.Produkt, data.PrenesenaDanovaPovinnost, data.MistoPlneni, data.RegistracekDPH, data.DUZP, skupinyDPH, data);
                    }
                }
                // The reverse-charge flag recomputes row DPH groups the same way, except while the
                // invoice is being deleted.
                if (e.PropertyName == "PrenesenaDanovaPovinnost" && !data.IsDeleted)
                {
                    XPCollection<SkupinaDPH> skupinyDPH = new XPCollection<SkupinaDPH>(data.Session);
                    foreach (RadekFakturyVystavene radek in data.Radky.Where(x => x.Produkt != null))
                    {
                        radek.SkupinaDPH = SkupinaDPH.DejSkupinuProdejPodleProduktu(radek.Produkt, data.PrenesenaDanovaPovinnost, data.MistoPlneni, data.RegistracekDPH, data.DUZP, skupinyDPH, data);
                    }
                }
                if (e.PropertyName == "DUZP")
                {
                    // Runs only when DUZP moves into another year and rows exist. Rows are
                    // rewritten only if at least one computed group differs and the user answers
                    // Yes. Example: moving DUZP from December to January of the next year compares
                    // every row against the groups valid for the new date.
                    if (e.OldValue is DateTime puvodniDuzp && puvodniDuzp.Year != data.DUZP.Year && data.Radky.Count > 0)
                    {
                        XPCollection<SkupinaDPH> skupinyDPH = new XPCollection<SkupinaDPH>(data.Session);
                        bool zmenaDPH = false;
                        foreach (RadekFakturyVystavene radek in data.Radky.Where(x => x.Produkt != null))
                        {
                            if (SkupinaDPH.DejSkupinuProdejPodleProduktu(radek.Produkt, data.PrenesenaDanovaPovinnost, data.MistoPlneni, data.RegistracekDPH, data.DUZP, skupinyDPH, data) != radek.SkupinaDPH)
                            {
                                zmenaDPH = true;
                            }
                        }
                        if (zmenaDPH && ProtokolDotazuDokladu.Zobrazit(DataSpace, string.Format("Změnily se podklady pro stanovení DPH.{0}Doplnit znovu skupiny DPH v řádcích?", Environment.NewLine), "Změna DPH", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Question, data) == SupervisorCore.AXDialogResultEnum.Yes)
                        {
                            foreach (RadekFakturyVystavene radek in data.Radky.Where(x => x.Produkt != null))
                            {
                                radek.SkupinaDPH = SkupinaDPH.DejSkupinuProdejPodleProduktu(radek.Produkt, data.PrenesenaDanovaPovinnost, data.MistoPlneni, data.RegistracekDPH, data.DUZP, skupinyDPH, data);
                            }
                        }
                    }
                }
            }
            // Whole-object validation, skipped for invoices opened just for posting. Header errors
            // stop it at once. Later checks set e.Error without returning, so the last error set
            // wins, and the cash-document and posting steps run only while no error is present.
            if (e.Reason == IAXObjectChangedReasonEnum.Validating && e.PropertyName == null && !data.OtevrenJenKZuctovani)
            {
                string chybaHlavicky = ChybyPovinnychUdajuHlavicky(data).FirstOrDefault();
                if (chybaHlavicky != null)
                {
                    e.Error = chybaHlavicky;
                }
                if (e.Error != null)
                {
                    return;
                }
                // A new invoice may not point to a closed DPH month. An existing invoice is
                // blocked only when its MesicDPH was changed to a closed month, so documents
                // already in a closed month can still be saved.
                if (data.IsNew)
                {
                    if (data.MesicDPH != null && data.MesicDPH.Uzavren)
                    {
                        e.Error = "Nelze zapisovat do uzavřeného měsíce DPH";
                    }
                }
                else if (data.GetOriginalValue<MesicDPH>("MesicDPH") != data.MesicDPH && data.MesicDPH != null && data.MesicDPH.Uzavren)
                {
                    e.Error = "Nelze zapisovat do uzavřeného měsíce DPH";
                }
                if (!PotvrditDatumDuzp(DataSpace, data))
                {
                    e.Error = "Chybné datum DUZP";
                }
                // After recalculation, DPH rows with a zero base and zero total in currency are
                // deleted. The rest take the invoice's month, DIC, DUZP and tax document number,
                // and have CekaNaSchvaleni cleared.
                data.PrepoctiDoklad();
                foreach (RadekDPH radekDPH in data.RadkyDPH.ToList())
                {
                    if (radekDPH.ZakladCM == 0 && radekDPH.CelkemCM == 0)
                    {
                        radekDPH.Delete();
                    }
                    else
                    {
                        radekDPH.MesicDPH = data.MesicDPH;
                        radekDPH.DIC = data.DIC;
                        radekDPH.Datum = data.DUZP;
                        radekDPH.EvidencniCisloDD = data.EvidencniCisloDD;
                        radekDPH.CekaNaSchvaleni = false;
                    }
                }
                data.PrepoctiEET();
                // For a correction of an existing EET sale, the document must still be an EET sale
                // and its checksum must match the signed sale. Otherwise a new EET sale is signed
                // when the document is one.
                if (data.OpravaDokladuEET)
                {
                    if (!data.JeTrzbaEET)
                    {
                        e.Error = "Již vytvořena tržba EET, nelze změnit charakter dokladu";
                    }
                    else if (!data.PodepisTrzbuEET(true))
                    {
                        e.Error = "Kontrolní součet neodpovídá již vytvořené tržbě EET";
                    }
                }
                else if (data.JeTrzbaEET && !data.PodepisTrzbuEET(false))
                {
                    e.Error = "Nepodařilo se vytvořit tržbu EET";
                }
                // Mena is non-null here, because a missing currency already ended validation. For
                // a foreign currency, every DodaciList group in the same currency gets the
                // invoice's exchange rate on its note.
                if (data.Mena?.Oid != Mena.OidNarodniMeny)
                {
                    foreach (SkupinaFakturyVystavene skupina in data.Skupiny.Where(x => x.Podklad is DodaciList && x.Podklad.Mena != null && x.Podklad.Mena.Oid == data.Mena.Oid))
                    {
                        skupina.Podklad.KurzMeny = data.KurzMeny;
                    }
                }
                if (e.Error == null)
                {
                    bool neuplneZuctovani = false;
                    // A cash document is managed only when the template asks for it. For payment
                    // code "HOT" one is created or updated. For other payment methods, an existing
                    // cash document has its row amounts set to 0.
                    if (data.Sablona is SablonaFakturaVystavena sablona && sablona.AutomatickeVystaveniPokladnihoDokladu)
                    {
                        bool platbaHotove = data.ZpusobUhrady?.Kod == "HOT";
                        PokladniDoklad pokladniDoklad = data.PokladniDoklad;
                        if (platbaHotove)
                        {
                            string kodRady = sablona.KodRadyPokladnyHodnota;
                            RadaDokladu rada = null;
                            DruhPohybuPokladny DPpokladny = sablona.DPPokladnyHodnota;
                            if (DPpokladny == null)
                            {
                                e.Error = "Nezadán DP pokladního dokladu";
                            }
                            else
                            {
                                // A new cash document is dated now or on the invoice date,
                                // depending on the setting. Its series is the template's series,
                                // or the PokladniDoklad series with the template code in the
                                // fiscal year containing that date. An existing cash document
                                // keeps its own date.
                                DateTime datumPlatby;
                                if (pokladniDoklad == null)
                                {
                                    if (SupervisorKlasikCore.Nastaveni.AktualniDatumPokladnihoDokladuzDLFV)
                                    {
                                        datumPlatby = DateTime.Now;
                                    }
                                    else
                                    {
                                        datumPlatby = data.DatumPorizeni;
                                    }
                                    if (sablona.RadaPokladnyHodnota != null)
                                    {
                                        rada = sablona.RadaPokladnyHodnota;
                                    }
                                    else if (!string.IsNullOrWhiteSpace(kodRady))
                                    {
                                        DataInfo datainfoDL = SupervisorKlasikCore.DejDataInfo(typeof(PokladniDoklad), data.Session);
                                        int? rokOid = data.Session.Query<UcetniRok>().Where(x => x.DatumOd.Date <= datumPlatby.Date && x.DatumDo.Date >= datumPlatby.Date).FirstOrDefault()?.Oid;
                                        rada = data.Session.Query<RadaDokladu>().Where(x => x.TypDokladu != null && x.TypDokladu == datainfoDL && x.UcetniRok.Oid == rokOid && x.Rada == kodRady).FirstOrDefault();
                                    }
                                    if (rada != null)
                                    {
                                        if (rada.TypDokladu?.ObjectDataType == typeof(PokladniDoklad))
                                        {
                                            Doklad doklad = Doklad.Poridit(rada, null);
                                            if (doklad is PokladniDoklad)
                                            {
                                                pokladniDoklad = (PokladniDoklad)doklad;
                                                data.PokladniDoklad = pokladniDoklad;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    datumPlatby = pokladniDoklad.Datum;
                                }
                                // With no cash document, the error says whether the series was
                                // missing or the series existed but creation produced no
                                // PokladniDoklad.
                                if (pokladniDoklad == null)
                                {
                                    if (rada == null)
                                    {
                                        e.Error = "Nenalezena řada pro pokladní doklad";
                                    }
                                    else
                                    {
                                        e.Error = "Nezdařilo se vytvoření pokladního dokladu";
                                    }
                                }
                                else
                                {
                                    pokladniDoklad.DruhDokladu = DruhPokladnihoDokladuEnum.PŘÍJEM;
                                    pokladniDoklad.Datum = datumPlatby;
                                    pokladniDoklad.KurzMeny = data.KurzMeny;
                                    pokladniDoklad.Subjekt = data.Subjekt;
                                    pokladniDoklad.PravniSubjektJmeno = data.PravniSubjektJmeno;
                                    pokladniDoklad.Popis = string.Format("Platba faktury č. {0}", data.Cislo);
                                    // The row for the template's movement type is reused if
                                    // present, so repeated validation updates one row instead of
                                    // adding more.
                                    RadekPokladnihoDokladu radekPokladny = pokladniDoklad.Radky.FirstOrDefault(x => x.DruhPohybu.Oid == DPpokladny.Oid);
                                    if (radekPokladny == null)
                                    {
                                        radekPokladny = new RadekPokladnihoDokladu(data.Session);
                                        pokladniDoklad.Radky.Add(radekPokladny);
                                        radekPokladny.DruhPohybu = DPpokladny;
                                    }
                                    radekPokladny.Text = string.Format("Platba faktury č. {0}", data.Cislo);
                                    if (data.PolozkaSalda != null)
                                    {
                                        radekPokladny.JeUhradaSalda = true;
                                        radekPokladny.PolozkaSalda = data.PolozkaSalda;
                                    }
                                    else
                                    {
                                        radekPokladny.JeUhradaSalda = false;
                                    }
                                    // The row's saldo movement records Uhrazeno on the customer
                                    // side against the invoice's saldo item, for the amount after
                                    // advance deductions, which also becomes the row amount.
                                    if (radekPokladny.PohybSaldokonta == null)
                                    {
                                        radekPokladny.PohybSaldokonta = new PohybSaldokonta(data.Session);
                                    }
                                    radekPokladny.PohybSaldokonta.PolozkaSalda = data.PolozkaSalda;
                                    radekPokladny.PohybSaldokonta.Druh = DruhPohybuSaldaOperativniEnum.Uhrazeno;
                                    radekPokladny.PohybSaldokonta.Datum = data.DatumPorizeni;
                                    radekPokladny.PohybSaldokonta.Objekt = pokladniDoklad.GUID;
                                    radekPokladny.PohybSaldokonta.Strana = StranaPohybuSaldokonta.Oni;
                                    radekPokladny.PohybSaldokonta.Castka = data.CastkaPoOdpoctuZalohy;
                                    radekPokladny.Castka = data.CastkaPoOdpoctuZalohy;
                                    pokladniDoklad.ForceObjectValidation();
                                }
                            }
                        }
                        else if (pokladniDoklad != null)
                        {
                            foreach (RadekPokladnihoDokladu radekPokladny in pokladniDoklad.Radky)
                            {
                                radekPokladny.Castka = 0;
                            }
                            pokladniDoklad.ForceObjectValidation();
                        }
                    }
                    // An incomplete posting found while editing a posted invoice triggers
                    // ZuctujDoklad, and a posting failure becomes the validation error with the
                    // posting message appended.
                    if (UpozornitNaNeuplneZuctovani(DataSpace, data))
                    {
                        neuplneZuctovani = true;
                    }
                    // Each Zakazka referenced by a row is validated again, except Zapujcka
                    // instances.
                    foreach (RadekFakturyVystavene radek in data.Radky.Where(x => x.Zakazka != null))
                    {
                        if (!(radek.Zakazka is Zapujcka))
                        {
                            radek.Zakazka.ForceObjectValidation();
                        }
                    }
                    if (data.EditaceZuctovanehoDokladu & neuplneZuctovani)
                    {
                        string chybaZuctovani = "";
                        if (!data.ZuctujDoklad(ref chybaZuctovani))
                        {
                            e.Error = string.Format("Fakturu se nepodařilo zúčtovat.{0}{1}", Environment.NewLine, chybaZuctovani);
                        }
                    }
                }
            }
            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && !data.IsDeleted)
            {
                if (e.PropertyName == "Subjekt")
                {
                    // Receivable account, our bank account and payment method default from the
                    // subject, or else from its legal entity. Values missing on both leave the
                    // invoice's current ones.
                    Ucet ucetPohledavky = data.Subjekt?.UcetPohledavky ?? data.Subjekt?.PravniSubjekt?.UcetPohledavky;
                    if (ucetPohledavky != null)
                    {
                        data.UcetPohledavky = ucetPohledavky;
                    }
                    BankovniUcet bankovniUcet = data.Subjekt?.BankovniUcetNas ?? data.Subjekt?.PravniSubjekt?.BankovniUcetNas;
                    if (bankovniUcet != null)
                    {
                        data.BankovniUcet = bankovniUcet;
                    }
                    ZpusobUhrady zpusobUhrady = data.Subjekt?.ZpusobUhrady ?? data.Subjekt?.PravniSubjekt?.ZpusobUhrady;
                    if (zpusobUhrady != null)
                    {
                        data.ZpusobUhrady = zpusobUhrady;
                    }
                }
                if (e.PropertyName == "Subjekt" || e.PropertyName == "DatumPorizeni")
                {
                    NastavDatumSplatnosti(data);
                }
                if (e.PropertyName == "DUZP")
                {
                    nastavMesicDPH(data);
                }
                // Changing Datum sets DUZP to the same value, which in turn updates the DPH month
                // through the DUZP branch.
                if (e.PropertyName == "Datum")
                {
                    data.DUZP = data.Datum;
                }
                if (e.PropertyName == "ManualniKorekceDPH")
                {
                    data.PrepoctiDPH();
                }
                // While the invoice is new, a number change copies the number into the tax
                // document number and the variable symbol.
                if (e.PropertyName == "Cislo" && data.IsNew)
                {
                    data.EvidencniCisloDD = data.Cislo.ToString();
                    data.VariabilniSymbol = data.Cislo.ToString();
                }
                if (e.PropertyName == "KurzMeny")
                {
                    data.PrepoctiDoklad();
                }
                // Unless DPH was corrected manually, a new DPH rate reconverts to national
                // currency every DPH row that is not tied to an advance.
                if (e.PropertyName == "KurzDPH" && !data.ManualniKorekceDPH)
                {
                    foreach (RadekDPH radekDPH in data.RadkyDPH.Where(x => x.DokladZaloha == null))
                    {
                        radekDPH.prepoctiNaNarodniMenu();
                    }
                }
                if (e.PropertyName == "ZpusobUhrady")
                {
                    // An invoice becomes an EET sale only when EET is enabled globally, its series
                    // has an EET profile and the payment method is an EET payment. Otherwise the
                    // flag is cleared.
                    if (SupervisorKlasikCore.Nastaveni.DruhEET != DruhEETEnum.Bez_evidence && data.Rada?.ProfilEET != null && data.ZpusobUhrady != null && data.ZpusobUhrady.JePlatbaEET)
                    {
                        data.JeTrzbaEET = true;
                    }
                    else
                    {
                        data.JeTrzbaEET = false;
                    }
                    NastavDatumSplatnosti(data);
                    if (data.ZpusobUhrady?.BankovniUcet != null)
                    {
                        data.BankovniUcet = data.ZpusobUhrady.BankovniUcet;
                    }
                }
                if (e.PropertyName == "ZpusobUhrady" || e.PropertyName == "Mena" || e.PropertyName == "JsouCenySDPH")
                {
                    data.PrepoctiDPH();
                }
            }
            // Deleting the invoice also deletes its receivable saldo item.
            if (e.Reason == IAXObjectChangedReasonEnum.Deleting && data.PolozkaSalda != null)
            {
                data.PolozkaSalda.Delete();
            }
        }

    }
}
