/*
 * Adds a signing action and a narrowed person lookup to the loan handover protocol. DejMenuAkci
 * appends a "Podepsat" button, but only on card forms (FormKarta). The button's click handler
 * captures a signature from a Signotec pad into a temporary PNG, saves the form, stores the image
 * bytes as a signature on the protocol and then reloads the protocol. NastavHledacek limits the
 * OsobaOdberatele lookup to persons whose default link points at the customer, or also at the
 * customer's legal subject when one is set.
 */
using System;
using System.Collections.Generic;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Torravio.Model;
using static Torravio.Framework.SupervisorCore;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using System.IO;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ProtokolPredaniZapujcky))]
    public class ChovaniProtokoluPredaniZapujcky : ChovaniDatVAplikaci
    {
        /// <summary>
        /// The base menu is kept and extended; forms that are not FormKarta get it back unchanged.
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
                // Each call builds a fresh button with its own subscription, so the handler runs
                // once per click of that button.
                signButton.Clicked += SignButton_Clicked;

                menu.Add(signButton);
            }

            return menu;
        }

        /// <summary>
        /// Being async void, any exception escaping here would go unobserved by a caller, so every
        /// step after the type checks sits inside the try.
        /// </summary>
        private async void SignButton_Clicked(object sender, EventArgs e)
        {
            // The handler does nothing unless the click came from a menu item on a card form whose
            // focused object is a handover protocol.
            if (sender is AXMenuItem menuItem &&
                menuItem.Form is FormKarta form &&
                form.FocusedDataObject is ProtokolPredaniZapujcky prot)
            {
                try
                {
                    // The path is the same for every signing, so each capture overwrites the
                    // previous temp image.
                    string dest = Path.Combine(Path.GetTempPath(), "sign.png");

                    // Name is null when the customer or its default link is missing, because of
                    // the ?. chain; ok being false means nothing is saved or attached.
                    bool ok = await Supervisor.GetSignotecSign(
                        dest,
                        name: prot.Odberatel?.VychoziVazba?.OsobaNazev,
                        description: prot.Poznamka);

                    if (ok)
                    {
                        // The form can be closed while the pad is awaited, so saving is skipped
                        // and the user is told the signature was not stored.
                        if (form.IsDisposed)
                        {
                            SupervisorCore.ShowDialogMessage(
                                SupervisorCore.Translate("Podpis byl pořízen, ale formulář byl mezitím zavřen. Uložení nebylo provedeno."));
                            return;
                        }
                        // The form is saved before the signature is attached to the protocol by
                        // its Guid.
                        form.Ulozit();

                        // Metadata carries the current UTC time, a zero duration and point count,
                        // and no verified document; the session is passed only while the protocol
                        // is still new, otherwise null.
                        DatovyObjekt.Podepis(
                            prot.Guid.Value,
                            File.ReadAllBytes(dest),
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
                        // Reloading lets the protocol show the signature just stored.
                        prot.PodpisReload();
                    }
                }
                catch (Exception ex)
                {
                    // Failures from the pad, the file read, saving or attaching all end here and
                    // are shown to the user.
                    SupervisorCore.ShowException(ex);
                }
            }
        }

        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);

            // Only the OsobaOdberatele lookup is changed; other members keep the criteria set by
            // the base call.
            if (jakoClen == nameof(ProtokolPredaniZapujcky.OsobaOdberatele))
            {
                ProtokolPredaniZapujcky protokol = data as ProtokolPredaniZapujcky;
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
                            // Example: for a customer with Oid 5 and no legal subject, only
                            // persons whose VychoziVazba.Nadsubjekt.Oid equals 5 are offered.
                            info.Criteria = new BinaryOperator(nameof(Subjekt.VychoziVazba) + "." + nameof(VazbaOsoby.Nadsubjekt) + "." + nameof(Subjekt.Oid), odberatel.Oid);
                        }
                    }
                }
            }
        }
    }
}
