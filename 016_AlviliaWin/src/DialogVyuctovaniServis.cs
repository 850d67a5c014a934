/*
 * Settlement dialog for a service order. The user can tick issuing a delivery note or receipt,
 * enter a date and an amount received, and pick one of three radio options that share
 * RadioGroupIndex 1 (DL for invoicing, cash receipt, card receipt). The user can also tick
 * printing and set a copy count and a print report. Dokončit sets DialogResult.OK and Zpět does
 * not, so the caller checks the result before reading PocetKopiiTiskoveSestavy and
 * KlicTiskoveSestavy. The loan and its final delivery note are looked up on demand from the
 * focused record of the form passed in through FormDoklad.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using Alvilia.Aplikace;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Win
{
    public class DialogVyuctovaniServis : AXDialogoveOkno
    {
        /// <summary>
        /// Backing field for FormDoklad; Zapujcka reads it through a cast to FormData, so any other
        /// form type yields no loan.
        /// </summary>
        private Alvilia.Aplikace.Forms.FormKarta _FormDoklad;
        private System.ComponentModel.IContainer components;
        private LayoutControl layoutControl1;
        private LayoutControlGroup layoutControlGroup1;
        private SimpleButton simpleButton2;
        private SimpleButton simpleButtonDokoncit;
        private LayoutControlGroup layoutControlGroup2;
        private LayoutControlGroup layoutControlGroup5;
        private LayoutControlItem layoutControlItem9;
        private LayoutControlItem layoutControlItem10;
        private DevExpress.Utils.ImageCollection imageCollection1;
        private ComboBoxEdit comboBoxEdit1;
        private LayoutControlItem layoutControlItem1;
        private CheckEdit checkEditTiskSmlouvy;
        private LayoutControlGroup layoutControlGroup6;
        private LayoutControlItem layoutControlItem5;
        private CheckEdit checkEditProdejkaKartou;
        private CheckEdit checkEditnaProdejkaHotove;
        private CheckEdit checkEditVystavitDL;
        private LayoutControlItem layoutControlItem18;
        private LayoutControlItem layoutControlItem2;
        private LayoutControlItem layoutControlItem12;
        private LayoutControlGroup layoutControlGroup3;
        /// <summary>
        /// Print copy count; it starts at 0 and is rewritten whenever the print checkbox changes.
        /// </summary>
        private SpinEdit spinEdit1;
        private LayoutControlItem layoutControlItem6;
        private DateEdit dateEditPrijetiJistiny;
        private LayoutControlItem layoutControlItem7;
        private CheckEdit checkEditDLkfakturaci;
        private TextEdit textEditJistinaPrijat;
        private LayoutControlItem layoutControlItem4;
        private LayoutControlItem layoutControlItem3;

        public DialogVyuctovaniServis()
        {
            InitializeComponent();
            // KeyPreview lets the form's KeyDown see keys before the focused editor does.
            this.KeyPreview = true;
            this.KeyDown += DialogKasy_KeyDown;
            this.StartPosition = FormStartPosition.CenterParent;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
           
            // Width is fixed at 450, overriding the designer's 360, while height comes from the
            // root group's minimum so every row fits.
            this.ClientSize = new System.Drawing.Size(450, this.layoutControl1.Root.MinSize.Height);
        }
        private void DialogKasy_KeyDown(object sender, KeyEventArgs e)
        {

        }
        public Alvilia.Aplikace.Forms.FormKarta FormDoklad
        {
            get
            {
                return _FormDoklad;
            }

            set
            {
                _FormDoklad = value;
            }
        }

        public int PocetKopiiTiskoveSestavy
        {
            get
            {
                // The spin editor holds a decimal, for example 2m, which converts to 2; a null
                // value converts to 0.
                return Convert.ToInt32(spinEdit1.EditValue);
            }
        }

        public int? KlicTiskoveSestavy
        {
            get
            {
                // The as-cast gives null when nothing is selected or the item is not a
                // Serializace, and ?. then returns a null key instead of throwing.
                Serializace Serializace = comboBoxEdit1.EditValue as Serializace;
                return Serializace?.Oid;
            }
        }

        private DodaciList Dodak
        {
            get
            {
                var Zapujcka = this.Zapujcka;
                // Takes the first loan document whose kind is DL_konečný; it yields null if no
                // loan is focused, no such document exists or that document is not a DodaciList.
                return Zapujcka?.DokladyZapujcky.FirstOrDefault(x => x.DruhDokladu == DruhDokladuZapujckyEnum.DL_konečný)?.Doklad as DodaciList;
            }
        }

        private Zapujcka Zapujcka
        {
            get
            {
                // Both casts are as-casts, so a missing form, a non-FormData form or a focused
                // object of another type all give null.
                var FormDoklad = this.FormDoklad as Aplikace.Forms.FormData;
                return FormDoklad?.FocusedDataObject as Zapujcka;
            }
        }

        private void simpleButtonDokoncit_Click(object sender, EventArgs e)
        {
            // DialogResult is set before Close so that ShowDialog returns OK to the caller.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void layoutControl1_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void simpleButton2_Click(object sender, EventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog report Cancel.
            this.Close();
        }

        private void checkEdit5_CheckedChanged(object sender, EventArgs e)
        {

        }

        protected override FormShowMode ShowMode => FormShowMode.AfterInitialization;

        private void checkEditNaProdejku_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void checkEditNaFakturu_CheckedChanged(object sender, EventArgs e)
        {
        }

    

        private void checkEditTiskProtokol_CheckedChanged(object sender, EventArgs e)
        {
            // Ticking printing proposes 2 copies; unticking resets the count to 0, so the caller
            // sees 0 copies when printing is off.
            if (checkEditTiskSmlouvy.Checked)
                spinEdit1.EditValue = 2;
            else
                spinEdit1.EditValue = 0;

            // The report choice and copy count stay editable only while printing is ticked.
            comboBoxEdit1.Enabled = checkEditTiskSmlouvy.Checked;
            spinEdit1.Enabled=checkEditTiskSmlouvy.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The container owns imageCollection1, which was created with it, so disposing the
                // container releases it too.
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogVyuctovaniServis));
            layoutControl1 = new LayoutControl();
            dateEditPrijetiJistiny = new DateEdit();
            spinEdit1 = new SpinEdit();
            checkEditTiskSmlouvy = new CheckEdit();
            checkEditProdejkaKartou = new CheckEdit();
            checkEditnaProdejkaHotove = new CheckEdit();
            comboBoxEdit1 = new ComboBoxEdit();
            simpleButton2 = new SimpleButton();
            simpleButtonDokoncit = new SimpleButton();
            checkEditVystavitDL = new CheckEdit();
            layoutControlGroup1 = new LayoutControlGroup();
            layoutControlGroup5 = new LayoutControlGroup();
            layoutControlItem9 = new LayoutControlItem();
            layoutControlItem10 = new LayoutControlItem();
            layoutControlGroup2 = new LayoutControlGroup();
            layoutControlGroup6 = new LayoutControlGroup();
            layoutControlItem18 = new LayoutControlItem();
            layoutControlGroup3 = new LayoutControlGroup();
            layoutControlItem2 = new LayoutControlItem();
            layoutControlItem12 = new LayoutControlItem();
            layoutControlItem7 = new LayoutControlItem();
            layoutControlItem5 = new LayoutControlItem();
            layoutControlItem1 = new LayoutControlItem();
            layoutControlItem6 = new LayoutControlItem();
            imageCollection1 = new DevExpress.Utils.ImageCollection(components);
            layoutControlItem4 = new LayoutControlItem();
            textEditJistinaPrijat = new TextEdit();
            checkEditDLkfakturaci = new CheckEdit();
            layoutControlItem3 = new LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)layoutControl1).BeginInit();
            layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dateEditPrijetiJistiny.Properties.CalendarTimeProperties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dateEditPrijetiJistiny.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)spinEdit1.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)checkEditTiskSmlouvy.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)checkEditProdejkaKartou.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)checkEditnaProdejkaHotove.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)comboBoxEdit1.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)checkEditVystavitDL.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup5).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem9).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem10).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup6).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem18).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem12).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem7).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem5).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem6).BeginInit();
            ((System.ComponentModel.ISupportInitialize)imageCollection1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem4).BeginInit();
            ((System.ComponentModel.ISupportInitialize)textEditJistinaPrijat.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)checkEditDLkfakturaci.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem3).BeginInit();
            SuspendLayout();
            // 
            // layoutControl1
            // 
            layoutControl1.Controls.Add(checkEditDLkfakturaci);
            layoutControl1.Controls.Add(dateEditPrijetiJistiny);
            layoutControl1.Controls.Add(spinEdit1);
            layoutControl1.Controls.Add(textEditJistinaPrijat);
            layoutControl1.Controls.Add(checkEditTiskSmlouvy);
            layoutControl1.Controls.Add(checkEditProdejkaKartou);
            layoutControl1.Controls.Add(checkEditnaProdejkaHotove);
            layoutControl1.Controls.Add(comboBoxEdit1);
            layoutControl1.Controls.Add(simpleButton2);
            layoutControl1.Controls.Add(simpleButtonDokoncit);
            layoutControl1.Controls.Add(checkEditVystavitDL);
            layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutControl1.Location = new System.Drawing.Point(0, 0);
            layoutControl1.Name = "layoutControl1";
            layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(635, 215, 711, 476);
            layoutControl1.OptionsFocus.AllowFocusReadonlyEditors = false;
            layoutControl1.Root = layoutControlGroup1;
            layoutControl1.Size = new System.Drawing.Size(360, 290);
            layoutControl1.TabIndex = 0;
            layoutControl1.Text = "layoutControl1";
            layoutControl1.KeyDown += layoutControl1_KeyDown;
            // 
            // dateEditPrijetiJistiny
            // 
            dateEditPrijetiJistiny.EditValue = null;
            dateEditPrijetiJistiny.Location = new System.Drawing.Point(221, 39);
            dateEditPrijetiJistiny.Name = "dateEditPrijetiJistiny";
            dateEditPrijetiJistiny.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            dateEditPrijetiJistiny.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            dateEditPrijetiJistiny.Size = new System.Drawing.Size(114, 20);
            dateEditPrijetiJistiny.StyleController = layoutControl1;
            dateEditPrijetiJistiny.TabIndex = 25;
            // 
            // spinEdit1
            // 
            spinEdit1.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            spinEdit1.Location = new System.Drawing.Point(107, 177);
            spinEdit1.Name = "spinEdit1";
            spinEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            spinEdit1.Size = new System.Drawing.Size(158, 20);
            spinEdit1.StyleController = layoutControl1;
            spinEdit1.TabIndex = 24;
            // 
            // checkEditTiskSmlouvy
            // 
            checkEditTiskSmlouvy.Location = new System.Drawing.Point(25, 177);
            checkEditTiskSmlouvy.Name = "checkEditTiskSmlouvy";
            checkEditTiskSmlouvy.Properties.AutoWidth = true;
            checkEditTiskSmlouvy.Properties.Caption = "";
            checkEditTiskSmlouvy.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.SvgCheckBox1;
            checkEditTiskSmlouvy.Size = new System.Drawing.Size(22, 22);
            checkEditTiskSmlouvy.StyleController = layoutControl1;
            checkEditTiskSmlouvy.TabIndex = 17;
            checkEditTiskSmlouvy.CheckedChanged += checkEditTiskProtokol_CheckedChanged;
            // 
            // checkEditProdejkaKartou
            // 
            checkEditProdejkaKartou.Location = new System.Drawing.Point(51, 146);
            checkEditProdejkaKartou.Name = "checkEditProdejkaKartou";
            checkEditProdejkaKartou.Properties.Caption = "Prodejka kartou";
            checkEditProdejkaKartou.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.SvgRadio1;
            checkEditProdejkaKartou.Properties.RadioGroupIndex = 1;
            checkEditProdejkaKartou.Size = new System.Drawing.Size(284, 22);
            checkEditProdejkaKartou.StyleController = layoutControl1;
            checkEditProdejkaKartou.TabIndex = 14;
            checkEditProdejkaKartou.TabStop = false;
            checkEditProdejkaKartou.CheckedChanged += checkEditNaProdejku_CheckedChanged;
            // 
            // checkEditnaProdejkaHotove
            // 
            checkEditnaProdejkaHotove.EditValue = true;
            checkEditnaProdejkaHotove.Location = new System.Drawing.Point(51, 120);
            checkEditnaProdejkaHotove.Name = "checkEditnaProdejkaHotove";
            checkEditnaProdejkaHotove.Properties.Caption = "Prodejka hotově";
            checkEditnaProdejkaHotove.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.SvgRadio1;
            checkEditnaProdejkaHotove.Properties.RadioGroupIndex = 1;
            checkEditnaProdejkaHotove.Size = new System.Drawing.Size(284, 22);
            checkEditnaProdejkaHotove.StyleController = layoutControl1;
            checkEditnaProdejkaHotove.TabIndex = 13;
            checkEditnaProdejkaHotove.CheckedChanged += checkEditNaFakturu_CheckedChanged;
            // 
            // comboBoxEdit1
            // 
            comboBoxEdit1.Location = new System.Drawing.Point(277, 178);
            comboBoxEdit1.Name = "comboBoxEdit1";
            comboBoxEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            comboBoxEdit1.Size = new System.Drawing.Size(58, 20);
            comboBoxEdit1.StyleController = layoutControl1;
            comboBoxEdit1.TabIndex = 12;
            // 
            // simpleButton2
            // 
            simpleButton2.Appearance.BackColor = DevExpress.LookAndFeel.DXSkinColors.FillColors.Warning;
            simpleButton2.Appearance.Options.UseBackColor = true;
            simpleButton2.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            simpleButton2.Location = new System.Drawing.Point(195, 228);
            simpleButton2.MinimumSize = new System.Drawing.Size(0, 32);
            simpleButton2.Name = "simpleButton2";
            simpleButton2.Size = new System.Drawing.Size(141, 32);
            simpleButton2.StyleController = layoutControl1;
            simpleButton2.TabIndex = 10;
            simpleButton2.Text = "Zpět (ESC)";
            simpleButton2.Click += simpleButton2_Click;
            // 
            // simpleButtonDokoncit
            // 
            simpleButtonDokoncit.Appearance.BackColor = DevExpress.LookAndFeel.DXSkinColors.FillColors.Success;
            simpleButtonDokoncit.Appearance.Options.UseBackColor = true;
            simpleButtonDokoncit.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            simpleButtonDokoncit.Location = new System.Drawing.Point(24, 228);
            simpleButtonDokoncit.MinimumSize = new System.Drawing.Size(0, 32);
            simpleButtonDokoncit.Name = "simpleButtonDokoncit";
            simpleButtonDokoncit.Size = new System.Drawing.Size(147, 32);
            simpleButtonDokoncit.StyleController = layoutControl1;
            simpleButtonDokoncit.TabIndex = 9;
            simpleButtonDokoncit.Text = "Dokončit (F12)";
            simpleButtonDokoncit.Click += simpleButtonDokoncit_Click;
            // 
            // checkEditVystavitDL
            // 
            checkEditVystavitDL.Location = new System.Drawing.Point(25, 39);
            checkEditVystavitDL.Name = "checkEditVystavitDL";
            checkEditVystavitDL.Properties.Caption = "Vystavit DL/prodejku";
            checkEditVystavitDL.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.SvgCheckBox1;
            checkEditVystavitDL.Size = new System.Drawing.Size(151, 22);
            checkEditVystavitDL.StyleController = layoutControl1;
            checkEditVystavitDL.TabIndex = 21;
            // 
            // layoutControlGroup1
            // 
            layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            layoutControlGroup1.GroupBordersVisible = false;
            layoutControlGroup1.Items.AddRange(new BaseLayoutItem[] { layoutControlGroup5, layoutControlGroup2 });
            layoutControlGroup1.Name = "Root";
            layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            layoutControlGroup1.Size = new System.Drawing.Size(360, 290);
            layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlGroup5
            // 
            layoutControlGroup5.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            layoutControlGroup5.GroupBordersVisible = false;
            layoutControlGroup5.Items.AddRange(new BaseLayoutItem[] { layoutControlItem9, layoutControlItem10 });
            layoutControlGroup5.Location = new System.Drawing.Point(0, 214);
            layoutControlGroup5.Name = "layoutControlGroup5";
            layoutControlGroup5.Padding = new DevExpress.XtraLayout.Utils.Padding(10, 10, 0, 0);
            layoutControlGroup5.Size = new System.Drawing.Size(360, 76);
            layoutControlGroup5.TextVisible = false;
            // 
            // layoutControlItem9
            // 
            layoutControlItem9.Control = simpleButtonDokoncit;
            layoutControlItem9.Location = new System.Drawing.Point(0, 0);
            layoutControlItem9.Name = "layoutControlItem9";
            layoutControlItem9.Size = new System.Drawing.Size(171, 72);
            layoutControlItem9.Spacing = new DevExpress.XtraLayout.Utils.Padding(10, 10, 10, 15);
            layoutControlItem9.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem9.TextVisible = false;
            layoutControlItem9.TrimClientAreaToControl = false;
            // 
            // layoutControlItem10
            // 
            layoutControlItem10.Control = simpleButton2;
            layoutControlItem10.Location = new System.Drawing.Point(171, 0);
            layoutControlItem10.Name = "layoutControlItem10";
            layoutControlItem10.Size = new System.Drawing.Size(165, 72);
            layoutControlItem10.Spacing = new DevExpress.XtraLayout.Utils.Padding(10, 10, 10, 15);
            layoutControlItem10.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem10.TextVisible = false;
            // 
            // layoutControlGroup2
            // 
            layoutControlGroup2.ContentImageOptions.Alignment = System.Drawing.ContentAlignment.MiddleLeft;
            layoutControlGroup2.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            layoutControlGroup2.GroupBordersVisible = false;
            layoutControlGroup2.Items.AddRange(new BaseLayoutItem[] { layoutControlGroup6 });
            layoutControlGroup2.Location = new System.Drawing.Point(0, 0);
            layoutControlGroup2.Name = "layoutControlGroup2";
            layoutControlGroup2.Padding = new DevExpress.XtraLayout.Utils.Padding(10, 10, 0, 0);
            layoutControlGroup2.Size = new System.Drawing.Size(360, 214);
            layoutControlGroup2.TextVisible = false;
            // 
            // layoutControlGroup6
            // 
            layoutControlGroup6.CaptionImageOptions.SvgImage = (DevExpress.Utils.Svg.SvgImage)resources.GetObject("layoutControlGroup6.CaptionImageOptions.SvgImage");
            layoutControlGroup6.GroupStyle = DevExpress.Utils.GroupStyle.Title;
            layoutControlGroup6.Items.AddRange(new BaseLayoutItem[] { layoutControlItem18, layoutControlGroup3, layoutControlItem7, layoutControlItem1, layoutControlItem6, layoutControlItem5 });
            layoutControlGroup6.Location = new System.Drawing.Point(0, 0);
            layoutControlGroup6.Name = "layoutControlGroup6";
            layoutControlGroup6.Padding = new DevExpress.XtraLayout.Utils.Padding(10, 10, 0, 10);
            layoutControlGroup6.Size = new System.Drawing.Size(336, 210);
            layoutControlGroup6.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            layoutControlGroup6.Text = "VYÚČTOVAT";
            // 
            // layoutControlItem18
            // 
            layoutControlItem18.Control = checkEditVystavitDL;
            layoutControlItem18.CustomizationFormText = "layoutControlItem17";
            layoutControlItem18.Location = new System.Drawing.Point(0, 0);
            layoutControlItem18.Name = "layoutControlItem18";
            layoutControlItem18.Size = new System.Drawing.Size(155, 26);
            layoutControlItem18.Text = "layoutControlItem17";
            layoutControlItem18.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem18.TextVisible = false;
            // 
            // layoutControlGroup3
            // 
            layoutControlGroup3.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            layoutControlGroup3.GroupBordersVisible = false;
            layoutControlGroup3.Items.AddRange(new BaseLayoutItem[] { layoutControlItem2, layoutControlItem12, layoutControlItem4, layoutControlItem3 });
            layoutControlGroup3.Location = new System.Drawing.Point(0, 26);
            layoutControlGroup3.Name = "layoutControlGroup3";
            layoutControlGroup3.OptionsItemText.AlignControlsWithHiddenText = true;
            layoutControlGroup3.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignModeGroup.AlignLocal;
            layoutControlGroup3.Padding = new DevExpress.XtraLayout.Utils.Padding(20, 0, 5, 5);
            layoutControlGroup3.Size = new System.Drawing.Size(314, 112);
            layoutControlGroup3.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            layoutControlGroup3.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            layoutControlItem2.Control = checkEditnaProdejkaHotove;
            layoutControlItem2.Location = new System.Drawing.Point(0, 50);
            layoutControlItem2.Name = "layoutControlItem2";
            layoutControlItem2.Size = new System.Drawing.Size(294, 26);
            layoutControlItem2.TextSize = new System.Drawing.Size(3, 0);
            layoutControlItem2.TextVisible = false;
            // 
            // layoutControlItem12
            // 
            layoutControlItem12.Control = checkEditProdejkaKartou;
            layoutControlItem12.Location = new System.Drawing.Point(0, 76);
            layoutControlItem12.Name = "layoutControlItem12";
            layoutControlItem12.Size = new System.Drawing.Size(294, 26);
            layoutControlItem12.Text = " ";
            layoutControlItem12.TextSize = new System.Drawing.Size(3, 13);
            // 
            // layoutControlItem7
            // 
            layoutControlItem7.Control = dateEditPrijetiJistiny;
            layoutControlItem7.Location = new System.Drawing.Point(155, 0);
            layoutControlItem7.Name = "layoutControlItem7";
            layoutControlItem7.Size = new System.Drawing.Size(159, 26);
            layoutControlItem7.Spacing = new DevExpress.XtraLayout.Utils.Padding(5, 0, 0, 0);
            layoutControlItem7.Text = "Datum";
            layoutControlItem7.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            layoutControlItem7.TextSize = new System.Drawing.Size(31, 13);
            layoutControlItem7.TextToControlDistance = 5;
            // 
            // layoutControlItem5
            // 
            layoutControlItem5.Control = checkEditTiskSmlouvy;
            layoutControlItem5.Location = new System.Drawing.Point(0, 138);
            layoutControlItem5.Name = "layoutControlItem5";
            layoutControlItem5.Size = new System.Drawing.Size(82, 26);
            layoutControlItem5.Text = "Vytisknout";
            layoutControlItem5.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            layoutControlItem5.TextLocation = DevExpress.Utils.Locations.Right;
            layoutControlItem5.TextSize = new System.Drawing.Size(50, 13);
            layoutControlItem5.TextToControlDistance = 0;
            // 
            // layoutControlItem1
            // 
            layoutControlItem1.Control = comboBoxEdit1;
            layoutControlItem1.ControlAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            layoutControlItem1.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            layoutControlItem1.Location = new System.Drawing.Point(244, 138);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.Size = new System.Drawing.Size(70, 26);
            layoutControlItem1.Spacing = new DevExpress.XtraLayout.Utils.Padding(5, 0, 0, 0);
            layoutControlItem1.Text = " ";
            layoutControlItem1.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            layoutControlItem1.TextSize = new System.Drawing.Size(3, 13);
            layoutControlItem1.TextToControlDistance = 0;
            layoutControlItem1.TrimClientAreaToControl = false;
            // 
            // layoutControlItem6
            // 
            layoutControlItem6.Control = spinEdit1;
            layoutControlItem6.Location = new System.Drawing.Point(82, 138);
            layoutControlItem6.Name = "layoutControlItem6";
            layoutControlItem6.Size = new System.Drawing.Size(162, 26);
            layoutControlItem6.Text = "počet kopií";
            layoutControlItem6.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            layoutControlItem6.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem6.TextToControlDistance = 0;
            layoutControlItem6.TextVisible = false;
            // 
            // imageCollection1
            // 
            imageCollection1.ImageStream = (DevExpress.Utils.ImageCollectionStreamer)resources.GetObject("imageCollection1.ImageStream");
            imageCollection1.InsertGalleryImage("1", "images/number%20formats/currency2_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/number%20formats/currency2_16x16.png"), 0);
            imageCollection1.Images.SetKeyName(0, "1");
            // 
            // layoutControlItem4
            // 
            layoutControlItem4.Control = textEditJistinaPrijat;
            layoutControlItem4.Location = new System.Drawing.Point(0, 0);
            layoutControlItem4.Name = "layoutControlItem4";
            layoutControlItem4.Size = new System.Drawing.Size(294, 24);
            layoutControlItem4.Spacing = new DevExpress.XtraLayout.Utils.Padding(5, 0, 0, 0);
            layoutControlItem4.Text = "Přijato";
            layoutControlItem4.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            layoutControlItem4.TextSize = new System.Drawing.Size(31, 13);
            layoutControlItem4.TextToControlDistance = 5;
            // 
            // textEditJistinaPrijat
            // 
            textEditJistinaPrijat.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            textEditJistinaPrijat.Location = new System.Drawing.Point(86, 70);
            textEditJistinaPrijat.Name = "textEditJistinaPrijat";
            textEditJistinaPrijat.Properties.Appearance.FontStyleDelta = System.Drawing.FontStyle.Bold;
            textEditJistinaPrijat.Properties.Appearance.Options.UseFont = true;
            textEditJistinaPrijat.Properties.Appearance.Options.UseTextOptions = true;
            textEditJistinaPrijat.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            textEditJistinaPrijat.Properties.ContextImageOptions.SvgImage = (DevExpress.Utils.Svg.SvgImage)resources.GetObject("textEditJistinaPrijat.Properties.ContextImageOptions.SvgImage");
            textEditJistinaPrijat.Properties.ContextImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            textEditJistinaPrijat.Properties.DisplayFormat.FormatString = "n0";
            textEditJistinaPrijat.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            textEditJistinaPrijat.Properties.Mask.EditMask = "n0";
            textEditJistinaPrijat.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            textEditJistinaPrijat.Properties.Mask.UseMaskAsDisplayFormat = true;
            textEditJistinaPrijat.Size = new System.Drawing.Size(249, 20);
            textEditJistinaPrijat.StyleController = layoutControl1;
            textEditJistinaPrijat.TabIndex = 23;
            // 
            // checkEditDLkfakturaci
            // 
            checkEditDLkfakturaci.EditValue = true;
            checkEditDLkfakturaci.Location = new System.Drawing.Point(51, 94);
            checkEditDLkfakturaci.Name = "checkEditDLkfakturaci";
            checkEditDLkfakturaci.Properties.Caption = "DL k fakturaci";
            checkEditDLkfakturaci.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.SvgRadio1;
            checkEditDLkfakturaci.Properties.RadioGroupIndex = 1;
            checkEditDLkfakturaci.Size = new System.Drawing.Size(284, 22);
            checkEditDLkfakturaci.StyleController = layoutControl1;
            checkEditDLkfakturaci.TabIndex = 26;
            // 
            // layoutControlItem3
            // 
            layoutControlItem3.Control = checkEditDLkfakturaci;
            layoutControlItem3.Location = new System.Drawing.Point(0, 24);
            layoutControlItem3.Name = "layoutControlItem3";
            layoutControlItem3.Size = new System.Drawing.Size(294, 26);
            layoutControlItem3.TextSize = new System.Drawing.Size(3, 0);
            layoutControlItem3.TextVisible = false;
            // 
            // DialogVyuctovaniServis
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(360, 290);
            Controls.Add(layoutControl1);
            DoubleBuffered = true;
            HtmlImages = imageCollection1;
            Margin = new Padding(3, 4, 3, 4);
            Name = "DialogVyuctovaniServis";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Vyúčtování servisní zakázky";
            ((System.ComponentModel.ISupportInitialize)layoutControl1).EndInit();
            layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dateEditPrijetiJistiny.Properties.CalendarTimeProperties).EndInit();
            ((System.ComponentModel.ISupportInitialize)dateEditPrijetiJistiny.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)spinEdit1.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)checkEditTiskSmlouvy.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)checkEditProdejkaKartou.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)checkEditnaProdejkaHotove.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)comboBoxEdit1.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)checkEditVystavitDL.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup1).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup5).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem9).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem10).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup2).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup6).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem18).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup3).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem2).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem12).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem7).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem5).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem1).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem6).EndInit();
            ((System.ComponentModel.ISupportInitialize)imageCollection1).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem4).EndInit();
            ((System.ComponentModel.ISupportInitialize)textEditJistinaPrijat.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)checkEditDLkfakturaci.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem3).EndInit();
            ResumeLayout(false);
        }
        #endregion
    }
}
