/*
 * Hosts one dashboard control in a FormKlasik window and builds its toolbar. The control is
 * created lazily by the Nastenka getter. Init places it in MainPane, and OnAfterLoaded passes it
 * the form's Parameters. GenerujMenu adds a "Nástěnka" group of command buttons and a "Jiné
 * nástěnky" group to one shared top-level menu page, and every button handler delegates to a
 * method of the same control. Named serializations go to the base class, while a request without a
 * name returns nothing.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System;

namespace Alvilia.Aplikace.Forms
{
    public class FormNastenka : FormKlasik
    {
        /// <summary>
        /// Backing field for Nastenka; it stays null until that property is first read.
        /// </summary>
        AXNastenkaControl _Nastenka = null;

        AXMenu _ToolBarHlavniPage = null;
        /// <summary>
        /// The first read creates the top-level "Číselník" menu and adds it to ToolBar, and later
        /// reads return that same instance, so both groups built in GenerujMenu land on one page.
        /// </summary>
        protected AXMenu ToolBarHlavniPage
        {
            get
            {
                if (_ToolBarHlavniPage == null)
                {
                    _ToolBarHlavniPage = new AXMenu(this, "Seznam") { Caption = "Číselník" };
                    ToolBar.Items.Add(_ToolBarHlavniPage);
                }
                return _ToolBarHlavniPage;
            }
        }

        public FormNastenka(AXFormTask task = null) : base(task)
        {
        }

        /// <summary>
        /// After the base class has handled the new data space, the JeDatovySklad flag is switched
        /// on only when the session's data layer is an AXMSSqlProvider; other providers are left
        /// untouched.
        /// </summary>
        protected override void AfterDataSpaceSet(AXSpace dataSpace)
        {
            base.AfterDataSpaceSet(dataSpace);
            var dl = dataSpace.Session.DataLayer;
            if (dl is AXMSSqlProvider)
                ((AXMSSqlProvider)DataSpace.Session.DataLayer).JeDatovySklad = true;
        }

        /// <summary>
        /// A null name yields no serialization at all instead of falling through to the base
        /// lookup, so only named requests, with or without a variant, reach base.DejSerializaci.
        /// </summary>
        protected override Serializace DejSerializaci(string nazev = null, string varianta = null)
        {
            if (nazev == null)
                return null;
            return base.DejSerializaci(nazev, varianta);
        }

        /// <summary>
        /// Created on first read with the id "nastenka" and made visible; Init, OnAfterLoaded and
        /// the click handlers all go through this getter, so they share a single control instance.
        /// </summary>
        public AXNastenkaControl Nastenka
        {
            get
            {
                if (_Nastenka == null)
                {
                    _Nastenka = new AXNastenkaControl(this, "nastenka") { Visible = true };
                }
                return _Nastenka;
            }
        }

        protected override void Init()
        {
            base.Init();
            // The dashboard joins MainPane only after base.Init has run.
            MainPane.Add(Nastenka);
        }

        AXMenuButton AktualizovatMenuButton;
        AXMenuButton RefreshDataSourceMenuButton;
        AXMenuButton DesignerMenuButton;
        AXMenuButton ParametryMenuButton;
        AXMenuButton TiskMenuButton;
        AXMenuButton ExportMenuButton;
        /// <summary>
        /// Each button has its Clicked handler wired before it is added to the group; BeginGroup =
        /// true on Parametry and on the designer button starts a new visual group within
        /// "Nástěnka".
        /// </summary>
        public override void GenerujMenu()
        {
            base.GenerujMenu();
            var m = new AXMenu(this, "nastenka") { Caption = "Nástěnka" };
            ToolBarHlavniPage.Items.Add(m);
            AktualizovatMenuButton = new AXMenuButton(this)
            {
                ImageName = "Refresh",
                Caption = "Obnovit",
                Enabled = true,
                ImageVisibility = AXControl.AXImageVisibilityEnum.Large
            };
            AktualizovatMenuButton.Clicked += AktualizovatMenuButton_Clicked;
            m.Items.Add(AktualizovatMenuButton);
            RefreshDataSourceMenuButton = new AXMenuButton(this)
            {
                ImageName = "Refresh",
                Caption = "Refresh zdroje dat",
                Enabled = true,
                ImageVisibility = AXControl.AXImageVisibilityEnum.Large
            };
            RefreshDataSourceMenuButton.Clicked += RefreshDataSourceMenuButton_Clicked;
            m.Items.Add(RefreshDataSourceMenuButton);
            ParametryMenuButton = new AXMenuButton(this)
            {
                ImageName = "Parameters",
                Caption = "Parametry",
                Enabled = true,
                BeginGroup = true,
                ImageVisibility = AXControl.AXImageVisibilityEnum.Large
            };
            ParametryMenuButton.Clicked += ParametryMenuButton_Clicked;
            m.Items.Add(ParametryMenuButton);
            TiskMenuButton = new AXMenuButton(this)
            {
                ImageName = "Print",
                Caption = "Tisknout",
                Enabled = true,
                BeginGroup = false,
                ImageVisibility = AXControl.AXImageVisibilityEnum.Small
            };
            TiskMenuButton.Clicked += TiskMenuButton_Clicked;
            m.Items.Add(TiskMenuButton);
            ExportMenuButton = new AXMenuButton(this)
            {
                ImageName = "Export",
                Caption = "Exportovat",
                Enabled = true,
                BeginGroup = false,
                ImageVisibility = AXControl.AXImageVisibilityEnum.Small
            };
            ExportMenuButton.Clicked += ExportMenuButton_Clicked;
            m.Items.Add(ExportMenuButton);

            // The designer button exists only when the logged-in user's role has PravoSpravce;
            // otherwise DesignerMenuButton stays null and no designer entry appears.
            if (Role.RolePrihlasenehouzivatele.PravoSpravce)
            {
                DesignerMenuButton = new AXMenuButton(this)
                {
                    ImageName = "Design",
                    Caption = "Upravit nástěnku",
                    Enabled = true,
                    BeginGroup = true,
                    ImageVisibility = AXControl.AXImageVisibilityEnum.Large
                };
                DesignerMenuButton.Clicked += DesignerMenuButton_Clicked;
                m.Items.Add(DesignerMenuButton);
            }
            // A second group, "Jiné nástěnky", is created on the same page and handed to
            // PridatTlacitkaSerializaci to fill.
            var ms = new AXMenu(this, "serializace") { Caption = "Jiné nástěnky" };
            ToolBarHlavniPage.Items.Add(ms);
            PridatTlacitkaSerializaci(ms);
        }

        protected override void OnAfterLoaded(object sender, EventArgs e)
        {
            base.OnAfterLoaded(sender, e);
            // Parameters reach the dashboard only once the form has loaded; reading Nastenka here
            // also creates the control if nothing has created it yet.
            Nastenka.Pars = Parameters;
        }

        private void ExportMenuButton_Clicked(object sender, EventArgs e)
        {
            var n = Nastenka;
        }

        private void TiskMenuButton_Clicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Parametry opens the control's parameter view through ZobrazParametry, and the designer
        /// button below calls ZobrazDesigner.
        /// </summary>
        private void ParametryMenuButton_Clicked(object sender, EventArgs e)
        {
            if (Nastenka != null)
                Nastenka.ZobrazParametry();
        }

        private void DesignerMenuButton_Clicked(object sender, EventArgs e)
        {
            if (Nastenka != null)
                Nastenka.ZobrazDesigner();
        }

        /// <summary>
        /// Obnovit refreshes the dashboard through AktualizujNastenku, while the next handler
        /// instead calls AktualizujZdrojDat to refresh the data source.
        /// </summary>
        private void AktualizovatMenuButton_Clicked(object sender, EventArgs e)
        {
            if (Nastenka != null)
                Nastenka.AktualizujNastenku();
        }

        private void RefreshDataSourceMenuButton_Clicked(object sender, EventArgs e)
        {
            if (Nastenka != null)
                Nastenka.AktualizujZdrojDat();
        }

    }
}
