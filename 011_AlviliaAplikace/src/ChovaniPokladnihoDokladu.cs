/*
 * Extends PokladniDoklad behaviour with a signing action and a fixed field order. DejMenuAkci adds
 * a Podepsat button to FormDoklad forms. Its handler captures a signature image into a temp file
 * through Supervisor, saves the form, attaches the image with DatovyObjekt.Podepis and reloads the
 * signature. KamSkocit maps each field to the next one to focus.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using System.Collections.Generic;
using System.IO;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PokladniDoklad))]
    public class ChovaniPokladnihoDokladu : ChovaniDokladu
    {
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var lst = base.DejMenuAkci(proPrvek);

            if (proPrvek.Form is Forms.FormDoklad)
            {
                AXMenuButton btnUkazat = new AXMenuButton(proPrvek.Form);
                btnUkazat.Caption = SupervisorCore.Translate("Podepsat");
                btnUkazat.ImageName = "icon%20builder/security_fingerprint";
                btnUkazat.Clicked += SignButton_Clicked;
                btnUkazat.Enabled = true;

                lst.Add(btnUkazat);
            }
            return lst;
        }

        private async void SignButton_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem amnu)
            {
                if (amnu.Form is Forms.FormDoklad form)
                {
                    if (form.FocusedDataObject is PokladniDoklad dok)
                    {
                        try
                        {
                            // The same file name in the temp folder is reused on every click, so
                            // each capture overwrites the previous image.
                            var cestaStahnuti = Path.Combine(Path.GetTempPath(), "sign.png");

                            // The signer name is the subject's default linked person, or null if
                            // any link is missing. Because of the await, the form may have been
                            // closed by the time capture ends.
                            if (await Supervisor.GetSignotecSign(cestaStahnuti, dok.Subjekt?.VychoziVazba?.OsobaNazev, dok.Poznamka))
                            {
                                if (form.IsDisposed)
                                {
                                    SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Podpis byl pořízen, ale formulář byl mezitím zavřen. Uložení nebylo provedeno."), "");
                                }
                                else
                                {
                                    // The form is saved before the image is attached. The session
                                    // is passed only while the document is still new after saving.
                                    form.Ulozit();
                                    DatovyObjekt.Podepis(dok.Guid.Value, File.ReadAllBytes(cestaStahnuti), new AxSignatureMetadata()
                                    {
                                        DateTimeUTC = DateTime.UtcNow,
                                        DocumentName = ""
                                    }, PodpisObjektu.TypObrazkuPodpisuEnum.bitmap, null, dok.IsNew ? dok.Session : null);
                                    // The document reloads its signature so that it reflects the
                                    // signature just stored.
                                    dok.PodpisReload();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors from capture, saving or signing are shown here because an
                            // async void handler has no caller to receive them.
                            Torravio.Framework.SupervisorCore.ShowException(ex);
                        }
                    }
                }
            }
        }
        public override NavigationDecision KamSkocit(DatovyObjekt data, string clen, IAXInteractive vPrvku)
        {
            // Fields run Subjekt, Popis, DruhDokladu, Datum, DUZP, EvidencniCisloDD, then Radky,
            // with KurzMeny and MistoPlneni inserted for foreign currency.
            if (clen == "Subjekt") return (NavigationDecision)"Popis";
            if (clen == "Popis") return (NavigationDecision)"DruhDokladu";
            if (clen == "DruhDokladu") return (NavigationDecision)"Datum";
            if (clen == "Datum") return (NavigationDecision)"DUZP";
            if (clen == "DUZP") return (NavigationDecision)"EvidencniCisloDD";
            if (clen == "EvidencniCisloDD")
            {
                if (data is PokladniDoklad dok)
                {
                    // A document with no Mena also goes to KurzMeny, since null != true. For
                    // example, a foreign-currency document goes EvidencniCisloDD, KurzMeny,
                    // MistoPlneni, Radky.
                    if (dok.Mena?.JeNarodniMena != true) return (NavigationDecision)"KurzMeny";
                }
                return (NavigationDecision)"Radky";
            }
            if (clen == "KurzMeny") return (NavigationDecision)"MistoPlneni";
            if (clen == "MistoPlneni") return (NavigationDecision)"Radky";
            // Members not listed fall back to the base order.
            return base.KamSkocit(data, clen, vPrvku);
        }
    }
}
