/*
 * Lets the user choose which variant-defining product parameters to combine and which of their
 * admissible values to use, then creates the missing variant products for every combination. The
 * product is loaded lazily from KlicKNacteni through Prostor's session, so that key must be set
 * before the form loads. OnLoad fills the parameter picker, records the existing variants in
 * Values and builds the grid. Ticking parameters rebuilds the grid of values grouped by parameter.
 * The generate button multiplies the ticked values of each parameter with addpar, skips
 * combinations DejVariantu already finds, and saves the new variants in one Save call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Win
{
    public class VariantyForm : AXDialogoveOkno
    {
        private DevExpress.XtraEditors.CheckedComboBoxEdit checkedComboBoxEdit1;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.GridControl gridControl1;
        global::DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        global::DevExpress.XtraEditors.SimpleButton simpleButton2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;

        /// <summary>
        /// Shared data space: its Session loads the product and owns every new variant and
        /// parameter value, and Save commits them together.
        /// </summary>
        public Alvilia.Aplikace.DatovyProstor Prostor { get; } = new Aplikace.DatovyProstor<Aplikace.Produkt>("varianty");
        private Alvilia.Aplikace.Produkt _Produkt;

        /// <summary>
        /// KlicKNacteni cannot be set yet, so Produkt is null here and UpdateCheckBox adds nothing;
        /// the real fill happens in OnLoad.
        /// </summary>
        public VariantyForm()
        {
            InitializeComponent();
            UpdateCheckBox();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (checkedComboBoxEdit1 != null)
                {
                    checkedComboBoxEdit1.EditValueChanged -= CheckedComboBoxEdit1_EditValueChanged;
                }
                if (simpleButton1 != null)
                {
                    simpleButton1.Click -= simpleButton1_Click;
                }

                checkedComboBoxEdit1?.Dispose();
                layoutControl1?.Dispose();
                layoutControlGroup1?.Dispose();
                layoutControlItem1?.Dispose();
                layoutControlItem2?.Dispose();
                gridView1?.Dispose();
                gridControl1?.Dispose();
                simpleButton1?.Dispose();
                layoutControlItem3?.Dispose();
                gridColumn1?.Dispose();
                repositoryItemCheckEdit1?.Dispose();
                simpleButton2?.Dispose();
                layoutControlItem4?.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after the caller has had the chance to set KlicKNacteni, so Produkt can resolve
            // here.
            UpdateCheckBox();
        }

        /// <summary>
        /// Does nothing until Produkt resolves. Offers only parameters flagged both as
        /// variant-defining and as limited to admissible values. A parameter is pre-ticked when any
        /// existing variant already carries a value for it, compared by Oid.
        /// </summary>
        private void UpdateCheckBox()
        {
            if (Produkt != null)
            {
                foreach (var p in Prostor.Query<Aplikace.ParametrProduktu>().Where(x => x.UrcujeVariantuProduktu == true && x.PouzePripustneHodnoty == true))
                {
                    checkedComboBoxEdit1.Properties.Items.Add(p, Produkt.Varianty.Any(x => x.HodnotyParametru.Any(y => y.Parametr.Oid == p.Oid)));
                }
                // Subscribed after the items are in place; from then on every change of the ticked
                // set rebuilds the grid.
                checkedComboBoxEdit1.EditValueChanged += CheckedComboBoxEdit1_EditValueChanged;
                // Each existing variant becomes one key: the selected values of its
                // variant-defining parameters, flagged true.
                Values.Clear();
                foreach (var v in Produkt.Varianty)
                {
                    this.Values.Add(v.HodnotyParametru.Where(x => x.Parametr.UrcujeVariantuProduktu).Select(x => x.HodnotaVybrana).ToArray(), true);
                }
                UpdateGrid();
            }

        }


        private void CheckedComboBoxEdit1_EditValueChanged(object sender, EventArgs e)
        {
            UpdateGrid();
        }

        /// <summary>
        /// Keys are arrays compared by reference, so lookups never rely on the dictionary's
        /// hashing; SetValue and GetValue scan the keys and match by value Oid instead.
        /// </summary>
        Dictionary<IEnumerable<Aplikace.PripustnaHodnotaParametruProduktu>, bool> Values = new Dictionary<IEnumerable<Aplikace.PripustnaHodnotaParametruProduktu>, bool>();

        /// <summary>
        /// Ticked parameters, rebuilt on every read, ordered by how many admissible values each
        /// has, fewest first; this order fixes the row order in the grid and so the grouping order
        /// used when generating.
        /// </summary>
        IEnumerable<Aplikace.ParametrProduktu> VybraneParametry
        {
            get
            {
                var vybraneParametry = new List<Aplikace.ParametrProduktu>();
                checkedComboBoxEdit1.Properties.GetCheckedItems(checkedComboBoxEdit1.EditValue);
                foreach (DevExpress.XtraEditors.Controls.CheckedListBoxItem item in checkedComboBoxEdit1.Properties.Items)
                {
                    if (item.CheckState == System.Windows.Forms.CheckState.Checked)
                    {
                        vybraneParametry.Add((Aplikace.ParametrProduktu)item.Value);
                    }
                }
                return vybraneParametry.OrderBy(x => x.PripustneHodnoty.Count);
            }
        }

        /// <summary>
        /// Rebuilds the rows from scratch: one row per admissible value of each ticked parameter,
        /// checked when some existing variant already uses that value. The Zatrzeno field drives
        /// the row check boxes, which the generate button later reads.
        /// </summary>
        void UpdateGrid()
        {

            var list = new List<GenerovaniVariantyProduktu>();
            var gv = gridView1;
            // BeginUpdate and EndUpdate wrap the rebuild so the view refreshes once at the end.
            gv.BeginUpdate();
            gv.Columns.Clear();
            gv.OptionsSelection.CheckBoxSelectorField = "Zatrzeno";
            gv.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CheckBoxRowSelect;
            gv.OptionsSelection.MultiSelect = true;
            var vybParametry = VybraneParametry;
            int i = 0;
            foreach (var p in vybParametry)
            {
                foreach (var hp in p.PripustneHodnoty)
                {
                    list.Add(new GenerovaniVariantyProduktu()
                    {
                        HodnotaParametr = hp,
                        Zatrzeno = Produkt.Varianty.Any(y => y.HodnotyParametru.Any(x => x.HodnotaVybrana?.Oid == hp.Oid))
                    });
                }
                var column1 = new DevExpress.XtraGrid.Columns.GridColumn()
                {
                    FieldName = "Hodnota",
                    Caption = "Hodnota",
                    VisibleIndex = 0

                };
                gv.Columns.Add(column1);

                // GroupIndex follows the parameter's position in the loop, so rows are grouped
                // under their parameter.
                var column2 = new DevExpress.XtraGrid.Columns.GridColumn()
                {
                    FieldName = "Parametr",
                    Caption = "Parametr",
                    GroupIndex = i,

                };
                gv.Columns.Add(column2);
                i++;
            }
            gridControl1.DataSource = list;
            gv.EndUpdate();
            gv.BestFitColumns();
        }

        /// <summary>
        /// Writes the flag to the first key that contains every given value by Oid, stopping at
        /// that match; a key with extra values still matches, e.g. key {red, L, cotton} is hit by
        /// (red, L). With no match the array itself becomes a new key; an empty array matches the
        /// first key, if any. Null input is ignored.
        /// </summary>
        private void SetValue(bool value, params Aplikace.PripustnaHodnotaParametruProduktu[] hodnoty)
        {
            if (hodnoty == null)
            {
                return;
            }

            foreach (var item in Values.Keys)
            {
                var same = true;
                foreach (var hodnota in hodnoty)
                {
                    if (item.Any(x => x.Oid == hodnota.Oid) == false)
                    {
                        same = false;
                        break;
                    }
                }

                if (same)
                {
                    Values[item] = value;
                    return;
                }
            }

            Values[hodnoty] = value;
        }


        /// <summary>
        /// Uses SetValue's matching: returns the flag of the first key containing all given values,
        /// or false when none does or the input is null.
        /// </summary>
        private bool GetValue(params Aplikace.PripustnaHodnotaParametruProduktu[] hodnoty)
        {
            if (hodnoty != null)
            {
                foreach (var item in Values.Keys)
                {
                    var same = true;

                    foreach (var hodnota in hodnoty)
                    {
                        if (item.Any(x => x.Oid == hodnota.Oid) == false)
                        {
                            same = false;
                            break;
                        }
                    }

                    if (same == true)
                    {
                        return Values[item];
                    }
                }
            }
            return false;
        }


        public object KlicKNacteni { get; set; }


        /// <summary>
        /// Loaded once from KlicKNacteni and cached; while the key is null every read returns null,
        /// and later reads reuse the cached object even if the key changes.
        /// </summary>
        public Aplikace.Produkt Produkt
        {
            get
            {
                if (_Produkt == null && KlicKNacteni != null)
                {
                    _Produkt = Prostor.Session.GetObjectByKey<Alvilia.Aplikace.Produkt>(KlicKNacteni);
                }
                return _Produkt;
            }
        }

        void InitializeComponent()
        {
            checkedComboBoxEdit1 = new DevExpress.XtraEditors.CheckedComboBoxEdit();
            layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            simpleButton2 = new DevExpress.XtraEditors.SimpleButton();
            simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            gridControl1 = new DevExpress.XtraGrid.GridControl();
            gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
            repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)checkedComboBoxEdit1.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControl1).BeginInit();
            layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)gridControl1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridView1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemCheckEdit1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem4).BeginInit();
            SuspendLayout();
            // 
            // checkedComboBoxEdit1
            // 
            checkedComboBoxEdit1.Location = new System.Drawing.Point(12, 28);
            checkedComboBoxEdit1.Name = "checkedComboBoxEdit1";
            checkedComboBoxEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Close) });
            checkedComboBoxEdit1.Size = new System.Drawing.Size(509, 20);
            checkedComboBoxEdit1.StyleController = layoutControl1;
            checkedComboBoxEdit1.TabIndex = 0;
            // 
            // layoutControl1
            // 
            layoutControl1.Controls.Add(simpleButton2);
            layoutControl1.Controls.Add(simpleButton1);
            layoutControl1.Controls.Add(gridControl1);
            layoutControl1.Controls.Add(checkedComboBoxEdit1);
            layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutControl1.Location = new System.Drawing.Point(0, 0);
            layoutControl1.Name = "layoutControl1";
            layoutControl1.Root = layoutControlGroup1;
            layoutControl1.Size = new System.Drawing.Size(533, 417);
            layoutControl1.TabIndex = 1;
            layoutControl1.Text = "layoutControl1";
            // 
            // simpleButton2
            // 
            simpleButton2.Location = new System.Drawing.Point(268, 383);
            simpleButton2.Name = "simpleButton2";
            simpleButton2.Size = new System.Drawing.Size(253, 22);
            simpleButton2.StyleController = layoutControl1;
            simpleButton2.TabIndex = 6;
            simpleButton2.Text = "Vygenerovat";
            // 
            // simpleButton1
            // 
            simpleButton1.Location = new System.Drawing.Point(12, 383);
            simpleButton1.Name = "simpleButton1";
            simpleButton1.Size = new System.Drawing.Size(252, 22);
            simpleButton1.StyleController = layoutControl1;
            simpleButton1.TabIndex = 5;
            simpleButton1.Text = "Vygenerovat";
            simpleButton1.Click += simpleButton1_Click;
            // 
            // gridControl1
            // 
            gridControl1.Location = new System.Drawing.Point(12, 68);
            gridControl1.MainView = gridView1;
            gridControl1.Name = "gridControl1";
            gridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { repositoryItemCheckEdit1 });
            gridControl1.Size = new System.Drawing.Size(509, 311);
            gridControl1.TabIndex = 4;
            gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridView1 });
            // 
            // gridView1
            // 
            gridView1.Appearance.Empty.BackColor = System.Drawing.SystemColors.Control;
            gridView1.Appearance.Empty.Options.UseBackColor = true;
            gridView1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { gridColumn1 });
            gridView1.GridControl = gridControl1;
            gridView1.Name = "gridView1";
            gridView1.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            gridView1.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            gridView1.OptionsBehavior.AllowPixelScrolling = DevExpress.Utils.DefaultBoolean.True;
            gridView1.OptionsBehavior.AutoPopulateColumns = false;
            gridView1.OptionsBehavior.CacheValuesOnRowUpdating = DevExpress.Data.CacheRowValuesMode.Disabled;
            gridView1.OptionsDetail.EnableMasterViewMode = false;
            gridView1.OptionsView.ColumnAutoWidth = false;
            gridView1.OptionsView.ShowColumnHeaders = false;
            gridView1.OptionsView.ShowDetailButtons = false;
            gridView1.OptionsView.ShowGroupPanel = false;
            gridView1.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            gridView1.OptionsView.ShowIndicator = false;
            gridView1.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            // 
            // gridColumn1
            // 
            gridColumn1.Caption = "gridColumn1";
            gridColumn1.ColumnEdit = repositoryItemCheckEdit1;
            gridColumn1.FieldName = "jevarianta";
            gridColumn1.Name = "gridColumn1";
            gridColumn1.UnboundType = DevExpress.Data.UnboundColumnType.Boolean;
            gridColumn1.Visible = true;
            gridColumn1.VisibleIndex = 0;
            // 
            // repositoryItemCheckEdit1
            // 
            repositoryItemCheckEdit1.AutoHeight = false;
            repositoryItemCheckEdit1.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.SvgCheckBox3;
            repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // layoutControlGroup1
            // 
            layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            layoutControlGroup1.GroupBordersVisible = false;
            layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem1, layoutControlItem2, layoutControlItem3, layoutControlItem4 });
            layoutControlGroup1.Name = "layoutControlGroup1";
            layoutControlGroup1.Size = new System.Drawing.Size(533, 417);
            layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            layoutControlItem1.Control = checkedComboBoxEdit1;
            layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.Size = new System.Drawing.Size(513, 40);
            layoutControlItem1.Text = "Parametry pro varianty";
            layoutControlItem1.TextLocation = DevExpress.Utils.Locations.Top;
            layoutControlItem1.TextSize = new System.Drawing.Size(168, 13);
            // 
            // layoutControlItem2
            // 
            layoutControlItem2.Control = gridControl1;
            layoutControlItem2.Location = new System.Drawing.Point(0, 40);
            layoutControlItem2.Name = "layoutControlItem2";
            layoutControlItem2.Size = new System.Drawing.Size(513, 331);
            layoutControlItem2.Text = "Varianty produktu podle paremetru";
            layoutControlItem2.TextLocation = DevExpress.Utils.Locations.Top;
            layoutControlItem2.TextSize = new System.Drawing.Size(168, 13);
            // 
            // layoutControlItem3
            // 
            layoutControlItem3.Control = simpleButton1;
            layoutControlItem3.Location = new System.Drawing.Point(0, 371);
            layoutControlItem3.Name = "layoutControlItem3";
            layoutControlItem3.Size = new System.Drawing.Size(256, 26);
            layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem3.TextVisible = false;
            // 
            // layoutControlItem4
            // 
            layoutControlItem4.Control = simpleButton2;
            layoutControlItem4.Location = new System.Drawing.Point(256, 371);
            layoutControlItem4.Name = "layoutControlItem4";
            layoutControlItem4.Size = new System.Drawing.Size(257, 26);
            layoutControlItem4.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem4.TextVisible = false;
            // 
            // VariantyForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            ClientSize = new System.Drawing.Size(533, 417);
            Controls.Add(layoutControl1);
            Name = "VariantyForm";
            ((System.ComponentModel.ISupportInitialize)checkedComboBoxEdit1.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControl1).EndInit();
            layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)gridControl1).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridView1).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemCheckEdit1).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup1).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem1).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem2).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem3).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem4).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Gives a plain text editor to every cell in row handle 0 except the nazev column, and to
        /// every nazev cell in any row; &amp;&amp; binds tighter than ||, the same test
        /// IsFocusedText makes.
        /// </summary>
        private void GridView1_CustomRowCellEdit(object sender, DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventArgs e)
        {
            if (e.RowHandle == 0 && e.Column.FieldName != "nazev")
            {
                e.RepositoryItem = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            }
            else if (e.Column.FieldName == "nazev")
            {
                e.RepositoryItem = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            }
        }

        /// <summary>
        /// Answers only while at least one parameter is ticked, and each call rebuilds
        /// VybraneParametry. Columns after the first carry an admissible value in Tag. For a value
        /// row, such a cell is the Values flag for the pair (row value, column value), read through
        /// GetValue and written through SetValue.
        /// </summary>
        private void gridView1_CustomUnboundColumnData(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDataEventArgs e)
        {
            if (VybraneParametry.Count() > 0)
            {
                if (e.Row is string && e.Column.VisibleIndex > 0)
                {
                    e.Value = ((Alvilia.Aplikace.PripustnaHodnotaParametruProduktu)(e.Column.Tag)).Hodnota;
                }
                else if (e.Row is Alvilia.Aplikace.PripustnaHodnotaParametruProduktu)
                {
                    var hp = e.Row as Alvilia.Aplikace.PripustnaHodnotaParametruProduktu;
                    if (e.Column.VisibleIndex == 0)
                    {
                        e.Value = hp.Hodnota;
                    }
                    else
                    {

                        var val = e.Column.Tag as Alvilia.Aplikace.PripustnaHodnotaParametruProduktu;
                        if (hp != null && val != null)
                        {
                            if (e.IsGetData == true)
                            {
                                e.Value = GetValue(hp, val);
                            }
                            if (e.IsSetData == true)
                            {
                                SetValue((bool)e.Value, hp, val);
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// True only for an existing variant with no Pohyby and no Pozadavky.
        /// </summary>
        private bool LzeVymazatVariantu(Aplikace.Produkt v)
        {
            return v != null && (v.Pohyby.Any() == false && v.Pozadavky.Any() == false);
        }

        /// <summary>
        /// Extends every partial combination in uptonow by each value in pars, replacing uptonow
        /// with the product. An empty list is seeded with one empty array first. Example:
        /// [[a1],[a2]] with pars b1, b2, b3 gives six two-value arrays; empty pars leaves uptonow
        /// empty.
        /// </summary>
        private void addpar(IEnumerable<Aplikace.PripustnaHodnotaParametruProduktu> pars, List<Aplikace.PripustnaHodnotaParametruProduktu[]> uptonow)
        {
            var res = new List<Aplikace.PripustnaHodnotaParametruProduktu[]>();
            if (uptonow.Any() == false)
            {
                uptonow.Add(new Aplikace.PripustnaHodnotaParametruProduktu[0]);
            }

            foreach (var item in uptonow)
            {
                foreach (var par in pars)
                {
                    var vys = new Aplikace.PripustnaHodnotaParametruProduktu[item == null ? 1 : item.Length + 1];
                    item?.CopyTo(vys, 0);
                    vys[vys.Length - 1] = par;
                    res.Add(vys);
                }
            }
            uptonow.Clear();
            uptonow.AddRange(res);
        }

        /// <summary>
        /// Nothing happens without a product or without the list that UpdateGrid bound.
        /// </summary>
        private void simpleButton1_Click(object sender, EventArgs e)
        {
            if (Produkt != null)
            {
                if (gridView1.DataSource is List<GenerovaniVariantyProduktu> list)
                {

                    // Groups keep the grid's parameter order; only rows checked through Zatrzeno
                    // take part.
                    var groups = list.GroupBy(x => x.HodnotaParametr.Parametr);
                    // Example: colour with red and blue checked and size with S and L checked give
                    // four two-value combinations.
                    var all = new List<Aplikace.PripustnaHodnotaParametruProduktu[]>();

                    foreach (var group in groups)
                    {
                        addpar(group.Where(x => x.Zatrzeno).Select(x => x.HodnotaParametr), all);
                        // A parameter with no checked value empties the list. Stopping here
                        // matters because addpar would otherwise re-seed an empty array and yield
                        // combinations lacking the earlier parameters.
                        if (all.Any() == false)
                        {
                            break;
                        }
                    }

                    foreach (var hodnoty in all)
                    {
                        var existujiciVarianta = DejVariantu(Produkt, hodnoty);
                        // Only a combination with no matching variant gets a new product whose
                        // RodicVarianty is the current one, plus one parameter value per chosen
                        // admissible value.
                        if (existujiciVarianta == null)
                        {
                            var novaVarianta = new Aplikace.Produkt(Prostor.Session) { RodicVarianty = Produkt };
                            foreach (var item in hodnoty)
                            {
                                novaVarianta.HodnotyParametru.Add(new Aplikace.HodnotaParametruProduktu(Prostor.Session) { Parametr = item.Parametr, HodnotaVybrana = item });
                            }
                        }
                    }
                    // All new objects are saved in a single call; on failure the stored exception
                    // is shown at Info severity.
                    if (Prostor.Save(true) == false)
                    {
                        Torravio.Framework.SupervisorCore.ShowException(Prostor.Exception, Torravio.Framework.LogSeverityEnum.Info, null);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first variant of p whose selected values include each given value by Oid.
        /// Extra values on the variant don't prevent a match. An empty proHodnoty returns the first
        /// variant, or null if p has none.
        /// </summary>
        Alvilia.Aplikace.Produkt DejVariantu(Aplikace.Produkt p, IEnumerable<Aplikace.PripustnaHodnotaParametruProduktu> proHodnoty)
        {
            foreach (var v in p.Varianty)
            {
                var vh = true;
                foreach (var h in proHodnoty)
                {
                    if (v.HodnotyParametru.Any(x => x.HodnotaVybrana?.Oid == h.Oid) == false)
                    {
                        vh = false;
                        break;
                    }
                }
                if (vh == true)
                {
                    return v;
                }
            }
            return null;
        }
        /// <summary>
        /// True for row handle 0 in any column other than nazev, and for the nazev column in any
        /// row.
        /// </summary>
        bool IsFocusedText(int rowhandle, DevExpress.XtraGrid.Columns.GridColumn column)
        {
            return rowhandle == 0 && column.FieldName != "nazev" || column.FieldName == "nazev";
        }
    }

}
