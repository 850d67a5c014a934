/*
 * Adds five actions to the book form of document email messages: downloading messages, creating a
 * received invoice, a cash document or a received advance from the selected messages, and opening
 * the focused message as an .eml file. The three creation handlers share one pattern: they collect
 * the integer keys of the selected rows, open the matching detail form, hand it the keys, then
 * call Poridit before Show. Displaying a mail loads the stored message in a fresh DatovyProstor,
 * attaches each linked file downloaded over HTTP, writes the MimeKit message to the temp folder
 * and opens it through the shell.
 */
using MimeKit;
using System.Diagnostics;
using System.Net.Mail;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(EmailovaZpravaDokladu))]
    public class ChovaniEmailoveZpravyDokladu: ChovaniDatVAplikaci
    {
        public override List<Torravio.Framework.Application.AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var menuItems = base.DejMenuAkci(proPrvek);
            // Items are added only when the element sits in a FormKniha; each handler checks the
            // sender's form again and does nothing otherwise.
            if (proPrvek.Form is FormKniha)
            {
                var cmwNactiZpravy = new AXMenuItem(proPrvek.Form)
                {
                    Enabled = true,
                    Caption = "Načti zprávy",
                    ImageName = "DownLoad",
                };
                cmwNactiZpravy.Clicked += StazeniZprav_Clicked;
                menuItems.Add(cmwNactiZpravy);

                var cmwVytvorDoklad = new AXMenuItem(proPrvek.Form)
                {
                    Enabled = true,
                    Caption = "Vytvoř fakturu",
                    ImageName = "Report",
                };
                cmwVytvorDoklad.Clicked += VytvorDoklad_Clicked;
                menuItems.Add(cmwVytvorDoklad);

                var cmwVytvorDokladPokladniDoklad = new AXMenuItem(proPrvek.Form)
                {
                    Enabled = true,
                    Caption = "Vytvoř pokladnu",
                    ImageName = "Report",
                };
                cmwVytvorDokladPokladniDoklad.Clicked += VytvorPokladnu_Clicked;
                menuItems.Add(cmwVytvorDokladPokladniDoklad);

                var cmwVytvorZalohu = new AXMenuItem(proPrvek.Form)
                {
                    Enabled = true,
                    Caption = "Vytvoř zálohu",
                    ImageName = "Report",
                };
                cmwVytvorZalohu.Clicked += VytvorZalohu_Clicked;
                menuItems.Add(cmwVytvorZalohu);

                var cmwPreposlatMail = new AXMenuItem(proPrvek.Form)
                {
                    Enabled = true,
                    Caption = "Zobrazit mail",
                    ImageName = "Send",
                };
                cmwPreposlatMail.Clicked += PreposlatMail_Clicked;
                menuItems.Add(cmwPreposlatMail);

            }
            return menuItems;
        }

        /// <summary>
        /// As an async void handler it has no caller to observe errors, so failures inside the try
        /// block are logged and shown as a dialog.
        /// </summary>
        private async void PreposlatMail_Clicked(object sender, EventArgs e)
        {
            if ((sender as AXMenuItem)?.Form is FormKniha form)
            {
            
                int oid;
                // Only integer keys are handled; with no focused row or another key type the
                // handler returns silently.
                if (form.FocusedDataObject?.Key is int i) { oid = i; }
                else { return; }

                using (var space = new DatovyProstor())
                {
                    var emailovaZprava = space.Session.GetObjectByKey<EmailovaZpravaDokladu>(oid);
                    if (emailovaZprava != null)
                    {
                        MimeMessage message = new MimeMessage();
                        message.From.Add(new MailboxAddress("Odesílatel", emailovaZprava.EmailOdesilatele));
                        // The recipient mailbox has an empty name and address, so the opened
                        // message carries a blank To entry.
                        message.To.Add(new MailboxAddress("", ""));
                        message.Subject = emailovaZprava.Predmet;

                        var bodyBuilder = new BodyBuilder
                        {
                            TextBody = emailovaZprava.TeloMailu
                        };

                        try
                        {
                            // Each file linked through the message's GUID is fetched from the URL
                            // of its current version and attached under its full name; a
                            // non-success status throws, which abandons the whole message and
                            // lands in the catch below.
                            foreach (var soubor in emailovaZprava.GUID.Soubory)
                            {

                                string tempPath = Path.GetTempPath();
                                string fileName = soubor.Soubor.CelyNazev;
                                string attachmentPath = Path.Combine(tempPath, fileName);
                                using (HttpClient httpClient = new HttpClient())
                                {
                                    // ResponseHeadersRead lets the call return once headers
                                    // arrive, so the body is read as a stream inside these using
                                    // blocks rather than buffered first.
                                    using (HttpResponseMessage response = await httpClient.GetAsync(soubor.Soubor.UrlAktualniVerze, HttpCompletionOption.ResponseHeadersRead))
                                    {
                                        response.EnsureSuccessStatusCode();
                                        using (Stream contentStream = await response.Content.ReadAsStreamAsync())
                                        {
                                            bodyBuilder.Attachments.Add(fileName, contentStream);
                                        }
                                    }
                                }
                            }


                            message.Body = bodyBuilder.ToMessageBody();
                            // Zápis e-mailu do dočasného souboru .eml a jeho otevření
                            string emlPath = Path.Combine(Path.GetTempPath(), "email.eml");
                            // File.Create truncates an existing file, so each display overwrites
                            // the same email.eml in the temp folder.
                            using (var fs = File.Create(emlPath))
                            {
                                message.WriteTo(fs);
                            }

                            // UseShellExecute makes the operating system open the .eml with the
                            // application registered for that extension.
                            Process.Start(new ProcessStartInfo(emlPath) { UseShellExecute = true });

                        }
                        catch (Exception ex)
                        {
                            SupervisorCore.LogException(ex, LogSeverityEnum.Chyba);
                            SupervisorCore.ShowDialogMessage("Email nelze přeposlat", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Error);
                        }
                        // Returning here means the error dialog in the else branch appears only
                        // when no message exists for the key.
                        return;
                    }
                    else
                    {
                        SupervisorCore.ShowDialogMessage("Email nelze přeposlat", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Error);
                    }

                }
            
            }
        }

        private void VytvorDoklad_Clicked(object sender, EventArgs e)
        {
            if ((sender as AXMenuItem)?.Form is FormKniha form)
            {

                // Keys are cast to int, so every selected row must have an integer key; an empty
                // selection leaves the handler without effect.
                List<int> oids = form.SelectedDataObjects.Select(x => (int)x.Key).ToList();
                if (oids.Any())
                {
                    // If the detail form for FakturaDosla is not a FormDokladFakturaDosla, nothing
                    // happens; otherwise the keys are set before Poridit starts the new document.
                    var f = ChovaniAplikace.DejFormDetailu(form, typeof(FakturaDosla)) as FormDokladFakturaDosla;
                    if (f != null)
                    {
                        f.KliceEmailovychZpravKNacteni = oids;
                        f.Poridit();
                        f.Show();
                    }
                }
            }
        }

        private void VytvorZalohu_Clicked(object sender, EventArgs e)
        {
            if ((sender as AXMenuItem)?.Form is FormKniha form)
            {
                {
                    // Same flow as the invoice action, using the advance detail form.
                    List<int> oids = form.SelectedDataObjects.Select(x => (int)x.Key).ToList();
                    if (oids.Any())
                    {
                        var f = ChovaniAplikace.DejFormDetailu(form, typeof(ZalohaDosla)) as FormDokladZalohaDosla;
                        if (f != null)
                        {
                            f.KliceEmailovychZpravKNacteni = oids;
                            f.Poridit();
                            f.Show();
                        }
                    }
                }
            }
        }

        private void VytvorPokladnu_Clicked(object sender, EventArgs e)
        {
            if ((sender as AXMenuItem)?.Form is FormKniha form)
            {

                // Same flow again, for a cash document.
                List<int> oids = form.SelectedDataObjects.Select(x => (int)x.Key).ToList();
                if (oids.Any())
                {
                    var f = ChovaniAplikace.DejFormDetailu(form, typeof(PokladniDoklad)) as FormDokladPokladniDoklad;
                    if (f != null)
                    {
                        f.KliceEmailovychZpravKNacteni = oids;
                        f.Poridit();
                        f.Show();
                    }
                }
            }
        }


        /// <summary>
        /// Failures while downloading are only logged, with no dialog, and the wait form is hidden
        /// either way.
        /// </summary>
        private async void StazeniZprav_Clicked(object sender, EventArgs e)
        {
            var form = (sender as AXMenuItem)?.Form;
            if (form is FormKniha f)
            {
                try
                {
                    SupervisorCore.ShowWaitWindow("Načítám emailové zprávy");
                    await BLKomunikace.NactiEmailoveZpravyDokladu();
                // The book reloads only after the download has completed, because this line
                // follows the await.
                f.ReloadData();
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex, LogSeverityEnum.Chyba);
                }
                finally
                {
                    SupervisorCore.HideWaitForm();
                }
            }
        }
    }
}
