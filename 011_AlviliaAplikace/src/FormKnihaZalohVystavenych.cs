/*
 * Adds an Import menu with two entries to the book of issued advances. Each entry creates its own
 * import form with a null task, calls Run and then Show, and leaves its result to that form.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;
using System.Security.Claims;
using System.Windows.Forms;
using static Alvilia.Aplikace.SupervisorKlasikCore;

namespace Alvilia.Aplikace
{
    public class FormKnihaZalohVystavenych : FormKniha<ZalohaVystavena>
    {
        public FormKnihaZalohVystavenych(AXFormTask task = null) : base(task)
        {
        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();
            // The menu is built after base.GenerujMenu, so the Import entry follows the inherited
            // action items in AkceGroup.
            var menuImport = new AXMenu(this, "import") { Enabled = true, Caption = "Import", ImageName = "MoveDown" };
            var tlacitkoImportASES= new AXMenuButton(this, "ASES") { Enabled = true, Caption = "Import ASES" };
            tlacitkoImportASES.Clicked += ImportASES_Clicked;
            menuImport.Items.Add(tlacitkoImportASES);
            var tlacitkoImportSOLRAVIA = new AXMenuButton(this, "SOLRAVIA") { Enabled = true, Caption = "Import Firczyk" };
            tlacitkoImportSOLRAVIA.Clicked += ImportSolravia_Clicked;
            menuImport.Items.Add(tlacitkoImportSOLRAVIA);
            AkceGroup.Items.Add(menuImport);
        }

        private void ImportSolravia_Clicked(object sender, EventArgs e)
        {
            // Run is called before Show on the new form, so the form is prepared before it is
            // displayed.
            FormImportZalohSolravia z = new FormImportZalohSolravia(null);
            z.Run();
            z.Show();
        }

        private void ImportASES_Clicked(object sender, EventArgs e)
        {
            FormImportZalohASES z = new FormImportZalohASES(null);
            z.Run();
            z.Show();
        }
    }
}
