/*
 * Adds a signing action and lookup filters to the loan return protocol. The signing flow matches
 * the handover protocol: it captures a signature from the pad into a temp PNG, saves the card
 * form, attaches the image to the protocol and reloads it. NastavHledacek narrows the
 * OsobaOdberatele lookup to persons linked to the customer or its legal subject, and limits the
 * Zapujcka lookup to loans whose StavZapujcky is 2. VyuctovatButton_Clicked offers to save a
 * document form that is in edit mode, then opens the loan that belongs to the focused protocol.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using System;
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ProtokolVraceniZapujcky))]
    public class ChovaniProtokoluVraceniZapujcky : ChovaniDatVAplikaci
    {
        /// <summary>
        /// The base menu is returned unchanged unless the form is a FormKarta, in which case the
        /// signing button is added.
        /// </summary>
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            List<AXMenuItem> menu = base.DejMenuAkci(proPrvek);

            if (proPrvek.Form is FormKarta)
            {
                // ✅ SIGNOTEC tlačítko
                AXMenuButton signButton = new AXMenuButton(proPrvek.Form, null)
                {
                    Caption = SupervisorCore.Translate("Podepsat"),
                    ImageName = "icon%20builder/security_fingerprint",
                    Enabled = true
                };
                signButton.Clicked += SignButton_Clicked;

                menu.Add(signButton);
            }

            return menu;
        }

        /// <summary>
        /// Exceptions are caught inside because this async void handler has no caller that could
        /// observe them.
        /// </summary>
        private async void SignButton_Clicked(object sender, EventArgs e)
        {
            // The handler acts only when the sender is a menu item on a card form focused on a
            // return protocol.
            if (sender is AXMenuItem menuItem &&
                menuItem.Form is FormKarta form &&
                form.FocusedDataObject is ProtokolVraceniZapujcky prot)
            {
                try
                {
                    // The file name is fixed, so each signing overwrites the same temp image.
                    string dest = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "sign.png");

                    // The ?. chain passes a null name when the customer or its default link is
                    // missing; a false result skips saving and attaching.
                    bool ok = await Supervisor.GetSignotecSign(
                        dest,
                        name: prot.Odberatel?.VychoziVazba?.OsobaNazev,
                        description: prot.Poznamka);

                    if (ok)
                    {
                        // The form may be closed during the await; in that case nothing is saved
                        // and a message explains this.
                        if (form.IsDisposed)
                        {
                            SupervisorCore.ShowDialogMessage(
                                SupervisorCore.Translate("Podpis byl pořízen, ale formulář byl mezitím zavřen. Uložení nebylo provedeno."));
                            return;
                        }
                        form.Ulozit();

                        // Only a new protocol passes its own session; an existing one passes null,
                        // and the metadata records zero duration and zero points.
                        DatovyObjekt.Podepis(
                            prot.Guid.Value,
                            System.IO.File.ReadAllBytes(dest),
                            new AxSignatureMetadata
                            {
                                DateTimeUTC = DateTime.UtcNow,
                                DocumentName = "",
                                DocumentType = AxSignatureMetadata.VerifyTypeEnum.None,
                                Name = "Podpis",
                                Duration_ms = 0,
                                Points_count = 0,
                                VerifiedDocumentNumber = null,
                                VerifiedDocumentNumberHash = null
                            },
                            PodpisObjektu.TypObrazkuPodpisuEnum.bitmap,
                            null,
                            prot.IsNew ? prot.Session : null);
                        // The reload makes the protocol reflect the signature just attached.
                        prot.PodpisReload();
                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.ShowException(ex);
                }
            }
        }

        /// <summary>
        /// This handler opens the loan behind the focused return protocol, after an optional save.
        /// </summary>
        private void VyuctovatButton_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                // The sender's form must be a FormData, because the direct cast throws for any
                // other type.
                FormData form = (FormData)((AXMenuItem)sender).Form;

                if (form is FormDoklad)
                {
                    // Any state other than Zobrazeni counts as editing, so the user must choose
                    // between saving first and cancelling.
                    if (((FormDoklad)form).StavEditace != TypPraceSDatyEnum.Zobrazeni)
                    {
                        // Je v režimu editace
                        if (Supervisor.ShowDialogMessage("Protokol je v režimu editace. Uložit a pak vyúčtovat?", "Editace", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Question) == SupervisorCore.AXDialogResultEnum.Yes)
                        {
                            ((FormDoklad)form).Ulozit();
                        }
                        else
                        {
                            // Answering No stops the whole action, so the loan is not opened.
                            return;
                        }
                    }
                }

                // Příprava na vyúčtování
                ProtokolVraceniZapujcky protokol = form.FocusedDataObject?.GetDataObject((Session)form.DataSpace) as ProtokolVraceniZapujcky;

                // Detail Zapujcky najde na Karte Zapujcky a na kartu Zapujcky se ukotví příslušný proces pro tvorbu dokladů
                // Zde nastavím kartu na správný detail.
                Zapujcka zapujcka = protokol?.Zapujcka;
                // Nothing is shown when the focused object is not a return protocol or has no
                // loan, because of the ?. and as conversions above.
                if (zapujcka != null)
                {
                    // The loan is opened by type and Oid through the application behaviour, rather
                    // than by passing the object itself.
                    ChovaniAplikace.ZobrazData(typeof(Zapujcka), zapujcka.Oid);
                }
            }
        }

        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);

            // Lookup filtering here matches the handover protocol: the customer alone, or the
            // customer OR its legal subject.
            if (jakoClen == nameof(ProtokolVraceniZapujcky.OsobaOdberatele))
            {
                ProtokolVraceniZapujcky protokol = data as ProtokolVraceniZapujcky;
                if (protokol != null)
                {
                    Subjekt odberatel = protokol.Odberatel;
                    if (odberatel != null)
                    {
                        if (odberatel.PravniSubjekt != null)
                        {
                            // pro zadaného odběratele přidáme i odpovídající osoby právního zástupce
                            info.Criteria =
                                    new BinaryOperator(nameof(Subjekt.VychoziVazba) + "." + nameof(VazbaOsoby.Nadsubjekt) + "." + nameof(Subjekt.Oid), odberatel.Oid) |
                                    new BinaryOperator(nameof(Subjekt.VychoziVazba) + "." + nameof(VazbaOsoby.Nadsubjekt) + "." + nameof(Subjekt.Oid), odberatel.PravniSubjekt.Oid);
                        }
                        else
                        {
                            // Example: a customer with Oid 7 and no legal subject limits choices
                            // to persons whose VychoziVazba.Nadsubjekt.Oid is 7.
                            info.Criteria = new BinaryOperator(nameof(Subjekt.VychoziVazba) + "." + nameof(VazbaOsoby.Nadsubjekt) + "." + nameof(Subjekt.Oid), odberatel.Oid);
                        }
                    }
                }
            }

            // This check is separate from the one above, so the Zapujcka lookup gets its own
            // criteria.
            if (jakoClen == nameof(ProtokolVraceniZapujcky.Zapujcka))
            {
                ProtokolVraceniZapujcky protokolVraceni = data as ProtokolVraceniZapujcky;
                if (protokolVraceni != null)
                {
                    // Any criteria from the base call are replaced, so only loans with
                    // StavZapujcky equal to 2 can be picked.
                    info.Criteria = new BinaryOperator(nameof(Zapujcka.StavZapujcky), 2);
                }
            }
        }

    }
}
