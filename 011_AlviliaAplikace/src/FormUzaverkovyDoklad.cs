/*
 * Form for closing accounting documents; it hides the posting button and adds a button that
 * appends a new accounting entry. The button is enabled, and its click acts, only while the
 * document is being created or edited.
 */
using System;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class FormUzaverkovyDoklad : FormDoklad<UzaverkovyUcetniDoklad>
    {
        private AXMenuButton tlacitkoNovyZapis;

        public FormUzaverkovyDoklad(AXFormTask task = null) : base(task)
        {
            ZobrazovatTlacitkoZuctovat = false;
        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();
            tlacitkoNovyZapis = PridejTlacitkoAkce("NovyZapis", tlacitkoNovyZapis_Clicked);
            tlacitkoNovyZapis.ImageName = "Add";
            tlacitkoNovyZapis.Caption = "Nový zápis";
            tlacitkoNovyZapis.ImageVisibility = Torravio.Framework.Application.AXControl.AXImageVisibilityEnum.Any;
        }

        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
            if (tlacitkoNovyZapis != null)
            {
                // Re-evaluated on every menu refresh, so the button follows changes in editing
                // state.
                tlacitkoNovyZapis.Enabled = StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava;
            }
        }

        private void tlacitkoNovyZapis_Clicked(object sender, EventArgs e)
        {
            if (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava)
            {
                if (Doklad != null)
                {
                    var doklad = Doklad;
                    // The new entry takes the highest existing number plus one. Existing 1, 2 and
                    // 5 give 6, and a document without entries gives 1, because the nullable
                    // maximum falls back to 0.
                    var zapis = doklad.UcetniZapisy.Max(x => (int?)x.Zapis) ?? 0;
                    // Created in the document's session so it is saved with the document.
                    var novyZapis = new UcetniZapis(doklad.Session);
                    novyZapis.Zapis = zapis + 1;
                    novyZapis.Radek = 0;
                    doklad.UcetniZapisy.Add(novyZapis);
                }
            }
        }
    }
}
