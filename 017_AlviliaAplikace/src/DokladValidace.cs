/*
 * Business rules for documents of type T derived from Doklad: which properties are validated, how
 * the document reacts to property changes, what is checked before saving and what is sent after
 * saving. OnChanged does most of the work. It seeds defaults on new documents and repairs
 * addresses when a stored document becomes editable. It fills the header from the chosen Subjekt,
 * Sablona or Zakazka, pushes header values down to the line collections, and derives MistoPlneni
 * and PlatceDPH. Its BeforeSaving branch checks dates, rights, accounting via MaSeProvestZuctovani
 * and reservations via ZkontrolovatExistujiciRezervace. AfterSaved calls OdesliTrzbuEET and
 * OdesliTrzbuNaRegPokladnuSK, and RozepisVydejeProduktuNaSarze hands per-product line splitting to
 * PohybyProduktuValidace.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Rule object bound to one AXSpace through the base Validace&lt;T&gt;. The constraint lets
    /// every member read Doklad properties on data without casts, while runtime checks such as data
    /// is DodaciList select per-document-type behaviour.
    /// </summary>
    public class DokladValidace<T> : Validace<T>
    where T : Doklad
    {

        /// <summary>
        /// The space is kept by the base class and later reached as this.DataSpace for dialogs, the
        /// session and the rule objects of line types.
        /// </summary>
        public DokladValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        /// <summary>
        /// Several of these names are the same strings that OnChanged compares with e.PropertyName,
        /// for example "Sklad", "Lokace", "Cenik" and "Zakazka".
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                // A new collection is built on every read, so a caller that changes the returned
                // list does not affect later reads.
                return new Collection<string>{"Rada", "Subjekt", "ProvozovnaKontaktniOsoba",
                    "Datum", "Cenik", "Mena", "KurzMeny", "Sablona", "DodaciAdresaShodna",
                    "PravniSubjektJmeno", "PravniSubjektJmeno2", "ProvozovnaJmeno", "Zakazka", "Cinnost", "Stredisko", "Sleva", "Sleva2", "Cislo", "PoznamkaZahlavi",
                    "PoznamkaZapati", "JeTrzbaEET", "JsouCenySDPH", "DesetinnychMistZaokrohleni",
                    "TypPrepravy", "ZpusobDodani", "DIC", "SubjektSidlo", "ProvozovnaAdresa", "Sklad", "Lokace", "MobilniSkladnik", "NeskladovyDoklad", "PlatceDPH", "ProvozovnaKontaktniEmail", "KurzDPH"};
            }
        }

        /// <summary>
        /// Decides whether a save should also run ZuctujDoklad. The branches are checked in order,
        /// and the first matching one gives the answer. prostor is used only to host the question
        /// dialog.
        /// </summary>
        internal static bool MaSeProvestZuctovani(AXSpace prostor, T data)
        {
            //Je nastavena automtatika na zúčtování
            if(data.AutomatickeUctovani == SablonaDokladu.VariantaAutomatickehoUctovaniEnum.Vše)
            {
                // Template mode Vše accounts on every save, whatever the document's previous
                // state.
                return true;
            }
            else if(data.AutomatickeUctovani == SablonaDokladu.VariantaAutomatickehoUctovaniEnum.Pouze_již_zaučtované && data.AutomatickyOductovano)
            {
                // Pouze_již_zaučtované accounts again only documents whose AutomatickyOductovano
                // flag is already set.
                return true;
            }
            else if (data.EditaceZuctovanehoDokladu)
            {
                // The user is asked with Yes/No/Cancel buttons. Only Yes returns true, so No and
                // Cancel both skip accounting; neither one stops the save by itself.
                return ProtokolDotazuDokladu.Zobrazit(prostor, "Editace již zúčtovaného dokladu. Zopakovat zúčtování?",
                    "Kontrola zúčtování", AXDialogButtons.ANO_NE_ZRUSIT, null, data) == AXDialogResultEnum.Yes;
            }
            else
            {
                // No automatic mode applies and no accounted document is being edited, so nothing
                // is accounted.
                return false;
            }
        }

        /// <summary>
        /// A failed save of the document's space is logged; repairs of stock-card conflicts are
        /// left to the reservation context, so the save is not retried from here.
        /// </summary>
        protected void dataSpace_SavingExceptionOccured(object sender, SavingExceptionArgs e)
        {
            // e itself may be null, or it may carry no exception; in both cases nothing is logged.
            if (e?.Exception != null)
            {
                LogException(e.Exception, LogSeverityEnum.High);
            }
        }

        /// <summary>
        /// Returns an error text that blocks the save, or null to let it proceed. The BLRezervace
        /// is looked up through data.Space, and prostor only hosts the warning dialog. When no
        /// reservation context exists, the method returns null without any check.
        /// </summary>
        internal static string ZkontrolovatExistujiciRezervace(AXSpace prostor, T data)
        {
            if (BLRezervace.TryGetRezervaci(data.Space, out BLRezervace rezBL))
            {
                // A failed ZkontrolujNapoctySerii turns its message into the save error returned
                // to OnChanged.
                if(!rezBL.ZkontrolujNapoctySerii(out string zpravaZkontroly))
                {
                    return zpravaZkontroly;
                }
                // A passed check can still produce a message. It is shown as a warning, and the
                // method still returns null, so the save goes on.
                if(!string.IsNullOrWhiteSpace(zpravaZkontroly))
                {
                    ProtokolDotazuDokladu.Zobrazit(prostor, zpravaZkontroly, "Kontrola rezervací", AXDialogButtons.OK, AXDialogIcons.Warning, data);
                }
            }

            return null;
        }

        /// <summary>
        /// Runs after the transaction is saved, and only for DodaciList, FakturaVystavena,
        /// PokladniDoklad and ZalohaVystavena; other document types get nothing here. Failures are
        /// shown with ShowException and do not undo the save that has already happened.
        /// </summary>
        public override void AfterSaved(T data, IEnumerable<IAXObject> allObjectsInTransaction)
        {
            if (data is DodaciList || data is FakturaVystavena  || data is PokladniDoklad || data is ZalohaVystavena)
            {
                // Sending is skipped when there is no TrzbaEET record or its Stav is already
                // Odeslano, so saving an already sent document again does not resend it.
                if (data.JeTrzbaEET && data.TrzbaEET != null && data.TrzbaEET.Stav != StavTrzbyEET.Odeslano)
                {
                    // OdesliTrzbuEET fills protokolEET by ref. The text becomes the inner
                    // exception's message, so the user sees the reason for the failure.
                    string protokolEET = "";
                    if (!data.OdesliTrzbuEET(ref protokolEET))
                    {
                        SupervisorCore.ShowException(new ApplicationException("Nepodařilo se odeslat eet tržbu.", new Exception(protokolEET)));
                    }
                }
                // Only DodaciList and PokladniDoklad are handled below. A FakturaVystavena or
                // ZalohaVystavena with JeRegTrzbaSK set passes through this block without any
                // action.
                if (data.JeRegTrzbaSK)
                {
                    // A value in OdeslaniTrzbySK marks the sale as already sent. The send runs
                    // only while it is empty.
                    if (!data.OdeslaniTrzbySK.HasValue)
                    {
                        // A separate session is opened and disposed here, so the send stamp is
                        // written apart from the document's own data space.
                        using (Session session = SupervisorCore.GetSession())
                        {
                            try
                            {
                                if (data is DodaciList)
                                {
                                    // The document is found again in the new session by Cislo, and
                                    // FirstOrDefault takes the first match. When nothing matches,
                                    // nothing is sent and nothing is reported.
                                    var zaznam = session.Query<DodaciList>().FirstOrDefault(x => x.Cislo == data.Cislo);
                                    if (zaznam != null)
                                    {
                                        // The stamp is set before sending but reaches storage only
                                        // through zaznam.Save() below, which runs only after a
                                        // successful send.
                                        zaznam.OdeslaniTrzbySK = DateTime.Now;
                                        string protokol = "";
                                        string cestaNaEKasu = "";
                                        // The output folder is the Cesta of the CestaKSouboru
                                        // record with Kod "KASASK". A missing record and a blank
                                        // Cesta both end in the error branch.
                                        var cestaNaKasu = session.Query<CestaKSouboru>().Where(x => x.Kod == "KASASK").FirstOrDefault();
                                        if (cestaNaKasu != null)
                                        {
                                            cestaNaEKasu = cestaNaKasu.Cesta;
                                        }
                                        // A blank folder is reported with its own protocol text,
                                        // and no send is attempted.
                                        if (string.IsNullOrWhiteSpace(cestaNaEKasu))
                                        {
                                            protokol = "Nezadána složka pro uložení bločku";
                                            SupervisorCore.ShowException(new ApplicationException("Nepodařilo se odeslat tržbu na reg. pokladnu.", new Exception(protokol)));
                                        }
                                        else
                                        {
                                            // The folder path is passed together with false. The
                                            // call fills protokol, which is shown when it returns
                                            // false.
                                            if (!data.OdesliTrzbuNaRegPokladnuSK(cestaNaEKasu, false, ref protokol))
                                            {
                                                SupervisorCore.ShowException(new ApplicationException("Nepodařilo se odeslat tržbu na reg. pokladnu.", new Exception(protokol)));
                                            }
                                            else
                                            {
                                                // Only this call persists the OdeslaniTrzbySK stamp,
                                                // so the next save of a sent DodaciList skips the
                                                // send.
                                                zaznam.Save();
                                            }
                                        }
                                    }

                                }
                                else if (data is PokladniDoklad)
                                {
                                    // Same flow as the DodaciList branch: query by Cislo, stamp,
                                    // folder lookup, send, and save only on success. Only the
                                    // message texts differ.
                                    var zaznam = session.Query<PokladniDoklad>().FirstOrDefault(x => x.Cislo == data.Cislo);
                                    if (zaznam != null)
                                    {
                                        zaznam.OdeslaniTrzbySK = DateTime.Now;
                                        string protokol = "";
                                        string cestaNaEKasu = "";
                                        var cestaNaKasu = session.Query<CestaKSouboru>().Where(x => x.Kod == "KASASK").FirstOrDefault();
                                        if (cestaNaKasu != null)
                                        {
                                            cestaNaEKasu = cestaNaKasu.Cesta;
                                        }
                                        if (string.IsNullOrWhiteSpace(cestaNaEKasu))
                                        {
                                            protokol = "Nezadána složka pro uložení bločku";
                                            SupervisorCore.ShowException(new ApplicationException("Nepodařilo se odeslat platbu na reg. pokladnu.", new Exception(protokol)));
                                        }
                                        else
                                        {
                                            // On failure the stamp stays unsaved, so a later save
                                            // of the same PokladniDoklad tries again.
                                            if (!data.OdesliTrzbuNaRegPokladnuSK(cestaNaEKasu, false, ref protokol))
                                            {
                                                SupervisorCore.ShowException(new ApplicationException("Nepodařilo se odeslat platbu na reg. pokladnu.", new Exception(protokol)));
                                            }
                                            else
                                            {
                                                zaznam.Save();
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception err)
                            {
                                // Any exception from the query, the send or the save is wrapped
                                // and shown, and the using block still disposes the session.
                                SupervisorCore.ShowException(new Exception("Nepodařilo se zapsat odeslání tržby na reg.pokladnu", err));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies header values from data.Sablona and appends the template's lines. For each field
        /// the template's *Varianta picks the source. Zadaná_hodnota takes the template's *Hodnota,
        /// Opakovat takes the value from PredchazejiciDoklad, and any other variant leaves the
        /// field as it is. With no template the method does nothing. It is virtual and is called
        /// from OnChanged when Sablona changes.
        /// </summary>
        public virtual void NastavHodnotyPodleSablony(T data)
        {
            var sablona = data.Sablona;
            if (sablona != null)
            {
                if (sablona.ZahlaviVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                {
                    data.Zahlavi = sablona.ZahlaviHodnota;
                }
                else if (sablona.ZahlaviVarianta == VariantaDoplneniZSablonyEnum.Opakovat && data.PredchazejiciDoklad != null)
                {
                    // Under Opakovat with no PredchazejiciDoklad the current value is kept, not
                    // cleared. The same holds for every field below.
                    data.Zahlavi = data.PredchazejiciDoklad.Zahlavi;
                }

                if (sablona.ZapatiVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                {
                    data.Zapati = sablona.ZapatiHodnota;
                }
                else if (sablona.ZapatiVarianta == VariantaDoplneniZSablonyEnum.Opakovat && data.PredchazejiciDoklad != null)
                {
                    data.Zapati = data.PredchazejiciDoklad.Zapati;
                }

                if (sablona.PoznamkaZahlaviVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                {
                    data.PoznamkaZahlavi = sablona.PoznamkaZahlaviHodnota;
                }
                else if (sablona.PoznamkaZahlaviVarianta == VariantaDoplneniZSablonyEnum.Opakovat && data.PredchazejiciDoklad != null)
                {
                    data.PoznamkaZahlavi = data.PredchazejiciDoklad.PoznamkaZahlavi;
                }

                if (sablona.PoznamkaZapatiVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                {
                    data.PoznamkaZapati = sablona.PoznamkaZapatiHodnota;
                }
                else if (sablona.PoznamkaZapatiVarianta == VariantaDoplneniZSablonyEnum.Opakovat && data.PredchazejiciDoklad != null)
                {
                    data.PoznamkaZapati = data.PredchazejiciDoklad.PoznamkaZapati;
                }

                if (sablona.CenikVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                {
                    data.Cenik = sablona.CenikHodnota;
                }
                else if (sablona.CenikVarianta == VariantaDoplneniZSablonyEnum.Opakovat && data.PredchazejiciDoklad != null)
                {
                    data.Cenik = data.PredchazejiciDoklad.Cenik;
                }

                if (sablona.SubjektVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                {
                    data.Subjekt = sablona.SubjektHodnota;
                }
                else if (sablona.SubjektVarianta == VariantaDoplneniZSablonyEnum.Opakovat && data.PredchazejiciDoklad != null)
                {
                    data.Subjekt = data.PredchazejiciDoklad.Subjekt;
                }

                if (sablona.VyrizujeVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                {
                    data.Vyrizuje = sablona.VyrizujeHodnota;
                }
                else if (sablona.VyrizujeVarianta == VariantaDoplneniZSablonyEnum.Opakovat && data.PredchazejiciDoklad != null)
                {
                    data.Vyrizuje = data.PredchazejiciDoklad.Vyrizuje;
                }

                if (sablona.DatumPorizeniVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                {
                    data.DatumPorizeni = sablona.DatumPorizeniHodnota;
                }
                else if (sablona.DatumPorizeniVarianta == VariantaDoplneniZSablonyEnum.Opakovat && data.PredchazejiciDoklad != null)
                {
                    data.DatumPorizeni = data.PredchazejiciDoklad.DatumPorizeni;
                }

                if (sablona.DatumOperaceVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                {
                    // The template's DatumOperace pair feeds the document's Datum property.
                    data.Datum = sablona.DatumOperaceHodnota;
                }
                else if (sablona.DatumOperaceVarianta == VariantaDoplneniZSablonyEnum.Opakovat && data.PredchazejiciDoklad != null)
                {
                    data.Datum = data.PredchazejiciDoklad.Datum;
                }

                if (sablona.DUZPVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                {
                    data.DUZP = sablona.DUZPHodnota;
                }
                else if (sablona.DUZPVarianta == VariantaDoplneniZSablonyEnum.Opakovat && data.PredchazejiciDoklad != null)
                {
                    data.DUZP = data.PredchazejiciDoklad.DUZP;
                }

                if (sablona.MenaVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                {
                    data.Mena = sablona.MenaHodnota;
                }
                else if (sablona.MenaVarianta == VariantaDoplneniZSablonyEnum.Opakovat && data.PredchazejiciDoklad != null)
                {
                    data.Mena = data.PredchazejiciDoklad.Mena;
                }

                if (sablona.ZpusobDodaniVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                {
                    data.ZpusobDodani = sablona.ZpusobDodaniHodnota;
                }
                else if (sablona.ZpusobDodaniVarianta == VariantaDoplneniZSablonyEnum.Opakovat && data.PredchazejiciDoklad != null)
                {
                    data.ZpusobDodani = data.PredchazejiciDoklad.ZpusobDodani;
                }

                if (sablona.VydejniMistoVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                {
                    data.VydejniMisto = sablona.VydejniMistoHodnota;
                }
                else if (sablona.VydejniMistoVarianta == VariantaDoplneniZSablonyEnum.Opakovat && data.PredchazejiciDoklad != null)
                {
                    data.VydejniMisto = data.PredchazejiciDoklad.VydejniMisto;
                }

                if (sablona.ZpusobUhradyVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                {
                    data.ZpusobUhrady = sablona.ZpusobUhradyHodnota;
                }
                else if (sablona.ZpusobUhradyVarianta == VariantaDoplneniZSablonyEnum.Opakovat && data.PredchazejiciDoklad != null)
                {
                    data.ZpusobUhrady = data.PredchazejiciDoklad.ZpusobUhrady;
                }

                // Template lines are appended, not merged. Applying a template that has two
                // PozadavkyNaProdukt lines to a document that already has three leaves five lines.
                if (sablona.PozadavkyNaProdukt.Count > 0)
                {
                    foreach (SablonaPozadavekNaProdukt pozadavek in sablona.PozadavkyNaProdukt)
                    {
                        // Each new line is created in the document's session, attached to the
                        // collection first and only then filled from the template line.
                        var novyPozadavek = new PozadavekNaProdukt(data.Session);
                        data.PozadavkyNaProdukt.Add(novyPozadavek);

                        if (pozadavek.Sklad != null)
                        {
                            novyPozadavek.Sklad = pozadavek.Sklad;
                        }
                        if (pozadavek.Produkt != null)
                        {
                            novyPozadavek.Produkt = pozadavek.Produkt;
                        }
                        // A zero Mnozstvi or Cena on the template line means nothing is copied,
                        // and the new line keeps its own value. The template's Cena goes into
                        // CenaVynos.
                        if (pozadavek.Mnozstvi != 0)
                        {
                            novyPozadavek.Mnozstvi = pozadavek.Mnozstvi;
                        }
                        if(pozadavek.Cena != 0)
                        {
                            novyPozadavek.CenaVynos = pozadavek.Cena;
                        }
                    }
                }

                // Movement lines follow the same pattern as the request lines above. Null
                // references and zero numbers on the template line are not copied.
                if (sablona.PohybyProduktu.Count > 0)
                {
                    foreach (SablonaPohybProduktu pohyb in sablona.PohybyProduktu)
                    {
                        var novyPohyb = new PohybProduktu(data.Session);
                        data.PohybyProduktu.Add(novyPohyb);

                        // DP is copied only when the template line has it set.
                        if (pohyb.DP != null)
                        {
                            novyPohyb.DP = pohyb.DP;
                        }
                        if (pohyb.Sklad != null)
                        {
                            novyPohyb.Sklad = pohyb.Sklad;
                        }
                        if (pohyb.Produkt != null)
                        {
                            novyPohyb.Produkt = pohyb.Produkt;
                        }
                        if (pohyb.Mnozstvi != 0)
                        {
                            novyPohyb.Mnozstvi = pohyb.Mnozstvi;
                        }
                        if (pohyb.Cena != 0)
                        {
                            novyPohyb.CenaVynos = pohyb.Cena;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Central change handler with independent sections keyed on e.Reason. PublicProperty on a
        /// new object seeds defaults, and BecomeEditable on a stored object repairs addresses and
        /// KurzDPH. RulesChange dispatches on e.PropertyName, and BeforeSaving runs the pre-save
        /// checks. Sections assign further properties or call TriggerPropertyChanged, for example
        /// Rada re-raises Datum and Subjekt re-raises ZpusobDodani. Some assignments are wrapped in
        /// SuspendValidations/ResumeValidations pairs.
        /// </summary>
        public override void OnChanged(T data, IAXObjectChangedEventArgs e)
        {
            // The base handler runs first, so its effects are in place before the
            // document-specific rules below.
            base.OnChanged(data, e);

            // Runs for every change reason, before all other sections. It trims the contact email
            // whenever ValidaceEmailu.MaOrezat accepts this change for ProvozovnaKontaktniEmail.
            if (ValidaceEmailu.MaOrezat(e, new string[] { "ProvozovnaKontaktniEmail" }))
            {
                data.ProvozovnaKontaktniEmail = ValidaceEmailu.Orez(data.ProvozovnaKontaktniEmail);
            }

            // New-document defaults: DatumPorizeni gets the current time, Datum and DUZP get
            // today's date, Mena gets the domestic currency, and 2 decimal places are set. The
            // block runs on every PublicProperty notification while IsNew is true.
            if (e.Reason == IAXObjectChangedReasonEnum.PublicProperty && data.IsNew)
            {
                data.DatumPorizeni = DateTime.Now;
                data.Datum = DateTime.Today;
                data.DUZP = DateTime.Today;
                // Vyrizuje is set to the logged-in user only outside API mode.
                if (!Komunikace.API.InAPI)
                {
                    data.Vyrizuje = Uzivatel.DejPrihlasenehoUzivatele(data.Session);
                }

                // The listed document types get no address objects. For all others one new
                // PostovniAdresa serves as both SubjektSidlo and ProvozovnaAdresa, which matches
                // DodaciAdresaShodna = true below.
                if (!(data is Vydejka) && !(data is Prijemka) && !(data is InventuraZasob) && !(data is MzdovyDoklad) && !(data is ZmenaMajetku))
                {
                    data.SubjektSidlo = new PostovniAdresa(data.Session);
                    data.ProvozovnaAdresa = data.SubjektSidlo;
                }
                data.DodaciAdresaShodna = true;

                // The currency is fetched by key from the document's own session. If no object has
                // that key, Mena ends up null.
                data.Mena = data.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);
                data.DesetinnychMistZaokrohleni = 2;
            }

            // When a stored document becomes editable in a writable space (ZmenaMajetku excluded),
            // a missing SubjektSidlo is created and DodaciAdresaShodna is recomputed. It is true
            // when ProvozovnaAdresa is missing or is the same object as SubjektSidlo. This rule
            // object's validations are suspended during these assignments.
            if (e.BecomeEditable && !data.IsNew && !this.DataSpace.ReadOnly && !(data is ZmenaMajetku))
            {
                this.SuspendValidations();

                if (data.SubjektSidlo == null)
                {
                    data.SubjektSidlo = new PostovniAdresa(data.Session);
                }
                if (data.ProvozovnaAdresa == null || data.ProvozovnaAdresa == data.SubjektSidlo)
                {
                    data.DodaciAdresaShodna = true;
                    data.ProvozovnaAdresa = data.SubjektSidlo;
                }
                else
                {
                    data.DodaciAdresaShodna = false;
                }
                // KurzDPH left at 1 follows a foreign rate. For example, KurzMeny 25.3 with
                // KurzDPH 1 sets KurzDPH to 25.3, while KurzMeny 1 leaves it alone.
                if(data.KurzDPH == 1f && data.KurzMeny != 1f)
                {
                    data.KurzDPH = data.KurzMeny;
                }

                this.ResumeValidations();
            }

            // Property-driven rules for documents that are not deleted. Each block tests
            // e.PropertyName on its own. ZpusobDodani, DIC and PlatceDPH each match two blocks,
            // which run in source order.
            if (e.Reason == IAXObjectChangedReasonEnum.RulesChange && !data.IsDeleted)
            {
                // Choosing a series sets its SablonaDefault and re-raises Datum, so the Datum
                // block (cached line values, DoplnKurz) runs again. A null Rada changes nothing.
                if (e.PropertyName == "Rada")
                {
                    if (data.Rada != null)
                    {
                        data.Sablona = data.Rada.SablonaDefault;
                        data.TriggerPropertyChanged("Datum");
                    }
                }

                if (e.PropertyName == "NeskladovyDoklad")
                {
                    // NeskladovyDoklad is mirrored onto every movement line. Unlike the Sklad
                    // block, this loop enumerates PohybyProduktu without checking IsLoaded.
                    foreach (var pohyb in data.PohybyProduktu)
                    {
                        pohyb.NeskladovyPohyb = data.NeskladovyDoklad;
                    }
                }

                // A new warehouse is copied only into collections that are already loaded.
                // Clearing Sklad to null does not clear it on the lines.
                if (e.PropertyName == "Sklad" && data.Sklad != null)
                {
                    if (data.PohybyProduktu.IsLoaded)
                    {
                        foreach (var pohyb in data.PohybyProduktu)
                        {
                            pohyb.Sklad = data.Sklad;
                        }
                    }
                    if (data.PozadavkyNaProdukt.IsLoaded)
                    {
                        foreach (var pozadavek in data.PozadavkyNaProdukt)
                        {
                            pozadavek.Sklad = data.Sklad;
                        }
                    }
                }

                if (e.PropertyName == "MobilniSkladnik")
                {
                    // Turning MobilniSkladnik on forces NeskladovyDoklad for DodaciList, Vydejka,
                    // Prijemka and Prevodka. Turning it off leaves NeskladovyDoklad unchanged.
                    if (data.MobilniSkladnik)
                    {
                        if (data is DodaciList || data is Vydejka || data is Prijemka || data is Prevodka)
                        {
                            data.NeskladovyDoklad = true;
                        }
                    }
                    if (data.PohybyProduktu.IsLoaded)
                    {
                        // The PohybProduktu rule object is fetched from the space and suspended
                        // while the flag is copied onto the lines. The ?. calls allow for a space
                        // with no such rules registered.
                        var pohybValidace = this.DataSpace.GetIAXObjectRules(typeof(PohybProduktu));
                        pohybValidace?.SuspendValidations();
                        foreach (var pohyb in data.PohybyProduktu)
                        {
                            pohyb.MobilniSkladnik = data.MobilniSkladnik;
                        }
                        pohybValidace?.ResumeValidations();
                    }

                    if (data.PozadavkyNaProdukt.IsLoaded)
                    {
                        // For PozadavekNaProdukt only ObjednavkaDosla changes lines. Switching on
                        // copies the flag and calls PriZmeneMobilnihoSkladniku on each line,
                        // because that rule object's own reactions are suspended; the call is
                        // skipped if the rule object has another type. Switching off clears the
                        // flag and VyskladnitMnozstvi.
                        var pohybValidace = this.DataSpace.GetIAXObjectRules(typeof(PozadavekNaProdukt));
                        pohybValidace?.SuspendValidations();
                        if (data is ObjednavkaDosla)
                        {
                            if (data.MobilniSkladnik)
                            {
                                foreach (var pozadavek in data.PozadavkyNaProdukt)
                                {
                                    pozadavek.MobilniSkladnik = data.MobilniSkladnik;
                                    (pohybValidace as PozadavekNaProduktValidace)?.PriZmeneMobilnihoSkladniku(pozadavek);
                                }
                            }
                            else
                            {
                                foreach (var pozadavek in data.PozadavkyNaProdukt)
                                {
                                    pozadavek.MobilniSkladnik = false;
                                    pozadavek.VyskladnitMnozstvi = null;
                                }
                            }
                        }

                        pohybValidace?.ResumeValidations();
                    }
                }

                // The location decides the warehouse: Sklad takes Lokace.Sklad when it has one.
                // The location is then copied onto the loaded movement lines.
                if (e.PropertyName == "Lokace" && data.Lokace != null)
                {
                    if (data.Lokace?.Sklad != null)
                    {
                        data.Sklad = data.Lokace.Sklad;
                    }
                    if (data.PohybyProduktu.IsLoaded)
                    {
                        foreach (var pohyb in data.PohybyProduktu)
                        {
                            pohyb.Lokace = data.Lokace;
                        }
                    }
                }

                // Only a Prevodka reacts. Its NaSklad follows NaLokaci's warehouse, and loaded
                // movement lines get both NaSklad and NaLokaci. A cleared NaLokaci changes
                // nothing.
                if (e.PropertyName == "NaLokaci")
                {
                    var prevodka = data as Prevodka;
                    if (prevodka != null)
                    {
                        if (prevodka.NaLokaci != null)
                        {
                            if (prevodka.NaLokaci?.Sklad != null)
                            {
                                prevodka.NaSklad = prevodka.NaLokaci.Sklad;
                            }
                            if (data.PohybyProduktu.IsLoaded)
                            {
                                foreach (var pohyb in data.PohybyProduktu)
                                {
                                    pohyb.NaSklad = prevodka.NaSklad;
                                    pohyb.NaLokaci = prevodka.NaLokaci;
                                }
                            }
                        }
                    }
                }

                // Fills the header from the chosen party. Clearing Subjekt on a new document that
                // previously had one wipes PravniSubjektJmeno and resets SubjektSidlo, with
                // validations suspended. A stored document keeps its header data when Subjekt is
                // cleared.
                if (e.PropertyName == "Subjekt")
                {
                    if (data.Subjekt == null)
                    {
                        if (data.IsNew && e.OldValue != null)
                        {
                            data.PravniSubjektJmeno = null;
                            if (data.SubjektSidlo != null)
                            {
                                e.SuspendValidations();
                                data.SubjektSidlo.Reset(true);
                                e.ResumeValidations();
                            }
                        }
                    }
                    else
                    {
                        // Makes sure there is an address to copy into. A freshly created one also
                        // becomes ProvozovnaAdresa when none is set, so both refer to one object.
                        if (data.SubjektSidlo == null)
                        {
                            var novaAdr = new PostovniAdresa(data.Session);
                            data.SubjektSidlo = novaAdr;
                            if (data.ProvozovnaAdresa == null)
                            {
                                data.ProvozovnaAdresa = novaAdr;
                            }
                        }

                        // When the party has NeprepisovatHlavickoveUdaje, the header is not
                        // overwritten, and only Ico is refreshed for a Firma (else branch below).
                        if (!data.Subjekt.NeprepisovatHlavickoveUdaje)
                        {
                            // An Osoba uses its SoukromaVazba and other parties use VychoziVazba.
                            // The link's DodaciAdresa is preferred for delivery, falling back to
                            // its Sidlo, and both stay null when there is no link.
                            VazbaOsoby vazbaOsoby = data.Subjekt is Osoba ? ((Osoba)data.Subjekt).SoukromaVazba :
                                data.Subjekt.VychoziVazba;

                            PostovniAdresa sidlo = vazbaOsoby?.Sidlo;
                            PostovniAdresa doruc = vazbaOsoby?.DodaciAdresa ?? sidlo;

                            string pravniSubjektJmeno = "";
                            string pravniSubjektJmeno2 = "";
                            string provozovnaJmeno = "";
                            string ico = "";
                            string dic = "";
                            string dicLokalni = "";
                            bool platcedph = false;

                            // Names and tax data are gathered by party kind. An Osoba supplies
                            // only CeleJmeno, so its Ico, DIC and DicLokalni become empty strings
                            // and PlatceDPH false. Any Subjekt that is neither Osoba nor Pobocka
                            // is read through a direct cast to Firma.
                            if (data.Subjekt is Osoba)
                            {
                                pravniSubjektJmeno = ((Osoba)data.Subjekt).CeleJmeno;
                            }
                            else if (data.Subjekt is Pobocka)
                            {
                                Pobocka pob = (Pobocka)data.Subjekt;
                                pravniSubjektJmeno = pob.Firma.Nazev;
                                provozovnaJmeno = pob.Nazev;
                                // For a Pobocka, sidlo becomes the company seat while doruc still
                                // comes from the branch link. DodaciAdresaShodna below is
                                // therefore true only if doruc is the very object of the company
                                // seat.
                                sidlo = pob.Firma.Sidlo;
                                ico = pob.Firma.Ico;
                                dic = pob.Firma.Dic;
                                dicLokalni = pob.Firma.DicLokalni;
                                platcedph = pob.Firma.PlatceDPH;
                            }
                            else
                            {
                                var firma = ((Firma)data.Subjekt);
                                pravniSubjektJmeno = firma.Nazev;
                                ico = firma.Ico;
                                dic = firma.Dic;
                                dicLokalni = firma.DicLokalni;
                                platcedph = firma.PlatceDPH;
                            }

                            // Addresses are compared by reference, so two separate addresses with
                            // identical text count as different. Two nulls count as equal.
                            if (sidlo == doruc)
                            {
                                data.DodaciAdresaShodna = true;
                            }
                            else
                            {
                                data.DodaciAdresaShodna = false;
                            }

                            // The seat is copied field by field into the document's own
                            // SubjektSidlo instead of pointing the document at sidlo. With no
                            // seat, the text fields are blanked and Zeme is cleared.
                            if (data.SubjektSidlo != null)
                            {

                                if (sidlo != null)
                                {
                                    data.SubjektSidlo.Ulice = sidlo.Ulice;
                                    data.SubjektSidlo.Obec = sidlo.Obec;
                                    data.SubjektSidlo.PSC = sidlo.PSC;
                                    data.SubjektSidlo.Zeme = sidlo.Zeme;
                                    data.SubjektSidlo.Adresa_textem = sidlo.Adresa_textem;
                                }
                                else
                                {
                                    data.SubjektSidlo.Ulice = "";
                                    data.SubjektSidlo.Obec = "";
                                    data.SubjektSidlo.PSC = "";
                                    data.SubjektSidlo.Zeme = null;
                                    data.SubjektSidlo.Adresa_textem = "";
                                }
                            }

                            // MistoPlneni starts from the seat country's Typ and defaults to
                            // Tuzemsko. An EU seat with an empty DIC is turned back to Tuzemsko
                            // just below.
                            if (sidlo != null && sidlo.Zeme != null)
                            {
                                data.MistoPlneni = sidlo.Zeme.Typ;
                            }
                            else
                            {
                                data.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                            }

                            if (data.MistoPlneni == MistoPlneniDPHEnum.EU && string.IsNullOrWhiteSpace(dic))
                            {
                                data.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                            }

                            // PravniSubjektJmeno2 is written as an empty string here, because
                            // nothing in this block assigns pravniSubjektJmeno2 after its initial
                            // value.
                            data.Ico = ico;
                            data.DIC = dic;
                            data.DicLokalni = dicLokalni;
                            data.PlatceDPH = platcedph;
                            data.PravniSubjektJmeno = pravniSubjektJmeno;
                            data.PravniSubjektJmeno2 = pravniSubjektJmeno2;

                            // Contact data is overwritten unless the template has
                            // NeprepisovatKontaktniUdajePriZmeneSubjektu set to true. A missing
                            // template lets the overwrite happen.
                            if (data.Sablona?.NeprepisovatKontaktniUdajePriZmeneSubjektu != true)
                            {
                                // The party's default phone and email are set first, and the
                                // link-based values below can then replace them.
                                if (data.Subjekt.VychoziTelefon != null)
                                {
                                    data.ProvozovnaKontaktniTelefon = data.Subjekt.VychoziTelefon.Cislo;
                                }

                                if (data.Subjekt.VychoziEmail != null)
                                {
                                    data.ProvozovnaKontaktniEmail = data.Subjekt.VychoziEmail.Email;
                                }

                                // Delivery fields are copied from doruc, or blanked without it.
                                // When ProvozovnaAdresa is the same object as SubjektSidlo, this
                                // overwrites the seat fields written above.
                                if (data.ProvozovnaAdresa != null)
                                {
                                    if (doruc != null)
                                    {
                                        data.ProvozovnaAdresa.Adresat1 = doruc.Adresat1;
                                        data.ProvozovnaAdresa.Ulice = doruc.Ulice;
                                        data.ProvozovnaAdresa.Obec = doruc.Obec;
                                        data.ProvozovnaAdresa.PSC = doruc.PSC;
                                        data.ProvozovnaAdresa.Zeme = doruc.Zeme;
                                        data.ProvozovnaAdresa.Adresa_textem = doruc.Adresa_textem;
                                    }
                                    else
                                    {
                                        data.ProvozovnaAdresa.Adresat1 = "";
                                        data.ProvozovnaAdresa.Ulice = "";
                                        data.ProvozovnaAdresa.Obec = "";
                                        data.ProvozovnaAdresa.PSC = "";
                                        data.ProvozovnaAdresa.Zeme = null;
                                        data.ProvozovnaAdresa.Adresa_textem = "";
                                    }
                                }

                                data.ProvozovnaJmeno = provozovnaJmeno;

                                // For an Osoba the link's email and first phone always replace the
                                // defaults, even with null. Other parties get them only when no
                                // contact person is set or the contact person's Nadsubjekt belongs
                                // to another PravniSubjekt, so a matching contact person keeps its
                                // data.
                                if (data.Subjekt is Osoba)
                                {
                                    data.ProvozovnaKontaktniEmail = vazbaOsoby?.Email?.Email;
                                    data.ProvozovnaKontaktniTelefon = vazbaOsoby?.Telefon1?.Cislo;
                                }
                                else
                                {
                                    if (data.ProvozovnaKontaktniOsoba == null || data.ProvozovnaKontaktniOsoba.Nadsubjekt?.PravniSubjekt != data.Subjekt.PravniSubjekt)
                                    {
                                        data.ProvozovnaKontaktniEmail = vazbaOsoby?.Email?.Email;
                                        data.ProvozovnaKontaktniTelefon = vazbaOsoby?.Telefon1?.Cislo;
                                    }
                                }
                            }

                            // ZpusobDodani and TypPrepravy come from the party, else from its
                            // Firma. When both are null, the document keeps its current value.
                            var tempZpusobDodani = data.Subjekt.ZpusobDodani;
                            if (tempZpusobDodani == null)
                            {
                                tempZpusobDodani = data.Subjekt.Firma?.ZpusobDodani;
                            }
                            if (tempZpusobDodani != null)
                            {
                                data.ZpusobDodani = tempZpusobDodani;
                            }

                            var tmpTypPrepravy = data.Subjekt.TypPrepravy;
                            if (tmpTypPrepravy == null)
                            {
                                tmpTypPrepravy = data.Subjekt.Firma?.TypPrepravy;
                            }
                            if (tmpTypPrepravy != null)
                            {
                                data.TypPrepravy = tmpTypPrepravy;
                            }

                            // jePobockaOperativne is true when the party has a Firma. Cenik,
                            // ObchodniZastupce and Smlouva fall back to the company only for a
                            // Pobocka, while Sleva for such a Pobocka is always the company's,
                            // converted to float.
                            var zmenenCenik = false;
                            Cenik novyCenik = null;
                            var jePobockaOperativne = data.Subjekt.Firma != null;
                            if(data.Subjekt.Cenik != null)
                            {
                                novyCenik = data.Subjekt.Cenik;
                            }
                            else if (data.Subjekt is Pobocka && jePobockaOperativne)
                            {
                                novyCenik = data.Subjekt.Firma.Cenik;
                            }

                            if(data.Subjekt is Pobocka && jePobockaOperativne)
                            {
                                data.Sleva = Convert.ToSingle(data.Subjekt.Firma.Sleva);
                            }
                            else
                            {
                                data.Sleva = Convert.ToSingle(data.Subjekt.Sleva);
                            }

                            if(data.Subjekt.ObchodniZastupce != null)
                            {
                                data.ObchodniZastupce = data.Subjekt.ObchodniZastupce;
                            }else if(data.Subjekt is Pobocka && jePobockaOperativne)
                            {
                                data.ObchodniZastupce = data.Subjekt.Firma.ObchodniZastupce;
                            }

                            // HS_Obj is filled only while it is empty: first from the party's
                            // Smlouva, then, for a Pobocka, from the company's Smlouva.
                            if (string.IsNullOrWhiteSpace(data.HS_Obj))
                            {
                                if (!string.IsNullOrWhiteSpace(data.Subjekt.Smlouva))
                                {
                                    data.HS_Obj = data.Subjekt.Smlouva;
                                }else if(data.Subjekt is Pobocka && jePobockaOperativne && !string.IsNullOrWhiteSpace(data.Subjekt.Firma.Smlouva))
                                {
                                    data.HS_Obj = data.Subjekt.Firma.Smlouva;
                                }
                            }

                            // VyrobniPrikaz and ObjednavkaVystavena never take the party's price
                            // list. zmenenCenik records whether Cenik was actually replaced.
                            if (novyCenik != null && !(data is VyrobniPrikaz) && !(data is ObjednavkaVystavena) && data.Cenik != novyCenik)
                            {
                                data.Cenik = novyCenik;
                                zmenenCenik = true;
                            }
                            // When the price list did not change, Cenik is re-raised with
                            // TriggerPropertyChanged so the Cenik block runs again. This happens
                            // only for DodaciList, ObjednavkaDosla and Nabidka, and only when the
                            // party has Nettoceny or Slevy or a line carries PevnaSleva.
                            if (!zmenenCenik)
                            {
                                if (data is DodaciList)
                                {
                                    // One projection query returns two flags for the party, ceny
                                    // and slevy. A null result skips the re-raise.
                                    var subjektOp = data.Session.Query<Subjekt>().Where(x => x.Oid == data.Subjekt.Oid).Select(x => new { ceny = x.Nettoceny.Any(), slevy = x.Slevy.Any() }).FirstOrDefault();
                                    if (subjektOp != null)
                                    {
                                        if (subjektOp.slevy || subjektOp.ceny || (data.PohybyProduktu.Count(x => x.PevnaSleva) > 0))
                                        {
                                            data.TriggerPropertyChanged("Cenik");
                                        }
                                    }
                                }
                                if (data is ObjednavkaDosla)
                                {
                                    var subjektOp = data.Session.Query<Subjekt>().Where(x => x.Oid == data.Subjekt.Oid).Select(x => new { ceny = x.Nettoceny.Any(), slevy = x.Slevy.Any() }).FirstOrDefault();
                                    if (subjektOp != null)
                                    {
                                        if (subjektOp.slevy || subjektOp.ceny || (data.PozadavkyNaProdukt.Count(x => x.PevnaSleva) > 0))
                                        {
                                            data.TriggerPropertyChanged("Cenik");
                                        }
                                    }
                                }
                                if (data is Nabidka)
                                {
                                    var subjektOp = data.Session.Query<Subjekt>().Where(x => x.Oid == data.Subjekt.Oid).Select(x => new { ceny = x.Nettoceny.Any(), slevy = x.Slevy.Any() }).FirstOrDefault();
                                    var nabidka = data as Nabidka;
                                    if (subjektOp != null)
                                    {
                                        if (subjektOp.slevy || subjektOp.ceny || (nabidka.Radky.Count(x => x.PevnaSleva) > 0))
                                        {
                                            data.TriggerPropertyChanged("Cenik");
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            var firma = data.Subjekt as Firma;
                            if (firma != null)
                            {
                                data.Ico = firma.Ico;
                            }
                        }
                    }

                    // These steps run even when the header overwrite is disabled or Subjekt was
                    // cleared. A DodaciList copies Cinnost, which becomes null with no party,
                    // while Stredisko is taken only when the party has one.
                    if (data is DodaciList)
                    {
                        data.Cinnost = data.Subjekt?.Cinnost;
                    }

                    if (data.Subjekt?.Stredisko != null)
                    {
                        data.Stredisko = data.Subjekt?.Stredisko;
                    }

                    // ZpusobDodani is re-raised so the delivery block and the registration block
                    // re-evaluate for the new party, even when the value itself did not change.
                    data.TriggerPropertyChanged("ZpusobDodani");
                }

                // A transport type fills ZpusobDodani only when none is set. For a DodaciList with
                // PocetBaliku 0, it also supplies VychoziPocetBaliku when that is positive.
                if (e.PropertyName == "TypPrepravy")
                {
                    if (data.TypPrepravy != null)
                    {
                        if (data.ZpusobDodani == null)
                        {
                            if (data.TypPrepravy.ZpusobDodani != null)
                            {
                                data.ZpusobDodani = data.TypPrepravy.ZpusobDodani;
                            }
                        }
                        var di = data as DodaciList;
                        if (di != null && di.PocetBaliku == 0)
                        {
                            if (data.TypPrepravy.VychoziPocetBaliku > 0)
                            {
                                (data as DodaciList).PocetBaliku = data.TypPrepravy.VychoziPocetBaliku;
                            }
                        }
                    }
                }

                // Keeps TypPrepravy consistent with ZpusobDodani. A transport type whose
                // ZpusobDodani differs is cleared, then an empty TypPrepravy is filled from
                // VychoziTypPrepravy. A DodaciList with PocetBaliku 0 takes the method's positive
                // default count.
                if (e.PropertyName == "ZpusobDodani")
                {
                    if (data.TypPrepravy?.ZpusobDodani != data.ZpusobDodani)
                    {
                        data.TypPrepravy = null;
                    }

                    if (data.ZpusobDodani?.VychoziTypPrepravy != null && data.TypPrepravy == null)
                    {
                        data.TypPrepravy = data.ZpusobDodani.VychoziTypPrepravy;
                    }

                    var dl = data as DodaciList;
                    if (dl != null && dl.PocetBaliku == 0)
                    {
                        if (data.ZpusobDodani?.VychoziPocetBaliku > 0)
                        {
                            dl.PocetBaliku = data.ZpusobDodani.VychoziPocetBaliku;
                        }
                    }
                }

                // Registration lookup, done only for documents with a blank DIC or PlatceDPH
                // false. A RegistracekDPH is searched only when ZpusobDodani is of type Přepravce
                // and ProvozovnaAdresa has a Zeme. A DUZP year before 1990 skips the search and
                // ends in the not-found branch.
                if (e.PropertyName == "ZpusobDodani" || e.PropertyName == "DIC" || e.PropertyName == "SubjektSidlo"
                    || e.PropertyName == "ProvozovnaAdresa" || e.PropertyName == "PlatceDPH")
                {
                    RegistracekDPH registracedph = null;
                    if (string.IsNullOrWhiteSpace(data.DIC) || data.PlatceDPH == false)
                    {
                        var duzp = data.DUZP;
                        if (duzp.Year < 1990)
                        {
                            //do ničeho nezasahovat, je zadáno nesmyslné datum
                        }
                        else
                        {


                            if (data.ZpusobDodani?.Typ == TypDodaniEnum.Přepravce)
                            {
                                if (data.ProvozovnaAdresa?.Zeme != null)
                                {
                                    // For ObjednavkaDosla, DateTime.MaxValue makes DatumOd <=
                                    // datumod true for every registration, so only DatumDo limits
                                    // the match. Other types need DatumOd on or before DUZP.
                                    var datumod = data is ObjednavkaDosla ? DateTime.MaxValue : data.DUZP;
                                    System.Linq.Expressions.Expression<Func<RegistracekDPH, bool>> predicate = x => x.Zeme != null && x.Zeme.Oid == data.ProvozovnaAdresa.Zeme.Oid
                                      && x.DatumOd <= datumod && (x.DatumDo == null || x.DatumDo >= data.DUZP);

                                    // The document's DavkovaCacheCiselnikuDokladu is used when
                                    // present. Otherwise the same predicate runs as a query on the
                                    // session.
                                    DavkovaCacheCiselnikuDokladu cache = data.DatovyProstor?.DavkovaCacheCiselnikuDokladu;
                                    registracedph = cache != null
                                        ? cache.NajdiRegistraci(data.ProvozovnaAdresa.Zeme.Oid, datumod, data.DUZP, predicate)
                                        : data.Session.Query<RegistracekDPH>().FirstOrDefault(predicate);
                                }
                            }
                        }
                        // A found registration sets MistoPlneni to Registrace_v_EU. Otherwise it
                        // becomes MimoEU for a seat country of that type and Tuzemsko in every
                        // other case, including EU seats.
                        if (registracedph != null)
                        {
                            data.RegistracekDPH = registracedph;
                            data.MistoPlneni = MistoPlneniDPHEnum.Registrace_v_EU;
                        }
                        else
                        {
                            data.RegistracekDPH = null;
                            if (data.SubjektSidlo?.Zeme?.Typ == MistoPlneniDPHEnum.MimoEU)
                            {
                                data.MistoPlneni = MistoPlneniDPHEnum.MimoEU;
                            }
                            else
                            {
                                data.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                            }
                        }
                    }
                    else
                    {
                        // With a DIC and PlatceDPH set, no registration applies, and MistoPlneni
                        // follows the seat country's Typ, or Tuzemsko when it is unknown.
                        data.RegistracekDPH = null;
                        data.MistoPlneni = data.SubjektSidlo?.Zeme?.Typ ?? MistoPlneniDPHEnum.Tuzemsko;
                    }
                }

                // Switching the flag on deletes a separate ProvozovnaAdresa and points it at
                // SubjektSidlo. Switching it off creates a new empty address only when none exists
                // or it is still shared with the seat, so an existing separate address is kept.
                if (e.PropertyName == "DodaciAdresaShodna")
                {
                    if (data.DodaciAdresaShodna == true)
                    {
                        if (data.ProvozovnaAdresa != null && data.ProvozovnaAdresa != data.SubjektSidlo)
                        {
                            data.ProvozovnaAdresa.Delete();
                        }
                        data.ProvozovnaAdresa = data.SubjektSidlo;
                    }
                    else if (data.ProvozovnaAdresa == null || (data.SubjektSidlo != null && data.ProvozovnaAdresa == data.SubjektSidlo))
                    {
                        data.ProvozovnaAdresa = new PostovniAdresa(data.Session);
                    }
                }

                // Header names are mirrored into address recipients. PravniSubjektJmeno goes to
                // the seat's Adresat1, and also to the delivery address's Adresat1 when the two
                // differ.
                if (e.PropertyName == "PravniSubjektJmeno")
                {
                    if (data.SubjektSidlo != null)
                    {
                        data.SubjektSidlo.Adresat1 = data.PravniSubjektJmeno;
                    }
                    if (data.DodaciAdresaShodna == false && data.ProvozovnaAdresa != null)
                    {
                        data.ProvozovnaAdresa.Adresat1 = data.PravniSubjektJmeno;
                    }
                }

                // PravniSubjektJmeno2 goes to the seat's Adresat2 only. The delivery address's
                // Adresat2 belongs to ProvozovnaJmeno below.
                if(e.PropertyName == "PravniSubjektJmeno2")
                {
                    if (data.SubjektSidlo != null)
                    {
                        data.SubjektSidlo.Adresat2 = data.PravniSubjektJmeno2;
                    }
                }

                // While the addresses are shared, this also writes the seat's Adresat2, replacing
                // what PravniSubjektJmeno2 put there.
                if (e.PropertyName == "ProvozovnaJmeno" && data.ProvozovnaAdresa != null)
                {
                    data.ProvozovnaAdresa.Adresat2 = data.ProvozovnaJmeno;
                }

                // Choosing a contact person fills an empty Subjekt from its Nadsubjekt and copies
                // the name, phone and email via ThisString. A missing phone or email leaves the
                // old value.
                if (e.PropertyName == "ProvozovnaKontaktniOsoba")
                {
                    if (data.ProvozovnaKontaktniOsoba != null)
                    {
                        if(data.Subjekt == null)
                        {
                            data.Subjekt = data.ProvozovnaKontaktniOsoba.Nadsubjekt;
                        }
                        data.ProvozovnaKontaktniJmeno = data.ProvozovnaKontaktniOsoba.Podsubjekt.ThisString;
                        if (data.ProvozovnaKontaktniOsoba.Telefon1 != null)
                        {
                            data.ProvozovnaKontaktniTelefon = data.ProvozovnaKontaktniOsoba.Telefon1.ThisString;
                        }
                        if (data.ProvozovnaKontaktniOsoba.Email != null)
                        {
                            data.ProvozovnaKontaktniEmail = data.ProvozovnaKontaktniOsoba.Email.ThisString;
                        }
                    }
                }

                // The price list sets Mena and JsouCenySDPH, and JsouCenySDPH is written with
                // validations suspended. A cleared Cenik changes neither.
                if (e.PropertyName == "Cenik" && data.Cenik != null)
                {
                    data.Mena = data.Cenik.Mena;
                    e.SuspendValidations();
                    data.JsouCenySDPH = data.Cenik.CenySDani;
                    e.ResumeValidations();
                }

                // A currency change refreshes the rate through DoplnKurz.
                if (e.PropertyName == "Mena")
                {
                    data.DoplnKurz();
                }
                if (e.PropertyName == "KurzMeny")
                {
                    // With && binding tighter than ||, this reads: (old KurzMeny equals KurzDPH)
                    // or KurzDPH is 1 or KurzDPH is 0. For example, old 25, KurzDPH 25, new 26
                    // gives KurzDPH 26, while a hand-set KurzDPH of 24.5 stays.
                    if (e.OldValue is float fv && fv == data.KurzDPH || data.KurzDPH == 1f || data.KurzDPH == 0f)
                    {
                        data.KurzDPH = data.KurzMeny;
                    }
                }
                // Each change of Sablona runs NastavHodnotyPodleSablony again, which appends the
                // template's lines again.
                if (e.PropertyName == "Sablona")
                {
                    NastavHodnotyPodleSablony(data);
                }

                // Copies HS_Obj and ObchodniZastupce from the Zakazka when it has them. Then it
                // pushes Zakazka down to the lines of the affected document types.
                if (e.PropertyName == "Zakazka")
                {
                    if (!string.IsNullOrWhiteSpace(data.Zakazka?.HS_Obj))
                    {
                        data.HS_Obj = data.Zakazka.HS_Obj;
                    }
                    if(data.Zakazka?.ObchodniZastupce != null)
                    {
                        data.ObchodniZastupce = data.Zakazka.ObchodniZastupce;
                    }
                    if (data is ObjednavkaDosla || data is ObjednavkaVystavena)
                    {
                        foreach (var pozk in data.PozadavkyNaProdukt)
                        {
                            pozk.Zakazka = data.Zakazka;
                        }
                    }
                    if (data is Prijemka || data is Vydejka || data is DodaciList || data is Prevodka)
                    {
                        // For stock documents, the user is asked only when some line is on a
                        // Zakazka other than the previous header one. With no previous Zakazka,
                        // raz stays false and the lines are overwritten without asking. Answering
                        // No leaves the lines as they are but keeps the new header value.
                        bool raz = false;
                        var puvZakazka = e.OldValue as Zakazka;
                        if (puvZakazka != null)
                            raz = data.PohybyProduktu.Any(x => x.Zakazka != null && x.Zakazka.Oid != puvZakazka.Oid);
                        if (!raz || ProtokolDotazuDokladu.Zobrazit(this.DataSpace, "Existují řádky na jiné zakázky, přepsat v řádcích?", "", AXDialogButtons.ANO_NE) == AXDialogResultEnum.Yes)
                        {
                            foreach (var pohyk in data.PohybyProduktu)
                            {
                                pohyk.Zakazka = data.Zakazka;
                            }
                        }
                    }

                    if (data is FakturaDosla)
                    {
                        var rdoFD = (data as FakturaDosla);
                        // FakturaDosla compares its lines with the new Zakazka, and any answer
                        // other than No overwrites them. No restores the previous header Zakazka
                        // with validations suspended.
                        if (!rdoFD.Radky.Any(x => x.Zakazka != null && x.Zakazka.Oid != data.Zakazka?.Oid) || ProtokolDotazuDokladu.Zobrazit(this.DataSpace, "Existují řádky vykazáné na jiné zakázky, přesto přepsat?", "", AXDialogButtons.ANO_NE) != AXDialogResultEnum.No)
                        {
                            foreach (var pohyk in rdoFD.Radky)
                            {
                                pohyk.Zakazka = data.Zakazka;
                            }
                        }
                        else
                        {
                            e.SuspendValidations();
                            data.Zakazka = e.OldValue as Zakazka;
                            e.ResumeValidations();
                        }
                    }

                    // Issued invoices and advances overwrite their lines without asking, and only
                    // with a non-null Zakazka.
                    if (data is FakturaVystavena)
                    {
                        var fv1 = data as FakturaVystavena;
                        if (data.Zakazka != null)
                        {
                            foreach (RadekFakturyVystavene rfvuci in fv1.Radky)
                            {
                                rfvuci.Zakazka = data.Zakazka;
                            }
                        }
                    }

                    if (data is ZalohaVystavena)
                    {
                        var fv1 = data as ZalohaVystavena;
                        if (data.Zakazka != null)
                        {
                            foreach (RadekZalohyVystavene rfvuci in fv1.Radky)
                            {
                                rfvuci.Zakazka = data.Zakazka;
                            }
                        }
                    }


                    // For these types, Subjekt is taken from the Zakazka's Odberatel only while it
                    // is still empty. For a Firma, the order's NazevOdberatele then replaces
                    // PravniSubjektJmeno.
                    if ((data is ObjednavkaDosla) || data is FakturaVystavena || data is DodaciList || data is Vydejka)
                    {
                        if (data.Zakazka?.Odberatel != null && data.Subjekt == null)
                        {
                            data.Subjekt = data.Zakazka?.Odberatel;
                            if (data.Subjekt is Firma)
                            {
                                data.PravniSubjektJmeno = data.Zakazka.NazevOdberatele;
                            }
                        }
                    }
                    // For a ServisniZakazka, its Stroj is copied only when the document has none.
                    var sz = data.Zakazka as ServisniZakazka;
                    if (sz != null && sz.Stroj != null && data.Stroj == null)
                    {
                        data.Stroj = sz.Stroj;
                    }
                    if (data is PokladniDoklad)
                    {
                        var rdoPD = (data as PokladniDoklad);
                        // Unlike FakturaDosla, a PokladniDoklad overwrites lines on another
                        // Zakazka only after an explicit Yes. Otherwise the header Zakazka is
                        // reverted.
                        if (!rdoPD.Radky.Any(x => x.Zakazka != null && x.Zakazka.Oid != data.Zakazka?.Oid) || ProtokolDotazuDokladu.Zobrazit(this.DataSpace, "Existují řádky vykazáné na jiné zakázky, přesto přepsat?".Translate(), "", AXDialogButtons.ANO_NE) == AXDialogResultEnum.Yes)
                        {
                            foreach (var radek in rdoPD.Radky)
                            {
                                radek.Zakazka = data.Zakazka;
                            }
                        }
                        else
                        {
                            e.SuspendValidations();
                            data.Zakazka = e.OldValue as Zakazka;
                            e.ResumeValidations();
                        }
                    }
                }

                // Stroj, Stredisko and Cinnost are pushed to lines only when not null, so clearing
                // them in the header leaves the line values. Stroj reaches only the movement lines
                // of stock documents.
                if (e.PropertyName == "Stroj")
                {
                    if (data is Prijemka || data is Vydejka || data is DodaciList || data is Prevodka)
                    {
                        if (data.Stroj != null)
                        {
                            foreach (var pohyk in data.PohybyProduktu)
                            {
                                pohyk.Stroj = data.Stroj;
                            }
                        }
                    }
                }

                // The target collection depends on type: PohybyProduktu for stock documents,
                // PozadavkyNaProdukt for orders, and Radky for incoming and issued invoices.
                if (e.PropertyName == "Stredisko")
                {
                    if (data.Stredisko != null)
                    {
                        if (data is Prijemka || data is Vydejka || data is DodaciList || data is Prevodka)
                        {
                            foreach (var pohyk in data.PohybyProduktu)
                            {
                                pohyk.Stredisko = data.Stredisko;
                            }
                        }
                        if (data is ObjednavkaDosla || data is ObjednavkaVystavena)
                        {
                            foreach (var pozk in data.PozadavkyNaProdukt)
                            {
                                pozk.Stredisko = data.Stredisko;
                            }
                        }
                        if (data is FakturaDosla)
                        {
                            var rdoFD = (data as FakturaDosla);
                            foreach (var pohyk in rdoFD.Radky)
                            {
                                pohyk.Stredisko = data.Stredisko;
                            }
                        }
                        if (data is FakturaVystavena)
                        {
                            var rdoFD = (data as FakturaVystavena);
                            foreach (var pohyk in rdoFD.Radky)
                            {
                                pohyk.Stredisko = data.Stredisko;
                            }
                        }
                    }
                }
                if (e.PropertyName == "Cinnost")
                {
                    if (data.Cinnost != null)
                    {
                        if (data is Prijemka || data is Vydejka || data is DodaciList || data is Prevodka)
                        {
                            foreach (var pohyk in data.PohybyProduktu)
                            {
                                pohyk.Cinnost = data.Cinnost;
                            }
                        }
                        if (data is ObjednavkaDosla || data is ObjednavkaVystavena)
                        {
                            foreach (var pozk in data.PozadavkyNaProdukt)
                            {
                                pozk.Cinnost = data.Cinnost;
                            }
                        }
                        if (data is FakturaDosla)
                        {
                            var rdoFD = (data as FakturaDosla);
                            foreach (var pohyk in rdoFD.Radky)
                            {
                                pohyk.Cinnost = data.Cinnost;
                            }
                        }
                        if (data is FakturaVystavena)
                        {
                            var rdoFD = (data as FakturaVystavena);
                            foreach (var pohyk in rdoFD.Radky)
                            {
                                pohyk.Cinnost = data.Cinnost;
                            }
                        }
                    }
                }

                // For each line, NastavCenuASlevu receives the header Sleva by ref and may replace
                // it with a price-list discount, also returning PevnaSleva. The computed novaCena
                // is discarded. sleva is reset from the header for every line, so one line's
                // result does not carry into the next.
                if (e.PropertyName == "Sleva")
                {
                    foreach (var pohyk in data.PohybyProduktu)
                    {
                        float sleva = data.Sleva;
                        decimal novaCena;
                        bool pevnaSleva;
                        Cenik.NastavCenuASlevu(this.DataSpace.Session, pohyk.Produkt, data.Cenik, data.Datum, data.PravniSubjekt, out novaCena, ref sleva, out pevnaSleva, pohyk.Doklad.JsouCenySDPH);
                        pohyk.Sleva = sleva;
                        pohyk.PevnaSleva = pevnaSleva;
                    }
                    // The party's Slevy collection is reloaded between the movement lines and the
                    // request lines.
                    if(data.PravniSubjekt != null)
                    {
                        data.PravniSubjekt.Slevy.Reload();
                    }
                    foreach (var pozk in data.PozadavkyNaProdukt)
                    {
                        float sleva = data.Sleva;
                        decimal novaCena;
                        bool pevnaSleva;
                        Cenik.NastavCenuASlevu(this.DataSpace.Session, pozk.Produkt, data.Cenik, data.Datum, data.PravniSubjekt, out novaCena, ref sleva, out pevnaSleva, pozk.Doklad.JsouCenySDPH);
                        pozk.Sleva = sleva;
                        pozk.PevnaSleva = pevnaSleva;
                    }
                    // Nabidka lines go through the same lookup, using the JsouCenySDPH of their
                    // own Nabidka.
                    if (data is Nabidka)
                    {
                        var rdoNab = (data as Nabidka);
                        foreach (var pohyk in rdoNab.Radky)
                        {
                            float sleva = data.Sleva;
                            decimal novaCena;
                            bool pevnaSleva;
                            Cenik.NastavCenuASlevu(this.DataSpace.Session, pohyk.Produkt, data.Cenik, data.Datum, data.PravniSubjekt, out novaCena, ref sleva, out pevnaSleva, pohyk.Nabidka.JsouCenySDPH);
                            pohyk.Sleva = sleva;
                            pohyk.PevnaSleva = pevnaSleva;
                        }
                    }
                }

                // Sleva2 is copied as is onto movement and request lines, with no price-list
                // lookup.
                if (e.PropertyName == "Sleva2")
                {
                    foreach (var pohyk in data.PohybyProduktu)
                    {
                        pohyk.Sleva2 = data.Sleva2;
                    }
                    foreach (var pozk in data.PozadavkyNaProdukt)
                    {
                        pozk.Sleva2 = data.Sleva2;
                    }
                }

                // A date change clears each loaded line's cached SpalneTeploProdukt and then calls
                // DoplnKurz.
                if (e.PropertyName == "Datum")
                {
                    if (data.PohybyProduktu.IsLoaded)
                    {
                        foreach (var pohyk in data.PohybyProduktu)
                        {
                            pohyk.ResetCachedValues("SpalneTeploProdukt");
                        }
                    }

                    data.DoplnKurz();
                }

                // The note text is appended, not replaced, so choosing the same note twice appends
                // it twice.
                if (e.PropertyName == "PoznamkaZahlavi" && data.PoznamkaZahlavi != null)
                {
                    data.Zahlavi += data.PoznamkaZahlavi.Poznamka;
                }

                if (e.PropertyName == "PoznamkaZapati" && data.PoznamkaZapati != null)
                {
                    data.Zapati += data.PoznamkaZapati.Poznamka;
                }

                // JeTrzbaEET changes are handled by PrepoctiEET, and DesetinnychMistZaokrohleni
                // changes by PrepoctiDoklad.
                if (e.PropertyName == "JeTrzbaEET")
                {
                    data.PrepoctiEET();
                }

                if (e.PropertyName == "DesetinnychMistZaokrohleni")
                {
                    data.PrepoctiDoklad();
                }
                if (e.PropertyName == "DIC")
                {
                    // A real change of DIC, compared trimmed and case-insensitive, resets
                    // StavOvereniPlatceDPH to Neověřeno. Edits that only change whitespace or case
                    // do not.
                    if (!string.Equals((e.OldValue as string)?.Trim(), (e.NewValue as string)?.Trim(), StringComparison.OrdinalIgnoreCase))
                    {
                        data.StavOvereniPlatceDPH = Doklad.StavOvereniPlatceDPHEnum.Neověřeno;
                    }
                    // With PotvrditPlatceDPH off, PlatceDPH is derived from DIC. "CZ12345678"
                    // (more than 2 characters, first not a digit) gives true, and "12345678" or a
                    // null DIC gives false.
                    if (!SupervisorKlasikCore.Nastaveni.PotvrditPlatceDPH)
                    {
                        if (data.DIC != null && data.DIC.Length > 2 && !char.IsDigit(data.DIC[0]))
                        {
                            //Pokoušíme se o DIC
                            data.PlatceDPH = true;
                        }
                        else
                        {
                            //Číslo DIC do dokladu nepatří.
                            data.PlatceDPH = false;
                        }
                    }
                    else
                    {
                        // With PotvrditPlatceDPH on, PlatceDPH is only forced to false for a blank
                        // DIC or one starting with a digit. Otherwise the user's choice stands.
                        if (string.IsNullOrWhiteSpace(data.DIC) || (data.DIC.Length >= 1 && char.IsDigit(data.DIC[0])))
                        {
                            //Číslo DIC do dokladu nepatří.
                            data.PlatceDPH = false;
                        }
                    }
                }
                if (e.PropertyName == "PlatceDPH")
                {
                    // Setting PlatceDPH by hand is undone when DIC is blank or starts with a
                    // digit.
                    if (string.IsNullOrWhiteSpace(data.DIC) || (data.DIC.Length >= 1 && char.IsDigit(data.DIC[0])))
                    {
                        //Pak DIC do dokladu nepatří.
                        data.PlatceDPH = false;
                    }
                }
            }

            // Pre-save checks report through e.Error. Each later assignment replaces an earlier
            // message, so in the order date, rights, accounting, reservations, the last failing
            // check is the one reported.
            if (e.Reason == IAXObjectChangedReasonEnum.BeforeSaving)
            {
                // Listed types check only the lower bound of the series' UcetniRok, others check
                // both bounds. A Datum one day after DatumDo fails for a Vydejka but passes for a
                // Nabidka.
                bool kontrolaDatumu = data is ZalohaVystavena || data is ZalohaDosla || data is ObjednavkaDosla || data is ObjednavkaVystavena || data is Nabidka || data is VyrobniPrikaz || data is PrikazKUhrade;
                if (data.Rada != null && kontrolaDatumu)
                {
                    if (data.Datum.Date < data.Rada.UcetniRok.DatumOd.Date)
                    {
                        e.Error = string.Format("Pro řadu je přípustné datum od {0}", data.Rada.UcetniRok.DatumOd.ToShortDateString());
                    }
                }
                else if (data.Rada?.UcetniRok != null && !kontrolaDatumu)
                {
                    if (data.Datum.Date < data.Rada.UcetniRok.DatumOd.Date || data.Datum.Date > data.Rada.UcetniRok.DatumDo.Date)
                    {
                        e.Error = string.Format("Pro řadu je přípustné datum od {0} do {1}", data.Rada.UcetniRok.DatumOd.ToShortDateString(),
                                                data.Rada.UcetniRok.DatumDo.ToShortDateString());
                    }
                }

                // A new DodaciList gets DatumPorizeni set to the moment of saving.
                if (data is DodaciList && data.IsNew)
                {
                    e.SuspendValidations();
                    data.DatumPorizeni = DateTime.Now;
                    e.ResumeValidations();
                }

                // A missing role or a null criteria result counts as allowed through
                // GetValueOrDefault(true). Only an explicit false blocks the save.
                if (!(Role.RolePrihlasenehouzivatele?.DejCriteriaProDataRole(data.Rada, data)).GetValueOrDefault(true))
                {
                    e.Error = "Nedostatečná práva k uložení dokladu v tomto tvaru.";
                }

                // NastavUcetniDoklad runs before the accounting decision and again after a
                // successful ZuctujDoklad.
                data.NastavUcetniDoklad();

                // Accounting needs the PravoUctovat right and a true from MaSeProvestZuctovani,
                // which may ask the user. Success clears EditaceZuctovanehoDokladu, so that branch
                // no longer applies on the next save. Failure puts the protocol into the error.
                if (Role.RolePrihlasenehouzivatele.PravoUctovat && MaSeProvestZuctovani(this.DataSpace, data))
                {
                    string protokol = "";
                    if (!data.ZuctujDoklad(ref protokol))
                    {
                        e.Error = string.Format("Fakturu se nepodařilo zúčtovat.{0}{1}", Environment.NewLine, protokol);
                    }
                    else
                    {
                        data.NastavUcetniDoklad();
                        data.EditaceZuctovanehoDokladu = false;
                    }
                }

                // A non-null text from the reservation check blocks the save, replacing any
                // earlier error.
                string chybaVRezervaci = ZkontrolovatExistujiciRezervace(this.DataSpace, data);
                if(chybaVRezervaci != null)
                {
                    e.Error = chybaVRezervaci;
                }
            }
        }

        /// <summary>
        /// Only DodaciList and Vydejka are handled, and other types return with an empty protokol.
        /// Movement lines whose Produkt has a non-zero DalsiCleneni are grouped by product. Only
        /// the first line of each group goes to RozepsatRadekDleSarzi. protokol gets one OK or
        /// CHYBA entry per product, then the collected detail messages.
        /// </summary>
        public virtual void RozepisVydejeProduktuNaSarze(Doklad doklad, ref string protokol)
        {
            protokol = "";
            if (doklad is DodaciList || doklad is Vydejka)
            {
                // The grouping query is deferred. Count() evaluates it once, and the foreach
                // evaluates it again.
                var pohybyProdRozpis = doklad.PohybyProduktu.Where(x => x.Produkt != null && (x.Produkt.DalsiCleneni != 0)).GroupBy(x => x.Produkt);
                if (pohybyProdRozpis.Count() == 0)
                {
                    // With nothing to split, this message is returned and the change events are
                    // never suspended.
                    protokol = "Žádné produkty k rozpisu dle šarží";
                    return;
                }
                // Collection change events stay suspended while lines are split. They are resumed
                // after the try/catch, so a caught exception still resumes them.
                doklad.PohybyProduktu.SuspendChangedEvents();
                string chyby = "";
                try
                {
                    foreach (var skupinaPoProduktu in pohybyProdRozpis)
                    {
                        SupervisorCore.ShowWaitWindow(string.Format("Rozepisuje se {0}", skupinaPoProduktu.Key.ThisString), null);
                        var row1 = skupinaPoProduktu.FirstOrDefault();

                        if (row1 != null)
                        {
                            // A line without a PohybyProduktuValidace is skipped and adds nothing
                            // to protokol.
                            var validace1 = row1.DejValidace<PohybyProduktuValidace>();
                            if (validace1 != null)
                            {
                                string protokoldoplnovanizarizeni = "";
                                // A successful split can still return messages in
                                // protokoldoplnovanizarizeni, and these go to chyby next to the OK
                                // entry.
                                if (validace1.RozepsatRadekDleSarzi(row1, ref protokoldoplnovanizarizeni))
                                {
                                    protokol += string.Format("Produkt {0} - OK{1}", row1.Produkt.ThisString, Environment.NewLine);
                                    if (!string.IsNullOrEmpty(protokoldoplnovanizarizeni))
                                    {
                                        chyby += string.Format("Produkt {0} -{1}{2}", row1.Produkt.ThisString, protokoldoplnovanizarizeni, Environment.NewLine);
                                    }
                                }
                                else
                                {
                                    protokol += string.Format("Produkt {0} - CHYBA{1}", row1.Produkt.ThisString, Environment.NewLine);
                                    chyby += string.Format("Produkt {0} -{1}{2}", row1.Produkt.ThisString, protokoldoplnovanizarizeni, Environment.NewLine);
                                }
                            }
                        }
                        SupervisorCore.HideWaitForm();
                    }
                }
                catch (Exception err)
                {
                    // An unexpected exception stops the remaining products. It is shown in a
                    // dialog, and the protocol built so far is kept.
                    ProtokolDotazuDokladu.Zobrazit(this.DataSpace, "Neočekávaná chyba:" + Environment.NewLine + err.Message, "", AXDialogButtons.OK);
                }
                if (!string.IsNullOrWhiteSpace(chyby))
                {
                    // For example, "Produkt A - OK" and "Produkt B - CHYBA" are followed by a
                    // CHYBY PŘI ROZPISU section listing B's message.
                    protokol += string.Format("{0}CHYBY PŘI ROZPISU:{0}{1}", Environment.NewLine, chyby);
                }

                doklad.PohybyProduktu.ResumeChangedEvents();

            }
        }
    }
}
