/*
 * Sends queued e-mails and SMS messages through shared gateways, and imports incoming mail from
 * IMAP accounts as document-message records. The batch e-mail method spaces sends by the gateway
 * interval, calls each message's own send routine and saves the data space once at the end.
 * OdesliEmailPresSMTP builds one MIME message from recipients, copies, folder files and generated
 * report exports and hands it to SMTPBrana. The import reads each configured IMAP inbox from the
 * last synchronisation time, skips messages whose IDs are already stored, and creates one or more
 * records per message depending on the validator's splitting rule. The SMS methods reach SmsBrana
 * only when the settings mark it as configured.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Komunikace;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Search;
using MailKit.Security;
using MimeKit;
using QRCoder;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Text.Json;
using System.Threading.Tasks;
using static Torravio.Framework.SupervisorCore;
using static QRCoder.PayloadGenerator;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Business logic komponenty BLKomunikace
    /// </summary>
    public static class BLKomunikace
    {
        /// <summary>
        /// Works through a batch of data descriptions, sending only those that are EmailovaZprava
        /// with the gateway flag set, and returns a text log of the run. Nothing is saved per
        /// message: every change made here and by each Odesli call is written by the single Save at
        /// the end, in the same data space the objects were resolved from.
        /// </summary>
        public static async Task<string> OdesliEmailyPresSMTP(IAXDataDescription[] emaily, DatovyProstor datovyProstor)
        {
            var odpoved = $"Ke zpracování {emaily.Length} smsek{Environment.NewLine}";
            // Starting from DateTime.MinValue makes the first gap huge, so the first message is
            // sent without waiting.
            var posledniOdeslani = DateTime.MinValue;
            foreach (var emailDataDescription in emaily.Where(x => x.DataType == typeof(EmailovaZprava)))
            {
                var email = (EmailovaZprava)emailDataDescription.GetDataObject(datovyProstor);
                if (email.OdeslatPresSMTPBranu)
                {
                    // The gap since the last send decides the wait. For example, with an interval
                    // of 1000 ms and a last send 300 ms ago, the code waits the remaining 700 ms
                    // before sending.
                    var odstup = DateTime.Now - posledniOdeslani;
                    // A negative gap can only come from the clock moving backwards. Clamping it to
                    // zero turns it into a full-interval wait instead of a negative delay, which
                    // Task.Delay would reject.
                    if (odstup.Ticks < 0)
                    {
                        odstup = TimeSpan.Zero;
                    }
                    if (odstup < TimeSpan.FromMilliseconds(Alvilia.Komunikace.SMTPBrana.IntervalOdesilaniEmailu))
                    {
                        await Task.Delay(TimeSpan.FromMilliseconds(Alvilia.Komunikace.SMTPBrana.IntervalOdesilaniEmailu) - odstup);
                    }
                    odpoved += (await email.Odesli()) + Environment.NewLine;
                    // The time is taken after the send has finished, so the interval is measured
                    // between the end of one send and the start of the next.
                    posledniOdeslani = DateTime.Now;

                    // Each linked object whose type record matches Nabidka is looked up by its
                    // GUID. Only these offers are marked below, so that the final Save also stores
                    // and validates them alongside the sent e-mail.
                    foreach (VazbaAktivityNaGUID vazba in email.Objekty)
                    {
                        if (vazba.Objekt.DataInfo.Oid == datovyProstor.GetDataInfo(typeof(Nabidka)).Oid)
                        {
                            var nabidka = datovyProstor.Query<Nabidka>().Where(x => x.Guid == vazba.Objekt.GUID).FirstOrDefault();
                            if (nabidka != null)
                            {
                                nabidka.ForceObjectSaving();
                                nabidka.ForceObjectValidation();
                            }
                        }
                    }
                }
            }
            // A failed save is only logged, not thrown, so the caller still receives the log text
            // even when the sent flags were not persisted.
            if (!datovyProstor.Save(true))
            {
                SupervisorCore.LogException(datovyProstor.Exception);
            }
            return odpoved;
        }

        [ApiAttribute]//Torravio.Framework.ApiAttribute
        [GodFunction]
        public static async Task OdesliNeodeslaneEmailyPresSMTP()
        {
            try
            {
                using (DatovyProstor dp = new DatovyProstor())
                {
                    // An e-mail qualifies when it is flagged for sending and either its folder has
                    // no files, or none of its files has a current version with
                    // MacUzivateleNahravani set. The resulting EmailovaZprava array is passed
                    // where IAXDataDescription[] is expected, so the batch method resolves each
                    // item back in this same dp.
                    var emaily = dp.Query<EmailovaZprava>().Where(x => x.OdeslatPresSMTPBranu).Where(x => !x.GUID.Slozka.Soubory.Any() || !x.GUID.Slozka.Soubory.Any(y => y.Soubor.AktualniVerze.MacUzivateleNahravani != null)).ToArray();
                    await OdesliEmailyPresSMTP(emaily, dp);
                }
            }
            catch (Exception ex) { SupervisorCore.LogException(ex); }
        }

        [GodFunction]
        public static async Task NactiEmailoveZpravyDokladu() 
        {
            var existujiciId = new List<string>();

            using (var dp = new DatovyProstor<EmailovaZpravaDokladu>(null, true))
            {
                // The rules object for EmailovaZpravaDokladu is fetched once. Whether it is a
                // ValidaceEmailoveZpravyDokladu that refuses splitting decides how every message
                // below is stored.
                var instance = dp.GetIAXObjectRules(typeof(EmailovaZpravaDokladu));
                // A single schema of type Emaily_dokladu holds the last synchronisation time for
                // all IMAP servers together. It is created in dp when missing and is persisted by
                // the first successful save.
                var syncschema = dp.Query<SchemaSynchronizace>().FirstOrDefault(x => x.Typ == SchemaSynchronizace.TypSynchronizaceEnum.Emaily_dokladu);
                if (syncschema == null)
                {
                    syncschema = new SchemaSynchronizace(dp) { Typ = SchemaSynchronizace.TypSynchronizaceEnum.Emaily_dokladu };
                }
                // The start time is read once before the server loop, so every server is searched
                // from the same moment. The fixed fallback applies only when the schema has no
                // stored time, for example when it was just created.
                var fromDate = syncschema?.DatumPoslSync ?? new DateTime(2026, 4, 1);

                var imapServers = dp.Query<PristupoveUdajeServer>().Where(x => x.Typ == PristupoveUdajeServer.TypPristupuServerEnum.IMAP);

                // With no IMAP records the user gets a message and nothing else happens; the
                // synchronisation time is not touched.
                if (!imapServers.Any())
                {
                    SupervisorCore.ShowDialogMessage("Nemáte nastaveny přístupové údaje pro IMAP server.");
                    return;
                }

                foreach (var imapServer in imapServers)
                {
                    var server = imapServer.Server;
                    var port = imapServer.Port;
                    var username = imapServer.UzivatelskeJmeno;
                    // The stored IMAP password is obtained through DejHeslo using the logged-in
                    // user's password, so this import needs a signed-in user.
                    var password = await imapServer.DejHeslo(Uzivatel.PrihlasenehyUzivatel.Password);

                    // The known IDs are reloaded for each server. Records saved while processing
                    // an earlier server are therefore also treated as duplicates here.
                    existujiciId = dp.Session.Query<EmailovaZpravaDokladu>().Select(ez => ez.ID).ToList();

                    using (var imap = new ImapClient())
                    {
                        try
                        {
                            // Port 143 upgrades a plain connection with STARTTLS; any other port,
                            // for example 993, uses TLS from the start.
                            var ssl = (port == 143) ? SecureSocketOptions.StartTls : SecureSocketOptions.SslOnConnect;
                            imap.Connect(server, port, ssl);
                            imap.Authenticate(username, password);
                            var inbox = imap.Inbox;
                            // The inbox is opened read-only, so nothing on the server is changed
                            // and the same messages are found again by later runs. Only the ID
                            // check below prevents duplicates.
                            inbox.Open(FolderAccess.ReadOnly);

                            // Vyhledání zpráv od konkrétní datum
                            var query = SearchQuery.DeliveredAfter(fromDate);
                            var uids = inbox.Search(query);

                            foreach (var uid in uids)
                            {
                                // Each message is downloaded in full before the duplicate check,
                                // because the check needs its Message-ID.
                                var mimeMessage = inbox.GetMessage(uid);
                                // The UID string is the fallback ID. For example, a message with
                                // UID 57 and no Message-ID is stored with ID "57".
                                var emailId = uid.Id.ToString();

                                // A message is imported only when neither its Message-ID (if it
                                // has one) nor its UID string is among the stored IDs. Because the
                                // stored ID is the Message-ID when present, a message that has one
                                // is matched by it.
                                if ((string.IsNullOrEmpty(mimeMessage.MessageId) || !existujiciId.Contains(mimeMessage.MessageId)) && !existujiciId.Contains(emailId))
                                {
                                    // Only MIME parts with a non-empty file name count as
                                    // attachments. The original message, serialised to .eml bytes
                                    // once, is stored in every mode.
                                    var attachments = mimeMessage.Attachments.OfType<MimePart>().Where(p => !string.IsNullOrEmpty(p.FileName)).ToList();
                                    var tempFileName = $"email_{Guid.NewGuid():N}.eml";

                                    byte[] emailSouborBytes;
                                    using (var ms = new MemoryStream())
                                    {
                                        mimeMessage.WriteTo(ms);
                                        emailSouborBytes = ms.ToArray();
                                    }

                                    // No-split mode: the message becomes exactly one record
                                    // holding the .eml file plus every attachment, all written
                                    // from memory streams.
                                    if (instance is ValidaceEmailoveZpravyDokladu validator && validator.NerozdelovatDlePriloh())
                                    {
                                        var emailovaZprava = new EmailovaZpravaDokladu(dp);
                                        using (var ms = new MemoryStream(emailSouborBytes, writable: false))
                                        {
                                            emailovaZprava.PrilozSoubor(ms, tempFileName);
                                        }
                                        emailovaZprava.ID = mimeMessage.MessageId ?? emailId;
                                        var odesilatelNazev = String.Empty;
                                        var odesilatelEmail = String.Empty;
                                        DejOdesilatele(mimeMessage.From.ToString(), out odesilatelNazev, out odesilatelEmail);
                                        emailovaZprava.OdesilatelNazev = odesilatelNazev;
                                        emailovaZprava.EmailOdesilatele = odesilatelEmail;
                                        emailovaZprava.Predmet = mimeMessage.Subject;
                                        // DateTimeOffset.DateTime keeps the clock time as written
                                        // by the sender and drops the offset.
                                        emailovaZprava.Doruceno = mimeMessage.Date.DateTime;
                                        emailovaZprava.TeloMailu = mimeMessage.TextBody;

                                        foreach (var attachment in attachments)
                                        {
                                            // Names that are empty were already filtered out, but
                                            // a whitespace-only name passes that filter and is
                                            // replaced here by a random .bin name.
                                            var fileName = string.IsNullOrWhiteSpace(attachment.FileName)
                                                ? $"priloha_{Guid.NewGuid():N}.bin"
                                                : attachment.FileName;

                                            using (var ms = new MemoryStream())
                                            {
                                                attachment.Content.DecodeTo(ms);
                                                // The stream is rewound after decoding; otherwise
                                                // PrilozSoubor would start reading at its end.
                                                ms.Position = 0;

                                                emailovaZprava.PrilozSoubor(ms, fileName);
                                            }
                                        }

                                        // A save failure throws into the catch below, which stops
                                        // this server's loop before the synchronisation time is
                                        // updated.
                                        if (dp.Save(true) == false)
                                        {
                                            throw dp.Exception;
                                        }
                                    }
                                    else
                                    {
                                        // Split mode groups attachments by file name without
                                        // extension, ignoring case. For example, faktura.pdf,
                                        // FAKTURA.xml and dodaci.pdf form two groups, "faktura"
                                        // and "dodaci", and so yield two records.
                                        var groupPrilohyPodlePrijmeni = attachments.GroupBy(p => Path.GetFileNameWithoutExtension(p.FileName), StringComparer.OrdinalIgnoreCase).ToList();
                                        Soubor prvniSoubor = null;

                                        // A message without attachments still yields one record,
                                        // holding only the .eml file.
                                        if (groupPrilohyPodlePrijmeni.Count == 0)
                                        {
                                            var emailovaZprava = new EmailovaZpravaDokladu(dp);
                                            using (var ms = new MemoryStream(emailSouborBytes, writable: false))
                                            {
                                                emailovaZprava.PrilozSoubor(ms, tempFileName);
                                            }
                                            // The record of the .eml file stays in prvniSoubor, so
                                            // later records from the same message can link to it
                                            // instead of uploading it again.
                                            prvniSoubor = emailovaZprava.GUID.Slozka.Soubory.FirstOrDefault()?.Soubor;
                                            emailovaZprava.ID = mimeMessage.MessageId ?? emailId;
                                            var odesilatelNazev = String.Empty;
                                            var odesilatelEmail = String.Empty;
                                            DejOdesilatele(mimeMessage.From.ToString(), out odesilatelNazev, out odesilatelEmail);
                                            emailovaZprava.OdesilatelNazev = odesilatelNazev;
                                            emailovaZprava.EmailOdesilatele = odesilatelEmail;
                                            emailovaZprava.Predmet = mimeMessage.Subject;
                                            emailovaZprava.Doruceno = mimeMessage.Date.DateTime;
                                            emailovaZprava.TeloMailu = mimeMessage.TextBody;

                                            if (dp.Save(true) == false)
                                            {
                                                throw dp.Exception;
                                            }
                                        }
                                        else
                                        {
                                            foreach (var groupPodlePrijmeni in groupPrilohyPodlePrijmeni)
                                            {
                                                var emailovaZprava = new EmailovaZpravaDokladu(dp);
                                                // Only the first group uploads the .eml. Every later
                                                // group adds a SouborVeSlozce entry to its own
                                                // folder that points to the same Soubor, so all
                                                // records from one message share one stored copy.
                                                if (prvniSoubor != null)
                                                {
                                                    emailovaZprava.GUID.VytvorSlozkuObjektuPokudPotreba(true);
                                                    emailovaZprava.GUID.Slozka.Soubory.Add(new SouborVeSlozce(dp) { Soubor = prvniSoubor });
                                                }
                                                else
                                                {
                                                    using (var ms = new MemoryStream(emailSouborBytes, writable: false))
                                                    {
                                                        emailovaZprava.PrilozSoubor(ms, tempFileName);
                                                    }
                                                    prvniSoubor = emailovaZprava.GUID.Slozka.Soubory.FirstOrDefault()?.Soubor;
                                                }
                                                emailovaZprava.ID = mimeMessage.MessageId ?? emailId;
                                                var odesilatelNazev = String.Empty;
                                                var odesilatelEmail = String.Empty;
                                                DejOdesilatele(mimeMessage.From.ToString(), out odesilatelNazev, out odesilatelEmail);
                                                emailovaZprava.OdesilatelNazev = odesilatelNazev;
                                                emailovaZprava.EmailOdesilatele = odesilatelEmail;
                                                emailovaZprava.Predmet = mimeMessage.Subject;
                                                emailovaZprava.Doruceno = mimeMessage.Date.DateTime;
                                                emailovaZprava.TeloMailu = mimeMessage.TextBody;

                                                foreach (var attachment in groupPodlePrijmeni)
                                                {
                                                    // Split mode writes each attachment to a temporary
                                                    // file, not a memory stream. The GUID prefix keeps
                                                    // equal names from different messages or groups from
                                                    // clashing in the temp directory.
                                                    var uniqueFileName = $"{Guid.NewGuid():N}_{Path.GetFileName(attachment.FileName)}";
                                                    var tempFilePath = Path.Combine(Path.GetTempPath(), uniqueFileName);

                                                    using (var fileStream = File.Create(tempFilePath))
                                                    {
                                                        attachment.Content.DecodeTo(fileStream);
                                                    }
                                                    emailovaZprava.PrilozSoubor(tempFilePath);
                                                }

                                                // Each group is saved separately. If a later group
                                                // fails, the earlier groups of the same message are
                                                // already stored, and the message ID now being known
                                                // makes the next run skip the message.
                                                if (dp.Save(true) == false)
                                                {
                                                    throw dp.Exception;
                                                }
                                            }
                                        }   
                                    }
                                }
                            }
                            // This is reached only when every message of this server has been
                            // handled without an exception, so a failing server leaves the time
                            // unchanged for its own attempt.
                            syncschema.DatumPoslSync = DateTime.Now;
                            syncschema.ForceObjectSaving();
                            if (dp.Save(true) == false)
                            {
                                throw dp.Exception;
                            }
                        }
                        catch (Exception ex)
                        {
                            Torravio.Framework.SupervisorCore.LogException(ex);

                            string chybaText;
                            // SSL handshake and authentication failures get specific advice naming
                            // the server and port; anything else gets a general message pointing
                            // to the error log.
                            if (ex is MailKit.Security.SslHandshakeException)
                            {
                                chybaText = $"Nepodařilo se navázat zabezpečené spojení s IMAP serverem {server}:{port}. Zkontrolujte nastavení serveru, portu a certifikátu.";
                            }
                            else if (ex is MailKit.Security.AuthenticationException)
                            {
                                chybaText = $"Přihlášení k IMAP serveru {server}:{port} bylo odmítnuto. Zkontrolujte uživatelské jméno a heslo.";
                            }
                            else
                            {
                                chybaText = $"Nepodařilo se načíst emailové zprávy z IMAP serveru {server}:{port}. Podrobnosti jsou v protokolu chyb.";
                            }

                            Torravio.Framework.SupervisorCore.ShowDialogMessage(chybaText);
                        }
                        finally
                        {
                            // Disconnecting in finally closes the session whether the import
                            // succeeded or failed; the using block then disposes the client.
                            if (imap.IsConnected)
                            {
                                imap.Disconnect(true);
                            }
                        }
                    }
                }
            }
        }

        private static void DejOdesilatele(String vstupni_text, out String Nazev, out String eAdresa)
        {
            Nazev = String.Empty;
            eAdresa = String.Empty;

            int zacatek = vstupni_text.IndexOf('"');
            // The closing quote is searched in the rest of the text after the opening one.
            int konec = vstupni_text.IndexOf('"', zacatek + 1, vstupni_text.Length - zacatek - 1);
            if (zacatek >= 0 && konec > 0 && konec > zacatek)
            {
                Nazev = vstupni_text.Substring(zacatek + 1, konec - zacatek - 1);
            }
            int zacatekEMail = vstupni_text.IndexOf('<');
            int konecEMail = vstupni_text.IndexOf('>');
            // Without a usable pair of angle brackets, the whole input text is taken as the
            // address.
            if (zacatekEMail > 0 && konecEMail > 0 && konecEMail > zacatekEMail)
            {
                eAdresa = vstupni_text.Substring(zacatekEMail + 1, konecEMail - zacatekEMail - 1);
            }
            else
            {
                eAdresa = vstupni_text;
            }
        }

        /// <summary>
        /// Resolves a dotted property path, such as [Zakazka].[Polozky], against each input object
        /// and returns the distinct data objects it reaches. Brackets are removed and the path is
        /// split on dots. Each step keeps a value that is a DatovyObjekt, or the data objects
        /// inside an XPBaseCollection; any other value ends that branch with nothing.
        /// </summary>
        internal static DatovyObjekt[] DejObjektyDleVyrazu(string propertyname, DatovyObjekt[] data)
        {
            List<DatovyObjekt> output = new List<DatovyObjekt>();
            // An empty or whitespace path returns the input unchanged, which makes the objects
            // themselves the targets. Automatic e-mail attachments rely on this when no path is
            // set.
            if (string.IsNullOrWhiteSpace(propertyname)) return data;

            foreach (var obj in data)
            {
                var properties = propertyname?.Replace("[", "").Replace("]", "").Split('.');

                // Only the first segment is read here; the remaining segments are handled by the
                // recursive call below.
                var val = obj.GetValue(properties[0]);
                var test = val as DatovyObjekt;
                var nalezene = new List<DatovyObjekt>();
                if (test != null)
                {
                    nalezene.Add(test);
                }
                else if (val is XPBaseCollection col)
                {
                    nalezene.AddRange(col.OfType<DatovyObjekt>().Distinct());
                }
                if (properties.Length > 1)
                {
                    // The recursion resolves only the values of this input object. The final
                    // Distinct removes repeats across input objects.
                    nalezene = DejObjektyDleVyrazu(String.Join(".", properties.Skip(1)), nalezene.ToArray()).ToList();
                }
                output.AddRange(nalezene);
            }
            return output.Distinct().ToArray();
        }

        [GodFunction]
        public static async Task TestEmailu()
        {
            using (var session = SupervisorCore.GetSession())
            {
                await OdesliEmailPresSMTP(new EmailovaZprava(session) { Nazev = "Testovací email", Telo = "Toto je testovací email", Prijemci = "tester@mail.example,neplatny.prijemce,,", Odesilatel = "tester@mail.example" });
            }
        }

        /// <summary>
        /// Builds and sends one e-mail and returns a text log; nothing is saved here, so the caller
        /// must save the session. On success the sent flag is cleared and the send time is set. On
        /// a FormatException the flag is also cleared, so the message is not retried; any other
        /// exception leaves the flag set, and the next batch run tries it again.
        /// </summary>
        public static async Task<string> OdesliEmailPresSMTP(EmailovaZprava email)
        {
            if (email != null && email.Prijemci != null)
            {
                // The gateway credentials are a shared static list. They are filled from the SMTP
                // records only when still null, so records changed later are not picked up by this
                // code.
                if (Alvilia.Komunikace.SMTPBrana.Credentials == null)
                {
                    Alvilia.Komunikace.SMTPBrana.Credentials = new List<Alvilia.Komunikace.SMTPSetting>();

                    foreach (var item in new XPCollection<SMTP>(email.Session))
                    {
                        Alvilia.Komunikace.SMTPBrana.Credentials.Add(new SMTPSetting() { Email = item.Email, DisplayName = item.Nazev, Host = item.Server, Password = item.Heslo, Port = item.Port, SSL = item.SSL, UserName = item.UzivatelskeJmeno });
                    }
                }

                var odpoved = $"Odesílám email ({email.GUID.GUID}) {email.Nazev} na adresu {email.Prijemci} v {DateTime.Now}{Environment.NewLine}";
                try
                {
                    var prijemciCSVList = email.Prijemci.Replace(",", ";").Split(';');
                    var prijemceString = prijemciCSVList.FirstOrDefault();
                    // Only the first entry must be valid. If it is not, nothing is sent, the send
                    // log is set and the gateway flag stays on.
                    if (!prijemceString.IsValidEmailAddress())
                    {
                        odpoved += $"Email s oid {email.Oid} nema platneho prijemce '{prijemceString}'{Environment.NewLine}";

                        email.LogOdeslani = $"Neplatny příjemce emailu.";
                        return odpoved;
                    }

                    var message = new MimeMessage();

                    message.From.Add(new MailboxAddress("", email.Odesilatel));
                    message.To.Add(new MailboxAddress("", prijemceString));

                    message.Subject = email.Nazev;

                    // Cc and Bcc lists are split only on semicolons, unlike the main recipient
                    // list, which also accepts commas.
                    BLKomunikace.PridejKopie(message, email.PrijemciKopie, email.PrijemciSkryteKopie);

                    // The body is sent as plain text when the automatic-mail rule merges its data
                    // into one batch, and as HTML in every other case, including mails without a
                    // rule.
                    var textMailu = new MimeKit.TextPart(email.Automat?.SjednotitDataDoJedneDavky ?? false ? "plain" : "html")
                    {
                        Text = email.Telo ?? string.Empty
                    };

                    // The multipart/mixed container holds the text part first and then every
                    // attachment; it becomes the message body just before sending.
                    var prilohy = new Multipart("mixed");
                    prilohy.Add(textMailu);

                    #region Přílohy emailu
                    if (prijemciCSVList.Length > 1)
                    {
                        for (int i = 1; i < prijemciCSVList.Length; i++)
                        {
                            prijemceString = prijemciCSVList[i];
                            if (prijemceString.IsValidEmailAddress())
                            {
                                message.To.Add(new MailboxAddress("", prijemceString));
                            }
                            else
                            {
                                odpoved += $"Email s oid {email.Oid} nema platneho prijemce '{prijemceString}'{Environment.NewLine}";
                            }
                        }
                    }

                    #region Soubory

                    if (email.GUID.Slozka != null)
                    {
                        foreach (SouborVeSlozce souborVeSlozce in email.GUID.Slozka.Soubory)
                        {
                            odpoved += $"příkládám soubor";
                            odpoved += souborVeSlozce.Soubor?.Nazev;
                            odpoved += Environment.NewLine;

                            // Folder files without a current-version URL are listed in the log as
                            // not downloaded and are skipped instead of failing the whole e-mail.
                            if (souborVeSlozce.Soubor?.AktualniVerze?.Url == null)
                            {
                                odpoved += $"příkládám soubor";
                                odpoved += souborVeSlozce.Soubor?.Nazev;
                                odpoved += "nestažen";
                                odpoved += Environment.NewLine;
                                continue;
                            }

                            var dokument = await DokumentyHelperCore.Implementace.StahniDokument(souborVeSlozce.Soubor.AktualniVerze);

                            // The downloaded stream is rewound so that MimeKit encodes the
                            // document from its first byte.
                            dokument.Seek(0, SeekOrigin.Begin);
                            prilohy.Add(new MimePart("binary/octet-stream")
                            {
                                Content = new MimeContent(dokument, ContentEncoding.Default),
                                ContentDisposition = new MimeKit.ContentDisposition(MimeKit.ContentDisposition.Attachment),
                                ContentTransferEncoding = ContentEncoding.Base64,
                                FileName = souborVeSlozce.Soubor.CelyNazev
                            });
                        }
                    }

                    #endregion

                    #region VazbaNaDoklad
                    if (email.VazbaNaDoklad != null)
                    {
                        // Only the subject's reports whose object type matches the linked
                        // document's type are exported. A missing subject gives an empty set
                        // instead of a null reference.
                        var reportySubjektu = email.VazbaNaDoklad.Subjekt?.Reporty.Where(x => x.TypObjektu?.Oid == email.VazbaNaDoklad.DataInfo.Oid) ?? new ReportSubjektu[0];
                        foreach (var reportSubjektu in reportySubjektu)
                        {
                            Stream prilohaStream = null;

                            // Report exports produce only xlsx and csv here; any other type leaves
                            // the stream null and is skipped by the length check.
                            switch (reportSubjektu.TypExportu)
                            {
                                case Aplikace.TypExportuReportuEnum.xlsx:
                                    prilohaStream = AplikaceHelperCore.Implementace.VyexportujDataDoXls(email.VazbaNaDoklad, reportSubjektu.Report.Nazev);
                                    break;
                                case Aplikace.TypExportuReportuEnum.csv:
                                    prilohaStream = AplikaceHelperCore.Implementace.VyexportujDataDoCsv(email.VazbaNaDoklad, reportSubjektu.Report.Nazev, reportSubjektu.ParametryExportu);
                                    break;
                            }
                            if (prilohaStream != null && prilohaStream.Length > 0)
                            {
                                prilohy.Add(new MimePart("binary/octet-stream")
                                {
                                    Content = new MimeContent(prilohaStream, ContentEncoding.Default),
                                    ContentDisposition = new MimeKit.ContentDisposition(MimeKit.ContentDisposition.Attachment),
                                    ContentTransferEncoding = ContentEncoding.Base64,
                                    FileName = email.VazbaNaDoklad.ThisString + "." + reportSubjektu.TypExportu,
                                });
                            }
                        }

                        if (message.Attachments.Count() == 0 && !String.IsNullOrWhiteSpace(email.VazbaNaDokladSestavaPriloha))
                        {
                            prilohy?.Add(new MimePart("binary/octet-stream")
                            {
                                Content = new MimeContent(email.VazbaNaDoklad.VytisknoutDoPdf(email.VazbaNaDokladSestavaPriloha), ContentEncoding.Default),
                                ContentDisposition = new MimeKit.ContentDisposition(MimeKit.ContentDisposition.Attachment),
                                ContentTransferEncoding = ContentEncoding.Base64,
                                FileName = email.VazbaNaDoklad.ThisString + ".pdf",
                            });
                        }
                    }
                    #endregion

                    #region Automatický email
                    // Automatic-mail attachments are produced only when both the rule and its
                    // source data are set. Each rule attachment resolves its object path against
                    // the source object and exports one file per object reached.
                    if (email.Automat != null && email.DataAutomatickehoEmailu != null)
                    {
                        foreach (var auto_priloha in email.Automat.Prilohy)
                        {
                            Stream prilohaStream = null;
                            var dataObject = email.DataAutomatickehoEmailu.DejDatovyObjekt();

                            foreach (var val in DejObjektyDleVyrazu(auto_priloha.ObjektExpression, [dataObject]))
                            {
                                switch (auto_priloha.TypExportu)
                                {
                                    case TypExportuReportuEnum.xlsx:
                                        prilohaStream = AplikaceHelperCore.Implementace.VyexportujDataDoXls(val, auto_priloha.Sestava.Nazev);
                                        break;
                                    case TypExportuReportuEnum.csv:
                                        prilohaStream = AplikaceHelperCore.Implementace.VyexportujDataDoCsv(val, auto_priloha.Sestava.Nazev, auto_priloha.ParametryExportu);
                                        break;
                                    case TypExportuReportuEnum.pdf:
                                        prilohaStream = AplikaceHelperCore.Implementace.VyexportujDataDoPdf(val, auto_priloha.Sestava.Nazev);
                                        break;
                                }
                                if (prilohaStream != null && prilohaStream.Length > 0)
                                {
                                    prilohy.Add(new MimePart("binary/octet-stream")
                                    {
                                        Content = new MimeContent(prilohaStream, ContentEncoding.Default),
                                        ContentDisposition = new MimeKit.ContentDisposition(MimeKit.ContentDisposition.Attachment),
                                        ContentTransferEncoding = ContentEncoding.Base64,
                                        FileName = ((val as Zakazka is Zakazka zakazka) ? zakazka.Cislo.ToString() + $"_{auto_priloha.Sestava.Popisek}" : val.ThisString) + "." + auto_priloha.TypExportu.ToString(),
                                    });
                                }
                            }
                        }
                    }
                    #endregion
                    #endregion
                    
                    message.Body = prilohy;
                    // The send goes through the shared gateway configured above; the flag and the
                    // send time change only after this call returns without an exception.
                    Alvilia.Komunikace.SMTPBrana.OdesliEmail(message);
                    email.OdeslatPresSMTPBranu = false;
                    email.Odeslano = DateTime.Now;
                    odpoved += $"odesláno v {DateTime.Now}";
                }
                catch (Exception ex)
                {
                    #region Catch
                    SupervisorCore.LogException((ex));
                    if (ex is FormatException)
                    {
                        email.OdeslatPresSMTPBranu = false;
                    }
                    odpoved += $"neodesláno s chybou {ex.Message}";
                    #endregion
                }
                return odpoved;
            }

            // This branch is reached when an e-mail has no recipients. The flag is cleared so the
            // message leaves the send queue, and the reason is stored in its log.
            if (email?.Prijemci == null)
            {
                email.OdeslatPresSMTPBranu = false;
                email.LogOdeslani = "Nejsou uvedeni příjemci emailu.";
                return "Nejsou uvedeni příjemci emailu.";
            }

            return "SMTP server není nakonfigurován";
        }

        /// <summary>
        /// Adds comma-free, semicolon-separated lists to Cc and Bcc; an empty or whitespace list
        /// adds nothing.
        /// </summary>
        internal static void PridejKopie(MimeMessage message, string prijemciKopie, string prijemciSkryteKopie)
        {
            PridejAdresy(message.Cc, prijemciKopie);
            PridejAdresy(message.Bcc, prijemciSkryteKopie);
        }

        private static void PridejAdresy(InternetAddressList cil, string adresy)
        {
            if (string.IsNullOrWhiteSpace(adresy))
            {
                return;
            }

            var prijemciKopieCsv = adresy.Split(';').Select(x => x.Trim());
            foreach (var prijemceKopie in prijemciKopieCsv)
            {
                cil.Add(new MailboxAddress("", prijemceKopie));
            }
        }

        [ApiAttribute]//Torravio.Framework.ApiAttribute
        [GodFunction]
        public static async Task OdesliNeodeslaneTelefonyPresSMSBranu()
        {
            if (SupervisorKlasikCore.Nastaveni.JeSmsBranaNakonfigurovana)
            {
                using (var s = SupervisorCore.GetSession())
                {
                    var telefony = s.Query<TelefonniHovor>().Where(x => x.OdeslatPresSMSBranu).ToArray();
                    await OdesliSMSky(telefony, s);
                }
            }
        }

        /// <summary>
        /// Sends one SMS synchronously. Line breaks in the text become spaces and one pass of
        /// double-space replacement follows, so "Dobrý den\r\nzítra" becomes "Dobrý den zítra".
        /// When the gateway is not configured, an error result is returned instead of throwing.
        /// </summary>
        public static SMSVysledekOdeslaniZpravy OdesliTelefonPresSMSBranu(TelefonniHovor telefon)
        {
            if (SupervisorKlasikCore.Nastaveni.JeSmsBranaNakonfigurovana)
            {
                return Alvilia.Komunikace.SmsBrana.OdesliSMS(new SMSZprava() { Cislo = telefon.TelefonniCislo, Text = telefon.Text?.Replace("\r\n", " ")?.Replace("  ", " ") });
            }
            return new SMSVysledekOdeslaniZpravy() { Chyba = "Sms brána není nakonfigurována" };
        }

        /// <summary>
        /// Asynchronous twin of the method above with the same text cleanup; the unconfigured case
        /// returns a completed task holding the error result.
        /// </summary>
        public static Task<SMSVysledekOdeslaniZpravy> OdesliTelefonPresSMSBranuAsync(TelefonniHovor telefon)
        {
            if (SupervisorKlasikCore.Nastaveni.JeSmsBranaNakonfigurovana)
            {
                return Alvilia.Komunikace.SmsBrana.OdesliSMSAsync(new SMSZprava() { Cislo = telefon.TelefonniCislo, Text = telefon.Text?.Replace("\r\n", " ")?.Replace("  ", " ") });
            }
            return Task.FromResult(new SMSVysledekOdeslaniZpravy() { Chyba = "Sms brána není nakonfigurována" });
        }

        /// <summary>
        /// Resolves each description of type TelefonniHovor in the given session and sends it
        /// through its own OdesliAsync if it is still flagged. Nothing is saved here, so persisting
        /// any state change is up to the caller's session.
        /// </summary>
        public static async Task<string> OdesliSMSky(IAXDataDescription[] smsky, Session session)
        {
            var odpoved = $"Ke zpracování {smsky.Length} smsek{Environment.NewLine}";
            foreach (var smsekDataDescription in smsky.Where(x => x.DataType == typeof(TelefonniHovor)))
            {
                var telefon = (TelefonniHovor)smsekDataDescription.GetDataObject(session);
                if (telefon.OdeslatPresSMSBranu)
                {
                    odpoved += (await telefon.OdesliAsync()) + Environment.NewLine;
                }
            }
            return odpoved;
        }
    }
}
