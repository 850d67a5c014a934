/*
 * Edits a payroll document with the Zuctovat button hidden. After every data load it can refill
 * the document's groups from work records (VP) and then from RZD, each step gated by a parameter.
 * Each loader deletes the existing groups, lets the document fill them again, updates the summary
 * and shows any collected error text. If both parameters are active, the RZD step replaces the
 * groups that the VP step has just loaded.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace.Core;
using System;
using System.Security.Claims;
using System.Windows.Forms;
using static Alvilia.Aplikace.SupervisorKlasikCore;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    public class FormMzdovyDoklad : FormDoklad<MzdovyDoklad>
    {
        public FormMzdovyDoklad(AXFormTask task = null) : base(task)
        {
            // The handler is attached in the constructor, so both loaders run again on each
            // DataLoaded event.
            ZobrazovatTlacitkoZuctovat = false;
            DataLoaded += FormMzdovyDoklad_DataLoaded;
        }

        private void FormMzdovyDoklad_DataLoaded(object sender, EventArgs e)
        {
            // VP runs first and RZD second; the order matters because NactiRZD deletes the groups
            // before loading.
            NactiPodleVP();
            NactiRZD();

        }

        /// <summary>
        /// When true, each data load replaces the document's groups with RZD data through NactiRZD.
        /// </summary>
        [Parameter]
        public bool nacistRZD { get; set; }

        [Parameter]
        public int oidZamestnance { get; set; }

        [Parameter]
        public zpusobNacteniMDenum ZpusobNacteni { get; set; }

        public void NactiPodleVP()
        {
            // An oidZamestnance of zero or less skips VP loading entirely, and no wait window is
            // shown.
            if (this.oidZamestnance > 0)
            {
                SupervisorCore.ShowWaitWindow("Načítám výkazy práce ...");
                MzdovyDoklad doklad = this.Doklad;
                if (doklad != null)
                {
                    bool zaznamenej = true;
                    MzdovyDokladValidace v = doklad.DejValidace<MzdovyDokladValidace>();
                    if (v != null)
                    {
                        // The duplicate-document warning is suppressed on the validation object
                        // before the groups are rebuilt.
                        v.nehlasitDuplicitniDoklad = true;
                    }

                    // A new document is loaded without a prompt. A saved one is reloaded only if
                    // the user answers Yes.
                    if (!doklad.IsNew)
                    {
                        if (SupervisorCore.ShowDialogMessage("Načíst doklad znovu dle VP?", "Načíst z VP", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
                        {
                            zaznamenej = false;
                        }
                    }
                    if (zaznamenej)
                    {
                        // Existing groups are deleted first, so the reload replaces rows instead
                        // of adding to them.
                        doklad.Session.Delete(doklad.Skupiny);
                        string chyby = "";
                        Zamestnanec zamestnanec = doklad.Session.GetObjectByKey<Zamestnanec>(oidZamestnance);
                        // The document appends error text to chyby through ref. Any non-blank
                        // result is shown once, after the summary is updated.
                        doklad.NactiZakladniMzduPodleVP(zamestnanec, ref chyby);
                        doklad.AktualizujSumarDM();
                        if (!string.IsNullOrWhiteSpace(chyby))
                        {
                            SupervisorCore.ShowDialogMessage(chyby);
                        }
                    }
                }
                // Runs whether or not a document exists, which closes the wait window opened
                // above.
                SupervisorCore.HideWaitForm();
            }
        }

        public void NactiRZD()
        {
            if (this.nacistRZD)
            {
                MzdovyDoklad doklad = this.Doklad;
                if (doklad != null)
                {
                    SupervisorCore.ShowWaitWindow("Načítám RZD ...");
                    doklad.Session.Delete(doklad.Skupiny);
                    string chyby = "";
                    doklad.NactiRZD(ref chyby);
                    doklad.AktualizujSumarDM();
                    if (!string.IsNullOrWhiteSpace(chyby))
                    {
                        SupervisorCore.ShowDialogMessage(chyby);
                    }
                    SupervisorCore.HideWaitForm();
                }
                SupervisorCore.HideWaitForm();
            }
        }
    }
}
