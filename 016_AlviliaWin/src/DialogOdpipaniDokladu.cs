/*
 * Runs a modal barcode check of one document's stock lines. ShowForm loads the document in its own
 * data space and locks it. OnLoad then wraps each stocked line with a positive quantity in a
 * RadekOdpipani row shown in the grid. Scans, manual corrections and the form-wide shortcuts all
 * change those rows, and each change then refreshes the product panel, the three count tiles, the
 * toast and the grid. Counts stay on the wrapper rows until Dokončit copies them into the
 * movements and OnFormClosing saves the data space; any other close asks for confirmation first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraLayout;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Alvilia.Aplikace;
using System.Windows.Forms;
using DevExpress.Utils;
using Torravio.Framework;
using DevExpress.XtraBars;
using Alvilia.Komunikace;
using Torravio.Win.Controls;
using Torravio.Win;
using DevExpress.Spreadsheet;

namespace Alvilia.Win
{
    /// <summary>
    /// The form holds the document, its data space and the working rows as per-instance state, and
    /// OnFormClosing releases the data space.
    /// </summary>
    public class DialogOdpipaniDokladu : AXDialogoveOkno
    {
        /// <summary>
        /// These controls are built in the constructor and kept as fields because later handlers
        /// read or restyle them; Dispose releases them one by one.
        /// </summary>
        private readonly TextEdit txtCarovyKod;
        private readonly SpinEdit spinMnozstvi;
        private readonly SimpleButton buttonPouzitKorekciDetail;
        private readonly SimpleButton buttonZkontrolujZnova;
        private readonly LabelControl lblToast;
        private readonly HtmlContentControl htmlInfo;
        private readonly SimpleButton buttonKartaProduktu;
        private readonly LabelControl lblSumar;
        private readonly LabelControl lblDatumKontrolyDokladu;
        private readonly PanelControl panelMnozstvi;
        private readonly PanelControl panelPotvrzeno;
        private readonly PanelControl panelZbyva;
        private readonly LabelControl lblMnozstviHodnota;
        private readonly LabelControl lblPotvrzenoHodnota;
        private readonly LabelControl lblZbyvaHodnota;
        private readonly GridControl grid;
        private readonly GridView gridView;
        /// <summary>
        /// Hides the toast label five seconds after the last ZobrazToast call, because that method
        /// stops and restarts it.
        /// </summary>
        private readonly System.Windows.Forms.Timer toastTimer;

        /// <summary>
        /// Document under check, set only through ShowForm's initializer, so OnLoad, the scan
        /// handler and ButtonHotovo_Click test it for null.
        /// </summary>
        private Doklad Dodak { get; set; }

        /// <summary>
        /// Typ dokladu
        /// </summary>
        public Type DataType { get; set; }

        /// <summary>
        /// Grid data source with one wrapper per checkable movement, rebuilt in OnLoad; indexes in
        /// this list map to grid row handles through GetRowHandle.
        /// </summary>
        List<RadekOdpipani> radky = new List<RadekOdpipani>();
        /// <summary>
        /// Row last changed by a scan or a correction; ButtonPouzitKorekci_Click falls back to it
        /// when the grid has no focused row.
        /// </summary>
        private RadekOdpipani posledniRadek;
        /// <summary>
        /// Data space whose session owns Dodak; it is saved on OK and then aborted and disposed in
        /// OnFormClosing.
        /// </summary>
        private DatovyProstor prostor;

        /// <summary>
        /// Builds the whole layout in code: a header with the quantity spinner and barcode box
        /// above a toast strip, a fill table with the grid on the left and product detail on the
        /// right, and a bottom bar with shortcuts and buttons. ShowForm overrides the size set
        /// here.
        /// </summary>
        public DialogOdpipaniDokladu()
        {
            Text = "Odpípání dokladu";
            StartPosition = FormStartPosition.CenterParent;
            this.Width = 1100;
            this.Height = 720;
            // KeyPreview sends every key to DialogOdpipaniDokladu_KeyDown before the focused
            // control, so the shortcuts work while the barcode box or the spinner has focus.
            KeyPreview = true;
            KeyDown += DialogOdpipaniDokladu_KeyDown;

            var head = new PanelControl { Dock = DockStyle.Top, Height = 88, Padding = new Padding(12, 10, 12, 10) };
            this.Controls.Add(head);

            var layout = new TableLayoutPanel
            {
                Parent = head,
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 2,
                Margin = new Padding(0),
                Padding = new Padding(0)
            };
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 34F));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));

            var row = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                RowCount = 1,
                Margin = new Padding(0),
                Padding = new Padding(0)
            };
            row.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F));
            row.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            layout.Controls.Add(row, 0, 0);

            // Sets the quantity the next scan adds, as a whole number from 1 to 99999; the scan
            // handler puts it back to 1 after each hit.
            spinMnozstvi = new SpinEdit { Dock = DockStyle.Fill };
            spinMnozstvi.EditValue = 1;
            spinMnozstvi.Properties.IsFloatValue = false;
            spinMnozstvi.Properties.Mask.EditMask = "n0";
            spinMnozstvi.Properties.MinValue = 1;
            spinMnozstvi.Properties.MaxValue = 99999;
            spinMnozstvi.KeyDown += SpinMnozstvi_KeyDown;
            row.Controls.Add(spinMnozstvi, 0, 0);

            txtCarovyKod = new TextEdit
            {
                Dock = DockStyle.Fill,
                Properties =
                {
                    NullValuePrompt = "Naskenujte čárový kód a potvrďte Enter",
                    NullValuePromptShowForEmptyValue = true
                }
            };
            txtCarovyKod.KeyDown += TxtCarovyKod_KeyDown;
            txtCarovyKod.KeyPress += TxtCarovyKod_KeyPress;
            row.Controls.Add(txtCarovyKod, 1, 0);

            var infoPanel = new PanelControl
            {
                Dock = DockStyle.Fill,
                BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder,
                Padding = new Padding(0)
            };
            layout.Controls.Add(infoPanel, 0, 1);

            lblToast = new LabelControl
            {
                Parent = infoPanel,
                Dock = DockStyle.Fill,
                AutoSizeMode = LabelAutoSizeMode.None,
                Visible = false
            };

            // The timer only hides the toast; ZobrazToast makes it visible again and restarts the
            // timer.
            toastTimer = new System.Windows.Forms.Timer { Interval = 5000 };
            toastTimer.Tick += (s, e) =>
            {
                lblToast.Visible = false;
                toastTimer.Stop();
            };

            var actions = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                RowCount = 1,
                Margin = new Padding(0),
                Padding = new Padding(0)
            };
            actions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 68F));
            actions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 32F));
            actions.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;

            this.Controls.Add(actions);
            // Moves the header to the back of the z-order, which WinForms docks first, so the
            // fill-docked actions table starts below the header.
            head.SendToBack();

            var resetPanel = new PanelControl { Dock = DockStyle.Fill, BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder, Padding = new Padding(0) };
            actions.Controls.Add(resetPanel, 0, 0);

            grid = new GridControl { Dock = DockStyle.Fill };
            resetPanel.Controls.Add(grid);

            var resetActions = new PanelControl
            {
                Dock = DockStyle.Bottom,
                Height = 52,
                BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder,
                Padding = new Padding(8, 11, 8, 9)
            };
            resetPanel.Controls.Add(resetActions);

            lblDatumKontrolyDokladu = new LabelControl
            {
                Parent = resetActions,
                Dock = DockStyle.Fill,
                AutoSizeMode = LabelAutoSizeMode.None,
                Text = ""
            };

            // Resets the whole check after a confirmation; F8 in the form key handler calls the
            // same method.
            buttonZkontrolujZnova = new SimpleButton
            {
                Parent = resetActions,
                Dock = DockStyle.Right,
                Width = 240,
                Height = 34,
                Text = "Zkontroluj doklad znova (F8)"
            };
            buttonZkontrolujZnova.Click += ButtonZkontrolujZnova_Click;

            var korekcePanel = new PanelControl { Dock = DockStyle.Fill, Padding = new Padding(8), BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder };
            actions.Controls.Add(korekcePanel, 1, 0);

            // Opens the manual correction for the focused or last row; VyplnInfoProduktu enables
            // it only while a product is shown.
            buttonPouzitKorekciDetail = new SimpleButton
            {
                Dock = DockStyle.Top,
                Height = 34,
                Text = "Korekce"
            };
            buttonPouzitKorekciDetail.Appearance.BackColor = Color.FromArgb(211, 47, 47);
            buttonPouzitKorekciDetail.Appearance.ForeColor = Color.White;
            buttonPouzitKorekciDetail.Appearance.Options.UseBackColor = true;
            buttonPouzitKorekciDetail.Appearance.Options.UseForeColor = true;
            buttonPouzitKorekciDetail.Click += ButtonPouzitKorekci_Click;
            korekcePanel.Controls.Add(buttonPouzitKorekciDetail);

            var korekceSpacer = new PanelControl { Dock = DockStyle.Top, Height = 8, BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder };
            korekcePanel.Controls.Add(korekceSpacer);

            var infoRow = new TableLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 76,
                ColumnCount = 3,
                RowCount = 1,
                Margin = new Padding(0),
                Padding = new Padding(0)
            };
            infoRow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3333f));
            infoRow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3333f));
            infoRow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3333f));
            korekcePanel.Controls.Add(infoRow);

            // The three tiles show quantity, confirmed and remaining for the row shown in the
            // detail panel; AktualizujKosticky fills and colours them.
            panelMnozstvi = VytvorKosticku("Množství", out lblMnozstviHodnota);
            panelPotvrzeno = VytvorKosticku("Potvrzeno", out lblPotvrzenoHodnota);
            panelZbyva = VytvorKosticku("Zbývá", out lblZbyvaHodnota);
            infoRow.Controls.Add(panelMnozstvi, 0, 0);
            infoRow.Controls.Add(panelPotvrzeno, 1, 0);
            infoRow.Controls.Add(panelZbyva, 2, 0);

            buttonKartaProduktu = new SimpleButton
            {
                Dock = DockStyle.Bottom,
                Height = 34,
                Text = "Karta produktu"
            };
            buttonKartaProduktu.Click += ButtonKartaProduktu_Click;
            korekcePanel.Controls.Add(buttonKartaProduktu);

            htmlInfo = new HtmlContentControl
            {
                Dock = DockStyle.Fill
            };
            // The ${...} placeholders bind to the same-named properties of the anonymous object
            // that VyplnInfoProduktu assigns to DataContext; a renamed placeholder would stay
            // empty.
            htmlInfo.HtmlTemplate.Template = @"<div class='root'>
        <div class='header'>
            <img class='photo' src='${Photo}' />
            <div class='headText'>
                <div class='title'>${Nazev}</div>
                <div class='subtitle'>${Nazev2}</div>
            </div>
        </div>
        <div class='row'><span class='label'>Kód</span><span class='value'>${Kod}</span></div>
        <div class='row'><span class='label'>EAN</span><span class='value'>${EAN}</span></div>
        <div class='row'><span class='label'>Kód dod.</span><span class='value'>${KodDodavatele}</span></div>
        <div class='row'><span class='label'>Dodavatel</span><span class='value'>${Dodavatel}</span></div>
        <div class='row'><span class='label'>Váha</span><span class='value'>${Vaha}</span></div>
        <div class='descLabel'>Popis</div>
        <div class='desc'>${Popis}</div>
      </div>";
            htmlInfo.HtmlTemplate.Styles = @".root {
        padding: 8px;
        font-size: 12px;
        line-height: 1.35;
        color: #111111;
        background-color: @Control;
      }
      .header {
        display: flex;
        align-items: center;
        margin-bottom: 8px;
      }
      .photo {
        width: 54px;
        height: 54px;
        border-radius: 6px;
        margin-right: 10px;
      }
      .headText {
        display: flex;
        flex-direction: column;
      }
      .title {
        font-weight: 600;
        font-size: 13px;
      }
      .subtitle {
        color: #666666;
        margin-top: 2px;
      }
      .row {
        display: flex;
        margin: 2px 0;
      }
      .label {
        width: 88px;
        color: #6d6d6d;
      }
      .value {
        flex: 1;
      }
      .descLabel {
        margin-top: 8px;
        color: #6d6d6d;
      }
      .desc {
        margin-top: 2px;
        color: #202020;
      }";
            korekcePanel.Controls.Add(htmlInfo);
            htmlInfo.BringToFront();
            // Starts the panel with dashes. gridView is still null here, and the null-conditional
            // in VyplnInfoProduktu then yields no row, so the tiles get "-" and the default
            // colours.
            VyplnInfoProduktu(null);

            gridView = new GridView(grid);
            grid.MainView = gridView;
            grid.ViewCollection.Add(gridView);
            gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            // The grid is read-only, so counts change only through scanning, correction or reset.
            gridView.OptionsBehavior.Editable = false;
            gridView.OptionsView.ShowGroupPanel = false;
            gridView.FocusRectStyle = DrawFocusRectStyle.None;
            gridView.OptionsSelection.EnableAppearanceHideSelection = false;
            gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            // The field names must match RadekOdpipani property names, because the grid binds to
            // the list by reflection.
            gridView.Columns.AddVisible("EAN", "EAN");
            var colProdukt = gridView.Columns.AddVisible("ProduktNazev", "Produkt");
            var colMnozstvi = gridView.Columns.AddVisible("Mnozstvi", "Množství");
            var colZkontrolovano = gridView.Columns.AddVisible("Zkontrolovano", "Kontrola");
            var colZbyva = gridView.Columns.AddVisible("Zbyva", "Zbývá");
            gridView.OptionsView.ShowFooter = true;
            gridView.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            gridView.OptionsView.ColumnAutoWidth = true;

            // Footer sums over all rows in three decimals; for example, two rows of 4 and 6 show
            // 10.000 under Množství.
            colMnozstvi.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;
            colMnozstvi.SummaryItem.DisplayFormat = "{0:n3}";
            colZkontrolovano.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;
            colZkontrolovano.SummaryItem.DisplayFormat = "{0:n3}";
            colZbyva.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;
            colZbyva.SummaryItem.DisplayFormat = "{0:n3}";
            // Best-fit runs again on every resize, and AutoFillColumn then gives the spare width
            // to the product column.
            grid.SizeChanged += (s, e) => NastavSirkaSloupcuGridu();

            gridView.RowCellStyle += GridView_RowCellStyle;
            gridView.FocusedRowChanged += GridView_FocusedRowChanged;
            gridView.AutoFillColumn = colProdukt;

            var bottom = new PanelControl { Dock = DockStyle.Bottom, Height = 72, Padding = new Padding(12, 10, 12, 10) };
            this.Controls.Add(bottom);

            lblSumar = new LabelControl
            {
                Parent = bottom,
                Dock = DockStyle.Left,
                AutoSizeMode = LabelAutoSizeMode.None,
                Width = 760
            };
            lblSumar.Appearance.Font = new Font(SystemFonts.MessageBoxFont, FontStyle.Bold);
            lblSumar.Appearance.ForeColor = Color.FromArgb(45, 84, 138);
            lblSumar.Text = "Zkratky: Enter=EAN | +=Množství | -=Korekce | Šipky=Tabulka | F12=Dokončit | Esc=Storno";

            var buttons = new FlowLayoutPanel
            {
                Parent = bottom,
                Dock = DockStyle.Right,
                Width = 360,
                FlowDirection = FlowDirection.RightToLeft,
                WrapContents = false,
                Padding = new Padding(0, 2, 0, 0)
            };

            Control btnCancel = new DevExpress.XtraEditors.SimpleButton();
            btnCancel.Parent = buttons;
            btnCancel.Text = "Storno (Esc)";
            btnCancel.Width = 140;
            btnCancel.Height = 38;
            btnCancel.Margin = new Padding(12, 0, 0, 0);
            // Close goes through OnFormClosing, which asks for confirmation because DialogResult
            // is not OK.
            btnCancel.Click += (s, e) => Close();

            Control btnOk = new DevExpress.XtraEditors.SimpleButton();
            btnOk.Parent = buttons;
            btnOk.Text = "Dokončit (F12)";
            btnOk.Width = 160;
            btnOk.Height = 38;
            btnOk.Margin = new Padding(12, 0, 0, 0);
            // F12 in the form key handler calls the same click handler.
            btnOk.Click += ButtonHotovo_Click;

            // Focus goes to the barcode box once the form shows, so a scanner's first read lands
            // there.
            this.Shown += (s, e) => txtCarovyKod.Focus();
        }

        /// <summary>
        /// Releases the field controls explicitly; the data space is released in OnFormClosing, not
        /// here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                txtCarovyKod?.Dispose();
                spinMnozstvi?.Dispose();
                buttonPouzitKorekciDetail?.Dispose();
                buttonZkontrolujZnova?.Dispose();
                lblToast?.Dispose();
                htmlInfo?.Dispose();
                buttonKartaProduktu?.Dispose();
                lblSumar?.Dispose();
                lblDatumKontrolyDokladu?.Dispose();
                panelMnozstvi?.Dispose();
                panelPotvrzeno?.Dispose();
                panelZbyva?.Dispose();
                lblMnozstviHodnota?.Dispose();
                lblPotvrzenoHodnota?.Dispose();
                lblZbyvaHodnota?.Dispose();
                gridView?.Dispose();
                grid?.Dispose();
                toastTimer?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Closing with OK stamps the document's check time and user and saves the data space; if
        /// saving fails the exception is shown and closing goes on. Any other close asks the user
        /// first.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);

            if (this.DialogResult == DialogResult.OK)
            {
                Dodak.KontrolaDatum = DateTime.Now;
                Dodak.KontrolaUzivatel = Uzivatel.DejPrihlasenehoUzivatele(Dodak.Session);
                if (!prostor.Ulozit())
                    SupervisorCore.ShowException(prostor.Exception);
            }
            else
            {
                // Answering No cancels the close and returns before the data space is touched, so
                // the dialog stays usable with its unsaved counts.
                if (SupervisorCore.ShowDialogMessage("Přejete si ukončit kontrolu dokladu? Veškeré provedené změny budou ztraceny.", "Potvrzení ukončení", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Reached after OK or after a confirmed cancel; the data space is aborted and disposed
            // either way, so the form cannot be reused.
            prostor.Prerusit(false);
            prostor.Dispose();
        }
        protected override FormShowMode ShowMode
        {
            get { return FormShowMode.AfterInitialization; }
        }
        /// <summary>
        /// Returns true only when the dialog closes with OK. It returns false, after disposing the
        /// new data space, when no document of the given type has that key or when the document
        /// cannot be locked for editing.
        /// </summary>
        public static bool ShowForm(int oid, Type datatype)
        {
            var prostor = new DatovyProstor(datatype, DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists);
            var doklad = prostor.Session.GetObjectByKey(datatype, oid) as Doklad;
            if (doklad == null)
            {
                prostor.Dispose();
                return false;
            }

            if (!BlokovaneCisloDokladu.ZablokujKOprave(doklad))
            {
                SupervisorCore.ShowDialogMessage("Nelze zablokovat doklad " + doklad.ThisString);
                prostor.Dispose();
                return false;
            }

            // The data space and document go in through the object initializer, which runs before
            // OnLoad; the using disposes the form once ShowDialog returns.
            using var form = new DialogOdpipaniDokladu
            {
                Width = 1400,
                Height = 800,
                prostor = prostor,
                Dodak = doklad,
                StartPosition = FormStartPosition.CenterParent
            };

            return form.ShowDialog() == DialogResult.OK;
        }

        /// <summary>
        /// Movements without a product, with a zero or negative quantity, or with a non-stock
        /// product get no row and so can never be matched by a scan.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Dodak != null)
            {
                radky = Dodak.PohybyProduktu
                    .Where(x => x.Produkt != null && x.Mnozstvi > 0 && x.Produkt.JeSkladovaPolozka)
                    .Select(x => new RadekOdpipani(x))
                    .ToList();
                grid.DataSource = radky;
                // Focusing the first row makes the detail panel and tiles show it right away
                // instead of dashes.
                if (radky.Count > 0)
                    gridView.FocusedRowHandle = 0;

                NastavSirkaSloupcuGridu();
            }

            AktualizujInfoPodleVybranehoRadku();
            AktualizujInfoKontrolyDokladu();
            AktualizujSumar();
        }

        /// <summary>
        /// F12, F8 and Return are checked by separate ifs. The arrows, plus, minus and Escape form
        /// a single else-if chain, so only one of those acts per key.
        /// </summary>
        private void DialogOdpipaniDokladu_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F12)
            {
                ButtonHotovo_Click(this, EventArgs.Empty);
                e.Handled = true;
            }

            if (e.KeyCode == Keys.F8)
            {
                ButtonZkontrolujZnova_Click(this, EventArgs.Empty);
                e.Handled = true;
                e.SuppressKeyPress = true;
            }

            // Return outside the barcode box only clears the box and moves focus to it; a scan is
            // processed only when Return reaches TxtCarovyKod_KeyDown.
            if (e.KeyCode == Keys.Return)
            {
                if (!txtCarovyKod.ContainsFocus)
                {
                    txtCarovyKod.Text = string.Empty;
                    txtCarovyKod.Focus();
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }

            // The arrows are taken by the form even while the barcode box or the spinner has
            // focus, so they always move the grid focus and never the caret.
            if (e.KeyCode == Keys.Up)
            {
                PosunFokusRadku(-1);
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Down)
            {
                PosunFokusRadku(1);
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Left)
            {
                PosunFokusSloupce(-1);
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Right)
            {
                PosunFokusSloupce(1);
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
            else if ((e.KeyCode == Keys.Add) || (e.KeyValue == 187))
            {
                spinMnozstvi.Focus();
                spinMnozstvi.SelectAll();
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
            else if ((e.KeyCode == Keys.Subtract || (e.KeyValue == 189)) && (!txtCarovyKod.ContainsFocus))
            {
                ButtonPouzitKorekci_Click(sender, EventArgs.Empty);
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape closes through OnFormClosing, which asks whether to discard the check.
                Close();
                e.Handled = true;
            }
        }
        /// <summary>
        /// The target is clamped to the row range. With 5 rows and row 4 focused, +1 gives Min(4,
        /// 5) = 4, so focus stays on the last row; with no focused row, current counts as 0, so
        /// Down goes to row 1.
        /// </summary>
        private void PosunFokusRadku(int posun)
        {
            if (gridView.RowCount <= 0)
                return;

            var current = gridView.FocusedRowHandle;
            if (current < 0)
                current = 0;

            var novy = Math.Max(0, Math.Min(gridView.RowCount - 1, current + posun));
            gridView.FocusedRowHandle = novy;
            grid.Focus();
        }

        /// <summary>
        /// The same clamping applies to visible columns; with no focused column, index 0 is the
        /// start.
        /// </summary>
        private void PosunFokusSloupce(int posun)
        {
            if (gridView.VisibleColumns.Count <= 0)
                return;

            var current = gridView.FocusedColumn?.VisibleIndex ?? 0;
            var novy = Math.Max(0, Math.Min(gridView.VisibleColumns.Count - 1, current + posun));
            gridView.FocusedColumn = gridView.VisibleColumns[novy];
            grid.Focus();
        }

        /// <summary>
        /// Enter in the spinner returns to the barcode box with its text selected, ready for the
        /// scan that uses the new quantity.
        /// </summary>
        private void SpinMnozstvi_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                txtCarovyKod.Focus();
                txtCarovyKod.SelectAll();
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Writes only the confirmed counts back to the movements, then sets DialogResult to OK,
        /// which closes the modal form and lets OnFormClosing save. Without a document it sets
        /// Cancel, so the close goes through the confirmation prompt.
        /// </summary>
        private void ButtonHotovo_Click(object sender, EventArgs e)
        {
            if (Dodak == null)
            {
                DialogResult = DialogResult.Cancel;
                return;
            }

            foreach (var radek in radky)
                radek.Pohyb.Zkontrolovano = radek.Zkontrolovano;

            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Handles the scan keys. Minus in an empty box with the caret at the start opens the
        /// correction, plus jumps to the spinner, and Enter processes the code; every other key is
        /// left to the box.
        /// </summary>
        private void TxtCarovyKod_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.Subtract || (e.KeyValue == 189)) && txtCarovyKod.SelectionStart == 0 && string.IsNullOrEmpty(txtCarovyKod.Text))
            {
                ButtonPouzitKorekci_Click(sender, EventArgs.Empty);
                e.Handled = true;
                e.SuppressKeyPress = true;
                return;
            }

            if (e.KeyCode == Keys.Add || (e.KeyValue == 187))
            {
                spinMnozstvi.Focus();
                spinMnozstvi.SelectAll();
                e.Handled = true;
                e.SuppressKeyPress = true;
                return;
            }

            if (e.KeyCode != Keys.Enter)
                return;

            e.Handled = true;
            e.SuppressKeyPress = true;

            // The box is cleared before the lookup, so the next scan starts empty even when this
            // one fails.
            var kod = txtCarovyKod.Text?.Trim();
            txtCarovyKod.Text = string.Empty;

            if (string.IsNullOrWhiteSpace(kod) || Dodak == null)
                return;

            Produkt produkt = null;
            // The barcode lookup may return a product or a series; a series counts as its product.
            var dataObj = Produkt.DejProduktPodleCarovehoKodu(Dodak.Session, kod);
            if (dataObj is Produkt p) produkt = p;
            else if (dataObj is Serie serie) produkt = serie.Produkt;

            // Among rows of the same product, the one with the most remaining wins. For example,
            // two lines of one product with remaining 0 and 3 send the scan to the line with 3
            // left.
            RadekOdpipani radek = null;
            if (produkt != null)
                radek = radky.Where(x => x.ProduktOid == produkt.Oid).OrderByDescending(x => x.Zbyva).FirstOrDefault();

            // When no product matched, the raw code is compared with each row's EAN, ignoring
            // case.
            if (radek == null)
                radek = radky.Where(x => string.Equals(x.EAN, kod, StringComparison.OrdinalIgnoreCase)).OrderByDescending(x => x.Zbyva).FirstOrDefault();

            // A code that matches no row leaves every count unchanged and shows a red toast with
            // the error sound; the message differs for a known product that is not on the
            // document.
            if (radek == null)
            {
                VyplnInfoProduktu(null);
                if (produkt != null)
                    ZobrazToast($"Produkt '{produkt.ThisString}' není v seznamu dokladu.", Color.FromArgb(211, 47, 47));
                else
                    ZobrazToast("Kód nebyl nalezen mezi položkami dokladu.", Color.FromArgb(211, 47, 47));
                PrehrajChybovySignal();
                return;
            }

            // The spinner value is converted to double, and any non-positive result falls back to
            // 1.
            double pridat = Convert.ToDouble(spinMnozstvi.EditValue ?? 1.0);
            if (pridat <= 0) pridat = 1;

            // The previous count tells whether this scan is the one that reaches the ordered
            // quantity.
            var predchozi = radek.Zkontrolovano;
            radek.Zkontrolovano += pridat;
            radek.DatumKontroly = DateTime.Now;
            // The time and user go on both the row and the document; AktualizujInfoKontrolyDokladu
            // then shows the document's values in the label.
            radek.UzivatelKontroly = Uzivatel.DejPrihlasenehoUzivatele(Dodak.Session)?.ThisString;
            Dodak.KontrolaDatum = radek.DatumKontroly;
            Dodak.KontrolaUzivatel = Uzivatel.DejPrihlasenehoUzivatele(Dodak.Session);
            posledniRadek = radek;

            // The list index is a data source index, so it is mapped to the view's row handle,
            // which follows the current sorting.
            var index = radky.IndexOf(radek);
            if (index >= 0)
                gridView.FocusedRowHandle = gridView.GetRowHandle(index);

            VyplnInfoProduktu(radek?.Pohyb?.Produkt, radek);
            // Example for a row ordered at 10: from 8, adding 5 gives 13 and a red overrun toast;
            // from 8, adding 2 reaches 10 and plays the double completion beep; from 3, adding 2
            // gives 5 and a single beep.
            if (radek.Zkontrolovano > radek.Mnozstvi)
            {
                ZobrazToast($"Překročeno množství: {radek.ProduktNazev} ({radek.Zkontrolovano:n3} / {radek.Mnozstvi:n3})", Color.FromArgb(211, 47, 47));
                PrehrajChybovySignal();
            }
            else if (predchozi < radek.Mnozstvi && radek.Zkontrolovano >= radek.Mnozstvi)
            {
                ZobrazToast($"Načteno: {radek.ProduktNazev} ({radek.Zkontrolovano:n3} / {radek.Mnozstvi:n3})", Color.FromArgb(56, 142, 60));
                PrehrajDvojitySignal();
            }
            else
            {
                ZobrazToast($"Načteno: {radek.ProduktNazev} ({radek.Zkontrolovano:n3} / {radek.Mnozstvi:n3})", Color.FromArgb(56, 142, 60));
                PrehrajJednoduchySignal();
            }

            // RadekOdpipani has no change notification, so the grid and its footer sums update
            // only through this explicit RefreshData.
            gridView.RefreshData();
            AktualizujInfoKontrolyDokladu();
            AktualizujSumar();
            spinMnozstvi.EditValue = 1;
            txtCarovyKod.Focus();
        }

        /// <summary>
        /// A second guard so a minus never appears as text in the empty box, matching the
        /// correction shortcut in TxtCarovyKod_KeyDown.
        /// </summary>
        private void TxtCarovyKod_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '-' && txtCarovyKod.SelectionStart == 0 && string.IsNullOrEmpty(txtCarovyKod.Text))
            {
                e.Handled = true;
                return;
            }
        }

        private void GridView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            var row = gridView.GetRow(e.FocusedRowHandle) as RadekOdpipani;
            // Passes only the product; VyplnInfoProduktu takes the row for the tiles from the
            // current focus again.
            VyplnInfoProduktu(row?.Pohyb?.Produkt);
        }

        /// <summary>
        /// Sets the confirmed count of the focused row, or of the last touched row, to a value the
        /// user types in. The prompt is prefilled with the current count in three decimals.
        /// </summary>
        private void ButtonPouzitKorekci_Click(object sender, EventArgs e)
        {
            var row = gridView.GetFocusedRow() as RadekOdpipani ?? posledniRadek;
            if (row == null)
            {
                ZobrazToast("Nejprve vyberte nebo načtěte položku pro korekci.", Color.FromArgb(211, 47, 47));
                PrehrajChybovySignal();
                return;
            }

            // XtraInputBox returns null when the prompt is cancelled, and then nothing changes.
            var text = XtraInputBox.Show("Zadejte nové potvrzené množství", "Korekce potvrzeno", row.Zkontrolovano.ToString("n3"));
            if (text == null)
                return;

            // Parsing uses the current culture, the same one the n3 prefill was formatted with, so
            // the prefilled text parses back.
            if (!double.TryParse(text.ToString(), out var novaHodnota))
            {
                ZobrazToast("Neplatná hodnota korekce.", Color.FromArgb(211, 47, 47));
                PrehrajChybovySignal();
                return;
            }

            // A value outside 0 to the ordered quantity is still stored, and the tiles and the red
            // toast flag it. For example, entering 12 on a row ordered at 10 gives Potvrzeno
            // 12.000 in red and Zbývá 0.000.
            row.Zkontrolovano = novaHodnota;
            row.DatumKontroly = DateTime.Now;
            row.UzivatelKontroly = Uzivatel.DejPrihlasenehoUzivatele(Dodak.Session)?.ThisString;
            Dodak.KontrolaDatum = row.DatumKontroly;
            Dodak.KontrolaUzivatel = Uzivatel.DejPrihlasenehoUzivatele(Dodak.Session);
            posledniRadek = row;
            VyplnInfoProduktu(row?.Pohyb?.Produkt, row);
            AktualizujKosticky(row, $"{row.Mnozstvi:n3}", $"{row.Zkontrolovano:n3}", $"{row.Zbyva:n3}");
            if (row.Zkontrolovano > row.Mnozstvi || row.Zkontrolovano < 0)
            {
                ZobrazToast($"Korekce mimo rozsah: {row.ProduktNazev} ({row.Zkontrolovano:n3} / {row.Mnozstvi:n3})", Color.FromArgb(211, 47, 47));
                PrehrajChybovySignal();
            }
            else
            {
                ZobrazToast($"Korekce: {row.ProduktNazev} ({row.Zkontrolovano:n3} / {row.Mnozstvi:n3})", Color.FromArgb(56, 142, 60));
                PrehrajJednoduchySignal();
            }
            gridView.RefreshData();
            AktualizujInfoKontrolyDokladu();
            AktualizujSumar();
            txtCarovyKod.Focus();
        }

        /// <summary>
        /// After confirmation, sets every row's count to zero, clears their check time and user and
        /// clears the document's check fields. This changes only memory until Dokončit copies the
        /// counts and the save runs.
        /// </summary>
        private void ButtonZkontrolujZnova_Click(object sender, EventArgs e)
        {
            if (radky.Count == 0)
            {
                ZobrazToast("Doklad neobsahuje položky k resetu.", Color.FromArgb(211, 47, 47));
                PrehrajChybovySignal();
                return;
            }

            if (SupervisorCore.ShowDialogMessage("Opravdu resetovat kontrolu celého dokladu (všechny řádky)?", "Potvrzení resetu", SupervisorCore.AXDialogButtons.YesNo) != SupervisorCore.AXDialogResultEnum.Yes)
                return;

            foreach (var radek in radky)
            {
                radek.Zkontrolovano = 0;
                radek.DatumKontroly = null;
                radek.UzivatelKontroly = null;
            }
            Dodak.KontrolaDatum = null;
            Dodak.KontrolaUzivatel = null;
            gridView.RefreshData();
            AktualizujInfoPodleVybranehoRadku();
            AktualizujInfoKontrolyDokladu();
            AktualizujSumar();
            ZobrazToast("Doklad byl vrácen k nové kontrole.", Color.FromArgb(245, 124, 0));
            txtCarovyKod.Focus();
        }

        /// <summary>
        /// Shows the document's last check time in the general short format plus the user, or
        /// leaves the label empty while the document has no check time.
        /// </summary>
        private void AktualizujInfoKontrolyDokladu()
        {
            var datum = Dodak?.KontrolaDatum != null ? Dodak.KontrolaDatum.Value.ToString("g") : "-";
            var uzivatel = Dodak?.KontrolaUzivatel?.ThisString ?? "-";
            lblDatumKontrolyDokladu.Text = Dodak?.KontrolaDatum != null
                ? $"Poslední kontrola: {datum} {uzivatel}"
                : "";
        }

        private static void PrehrajJednoduchySignal()
        {
            System.Media.SystemSounds.Beep.Play();
        }

        private static void PrehrajDvojitySignal()
        {
            System.Media.SystemSounds.Beep.Play();
            System.Media.SystemSounds.Beep.Play();
        }

        private static void PrehrajChybovySignal()
        {
            System.Media.SystemSounds.Exclamation.Play();
        }

        /// <summary>
        /// Colours only the Kontrola column. Negative handles are not data rows and get no colour;
        /// any other row gets the same colour the Potvrzeno tile uses.
        /// </summary>
        private void GridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            if (e.RowHandle < 0)
                return;

            var row = gridView.GetRow(e.RowHandle) as RadekOdpipani;
            if (row == null)
                return;

            if (e.Column.FieldName != nameof(RadekOdpipani.Zkontrolovano))
                return;

            e.Appearance.BackColor = DejBarvuPotvrzeno(row);
            e.Appearance.Options.UseBackColor = true;
        }

        /// <summary>
        /// The guard returns early when gridView is still null, before the constructor creates it,
        /// or when it has no columns yet.
        /// </summary>
        private void NastavSirkaSloupcuGridu()
        {
            if (gridView == null || gridView.Columns.Count == 0)
                return;

            gridView.BestFitColumns();
        }

        /// <summary>
        /// Fills the HTML product card and the tiles. The row comes from the override if one is
        /// given, otherwise from the grid focus, and the product falls back to that row's product.
        /// Every missing value shows as "-".
        /// </summary>
        private void VyplnInfoProduktu(Produkt produkt, RadekOdpipani radekInfoOverride = null)
        {
            var fokusovanyRadek = radekInfoOverride ?? gridView?.GetFocusedRow() as RadekOdpipani;
            produkt ??= fokusovanyRadek?.Pohyb?.Produkt;
            var kod = produkt?.Kod ?? "-";
            var nazev = produkt?.Nazev ?? "-";
            var nazev2 = produkt?.Nazev2 ?? "-";
            var ean = produkt?.EAN ?? "-";
            var kodDodavatele = produkt?.KodDodavatele ?? "-";
            var dodavatel = produkt?.Dodavatel?.ThisString ?? "-";
            // The description is stored as HTML and turned into plain text, because the card
            // template puts it inside a div as text.
            var popis = string.IsNullOrWhiteSpace(produkt?.Popis) ? "-" : AXExtensions.ConvertHTMLString2PlainString(produkt.Popis);
            var vaha = produkt != null ? $"{produkt.VahaKg:n3} kg" : "-";
            var mnozstvi = fokusovanyRadek != null ? $"{fokusovanyRadek.Mnozstvi:n3}" : "-";
            var potvrzeno = fokusovanyRadek != null ? $"{fokusovanyRadek.Zkontrolovano:n3}" : "-";
            var zbyva = fokusovanyRadek != null ? $"{fokusovanyRadek.Zbyva:n3}" : "-";

            Image image = null;
            // The stored image bytes are decoded through a stream and then copied into a new
            // Bitmap, so the card keeps an image that no longer needs the disposed stream.
            if (produkt?.Image?.Length > 0)
            {
                using var ms = new MemoryStream(produkt.Image);
                using var nacteny = new Bitmap(ms);
                image = new Bitmap(nacteny);
            }

            // A fresh anonymous object replaces the context on each call, and the explicit Refresh
            // and Update redraw the card straight away.
            htmlInfo.DataContext = null;
            htmlInfo.DataContext = new
            {
                Kod = kod,
                Nazev = nazev,
                Nazev2 = nazev2,
                EAN = ean,
                KodDodavatele = kodDodavatele,
                Dodavatel = dodavatel,
                Popis = popis,
                Vaha = vaha,
                Photo = image
            };
            htmlInfo.Refresh();
            htmlInfo.Update();
            AktualizujKosticky(fokusovanyRadek, mnozstvi, potvrzeno, zbyva);
            // The card button and the correction button are enabled only with a product; the Tag
            // carries the product key for ButtonKartaProduktu_Click.
            buttonKartaProduktu.Enabled = produkt != null;
            buttonKartaProduktu.Tag = produkt?.Oid;
            buttonPouzitKorekciDetail.Enabled = produkt != null;
        }

        /// <summary>
        /// Builds one tile as a bordered panel with a caption on top and a bold, centred value
        /// label filling the rest. The value label goes back through the out parameter so that the
        /// readonly fields can be set in the constructor.
        /// </summary>
        private PanelControl VytvorKosticku(string popis, out LabelControl hodnota)
        {
            var kosticka = new PanelControl
            {
                Dock = DockStyle.Fill,
                Margin = new Padding(4, 0, 4, 0),
                BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple,
                Padding = new Padding(6)
            };

            var popisControl = new LabelControl
            {
                Parent = kosticka,
                Dock = DockStyle.Top,
                AutoSizeMode = LabelAutoSizeMode.None,
                Height = 18,
                Text = popis
            };
            popisControl.Appearance.ForeColor = Torravio.Framework.Supervisor.GetColorByName("ControlText");
            popisControl.Appearance.Options.UseForeColor = true;
            popisControl.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            popisControl.Appearance.Options.UseTextOptions = true;

            hodnota = new LabelControl
            {
                Parent = kosticka,
                Dock = DockStyle.Fill,
                AutoSizeMode = LabelAutoSizeMode.None,
                Text = "-"
            };
            hodnota.Appearance.Font = new Font(SystemFonts.MessageBoxFont, FontStyle.Bold);
            hodnota.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            hodnota.Appearance.TextOptions.VAlignment = VertAlignment.Center;
            hodnota.Appearance.Options.UseTextOptions = true;

            return kosticka;
        }

        /// <summary>
        /// Writes the three texts and recolours the tiles. Množství always takes the theme control
        /// colour, and Potvrzeno follows DejBarvuPotvrzeno. Zbývá is orange until nothing remains
        /// and green at zero; because Zbyva is clamped at 0, an over-count shows green there while
        /// Potvrzeno shows red.
        /// </summary>
        private void AktualizujKosticky(RadekOdpipani radekInfo, string mnozstvi, string potvrzeno, string zbyva)
        {
            lblMnozstviHodnota.Text = mnozstvi;
            lblPotvrzenoHodnota.Text = potvrzeno;
            lblZbyvaHodnota.Text = zbyva;

            var defaultBackColor = Supervisor.GetColorByName("Control");
            var orange = Color.FromArgb(255, 245, 124, 0);
            var green = Supervisor.GetColorByName("GoodResult");
            var red = Supervisor.GetColorByName("BadResult");
            // The theme colours are forced fully opaque, so NastavBarvuKosticky always starts its
            // 50-alpha tint from a solid base.
            green = Color.FromArgb(255, green.R, green.G, green.B);
            red = Color.FromArgb(255, red.R, red.G, red.B);
            NastavBarvuKosticky(panelMnozstvi, lblMnozstviHodnota, defaultBackColor);

            var potvrzenoBackColor = orange;
            var zbyvaBackColor = orange;
            if (radekInfo != null)
            {
                potvrzenoBackColor = DejBarvuPotvrzeno(radekInfo);
                if (radekInfo.Zbyva < 0)
                    zbyvaBackColor = red;
                else if (radekInfo.Zbyva <= 0)
                    zbyvaBackColor = green;
            }
            NastavBarvuKosticky(panelPotvrzeno, lblPotvrzenoHodnota, potvrzenoBackColor);
            NastavBarvuKosticky(panelZbyva, lblZbyvaHodnota, zbyvaBackColor);
        }

        /// <summary>
        /// Example for a row ordered at 10: a count of 4 is orange, 10 is green, and 11 or -1 is
        /// red. A null row is orange.
        /// </summary>
        private static Color DejBarvuPotvrzeno(RadekOdpipani radek)
        {
            var orange = Color.FromArgb(255, 245, 124, 0);
            var green = Supervisor.GetColorByName("GoodResult");
            var red = Supervisor.GetColorByName("BadResult");
            green = Color.FromArgb(255, green.R, green.G, green.B);
            red = Color.FromArgb(255, red.R, red.G, red.B);
            if (radek == null)
                return orange;

            if (radek.Zkontrolovano > radek.Mnozstvi || radek.Zkontrolovano < 0)
                return red;

            if (radek.Zkontrolovano >= radek.Mnozstvi)
                return green;

            return orange;
        }

        /// <summary>
        /// Sets every count to zero but keeps the check times, the users and the document's check
        /// fields, unlike ButtonZkontrolujZnova_Click; it also forgets the last touched row.
        /// </summary>
        private void ButtonReset_Click(object sender, EventArgs e)
        {
            foreach (var radek in radky)
                radek.Zkontrolovano = 0;

            posledniRadek = null;
            gridView.RefreshData();
            AktualizujInfoPodleVybranehoRadku();
            AktualizujSumar();
            ZobrazToast("Potvrzená množství byla vynulována.", Color.FromArgb(2, 119, 189));
            txtCarovyKod.Focus();
        }

        /// <summary>
        /// Turns the colour into a tint with alpha 50 out of 255. The panel drops the default skin
        /// and goes flat and borderless, so its own back colour is drawn instead of the skin's.
        /// </summary>
        private static void NastavBarvuKosticky(PanelControl panel, LabelControl hodnota, Color backColor)
        {
            backColor = Color.FromArgb(50, backColor);

            panel.LookAndFeel.UseDefaultLookAndFeel = false;
            panel.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            panel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            panel.BackColor = backColor;
            panel.Appearance.BackColor = backColor;
            panel.Appearance.Options.UseBackColor = true;
            var foreColor = Supervisor.GetColorByName("ControlText");
            hodnota.Appearance.ForeColor = foreColor;
            hodnota.Appearance.Options.UseForeColor = true;
        }

        /// <summary>
        /// Redraws the product panel and the tiles for whichever row has grid focus, or with dashes
        /// when none has.
        /// </summary>
        private void AktualizujInfoPodleVybranehoRadku()
        {
            var row = gridView.GetFocusedRow() as RadekOdpipani;
            VyplnInfoProduktu(row?.Pohyb?.Produkt);
        }

        /// <summary>
        /// Each call restyles and shows the toast; stopping before starting makes the five-second
        /// timeout count from the newest message.
        /// </summary>
        private void ZobrazToast(string text, Color backColor)
        {
            lblToast.Text = text;
            lblToast.Appearance.BackColor = backColor;
            lblToast.Appearance.ForeColor = Color.White;
            lblToast.Appearance.Font = new Font(SystemFonts.MessageBoxFont, FontStyle.Bold);
            lblToast.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
            lblToast.Padding = new Padding(8, 6, 8, 6);
            lblToast.Visible = true;
            toastTimer.Stop();
            toastTimer.Start();
        }

        /// <summary>
        /// The Tag holds a boxed int only when a product was shown; the pattern skips the null Tag
        /// set when there is no product.
        /// </summary>
        private void ButtonKartaProduktu_Click(object sender, EventArgs e)
        {
            if (buttonKartaProduktu.Tag is int oid)
            {
                ChovaniAplikace.ZobrazData(typeof(Produkt), oid);
            }
        }

        /// <summary>
        /// Resets the bottom label to the fixed shortcut text; the scan, correction and reset paths
        /// call it after each change.
        /// </summary>
        private void AktualizujSumar()
        {
            lblSumar.Text = "Zkratky: Enter=EAN | +=Množství | -=Korekce | Šipky=Tabulka | F12=Dokončit | Esc=Storno";
        }

        /// <summary>
        /// Working copy of one movement. The product fields are copied once, and the ordered and
        /// confirmed quantities are clamped at 0, with a missing confirmed count read as 0. The
        /// check time and user start from the document, not from the movement.
        /// </summary>
        private sealed class RadekOdpipani
        {
            public RadekOdpipani(PohybProduktu pohyb)
            {
                Pohyb = pohyb;
                ProduktOid = pohyb.Produkt?.Oid;
                ProduktKod = pohyb.Produkt?.Kod;
                ProduktNazev = pohyb.Produkt?.ThisString;
                EAN = pohyb.Produkt?.EAN;
                Mnozstvi = Math.Max(0, pohyb.Mnozstvi);
                Zkontrolovano = Math.Max(0, pohyb.Zkontrolovano ?? 0);
                DatumKontroly = pohyb.Doklad?.KontrolaDatum;
                UzivatelKontroly = pohyb.Doklad?.KontrolaUzivatel?.ThisString;
            }

            public PohybProduktu Pohyb { get; }
            public int? ProduktOid { get; }
            public string ProduktKod { get; }
            public string ProduktNazev { get; }
            public string EAN { get; }
            public double Mnozstvi { get; }
            public double Zkontrolovano { get; set; }
            public DateTime? DatumKontroly { get; set; }
            public string UzivatelKontroly { get; set; }
            /// <summary>
            /// Never negative. For example, 10 ordered with 7 confirmed leaves 3, and 13 confirmed
            /// gives Max(0, -3) = 0.
            /// </summary>
            public double Zbyva => Math.Max(0, Mnozstvi - Zkontrolovano);
        }
    }
}
