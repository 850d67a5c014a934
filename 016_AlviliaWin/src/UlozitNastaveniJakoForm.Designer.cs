using System.ComponentModel;

namespace Alvilia.Win
{
	partial class UlozitNastaveniJakoForm
	{
		private IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			_session?.Dispose();

			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Kód generovaný Návrhářem Windows Form

		/// <summary>
		/// Metoda vyžaduje k provedení návrháři - neupravujte obsah této metody v editoru kódu.
		/// </summary>
		private void InitializeComponent()
		{
            var resources = new ComponentResourceManager(typeof(UlozitNastaveniJakoForm));

			layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
			comboBoxEditSestaveni = new DevExpress.XtraEditors.ComboBoxEdit();
			checkEditVisible = new DevExpress.XtraEditors.CheckEdit();
			textEditVRezimu = new DevExpress.XtraEditors.TextEdit();
			textEditTypNastaveni = new DevExpress.XtraEditors.TextEdit();
			checkEditUzivatelska = new DevExpress.XtraEditors.CheckEdit();
			comboBoxEditRole = new DevExpress.XtraEditors.ComboBoxEdit();
			buttonStorno = new DevExpress.XtraEditors.SimpleButton();
			comboBoxEditOdvozeno = new DevExpress.XtraEditors.ComboBoxEdit();
			buttonUlozit = new DevExpress.XtraEditors.SimpleButton();
			VychozicheckEdit = new DevExpress.XtraEditors.CheckEdit();
			textEditNazev = new DevExpress.XtraEditors.TextEdit();
			layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
			layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
			layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
			layoutControlItem8 = new DevExpress.XtraLayout.LayoutControlItem();
			layoutControlGroup3 = new DevExpress.XtraLayout.LayoutControlGroup();
			layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
			emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
			layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
			layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
			layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
			layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
			layoutControlItem9 = new DevExpress.XtraLayout.LayoutControlItem();
			layoutControlItem10 = new DevExpress.XtraLayout.LayoutControlItem();
			layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
			layoutControlItem11 = new DevExpress.XtraLayout.LayoutControlItem();
			textEditTrida = new DevExpress.XtraEditors.TextEdit();
			layoutControlItem12 = new DevExpress.XtraLayout.LayoutControlItem();
			hyperlinkLabelControl1 = new DevExpress.XtraEditors.HyperlinkLabelControl();
			layoutControlItem13 = new DevExpress.XtraLayout.LayoutControlItem();
			((System.ComponentModel.ISupportInitialize)(layoutControl1)).BeginInit();
			layoutControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(comboBoxEditSestaveni.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(checkEditVisible.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(textEditVRezimu.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(textEditTypNastaveni.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(checkEditUzivatelska.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(comboBoxEditRole.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(comboBoxEditOdvozeno.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(VychozicheckEdit.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(textEditNazev.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlGroup1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlGroup2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem8)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlGroup3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(emptySpaceItem1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem7)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem6)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem9)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem10)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem11)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(textEditTrida.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem12)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem13)).BeginInit();
			SuspendLayout();
			// 
			// layoutControl1
			// 
			layoutControl1.Controls.Add(hyperlinkLabelControl1);
			layoutControl1.Controls.Add(textEditTrida);
			layoutControl1.Controls.Add(comboBoxEditSestaveni);
			layoutControl1.Controls.Add(checkEditVisible);
			layoutControl1.Controls.Add(textEditVRezimu);
			layoutControl1.Controls.Add(textEditTypNastaveni);
			layoutControl1.Controls.Add(checkEditUzivatelska);
			layoutControl1.Controls.Add(comboBoxEditRole);
			layoutControl1.Controls.Add(buttonStorno);
			layoutControl1.Controls.Add(comboBoxEditOdvozeno);
			layoutControl1.Controls.Add(buttonUlozit);
			layoutControl1.Controls.Add(VychozicheckEdit);
			layoutControl1.Controls.Add(textEditNazev);
			layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			layoutControl1.Location = new System.Drawing.Point(0, 0);
			layoutControl1.Name = "layoutControl1";
			layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(978, 323, 250, 350);
			layoutControl1.Root = layoutControlGroup1;
			layoutControl1.Size = new System.Drawing.Size(462, 324);
			layoutControl1.TabIndex = 0;
			layoutControl1.Text = "layoutControl1";
			// 
			// comboBoxEditSestaveni
			// 
			comboBoxEditSestaveni.Location = new System.Drawing.Point(107, 158);
			comboBoxEditSestaveni.Name = "comboBoxEditSestaveni";
			comboBoxEditSestaveni.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
			comboBoxEditSestaveni.Size = new System.Drawing.Size(324, 20);
			comboBoxEditSestaveni.StyleController = layoutControl1;
			comboBoxEditSestaveni.TabIndex = 18;
			// 
			// checkEditVisible
			// 
			checkEditVisible.Location = new System.Drawing.Point(107, 223);
			checkEditVisible.Name = "checkEditVisible";
			checkEditVisible.Properties.Caption = "Viditelný";
			checkEditVisible.Size = new System.Drawing.Size(324, 20);
			checkEditVisible.StyleController = layoutControl1;
			checkEditVisible.TabIndex = 17;
			// 
			// textEditVRezimu
			// 
			textEditVRezimu.Location = new System.Drawing.Point(107, 62);
			textEditVRezimu.Name = "textEditVRezimu";
			textEditVRezimu.Size = new System.Drawing.Size(324, 20);
			textEditVRezimu.StyleController = layoutControl1;
			textEditVRezimu.TabIndex = 16;
			// 
			// textEditTypNastaveni
			// 
			textEditTypNastaveni.Location = new System.Drawing.Point(107, 86);
			textEditTypNastaveni.Name = "textEditTypNastaveni";
			textEditTypNastaveni.Size = new System.Drawing.Size(324, 20);
			textEditTypNastaveni.StyleController = layoutControl1;
			textEditTypNastaveni.TabIndex = 15;
			// 
			// checkEditUzivatelska
			// 
			checkEditUzivatelska.Location = new System.Drawing.Point(107, 247);
			checkEditUzivatelska.Name = "checkEditUzivatelska";
			checkEditUzivatelska.Properties.Caption = "Uživatelské";
			checkEditUzivatelska.Size = new System.Drawing.Size(324, 20);
			checkEditUzivatelska.StyleController = layoutControl1;
			checkEditUzivatelska.TabIndex = 14;
			// 
			// comboBoxEditRole
			// 
			comboBoxEditRole.Location = new System.Drawing.Point(107, 134);
			comboBoxEditRole.Name = "comboBoxEditRole";
			comboBoxEditRole.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
			comboBoxEditRole.Size = new System.Drawing.Size(324, 20);
			comboBoxEditRole.StyleController = layoutControl1;
			comboBoxEditRole.TabIndex = 12;
			// 
			// buttonStorno
			// 
			buttonStorno.Location = new System.Drawing.Point(227, 295);
			buttonStorno.Name = "buttonStorno";
			buttonStorno.Size = new System.Drawing.Size(114, 22);
			buttonStorno.StyleController = layoutControl1;
			buttonStorno.TabIndex = 11;
			buttonStorno.Text = "Storno";
			// 
			// comboBoxEditOdvozeno
			// 
			comboBoxEditOdvozeno.Location = new System.Drawing.Point(107, 110);
			comboBoxEditOdvozeno.Name = "comboBoxEditOdvozeno";
			comboBoxEditOdvozeno.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
			comboBoxEditOdvozeno.Size = new System.Drawing.Size(324, 20);
			comboBoxEditOdvozeno.StyleController = layoutControl1;
			comboBoxEditOdvozeno.TabIndex = 10;
			// 
			// buttonUlozit
			// 
			buttonUlozit.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
			buttonUlozit.Location = new System.Drawing.Point(104, 295);
			buttonUlozit.Name = "buttonUlozit";
			buttonUlozit.Size = new System.Drawing.Size(119, 22);
			buttonUlozit.StyleController = layoutControl1;
			buttonUlozit.TabIndex = 8;
			buttonUlozit.Text = "Uložit";
			buttonUlozit.Click += buttonUlozit_Click;
			// 
			// VychozicheckEdit
			// 
			VychozicheckEdit.Location = new System.Drawing.Point(107, 199);
			VychozicheckEdit.Name = "VychozicheckEdit";
			VychozicheckEdit.Properties.Caption = "Výchozí";
			VychozicheckEdit.Size = new System.Drawing.Size(324, 20);
			VychozicheckEdit.StyleController = layoutControl1;
			VychozicheckEdit.TabIndex = 5;
			// 
			// textEditNazev
			// 
			textEditNazev.Location = new System.Drawing.Point(107, 14);
			textEditNazev.Name = "textEditNazev";
			textEditNazev.Size = new System.Drawing.Size(324, 20);
			textEditNazev.StyleController = layoutControl1;
			textEditNazev.TabIndex = 4;
			// 
			// layoutControlGroup1
			// 
			layoutControlGroup1.CustomizationFormText = "Root";
			layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
			layoutControlGroup1.GroupBordersVisible = false;
			layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlGroup2, layoutControlGroup3 });
			layoutControlGroup1.Name = "Root";
			layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
			layoutControlGroup1.Size = new System.Drawing.Size(445, 331);
			layoutControlGroup1.TextVisible = false;
			// 
			// layoutControlGroup2
			// 
			layoutControlGroup2.CustomizationFormText = "layoutControlGroup2";
			layoutControlGroup2.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
			layoutControlGroup2.GroupBordersVisible = false;
			layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem5, layoutControlItem8 });
			layoutControlGroup2.Location = new System.Drawing.Point(0, 291);
			layoutControlGroup2.Name = "layoutControlGroup2";
			layoutControlGroup2.Padding = new DevExpress.XtraLayout.Utils.Padding(100, 100, 0, 10);
			layoutControlGroup2.Size = new System.Drawing.Size(445, 40);
			// 
			// layoutControlItem5
			// 
			layoutControlItem5.Control = buttonUlozit;
			layoutControlItem5.CustomizationFormText = "layoutControlItem5";
			layoutControlItem5.Location = new System.Drawing.Point(0, 0);
			layoutControlItem5.Name = "layoutControlItem5";
			layoutControlItem5.Size = new System.Drawing.Size(123, 26);
			layoutControlItem5.TextSize = new System.Drawing.Size(0, 0);
			layoutControlItem5.TextVisible = false;
			// 
			// layoutControlItem8
			// 
			layoutControlItem8.Control = buttonStorno;
			layoutControlItem8.CustomizationFormText = "Storno";
			layoutControlItem8.Location = new System.Drawing.Point(123, 0);
			layoutControlItem8.Name = "layoutControlItem8";
			layoutControlItem8.Size = new System.Drawing.Size(118, 26);
			layoutControlItem8.Text = "Storno";
			layoutControlItem8.TextSize = new System.Drawing.Size(0, 0);
			layoutControlItem8.TextVisible = false;
			// 
			// layoutControlGroup3
			// 
			layoutControlGroup3.CustomizationFormText = "layoutControlGroup3";
			layoutControlGroup3.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
			layoutControlGroup3.GroupBordersVisible = false;
			layoutControlGroup3.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem1, emptySpaceItem1, layoutControlItem7, layoutControlItem3, layoutControlItem2, layoutControlItem6, layoutControlItem9, layoutControlItem10, layoutControlItem4, layoutControlItem11, layoutControlItem12, layoutControlItem13 });
			layoutControlGroup3.Location = new System.Drawing.Point(0, 0);
			layoutControlGroup3.Name = "layoutControlGroup3";
			layoutControlGroup3.OptionsItemText.AlignControlsWithHiddenText = true;
			layoutControlGroup3.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignModeGroup.AlignLocal;
			layoutControlGroup3.Size = new System.Drawing.Size(445, 291);
			// 
			// layoutControlItem1
			// 
			layoutControlItem1.Control = textEditNazev;
			layoutControlItem1.CustomizationFormText = "Název nastavení";
			layoutControlItem1.Location = new System.Drawing.Point(0, 0);
			layoutControlItem1.Name = "layoutControlItem1";
			layoutControlItem1.Size = new System.Drawing.Size(421, 24);
			layoutControlItem1.Text = "Název nastavení";
			layoutControlItem1.TextSize = new System.Drawing.Size(81, 13);
			// 
			// emptySpaceItem1
			// 
			emptySpaceItem1.AllowHotTrack = false;
			emptySpaceItem1.CustomizationFormText = "emptySpaceItem1";
			emptySpaceItem1.Location = new System.Drawing.Point(0, 257);
			emptySpaceItem1.MinSize = new System.Drawing.Size(405, 10);
			emptySpaceItem1.Name = "emptySpaceItem1";
			emptySpaceItem1.Size = new System.Drawing.Size(421, 10);
			emptySpaceItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			emptySpaceItem1.TextSize = new System.Drawing.Size(81, 0);
			// 
			// layoutControlItem7
			// 
			layoutControlItem7.Control = comboBoxEditOdvozeno;
			layoutControlItem7.CustomizationFormText = "Odvozeno z";
			layoutControlItem7.Location = new System.Drawing.Point(0, 96);
			layoutControlItem7.Name = "layoutControlItem7";
			layoutControlItem7.Size = new System.Drawing.Size(421, 24);
			layoutControlItem7.Text = "Odvozeno z";
			layoutControlItem7.TextSize = new System.Drawing.Size(81, 13);
			// 
			// layoutControlItem3
			// 
			layoutControlItem3.Control = comboBoxEditRole;
			layoutControlItem3.CustomizationFormText = "Role";
			layoutControlItem3.Location = new System.Drawing.Point(0, 120);
			layoutControlItem3.Name = "layoutControlItem3";
			layoutControlItem3.Size = new System.Drawing.Size(421, 24);
			layoutControlItem3.Text = "Role";
			layoutControlItem3.TextSize = new System.Drawing.Size(81, 13);
			// 
			// layoutControlItem2
			// 
			layoutControlItem2.Control = VychozicheckEdit;
			layoutControlItem2.CustomizationFormText = "layoutControlItem2";
			layoutControlItem2.Location = new System.Drawing.Point(0, 185);
			layoutControlItem2.Name = "layoutControlItem2";
			layoutControlItem2.Size = new System.Drawing.Size(421, 24);
			layoutControlItem2.TextSize = new System.Drawing.Size(81, 0);
			layoutControlItem2.TextVisible = false;
			// 
			// layoutControlItem6
			// 
			layoutControlItem6.Control = checkEditUzivatelska;
			layoutControlItem6.CustomizationFormText = "layoutControlItem6";
			layoutControlItem6.Location = new System.Drawing.Point(0, 233);
			layoutControlItem6.Name = "layoutControlItem6";
			layoutControlItem6.Size = new System.Drawing.Size(421, 24);
			layoutControlItem6.TextSize = new System.Drawing.Size(81, 0);
			layoutControlItem6.TextVisible = false;
			// 
			// layoutControlItem9
			// 
			layoutControlItem9.Control = textEditTypNastaveni;
			layoutControlItem9.CustomizationFormText = "Typ nastavení";
			layoutControlItem9.Location = new System.Drawing.Point(0, 72);
			layoutControlItem9.Name = "layoutControlItem9";
			layoutControlItem9.Size = new System.Drawing.Size(421, 24);
			layoutControlItem9.Text = "Typ nastavení";
			layoutControlItem9.TextSize = new System.Drawing.Size(81, 13);
			// 
			// layoutControlItem10
			// 
			layoutControlItem10.Control = textEditVRezimu;
			layoutControlItem10.CustomizationFormText = "V režimu";
			layoutControlItem10.Location = new System.Drawing.Point(0, 48);
			layoutControlItem10.Name = "layoutControlItem10";
			layoutControlItem10.Size = new System.Drawing.Size(421, 24);
			layoutControlItem10.Text = "Varianta";
			layoutControlItem10.TextSize = new System.Drawing.Size(81, 13);
			// 
			// layoutControlItem4
			// 
			layoutControlItem4.Control = checkEditVisible;
			layoutControlItem4.Location = new System.Drawing.Point(0, 209);
			layoutControlItem4.Name = "layoutControlItem4";
			layoutControlItem4.Size = new System.Drawing.Size(421, 24);
			layoutControlItem4.Text = "Viditelný";
			layoutControlItem4.TextSize = new System.Drawing.Size(81, 0);
			layoutControlItem4.TextVisible = false;
			// 
			// layoutControlItem11
			// 
			layoutControlItem11.Control = comboBoxEditSestaveni;
			layoutControlItem11.Location = new System.Drawing.Point(0, 144);
			layoutControlItem11.Name = "layoutControlItem11";
			layoutControlItem11.Size = new System.Drawing.Size(421, 24);
			layoutControlItem11.Text = "Sestavení";
			layoutControlItem11.TextSize = new System.Drawing.Size(81, 13);
			// 
			// textEditTrida
			// 
			textEditTrida.Location = new System.Drawing.Point(107, 38);
			textEditTrida.Name = "textEditTrida";
			textEditTrida.Size = new System.Drawing.Size(324, 20);
			textEditTrida.StyleController = layoutControl1;
			textEditTrida.TabIndex = 19;
			// 
			// layoutControlItem12
			// 
			layoutControlItem12.Control = textEditTrida;
			layoutControlItem12.Location = new System.Drawing.Point(0, 24);
			layoutControlItem12.Name = "layoutControlItem12";
			layoutControlItem12.Size = new System.Drawing.Size(421, 24);
			layoutControlItem12.Text = "Třída";
			layoutControlItem12.TextSize = new System.Drawing.Size(81, 13);
			// 
			// hyperlinkLabelControl1
			// 
			hyperlinkLabelControl1.Location = new System.Drawing.Point(107, 182);
			hyperlinkLabelControl1.Name = "hyperlinkLabelControl1";
			hyperlinkLabelControl1.Size = new System.Drawing.Size(66, 13);
			hyperlinkLabelControl1.StyleController = layoutControl1;
			hyperlinkLabelControl1.TabIndex = 20;
			hyperlinkLabelControl1.Text = "více informací";
			// 
			// layoutControlItem13
			// 
			layoutControlItem13.Control = hyperlinkLabelControl1;
			layoutControlItem13.Location = new System.Drawing.Point(0, 168);
			layoutControlItem13.Name = "layoutControlItem13";
			layoutControlItem13.Size = new System.Drawing.Size(421, 17);
			layoutControlItem13.TextSize = new System.Drawing.Size(81, 0);
			layoutControlItem13.TextVisible = false;
			layoutControlItem13.Click += layoutControlItem13_Click;
			// 
			// UlozitNastaveniJakoForm
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			ClientSize = new System.Drawing.Size(462, 324);
			Controls.Add(layoutControl1);
			IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("UlozitNastaveniJakoForm.IconOptions.Icon")));
			IconOptions.ImageUri.Uri = "scheduling/viewsettings";
			Name = "UlozitNastaveniJakoForm";
			ShowInTaskbar = false;
			Text = "Uložení nastavení formuláře";
			((System.ComponentModel.ISupportInitialize)(layoutControl1)).EndInit();
			layoutControl1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(comboBoxEditSestaveni.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(checkEditVisible.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(textEditVRezimu.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(textEditTypNastaveni.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(checkEditUzivatelska.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(comboBoxEditRole.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(comboBoxEditOdvozeno.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(VychozicheckEdit.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(textEditNazev.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlGroup1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlGroup2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem8)).EndInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlGroup3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(emptySpaceItem1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem7)).EndInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem6)).EndInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem9)).EndInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem10)).EndInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem11)).EndInit();
			((System.ComponentModel.ISupportInitialize)(textEditTrida.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem12)).EndInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem13)).EndInit();
			ResumeLayout(false);
		}

		#endregion

		private DevExpress.XtraLayout.LayoutControl layoutControl1;
		private DevExpress.XtraEditors.SimpleButton buttonUlozit;
		private DevExpress.XtraEditors.CheckEdit VychozicheckEdit;
		private DevExpress.XtraEditors.TextEdit textEditNazev;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup3;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
		private DevExpress.XtraEditors.SimpleButton buttonStorno;
		private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditOdvozeno;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem8;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
		private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
		private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditRole;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
		private DevExpress.XtraEditors.CheckEdit checkEditUzivatelska;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
		private DevExpress.XtraEditors.TextEdit textEditTypNastaveni;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem9;
		private DevExpress.XtraEditors.TextEdit textEditVRezimu;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem10;
		private DevExpress.XtraEditors.CheckEdit checkEditVisible;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
		private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditSestaveni;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem11;
		private DevExpress.XtraEditors.TextEdit textEditTrida;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem12;
		private DevExpress.XtraEditors.HyperlinkLabelControl hyperlinkLabelControl1;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem13;
	}
}
