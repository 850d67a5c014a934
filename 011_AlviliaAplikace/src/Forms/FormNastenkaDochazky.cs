/*
 * Builds the toolbar of a dashboard-style form whose buttons do no work of their own but raise
 * events for an owner to handle. GenerujMenu puts an "Editace" group on a lazily made top page.
 * The Obnovit button raises Refreshdata, and every other button raises MenuItemClicked with the
 * button itself as sender. Most of those buttons carry in Tag a task that Supervisor looks up by
 * name for one record type, so a subscriber can take the task from the sender. The top page is
 * only created once IsLoaded is true, so GenerujMenu needs to run after loading.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System;

namespace Alvilia.Aplikace.Forms
{
    public class FormNastenkaDochazky : FormKlasik
    {

        AXMenu _ToolBarHlavniPage = null;
        protected AXMenu ToolBarHlavniPage
        {
            get
            {
                // While IsLoaded is false nothing is created and the getter returns null; the
                // first read after loading creates the "Nástěnka" page, adds it to ToolBar and
                // caches it for later reads.
                if (_ToolBarHlavniPage == null && IsLoaded)
                {
                    _ToolBarHlavniPage = new AXMenu(this, "Seznam") { Caption = "Nástěnka" };
                    ToolBar.Items.Add(_ToolBarHlavniPage);
                }
                return _ToolBarHlavniPage;
            }
        }

        public FormNastenkaDochazky(AXFormTask task = null) : base(task)
        {

        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();
            AXMenu a = new AXMenu(this, "Editace") { Caption = "Editace" };
            // This read of ToolBarHlavniPage needs IsLoaded to be true, otherwise Items would be
            // read on a null menu.
            ToolBarHlavniPage.Items.Add(a);

            AXMenuButton ObnovitMenuButton = new AXMenuButton(this)
            {
                ImageName = "Refresh",
                Caption = "Obnovit",
                BeginGroup = true,
                Enabled = true,
                ImageVisibility = AXControl.AXImageVisibilityEnum.Large
            };
            // Obnovit does not reload anything in this form; its handler only raises Refreshdata,
            // leaving the reload to whoever subscribes.
            ObnovitMenuButton.Clicked += AktualizovatMenuButton_Clicked;
            a.Items.Add(ObnovitMenuButton);

            //Rezervace
            AXMenuButton RezervaceMenuButton = new AXMenuButton(this)
            {
                ImageName = "outlook%20inspired/driving",
                Caption = "Rezervace aut",
                Tag = Supervisor.GetTaskByName(AutomatickaUloha.DejJmenoAutomatickeUlohy(TypUlohyEnum.Kniha, typeof(Rezervace))),
                BeginGroup = true,
                Enabled = true,
                ImageVisibility = AXControl.AXImageVisibilityEnum.Large
            };
            // The Tag holds the task Supervisor returns for the name that AutomatickaUloha builds
            // from TypUlohyEnum.Kniha and the Rezervace type; the Zakázky, Nabídky, Objednávky and
            // Dodací listy buttons follow the same pattern, each with its own record type.
            RezervaceMenuButton.Clicked += Menu_Clicked;
            a.Items.Add(RezervaceMenuButton);

            // Zakázky
            AXMenuButton ZakazkyMenuButton = new AXMenuButton(this)
            {
                ImageName = "icon%20builder/business_briefcase",
                Caption = "Zakázky",
                BeginGroup = true,
                Tag = Supervisor.GetTaskByName(AutomatickaUloha.DejJmenoAutomatickeUlohy(TypUlohyEnum.Kniha, typeof(ObchodniZakazka))),
                Enabled = true,
                ImageVisibility = AXControl.AXImageVisibilityEnum.Large
            };
            ZakazkyMenuButton.Clicked += Menu_Clicked;
            a.Items.Add(ZakazkyMenuButton);


            //Nabídky
            AXMenuButton NabidkyMenuButton = new AXMenuButton(this)
            {
                Caption = "Nabídky",
                BeginGroup = true,
                Tag = Supervisor.GetTaskByName(AutomatickaUloha.DejJmenoAutomatickeUlohy(TypUlohyEnum.Kniha, typeof(Nabidka))),
                Enabled = true,
                ImageVisibility = AXControl.AXImageVisibilityEnum.Small
            };
            NabidkyMenuButton.Clicked += Menu_Clicked;
            a.Items.Add(NabidkyMenuButton);

            //Objednávky
            AXMenuButton ObjednavkyMenuButton = new AXMenuButton(this)
            {
                Caption = "Objednávky",
                Tag = Supervisor.GetTaskByName(AutomatickaUloha.DejJmenoAutomatickeUlohy(TypUlohyEnum.Kniha, typeof(ObjednavkaVystavena))),
                Enabled = true,
                ImageVisibility = AXControl.AXImageVisibilityEnum.Small
            };
            ObjednavkyMenuButton.Clicked += Menu_Clicked;
            a.Items.Add(ObjednavkyMenuButton);

            //Dodací listy
            AXMenuButton DodaciListyMenuButton = new AXMenuButton(this)
            {
                Caption = "Dodací listy",
                Tag = Supervisor.GetTaskByName(AutomatickaUloha.DejJmenoAutomatickeUlohy(TypUlohyEnum.Kniha, typeof(DodaciList))),
                Enabled = true,
                ImageVisibility = AXControl.AXImageVisibilityEnum.Small
            };
            DodaciListyMenuButton.Clicked += Menu_Clicked;
            a.Items.Add(DodaciListyMenuButton);

            // The Výkaz za střediska button is added only for administrators and, unlike the
            // buttons above, is given no Tag, so subscribers can only tell it apart by the sender
            // itself.
            if (Role.RolePrihlasenehouzivatele.JeAdministrator)
            {
                AXMenuButton VykazZaStrediskaMenuButton = new AXMenuButton(this)
                {
                    Caption = "Výkaz za střediska",
                    ImageName = "spreadsheet/subtotal",
                    BeginGroup = true,
                    Enabled = true,
                    ImageVisibility = AXControl.AXImageVisibilityEnum.Large
                };
                VykazZaStrediskaMenuButton.Clicked += Menu_Clicked;
                a.Items.Add(VykazZaStrediskaMenuButton);

            }


        }

        /// <summary>
        /// Passes the clicked button through as sender so MenuItemClicked handlers can read its Tag
        /// or Caption; when nothing is subscribed the click has no effect.
        /// </summary>
        private void Menu_Clicked(object sender, EventArgs e)
        {
            MenuItemClicked?.Invoke(sender, e);
        }

        public string SelectedTab { get; set; }

        public event EventHandler MenuItemClicked;

        /// <summary>
        /// Raises Refreshdata with this form as sender and EventArgs.Empty.
        /// </summary>
        private void AktualizovatMenuButton_Clicked(object sender, EventArgs e)
        {
            Refreshdata?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler Refreshdata;
    }
}
