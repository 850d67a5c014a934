/*
 * Adds an Import submenu to the action group of the general documents list. The submenu holds a
 * single entry that opens the leasing import form.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;

namespace Alvilia.Aplikace
{
    public class FormKnihaObecnychUcetnichDokladu : FormKniha<DokladObecnyDoklad>
    {
        public FormKnihaObecnychUcetnichDokladu(AXFormTask task = null) : base(task)
        {
        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();

            var importMenu = new AXMenu(this, "import");
            importMenu.ImageName = "MoveDown";
            importMenu.Enabled = true;
            importMenu.Caption = "Import";

            var importCSOBMenu = new AXMenuButton(this, "Import leasing ČSOB");
            importCSOBMenu.Enabled = true;
            importCSOBMenu.Caption = "Import leasing ČSOB";
            importCSOBMenu.Clicked += ImportCSOB_Clicked;
            importMenu.Items.Add(importCSOBMenu);

            // The submenu is added after base.GenerujMenu, so it follows the items the base class
            // creates.
            AkceGroup.Items.Add(importMenu);
        }

        private void ImportCSOB_Clicked(object sender, EventArgs e)
        {
            // Each click creates a new import form with no task. Run is called before Show.
            var form = new FormImportLeasingCSOB(null);
            form.Run();
            form.Show();
        }
    }
}
