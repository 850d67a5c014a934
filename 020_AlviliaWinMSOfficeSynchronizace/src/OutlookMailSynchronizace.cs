/*
 * Imports Outlook mail items into EmailovaZprava records and offers helpers that open Outlook
 * forward and reply windows for a stored message. SyncObjektu handles only the from_torravio
 * direction. It skips senders matching Blacklist and creates a record linked to the item's EntryID
 * when none exists. It then copies addresses, body, times and subject, and can save attachments to
 * temp folders and attach them. Each sender and recipient address passes through
 * DejElektronickouAdresu, which uses a lazily built, upper-cased address index to link the message
 * to the subjects owning those addresses. The static Preposlat and Odpovedet both use
 * DejHTMLHlavickuOdpovedi for the quoted header and the shared oNSDefault.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Torravio.Framework;
using Alvilia.Aplikace;
using DevExpress.Xpo;
using MailItem = Microsoft.Office.Interop.Outlook.MailItem;

namespace Alvilia.Win.MSOfficeSynchronizace
{
    public class OutlookMailSynchronizace : OutlookSynchronizace<EmailovaZprava, MailItem>
    {
        /// <summary>
        /// Overwrites posta.txt in the documents path with a dump of one item's times, sender,
        /// reply recipients, subject and body. Nothing is written if that folder does not exist.
        /// </summary>
        public void ZapisDoSouboru(MailItem so)
        {
            if (Directory.Exists(SupervisorKlasikCore.Nastaveni.DocumentsPath))
            {
                var filename = String.Format(@"{0}\posta.txt",SupervisorKlasikCore.Nastaveni.DocumentsPath);

                // Placeholder {0} is the line break placed between the fields.
                string message = "CT: {1}{0}RT: {2}{0}LMT: {3}{0}Sender: {4}{0}Recievers:{5}{0}Subject: {6}{0}Body: {7}";
                message = String.Format(message, Environment.NewLine, so.CreationTime, so.ReceivedTime, so.LastModificationTime, so.SenderEmailAddress, so.ReplyRecipientNames, so.Subject, so.Body);

                File.WriteAllText(filename, message);
            }
        }

        /// <summary>
        /// Backing store for Blacklist. Once it is non-null, Blacklist returns it as is, so
        /// assigning it here replaces the configured list.
        /// </summary>
        public IEnumerable<string> blacklist;

        public OutlookMailSynchronizace(OutlookSchemaSynchronizace schema)
            : base(schema)
        {
        }

        static public void Preposlat(EmailovaZprava emailovaZprava)
        {
            try
            {
                // The new item's body is the quoted header, a line break, and then Telo with its
                // body tags stripped, all wrapped in one body element.
                MailItem o = (MailItem)oNSDefault.Application.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);
                o.Subject = "FW: " + emailovaZprava.Nazev;
                string odpovedVHTML = DejHTMLHlavickuOdpovedi(emailovaZprava);
                o.HTMLBody = string.Format("<body>{0}{1}{2}</body>", odpovedVHTML, Environment.NewLine,
                    emailovaZprava.Telo.Replace("<body>", "").Replace("</body>", ""));
                // Display(true) opens the item modally, so the logoff and the clearing of
                // oNSDefault happen only after the window closes. Any failure is shown through
                // ShowException instead of being thrown.
                o.Display(true);
                oNSDefault.Logoff();
                oNSDefault = null;
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
        }

        static public void Odpovedet(EmailovaZprava emailovaZprava)
        {
            try
            {
                MailItem o = (MailItem)oNSDefault.Application.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);
                // Unlike Preposlat, the reply is addressed to the stored sender.
                o.To = emailovaZprava.Odesilatel;
                o.Subject = "RE: " + emailovaZprava.Nazev;
                string odpovedVHTML = DejHTMLHlavickuOdpovedi(emailovaZprava);
                o.HTMLBody = string.Format("<body>{0}{1}{2}</body>", odpovedVHTML, Environment.NewLine,
                    emailovaZprava.Telo.Replace("<body>", "").Replace("</body>", ""));
                o.Display(true);
                oNSDefault.Logoff();
                oNSDefault = null;
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
        }

        static public string DejHTMLHlavickuOdpovedi(EmailovaZprava emailu)
        {
            string formatObrazu = "<br><div style=\"font-family:Tahoma;font-size:10pt;border:none;border-top:solid #B5C4DF 1.0pt;padding:3.0pt 0cm 0cm 0cm\"><b>From:</b> {0} <br><b>Sent:</b> {1: d.M.yyyy H:mm} <br><b>To:</b> {3} <br><b>Subject:</b> {2} </div><br>";
            // Placeholders are not in argument order: Sent is DatumOd as d.M.yyyy H:mm with a
            // leading space, Subject is {2} Nazev and To is {3} Prijemci.
            return string.Format(formatObrazu, emailu.Odesilatel, emailu.DatumOd, emailu.Nazev, emailu.Prijemci);
        }

        public override string DejSyncID(MailItem objektu)
        {
            // Returns null for a null item instead of throwing.
            return objektu?.EntryID;
        }

        public override void PoNacteniCizichObjektu(IEnumerable<MailItem> ciziObjekty)
        {
            base.PoNacteniCizichObjektu(ciziObjekty);
        }

        public IEnumerable<string> Blacklist
        {
            get
            {
                // Built once from EmailyPouzeSoukrome: the text is split by line, each line is
                // trimmed and lower-cased, and empty lines are dropped. With no schema or blank
                // text the list is empty. The query is lazy, so it is evaluated again on each
                // enumeration.
                if (blacklist == null)
                {
                    blacklist = new List<string>();
                    if (OutlookSchema != null && !string.IsNullOrWhiteSpace(OutlookSchema.EmailyPouzeSoukrome))
                    {
                        blacklist = OutlookSchema.EmailyPouzeSoukrome.Split(new[] { Environment.NewLine },
                            StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim().ToLower()).Where(x => x.Length > 0);
                    }
                }
                return blacklist;
            }
        }

        public override void SyncObjektu(EmailovaZprava klasikObjekt, MailItem syncObjekt, SmerSynchronizaceEnum smer)
        {
            // Runs only for an existing Outlook item when the direction equals from_torravio
            // exactly. A combined flag value does nothing here.
            if (syncObjekt != null && (smer == SmerSynchronizaceEnum.from_torravio) && (smer == SmerSynchronizaceEnum.from_torravio))
            {
                // Matching is a substring test on the lower-cased sender, so an entry matches any
                // sender address that contains it. A null sender never matches.
                if (syncObjekt != null && Blacklist != null && Blacklist.Any(x => (syncObjekt.SenderEmailAddress?.ToLower().Contains(x) ?? false)))
                {
                    return;
                }

                if (klasikObjekt == null)
                {
                    // A new record is linked straight away to the item's EntryID under the current
                    // Schema.
                    klasikObjekt = new EmailovaZprava(DataSpace);
                    SynchronizaceID sid = new SynchronizaceID(this.DataSpace);
                    sid.Schema = Schema;
                    sid.SyncID = DejSyncID(syncObjekt);
                    klasikObjekt.GUID.Synchronizace.Add(sid);
                }
                klasikObjekt.Odesilatel = DejElektronickouAdresu(syncObjekt.SenderEmailAddress, klasikObjekt);
                // Recipients are joined as "a; b; c". With no recipients, Prijemci keeps its
                // previous value, because Aggregate without a seed would throw on an empty list.
                List<string> cestiniAdresa = new List<string>();
                foreach (Microsoft.Office.Interop.Outlook.Recipient recipient in syncObjekt.Recipients)
                {
                    cestiniAdresa.Add(DejElektronickouAdresu(recipient.Address, klasikObjekt));
                }
                if (cestiniAdresa.Count > 0)
                {
                    klasikObjekt.Prijemci = cestiniAdresa.Aggregate((x, y) => String.Format("{0}; {1}", x, y));
                }
                klasikObjekt.Telo = syncObjekt.HTMLBody;
                klasikObjekt.DatumOd = syncObjekt.CreationTime;
                klasikObjekt.DatumDo = syncObjekt.ReceivedTime;
                klasikObjekt.Datum = syncObjekt.CreationTime;
                if (syncObjekt.Subject != null)
                    klasikObjekt.Nazev = syncObjekt.Subject.Trim(256);
                // Sent versus received depends on whether the user's own addresses contain the
                // sender.
                if (Uzivatel.EmailyUzivatele.Contains(klasikObjekt.Odesilatel))
                    klasikObjekt.Smer = SmerPostyEnum.Odeslaná;
                else
                    klasikObjekt.Smer = SmerPostyEnum.Přijatá;

                var schemaOutlook = Schema as OutlookSchemaSynchronizace;
                // Attachments are skipped when the schema is not an Outlook schema or forbids
                // downloading them. Otherwise, a null Attachments collection leaves MaPrilohy as
                // it was.
                if (schemaOutlook == null || schemaOutlook.NestahovatPrilohy)
                {
                    klasikObjekt.MaPrilohy = false;
                }
                else
                {
                    if (syncObjekt.Attachments != null)
                        klasikObjekt.MaPrilohy = syncObjekt.Attachments.Count > 0;
                    if (klasikObjekt.MaPrilohy)
                    {
                        //nactu prilohy

                        foreach (Microsoft.Office.Interop.Outlook.Attachment priloha in syncObjekt.Attachments)
                        {
                            try
                            {
                                // GetFileName keeps only the last path part, and empty, "." and
                                // ".." names are skipped, so the saved file lands inside the new
                                // folder.
                                var nazevSouboru = Path.GetFileName(priloha.FileName);
                                if (string.IsNullOrEmpty(nazevSouboru) || nazevSouboru == "." || nazevSouboru == "..")
                                    continue;
                                // Each attachment gets its own folder under the temp folder, so files
                                // with the same name do not overwrite each other before upload.
                                var slozkaPrilohy = Path.Combine(SupervisorCore.PlatformSuperVisor.GetTempFolder(), Guid.NewGuid().ToString("N"));
                                Directory.CreateDirectory(slozkaPrilohy);
                                var cestaKSouboru = Path.Combine(slozkaPrilohy, nazevSouboru);
                                priloha.SaveAsFile(cestaKSouboru);
                                // The object's folder must exist before PrilozSoubor runs. A
                                // failure on one attachment is caught, and only that attachment is
                                // left out.
                                klasikObjekt.GUID.VytvorSlozkuObjektuPokudPotreba(true);
                                klasikObjekt.PrilozSoubor(cestaKSouboru);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }

                // DatumPoslSync is stamped only when the copy changed the record.
                if (klasikObjekt.IsChanged)
                {
                    var syncid = klasikObjekt.GUID.Synchronizace.FirstOrDefault(x => x.Schema == Schema);
                    if (syncid != null)
                    {
                        syncid.DatumPoslSync = DateTime.Now;
                    }
                }
            }
        }

        private Index<string, ElektronickaAdresa> _adresakeys;

        private Index<string, ElektronickaAdresa> adresakeys
        {
            get
            {
                if (_adresakeys == null)
                {
                    // Keys are upper-cased emails, or null for null emails. DejElektronickouAdresu
                    // upper-cases its lookup too, so matching ignores case.
                    _adresakeys = new Index<string, ElektronickaAdresa>(DataSpace, x => x.Email == null ? null : x.Email.ToUpper(), null, null);
                }
                return _adresakeys;
            }
        }

        /// <summary>
        /// Each address record with that email and a Vazba adds a link from the message to that
        /// subject, unless a link to the same Oid already exists. Two addresses of one subject
        /// therefore give one link. The address string is returned unchanged, and a null address or
        /// message adds nothing.
        /// </summary>
        public string DejElektronickouAdresu(string proAdresu, EmailovaZprava zpravu)
        {
            if (proAdresu != null && zpravu != null)
            {
                IList<ElektronickaAdresa> list;
                if(adresakeys.TryGetValue(proAdresu.ToUpper(),out list))
                {
                    foreach (ElektronickaAdresa email in list)
                    {
                        if (email != null && email.Vazba != null) {
                            if (!zpravu.Objekty.Any(x => x.Subjekt != null && x.Subjekt.Oid == email.Vazba.Oid))
                            {
                                zpravu.Objekty.Add(new VazbaAktivityNaGUID(zpravu.Session) { Subjekt = email.Vazba });
                            }

                        }
                    }
                }
            }
            return proAdresu;
        }

        public override OutlookSchemaSynchronizace.TypOutlookPolozkyEnum TypOutlookPolozky
        {
            get
            {
                return OutlookSchemaSynchronizace.TypOutlookPolozkyEnum.Mail;
            }
        }
    }

}
