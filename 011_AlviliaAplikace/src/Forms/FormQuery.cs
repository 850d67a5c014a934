/*
 * Provides two query forms. The non-generic FormQuery adds an Obnovit button under a lazily built
 * top page, and a click reloads its data through ReloadData(false). The generic FormQuery<T, D>
 * builds at run time a data source of type D and a grid viewer for records of type T, then hands
 * over to FormData. Once a data space is set, both switch on the JeDatovySklad flag when the
 * provider is an AXMSSqlProvider.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using System;

namespace Alvilia.Aplikace.Forms
{
    public class FormQuery : FormKlasik
    {
        AXMenu _ToolBarHlavniPage = null;
        protected AXMenu ToolBarHlavniPage
        {
            get
            {
                // Created and added to ToolBar on first read only; later reads reuse the cached
                // page.
                if (_ToolBarHlavniPage == null)
                {
                    _ToolBarHlavniPage = new AXMenu(this, "Seznam") { Caption = "Číselník" };
                    ToolBar.Items.Add(_ToolBarHlavniPage);
                }
                return _ToolBarHlavniPage;
            }
        }

        public FormQuery(AXFormTask task = null) : base(task)
        {

        }

        protected override void AfterDataSpaceSet(AXSpace dataSpace)
        {
            base.AfterDataSpaceSet(dataSpace);
            var dl = dataSpace.Session.DataLayer;
            if (dl is AXMSSqlProvider)
                ((AXMSSqlProvider)DataSpace.Session.DataLayer).JeDatovySklad = true;
        }

        AXMenuButton AktualizovatMenuButton;
        public override void GenerujMenu()
        {
            base.GenerujMenu();
            AXMenu m = new AXMenu(this, "Zavrit") { Caption = "Zavřít" };
            ToolBarHlavniPage.Items.Add(m);
            AktualizovatMenuButton = new AXMenuButton(this)
            {
                LargeImage = Supervisor.GetLargeImage(ImageTypeEnum.Refresh),
                SmallImage = Supervisor.GetSmallImage(ImageTypeEnum.Refresh),
                Caption = "Obnovit",
                BeginGroup = true,
                Enabled = true,
                ImageVisibility = AXControl.AXImageVisibilityEnum.Large
            };
            AktualizovatMenuButton.Clicked += AktualizovatMenuButton_Clicked;
            m.Items.Add(AktualizovatMenuButton);
        }

        private void AktualizovatMenuButton_Clicked(object sender, EventArgs e)
        {
            ReloadData(false);
        }
    }

    public class FormQuery<T, D> : FormData where T : DatovyObjekt where D : AXQuerableDataSource<T>
    {
        public FormQuery(AXFormTask task = null) : base(task)
        {

        }

        public override Serializace.TypSerializaceEnum DejRozliseni()
        {
            return Serializace.TypSerializaceEnum.Tabulka;
        }

        /// <summary>
        /// Unlike the non-generic form, this checks the data space's ConnectionProvider rather than
        /// Session.DataLayer.
        /// </summary>
        protected override void AfterDataSpaceSet(AXSpace dataSpace)
        {
            base.AfterDataSpaceSet(dataSpace);
            var dl = dataSpace.ConnectionProvider;
            if (dl is AXMSSqlProvider)
                ((AXMSSqlProvider)DataSpace.ConnectionProvider).JeDatovySklad = true;
        }

        public override void OnRunning(params object[] args)
        {
            // D is created through Activator with the arguments (this, "DataSource"), so D needs a
            // public constructor taking them, and the instance must also derive from
            // AXListDataSource and AXClassInfoDataSource for both casts to succeed.
            Collection = (AXListDataSource)(System.Activator.CreateInstance(typeof(D), this, "DataSource") as D);
            Add(Collection);
            ((AXClassInfoDataSource)Collection).ClassInfo = ClassInfo;
            // The data source and the grid are both added before base.OnRunning, so the base class
            // starts with Collection and Tabulka already in place.
            this.Tabulka = new AXViewerControl(this, "Grid");
            Tabulka.ViewerControlType = AXViewerControlType.Grid;
            this.Add(Tabulka);
            base.OnRunning(args);
        }

        public override bool ZobrazovateToolbarNastaveni => true;

        /// <summary>
        /// Reports T as the data type, the same record type that the data source D is built for.
        /// </summary>
        protected override Type GetDataTypeBase()
        {
            return typeof(T);
        }
    }
}
