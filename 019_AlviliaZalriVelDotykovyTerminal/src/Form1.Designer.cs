using System.ComponentModel;
using Alvilia.ZalriVel.DotykovyTerminal.Properties;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    public partial class Form1 : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            DevExpress.XtraEditors.TileItemElement tileItemElement1 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement2 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement3 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement4 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement32 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement33 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement34 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement61 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement62 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement63 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement64 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement65 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraBars.Docking2010.WindowsUIButtonImageOptions windowsUIButtonImageOptions2 = new DevExpress.XtraBars.Docking2010.WindowsUIButtonImageOptions();
            DevExpress.XtraEditors.TileItemElement tileItemElement85 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement86 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement139 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement140 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement141 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement142 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement145 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement150 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement151 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement143 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement144 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement152 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement153 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement154 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraBars.Docking2010.WindowsUIButtonImageOptions windowsUIButtonImageOptions3 = new DevExpress.XtraBars.Docking2010.WindowsUIButtonImageOptions();
            DevExpress.XtraEditors.TileItemElement tileItemElement155 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraBars.Docking2010.WindowsUIButtonImageOptions windowsUIButtonImageOptions4 = new DevExpress.XtraBars.Docking2010.WindowsUIButtonImageOptions();
            DevExpress.XtraBars.Docking2010.WindowsUIButtonImageOptions windowsUIButtonImageOptions5 = new DevExpress.XtraBars.Docking2010.WindowsUIButtonImageOptions();
            DevExpress.XtraEditors.TileItemElement tileItemElement156 = new DevExpress.XtraEditors.TileItemElement();
            DevExpress.XtraEditors.TileItemElement tileItemElement157 = new DevExpress.XtraEditors.TileItemElement();
            this.documentManager1 = new DevExpress.XtraBars.Docking2010.DocumentManager(this.components);
            this.UI = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.WindowsUIView(this.components);
            this.zakazkacont = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.PageGroup(this.components);
            this.hlavickaDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.zakazkovyListDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.pneumatikyDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.dokonceniZLDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.tileContainer3 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.TileContainer(this.components);
            this.TabulkaSKlavesnicicsTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.zakazkycont = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.PageGroup(this.components);
            this.otevreneZakazkyDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.otevreneDnesniZakazkyDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.otevreneZitrejsiZakazkyDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.zakazkyDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.NovaZakazkaTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.tileContainer2 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.TileContainer(this.components);
            this.OsobniTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.NakladniTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.ZachrankaTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.SkanskaTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.tileSklad = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.pohybycont = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.PageGroup(this.components);
            this.prijemkyKosterDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.prijemkyPNEUDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.vydejPrevodDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.vydejkyVseDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.novaKostraTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.prijemkostryCont = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Page(this.components);
            this.PrijemKostryDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.produktyKategorieDokument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.vydejTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.tileVyroba = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.katalogTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.produktycont = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Page(this.components);
            this.katalogDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.katalogcont = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.TileContainer(this.components);
            this.p1 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.produktyKategoriecont = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Page(this.components);
            this.p2 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.p7 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.p9 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.p6 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.p5 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.p3 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.p4 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.p8 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.pall = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.pjine = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.jinapracecont = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Page(this.components);
            this.jinyProduktDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.p10 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.p11 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.p12 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.nastaveniTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.document5 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.page1 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Page(this.components);
            this.flyout1 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Flyout(this.components);
            this.produktypage = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Page(this.components);
            this.produktyKategorieDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.flyout2 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Flyout(this.components);
            this.numberInputDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.flyout3 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Flyout(this.components);
            this.uzivateleDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.produktcont = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Page(this.components);
            this.kartaProduktuDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.tileContainerDokonceni = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.TileContainer(this.components);
            this.tileBezPlatby = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.tilePlatbaHotove = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.tilePlatbaKartou = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.tileContainerTisk = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.TileContainer(this.components);
            this.t1 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.t2 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.tileContainerUzivatele = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.TileContainer(this.components);
            this.u1 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.u2 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.u3 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.u4 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.u5 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.u6 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.u7 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.u8 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.u9 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.flyout4 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Flyout(this.components);
            this.page2 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Page(this.components);
            this.nastaveniDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.page3 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Page(this.components);
            this.adresarDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.flyout5 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Flyout(this.components);
            this.balickyDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.hledacekKosterCont = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.PageGroup(this.components);
            this.katalogKEXDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.dezenyPage = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Page(this.components);
            this.dezenyDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.zakazkoveListyDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.prijemVydejZLDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.hlavickaZakazkovehoListuDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.klavesniceDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.tabulkaSKlavesniciDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.document4 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.documentKatalogCely = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.dokoncitDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.kostryDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.pohybyDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.vydejkyDocument = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document(this.components);
            this.OtevreneZakazkyTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.ZakazkyTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.JinyProduktTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.ProduktyKategorieTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.OtevreneDnesniZakazkyTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.tile5 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.UzivateleTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.DokoncitTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.OtevreneZitrejsiZakazkyTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.AdresarTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.BalickyTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.tile12 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.tile13 = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.PrijemkyKosterTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.PrijemKostryTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.PrijemkyPNEUTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.DezenyTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.KostryTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.VydejPrevodTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.PohybyTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.VydejkyTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.katalogKEXTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.VydejkyVseTile = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Tile(this.components);
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            this.dockManager1 = new DevExpress.XtraBars.Docking.DockManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.documentManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UI)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.zakazkacont)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.hlavickaDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.zakazkovyListDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pneumatikyDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dokonceniZLDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tileContainer3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TabulkaSKlavesnicicsTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.zakazkycont)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.otevreneZakazkyDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.otevreneDnesniZakazkyDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.otevreneZitrejsiZakazkyDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.zakazkyDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NovaZakazkaTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tileContainer2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OsobniTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NakladniTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ZachrankaTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SkanskaTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tileSklad)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pohybycont)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.prijemkyKosterDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.prijemkyPNEUDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vydejPrevodDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vydejkyVseDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.novaKostraTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.prijemkostryCont)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PrijemKostryDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.produktyKategorieDokument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vydejTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tileVyroba)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.katalogTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.produktycont)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.katalogDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.katalogcont)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.p1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.produktyKategoriecont)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.p2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.p7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.p9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.p6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.p5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.p3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.p4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.p8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pall)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pjine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.jinapracecont)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.jinyProduktDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.p10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.p11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.p12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nastaveniTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.document5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.page1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.flyout1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.produktypage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.produktyKategorieDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.flyout2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numberInputDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.flyout3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uzivateleDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.produktcont)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.kartaProduktuDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tileContainerDokonceni)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tileBezPlatby)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tilePlatbaHotove)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tilePlatbaKartou)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tileContainerTisk)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.t1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.t2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tileContainerUzivatele)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.u1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.u2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.u3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.u4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.u5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.u6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.u7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.u8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.u9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.flyout4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.page2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nastaveniDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.page3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.adresarDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.flyout5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.balickyDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.hledacekKosterCont)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.katalogKEXDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dezenyPage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dezenyDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.zakazkoveListyDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.prijemVydejZLDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.hlavickaZakazkovehoListuDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.klavesniceDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabulkaSKlavesniciDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.document4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.documentKatalogCely)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dokoncitDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.kostryDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pohybyDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vydejkyDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OtevreneZakazkyTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ZakazkyTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.JinyProduktTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ProduktyKategorieTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OtevreneDnesniZakazkyTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tile5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UzivateleTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DokoncitTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OtevreneZitrejsiZakazkyTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AdresarTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BalickyTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tile12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tile13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PrijemkyKosterTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PrijemKostryTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PrijemkyPNEUTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DezenyTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.KostryTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.VydejPrevodTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PohybyTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.VydejkyTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.katalogKEXTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.VydejkyVseTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // documentManager1
            // 
            this.documentManager1.ContainerControl = this;
            this.documentManager1.View = this.UI;
            this.documentManager1.ViewCollection.AddRange(new DevExpress.XtraBars.Docking2010.Views.BaseView[] {
            this.UI});
            this.documentManager1.DocumentActivate += new DevExpress.XtraBars.Docking2010.Views.DocumentEventHandler(this.documentManager1_DocumentActivate);
            this.documentManager1.ViewChanging += new DevExpress.XtraBars.Docking2010.ViewEventHandler(this.documentManager1_ViewChanging);
            // 
            // UI
            // 
            this.UI.AllowCaptionDragMove = DevExpress.Utils.DefaultBoolean.False;
            this.UI.Caption = "Dotykový terminál TORRAVIO ERP";
            this.UI.ContentContainers.AddRange(new DevExpress.XtraBars.Docking2010.Views.WindowsUI.IContentContainer[] {
            this.zakazkacont,
            this.page1,
            this.tileContainer2,
            this.produktycont,
            this.zakazkycont,
            this.flyout1,
            this.tileContainer3,
            this.katalogcont,
            this.produktypage,
            this.flyout2,
            this.produktyKategoriecont,
            this.jinapracecont,
            this.flyout3,
            this.produktcont,
            this.tileContainerDokonceni,
            this.tileContainerTisk,
            this.tileContainerUzivatele,
            this.flyout4,
            this.page2,
            this.page3,
            this.flyout5,
            this.prijemkostryCont,
            this.pohybycont,
            this.hledacekKosterCont,
            this.dezenyPage});
            this.UI.Documents.AddRange(new DevExpress.XtraBars.Docking2010.Views.BaseDocument[] {
            this.zakazkovyListDocument,
            this.zakazkoveListyDocument,
            this.prijemVydejZLDocument,
            this.dokonceniZLDocument,
            this.hlavickaZakazkovehoListuDocument,
            this.zakazkyDocument,
            this.katalogDocument,
            this.klavesniceDocument,
            this.tabulkaSKlavesniciDocument,
            this.hlavickaDocument,
            this.pneumatikyDocument,
            this.numberInputDocument,
            this.otevreneZakazkyDocument,
            this.produktyKategorieDokument,
            this.document4,
            this.jinyProduktDocument,
            this.produktyKategorieDocument,
            this.uzivateleDocument,
            this.otevreneDnesniZakazkyDocument,
            this.kartaProduktuDocument,
            this.document5,
            this.documentKatalogCely,
            this.dokoncitDocument,
            this.otevreneZitrejsiZakazkyDocument,
            this.nastaveniDocument,
            this.adresarDocument,
            this.balickyDocument,
            this.prijemkyKosterDocument,
            this.PrijemKostryDocument,
            this.prijemkyPNEUDocument,
            this.dezenyDocument,
            this.kostryDocument,
            this.vydejPrevodDocument,
            this.pohybyDocument,
            this.vydejkyDocument,
            this.katalogKEXDocument,
            this.vydejkyVseDocument});
            this.UI.FlyoutProperties.AppearanceButtons.BackColor = System.Drawing.Color.Black;
            this.UI.FlyoutProperties.AppearanceButtons.ForeColor = System.Drawing.Color.White;
            this.UI.FlyoutProperties.AppearanceButtons.Options.UseBackColor = true;
            this.UI.FlyoutProperties.AppearanceButtons.Options.UseForeColor = true;
            this.UI.TileContainerProperties.AllowDrag = false;
            this.UI.TileContainerProperties.AllowDragTilesBetweenGroups = false;
            this.UI.TileContainerProperties.IndentBetweenItems = 10;
            this.UI.TileContainerProperties.ItemCheckMode = DevExpress.XtraEditors.TileItemCheckMode.None;
            this.UI.TileProperties.AllowCheck = false;
            this.UI.Tiles.AddRange(new DevExpress.XtraBars.Docking2010.Views.WindowsUI.BaseTile[] {
            this.NovaZakazkaTile,
            this.OsobniTile,
            this.NakladniTile,
            this.TabulkaSKlavesnicicsTile,
            this.ZachrankaTile,
            this.SkanskaTile,
            this.p1,
            this.p2,
            this.p3,
            this.p4,
            this.p5,
            this.p6,
            this.p7,
            this.p8,
            this.p9,
            this.OtevreneZakazkyTile,
            this.novaKostraTile,
            this.ZakazkyTile,
            this.JinyProduktTile,
            this.ProduktyKategorieTile,
            this.pall,
            this.pjine,
            this.p10,
            this.p11,
            this.p12,
            this.OtevreneDnesniZakazkyTile,
            this.tile5,
            this.tileBezPlatby,
            this.tilePlatbaHotove,
            this.tilePlatbaKartou,
            this.t1,
            this.t2,
            this.UzivateleTile,
            this.katalogTile,
            this.nastaveniTile,
            this.vydejTile,
            this.u1,
            this.u2,
            this.u3,
            this.u4,
            this.u5,
            this.u6,
            this.u7,
            this.u8,
            this.u9,
            this.DokoncitTile,
            this.OtevreneZitrejsiZakazkyTile,
            this.AdresarTile,
            this.BalickyTile,
            this.tileVyroba,
            this.tile12,
            this.tile13,
            this.tileSklad,
            this.PrijemkyKosterTile,
            this.PrijemKostryTile,
            this.PrijemkyPNEUTile,
            this.DezenyTile,
            this.KostryTile,
            this.VydejPrevodTile,
            this.PohybyTile,
            this.VydejkyTile,
            this.katalogKEXTile,
            this.VydejkyVseTile});
            this.UI.UseLoadingIndicator = DevExpress.Utils.DefaultBoolean.False;
            this.UI.UseSnappingEmulation = DevExpress.Utils.DefaultBoolean.False;
            this.UI.UseSplashScreen = DevExpress.Utils.DefaultBoolean.False;
            this.UI.UseTransitionAnimation = DevExpress.Utils.DefaultBoolean.False;
            this.UI.ContentContainerActivated += new DevExpress.XtraBars.Docking2010.Views.WindowsUI.ContentContainerEventHandler(this.windowsUIView1_ContentContainerActivated);
            this.UI.ContentContainerDeactivated += new DevExpress.XtraBars.Docking2010.Views.WindowsUI.ContentContainerEventHandler(this.windowsUIView1_ContentContainerDeactivated);
            this.UI.NavigationBarsShowing += new DevExpress.XtraBars.Docking2010.Views.WindowsUI.NavigationBarsCancelEventHandler(this.UI_NavigationBarsShowing);
            this.UI.BackButtonClick += new DevExpress.XtraBars.Docking2010.Views.WindowsUI.BackButtonClickEventHandler(this.windowsUIView1_BackButtonClick);
            this.UI.ContentContainerActionCustomization += new DevExpress.XtraBars.Docking2010.Views.WindowsUI.ContentContainerActionCustomizationEventHandler(this.UI_ContentContainerActionCustomization);
            this.UI.CustomDrawBackButton += new DevExpress.XtraBars.Docking2010.Views.WindowsUI.CustomDrawBackButtonEventHandler(this.windowsUIView1_CustomDrawBackButton);
            this.UI.NavigatedTo += new DevExpress.XtraBars.Docking2010.Views.WindowsUI.NavigationEventHandler(this.windowsUIView1_NavigatedTo);
            this.UI.NavigatedFrom += new DevExpress.XtraBars.Docking2010.Views.WindowsUI.NavigationEventHandler(this.windowsUIView1_NavigatedFrom);
            this.UI.FlyoutHidden += new DevExpress.XtraBars.Docking2010.Views.WindowsUI.FlyoutResultEventHandler(this.windowsUIView1_FlyoutHidden);
            this.UI.DocumentDeactivated += new DevExpress.XtraBars.Docking2010.Views.DocumentEventHandler(this.windowsUIView1_DocumentDeactivated);
            // 
            // zakazkacont
            // 
            this.zakazkacont.Caption = "Z17-0001";
            this.zakazkacont.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("zakazkacont.ImageOptions.Image")));
            this.zakazkacont.Items.AddRange(new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document[] {
            this.hlavickaDocument,
            this.zakazkovyListDocument,
            this.pneumatikyDocument,
            this.dokonceniZLDocument});
            this.zakazkacont.Name = "zakazkacont";
            this.zakazkacont.Parent = this.tileContainer3;
            this.zakazkacont.Properties.SwitchDocumentAnimationMode = DevExpress.XtraBars.Docking2010.Customization.TransitionAnimation.Push;
            // 
            // hlavickaDocument
            // 
            this.hlavickaDocument.Caption = "Hlavička";
            this.hlavickaDocument.ControlName = "Hlavicka";
            this.hlavickaDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.Hlavicka";
            // 
            // zakazkovyListDocument
            // 
            this.zakazkovyListDocument.Caption = "Práce";
            this.zakazkovyListDocument.ControlName = "ZakazkovyList";
            this.zakazkovyListDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.ZakazkovyList";
            // 
            // pneumatikyDocument
            // 
            this.pneumatikyDocument.Caption = "Shrnutí ceny";
            this.pneumatikyDocument.ControlName = "Pneumatiky";
            this.pneumatikyDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.Pneumatiky";
            // 
            // dokonceniZLDocument
            // 
            this.dokonceniZLDocument.Caption = "Dokončení";
            this.dokonceniZLDocument.ControlName = "DokonceniZL";
            this.dokonceniZLDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.DokonceniZL";
            // 
            // tileContainer3
            // 
            this.tileContainer3.Items.AddRange(new DevExpress.XtraBars.Docking2010.Views.WindowsUI.BaseTile[] {
            this.TabulkaSKlavesnicicsTile,
            this.NovaZakazkaTile,
            this.tileSklad,
            this.novaKostraTile,
            this.vydejTile,
            this.tileVyroba,
            this.katalogTile,
            this.nastaveniTile});
            this.tileContainer3.Name = "tileContainer3";
            this.tileContainer3.Properties.IndentBetweenGroups = 30;
            this.tileContainer3.Properties.IndentBetweenItems = 10;
            this.tileContainer3.Properties.VerticalContentAlignment = DevExpress.Utils.VertAlignment.Center;
            // 
            // TabulkaSKlavesnicicsTile
            // 
            this.TabulkaSKlavesnicicsTile.ActivationTarget = this.zakazkycont;
            this.TabulkaSKlavesnicicsTile.Appearances.Normal.BackColor = System.Drawing.Color.Blue;
            this.TabulkaSKlavesnicicsTile.Appearances.Normal.Options.UseBackColor = true;
            tileItemElement1.Appearance.Hovered.Font = new System.Drawing.Font("Segoe UI", 21F);
            tileItemElement1.Appearance.Hovered.Options.UseFont = true;
            tileItemElement1.Appearance.Normal.FontSizeDelta = 14;
            tileItemElement1.Appearance.Normal.Options.UseFont = true;
            tileItemElement1.Appearance.Selected.Font = new System.Drawing.Font("Segoe UI", 21F);
            tileItemElement1.Appearance.Selected.Options.UseFont = true;
            tileItemElement1.ImageOptions.Image = global::Alvilia.ZalriVel.DotykovyTerminal.Properties.Resources.cnc_machine_128;
            tileItemElement1.ImageOptions.ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.BottomLeft;
            tileItemElement1.ImageOptions.ImageSize = new System.Drawing.Size(128, 128);
            tileItemElement1.ImageOptions.ImageToTextIndent = 12;
            tileItemElement1.Text = "ZAKÁZKY";
            tileItemElement1.TextLocation = new System.Drawing.Point(6, 4);
            tileItemElement2.Appearance.Hovered.Font = new System.Drawing.Font("Segoe UI", 13.5F);
            tileItemElement2.Appearance.Hovered.Options.UseFont = true;
            tileItemElement2.Appearance.Hovered.Options.UseTextOptions = true;
            tileItemElement2.Appearance.Hovered.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement2.Appearance.Hovered.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            tileItemElement2.Appearance.Normal.FontSizeDelta = 4;
            tileItemElement2.Appearance.Normal.Options.UseFont = true;
            tileItemElement2.Appearance.Normal.Options.UseTextOptions = true;
            tileItemElement2.Appearance.Normal.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement2.Appearance.Normal.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            tileItemElement2.Appearance.Selected.Font = new System.Drawing.Font("Segoe UI", 13.5F);
            tileItemElement2.Appearance.Selected.Options.UseFont = true;
            tileItemElement2.Appearance.Selected.Options.UseTextOptions = true;
            tileItemElement2.Appearance.Selected.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement2.Appearance.Selected.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            tileItemElement2.ImageOptions.ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.Manual;
            tileItemElement2.ImageOptions.ImageLocation = new System.Drawing.Point(6, 4);
            tileItemElement2.MaxWidth = 240;
            tileItemElement2.Text = "OSTRAVA";
            tileItemElement2.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.BottomRight;
            this.TabulkaSKlavesnicicsTile.Elements.Add(tileItemElement1);
            this.TabulkaSKlavesnicicsTile.Elements.Add(tileItemElement2);
            this.TabulkaSKlavesnicicsTile.Name = "TabulkaSKlavesnicicsTile";
            this.TabulkaSKlavesnicicsTile.Properties.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.TabulkaSKlavesnicicsTile.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Large;
            // 
            // zakazkycont
            // 
            this.zakazkycont.Buttons.AddRange(new DevExpress.XtraEditors.ButtonPanel.IBaseButton[] {
            new DevExpress.XtraBars.Docking2010.WindowsUIButton()});
            this.zakazkycont.Caption = "Zakázkové listy";
            this.zakazkycont.Items.AddRange(new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document[] {
            this.otevreneZakazkyDocument,
            this.otevreneDnesniZakazkyDocument,
            this.otevreneZitrejsiZakazkyDocument,
            this.zakazkyDocument});
            this.zakazkycont.Name = "zakazkycont";
            this.zakazkycont.Parent = this.tileContainer3;
            this.zakazkycont.Properties.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.zakazkycont.Properties.ShowCaption = DevExpress.Utils.DefaultBoolean.True;
            this.zakazkycont.Properties.ShowPageHeaders = DevExpress.Utils.DefaultBoolean.True;
            this.zakazkycont.Properties.SwitchDocumentAnimationMode = DevExpress.XtraBars.Docking2010.Customization.TransitionAnimation.Push;
            // 
            // otevreneZakazkyDocument
            // 
            this.otevreneZakazkyDocument.Caption = "RUČKA";
            this.otevreneZakazkyDocument.ControlName = "OtevreneZakazky";
            this.otevreneZakazkyDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.OtevreneZakazky";
            // 
            // otevreneDnesniZakazkyDocument
            // 
            this.otevreneDnesniZakazkyDocument.Caption = "DNES";
            this.otevreneDnesniZakazkyDocument.ControlName = "OtevreneDnesniZakazky";
            this.otevreneDnesniZakazkyDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.OtevreneDnesniZakazky";
            // 
            // otevreneZitrejsiZakazkyDocument
            // 
            this.otevreneZitrejsiZakazkyDocument.Caption = "ZÍTRA";
            this.otevreneZitrejsiZakazkyDocument.ControlName = "OtevreneZitrejsiZakazky";
            this.otevreneZitrejsiZakazkyDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.OtevreneZitrejsiZakazky";
            // 
            // zakazkyDocument
            // 
            this.zakazkyDocument.Caption = "Všechny";
            this.zakazkyDocument.ControlName = "TabulkaSKlavesnicics";
            this.zakazkyDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.TabulkaSKlavesnicics";
            // 
            // NovaZakazkaTile
            // 
            this.NovaZakazkaTile.ActivationTarget = this.tileContainer2;
            this.NovaZakazkaTile.Document = this.zakazkovyListDocument;
            tileItemElement3.Appearance.Hovered.Font = new System.Drawing.Font("Segoe UI Light", 25.5F);
            tileItemElement3.Appearance.Hovered.Options.UseFont = true;
            tileItemElement3.Appearance.Hovered.Options.UseTextOptions = true;
            tileItemElement3.Appearance.Hovered.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement3.Appearance.Hovered.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            tileItemElement3.Appearance.Normal.FontSizeDelta = 4;
            tileItemElement3.Appearance.Normal.Options.UseFont = true;
            tileItemElement3.Appearance.Normal.Options.UseTextOptions = true;
            tileItemElement3.Appearance.Normal.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement3.Appearance.Normal.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            tileItemElement3.Appearance.Selected.Font = new System.Drawing.Font("Segoe UI Light", 25.5F);
            tileItemElement3.Appearance.Selected.Options.UseFont = true;
            tileItemElement3.Appearance.Selected.Options.UseTextOptions = true;
            tileItemElement3.Appearance.Selected.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement3.Appearance.Selected.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            tileItemElement3.ImageOptions.ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleLeft;
            tileItemElement3.ImageOptions.ImageLocation = new System.Drawing.Point(6, 4);
            tileItemElement3.ImageOptions.ImageToTextIndent = 16;
            tileItemElement3.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("resource.SvgImage")));
            tileItemElement3.ImageOptions.SvgImageSize = new System.Drawing.Size(64, 64);
            tileItemElement3.MaxWidth = 0;
            tileItemElement3.Text = "Nová zakázka";
            tileItemElement3.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleLeft;
            tileItemElement3.TextLocation = new System.Drawing.Point(120, 0);
            this.NovaZakazkaTile.Elements.Add(tileItemElement3);
            this.tileContainer3.SetID(this.NovaZakazkaTile, 1);
            this.NovaZakazkaTile.Name = "NovaZakazkaTile";
            this.NovaZakazkaTile.Properties.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.NovaZakazkaTile.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
            this.NovaZakazkaTile.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Wide;
            this.NovaZakazkaTile.Properties.TextShowMode = DevExpress.XtraEditors.TileItemContentShowMode.Default;
            // 
            // tileContainer2
            // 
            this.tileContainer2.Caption = "Typ zakázkového listu nové zakázky";
            this.tileContainer2.Items.AddRange(new DevExpress.XtraBars.Docking2010.Views.WindowsUI.BaseTile[] {
            this.OsobniTile,
            this.NakladniTile,
            this.ZachrankaTile,
            this.SkanskaTile});
            this.tileContainer2.Name = "tileContainer2";
            this.tileContainer2.Parent = this.tileContainer3;
            this.tileContainer2.Properties.HorizontalContentAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.tileContainer2.Properties.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.tileContainer2.Properties.VerticalContentAlignment = DevExpress.Utils.VertAlignment.Center;
            // 
            // OsobniTile
            // 
            tileItemElement4.Appearance.Normal.FontSizeDelta = 12;
            tileItemElement4.Appearance.Normal.Options.UseFont = true;
            tileItemElement4.Text = "Osobní";
            tileItemElement4.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            this.OsobniTile.Elements.Add(tileItemElement4);
            this.OsobniTile.Group = "a";
            this.OsobniTile.Name = "OsobniTile";
            this.OsobniTile.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
            this.OsobniTile.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // NakladniTile
            // 
            tileItemElement32.Appearance.Normal.FontSizeDelta = 12;
            tileItemElement32.Appearance.Normal.Options.UseFont = true;
            tileItemElement32.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.TileControlImageToTextAlignment.Left;
            tileItemElement32.Text = "Nákladní";
            tileItemElement32.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            this.NakladniTile.Elements.Add(tileItemElement32);
            this.NakladniTile.Group = "a";
            this.tileContainer2.SetID(this.NakladniTile, 1);
            this.NakladniTile.Name = "NakladniTile";
            this.NakladniTile.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
            this.NakladniTile.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // ZachrankaTile
            // 
            tileItemElement33.Appearance.Normal.FontSizeDelta = 8;
            tileItemElement33.Appearance.Normal.Options.UseFont = true;
            tileItemElement33.Text = "Záchranka";
            tileItemElement33.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            this.ZachrankaTile.Elements.Add(tileItemElement33);
            this.ZachrankaTile.Group = "a";
            this.tileContainer2.SetID(this.ZachrankaTile, 2);
            this.ZachrankaTile.Name = "ZachrankaTile";
            this.ZachrankaTile.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // SkanskaTile
            // 
            tileItemElement34.Appearance.Normal.FontSizeDelta = 12;
            tileItemElement34.Appearance.Normal.Options.UseFont = true;
            tileItemElement34.Text = "Mobilní";
            tileItemElement34.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            this.SkanskaTile.Elements.Add(tileItemElement34);
            this.SkanskaTile.Group = "a";
            this.tileContainer2.SetID(this.SkanskaTile, 3);
            this.SkanskaTile.Name = "SkanskaTile";
            this.SkanskaTile.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // tileSklad
            // 
            this.tileSklad.ActivationTarget = this.pohybycont;
            this.tileSklad.Appearances.Normal.BackColor = System.Drawing.Color.Blue;
            this.tileSklad.Appearances.Normal.Options.UseBackColor = true;
            tileItemElement61.Appearance.Normal.FontSizeDelta = 14;
            tileItemElement61.Appearance.Normal.Options.UseFont = true;
            tileItemElement61.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("resource.SvgImage1")));
            tileItemElement61.ImageOptions.SvgImageSize = new System.Drawing.Size(128, 128);
            tileItemElement61.Text = "KOSTRY";
            this.tileSklad.Elements.Add(tileItemElement61);
            this.tileSklad.Group = "TileGroup1";
            this.tileContainer3.SetID(this.tileSklad, 2);
            this.tileSklad.Name = "tile14";
            this.tileSklad.Properties.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.tileSklad.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Large;
            // 
            // pohybycont
            // 
            this.pohybycont.Items.AddRange(new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document[] {
            this.prijemkyKosterDocument,
            this.prijemkyPNEUDocument,
            this.vydejPrevodDocument,
            this.vydejkyVseDocument});
            this.pohybycont.Name = "pohybycont";
            this.pohybycont.Parent = this.tileContainer3;
            // 
            // prijemkyKosterDocument
            // 
            this.prijemkyKosterDocument.Caption = "Příjem koster";
            this.prijemkyKosterDocument.ControlName = "PrijemkyKoster";
            this.prijemkyKosterDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.PrijemkyKoster";
            // 
            // prijemkyPNEUDocument
            // 
            this.prijemkyPNEUDocument.Caption = "Příjem pneu";
            this.prijemkyPNEUDocument.ControlName = "PrijemkyPNEU";
            this.prijemkyPNEUDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.PrijemkyPNEU";
            // 
            // vydejPrevodDocument
            // 
            this.vydejPrevodDocument.Caption = "Na cestě";
            this.vydejPrevodDocument.ControlName = "VydejPrevod";
            this.vydejPrevodDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.VydejPrevod";
            // 
            // vydejkyVseDocument
            // 
            this.vydejkyVseDocument.Caption = "Výdej";
            this.vydejkyVseDocument.ControlName = "VydejkyVse";
            this.vydejkyVseDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.VydejkyVse";
            // 
            // novaKostraTile
            // 
            this.novaKostraTile.ActivationTarget = this.prijemkostryCont;
            this.novaKostraTile.Document = this.produktyKategorieDokument;
            tileItemElement62.Appearance.Normal.FontSizeDelta = 2;
            tileItemElement62.Appearance.Normal.Options.UseFont = true;
            tileItemElement62.ImageOptions.ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleLeft;
            tileItemElement62.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("resource.SvgImage2")));
            tileItemElement62.ImageOptions.SvgImageSize = new System.Drawing.Size(64, 64);
            tileItemElement62.Text = "Přijmout kostru";
            tileItemElement62.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleLeft;
            tileItemElement62.TextLocation = new System.Drawing.Point(120, 0);
            this.novaKostraTile.Elements.Add(tileItemElement62);
            this.novaKostraTile.Group = "TileGroup1";
            this.tileContainer3.SetID(this.novaKostraTile, 3);
            this.novaKostraTile.Name = "KatalogTile";
            this.novaKostraTile.Properties.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            // 
            // prijemkostryCont
            // 
            this.prijemkostryCont.Document = this.PrijemKostryDocument;
            this.prijemkostryCont.Name = "prijemkostryCont";
            this.prijemkostryCont.Parent = this.tileContainer3;
            // 
            // PrijemKostryDocument
            // 
            this.PrijemKostryDocument.Caption = "PrijemKostry";
            this.PrijemKostryDocument.ControlName = "PrijemKostry";
            this.PrijemKostryDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.PrijemKostry";
            // 
            // produktyKategorieDokument
            // 
            this.produktyKategorieDokument.Caption = "Katalog";
            this.produktyKategorieDokument.ControlName = "Katalog";
            this.produktyKategorieDokument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.Katalog";
            // 
            // vydejTile
            // 
            this.vydejTile.ActivationTarget = this.pohybycont;
            this.vydejTile.Appearances.Normal.BackColor = System.Drawing.Color.Blue;
            this.vydejTile.Appearances.Normal.Options.UseBackColor = true;
            tileItemElement63.Appearance.Normal.FontSizeDelta = 8;
            tileItemElement63.Appearance.Normal.Options.UseFont = true;
            tileItemElement63.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("resource.SvgImage3")));
            tileItemElement63.ImageOptions.SvgImageSize = new System.Drawing.Size(64, 64);
            tileItemElement63.Text = "SKLADOVÉ POHYBY";
            this.vydejTile.Elements.Add(tileItemElement63);
            this.vydejTile.Group = "TileGroup2";
            this.tileContainer3.SetID(this.vydejTile, 4);
            this.vydejTile.Name = "vydejTile";
            this.vydejTile.Properties.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.vydejTile.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Wide;
            // 
            // tileVyroba
            // 
            this.tileVyroba.Appearances.Normal.BackColor = System.Drawing.Color.Chocolate;
            this.tileVyroba.Appearances.Normal.FontSizeDelta = 10;
            this.tileVyroba.Appearances.Normal.Options.UseBackColor = true;
            this.tileVyroba.Appearances.Normal.Options.UseFont = true;
            tileItemElement64.Appearance.Normal.FontSizeDelta = 8;
            tileItemElement64.Appearance.Normal.Options.UseFont = true;
            tileItemElement64.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("resource.SvgImage4")));
            tileItemElement64.ImageOptions.SvgImageSize = new System.Drawing.Size(64, 64);
            tileItemElement64.Text = "REZERVACE";
            this.tileVyroba.Elements.Add(tileItemElement64);
            this.tileVyroba.Group = "TileGroup2";
            this.tileContainer3.SetID(this.tileVyroba, 5);
            this.tileVyroba.Name = "tile11";
            this.tileVyroba.Properties.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.tileVyroba.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Wide;
            // 
            // katalogTile
            // 
            this.katalogTile.ActivationTarget = this.produktycont;
            this.katalogTile.Appearances.Normal.BackColor = System.Drawing.Color.Red;
            this.katalogTile.Appearances.Normal.Options.UseBackColor = true;
            tileItemElement65.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("resource.SvgImage5")));
            tileItemElement65.ImageOptions.SvgImageSize = new System.Drawing.Size(64, 64);
            tileItemElement65.Text = "KATALOG";
            this.katalogTile.Elements.Add(tileItemElement65);
            this.katalogTile.Group = "TileGroup2";
            this.tileContainer3.SetID(this.katalogTile, 6);
            this.katalogTile.Name = "katalogTile";
            this.katalogTile.Properties.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.katalogTile.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // produktycont
            // 
            this.produktycont.Buttons.AddRange(new DevExpress.XtraEditors.ButtonPanel.IBaseButton[] {
            new DevExpress.XtraBars.Docking2010.WindowsUIButton("POUZE PRODUKTY SKLADEM", true, windowsUIButtonImageOptions2, DevExpress.XtraBars.Docking2010.ButtonStyle.CheckButton, "", -1, true, null, true, true, true, null, -1, false)});
            this.produktycont.Caption = "Katalog produktu";
            this.produktycont.Document = this.katalogDocument;
            this.produktycont.Name = "produktycont";
            this.produktycont.Parent = this.katalogcont;
            // 
            // katalogDocument
            // 
            this.katalogDocument.Caption = "ProduktyBase";
            this.katalogDocument.ControlName = "ProduktyBase";
            this.katalogDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.ProduktyBase";
            // 
            // katalogcont
            // 
            this.katalogcont.Caption = "Katalog produktů";
            this.katalogcont.Items.AddRange(new DevExpress.XtraBars.Docking2010.Views.WindowsUI.BaseTile[] {
            this.p1,
            this.p2,
            this.p7,
            this.p9,
            this.p6,
            this.p5,
            this.p3,
            this.p4,
            this.p8,
            this.pall,
            this.pjine,
            this.p10,
            this.p11,
            this.p12});
            this.katalogcont.Name = "katalogcont";
            this.katalogcont.Parent = this.zakazkacont;
            this.katalogcont.Properties.IndentBetweenGroups = 50;
            this.katalogcont.Properties.ItemSize = 150;
            this.katalogcont.Properties.LargeItemWidth = 250;
            this.katalogcont.Properties.Margin = new System.Windows.Forms.Padding(30, 0, 30, 0);
            this.katalogcont.Properties.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.katalogcont.Properties.ShowGroupText = DevExpress.Utils.DefaultBoolean.True;
            this.katalogcont.Properties.VerticalContentAlignment = DevExpress.Utils.VertAlignment.Center;
            // 
            // p1
            // 
            this.p1.ActivationTarget = this.produktyKategoriecont;
            tileItemElement85.Text = "Vložka PN diagonální";
            this.p1.Elements.Add(tileItemElement85);
            this.p1.Group = "Filtrovat podle kategorií";
            this.p1.Name = "p1";
            this.p1.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // produktyKategoriecont
            // 
            this.produktyKategoriecont.Document = this.produktyKategorieDokument;
            this.produktyKategoriecont.Name = "produktyKategoriecont";
            this.produktyKategoriecont.Parent = this.katalogcont;
            this.produktyKategoriecont.Properties.DestroyOnRemovingChildren = DevExpress.Utils.DefaultBoolean.False;
            // 
            // p2
            // 
            this.p2.ActivationTarget = this.produktyKategoriecont;
            tileItemElement86.Text = "Vložka radiální textilní";
            this.p2.Elements.Add(tileItemElement86);
            this.p2.Group = "Filtrovat podle kategorií";
            this.katalogcont.SetID(this.p2, 1);
            this.p2.Name = "p2";
            this.p2.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // p7
            // 
            this.p7.ActivationTarget = this.produktyKategoriecont;
            this.p7.Group = "Filtrovat podle kategorií";
            this.katalogcont.SetID(this.p7, 2);
            this.p7.Name = "p7";
            this.p7.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // p9
            // 
            this.p9.ActivationTarget = this.produktyKategoriecont;
            this.p9.Group = "Filtrovat podle kategorií";
            this.katalogcont.SetID(this.p9, 3);
            this.p9.Name = "p9";
            this.p9.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // p6
            // 
            this.p6.ActivationTarget = this.produktyKategoriecont;
            this.p6.Group = "Filtrovat podle kategorií";
            this.katalogcont.SetID(this.p6, 4);
            this.p6.Name = "p6";
            this.p6.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // p5
            // 
            this.p5.ActivationTarget = this.produktyKategoriecont;
            tileItemElement139.Text = "příslušenství";
            this.p5.Elements.Add(tileItemElement139);
            this.p5.Group = "Filtrovat podle kategorií";
            this.katalogcont.SetID(this.p5, 5);
            this.p5.Name = "p5";
            this.p5.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // p3
            // 
            this.p3.ActivationTarget = this.produktyKategoriecont;
            tileItemElement140.Text = "Permacure";
            this.p3.Elements.Add(tileItemElement140);
            this.p3.Group = "Filtrovat podle kategorií";
            this.katalogcont.SetID(this.p3, 6);
            this.p3.Name = "p3";
            this.p3.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // p4
            // 
            this.p4.ActivationTarget = this.produktyKategoriecont;
            tileItemElement141.Text = "Vulkanizace permopress";
            this.p4.Elements.Add(tileItemElement141);
            this.p4.Group = "Filtrovat podle kategorií";
            this.katalogcont.SetID(this.p4, 7);
            this.p4.Name = "p4";
            this.p4.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // p8
            // 
            this.p8.ActivationTarget = this.produktyKategoriecont;
            this.p8.Group = "Filtrovat podle kategorií";
            this.katalogcont.SetID(this.p8, 8);
            this.p8.Name = "p8";
            this.p8.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // pall
            // 
            this.pall.ActivationTarget = this.produktycont;
            tileItemElement142.Appearance.Hovered.Font = new System.Drawing.Font("Segoe UI Light", 25.5F);
            tileItemElement142.Appearance.Hovered.Options.UseFont = true;
            tileItemElement142.Appearance.Hovered.Options.UseTextOptions = true;
            tileItemElement142.Appearance.Hovered.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement142.Appearance.Hovered.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            tileItemElement142.Appearance.Normal.Font = new System.Drawing.Font("Segoe UI Light", 25.5F);
            tileItemElement142.Appearance.Normal.Options.UseFont = true;
            tileItemElement142.Appearance.Normal.Options.UseTextOptions = true;
            tileItemElement142.Appearance.Normal.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement142.Appearance.Normal.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            tileItemElement142.Appearance.Selected.Font = new System.Drawing.Font("Segoe UI Light", 25.5F);
            tileItemElement142.Appearance.Selected.Options.UseFont = true;
            tileItemElement142.Appearance.Selected.Options.UseTextOptions = true;
            tileItemElement142.Appearance.Selected.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement142.Appearance.Selected.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            tileItemElement142.ImageOptions.ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.Manual;
            tileItemElement142.ImageOptions.ImageLocation = new System.Drawing.Point(6, 4);
            tileItemElement142.Text = "Katalog";
            tileItemElement142.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.Manual;
            tileItemElement142.TextLocation = new System.Drawing.Point(12, 4);
            tileItemElement145.Appearance.Hovered.Font = new System.Drawing.Font("Segoe UI", 13.5F);
            tileItemElement145.Appearance.Hovered.Options.UseFont = true;
            tileItemElement145.Appearance.Hovered.Options.UseTextOptions = true;
            tileItemElement145.Appearance.Hovered.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement145.Appearance.Hovered.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            tileItemElement145.Appearance.Normal.Font = new System.Drawing.Font("Segoe UI", 13.5F);
            tileItemElement145.Appearance.Normal.Options.UseFont = true;
            tileItemElement145.Appearance.Normal.Options.UseTextOptions = true;
            tileItemElement145.Appearance.Normal.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement145.Appearance.Normal.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            tileItemElement145.Appearance.Selected.Font = new System.Drawing.Font("Segoe UI", 13.5F);
            tileItemElement145.Appearance.Selected.Options.UseFont = true;
            tileItemElement145.Appearance.Selected.Options.UseTextOptions = true;
            tileItemElement145.Appearance.Selected.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement145.Appearance.Selected.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            tileItemElement145.ImageOptions.ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.Manual;
            tileItemElement145.ImageOptions.ImageLocation = new System.Drawing.Point(6, 4);
            tileItemElement145.Text = "všechny produkty";
            tileItemElement145.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.Manual;
            tileItemElement145.TextLocation = new System.Drawing.Point(12, 44);
            this.pall.Elements.Add(tileItemElement142);
            this.pall.Elements.Add(tileItemElement145);
            this.pall.Group = "Jiné možnosti";
            this.katalogcont.SetID(this.pall, 9);
            this.pall.Name = "pall";
            this.pall.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
            this.pall.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Wide;
            // 
            // pjine
            // 
            this.pjine.ActivationTarget = this.jinapracecont;
            tileItemElement150.Appearance.Hovered.Font = new System.Drawing.Font("Segoe UI Light", 25.5F);
            tileItemElement150.Appearance.Hovered.Options.UseFont = true;
            tileItemElement150.Appearance.Hovered.Options.UseTextOptions = true;
            tileItemElement150.Appearance.Hovered.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement150.Appearance.Hovered.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            tileItemElement150.Appearance.Normal.Font = new System.Drawing.Font("Segoe UI Light", 25.5F);
            tileItemElement150.Appearance.Normal.Options.UseFont = true;
            tileItemElement150.Appearance.Normal.Options.UseTextOptions = true;
            tileItemElement150.Appearance.Normal.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement150.Appearance.Normal.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            tileItemElement150.Appearance.Selected.Font = new System.Drawing.Font("Segoe UI Light", 25.5F);
            tileItemElement150.Appearance.Selected.Options.UseFont = true;
            tileItemElement150.Appearance.Selected.Options.UseTextOptions = true;
            tileItemElement150.Appearance.Selected.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement150.Appearance.Selected.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            tileItemElement150.ImageOptions.ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.Manual;
            tileItemElement150.ImageOptions.ImageLocation = new System.Drawing.Point(6, 4);
            tileItemElement150.Text = "Jiný produkt";
            tileItemElement150.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.Manual;
            tileItemElement150.TextLocation = new System.Drawing.Point(12, 4);
            tileItemElement151.Appearance.Hovered.Font = new System.Drawing.Font("Segoe UI", 13.5F);
            tileItemElement151.Appearance.Hovered.Options.UseFont = true;
            tileItemElement151.Appearance.Hovered.Options.UseTextOptions = true;
            tileItemElement151.Appearance.Hovered.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement151.Appearance.Hovered.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            tileItemElement151.Appearance.Normal.Font = new System.Drawing.Font("Segoe UI", 13.5F);
            tileItemElement151.Appearance.Normal.Options.UseFont = true;
            tileItemElement151.Appearance.Normal.Options.UseTextOptions = true;
            tileItemElement151.Appearance.Normal.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement151.Appearance.Normal.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            tileItemElement151.Appearance.Selected.Font = new System.Drawing.Font("Segoe UI", 13.5F);
            tileItemElement151.Appearance.Selected.Options.UseFont = true;
            tileItemElement151.Appearance.Selected.Options.UseTextOptions = true;
            tileItemElement151.Appearance.Selected.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement151.Appearance.Selected.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            tileItemElement151.ImageOptions.ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.Manual;
            tileItemElement151.ImageOptions.ImageLocation = new System.Drawing.Point(6, 4);
            tileItemElement151.Text = "pokud jste nic v katalogu nenašli";
            tileItemElement151.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.Manual;
            tileItemElement151.TextLocation = new System.Drawing.Point(12, 44);
            this.pjine.Elements.Add(tileItemElement150);
            this.pjine.Elements.Add(tileItemElement151);
            this.pjine.Group = "Jiné možnosti";
            this.katalogcont.SetID(this.pjine, 10);
            this.pjine.Name = "pjine";
            this.pjine.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
            this.pjine.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Wide;
            // 
            // jinapracecont
            // 
            this.jinapracecont.Buttons.AddRange(new DevExpress.XtraEditors.ButtonPanel.IBaseButton[] {
            new DevExpress.XtraBars.Docking2010.WindowsUIButton("Převzít", true, windowsUIButtonImageOptions3, DevExpress.XtraBars.Docking2010.ButtonStyle.PushButton, "", -1, true, null, true, false, true, null, -1, false)});
            this.jinapracecont.Caption = "Jiný produkt";
            this.jinapracecont.Document = this.jinyProduktDocument;
            this.jinapracecont.Name = "jinapracecont";
            this.jinapracecont.Parent = this.katalogcont;
            // 
            // jinyProduktDocument
            // 
            this.jinyProduktDocument.Caption = "JinyProdukt";
            this.jinyProduktDocument.ControlName = "JinyProdukt";
            this.jinyProduktDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.JinyProdukt";
            // 
            // p10
            // 
            this.p10.ActivationTarget = this.produktyKategoriecont;
            this.p10.Group = "Filtrovat podle kategorií";
            this.katalogcont.SetID(this.p10, 11);
            this.p10.Name = "p10";
            this.p10.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // p11
            // 
            this.p11.ActivationTarget = this.produktyKategoriecont;
            this.p11.Group = "Filtrovat podle kategorií";
            this.katalogcont.SetID(this.p11, 12);
            this.p11.Name = "p11";
            this.p11.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // p12
            // 
            this.p12.ActivationTarget = this.produktyKategoriecont;
            this.p12.Group = "Filtrovat podle kategorií";
            this.katalogcont.SetID(this.p12, 13);
            this.p12.Name = "p12";
            this.p12.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // nastaveniTile
            // 
            this.nastaveniTile.ActivationTarget = this.page2;
            this.nastaveniTile.Appearances.Normal.BackColor = System.Drawing.Color.DimGray;
            this.nastaveniTile.Appearances.Normal.Options.UseBackColor = true;
            this.nastaveniTile.Document = this.nastaveniDocument;
            tileItemElement154.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("resource.SvgImage6")));
            tileItemElement154.ImageOptions.SvgImageSize = new System.Drawing.Size(64, 64);
            tileItemElement154.Text = "NASTAVENÍ";
            this.nastaveniTile.Elements.Add(tileItemElement154);
            this.nastaveniTile.Group = "TileGroup2";
            this.tileContainer3.SetID(this.nastaveniTile, 7);
            this.nastaveniTile.Name = "nastaveniTile";
            this.nastaveniTile.Properties.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.nastaveniTile.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // document5
            // 
            this.document5.Caption = "document1";
            this.document5.ControlName = "document1";
            // 
            // page1
            // 
            this.page1.Buttons.AddRange(new DevExpress.XtraEditors.ButtonPanel.IBaseButton[] {
            new DevExpress.XtraBars.Docking2010.WindowsUIButton("OPRAVIT", true, windowsUIButtonImageOptions4, DevExpress.XtraBars.Docking2010.ButtonStyle.PushButton, "", -1, true, null, true, false, true, null, -1, false)});
            this.page1.Caption = "Zakázky";
            this.page1.Document = this.zakazkyDocument;
            this.page1.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("page1.ImageOptions.Image")));
            this.page1.Name = "page1";
            this.page1.Parent = this.tileContainer3;
            this.page1.Properties.ShowCaption = DevExpress.Utils.DefaultBoolean.True;
            // 
            // flyout1
            // 
            this.flyout1.Caption = "Přejete si ukončit práci na ZL";
            this.flyout1.Document = this.dokonceniZLDocument;
            this.flyout1.FlyoutButtons = System.Windows.Forms.MessageBoxButtons.YesNo;
            this.flyout1.Name = "flyout1";
            this.flyout1.Parent = this.zakazkacont;
            // 
            // produktypage
            // 
            this.produktypage.Buttons.AddRange(new DevExpress.XtraEditors.ButtonPanel.IBaseButton[] {
            new DevExpress.XtraBars.Docking2010.WindowsUIButton("POUZE PRODUKTY SKLADEM", true, windowsUIButtonImageOptions5, DevExpress.XtraBars.Docking2010.ButtonStyle.CheckButton, "", -1, true, null, true, false, true, null, -1, false)});
            this.produktypage.Document = this.produktyKategorieDocument;
            this.produktypage.Name = "produktypage";
            this.produktypage.Parent = this.katalogcont;
            // 
            // produktyKategorieDocument
            // 
            this.produktyKategorieDocument.Caption = "ProduktyKategorie";
            this.produktyKategorieDocument.ControlName = "ProduktyKategorie";
            this.produktyKategorieDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.ProduktyKategorie";
            // 
            // flyout2
            // 
            this.flyout2.Caption = "Zadejte Váš PIN pro autorizaci ZL";
            this.flyout2.Document = this.numberInputDocument;
            this.flyout2.FlyoutButtons = System.Windows.Forms.MessageBoxButtons.OKCancel;
            this.flyout2.Name = "flyout2";
            this.flyout2.Parent = this.zakazkacont;
            // 
            // numberInputDocument
            // 
            this.numberInputDocument.Caption = "NumberInput";
            this.numberInputDocument.ControlName = "NumberInput";
            this.numberInputDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.NumberInput";
            // 
            // flyout3
            // 
            this.flyout3.Caption = "Vybere kdo práci provedl";
            this.flyout3.Document = this.uzivateleDocument;
            this.flyout3.FlyoutButtons = System.Windows.Forms.MessageBoxButtons.OKCancel;
            this.flyout3.Name = "flyout3";
            this.flyout3.Parent = this.zakazkacont;
            // 
            // uzivateleDocument
            // 
            this.uzivateleDocument.Caption = "Uzivatele";
            this.uzivateleDocument.ControlName = "Uzivatele";
            this.uzivateleDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.Uzivatele";
            // 
            // produktcont
            // 
            this.produktcont.Caption = "Karta produktu";
            this.produktcont.Document = this.kartaProduktuDocument;
            this.produktcont.Name = "produktcont";
            this.produktcont.Parent = this.produktyKategoriecont;
            // 
            // kartaProduktuDocument
            // 
            this.kartaProduktuDocument.Caption = "KartaProduktu";
            this.kartaProduktuDocument.ControlName = "KartaProduktu";
            this.kartaProduktuDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.KartaProduktu";
            // 
            // tileContainerDokonceni
            // 
            this.tileContainerDokonceni.Caption = "DOKONČENÍ ZAKÁZKY";
            this.tileContainerDokonceni.Items.AddRange(new DevExpress.XtraBars.Docking2010.Views.WindowsUI.BaseTile[] {
            this.tileBezPlatby,
            this.tilePlatbaHotove,
            this.tilePlatbaKartou});
            this.tileContainerDokonceni.Name = "tileContainerDokonceni";
            this.tileContainerDokonceni.Parent = this.zakazkacont;
            this.tileContainerDokonceni.Properties.ShowGroupText = DevExpress.Utils.DefaultBoolean.True;
            // 
            // tileBezPlatby
            // 
            tileItemElement143.Appearance.Hovered.Font = new System.Drawing.Font("Segoe UI Light", 25.5F);
            tileItemElement143.Appearance.Hovered.Options.UseFont = true;
            tileItemElement143.Appearance.Hovered.Options.UseTextOptions = true;
            tileItemElement143.Appearance.Hovered.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement143.Appearance.Hovered.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            tileItemElement143.Appearance.Normal.Font = new System.Drawing.Font("Segoe UI Light", 25.5F);
            tileItemElement143.Appearance.Normal.Options.UseFont = true;
            tileItemElement143.Appearance.Normal.Options.UseTextOptions = true;
            tileItemElement143.Appearance.Normal.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement143.Appearance.Normal.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            tileItemElement143.Appearance.Selected.Font = new System.Drawing.Font("Segoe UI Light", 25.5F);
            tileItemElement143.Appearance.Selected.Options.UseFont = true;
            tileItemElement143.Appearance.Selected.Options.UseTextOptions = true;
            tileItemElement143.Appearance.Selected.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement143.Appearance.Selected.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            tileItemElement143.ImageOptions.ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.Manual;
            tileItemElement143.ImageOptions.ImageLocation = new System.Drawing.Point(6, 4);
            tileItemElement143.Text = "DOKONČIT";
            tileItemElement143.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.Manual;
            tileItemElement143.TextLocation = new System.Drawing.Point(12, 4);
            tileItemElement144.Appearance.Hovered.Font = new System.Drawing.Font("Segoe UI", 13.5F);
            tileItemElement144.Appearance.Hovered.Options.UseFont = true;
            tileItemElement144.Appearance.Hovered.Options.UseTextOptions = true;
            tileItemElement144.Appearance.Hovered.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement144.Appearance.Hovered.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            tileItemElement144.Appearance.Normal.Font = new System.Drawing.Font("Segoe UI", 13.5F);
            tileItemElement144.Appearance.Normal.Options.UseFont = true;
            tileItemElement144.Appearance.Normal.Options.UseTextOptions = true;
            tileItemElement144.Appearance.Normal.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement144.Appearance.Normal.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            tileItemElement144.Appearance.Selected.Font = new System.Drawing.Font("Segoe UI", 13.5F);
            tileItemElement144.Appearance.Selected.Options.UseFont = true;
            tileItemElement144.Appearance.Selected.Options.UseTextOptions = true;
            tileItemElement144.Appearance.Selected.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            tileItemElement144.Appearance.Selected.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            tileItemElement144.ImageOptions.Image = global::Alvilia.ZalriVel.DotykovyTerminal.Properties.Resources.change_user_128;
            tileItemElement144.ImageOptions.ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.Manual;
            tileItemElement144.ImageOptions.ImageLocation = new System.Drawing.Point(200, 200);
            tileItemElement144.Text = "a předat k dořešení fakturace";
            tileItemElement144.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.Manual;
            tileItemElement144.TextLocation = new System.Drawing.Point(12, 60);
            this.tileBezPlatby.Elements.Add(tileItemElement143);
            this.tileBezPlatby.Elements.Add(tileItemElement144);
            this.tileBezPlatby.Group = "Bez platby";
            this.tileBezPlatby.Name = "tileBezPlatby";
            this.tileBezPlatby.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
            this.tileBezPlatby.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Large;
            // 
            // tilePlatbaHotove
            // 
            tileItemElement152.ImageOptions.Image = global::Alvilia.ZalriVel.DotykovyTerminal.Properties.Resources.cash_receiving_96;
            tileItemElement152.Text = "Dokončit s platbou zákazníka HOTOVĚ";
            this.tilePlatbaHotove.Elements.Add(tileItemElement152);
            this.tilePlatbaHotove.Group = "S platbou";
            this.tileContainerDokonceni.SetID(this.tilePlatbaHotove, 1);
            this.tilePlatbaHotove.Name = "tilePlatbaKartou";
            // 
            // tilePlatbaKartou
            // 
            tileItemElement153.ImageOptions.Image = global::Alvilia.ZalriVel.DotykovyTerminal.Properties.Resources.bank_cards_64;
            tileItemElement153.Text = "Dokončit a zaplatit KARTOU";
            this.tilePlatbaKartou.Elements.Add(tileItemElement153);
            this.tilePlatbaKartou.Group = "S platbou";
            this.tileContainerDokonceni.SetID(this.tilePlatbaKartou, 2);
            this.tilePlatbaKartou.Name = "tilePlatbaHotove";
            // 
            // tileContainerTisk
            // 
            this.tileContainerTisk.Caption = "TISK";
            this.tileContainerTisk.Items.AddRange(new DevExpress.XtraBars.Docking2010.Views.WindowsUI.BaseTile[] {
            this.t1,
            this.t2});
            this.tileContainerTisk.Name = "tileContainerTisk";
            this.tileContainerTisk.Parent = this.zakazkacont;
            // 
            // t1
            // 
            tileItemElement155.Text = "Výdej převod";
            this.t1.Elements.Add(tileItemElement155);
            this.t1.Name = "t1";
            this.t1.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Large;
            // 
            // t2
            // 
            tileItemElement156.Appearance.Normal.FontSizeDelta = 12;
            tileItemElement156.Appearance.Normal.Options.UseFont = true;
            tileItemElement156.ImageOptions.Image = global::Alvilia.ZalriVel.DotykovyTerminal.Properties.Resources.invoice_128;
            tileItemElement156.Text = "FAKTURA";
            tileItemElement156.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            this.t2.Elements.Add(tileItemElement156);
            this.tileContainerTisk.SetID(this.t2, 1);
            this.t2.Name = "t2";
            this.t2.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Large;
            // 
            // tileContainerUzivatele
            // 
            this.tileContainerUzivatele.Caption = "Meachanici pracujicí na středisku";
            this.tileContainerUzivatele.Items.AddRange(new DevExpress.XtraBars.Docking2010.Views.WindowsUI.BaseTile[] {
            this.u1,
            this.u2,
            this.u3,
            this.u4,
            this.u5,
            this.u6,
            this.u7,
            this.u8,
            this.u9});
            this.tileContainerUzivatele.Name = "tileContainerUzivatele";
            this.tileContainerUzivatele.Parent = this.tileContainer3;
            this.tileContainerUzivatele.Properties.ColumnCount = 3;
            this.tileContainerUzivatele.Properties.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.tileContainerUzivatele.Properties.RowCount = 3;
            // 
            // u1
            // 
            this.u1.Name = "u1";
            this.u1.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // u2
            // 
            this.tileContainerUzivatele.SetID(this.u2, 1);
            this.u2.Name = "u2";
            this.u2.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // u3
            // 
            this.tileContainerUzivatele.SetID(this.u3, 2);
            this.u3.Name = "u3";
            this.u3.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // u4
            // 
            this.tileContainerUzivatele.SetID(this.u4, 3);
            this.u4.Name = "u4";
            this.u4.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // u5
            // 
            this.tileContainerUzivatele.SetID(this.u5, 4);
            this.u5.Name = "u5";
            this.u5.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // u6
            // 
            this.tileContainerUzivatele.SetID(this.u6, 5);
            this.u6.Name = "u6";
            this.u6.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // u7
            // 
            this.tileContainerUzivatele.SetID(this.u7, 6);
            this.u7.Name = "u7";
            this.u7.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // u8
            // 
            this.tileContainerUzivatele.SetID(this.u8, 7);
            this.u8.Name = "u8";
            this.u8.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // u9
            // 
            this.tileContainerUzivatele.SetID(this.u9, 8);
            this.u9.Name = "u9";
            this.u9.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // flyout4
            // 
            this.flyout4.Name = "flyout4";
            this.flyout4.Parent = this.zakazkycont;
            // 
            // page2
            // 
            this.page2.Caption = "Nastavení dotykového terminálu";
            this.page2.Document = this.nastaveniDocument;
            this.page2.Name = "page2";
            this.page2.Parent = this.tileContainer3;
            // 
            // nastaveniDocument
            // 
            this.nastaveniDocument.Caption = "Nastavení";
            this.nastaveniDocument.ControlName = "Nastaveni";
            this.nastaveniDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.Nastaveni";
            // 
            // page3
            // 
            this.page3.Caption = "Adresář firem a poboček";
            this.page3.Document = this.adresarDocument;
            this.page3.Name = "page3";
            this.page3.Parent = this.zakazkacont;
            // 
            // adresarDocument
            // 
            this.adresarDocument.Caption = "Adresar";
            this.adresarDocument.ControlName = "Adresar";
            this.adresarDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.Adresar";
            // 
            // flyout5
            // 
            this.flyout5.Caption = "Akční balíčky střediska";
            this.flyout5.Document = this.balickyDocument;
            this.flyout5.FlyoutButtons = System.Windows.Forms.MessageBoxButtons.OKCancel;
            this.flyout5.Name = "flyout5";
            this.flyout5.Parent = this.zakazkacont;
            // 
            // balickyDocument
            // 
            this.balickyDocument.Caption = "Balicky";
            this.balickyDocument.ControlName = "Balicky";
            this.balickyDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.Balicky";
            // 
            // hledacekKosterCont
            // 
            this.hledacekKosterCont.Items.AddRange(new DevExpress.XtraBars.Docking2010.Views.WindowsUI.Document[] {
            this.katalogKEXDocument});
            this.hledacekKosterCont.Name = "hledacekKosterCont";
            this.hledacekKosterCont.Parent = this.prijemkostryCont;
            // 
            // katalogKEXDocument
            // 
            this.katalogKEXDocument.Caption = "katalogKEX";
            this.katalogKEXDocument.ControlName = "katalogKEX";
            this.katalogKEXDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.katalogKEX";
            // 
            // dezenyPage
            // 
            this.dezenyPage.Document = this.dezenyDocument;
            this.dezenyPage.Name = "dezenyPage";
            this.dezenyPage.Parent = this.prijemkostryCont;
            // 
            // dezenyDocument
            // 
            this.dezenyDocument.Caption = "Dezeny";
            this.dezenyDocument.ControlName = "Dezeny";
            this.dezenyDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.Dezeny";
            // 
            // zakazkoveListyDocument
            // 
            this.zakazkoveListyDocument.Caption = "ZakazkoveListy";
            this.zakazkoveListyDocument.ControlName = "ZakazkoveListy";
            this.zakazkoveListyDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.ZakazkoveListy";
            // 
            // prijemVydejZLDocument
            // 
            this.prijemVydejZLDocument.Caption = "Pneumatiky";
            this.prijemVydejZLDocument.ControlName = "PrijemVydejZL";
            this.prijemVydejZLDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.PrijemVydejZL";
            // 
            // hlavickaZakazkovehoListuDocument
            // 
            this.hlavickaZakazkovehoListuDocument.Caption = "Hlavička";
            this.hlavickaZakazkovehoListuDocument.ControlName = "HlavickaZakazkovehoListu";
            this.hlavickaZakazkovehoListuDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.HlavickaZakazkovehoListu";
            // 
            // klavesniceDocument
            // 
            this.klavesniceDocument.Caption = "Klavesnice";
            this.klavesniceDocument.ControlName = "Klavesnice";
            this.klavesniceDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.Klavesnice";
            // 
            // tabulkaSKlavesniciDocument
            // 
            this.tabulkaSKlavesniciDocument.Caption = "TabulkaSKlavesnici";
            this.tabulkaSKlavesniciDocument.ControlName = "TabulkaSKlavesnici";
            this.tabulkaSKlavesniciDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.TabulkaSKlavesnici";
            // 
            // document4
            // 
            this.document4.Caption = "Zakazky";
            this.document4.ControlName = "Zakazky";
            this.document4.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.Zakazky";
            // 
            // documentKatalogCely
            // 
            this.documentKatalogCely.Caption = "Katalog produktu";
            this.documentKatalogCely.ControlName = "document5";
            // 
            // dokoncitDocument
            // 
            this.dokoncitDocument.Caption = "Dokoncit";
            this.dokoncitDocument.ControlName = "Dokoncit";
            this.dokoncitDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.Dokoncit";
            // 
            // kostryDocument
            // 
            this.kostryDocument.Caption = "Kostry";
            this.kostryDocument.ControlName = "Kostry";
            this.kostryDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.Kostry";
            // 
            // pohybyDocument
            // 
            this.pohybyDocument.Caption = "Pohyby";
            this.pohybyDocument.ControlName = "Pohyby";
            this.pohybyDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.Pohyby";
            // 
            // vydejkyDocument
            // 
            this.vydejkyDocument.Caption = "Vydejky";
            this.vydejkyDocument.ControlName = "Vydejky";
            this.vydejkyDocument.ControlTypeName = "Alvilia.ZalriVel.DotykovyTerminal.Vydejky";
            // 
            // OtevreneZakazkyTile
            // 
            this.OtevreneZakazkyTile.Document = this.otevreneZakazkyDocument;
            this.OtevreneZakazkyTile.Name = "OtevreneZakazkyTile";
            // 
            // ZakazkyTile
            // 
            this.ZakazkyTile.Document = this.document4;
            this.ZakazkyTile.Name = "ZakazkyTile";
            // 
            // JinyProduktTile
            // 
            this.JinyProduktTile.Document = this.jinyProduktDocument;
            this.JinyProduktTile.Name = "JinyProduktTile";
            // 
            // ProduktyKategorieTile
            // 
            this.ProduktyKategorieTile.Document = this.produktyKategorieDocument;
            this.ProduktyKategorieTile.Name = "ProduktyKategorieTile";
            // 
            // OtevreneDnesniZakazkyTile
            // 
            this.OtevreneDnesniZakazkyTile.Document = this.otevreneDnesniZakazkyDocument;
            this.OtevreneDnesniZakazkyTile.Name = "OtevreneDnesniZakazkyTile";
            // 
            // tile5
            // 
            this.tile5.ActivationTarget = this.tileContainerTisk;
            this.tile5.Name = "tile5";
            // 
            // UzivateleTile
            // 
            this.UzivateleTile.ActivationTarget = this.tileContainerUzivatele;
            this.UzivateleTile.Appearances.Normal.BackColor = System.Drawing.Color.Red;
            this.UzivateleTile.Appearances.Normal.Options.UseBackColor = true;
            tileItemElement157.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("resource.SvgImage7")));
            tileItemElement157.Text = "Uživatelé";
            this.UzivateleTile.Elements.Add(tileItemElement157);
            this.UzivateleTile.Group = "TileGroup2";
            this.UzivateleTile.Name = "UzivateleTile";
            this.UzivateleTile.Properties.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.UzivateleTile.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // DokoncitTile
            // 
            this.DokoncitTile.Document = this.dokoncitDocument;
            this.DokoncitTile.Name = "DokoncitTile";
            // 
            // OtevreneZitrejsiZakazkyTile
            // 
            this.OtevreneZitrejsiZakazkyTile.Document = this.otevreneZitrejsiZakazkyDocument;
            this.OtevreneZitrejsiZakazkyTile.Name = "OtevreneZitrejsiZakazkyTile";
            // 
            // AdresarTile
            // 
            this.AdresarTile.Document = this.adresarDocument;
            this.AdresarTile.Name = "AdresarTile";
            // 
            // BalickyTile
            // 
            this.BalickyTile.Document = this.balickyDocument;
            this.BalickyTile.Name = "BalickyTile";
            // 
            // tile12
            // 
            this.tile12.Group = "TileGroup2";
            this.tile12.Name = "tile12";
            this.tile12.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // tile13
            // 
            this.tile13.Name = "tile13";
            this.tile13.Properties.ItemSize = DevExpress.XtraEditors.TileItemSize.Medium;
            // 
            // PrijemkyKosterTile
            // 
            this.PrijemkyKosterTile.Document = this.prijemkyKosterDocument;
            this.PrijemkyKosterTile.Name = "PrijemkyKosterTile";
            // 
            // PrijemKostryTile
            // 
            this.PrijemKostryTile.Document = this.PrijemKostryDocument;
            this.PrijemKostryTile.Name = "PrijemKostryTile";
            // 
            // PrijemkyPNEUTile
            // 
            this.PrijemkyPNEUTile.Document = this.prijemkyPNEUDocument;
            this.PrijemkyPNEUTile.Name = "PrijemkyPNEUTile";
            // 
            // DezenyTile
            // 
            this.DezenyTile.Document = this.dezenyDocument;
            this.DezenyTile.Name = "DezenyTile";
            // 
            // KostryTile
            // 
            this.KostryTile.Document = this.kostryDocument;
            this.KostryTile.Name = "KostryTile";
            // 
            // VydejPrevodTile
            // 
            this.VydejPrevodTile.Document = this.vydejPrevodDocument;
            this.VydejPrevodTile.Name = "VydejPrevodTile";
            // 
            // PohybyTile
            // 
            this.PohybyTile.Document = this.pohybyDocument;
            this.PohybyTile.Name = "PohybyTile";
            // 
            // VydejkyTile
            // 
            this.VydejkyTile.Document = this.vydejkyDocument;
            this.VydejkyTile.Name = "VydejkyTile";
            // 
            // katalogKEXTile
            // 
            this.katalogKEXTile.Document = this.katalogKEXDocument;
            this.katalogKEXTile.Name = "katalogKEXTile";
            // 
            // VydejkyVseTile
            // 
            this.VydejkyVseTile.Document = this.vydejkyVseDocument;
            this.VydejkyVseTile.Name = "VydejkyVseTile";
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.InsertGalleryImage("example_16x16.png", "images/support/example_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/support/example_16x16.png"), 0);
            this.imageCollection1.Images.SetKeyName(0, "example_16x16.png");
            // 
            // dockManager1
            // 
            this.dockManager1.Form = this;
            this.dockManager1.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "DevExpress.XtraBars.StandaloneBarDockControl",
            "System.Windows.Forms.StatusBar",
            "System.Windows.Forms.MenuStrip",
            "System.Windows.Forms.StatusStrip",
            "DevExpress.XtraBars.Ribbon.RibbonStatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonControl",
            "DevExpress.XtraBars.Navigation.OfficeNavigationBar",
            "DevExpress.XtraBars.Navigation.TileNavPane",
            "DevExpress.XtraBars.TabFormControl",
            "DevExpress.XtraBars.FluentDesignSystem.FluentDesignFormControl"});
            // 
            // Form1
            // 
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1361, 748);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Dotykový terminál";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.documentManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UI)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.zakazkacont)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hlavickaDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.zakazkovyListDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pneumatikyDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dokonceniZLDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tileContainer3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TabulkaSKlavesnicicsTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.zakazkycont)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.otevreneZakazkyDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.otevreneDnesniZakazkyDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.otevreneZitrejsiZakazkyDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.zakazkyDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NovaZakazkaTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tileContainer2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.OsobniTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NakladniTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ZachrankaTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SkanskaTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tileSklad)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pohybycont)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.prijemkyKosterDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.prijemkyPNEUDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vydejPrevodDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vydejkyVseDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.novaKostraTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.prijemkostryCont)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PrijemKostryDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.produktyKategorieDokument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vydejTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tileVyroba)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.katalogTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.produktycont)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.katalogDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.katalogcont)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.p1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.produktyKategoriecont)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.p2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.p7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.p9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.p6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.p5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.p3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.p4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.p8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pall)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pjine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.jinapracecont)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.jinyProduktDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.p10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.p11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.p12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nastaveniTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.document5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.page1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.flyout1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.produktypage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.produktyKategorieDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.flyout2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numberInputDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.flyout3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uzivateleDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.produktcont)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.kartaProduktuDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tileContainerDokonceni)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tileBezPlatby)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tilePlatbaHotove)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tilePlatbaKartou)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tileContainerTisk)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.t1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.t2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tileContainerUzivatele)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.u1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.u2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.u3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.u4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.u5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.u6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.u7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.u8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.u9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.flyout4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.page2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nastaveniDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.page3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.adresarDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.flyout5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.balickyDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hledacekKosterCont)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.katalogKEXDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dezenyPage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dezenyDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.zakazkoveListyDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.prijemVydejZLDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hlavickaZakazkovehoListuDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.klavesniceDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabulkaSKlavesniciDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.document4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.documentKatalogCely)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dokoncitDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.kostryDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pohybyDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vydejkyDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.OtevreneZakazkyTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ZakazkyTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.JinyProduktTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ProduktyKategorieTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.OtevreneDnesniZakazkyTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tile5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UzivateleTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DokoncitTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.OtevreneZitrejsiZakazkyTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AdresarTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BalickyTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tile12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tile13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PrijemkyKosterTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PrijemKostryTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PrijemkyPNEUTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DezenyTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.KostryTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.VydejPrevodTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PohybyTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.VydejkyTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.katalogKEXTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.VydejkyVseTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
