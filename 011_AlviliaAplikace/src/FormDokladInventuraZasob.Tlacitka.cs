/*
 * Button handlers for the stock-taking document form. The issue-slip and receipt handlers open a
 * criteria dialog. They then either create a new linked document or reopen the one already linked,
 * and copy the chosen ids into that form's fields before it loads data. The listing handler
 * deletes any existing lines after confirmation, asks for new criteria, stores them on the
 * document and fills it through nactipolozky. The two refresh handlers re-read lines through
 * znovunactipolozky2 and differ only in its last flag and in the questions asked first. Every
 * handler does nothing when the form has no current document.
 */
using Torravio.Framework;
using Torravio.Framework.Core;
using Torravio.Model;
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using Alvilia.Aplikace.Forms;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace;
public partial class FormDokladInventuraZasob
{
    /// <summary>
    /// Vytvoření výdejky k inventuře
    /// Napsané tak, aby se dala jednoduše přizpůsobit na opisování výdejky
    /// </summary>
    private void TlacitkoVytvorVydejku_Clicked(object sender, EventArgs e) {
        // Issue slips are produced from a saved stock-taking being viewed, where the action is enabled.
        if (StavEditace == TypPraceSDatyEnum.Zobrazeni) {
            InventuraZasob doklad = this.Doklad;
            if (doklad != null) {
                bool ok = false;
                int oidDP = 0;
                int oidStrediska = 0;
                int oidCinnosti = 0;
                int oidZakazky = 0;
                // The dialog is disposed at the end of the using block, so its results are copied
                // into locals inside it. They are read whatever ShowDialog returned, and only the
                // OK flag decides whether anything happens next.
                using (var kriteria = new DialogSkladovyDokladInventury()) {
                    kriteria.DataSpace = this.DataSpace;
                    kriteria.IsNested = true;
                    kriteria.ShowOKButton = false;
                    // The second argument tells the dialog whether an issue slip is already linked
                    // to this stock-taking.
                    if (doklad.Vydejka == null) {
                        kriteria.NastavTypDokladu("V", false);
                    } else {
                        kriteria.NastavTypDokladu("V", true);
                    }
                    kriteria.ShowDialog();
                    oidDP = kriteria.DPOid;
                    oidStrediska = kriteria.StrediskoOid;
                    oidCinnosti = kriteria.CinnostOid;
                    oidZakazky = kriteria.ZakazkaOid;
                    ok = kriteria.OK;
                }
                // When the dialog was not confirmed, nothing is created or opened.
                if (ok == false) {
                    return;
                }
                if (doklad.Vydejka == null) {
                    // A new issue slip is started. The dialog's ids are assigned to the new form
                    // before NactiInventuru is called, so they are already in place when it runs.
                    var vydejka = ChovaniAplikace.ZalozData(this, typeof(Vydejka));
                    if (vydejka is FormDokladVydejka f) {
                        f.klicInventuryKNacteni = doklad.Oid;
                        f.oidDPInventury = oidDP;
                        f.oidStrediskoDPInventury = oidStrediska;
                        f.oidCinnostInventury = oidCinnosti;
                        f.oidZakazkaInventury = oidZakazky;
                        // Lines are loaded from the stock-taking only when the returned form
                        // really is in creation mode. In any other state it is left as it is.
                        if (f.StavEditace == TypPraceSDatyEnum.Zalozeni) {
                            f.NactiInventuru();
                        }
                    }
                } else {
                    // When a slip is already linked, the user must confirm. Any answer other than
                    // Yes leaves without opening anything.
                    var chboxstins = SupervisorCore.ShowDialogMessage("Již existuje výdejka " + doklad.Vydejka.ThisString + " k této inventuře. Budou z ní nejprve vymazány všechny řádky. Přejete si pokračovat?", null, AXDialogButtons.YesNo);
                    if(chboxstins == AXDialogResultEnum.Yes) {                       
                        // The existing slip is opened for editing by its Oid through Opravit, with
                        // the same ids set first as for a new slip, and then shown.
                        var nvydejka = ChovaniAplikace.DejFormDetailu(this, typeof(Vydejka));
                            if (nvydejka is FormDokladVydejka f) {
                                f.klicInventuryKNacteni = doklad.Oid;
                                f.oidDPInventury = oidDP;
                                f.oidStrediskoDPInventury = oidStrediska;
                                f.oidCinnostInventury = oidCinnosti;
                                f.oidZakazkaInventury = oidZakazky;
                                f.Opravit(new object[] { doklad.Vydejka.Oid });
                                f.Show();
                            }                    
                    }
                }
            }
        }
    }

    /// <summary>
    /// Vytvoření příjemky k inventuře
    /// Napsané tak, aby se dala jednoduše přizpůsobit na opisování příjemky
    /// </summary>
    private void TlacitkoVytvorPrijemku_Clicked(object sender, EventArgs e) {
        // Mirrors the issue-slip handler, using type "P", the Prijemka link and the receipt form.
        if (StavEditace == TypPraceSDatyEnum.Zobrazeni) {
            InventuraZasob doklad = this.Doklad;
            if (doklad != null) {
                bool ok = false;
                int oidDP = 0;
                int oidStrediska = 0;
                int oidCinnosti = 0;
                int oidZakazky = 0;
                using (var kriteria = new DialogSkladovyDokladInventury()) {
                    kriteria.DataSpace = this.DataSpace;
                    kriteria.IsNested = true;
                    kriteria.ShowOKButton = false;
                    if (doklad.Prijemka == null) {
                        kriteria.NastavTypDokladu("P", false);
                    } else {
                        kriteria.NastavTypDokladu("P", true);
                    }
                    kriteria.ShowDialog();
                    oidDP = kriteria.DPOid;
                    oidStrediska = kriteria.StrediskoOid;
                    oidCinnosti = kriteria.CinnostOid;
                    oidZakazky = kriteria.ZakazkaOid;
                    ok = kriteria.OK;
                }
                if (ok == false) {
                    return;
                }
                if (doklad.Prijemka == null) {
                    var vydejka = ChovaniAplikace.ZalozData(this, typeof(Prijemka));
                    if (vydejka is FormDokladPrijemka f) {
                        f.klicInventuryKNacteni = doklad.Oid;
                        f.oidDPInventury = oidDP;
                        f.oidStrediskoDPInventury = oidStrediska;
                        f.oidCinnostInventury = oidCinnosti;
                        f.oidZakazkaInventury = oidZakazky;
                        if (f.StavEditace == TypPraceSDatyEnum.Zalozeni) {
                            f.NactiInventuru();
                        }
                    }
                } else {
                    var chboxstins = SupervisorCore.ShowDialogMessage("Již existuje příjemka " + doklad.Prijemka.ThisString + " z této inventury. Budou vymazány všechny řádky této příjemky. Přejete si pokračovat?", null, AXDialogButtons.YesNo);
                    if (chboxstins == AXDialogResultEnum.Yes) {
                        // The existing receipt is opened for editing by its Oid, after the same id
                        // fields are assigned.
                        if (ChovaniAplikace.DejFormDetailu(this, typeof(Prijemka)) is FormDokladPrijemka f) {
                            f.klicInventuryKNacteni = doklad.Oid;
                            f.oidDPInventury = oidDP;
                            f.oidStrediskoDPInventury = oidStrediska;
                            f.oidCinnostInventury = oidCinnosti;
                            f.oidZakazkaInventury = oidZakazky;
                            f.Opravit(new object[] { doklad.Prijemka.Oid });
                            f.Show();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Kliknutí na tlačítko Vytvoření inventurního soupisu - vyvolá dialog, zadání kritérií a provede načtení soupisu přes nactipolozky
    /// </summary>
    private void TlacitkoNastavSoupis_Clicked(object sender, EventArgs e) {
        InventuraZasob doklad = this.Doklad;
        if (doklad != null) {
            // The dialog starts with the document's current warehouse and start date.
            using (var kriteria = new DialogNacteniInventuryZasob()) {
                kriteria.IsNested = true;
                kriteria.DataSpace = DataSpace;
                kriteria.VybranySklad = doklad.SkladInventury;
                kriteria.odeDne = doklad.OdeDneInventury;
                if (doklad.Radky.Any()) {
                    // Only Yes goes on to delete the existing lines; No and Cancel stop here.
                    if (SupervisorCore.ShowDialogMessage("Inventurni soupis již existuje. Přejete si jej vymazat a znovu vytvořit?", "Soupis existuje", AXDialogButtons.YesNoCancel, AXDialogIcons.Info) != AXDialogResultEnum.Yes) {
                        return;
                    }
                    // The old lines are deleted through the session before the criteria dialog
                    // opens, so this happens even if that dialog is then cancelled.
                    doklad.DatovyProstor.Session.Delete(doklad.Radky);
                }
                if (Doklad is InventuraZasob idoklad) {
                    // The option to fill in actual quantities is switched off unless a physical
                    // stock-taking is in progress and the document has no lines.
                    if (idoklad.SystemovyStav != SystemovyStavInventuryZasobEnum.Probíha_fyzická_inventura || idoklad.Radky.Any()) {
                        kriteria.DoplnitSkutecnost = false;
                    }
                }
                if (kriteria.ShowDialog() == AXDialogResultEnum.OK) {
                    var criteria = kriteria.DejCriteria();
                    if (Doklad is InventuraZasob idklad) {
                        // The criteria, warehouse and date from the dialog are written back so
                        // that later refreshes can reuse them.
                        idklad.Criteria = criteria;
                        idklad.SkladInventury = kriteria.VybranySklad;
                        idklad.OdeDneInventury = kriteria.odeDne;
                        bool doplnitskut = kriteria.DoplnitSkutecnost == true;
                        // The include-defective-items flag is the opposite of the dialog's
                        // non-zero-only option. For example, PouzeNenulove = true passes false.
                        bool skutecnostvcetevadnychPol = !kriteria.PouzeNenulove;
                        // The note is cleared. The description is rebuilt from the criteria and
                        // also kept in CriteriaPopis.
                        idklad.Poznamka = "";
                        idklad.Popis = kriteria.DejPopisCriteria();
                        idklad.CriteriaPopis = idklad.Popis;
                        // Fills the document with items using the chosen flags and the sort order
                        // picked in the dialog.
                        nactipolozky(idklad, true, doplnitskut, skutecnostvcetevadnychPol, kriteria.RazeniInventury);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Aktualizuje soupis zboží dle nastavených kriteriií.
    /// </summary>
    private void TlacitkoAktualizujSoupis_Clicked(object sender, EventArgs e) {
        InventuraZasob doklad = this.Doklad;
        if (doklad != null) {
            // A document without lines is not refreshed at all; the full listing has to be created
            // first.
            if (doklad.Radky.Any()) { //položky jsou již vytvořeny
                var pok = true;
                if (doklad.SystemovyStav == SystemovyStavInventuryZasobEnum.Inventura_dokončena) {
                    // For a finished stock-taking only Cancel stops here. Both Yes and No set
                    // nothing and go on to the next question.
                    if (SupervisorCore.ShowDialogMessage(string.Concat("Inventura je již dokončena", Environment.NewLine, "Opravdu pokračovat?"), "", AXDialogButtons.YesNoCancel, AXDialogIcons.Warning) == AXDialogResultEnum.Cancel) {
                        pok = false;
                    }
                }
                if (pok == true) {
                    // The stored criteria are turned into text for the question. When no criteria
                    // are stored the result is null and that line is left out.
                    string kriteria = doklad.Criteria?.LegacyToString();
                    string textdotazu = "Aktualizovat soupis položek";
                    if (doklad.SkladInventury != null) {
                        textdotazu += $"{Environment.NewLine}sklad {doklad.SkladInventury}";
                    }
                    if (!string.IsNullOrWhiteSpace(kriteria)) {
                        textdotazu += $"{Environment.NewLine}další kritaria {kriteria}";
                    }
                    // Only Yes goes on to the refresh.
                    if (SupervisorCore.ShowDialogMessage(textdotazu, "",AXDialogButtons.YesNoCancel, AXDialogIcons.Info) != AXDialogResultEnum.Yes) { return; }
                    // The refresh always sorts by code. Its last argument is true, while the
                    // balance refresh passes false.
                    znovunactipolozky2(doklad, true, false, false, RazeniInventuryEnum.Kod, true);
                }
            }
        }
    }

    /// <summary>
    /// Aktuaizace skladové kartotéky bez nastavení kritérií.
    /// </summary>
    private void TlacitkoNactiZustatky_Clicked(object sender, EventArgs e) {
        // The wait window is closed in finally, so it never stays open after an error. Exceptions
        // are shown to the user and not thrown further.
        try {
            SupervisorCore.ShowWaitWindow("načítám aktuální ceny a zůstatky ...");
            InventuraZasob doklad = this.Doklad;
            if (doklad != null) {
                // Unlike the listing refresh, this runs with no question and no check that lines
                // exist.
                znovunactipolozky2(doklad, true, false, false, RazeniInventuryEnum.Kod, false);
            }
        } catch (Exception ee) {
            SupervisorCore.ShowException(ee);
        } finally {
            SupervisorCore.HideWaitForm();
        }
    }
}
