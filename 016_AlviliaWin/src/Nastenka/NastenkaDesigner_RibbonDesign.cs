/*
 * Hosts a DevExpress dashboard designer on a ribbon form and edits a dashboard layout that is
 * stored as XML on an AXNastenkaControl. Call Nacti first. It keeps the control in Serialization
 * and creates any missing extract data files under the common "DashboardsDesign" folder. It then
 * loads the layout into the designer. While designing, the ConfigureDataConnection handler gives
 * extract connections the same file paths and gives MS SQL connections the SupervisorCore
 * credentials. Two ribbon buttons write the edited layout back through Serialization and
 * Serializace, either over the current record or as a new one.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.DashboardWin;
using DevExpress.DashboardWin.Native;
using Torravio.Win.Controls;
using Alvilia.Aplikace.Forms;
using DevExpress.XtraNavBar;
using Torravio.Framework.Application;
using Alvilia.Aplikace;
using Torravio.Framework;
using DevExpress.DashboardCommon;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.XtraScheduler;
using DevExpress.Data.Linq.Helpers;
using System.Linq;
using System.IO;
using Torravio.Framework.Core;
using DevExpress.XtraEditors;
using DevExpress.DataAccess.Json;
using DevExpress.XtraReports.UI;

namespace Alvilia.Win.Nastenka
{
    public partial class NastenkaDesigner : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        public NastenkaDesigner()
        {
            InitializeComponent();
            // The handlers are attached in code after InitializeComponent, so they are already in
            // place before Nacti assigns a dashboard to the designer.
            dashboardDesigner1.DataLoading += new DevExpress.DashboardCommon.DataLoadingEventHandler(this.dashboardDesigner1_DataLoading);
            dashboardDesigner1.ConfigureDataConnection += new DevExpress.DashboardCommon.DashboardConfigureDataConnectionEventHandler(this.DashboardDesigner1_ConfigureDataConnection);
            dashboardDesigner1.DashboardItemClick += new DevExpress.DashboardWin.DashboardItemMouseActionEventHandler(this.DashboardDesigner1_DashboardItemClick);
            dashboardDesigner1.PopupMenuShowing += new DevExpress.DashboardWin.DashboardPopupMenuShowingEventHandler(this.DashboardDesigner1_PopupMenuShowing);
        }
        /// <summary>
        /// Serialization is only released here, not disposed; the designer's dashboard is disposed
        /// together with its data sources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if(Serialization != null)
                {
                    Serialization = null;
                }
                if(dashboardDesigner1?.Dashboard != null)
                {
                    // Each data source is disposed before the dashboard that holds it.
                    dashboardDesigner1.Dashboard.DataSources.ForEach((p) => { p.Dispose(); });
                    dashboardDesigner1.Dashboard.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void DashboardDesigner1_PopupMenuShowing(object sender, DashboardPopupMenuShowingEventArgs e)
        {
            // The extra menu entry appears only for a click on an item's caption. The item name
            // travels in the button's Tag so Button_ItemClick knows which item to change, and each
            // menu opening builds a new button.
            if (e.DashboardItemArea == DashboardItemArea.DashboardItemCaption)
            {
                BarButtonItem button = new BarButtonItem() { Caption = "Změna názvu prvku", Tag = e.DashboardItemName };
                button.ItemClick += Button_ItemClick;
                e.Menu.AddItem(button);
            }
        }

        private void DashboardDesigner1_DataItemPopupMenuShowing(object sender, DataItemPopupMenuShowingEventArgs e)
        {

        }
        private void Button_ItemClick(object sender, ItemClickEventArgs e)
        {
            // A Tag that is null or not a string ends the click without changes.
            string selected = e.Item.Tag as string;
            if (selected != null)
            {

                // The menu entry edits the item's "drilldown" custom property, and its current
                // value pre-fills the input box.
                String custom = dashboardDesigner1.Dashboard.Items[selected].CustomProperties.GetValue("drilldown");
                custom = XtraInputBox.Show("Změna názvu prvku", "Zadejte nový název prvku", custom);
                // A cancelled or cleared input box gives null or an empty string, and in that case
                // the property keeps its old value.
                if (custom?.Length > 0)
                {
                    dashboardDesigner1.Dashboard.Items[selected].CustomProperties.SetValue("drilldown", custom, true);
                }
            }
        }

        private void DashboardDesigner1_DashboardItemClick(object sender, DashboardItemMouseActionEventArgs e)
        {
        }

        private void DashboardDesigner1_ConfigureDataConnection(object sender, DevExpress.DashboardCommon.DashboardConfigureDataConnectionEventArgs e)
        {
            // The credentials and database name are replaced only when the connection is MS SQL
            // and SupervisorCore also reports an MS SQL database; other connection types pass
            // through unchanged.
            MsSqlConnectionParameters msSqlParams = e.ConnectionParameters as MsSqlConnectionParameters;
            if (msSqlParams != null && SupervisorCore.DatabaseType == SupervisorCore.AXDatabaseTypeEnum.MSSQLDatabase)
            {                
                msSqlParams.UserName = SupervisorCore.DatabaseUserName;
                msSqlParams.Password = SupervisorCore.DatabasePassword;                
                msSqlParams.DatabaseName = SupervisorCore.DatabaseName;
            }   
            var extractDataSourceParameters = e.ConnectionParameters as ExtractDataSourceConnectionParameters;
            if (extractDataSourceParameters != null)
            {
                // Create a folder for storing an extract file in Documents and All Users.
                var extractFileFolder = SupervisorCore.PlatformSuperVisor.GetCommonDataFolder("DashboardsDesign"); 
                // The source is matched on either ComponentName or Name against e.DataSourceName.
                // If there is no match or no dashboard, that part of the file name interpolates as
                // empty text. For example, database "Firma", title "Prodej" and source "Import1"
                // give "Firma_Prodej_Import1.dat".
                var dashboardExtractDataSource = dashboardDesigner1.Dashboard?.DataSources.OfType<DashboardExtractDataSource>().FirstOrDefault(d => d.ComponentName == e.DataSourceName || d.Name == e.DataSourceName);
                // The extract data source this connection belongs to names the file, as in Nacti,
                // which uses each source's own name.
                var extractFileName = $"{SupervisorCore.DatabaseName}_{dashboardDesigner1.Dashboard?.Title.Text}_{dashboardExtractDataSource?.Name}.dat";
                // This path has to match the one Nacti builds, or the designer would point at a
                // file other than the one Nacti created.
                extractDataSourceParameters.FileName = Path.Combine(extractFileFolder.FullName, extractFileName);
            }
            // The update branch repeats the same lookup and naming, so a refresh targets the same
            // .dat file that the plain extract connection uses.
            var updateExtractParameters = e.ConnectionParameters as UpdateExtractDataSourceConnectionParameters;
            if (updateExtractParameters != null)
            {
                // Create a folder for storing an extract file in Documents and All Users.
                var extractFileFolder = SupervisorCore.PlatformSuperVisor.GetCommonDataFolder("DashboardsDesign");
                var dashboardExtractDataSource = dashboardDesigner1.Dashboard?.DataSources.OfType<DashboardExtractDataSource>().FirstOrDefault(d => d.ComponentName == e.DataSourceName || d.Name == e.DataSourceName);
                var extractFileName = $"{SupervisorCore.DatabaseName}_{dashboardDesigner1.Dashboard?.Title.Text}_{dashboardExtractDataSource?.Name}.dat";
                updateExtractParameters.FileName = Path.Combine(extractFileFolder.FullName, extractFileName);
            }
        }

        private void dashboardDesigner1_DataLoading(object sender, DevExpress.DashboardCommon.DataLoadingEventArgs e)
        {

        }

        public void Nacti(AXNastenkaControl nastenku)
        {
            // Both save buttons return without acting while Serialization is null, so Nacti must
            // run first.
            Serialization = nastenku;
            // This first dashboard is temporary and is used only to read the data sources and the
            // title from the stored layout so the missing extract files can be created.
            KlasikDashboard kd = new KlasikDashboard();
            kd.Load(nastenku.XmlLayout);
            foreach (IDashboardDataSource p in kd.DataSources)
            {
                if (p is DashboardExtractDataSource pd)
                {
                    // Create a folder for a file in Documents and All Users.
                    var extractFileFolder = SupervisorCore.PlatformSuperVisor.GetCommonDataFolder("DashboardsDesign");
                    // Specify the extract file name and folder (Documents and All Users).
                    var extractFileName = $"{SupervisorCore.DatabaseName}_{kd?.Title.Text}_{p?.Name}.dat"; // kd, protože potřebujeme název nástěnky a název importu ze serializace
                    pd.FileName = Path.Combine(extractFileFolder.FullName, extractFileName);
                    // An existing file is reused as it is, and only a missing file triggers
                    // UpdateExtractFile. A failure is logged and shown to the user, and the loop
                    // moves on to the next source, so the designer still opens.
                    if (!File.Exists(pd.FileName))
                    {
                        try
                        {
                            pd.UpdateExtractFile();
                        }
                        catch (Exception ex)
                        {
                            SupervisorCore.LogException(ex);
                            SupervisorCore.ShowDialogMessage(ex.Message);
                        }                        
                    }                    
                }                
            }
            // The temporary dashboard and its sources are disposed. A fresh instance is assigned
            // to the designer before Load, so the layout loads into the dashboard the designer
            // displays.
            kd.DataSources.ForEach((x) => { x.Dispose(); });
            kd.Dispose();
            kd = new KlasikDashboard();
            dashboardDesigner1.Dashboard = kd;
            kd.Load(nastenku.XmlLayout);
        }

        private void barButtonItem1_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Overwrites the loaded record, but only after the user confirms with Yes.
            if(Serialization != null)
            {
                if (SupervisorCore.ShowDialogMessage("Opravdu si přejete uložit změny serializace?", "", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.Yes)
                {
                    // Change tracking starts before the layout, form XML and name are changed, and
                    // Ulozit(false) runs only after all of them are set.
                    Serializace.ZacniSledovatZmeny();
                    // Uložení aktuálního stavu nástěnky do customkey                    
                    MemoryStream stream = new MemoryStream();
                    dashboardDesigner1.Dashboard.SaveToXml(stream);
                    // The form is loaded if needed before its Serialization members are read or
                    // written.
                    Serialization.Form.LoadIfNeeded();
                    Serialization.XmlLayout = stream.ToXml();
                    Serialization.Form.Serialization.XmlSerialization = Serialization.Form.GetXMLSerialization(SupervisorCore.UserTypeEnum.XmlSerialization);
                    // The stored name always follows the dashboard's current title.
                    Serialization.Form.Serialization.Name = dashboardDesigner1.Dashboard.Title.Text;
                    Serializace.Ulozit(false);                    
                }                
            }
        }

        private void barButtonItem2_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Save-as needs a loaded serialization, and a blank or cancelled name stops the method
            // before the confirmation dialog.
            if (Serialization == null) return;
            String nazev = XtraInputBox.Show("Zadejte název nové nástěnky", "Název nástěnky", dashboardDesigner1.Dashboard?.Title.Text);
            if (string.IsNullOrWhiteSpace(nazev)) return;
            if (SupervisorCore.ShowDialogMessage("Opravdu si přejete založit nástěnku jako " + nazev + "?", "", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.Yes)
            {
                Serializace.ZacniSledovatZmeny();
                // Uložení aktuálního stavu nástěnky do customkey                    
                MemoryStream stream = new MemoryStream();
                dashboardDesigner1.Dashboard.SaveToXml(stream);                
                // The current layout is written into the loaded serialization's XmlLayout first.
                // Then a new object serialization named nazev is created for the same form and
                // given the form's XMLSerialization, and one Ulozit(false) call saves both.
                Serialization.XmlLayout = stream.ToXml();
                var ko = AplikaceHelper.DejNovouSerializaciObjektu(nazev, null, Serialization.Form, false);
                ko.XmlSerialization = Serialization.Form.XMLSerialization;                                
                Serializace.Ulozit(false);
            }            
        }
    }
}
