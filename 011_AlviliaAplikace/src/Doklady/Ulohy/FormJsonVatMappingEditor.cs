/*
 * Edits a VAT mapping configuration given as JSON. The input is deserialized into a
 * VatMappingConfig, its items are shown in an editable grid, and the edited config is serialized
 * into ResultJson on OK or Save. A read-only grid lists VAT codes parsed from a chosen XML file,
 * and loading that file adds mapping rows for code and rate-type pairs not yet present. The
 * internal group column uses a lookup of database groups filtered to those offered for sale and
 * valid today. All steps share _config and _bindingSource, so the constructor's call order
 * matters.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using Torravio.Model;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace.Doklady.Ulohy
{
    public class FormJsonVatMappingEditor : XtraForm
    {
        /// <summary>
        /// Stays null until OK or Save serializes the grid, so a caller reading it after Cancel
        /// alone gets null.
        /// </summary>
        public string ResultJson { get; private set; }
        private Session _session => SupervisorCore.GetSession();

        // List of Pohoda items
        private List<PohodaVatItem> _pohodaItems = new List<PohodaVatItem>();

        // Current configuration
        private VatMappingConfig _config = new VatMappingConfig();
        /// <summary>
        /// Created in SetupGridBinding and re-pointed at _config.Items whenever _config is
        /// replaced; LoadJson uses it, so it must exist first.
        /// </summary>
        private BindingSource _bindingSource;

        /// <summary>
        /// Read once at construction; after a database error it is an empty list and the lookup
        /// offers nothing.
        /// </summary>
        private List<SkupinaDPH> _skupinyList;

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.GroupControl groupPohoda;
        private DevExpress.XtraEditors.GroupControl groupMapping;
        private DevExpress.XtraEditors.GroupControl groupActions;
        private DevExpress.XtraGrid.GridControl gridPohoda;
        private DevExpress.XtraGrid.Views.Grid.GridView viewPohoda;
        private DevExpress.XtraGrid.GridControl gridMapping;
        private DevExpress.XtraGrid.Views.Grid.GridView viewMapping;
        private DevExpress.XtraEditors.SimpleButton btnLoadXml;
        private DevExpress.XtraEditors.SimpleButton btnSave;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn2;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn3;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn4;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn5;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn6;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn7;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn8;

        /// <summary>
        /// SetupGridBinding creates _bindingSource, which LoadJson needs, and SetupGridLookup needs
        /// _skupinyList from LoadSkupinyDph and the columns PopulateColumns makes.
        /// </summary>
        public FormJsonVatMappingEditor(string json)
        {
            InitializeComponent();
            LoadSkupinyDph();
            SetupGridBinding();
            SetupGridLookup();
            LoadJson(json);
            LoadPohodaToGrid();
            LoadMappingToGrid();
        }

        private void LoadSkupinyDph()
        {
            // Any exception while reading groups is swallowed and replaced by an empty list, so
            // the form still opens.
            try
            {
                var skupinySession = new XPCollection<SkupinaDPH>(_session);
                skupinySession.Sorting.Add(new SortProperty("Zkratka", DevExpress.Xpo.DB.SortingDirection.Ascending));
                _skupinyList = skupinySession.Cast<SkupinaDPH>().ToList();
            }
            catch
            {
                _skupinyList = new List<SkupinaDPH>();
            }
        }

        private void SetupGridBinding()
        {
            if (_config.Items == null)
            {
                _config.Items = new BindingList<VatMappingItem>();
            }
            // Ensure Items is not null and bind it
            _bindingSource = new BindingSource
            {
                DataSource = _config.Items
            };
            gridMapping.DataSource = _bindingSource;

            // Bind Pohoda items
            gridPohoda.DataSource = _pohodaItems;

            gridMapping.ForceInitialize();
            // SetupGridLookup finds the group column by field name, which works on the columns
            // created here.
            viewMapping.PopulateColumns();
        }

        private void SetupGridLookup()
        {
            if (_skupinyList == null)
                return;

            // --- filtr ---
            var dnes = DateTime.Today;

            // Groups offered for sale whose validity includes today, both ends inclusive: one with
            // PlatnaDo today is listed, one with PlatnaOd tomorrow is not. The list is fixed when
            // the form opens.
            var filtrovaneSkupiny = _skupinyList
                .Where(s => s.NabizetProProdej &&
                            s.PlatnaOd <= dnes &&
                            s.PlatnaDo >= dnes)
                .OrderBy(s => s.Poradi)
                .ToList();

            // --- repository ---
            var repo = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit
            {
                DataSource = filtrovaneSkupiny,
                DisplayMember = "Zkratka",
                ValueMember = "Oid",
                NullText = "<vyber>",
                ImmediatePopup = true,
                SearchMode = DevExpress.XtraEditors.Controls.SearchMode.AutoComplete,
                TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard,
                PopupWidth = 500,
                AutoSearchColumnIndex = 1
            };

            // zobrazit text místo čísla Oid
            repo.CustomDisplayText += (s, e) =>
            {
                // Cell values are group Oids (ValueMember) shown via DejDlouhyPopis; an Oid
                // outside the filtered list keeps the default text.
                if (e.Value is int oid)
                {
                    var skupina = filtrovaneSkupiny.FirstOrDefault(x => x.Oid == oid);
                    if (skupina != null)
                    {
                        e.DisplayText = skupina.DejDlouhyPopis(); 
                       // zobrazí text
                    }
                }
            };

            repo.Columns.Add(new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Zkratka", "Kód"));
            repo.Columns.Add(new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Text", "Popis"));
            // AutoSearchColumnIndex = 1 is the second column added here, so typing searches Text,
            // not Zkratka.
            repo.Columns.Add(new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Sazba", "Sazba"));

            // --- nastavení do sloupce ---
            gridMapping.RepositoryItems.Add(repo);

            var column = viewMapping.Columns.ColumnByFieldName("InternalSkupinaDphOid");
            if (column != null)
            {
                column.ColumnEdit = repo;
            }

            // důležité: potvrzení změny hodnoty
            viewMapping.CellValueChanged += (s, e) =>
            {
                if (e.Column.FieldName == "InternalSkupinaDphOid")
                {
                    viewMapping.PostEditor();   // uloží hodnotu
                    viewMapping.RefreshRow(e.RowHandle); // obnoví buňku
                }
            };

            viewMapping.RefreshData();
        }

        // Helper to initialize VatMappingConfig from JSON string
        private void LoadJson(string json)
        {
            // Empty or whitespace input gives a fresh configuration, not an error.
            if (string.IsNullOrWhiteSpace(json))
            {
                // No JSON → start with an empty configuration
                _config = new VatMappingConfig();
                _bindingSource.DataSource = _config.Items;
                viewMapping.RefreshData();
                return;
            }

            try
            {
                // Enums such as PohodaSazbaTyp are read as names; the save handlers use the same
                // converter, so the formats match.
                var options = new System.Text.Json.JsonSerializerOptions
                {
                    Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter() }
                };

                // Deserialize the JSON into a full VatMappingConfig
                var parsed = System.Text.Json.JsonSerializer.Deserialize<VatMappingConfig>(json, options);

                // JSON literal null deserializes to null, and the configuration bound by
                // SetupGridBinding then stays.
                if (parsed != null)
                {
                    // Apply the deserialized configuration
                    // Make sure we have a collection
                    if (parsed.Items == null)
                        parsed.Items = new BindingList<VatMappingItem>();

                    _config = parsed;

                    // Re-bind to the GUI
                    _bindingSource.DataSource = _config.Items;
                    viewMapping.RefreshData();
                }
            }
            catch (Exception ex)
            {
                // After a parse error, the bad JSON's data is dropped, and a later save writes
                // only rows entered now.
                XtraMessageBox.Show($"Chyba při načítání JSON: {ex.Message}");

                // Fallback → empty config on error
                _config = new VatMappingConfig();
                _bindingSource.DataSource = _config.Items;
                viewMapping.RefreshData();
            }
        }

        private void LoadMappingToGrid()
        {
            // Simply bind the existing Items collection from the config
            _bindingSource.DataSource = _config.Items;
            viewMapping.RefreshData();
        }

        private void LoadPohodaToGrid()
        {
            gridPohoda.DataSource = _pohodaItems;
            viewPohoda.RefreshData();
        }

        /// <summary>
        /// Flushes a value still in an open cell editor into the row object and binding source;
        /// without this, the last edited cell would be missing from the JSON.
        /// </summary>
        private void CommitGrid()
        {
            // Make sure any active editor is posted
            viewMapping.PostEditor();

            // Close inline editors to flush values
            viewMapping.CloseEditor();

            // Make sure the current row is updated
            viewMapping.UpdateCurrentRow();

            // Refresh the data source so changes are reflected in the binding
            _bindingSource.EndEdit();

            // Refresh the view – this will re‑draw the grid with the current data
            viewMapping.RefreshData();
        }

        /// <summary>
        /// Setting DialogResult on a form shown with ShowDialog ends the dialog, so Save also
        /// closes it after the message.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            CommitGrid();
            ResultJson = System.Text.Json.JsonSerializer.Serialize(_config, new System.Text.Json.JsonSerializerOptions
            {
                WriteIndented = true,
                Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter() }
            });
            XtraMessageBox.Show("Konfigurace byla zapsána do ResultJson.", "Hotovo",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            DialogResult = DialogResult.OK;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            CommitGrid();
            ResultJson = System.Text.Json.JsonSerializer.Serialize(_config, new System.Text.Json.JsonSerializerOptions
            {
                WriteIndented = true,
                Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter() }
            });
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Existing rows are kept, even for codes absent from the new file; cancelling the dialog
        /// changes nothing.
        /// </summary>
        private void btnLoadXml_Click(object sender, EventArgs e)
        {
            using (var ofd = new OpenFileDialog { Filter = "XML Files|*.xml" })
            {
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    // Load Pohoda items from XML
                    _pohodaItems = PohodaVatParser.LoadFromXml(ofd.FileName);
                    LoadPohodaToGrid();

                    // Unified list of sazby
                    var sazby = new[]
                    {
                DruhSazbyDPHEnum.Druhá_snížená_Sazba,
                DruhSazbyDPHEnum.Snížená_sazba,
                DruhSazbyDPHEnum.Není_předmětem_DPH,
                DruhSazbyDPHEnum.Osvobozeno,
                DruhSazbyDPHEnum.Základní_sazba
            };

                    // Add all combinations that don't already exist
                    foreach (var pohodaItem in _pohodaItems)
                    {
                        foreach (var sazba in sazby)
                        {
                            // A pair counts as present by code and rate type alone. Example: three
                            // codes into an empty configuration add 15 rows; reloading the same
                            // file adds none.
                            if (!_config.Items.Any(x =>
                                x.PohodaVatCode == pohodaItem.Code &&
                                x.PohodaSazbaTyp == sazba))
                            {
                                // New rows have no internal group; the user picks one in the
                                // lookup column.
                                _config.Items.Add(new VatMappingItem
                                {
                                    PohodaVatCode = pohodaItem.Code,
                                    PohodaVatDescription = pohodaItem.Name,
                                    PohodaSazbaTyp = sazba
                                    // InternalSkupinaDph zůstává null – užvatel ji vybere v gridu
                                });
                            }
                        }
                    }
                }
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

        /// <summary>
        /// The mapping grid has a new-item row at the bottom, and Delete removes the selected rows.
        /// </summary>
        private void InitializeComponent()
        {
            groupActions = new DevExpress.XtraEditors.GroupControl();
            btnLoadXml = new DevExpress.XtraEditors.SimpleButton();
            btnSave = new DevExpress.XtraEditors.SimpleButton();
            groupPohoda = new DevExpress.XtraEditors.GroupControl();
            gridPohoda = new DevExpress.XtraGrid.GridControl();
            viewPohoda = new DevExpress.XtraGrid.Views.Grid.GridView();
            gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumn2 = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumn3 = new DevExpress.XtraGrid.Columns.GridColumn();
            groupMapping = new DevExpress.XtraEditors.GroupControl();
            gridMapping = new DevExpress.XtraGrid.GridControl();
            viewMapping = new DevExpress.XtraGrid.Views.Grid.GridView();
            gridColumn4 = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumn5 = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumn6 = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumn7 = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumn8 = new DevExpress.XtraGrid.Columns.GridColumn();
            btnOk = new DevExpress.XtraEditors.SimpleButton();
            btnCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)groupActions).BeginInit();
            groupActions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)groupPohoda).BeginInit();
            groupPohoda.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)gridPohoda).BeginInit();
            ((System.ComponentModel.ISupportInitialize)viewPohoda).BeginInit();
            ((System.ComponentModel.ISupportInitialize)groupMapping).BeginInit();
            groupMapping.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)gridMapping).BeginInit();
            ((System.ComponentModel.ISupportInitialize)viewMapping).BeginInit();
            SuspendLayout();
            // 
            // groupActions
            // 
            groupActions.Controls.Add(btnLoadXml);
            groupActions.Controls.Add(btnSave);
            groupActions.Location = new System.Drawing.Point(10, 10);
            groupActions.Name = "groupActions";
            groupActions.Size = new System.Drawing.Size(1075, 60);
            groupActions.TabIndex = 0;
            groupActions.Text = "Akce";
            // 
            // btnLoadXml
            // 
            btnLoadXml.Location = new System.Drawing.Point(207, 31);
            btnLoadXml.Name = "btnLoadXml";
            btnLoadXml.Size = new System.Drawing.Size(135, 29);
            btnLoadXml.TabIndex = 0;
            btnLoadXml.Text = "Načíst XML soubor…";
            btnLoadXml.Click += new EventHandler(btnLoadXml_Click);
            // 
            // btnSave
            // 
            btnSave.Location = new System.Drawing.Point(711, 31);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(145, 29);
            btnSave.TabIndex = 1;
            btnSave.Text = "Uložit konfiguraci";
            btnSave.Click += new EventHandler(btnSave_Click);
            // 
            // groupPohoda
            // 
            groupPohoda.Controls.Add(gridPohoda);
            groupPohoda.Location = new System.Drawing.Point(10, 80);
            groupPohoda.Name = "groupPohoda";
            groupPohoda.Size = new System.Drawing.Size(514, 500);
            groupPohoda.TabIndex = 1;
            groupPohoda.Text = "Sazby DPH v Pohodě";
            // 
            // gridPohoda
            // 
            gridPohoda.Dock = DockStyle.Fill;
            gridPohoda.Location = new System.Drawing.Point(2, 28);
            gridPohoda.MainView = viewPohoda;
            gridPohoda.Name = "gridPohoda";
            gridPohoda.Size = new System.Drawing.Size(510, 470);
            gridPohoda.TabIndex = 0;
            gridPohoda.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { viewPohoda });
            // 
            // viewPohoda
            // 
            viewPohoda.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { gridColumn1, gridColumn2, gridColumn3 });
            viewPohoda.GridControl = gridPohoda;
            viewPohoda.Name = "viewPohoda";
            viewPohoda.OptionsBehavior.Editable = false;
            // 
            // gridColumn1
            // 
            gridColumn1.Caption = "Kód";
            gridColumn1.FieldName = "Code";
            gridColumn1.Name = "gridColumn1";
            gridColumn1.Visible = true;
            gridColumn1.VisibleIndex = 0;
            // 
            // gridColumn2
            // 
            gridColumn2.Caption = "Popis";
            gridColumn2.FieldName = "Name";
            gridColumn2.Name = "gridColumn2";
            gridColumn2.Visible = true;
            gridColumn2.VisibleIndex = 1;
            // 
            // gridColumn3
            // 
            gridColumn3.Caption = "Typ";
            gridColumn3.FieldName = "VatTypeIds";
            gridColumn3.Name = "gridColumn3";
            gridColumn3.Visible = true;
            gridColumn3.VisibleIndex = 2;
            // 
            // groupMapping
            // 
            groupMapping.Controls.Add(gridMapping);
            groupMapping.Location = new System.Drawing.Point(530, 80);
            groupMapping.Name = "groupMapping";
            groupMapping.Size = new System.Drawing.Size(557, 500);
            groupMapping.TabIndex = 2;
            groupMapping.Text = "Mapování na interní systém";
            // 
            // gridMapping
            // 
            gridMapping.Dock = DockStyle.Fill;
            gridMapping.Location = new System.Drawing.Point(2, 28);
            gridMapping.MainView = viewMapping;
            gridMapping.Name = "gridMapping";
            gridMapping.Size = new System.Drawing.Size(553, 470);
            gridMapping.TabIndex = 0;
            gridMapping.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { viewMapping });
            // 
            // viewMapping
            // 
            viewMapping.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { gridColumn4, gridColumn5, gridColumn6, gridColumn7, gridColumn8 });
            viewMapping.GridControl = gridMapping;
            viewMapping.Name = "viewMapping";
            viewMapping.OptionsView.NewItemRowPosition = DevExpress.XtraGrid.Views.Grid.NewItemRowPosition.Bottom;
            viewMapping.OptionsBehavior.Editable = true;
            viewMapping.OptionsBehavior.ReadOnly = false;
            viewMapping.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.True;
            viewMapping.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Delete)
                    viewMapping.DeleteSelectedRows();
            };
            // 
            // gridColumn4
            // 
            gridColumn4.Caption = "Pohoda kód";
            gridColumn4.FieldName = "PohodaVatCode";
            gridColumn4.Name = "gridColumn4";
            gridColumn4.Visible = true;
            gridColumn4.VisibleIndex = 0;
            // 
            // gridColumn5
            // 
            gridColumn5.Caption = "Popis v Pohodě";
            gridColumn5.FieldName = "PohodaVatDescription";
            gridColumn5.Name = "gridColumn5";
            gridColumn5.Visible = true;
            gridColumn5.VisibleIndex = 1;
            // 
            // gridColumn6
            // 
            gridColumn6.Caption = "Interní skupina";
            gridColumn6.FieldName = "InternalSkupinaDphOid";
            gridColumn6.Name = "gridColumn6";
            gridColumn6.Visible = true;
            gridColumn6.VisibleIndex = 2;
            // 
            // gridColumn7
            // 
            gridColumn7.Caption = "Popis";
            gridColumn7.FieldName = "InternalSkupinaDphDescription";
            gridColumn7.Name = "gridColumn7";
            gridColumn7.Visible = true;
            gridColumn7.VisibleIndex = 3;
            // 
            // gridColumn8
            // 
            gridColumn8.Caption = "Typ sazby";
            gridColumn8.FieldName = "PohodaSazbaTyp";
            gridColumn8.Name = "gridColumn8";
            gridColumn8.Visible = true;
            gridColumn8.VisibleIndex = 3;
            // 
            // btnOk
            // 
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new System.Drawing.Point(891, 600);
            btnOk.Name = "btnOk";
            btnOk.Size = new System.Drawing.Size(94, 29);
            btnOk.TabIndex = 3;
            btnOk.Text = "OK";
            btnOk.Click += new EventHandler(btnOk_Click);
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(991, 600);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(94, 29);
            btnCancel.TabIndex = 4;
            btnCancel.Text = "Zrušit";
            // 
            // FormJsonVatMappingEditor
            // 
            ClientSize = new System.Drawing.Size(1099, 648);
            Controls.Add(groupActions);
            Controls.Add(groupPohoda);
            Controls.Add(groupMapping);
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            Name = "FormJsonVatMappingEditor";
            ((System.ComponentModel.ISupportInitialize)groupActions).EndInit();
            groupActions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)groupPohoda).EndInit();
            groupPohoda.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)gridPohoda).EndInit();
            ((System.ComponentModel.ISupportInitialize)viewPohoda).EndInit();
            ((System.ComponentModel.ISupportInitialize)groupMapping).EndInit();
            groupMapping.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)gridMapping).EndInit();
            ((System.ComponentModel.ISupportInitialize)viewMapping).EndInit();
            ResumeLayout(false);
        }
    }
}
