/*
 * Detail form for an OutlookSchemaSynchronizace that adds an Akce submenu with one button;
 * clicking it writes the Outlook application ID from OutlooklHelper into the focused record.
 * GenerujMenu creates the button and PriAktualizaciMenu then enables or disables it by editing
 * state, so the update step does nothing until the menu has been built.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Karta schématu synchronizace
    /// </summary>
    public class KartaOutlookSchematuSynchronizaceForm : FormKarta<OutlookSchemaSynchronizace>
    {
        /// <summary>
        /// Null until GenerujMenu creates it. It stays null if the first toolbar item is not an
        /// AXMenu, and PriAktualizaciMenu checks for that.
        /// </summary>
        private AXMenuButton IdAplikace;

        public KartaOutlookSchematuSynchronizaceForm(AXFormTask task = null)
            : base(task)
        {
        }

        /// <summary>
        /// Generuje menu
        /// </summary>
        public override void GenerujMenu()
        {
            base.GenerujMenu();
            // Only the first toolbar item is tried; if it is not an AXMenu, neither the Akce menu
            // nor the button is added.
            AXMenu main = ToolBar.Items[0] as AXMenu;
            if(main != null)
            {
                AXMenu menuAkce = new AXMenu(this, "Akce");
                menuAkce.Caption = "Akce";
                main.Items.Add(menuAkce);
                IdAplikace = new AXMenuButton(this);
                IdAplikace.Caption = "Vyhledej ID aplikace MS outlook";
                IdAplikace.ImageName = "FindByID";
                IdAplikace.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
                IdAplikace.Clicked += IdAplikace_Clicked;
                IdAplikace.Enabled = true;
                menuAkce.Items.Add(IdAplikace);

            }
        }

        void IdAplikace_Clicked(object sender, EventArgs e)
        {
            // When OutlooklHelper is null, the ?. yields null, so IDAplikace is set to null
            // instead of the call throwing.
            if (FocusedDataObject != null)
            {
                (FocusedDataObject as SchemaSynchronizace).IDAplikace = OutlookSchemaSynchronizace.OutlooklHelper?.DejIdAplikace();
            }
        }

        /// <summary>
        /// Pri aktualizaci menu
        /// </summary>
        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();

            // Akce
            if (IdAplikace != null)
            {
                // Enabled only in the Zobrazeni or Oprava state; any other StavEditace disables
                // the button.
                IdAplikace.Enabled = StavEditace == TypPraceSDatyEnum.Zobrazeni || StavEditace == TypPraceSDatyEnum.Oprava;

            }
        }
    }
}
