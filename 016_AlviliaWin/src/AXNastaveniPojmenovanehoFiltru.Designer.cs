using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;

namespace Alvilia.Win
{
	public partial class AXNastaveniPojmenovanehoFiltru : DevExpress.XtraEditors.XtraUserControl
	{
		private AXNamedFilter _Filter;
		private System.ComponentModel.IContainer components;
		private DevExpress.XtraLayout.LayoutControl layoutControl1;
		private DevExpress.XtraLayout.LayoutControlGroup Root;
		private DevExpress.XtraEditors.SimpleButton simpleButton3;
		private DevExpress.XtraEditors.SimpleButton simpleButton2;
		private DevExpress.XtraEditors.SimpleButton simpleButton1;
		private DevExpress.XtraEditors.TextEdit textEdit1;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
		private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
		private DevExpress.Utils.ImageCollection imageCollection1;
		private DevExpress.XtraEditors.CheckEdit checkEdit1;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
		
		public AXNastaveniPojmenovanehoFiltru()
		{
			InitializeComponent();
		}

		public AXNamedFilter Filter
		{
			get { return _Filter; }
			set
			{
				_Filter = value;
				if (value != null)
					textEdit1.Text = value.Caption;
			}
		}

		public CriteriaOperator Criteria { get; set; }


		private void simpleButton1_Click(object sender, System.EventArgs e)
		{
			if (Filter != null)
			{
				Filter.SetFilter(Criteria);
				Filter.Caption = textEdit1.Text;
			}
		}

		private void simpleButton2_Click(object sender, System.EventArgs e)
		{
			if (Filter != null)

			{
				Filter.SetFilter(Criteria);
			}
		}

		private void simpleButton3_Click(object sender, System.EventArgs e)
		{
			if (Filter != null)

			{
				Filter.Delete();
			}

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AXNastaveniPojmenovanehoFiltru));
			layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
			simpleButton3 = new DevExpress.XtraEditors.SimpleButton();
			simpleButton2 = new DevExpress.XtraEditors.SimpleButton();
			simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
			textEdit1 = new DevExpress.XtraEditors.TextEdit();
			Root = new DevExpress.XtraLayout.LayoutControlGroup();
			layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
			layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
			layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
			layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
			emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
			imageCollection1 = new DevExpress.Utils.ImageCollection(components);
			checkEdit1 = new DevExpress.XtraEditors.CheckEdit();
			layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
			((System.ComponentModel.ISupportInitialize)(layoutControl1)).BeginInit();
			layoutControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(textEdit1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(Root)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(emptySpaceItem1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(imageCollection1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(checkEdit1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem5)).BeginInit();
			SuspendLayout();
			// 
			// layoutControl1
			// 
			layoutControl1.Controls.Add(checkEdit1);
			layoutControl1.Controls.Add(simpleButton3);
			layoutControl1.Controls.Add(simpleButton2);
			layoutControl1.Controls.Add(simpleButton1);
			layoutControl1.Controls.Add(textEdit1);
			layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			layoutControl1.Location = new System.Drawing.Point(0, 0);
			layoutControl1.Name = "layoutControl1";
			layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(611, 307, 250, 350);
			layoutControl1.OptionsPrint.AppearanceGroupCaption.BackColor = System.Drawing.Color.LightGray;
			layoutControl1.OptionsPrint.AppearanceGroupCaption.Font = new System.Drawing.Font("Tahoma", 10.25F);
			layoutControl1.OptionsPrint.AppearanceGroupCaption.Options.UseBackColor = true;
			layoutControl1.OptionsPrint.AppearanceGroupCaption.Options.UseFont = true;
			layoutControl1.OptionsPrint.AppearanceGroupCaption.Options.UseTextOptions = true;
			layoutControl1.OptionsPrint.AppearanceGroupCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			layoutControl1.OptionsPrint.AppearanceGroupCaption.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			layoutControl1.OptionsPrint.AppearanceItemCaption.Options.UseTextOptions = true;
			layoutControl1.OptionsPrint.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			layoutControl1.OptionsPrint.AppearanceItemCaption.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			layoutControl1.Root = Root;
			layoutControl1.Size = new System.Drawing.Size(399, 161);
			layoutControl1.TabIndex = 0;
			layoutControl1.Text = "layoutControl1";
			// 
			// simpleButton3
			// 
			simpleButton3.Location = new System.Drawing.Point(296, 85);
			simpleButton3.Name = "simpleButton3";
			simpleButton3.Size = new System.Drawing.Size(91, 22);
			simpleButton3.StyleController = layoutControl1;
			simpleButton3.TabIndex = 7;
			simpleButton3.Text = "Vymazat";
			simpleButton3.Click += new System.EventHandler(simpleButton3_Click);
			// 
			// simpleButton2
			// 
			simpleButton2.Location = new System.Drawing.Point(201, 85);
			simpleButton2.Name = "simpleButton2";
			simpleButton2.Size = new System.Drawing.Size(91, 22);
			simpleButton2.StyleController = layoutControl1;
			simpleButton2.TabIndex = 6;
			simpleButton2.Text = "Uložit jako";
			simpleButton2.Click += new System.EventHandler(simpleButton2_Click);
			// 
			// simpleButton1
			// 
			simpleButton1.Location = new System.Drawing.Point(106, 85);
			simpleButton1.Name = "simpleButton1";
			simpleButton1.Size = new System.Drawing.Size(91, 22);
			simpleButton1.StyleController = layoutControl1;
			simpleButton1.TabIndex = 5;
			simpleButton1.Text = "Uložit";
			simpleButton1.Click += new System.EventHandler(simpleButton1_Click);
			// 
			// textEdit1
			// 
			textEdit1.Location = new System.Drawing.Point(12, 28);
			textEdit1.Name = "textEdit1";
			textEdit1.Size = new System.Drawing.Size(375, 20);
			textEdit1.StyleController = layoutControl1;
			textEdit1.TabIndex = 4;
			// 
			// Root
			// 
			Root.CustomizationFormText = "Root";
			Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
			Root.GroupBordersVisible = false;
			Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
				layoutControlItem1,
				layoutControlItem2,
				layoutControlItem3,
				layoutControlItem4,
				emptySpaceItem1,
				layoutControlItem5});
			Root.Location = new System.Drawing.Point(0, 0);
			Root.Name = "Root";
			Root.Size = new System.Drawing.Size(399, 161);
			Root.Text = "Root";
			Root.TextVisible = false;
			// 
			// layoutControlItem1
			// 
			layoutControlItem1.Control = textEdit1;
			layoutControlItem1.CustomizationFormText = "Pojmenovaný filtr";
			layoutControlItem1.Location = new System.Drawing.Point(0, 0);
			layoutControlItem1.Name = "layoutControlItem1";
			layoutControlItem1.Size = new System.Drawing.Size(379, 40);
			layoutControlItem1.Text = "Pojmenovaný filtr";
			layoutControlItem1.TextLocation = DevExpress.Utils.Locations.Top;
			layoutControlItem1.TextSize = new System.Drawing.Size(84, 13);
			// 
			// layoutControlItem2
			// 
			layoutControlItem2.Control = simpleButton1;
			layoutControlItem2.CustomizationFormText = "layoutControlItem2";
			layoutControlItem2.Location = new System.Drawing.Point(94, 73);
			layoutControlItem2.Name = "layoutControlItem2";
			layoutControlItem2.Size = new System.Drawing.Size(95, 68);
			layoutControlItem2.Text = "layoutControlItem2";
			layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
			layoutControlItem2.TextVisible = false;
			// 
			// layoutControlItem3
			// 
			layoutControlItem3.Control = simpleButton2;
			layoutControlItem3.CustomizationFormText = "layoutControlItem3";
			layoutControlItem3.Location = new System.Drawing.Point(189, 73);
			layoutControlItem3.Name = "layoutControlItem3";
			layoutControlItem3.Size = new System.Drawing.Size(95, 68);
			layoutControlItem3.Text = "layoutControlItem3";
			layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
			layoutControlItem3.TextVisible = false;
			// 
			// layoutControlItem4
			// 
			layoutControlItem4.Control = simpleButton3;
			layoutControlItem4.CustomizationFormText = "layoutControlItem4";
			layoutControlItem4.Location = new System.Drawing.Point(284, 73);
			layoutControlItem4.Name = "layoutControlItem4";
			layoutControlItem4.Size = new System.Drawing.Size(95, 68);
			layoutControlItem4.Text = "layoutControlItem4";
			layoutControlItem4.TextSize = new System.Drawing.Size(0, 0);
			layoutControlItem4.TextVisible = false;
			// 
			// emptySpaceItem1
			// 
			emptySpaceItem1.AllowHotTrack = false;
			emptySpaceItem1.CustomizationFormText = "emptySpaceItem1";
			emptySpaceItem1.Location = new System.Drawing.Point(0, 73);
			emptySpaceItem1.Name = "emptySpaceItem1";
			emptySpaceItem1.Size = new System.Drawing.Size(137, 443);
			emptySpaceItem1.Text = "emptySpaceItem1";
			emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
			// 
			// imageCollection1
			// 
			imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
			// 
			// checkEdit1
			// 
			checkEdit1.Location = new System.Drawing.Point(12, 52);
			checkEdit1.Name = "checkEdit1";
			checkEdit1.Properties.Caption = "uživatelský";
			checkEdit1.Size = new System.Drawing.Size(375, 19);
			checkEdit1.StyleController = layoutControl1;
			checkEdit1.TabIndex = 8;
			// 
			// layoutControlItem5
			// 
			layoutControlItem5.Control = checkEdit1;
			layoutControlItem5.CustomizationFormText = "layoutControlItem5";
			layoutControlItem5.Location = new System.Drawing.Point(0, 40);
			layoutControlItem5.Name = "layoutControlItem5";
			layoutControlItem5.Size = new System.Drawing.Size(379, 33);
			layoutControlItem5.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 10);
			layoutControlItem5.Text = "layoutControlItem5";
			layoutControlItem5.TextSize = new System.Drawing.Size(0, 0);
			layoutControlItem5.TextVisible = false;
			// 
			// AXNastaveniPojmenovanehoFiltru
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			Controls.Add(layoutControl1);
			Name = "AXNastaveniPojmenovanehoFiltru";
			Size = new System.Drawing.Size(399, 161);
			((System.ComponentModel.ISupportInitialize)(layoutControl1)).EndInit();
			layoutControl1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(textEdit1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(Root)).EndInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(emptySpaceItem1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(imageCollection1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(checkEdit1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem5)).EndInit();
			ResumeLayout(false);
		}
	}
}
