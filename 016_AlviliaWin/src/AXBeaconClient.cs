/*
 * Shows the entries of a DetailniNahledDat as labels in a DevExpress LayoutControl. Assigning
 * DetailDat calls AddField for each entry and then sizes the control to the layout root's minimum
 * size, which BeaconSize also reports. Values flagged as hyperlinks become clickable labels that
 * call Odskoc on their own UrceniDataSHodnotou.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using Alvilia.Aplikace.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Alvilia.Win
{
    public class AXBeaconClient : XtraUserControl
    {
        private DetailniNahledDat _DetailDat = null;
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup Root;

        public AXBeaconClient()
        {
            InitializeComponent();
        }

        public DetailniNahledDat DetailDat
        {
            get { return _DetailDat; }
            set
            {
                _DetailDat = value;

                foreach (var item in DetailDat)
                {
                    AddField(item.Nazev, item.Hodnoty.ToArray());
                }
                // Sizing comes after all fields are added, so the client area matches the full
                // layout.
                this.ClientSize = this.Root.MinSize;

            }
        }
        /// <summary>
        /// With no values, nothing is added. With three values, the first gets the caption and the
        /// other two are inserted without a caption, each below the previous one.
        /// </summary>
        public void AddField(string caption, params UrceniDataSHodnotou[] data)
        {
            if (data.Length == 0)
                return;



            var item = layoutControl1.Root.AddItem(caption, GetControl(data[0]));

            if (item != null)
                if (data.Length > 1)
                {
                    for (int i = 1; i < data.Length; i++)
                    {
                        // Inserting relative to the last added item keeps the values in their
                        // original order, stacked top to bottom.
                        item = layoutControl1.AddItem("", GetControl(data[i]), item, DevExpress.XtraLayout.Utils.InsertType.Bottom);
                        item.TextVisible = false;
                    }
                }
        }
        private Control GetControl(UrceniDataSHodnotou data)
        {
            if (data.JeHyperlink)
            {
                var label = new DevExpress.XtraEditors.HyperlinkLabelControl();
                label.Text = data.ToString();
                // The data object is kept in Tag so the click handler can reach it without a
                // separate map.
                label.Tag = data;
                label.Visible = true;
                label.HyperlinkClick += label_HyperlinkClick;

                return label;
            }
            else
            {
                var hyperLink = new DevExpress.XtraEditors.LabelControl();
                hyperLink.Text = data.ToString();
                hyperLink.Visible = true;
                return hyperLink;
            }
        }

        private void label_HyperlinkClick(object sender, HyperlinkClickEventArgs e)
        {
            // Both type checks must pass before the casts; any other sender or Tag is ignored.
            if (sender is HyperlinkLabelControl)
                if (((HyperlinkLabelControl)sender).Tag is UrceniDataSHodnotou)
                    ((UrceniDataSHodnotou)((HyperlinkLabelControl)sender).Tag).Odskoc();
        }
        public System.Drawing.Size BeaconSize
        {
            get
            {
                return this.Root.MinSize;
            }
        }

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
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsPrint.AppearanceGroupCaption.BackColor = System.Drawing.Color.LightGray;
            this.layoutControl1.OptionsPrint.AppearanceGroupCaption.Font = new System.Drawing.Font("Tahoma", 10.25F);
            this.layoutControl1.OptionsPrint.AppearanceGroupCaption.Options.UseBackColor = true;
            this.layoutControl1.OptionsPrint.AppearanceGroupCaption.Options.UseFont = true;
            this.layoutControl1.OptionsPrint.AppearanceGroupCaption.Options.UseTextOptions = true;
            this.layoutControl1.OptionsPrint.AppearanceGroupCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.layoutControl1.OptionsPrint.AppearanceGroupCaption.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.layoutControl1.OptionsPrint.AppearanceItemCaption.Options.UseTextOptions = true;
            this.layoutControl1.OptionsPrint.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.layoutControl1.OptionsPrint.AppearanceItemCaption.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.layoutControl1.Root = this.Root;
            this.layoutControl1.Size = new System.Drawing.Size(150, 150);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // Root
            // 
            this.Root.CustomizationFormText = "Root";
            this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.False;
            this.Root.GroupBordersVisible = false;
            this.Root.Location = new System.Drawing.Point(0, 0);
            this.Root.Name = "Root";
            this.Root.Size = new System.Drawing.Size(150, 150);
            this.Root.Text = "Root";
            this.Root.TextVisible = false;
            // 
            // AXBeaconClient
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.layoutControl1);
            this.Name = "AXBeaconClient";
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
