/*
 * Form for a received advance invoice that, after loading, links the email messages passed in as
 * keys to the document. Each linked email's attachments are copied into the document's folder.
 */
using Torravio.Framework;
using Torravio.Framework.Application;

using Alvilia.Aplikace.Forms;

using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class FormDokladZalohaDosla : FormDoklad<ZalohaDosla>
    {
        IEnumerable<int> _KliceEmailovychZpravKNacteni = null;

        public FormDokladZalohaDosla(AXFormTask task = null) : base(task)
        {
        }

        [Parameter]
        public IEnumerable<int> KliceEmailovychZpravKNacteni
        {
            get
            {
                return _KliceEmailovychZpravKNacteni;
            }
            set
            {
                _KliceEmailovychZpravKNacteni = value;
            }
        }

        /// <summary>
        /// Keys that match no EmailovaZpravaDokladu are skipped. An email that already has a
        /// document only triggers a warning; any other email is marked as used, saved, and has its
        /// files attached.
        /// </summary>
        public void NactiEmaily()
        {
            if (KliceEmailovychZpravKNacteni != null && KliceEmailovychZpravKNacteni.Any())
            {
                var klice = KliceEmailovychZpravKNacteni;
                if (Doklad is ZalohaDosla doklad)
                {
                    foreach (var key in klice)
                    {
                        if (DataSpace.Session.GetObjectByKey<EmailovaZpravaDokladu>(key) is EmailovaZpravaDokladu em)
                        {
                            if (!em.JeVytvorenDoklad)
                            {
                                // The attachment list is read from the email's GUID before the
                                // email is linked to this document.
                                var prilohy = em.GetAXGUID().Soubory;
                                em.Doklad = doklad;
                                em.JeVytvorenDoklad = true;
                                em.ForceObjectSaving();
                                // The document folder is created if needed and saved before any
                                // files are added to it, so each SouborVeSlozce points into a
                                // folder that already exists.
                                doklad.GUID.VytvorSlozkuObjektuPokudPotreba(true);
                                doklad.GUID.Slozka.ForceObjectSaving();
                                foreach (var prilohaXPO in prilohy)
                                {
                                    doklad.GUID.Slozka.Soubory.Add(new SouborVeSlozce(doklad.DatovyProstor) { Soubor = prilohaXPO.Soubor });
                                }
                            }
                            else
                            {
                                SupervisorCore.ShowDialogMessage("Doklad byl již z této zprávy vytvořený.", icon: SupervisorCore.AXDialogIcons.Warning);
                            }
                        }
                    }
                }
            }
        }

        public override void PoNacti()
        {
            base.PoNacti();
            NactiEmaily();
        }
    }
}
