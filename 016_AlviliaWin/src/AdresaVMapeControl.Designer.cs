namespace Alvilia.Win
{
    partial class AdresaVMapeControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            mapControl1 = new DevExpress.XtraMap.MapControl();
            azureMapDataProvider1 = new DevExpress.XtraMap.AzureMapDataProvider();
            imageLayer1 = new DevExpress.XtraMap.ImageLayer();
            ((System.ComponentModel.ISupportInitialize)mapControl1).BeginInit();
            SuspendLayout();
            mapControl1.Layers.Add(imageLayer1);
            mapControl1.Location = new System.Drawing.Point(388, 144);
            mapControl1.Name = "mapControl1";
            mapControl1.Size = new System.Drawing.Size(400, 200);
            mapControl1.TabIndex = 0;
            azureMapDataProvider1.AzureKey = "YOUR_AZURE_MAPS_KEY";

            azureMapDataProvider1.Tileset = DevExpress.XtraMap.AzureTileset.RoadLabels;
            imageLayer1.DataProvider = azureMapDataProvider1;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            Controls.Add(mapControl1);
            Name = "AdresaVMapeControl";
            Size = new System.Drawing.Size(884, 484);
            ((System.ComponentModel.ISupportInitialize)mapControl1).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraMap.MapControl mapControl1;
        private DevExpress.XtraMap.ImageLayer imageLayer1;
        private DevExpress.XtraMap.AzureMapDataProvider azureMapDataProvider1;
    }
}
