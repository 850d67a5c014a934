/*
 * Shows one report-filter condition as a single row: a checkbox that turns the condition on, a
 * combo of comparison operators, and a row of value editors sized to the number of values the
 * condition needs. The condition object is the model. Setting Podminka subscribes to its change
 * events, which call UpdateControl or UpdateEditors to rebuild the row. Edits flow back to the
 * model through Textedit_EditValueChanged, checkEdit1_CheckedChanged and
 * comboBoxEdit1_SelectedIndexChanged. When the condition's form is a FormSestava, the checkbox
 * column width follows that form's shared caption width.
 */
#pragma warning disable CS1591 // Chybějící komentář k veřejně viditelnému typu nebo členu

using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win;
using Torravio.Win.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Win
{
   public class PodminkaFiltruWin : XtraUserControl
   {
      private IPodminkaSestavy _Podminka;
      public IPodminkaSestavy Podminka
      {
         get => _Podminka;
         set
         {
            // Returning on the same instance keeps the handlers below from being subscribed twice
            // for one condition.
            if (_Podminka == value) return;
            _Podminka = value;
            // Only an AXControl condition is loaded and subscribed; any other value is just
            // stored.
            if (_Podminka is AXControl)
            {
               ((AXControl)_Podminka).LoadIfNeeded();
               ((AXControl)_Podminka).ObjectChanged += PodminkaFiltruWin_ObjectChanged;
               _Podminka.HodnotyZmeneny += Podminka_HodnotyZmeneny;
               if (((AXControl)_Podminka).Form is FormSestava)
               {
                  ((FormSestava)((AXControl)_Podminka).Form).Podminky.VelikostPopiskuZmenena += Podminky_VelikostPopiskuZmenena;
               }
            }               
         }
      }

      private void Podminky_VelikostPopiskuZmenena(object sender, EventArgs e)
      {
         UpdateCaptionSize();
      }

      /// <summary>
      /// Pins the checkbox column to the form's shared caption width by setting both MinSize and
      /// MaxSize to it. The code assumes Podminka is an AXControl.
      /// </summary>
      private void UpdateCaptionSize()
      {
         if (((AXControl)Podminka).Form is FormSestava)
         {
            FormSestava fs = (FormSestava)((AXControl)_Podminka).Form;
            layoutControlItem1.SizeConstraintsType = SizeConstraintsType.Custom;
            layoutControlItem1.MaxSize = new Size(fs.Podminky.VelikostPopisku, 0);
            layoutControlItem1.MinSize = new Size(fs.Podminky.VelikostPopisku, 0);
         }

      }

      private void Podminka_HodnotyZmeneny(object sender, EventArgs e)
      {
         UpdateEditors();
      }

      private void PodminkaFiltruWin_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
      {
         UpdateControl();
      }

      protected override Size DefaultMinimumSize
      {
         get
         {
            return base.DefaultMinimumSize;
         }
      }



      /// <summary>
      /// Scales a device-pixel size back to 96 DPI; at 144 DPI, 150 becomes 96 / 144 * 150 = 100.
      /// </summary>
      int todpiright(int size)
      {
         return Convert.ToInt32(96.0 / DeviceDpi * size);
      }

      /// <summary>
      /// Maps each value editor's layout item to its editor; Last() and ElementAt(i) are read as
      /// the editor for the highest and the i-th value index.
      /// </summary>
      Dictionary<LayoutControlItem, BaseEdit> Editors = new Dictionary<LayoutControlItem, BaseEdit>();

      /// <summary>
      /// Static, so all rows share one value; each constructor overwrites it with the same
      /// measurement.
      /// </summary>
      private static int maxwidthcache { get; set; }

      private int maxwidth => maxwidthcache;
      /// <summary>
      /// Maps the translated operator caption shown in the combo to its operator. It is read by
      /// caption in comboBoxEdit1_SelectedIndexChanged and by operator in UpdateComboOperator.
      /// </summary>
      Dictionary<string, OperatorPodminkyEnum> VazbaProTyp = new Dictionary<string, OperatorPodminkyEnum>();

      public PodminkaFiltruWin(IPodminkaSestavy podminka)
      {
         InitializeComponent();

         // Drops the designer's sample captions so the combo lists only the translated keys added
         // below.
         comboBoxEdit1.Properties.Items.Clear();
         // Dictionary.Add throws on a duplicate key, so every translation here must yield a
         // distinct caption.
         VazbaProTyp.Add(SupervisorCore.Translate("Je rovno"), OperatorPodminkyEnum.RovnaSe);
         VazbaProTyp.Add(SupervisorCore.Translate("Není rovno"), OperatorPodminkyEnum.NeRovnaSe);
         VazbaProTyp.Add(SupervisorCore.Translate("Je menší"), OperatorPodminkyEnum.JeMensi);
         VazbaProTyp.Add(SupervisorCore.Translate("Je menší rovno"), OperatorPodminkyEnum.JeMensiRovno);
         VazbaProTyp.Add(SupervisorCore.Translate("Je větší"), OperatorPodminkyEnum.JeVetsi);
         VazbaProTyp.Add(SupervisorCore.Translate("Je větší rovno"), OperatorPodminkyEnum.JeVetsiRovno);
         VazbaProTyp.Add(SupervisorCore.Translate("Začíná na"), OperatorPodminkyEnum.ZacinaNa);
         VazbaProTyp.Add(SupervisorCore.Translate("Obsahuje"), OperatorPodminkyEnum.Obsahuje);
         VazbaProTyp.Add(SupervisorCore.Translate("Neobsahuje"), OperatorPodminkyEnum.Neobsahuje);
         VazbaProTyp.Add(SupervisorCore.Translate("Je mezi"), OperatorPodminkyEnum.JeMezi);
         VazbaProTyp.Add(SupervisorCore.Translate("Je prázdné"), OperatorPodminkyEnum.JePrazna);
         VazbaProTyp.Add(SupervisorCore.Translate("Není prázdné"), OperatorPodminkyEnum.NeniPrazdna);
         // The list operator is offered only when the condition implements ISeznamHodnotPodminky
         // and reports list support.
         if (podminka is ISeznamHodnotPodminky podmSeznam && podmSeznam.PodporujeSeznam)
         {
            VazbaProTyp.Add(SupervisorCore.Translate("Je jedním z"), OperatorPodminkyEnum.JeJednimZ);
         }


         this.podminka = podminka;
         comboBoxEdit1.Properties.Items.AddRange(VazbaProTyp.Keys);
         // The measured width of this caption becomes the operator column width and feeds the
         // minimum row width in UpdateMinMaxBounds.
         maxwidthcache = Supervisor.MeasureString("Je menší rovno", null).Width;

         layoutControlItem2.SizeConstraintsType = SizeConstraintsType.Custom;
         layoutControlItem2.ControlMaxSize = new Size(maxwidth + 20.ToDpiIndependent(DeviceDpi), 0);
         layoutControlItem2.ControlMinSize = new Size(maxwidth + 20.ToDpiIndependent(DeviceDpi), 0);

         checkEdit1.Properties.Appearance.ForeColor = SupervisorWin.TabForeColor;
         layoutControl1.AutoScroll = false;
         // Assigning the property after the combo and sizes are set up loads and subscribes the
         // condition, which UpdateMinMaxBounds needs through _Podminka.
         Podminka = podminka;
         UpdateMinMaxBounds();
      }

      /// <summary>
      /// Stays null until UpdateEditors first runs, then records whether the current editors were
      /// built for the list operator, so switching into or out of that mode rebuilds them.
      /// </summary>
      private bool? editorProSeznam;

      /// <summary>
      /// Builds the editor for value index poradi, places it right of the last editor (or of the
      /// operator combo when there is none), and loads its value. It returns (null, null) when the
      /// condition is not an AXControl or no editor matches the type.
      /// </summary>
      public Tuple<LayoutControlItem, BaseEdit> CreateEditor(int poradi)
      {
         BaseEdit c = null;
         if (Podminka is AXControl control)
         {
            // A nullable type is unwrapped first, so int? gets the same editor as int; the list
            // operator always gets a text editor.
            var type = Podminka.Typ.ToBaseTypeIfNullable();
            if (Podminka.TypOperatoru == OperatorPodminkyEnum.JeJednimZ)
            {
               type = typeof(string);
            }
            if (type == typeof(string))
            {
               c = new TextEdit();
            }
            if (type == typeof(DateTime))
            {
               c = new DateEdit();
               ((DateEdit)c).ParseEditValue += PodminkaFiltruWin_ParseEditValue;
            }
            // These type checks run in sequence and each one can overwrite c. Any numeric type
            // gets a SpinEdit that accepts fractions for floating types, and
            // Textedit_EditValueChanged later converts its value to the condition's type.
            if (type.IsNumeric())
            {
               c = new SpinEdit() { Properties = { IsFloatValue = type == typeof(decimal) || type == typeof(double) || type == typeof(float) } };
            }
            // Data-object conditions get plain text for every operator except equal and not equal,
            // which get a lookup editor bound through FiltrLookUp.
            if (typeof(AXDataObject).IsAssignableFrom(type))
            {
               if (JeHledacekText)
               {
                  c = new TextEdit();
               }
               else
               {
                  AXHledacekEdit ed = new AXHledacekEdit();
                  c = ed;
                  ed.PropertiesHledacek.LookupInfoProvider = new FiltrLookUp(Podminka, control.Form, ed) { Mask = control.GetMask() };
               }
            }
            if (c != null)
            {
               c.EnterMoveNextControl = true;
               // A fresh GUID name keeps the names of editors added to the layout from clashing.
               c.Name = Guid.NewGuid().ToString();
               if (Podminka.TypOperatoru == OperatorPodminkyEnum.JeJednimZ)
               {
                  c.ToolTip = (Podminka as ISeznamHodnotPodminky)?.NapovedaSeznamu;
               }
               LayoutControlItem li;
               if (Editors.Any())
               {
                  li = layoutControl1.AddItem(SupervisorCore.Translate(control.Name), c, Editors.Last().Key, InsertType.Right);
               }
               else
               {
                  li = layoutControl1.AddItem(SupervisorCore.Translate(control.Name), c, layoutControlItem2, InsertType.Right);
               }
               if (li != null)
               {
                  var w = Podminka.DejHodnotu(poradi);
                  // DateTime.MinValue is shown as an empty editor rather than as a date.
                  if (w is DateTime && ((DateTime)w) == DateTime.MinValue) w = null;
                  c.EditValue = w;
                  // The value index in Tag tells Textedit_EditValueChanged which slot of the
                  // condition to write.
                  c.Tag = poradi;
                  li.TextVisible = false;
                  c.EditValueChanged += Textedit_EditValueChanged;
               }
               return new Tuple<LayoutControlItem, BaseEdit>(li, c);
            }

         }
         return new Tuple<LayoutControlItem, BaseEdit>(null, null);

      }

      /// <summary>
      /// Turns a parsed DateTime.MinValue into null, so a cleared date editor stores no value.
      /// </summary>
      private void PodminkaFiltruWin_ParseEditValue(object sender, ConvertEditValueEventArgs e)
      {
         object vb = e.Value;
         if (vb is DateTime)
         {
            DateTime date = (DateTime)vb;
            if (date == DateTime.MinValue)
            {
               e.Value = null;
            }
         }
      }

      /// <summary>
      /// UpdateControl runs now, and BeginInvoke queues another UpdateEditors that runs once the
      /// message loop reaches it, after load handling ends.
      /// </summary>
      protected override void OnLoad(EventArgs e)
      {
         base.OnLoad(e);
         UpdateControl();
         BeginInvoke(new Action(() =>
         {
            UpdateEditors();
         }));

      }

      public void UpdateControl()
      {
         if (Podminka is AXControl control)
         {
            // BeginUpdate and EndUpdate batch the caption, operator and editor changes into one
            // relayout.
            layoutControl1.BeginUpdate();
            checkEdit1.Text = SupervisorCore.Translate(control.Caption);
            UpdateComboOperator();
            UpdateEditors();
            // The shared caption width is recalculated at the device DPI before this row applies it
            // to its own checkbox column.
            if (((AXControl)_Podminka).Form is FormSestava)
            {
               ((FormSestava)((AXControl)_Podminka).Form).Podminky?.UpdateVilikostPopisku(DeviceDpi);
            }
            UpdateCaptionSize();
            layoutControl1.EndUpdate();
         }
      }

      /// <summary>
      /// True for every operator except RovnaSe and NeRovnaSe; for example Obsahuje on a data
      /// object gives a text editor.
      /// </summary>
      bool JeHledacekText
      {
         get
         {
            return Podminka.TypOperatoru != OperatorPodminkyEnum.RovnaSe &&
                  Podminka.TypOperatoru != OperatorPodminkyEnum.NeRovnaSe;
         }
      }

      /// <summary>
      /// Syncs the checkbox, drops editors built for the wrong mode, then reuses, creates or
      /// removes editors until their count equals PocetHodnot.
      /// </summary>
      private void UpdateEditors()
      {
         checkEdit1.Checked = Podminka.Vybrana;
         // Example: editors built for JeJednimZ while the operator is now RovnaSe, so all are
         // removed and recreated below.
         bool odebrat = editorProSeznam.HasValue && editorProSeznam.Value != (Podminka.TypOperatoru == OperatorPodminkyEnum.JeJednimZ);
         if (odebrat)
            RemoveEditor(Editors.ToArray());
         editorProSeznam = Podminka.TypOperatoru == OperatorPodminkyEnum.JeJednimZ;

         // Removes all editors when a lookup editor exists but text is required, or the reverse;
         // the loop below recreates them with the right kind.
         if (Editors.Any() && typeof(AXDataObject).IsAssignableFrom(Podminka.Typ))
         {
            var pair = Editors.First();

            var editor = pair.Value;
            if (editor is AXHledacekEdit && JeHledacekText || !(editor is AXHledacekEdit) && !JeHledacekText)
            {
               RemoveEditor(Editors.ToArray());
            }
         }
         // With no values the editors are hidden, not removed, so they return if the count rises
         // again.
         if (Podminka.PocetHodnot == 0)
         {
            foreach (var item in Editors.Keys)
            {
               item.Visibility = LayoutVisibility.Never;
            }
         }
         else
         {
            foreach (var item in Editors.Keys) item.Visibility = LayoutVisibility.Always;
            // Example: PocetHodnot 2 with one editor updates index 0 and creates index 1.
            for (int i = 0; i < Podminka.PocetHodnot; i++)
            {
               if (i < Editors.Count)
               {
                  var pair = Editors.ElementAt(i);
                  pair.Value.EditValue = Podminka.DejHodnotu(i);
                  continue;
               }
               else
               {
                  var twindow = CreateEditor(i);
                  if (twindow.Item1 != null)
                  {
                     Editors.Add(twindow.Item1, twindow.Item2);
                  }
               }
            }
            // Trims surplus editors from the end; three editors with one value removes two (i = 3,
            // then 2).
            for (int i = Editors.Count; i > Podminka.PocetHodnot; i--)
            {
               RemoveEditor(Editors.Last());
            }
            if (Editors.Count > 1)
            {
               layoutControl1.BestFit();
            }
            // The last editor gets a minimum width of 100 passed through ToDpiIndependent.
            var lastItem = Editors.Keys.LastOrDefault();
            if (lastItem != null)
            {
               lastItem.SizeConstraintsType = SizeConstraintsType.Custom;
               lastItem.MinSize = new Size(100.ToDpiIndependent(DeviceDpi), 0);
               lastItem.MaxSize = new Size(0, 0);
            }
         }
         UpdateEnabled();
      }

      /// <summary>
      /// On a DPI change the shared caption width is recomputed first, because UpdateCaptionSize
      /// and UpdateMinMaxBounds read it.
      /// </summary>
      protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
      {
         base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);

         if (((AXControl)_Podminka).Form is FormSestava)
         {
            ((FormSestava)((AXControl)_Podminka).Form).Podminky?.UpdateVilikostPopisku(DeviceDpi);
         }
         UpdateCaptionSize();
         UpdateEditors();
         UpdateMinMaxBounds();
      }

      /// <summary>
      /// Height is the combo's minimum height plus the control, layout and checkbox-item top
      /// paddings and that item's bottom padding. Minimum width is caption width + operator width +
      /// 150. A MaximumSize width of 0 leaves the width unbounded while the height stays fixed. The
      /// form must be a FormSestava, or the cast throws.
      /// </summary>
      private void UpdateMinMaxBounds()
      {
         if (_Podminka != null)
         {
            var fs = (FormSestava)((AXControl)_Podminka).Form;
            int height = comboBoxEdit1.CalcMinHeight() + Padding.Top + layoutControl1.Padding.Top +
                         layoutControlItem1.Padding.Top + layoutControlItem1.Padding.Bottom;
            MinimumSize = new Size(fs.Podminky.VelikostPopisku + maxwidth + 150, height);
            MaximumSize = new Size(0, height);
         }

      }

      /// <summary>
      /// Each handler is detached before removal, so later changes to a removed editor no longer
      /// reach the condition.
      /// </summary>
      private void RemoveEditor(params KeyValuePair<LayoutControlItem, BaseEdit>[] editors)
      {
         foreach (KeyValuePair<LayoutControlItem, BaseEdit> alc in editors)
         {
            alc.Value.EditValueChanged -= Textedit_EditValueChanged;
            layoutControl1.Root.Remove(alc.Key);
            layoutControl1.Controls.Remove(alc.Value);
            Editors.Remove(alc.Key);
         }
      }

      private void UpdateComboOperator()
      {
         if (Podminka != null)
         {
            // A missing operator yields the default pair, whose null key clears the combo text.
            comboBoxEdit1.Text = VazbaProTyp.FirstOrDefault(x => x.Value == Podminka.TypOperatoru).Key;
         }
      }

      /// <summary>
      /// Writes an editor's value to the condition slot named by its Tag.
      /// </summary>
      private void Textedit_EditValueChanged(object sender, EventArgs e)
      {
         if (sender is BaseEdit && Podminka != null)
         {
            var editor = (BaseEdit)sender;
            object value = editor.EditValue;
            if (editor is SpinEdit)
            {
               // SpinEdit values are converted to the condition's own numeric type. An empty
               // spin value becomes 0.
               value = Convert.ChangeType(value ?? 0, Podminka.Typ.ToBaseTypeIfNullable());
            }
            // The old value is read before the write so the JeMezi step below can tell whether the
            // upper bound still mirrors it.
            object predchozi = Podminka.DejHodnotu((int)editor.Tag);
            Podminka.NastavHodnotu((int)editor.Tag, value);
            // For JeMezi with two editors, an edit also copies the value into the last editor
            // while it is empty or still holds the previous value of the edited bound.
            // Writing the upper bound therefore triggers this handler again for that editor, and
            // it stores the same value at index 1.
            if (Podminka.TypOperatoru == OperatorPodminkyEnum.JeMezi)
            {
               var horni = Editors.Values.Last();
               if (Editors.Count > 1 && (horni.EditValue == null || Equals(Podminka.DejHodnotu((int)horni.Tag), predchozi)))
               {
                  Editors.Values.Last().EditValue = editor.EditValue;

               }
            }
         }
      }


      /// <summary>
      /// Stores the checkbox state as the condition's selection and enables or disables the
      /// operator and value editors to match.
      /// </summary>
      private void checkEdit1_CheckedChanged(object sender, EventArgs e)
      {
         if (Podminka != null)
         {
            Podminka.Vybrana = checkEdit1.Checked;
         }
         UpdateEnabled();
      }

      private void UpdateEnabled()
      {
         comboBoxEdit1.Enabled = checkEdit1.Checked;
         foreach (var edit in Editors.Values)
         {
            edit.Enabled = checkEdit1.Checked;
         }
      }

      private void comboBoxEdit1_SelectedIndexChanged(object sender, EventArgs e)
      {
         // Text that is not a known caption leaves the operator unchanged.
         if (VazbaProTyp.TryGetValue(comboBoxEdit1.Text, out OperatorPodminkyEnum newValue))
         {
            Podminka.TypOperatoru = newValue;
         }
      }

      IPodminkaSestavy podminka;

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
            this.checkEdit1 = new DevExpress.XtraEditors.CheckEdit();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.comboBoxEdit1 = new DevExpress.XtraEditors.ComboBoxEdit();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            this.SuspendLayout();
            // 
            // checkEdit1
            // 
            this.checkEdit1.EnterMoveNextControl = true;
            this.checkEdit1.Location = new System.Drawing.Point(2, 2);
            this.checkEdit1.Name = "checkEdit1";
            this.checkEdit1.Properties.Caption = "checkEdit1";
            this.checkEdit1.Size = new System.Drawing.Size(96, 19);
            this.checkEdit1.StyleController = this.layoutControl1;
            this.checkEdit1.TabIndex = 0;
            this.checkEdit1.CheckedChanged += new System.EventHandler(this.checkEdit1_CheckedChanged);
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.checkEdit1);
            this.layoutControl1.Controls.Add(this.comboBoxEdit1);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.ShowPropertyGrid = true;
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(306, 255);
            this.layoutControl1.TabIndex = 3;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // comboBoxEdit1
            // 
            this.comboBoxEdit1.EnterMoveNextControl = true;
            this.comboBoxEdit1.Location = new System.Drawing.Point(102, 2);
            this.comboBoxEdit1.Name = "comboBoxEdit1";
            this.comboBoxEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEdit1.Properties.Items.AddRange(new object[] {
            "Je rovno",
            "Není rovno",
            "Je mezi"});
            this.comboBoxEdit1.Size = new System.Drawing.Size(80, 20);
            this.comboBoxEdit1.StyleController = this.layoutControl1;
            this.comboBoxEdit1.TabIndex = 1;
            this.comboBoxEdit1.SelectedIndexChanged += new System.EventHandler(this.comboBoxEdit1_SelectedIndexChanged);
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.layoutControlItem2});
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlGroup1.Size = new System.Drawing.Size(306, 255);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.checkEdit1;
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.MaxSize = new System.Drawing.Size(100, 23);
            this.layoutControlItem1.MinSize = new System.Drawing.Size(100, 23);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(100, 255);
            this.layoutControlItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.comboBoxEdit1;
            this.layoutControlItem2.Location = new System.Drawing.Point(100, 0);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(206, 255);
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // PodminkaFiltruWin
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.Controls.Add(this.layoutControl1);
            this.DoubleBuffered = true;
            this.Name = "PodminkaFiltruWin";
            this.Size = new System.Drawing.Size(306, 255);
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            this.ResumeLayout(false);

      }

      #endregion

      /// <summary>
      /// Designer-created controls: checkEdit1 and comboBoxEdit1 sit in layoutControlItem1 and
      /// layoutControlItem2 of layoutControl1, and value editors are added to the right of them.
      /// </summary>
      private IContainer components;
      private CheckEdit checkEdit1;
      private ComboBoxEdit comboBoxEdit1;
      private LayoutControl layoutControl1;
      private LayoutControlGroup layoutControlGroup1;
      private LayoutControlItem layoutControlItem1;
      private LayoutControlItem layoutControlItem2;
   }
}
