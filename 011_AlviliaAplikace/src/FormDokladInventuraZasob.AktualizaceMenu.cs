/*
 * Sets the Enabled state of the inventory document's toolbar buttons from the form's editing mode
 * and the document's system state. Base menu handling runs first, then the buttons are set.
 * Buttons that edit the count list need Zalozeni or Oprava mode, and most also need
 * Probíha_fyzická_inventura. Buttons for issue, receipt, splitting and difference inventory need
 * Zobrazeni mode instead. A null button is skipped.
 */
using System.Linq;
using Torravio.Graphics;
using Torravio.Framework.Application;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;
using SkiaSharp;
using DevExpress.XtraEditors.Controls;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public partial class FormDokladInventuraZasob : FormDoklad<InventuraZasob>
{
    public override void PriAktualizaciMenu()
    {
        base.PriAktualizaciMenu();
        SystemovyStavInventuryZasobEnum saveStavSystemovyStav = SystemovyStavInventuryZasobEnum.Vyhodnocení_inventury;

        // When Data is null or not an InventuraZasob, no button is touched and each keeps its
        // previous Enabled value.
        if (Data is InventuraZasob dok)
        {
            saveStavSystemovyStav = dok.SystemovyStav;

            if (TlacitkoNastavSoupis != null)
            {
                TlacitkoNastavSoupis.Enabled = (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava) && saveStavSystemovyStav == SystemovyStavInventuryZasobEnum.Probíha_fyzická_inventura;
            }
            if (TlacitkoAktualizujSoupis != null)
            {
                // Unlike TlacitkoNastavSoupis, this button stays enabled in Vyhodnocení_inventury.
                TlacitkoAktualizujSoupis.Enabled = (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava) && (saveStavSystemovyStav == SystemovyStavInventuryZasobEnum.Probíha_fyzická_inventura || saveStavSystemovyStav == SystemovyStavInventuryZasobEnum.Probíha_fyzická_inventura || saveStavSystemovyStav == SystemovyStavInventuryZasobEnum.Vyhodnocení_inventury);
            }
            if (TlacitkoNactiZMobilu != null)
            {
                // An empty RadkyUzivatele disables the button even in the right mode and state.
                TlacitkoNactiZMobilu.Enabled = (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava) && saveStavSystemovyStav == SystemovyStavInventuryZasobEnum.Probíha_fyzická_inventura && dok.RadkyUzivatele.Any();
            }
            if (TlacitkoNactiZustatky != null)
            {
                TlacitkoNactiZustatky.Enabled = (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava) && (saveStavSystemovyStav == SystemovyStavInventuryZasobEnum.Probíha_fyzická_inventura || saveStavSystemovyStav == SystemovyStavInventuryZasobEnum.Probíha_fyzická_inventura);
            }
            if (TlacitkoVytvorVydejku != null)
            {
                // The issue button needs Probíha_fyzická_inventura as well, while the receipt,
                // split and difference buttons below check only the mode.
                TlacitkoVytvorVydejku.Enabled = StavEditace == TypPraceSDatyEnum.Zobrazeni && saveStavSystemovyStav == SystemovyStavInventuryZasobEnum.Probíha_fyzická_inventura;
            }
            if (TlacitkoVytvorPrijemku != null)
            {
                TlacitkoVytvorPrijemku.Enabled = StavEditace == TypPraceSDatyEnum.Zobrazeni;
            }
            if (TlacitkoRozdelInventuru != null)
            {
                TlacitkoRozdelInventuru.Enabled = StavEditace == TypPraceSDatyEnum.Zobrazeni;
            }
            if (TlacitkoRozdilovaInventura != null)
            {
                TlacitkoRozdilovaInventura.Enabled = StavEditace == TypPraceSDatyEnum.Zobrazeni;
            }
            if (TlacitkoUpravLokace != null)
            {
                // The null-conditional with == true disables the button when SkladInventury is
                // null or MaLokace is false.
                TlacitkoUpravLokace.Enabled = (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava) && saveStavSystemovyStav == SystemovyStavInventuryZasobEnum.Probíha_fyzická_inventura && dok.SkladInventury?.MaLokace == true;
            }
        }
    }
}
