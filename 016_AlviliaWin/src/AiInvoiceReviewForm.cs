/*
 * Runs a Windows Forms dialog that obtains supplier invoice data from an AI extraction step and
 * lets the user correct it before import. Built with a ready document, it opens straight on the
 * review screen. Built with sources, a processor and an importer, it shows a loading screen,
 * starts processing once when first shown, and swaps in the review screen when the extraction
 * returns. Each screen is rebuilt by disposing the current controls and building new ones, so the
 * control fields always point at the latest screen. On review, each AI value sits read-only beside
 * an editable copy and a confidence cell colored by band; Import copies the edits into a cloned
 * document, validates it and passes it on, and closing the form cancels work through a linked
 * token source.
 */
#nullable enable

using System.Collections.Generic;
using System;
using System.Globalization;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Torravio.Framework;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Alvilia.Aplikace;
using Alvilia.Komunikace.Core.AI.Invoices;

namespace Alvilia.Win
{
    public sealed class AiInvoiceReviewForm : WinFormKlasik
    {
        /// <summary>
        /// Editable copy made by Clone in InitializeDocument. ApplyEditorsToDocument writes the
        /// user's corrections into it, and it becomes ReviewedDocument on import.
        /// </summary>
        private AiInvoiceDocument _document = null!;
        /// <summary>
        /// The document as received, kept unchanged. The read-only AI values, the warnings and
        /// every confidence lookup come from it, so corrections never alter what is shown as the AI
        /// value.
        /// </summary>
        private AiInvoiceDocument _rawDocument = null!;
        /// <summary>
        /// Grid rows for invoice lines, rebuilt by InitializeDocument. The grid binds to this list,
        /// so rows added or removed through the toolbar change it directly, and
        /// ApplyEditorsToDocument turns it back into document lines.
        /// </summary>
        private BindingList<InvoiceLineRow> _lineRows = null!;
        private BindingList<InvoiceTaxRow> _taxRows = null!;
        /// <summary>
        /// Set only by the processing constructor. It is null in the document-only constructor,
        /// where BuildInputPanel falls back to an empty array.
        /// </summary>
        private readonly IReadOnlyList<AiInvoiceSourceDescriptor>? _sources;
        /// <summary>
        /// When null, the form was built from a ready document: OnShown starts nothing and Import
        /// only sets DialogResult OK.
        /// </summary>
        private readonly Func<AiInvoiceProcessingRequest, CancellationToken, Task<AiInvoiceExtractionResult>>? _processor;
        private readonly Func<AiInvoiceExtractionResult, AiInvoiceDocument?, CancellationToken, Task>? _importer;
        private readonly CancellationToken _externalCancellationToken;
        /// <summary>
        /// Ids of the sources to send, compared ordinally, so ids that differ only in case count as
        /// distinct. The processing constructor seeds it, and CaptureInputValues refills it from
        /// the check list when the setup screen is used.
        /// </summary>
        private readonly HashSet<string> _selectedSourceIds = new HashSet<string>(StringComparer.Ordinal);
        /// <summary>
        /// Setup editors. They are reassigned each time BuildInputPanel runs, so they refer to the
        /// latest screen.
        /// </summary>
        private CheckedListBoxControl _sourceList = null!;
        private RadioGroup _processingModeEditor = null!;
        private MemoEdit _systemPromptEditor = null!;
        private MemoEdit _promptEditor = null!;
        private SimpleButton _processButton = null!;
        private SimpleButton _importButton = null!;
        private LabelControl _processStatus = null!;
        /// <summary>
        /// Values sent with the request. CaptureInputValues overwrites them from the editors when
        /// the setup screen is in use; otherwise the constructor defaults go out unchanged and
        /// _sendOriginalFiles stays false.
        /// </summary>
        private string _systemPromptValue;
        private string _promptValue;
        private bool _sendOriginalFiles;
        /// <summary>
        /// Created once by Process_Click and left set until the form closes, so its presence also
        /// guards against a second run. OnFormClosing cancels it and OnFormClosed disposes it.
        /// </summary>
        private CancellationTokenSource? _processingCancellation;
        /// <summary>
        /// Set by OnShown before the automatic run, so a repeated Shown event does not start
        /// processing again.
        /// </summary>
        private bool _automaticProcessingStarted;
        /// <summary>
        /// Review editors, reassigned on each BuildReviewForm by the Build...Group methods and read
        /// back by ApplyEditorsToDocument.
        /// </summary>
        private ImageComboBoxEdit _documentType = null!;
        private TextEdit _invoiceNumber = null!;
        private TextEdit _originalInvoiceNumber = null!;
        private DateEdit _issueDate = null!;
        private DateEdit _taxPointDate = null!;
        private DateEdit _dueDate = null!;
        private TextEdit _currency = null!;
        private SpinEdit _exchangeRate = null!;
        private TextEdit _variableSymbol = null!;
        private TextEdit _orderNumber = null!;
        private TextEdit _note = null!;
        private TextEdit _supplierName = null!;
        private TextEdit _supplierCompanyId = null!;
        private TextEdit _supplierVatId = null!;
        private TextEdit _supplierStreet = null!;
        private TextEdit _supplierBuildingNumber = null!;
        private TextEdit _supplierCity = null!;
        private TextEdit _supplierPostalCode = null!;
        private TextEdit _supplierCountryCode = null!;
        private ImageComboBoxEdit _paymentMethod = null!;
        private TextEdit _accountNumber = null!;
        private TextEdit _bankCode = null!;
        private TextEdit _iban = null!;
        private TextEdit _bic = null!;
        private TextEdit _constantSymbol = null!;
        private TextEdit _specificSymbol = null!;
        private SpinEdit _taxExclusiveAmount = null!;
        private SpinEdit _taxAmount = null!;
        private SpinEdit _taxInclusiveAmount = null!;
        private SpinEdit _roundingAmount = null!;
        private SpinEdit _payableAmount = null!;
        private GridControl _lineGrid = null!;
        private GridView _lineView = null!;
        private GridControl _taxGrid = null!;
        private GridView _taxView = null!;
        /// <summary>
        /// When true, the processing constructor opens an editable setup screen, and the review
        /// screen adds tabs with the raw AI response and the inputs. When false, processing starts
        /// as soon as the form is shown.
        /// </summary>
        private static readonly bool ShowAiDiagnostics = false;
        /// <summary>
        /// Background colors for the confidence bands chosen by ConfidenceColor: high at 0.85 or
        /// above, medium from 0.65, low below that, and a neutral shade when no confidence was
        /// reported.
        /// </summary>
        private static readonly Color HighConfidenceColor = Color.FromArgb(224, 244, 229);
        private static readonly Color MediumConfidenceColor = Color.FromArgb(255, 244, 204);
        private static readonly Color LowConfidenceColor = Color.FromArgb(255, 224, 224);
        private static readonly Color UnknownConfidenceColor = Color.FromArgb(237, 240, 244);

        /// <summary>
        /// Opens straight on review for an already extracted document. With no importer, Import
        /// just stores ReviewedDocument and returns DialogResult OK.
        /// </summary>
        public AiInvoiceReviewForm(AiInvoiceDocument document)
        {
            // Thrown before any control exists, so a null document never reaches the Clone call in
            // InitializeDocument.
            ArgumentNullException.ThrowIfNull(document);
            InitializeDocument(document);
            BuildReviewForm();
        }

        /// <summary>
        /// Prepares processing mode. The form gets its document only when the processor returns, so
        /// the review screen is not built here.
        /// </summary>
        public AiInvoiceReviewForm(
            IReadOnlyList<AiInvoiceSourceDescriptor> sources,
            Func<AiInvoiceProcessingRequest, CancellationToken, Task<AiInvoiceExtractionResult>> processor,
            Func<AiInvoiceExtractionResult, AiInvoiceDocument?, CancellationToken, Task> importer,
            CancellationToken cancellationToken = default)
        {
            _sources = sources ?? throw new ArgumentNullException(nameof(sources));
            _processor = processor ?? throw new ArgumentNullException(nameof(processor));
            _importer = importer ?? throw new ArgumentNullException(nameof(importer));
            _externalCancellationToken = cancellationToken;

            // Sources flagged as selected seed the selection; the set ignores repeated ids.
            foreach (AiInvoiceSourceDescriptor source in _sources.Where(static x => x.IsSelected))
            {
                _selectedSourceIds.Add(source.Id);
            }

            // With nothing flagged, the first source is taken so the automatic run has input. An
            // empty list leaves the set empty, and Process_Click then reports that a file must be
            // chosen.
            if (_selectedSourceIds.Count == 0 && _sources.Count > 0)
            {
                _selectedSourceIds.Add(_sources[0].Id);
            }

            // The default instruction asks for fieldConfidences keyed by JSON paths such as
            // supplier.vatId and lines[0].netAmount. AddField and the row classes look confidences
            // up with these same path shapes, so a different path format here would leave every
            // field uncolored.
            _systemPromptValue = "You extract supplier invoice data from document images. Return only data visible in the document. Do not invent missing identifiers, dates, amounts, tax rates, bank accounts or line items. Use ISO date format YYYY-MM-DD, ISO 4217 currency codes and decimal numbers without thousands separators. For Czech invoices use companyId for ICO and vatId for DIC. Amounts must keep the sign printed on the document. For every scalar invoice field add fieldConfidences entry with its exact JSON path and confidence from 0 to 1. Use paths such as supplier.vatId, taxes[0].rate and lines[0].netAmount. Use 1 only for a clearly visible and unambiguous value; lower confidence for OCR uncertainty, ambiguity or inferred values.";
            // The user prompt comes from the schema helper, given the current UI culture name.
            _promptValue = AiInvoiceSchema.CreatePrompt(CultureInfo.CurrentUICulture.Name);
            if (ShowAiDiagnostics)
            {
                BuildSetupForm();
            }
            else
            {
                BuildLoadingForm();
            }
        }

        public AiInvoiceDocument? ReviewedDocument { get; private set; }

        public AiInvoiceExtractionResult? Extraction { get; private set; }

        /// <summary>
        /// Shared by all three screens. The loading screen overrides the size afterwards, while
        /// review keeps 1320 by 820 and is recentred by CenterOverOwner.
        /// </summary>
        private void ConfigureForm()
        {
            Text = "AI načtení faktury";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(1320, 820);
            MinimumSize = new System.Drawing.Size(1080, 700);
            MinimizeBox = false;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// Builds the editable setup screen. Process_Click reads its editors through
        /// CaptureInputValues, and AcceptButton makes Enter start processing.
        /// </summary>
        private void BuildSetupForm()
        {
            SuspendLayout();
            // Removing the previous screen first keeps only one layout in Controls; the field
            // references are replaced by the new build.
            DisposeCurrentControls();
            ConfigureForm();

            TableLayoutPanel layout = new()
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(16, 12, 16, 12),
                ColumnCount = 1,
                RowCount = 3
            };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 72));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 58));
            layout.Controls.Add(BuildHeader(
                "Připravte podklady pro AI",
                "Vyberte soubory, způsob čtení a případně upravte instrukce. Originální soubory se odešlou pouze ve zvoleném nativním režimu."), 0, 0);
            layout.Controls.Add(BuildInputPanel(editable: true), 0, 1);
            layout.Controls.Add(BuildSetupButtons(), 0, 2);
            Controls.Add(layout);

            AcceptButton = _processButton;
            ResumeLayout(performLayout: true);
            PerformLayout();
        }

        /// <summary>
        /// Shows an indeterminate progress bar while the processor runs. Its Storno button closes
        /// the form; OnFormClosing then cancels the linked token, so Process_Click ends through its
        /// cancellation branch.
        /// </summary>
        private void BuildLoadingForm()
        {
            SuspendLayout();
            DisposeCurrentControls();
            ConfigureForm();

            ClientSize = new System.Drawing.Size(680, 250);
            MinimumSize = new System.Drawing.Size(580, 220);

            TableLayoutPanel layout = new()
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(24, 18, 24, 16),
                ColumnCount = 1,
                RowCount = 3
            };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 80));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 52));
            layout.Controls.Add(BuildHeader(
                "Načítám fakturu pomocí AI",
                "Probíhá lokální čtení, OCR a kontrola součtů. Při nalezené nesrovnalosti AI vizuálně ověří původní dokument."), 0, 0);

            MarqueeProgressBarControl progress = new()
            {
                Dock = DockStyle.Top,
                Height = 22,
                Margin = new Padding(40, 26, 40, 0)
            };
            progress.Properties.MarqueeAnimationSpeed = 30;
            layout.Controls.Add(progress, 0, 1);

            FlowLayoutPanel buttons = new()
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.RightToLeft,
                WrapContents = false,
                Padding = new Padding(0, 8, 0, 0)
            };
            SimpleButton cancelButton = new()
            {
                Text = "Storno",
                Size = new System.Drawing.Size(110, 34)
            };
            cancelButton.ImageOptions.ImageUri = SvgImagesHelper.ToSvgUri("cancel");
            cancelButton.Click += (_, _) => Close();
            buttons.Controls.Add(cancelButton);

            layout.Controls.Add(buttons, 0, 2);
            Controls.Add(layout);

            // No AcceptButton here, so Enter triggers nothing while processing, and Escape maps to
            // the cancel button.
            AcceptButton = null;
            CancelButton = cancelButton;
            ResumeLayout(performLayout: true);
            PerformLayout();
        }

        /// <summary>
        /// Builds the correction screen from _document and _rawDocument, so InitializeDocument must
        /// have run first. The grids bind to the current _lineRows and _taxRows lists.
        /// </summary>
        private void BuildReviewForm()
        {
            SuspendLayout();
            DisposeCurrentControls();
            ConfigureForm();

            TableLayoutPanel layout = new()
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(16, 12, 16, 12),
                ColumnCount = 1,
                RowCount = 3
            };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 72));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 58));

            layout.Controls.Add(BuildHeader(
                "Zkontrolujte rozpoznané údaje",
                "Hodnoty vrácené AI zůstávají vlevo beze změny. Opravy zapisujte do pravého sloupce; uloží se obě varianty."), 0, 0);

            DevExpress.XtraTab.XtraTabControl tabs = new() { Dock = DockStyle.Fill };
            DevExpress.XtraTab.XtraTabPage correctionPage = new() { Text = "Korekce" };
            correctionPage.Controls.Add(BuildCorrectionPanel());
            tabs.TabPages.Add(correctionPage);
            // The raw response and input tabs appear only with diagnostics on and only after an
            // extraction, because BuildRawResponsePanel dereferences Extraction.
            if (ShowAiDiagnostics && Extraction is not null)
            {
                DevExpress.XtraTab.XtraTabPage rawPage = new() { Text = "Původní odpověď AI" };
                rawPage.Controls.Add(BuildRawResponsePanel());
                tabs.TabPages.Add(rawPage);

                DevExpress.XtraTab.XtraTabPage inputPage = new() { Text = "Vstup a prompty" };
                inputPage.Controls.Add(BuildInputPanel(editable: false));
                tabs.TabPages.Add(inputPage);
            }
            layout.Controls.Add(tabs, 0, 1);
            layout.Controls.Add(BuildButtons(), 0, 2);

            Controls.Add(layout);
            AcceptButton = _importButton;
            ResumeLayout(performLayout: true);
            PerformLayout();
            // Recentres because ConfigureForm has just resized the window from the loading size,
            // which would otherwise leave it off-centre from the owner.
            CenterOverOwner();
        }

        /// <summary>
        /// Centres on the owner's bounds, or on the working area when there is no owner, then
        /// clamps into the working area. Example: working area 0 to 1920 wide, owner Left 1500 and
        /// Width 800, form Width 1320. That gives left 1500 + (800 - 1320) / 2 = 1240, clamped to
        /// at most 1920 - 1320 = 600. The Math.Max bound keeps the clamp range valid when the form
        /// is wider than the screen, pinning it to the left edge.
        /// </summary>
        private void CenterOverOwner()
        {
            Form? owner = Owner;
            Rectangle workingArea = owner is not null
                ? Screen.FromControl(owner).WorkingArea
                : Screen.FromControl(this).WorkingArea;
            Rectangle parentRectangle = owner?.Bounds ?? workingArea;
            int left = parentRectangle.Left + (parentRectangle.Width - Width) / 2;
            int top = parentRectangle.Top + (parentRectangle.Height - Height) / 2;
            Left = Math.Clamp(left, workingArea.Left, Math.Max(workingArea.Left, workingArea.Right - Width));
            Top = Math.Clamp(top, workingArea.Top, Math.Max(workingArea.Top, workingArea.Bottom - Height));
        }

        /// <summary>
        /// Two-row header: a bold 16 pt title in a fixed 36-pixel row, and a wrapped gray
        /// description filling the rest.
        /// </summary>
        private Control BuildHeader(string title, string description)
        {
            TableLayoutPanel panel = new()
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 2,
                Margin = new Padding(4, 0, 4, 8)
            };
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 36));
            panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            panel.Controls.Add(new LabelControl
            {
                Text = title,
                Dock = DockStyle.Fill,
                AutoSizeMode = LabelAutoSizeMode.None,
                Appearance = { Font = new Font(Font.FontFamily, 16F, FontStyle.Bold),
                    TextOptions = { VAlignment = VertAlignment.Center } }
            }, 0, 0);
            panel.Controls.Add(new LabelControl
            {
                Text = description,
                Dock = DockStyle.Fill,
                AutoSizeMode = LabelAutoSizeMode.None,
                Appearance =
                {
                    ForeColor = SystemColors.GrayText,
                    TextOptions = { VAlignment = VertAlignment.Top, WordWrap = DevExpress.Utils.WordWrap.Wrap }
                }
            }, 0, 1);
            return panel;
        }

        /// <summary>
        /// Stacks supplier and document, payment and totals, the tax grid, the line grid and
        /// optional warnings in fixed-height rows inside a scrollable host. The table height equals
        /// the row sum plus 10 for padding, and AutoScrollMinSize uses the same number so a
        /// scrollbar appears when the tab is shorter. With warnings that is 340+245+170+320+82+10 =
        /// 1167; without them it is 1085.
        /// </summary>
        private Control BuildCorrectionPanel()
        {
            // A zero-height fifth row collapses the warnings area when there are none.
            int warningHeight = _rawDocument.Warnings?.Count > 0 ? 82 : 0;
            int total = 340 + 245 + 170 + 320 + warningHeight + 10;
            var scroll = new DevExpress.XtraEditors.XtraScrollableControl
            {
                Dock = DockStyle.Fill,
                AutoScroll = true,
                AutoScrollMinSize = new System.Drawing.Size(0, total)
            };
            TableLayoutPanel layout = new()
            {
                Dock = DockStyle.Top,
                Height = total,
                Padding = new Padding(5),
                ColumnCount = 1,
                RowCount = 5
            };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 340));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 245));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 170));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 320));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, warningHeight));

            layout.Controls.Add(BuildTwoColumnPanel(BuildSupplierGroup(), BuildDocumentGroup()), 0, 0);
            layout.Controls.Add(BuildTwoColumnPanel(BuildPaymentGroup(), BuildTotalsGroup()), 0, 1);
            layout.Controls.Add(BuildTaxGroup(), 0, 2);
            layout.Controls.Add(BuildLineGroup(), 0, 3);
            if (_rawDocument.Warnings?.Count > 0)
            {
                layout.Controls.Add(BuildWarningsGroup(), 0, 4);
            }
            scroll.Controls.Add(layout);
            return scroll;
        }

        /// <summary>
        /// Diagnostic tab: one summary line with the model, provider, token counts, AI time and
        /// whether the original was checked visually, above the raw JSON in a read-only memo
        /// without wrapping. Missing token counts show as a question mark.
        /// </summary>
        private Control BuildRawResponsePanel()
        {
            TableLayoutPanel panel = new()
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(8),
                RowCount = 2,
                ColumnCount = 1
            };
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 52));
            panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            LabelControl info = new()
            {
                Dock = DockStyle.Fill,
                AutoSizeMode = LabelAutoSizeMode.None,
                Text = $"Model: {Extraction!.Model}    Provider: {Extraction.Provider}    " +
                    $"Tokeny: {Extraction.PromptTokens?.ToString() ?? "?"} / {Extraction.CompletionTokens?.ToString() ?? "?"}    " +
                    $"Čas AI: {Extraction.AiMilliseconds:0} ms    " +
                    $"Kontrola originálu: {(Extraction.UsedVisualVerification ? "ano" : "ne")}"
            };
            info.Appearance.TextOptions.VAlignment = VertAlignment.Center;
            panel.Controls.Add(info, 0, 0);
            MemoEdit raw = new()
            {
                Dock = DockStyle.Fill,
                Text = Extraction.RawResponseJson
            };
            raw.Properties.ReadOnly = true;
            raw.Properties.WordWrap = false;
            panel.Controls.Add(raw, 0, 1);
            return panel;
        }

        /// <summary>
        /// The left column lists the sources, checked according to _selectedSourceIds. The right
        /// column holds the processing mode and both prompts. With editable false, the same layout
        /// is a read-only record of what was sent.
        /// </summary>
        private Control BuildInputPanel(bool editable)
        {
            TableLayoutPanel panel = new()
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                RowCount = 1,
                Padding = new Padding(4, 4, 4, 8)
            };
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 32));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 68));
            panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            // The items are the descriptors themselves, so CaptureInputValues can read each Id
            // back from the checked entries.
            _sourceList = new CheckedListBoxControl
            {
                Dock = DockStyle.Fill,
                CheckOnClick = editable,
                Enabled = editable,
                BorderStyle = BorderStyles.NoBorder
            };
            // With no sources, as in the document-only constructor, the list stays empty.
            foreach (AiInvoiceSourceDescriptor source in _sources ?? Array.Empty<AiInvoiceSourceDescriptor>())
            {
                int index = _sourceList.Items.Add(source);
                _sourceList.SetItemChecked(index, _selectedSourceIds.Contains(source.Id));
            }

            Panel filesPanel = new() { Dock = DockStyle.Fill };
            filesPanel.Controls.Add(_sourceList);
            // The selection buttons appear only in editable mode. The Fill list is added before
            // the Bottom-docked buttons, so the buttons take their strip first and the list fills
            // the rest.
            if (editable)
            {
                FlowLayoutPanel selectionButtons = new()
                {
                    Dock = DockStyle.Bottom,
                    Height = 34,
                    Padding = new Padding(3)
                };
                SimpleButton selectAllButton = new()
                {
                    Text = "Vybrat vše",
                    Size = new System.Drawing.Size(100, 26)
                };
                selectAllButton.Click += (_, _) => SetAllSourcesChecked(true);
                SimpleButton clearSelectionButton = new()
                {
                    Text = "Zrušit výběr",
                    Size = new System.Drawing.Size(110, 26)
                };
                clearSelectionButton.Click += (_, _) => SetAllSourcesChecked(false);
                selectionButtons.Controls.Add(selectAllButton);
                selectionButtons.Controls.Add(clearSelectionButton);
                filesPanel.Controls.Add(selectionButtons);
            }

            GroupControl filesGroup = CreateGroup("Soubory ke zpracování", filesPanel);
            filesGroup.Margin = new Padding(0, 0, 8, 0);
            panel.Controls.Add(filesGroup, 0, 0);

            TableLayoutPanel settings = new()
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 3,
                Padding = new Padding(0)
            };
            settings.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            settings.RowStyles.Add(new RowStyle(SizeType.Absolute, 96));
            settings.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
            settings.RowStyles.Add(new RowStyle(SizeType.Percent, 50));

            // Item values 0 and 1 mirror _sendOriginalFiles; CaptureInputValues treats exactly 1
            // as sending the original files.
            _processingModeEditor = new RadioGroup
            {
                Dock = DockStyle.Fill,
                EditValue = _sendOriginalFiles ? 1 : 0,
                Enabled = editable
            };
            _processingModeEditor.Properties.BorderStyle = BorderStyles.NoBorder;
            _processingModeEditor.Properties.Items.Add(new RadioGroupItem(
                0,
                "Lokální čtení / OCR → při nesrovnalosti vizuální kontrola originálu"));
            _processingModeEditor.Properties.Items.Add(new RadioGroupItem(
                1,
                "Nativní zpracování → do AI se odešlou celé vybrané soubory"));
            settings.Controls.Add(CreateGroup("Způsob zpracování", _processingModeEditor), 0, 0);

            _systemPromptEditor = new MemoEdit
            {
                Dock = DockStyle.Fill,
                Text = _systemPromptValue
            };
            _systemPromptEditor.Properties.ReadOnly = !editable;
            _systemPromptEditor.Properties.ScrollBars = ScrollBars.Vertical;
            settings.Controls.Add(CreateGroup("System prompt", _systemPromptEditor), 0, 1);

            _promptEditor = new MemoEdit
            {
                Dock = DockStyle.Fill,
                Text = _promptValue
            };
            _promptEditor.Properties.ReadOnly = !editable;
            _promptEditor.Properties.ScrollBars = ScrollBars.Vertical;
            settings.Controls.Add(CreateGroup("Prompt", _promptEditor), 0, 2);

            panel.Controls.Add(settings, 1, 0);
            return panel;
        }

        /// <summary>
        /// A status label on the left, and the Process and Storno buttons on the right. Storno has
        /// DialogResult Cancel, so clicking it closes a modal form without a handler.
        /// </summary>
        private Control BuildSetupButtons()
        {
            TableLayoutPanel panel = new()
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                RowCount = 1,
                Padding = new Padding(4, 10, 4, 0)
            };
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 300));
            panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            _processStatus = new LabelControl
            {
                Dock = DockStyle.Fill,
                AutoSizeMode = LabelAutoSizeMode.None
            };
            _processStatus.Appearance.TextOptions.VAlignment = VertAlignment.Center;
            panel.Controls.Add(_processStatus, 0, 0);

            FlowLayoutPanel buttons = new()
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.RightToLeft,
                WrapContents = false
            };
            _processButton = new SimpleButton
            {
                Text = "Načíst pomocí AI",
                Size = new System.Drawing.Size(170, 34)
            };
            _processButton.ImageOptions.ImageUri = SvgImagesHelper.ToSvgUri("apply");
            _processButton.Appearance.FontStyleDelta = FontStyle.Bold;
            _processButton.Click += Process_Click;

            SimpleButton cancelButton = new()
            {
                Text = "Storno",
                DialogResult = DialogResult.Cancel,
                Size = new System.Drawing.Size(110, 34)
            };
            cancelButton.ImageOptions.ImageUri = SvgImagesHelper.ToSvgUri("cancel");
            buttons.Controls.Add(_processButton);
            buttons.Controls.Add(cancelButton);

            panel.Controls.Add(buttons, 1, 0);
            CancelButton = cancelButton;
            return panel;
        }

        /// <summary>
        /// Runs at most once per form: OnShown calls it directly, or the Process button does in
        /// setup mode. It checks the inputs, builds a request from the selected sources in source
        /// order, awaits the processor and swaps to the review screen. Cancellation closes quietly.
        /// Any other error is shown and then the form closes, since there is nothing to review.
        /// </summary>
        private async void Process_Click(object? sender, EventArgs e)
        {
            // A non-null source means a run has already started. It is not cleared before closing,
            // so later clicks do nothing.
            if (_processingCancellation is not null)
            {
                return;
            }

            // Stays None until the linked source exists, so the cancellation filter below matches
            // only cancellations raised after processing began.
            CancellationToken processingToken = CancellationToken.None;
            try
            {
                if (ShowAiDiagnostics)
                {
                    CaptureInputValues();
                }
                // Validation errors are thrown so they share the message-and-close path below.
                if (_selectedSourceIds.Count == 0)
                {
                    throw new InvalidOperationException("Vyberte alespoň jeden soubor ke zpracování.");
                }

                if (string.IsNullOrWhiteSpace(_systemPromptValue))
                {
                    throw new InvalidOperationException("System prompt nesmí být prázdný.");
                }

                if (string.IsNullOrWhiteSpace(_promptValue))
                {
                    throw new InvalidOperationException("Prompt nesmí být prázdný.");
                }

                // Linked to the caller's token, so either the caller or OnFormClosing can stop the
                // processor.
                _processingCancellation = CancellationTokenSource.CreateLinkedTokenSource(_externalCancellationToken);
                processingToken = _processingCancellation.Token;
                if (ShowAiDiagnostics)
                {
                    BuildLoadingForm();
                }

                UseWaitCursor = true;

                // Filtering _sources rather than the set keeps the caller's order of sources.
                AiInvoiceSourceDescriptor[] selectedSources = _sources!
                    .Where(x => _selectedSourceIds.Contains(x.Id))
                    .ToArray();
                AiInvoiceProcessingRequest request = new(
                    selectedSources,
                    _sendOriginalFiles,
                    _systemPromptValue,
                    _promptValue);
                AiInvoiceExtractionResult extraction = await _processor!(
                    request,
                    processingToken);
                // Catches a close that happened while the processor was still returning normally,
                // so no review screen is built on a closing form.
                processingToken.ThrowIfCancellationRequested();
                // A null result is turned into an error and reported like any other failure.
                Extraction = extraction ?? throw new InvalidOperationException("AI zpracování nevrátilo výsledek.");
                InitializeDocument(Extraction.Document);
                BuildReviewForm();
            }
            catch (OperationCanceledException) when (processingToken.IsCancellationRequested)
            {
                if (!IsDisposed && !Disposing)
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                if (!IsDisposed && !Disposing)
                {
                    _ = XtraMessageBox.Show(this, ex.Message, "AI načtení faktury",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Close();
                }
            }
            finally
            {
                // Avoids touching a disposed form when the await finished after closing.
                if (!IsDisposed && !Disposing)
                {
                    UseWaitCursor = false;
                }
            }
        }

        /// <summary>
        /// Reads the setup editors into the fields that Process_Click sends. It clears and refills
        /// the selected ids from the checked items, reads the mode as an invariant integer, and
        /// takes both prompt texts unchanged; emptiness is checked later in Process_Click.
        /// </summary>
        private void CaptureInputValues()
        {
            _selectedSourceIds.Clear();
            for (int index = 0; index < _sourceList.Items.Count; index++)
            {
                if (_sourceList.GetItemChecked(index) &&
                    _sourceList.Items[index].Value is AiInvoiceSourceDescriptor source)
                {
                    _ = _selectedSourceIds.Add(source.Id);
                }
            }

            _sendOriginalFiles = Convert.ToInt32(_processingModeEditor.EditValue,
                CultureInfo.InvariantCulture) == 1;
            _systemPromptValue = _systemPromptEditor.Text;
            _promptValue = _promptEditor.Text;
        }

        /// <summary>
        /// Changes the check marks only. The selection set is updated from them later by
        /// CaptureInputValues.
        /// </summary>
        private void SetAllSourcesChecked(bool value)
        {
            for (int index = 0; index < _sourceList.Items.Count; index++)
            {
                _sourceList.SetItemChecked(index, value);
            }
        }

        /// <summary>
        /// Keeps the document as received for display and confidences, and makes an editable clone.
        /// Rows are built from the clone's lines and taxes but given the raw document and each
        /// item's index, so row i looks up confidences under lines[i] or taxes[i]. Null lists
        /// produce empty grids.
        /// </summary>
        private void InitializeDocument(AiInvoiceDocument document)
        {
            ArgumentNullException.ThrowIfNull(document);
            _rawDocument = document;
            _document = document.Clone();
            _lineRows = new BindingList<InvoiceLineRow>((_document.Lines ?? new List<AiInvoiceLine>())
                .Select((line, index) => new InvoiceLineRow(line, _rawDocument, index)).ToList());
            _taxRows = new BindingList<InvoiceTaxRow>((_document.Taxes ?? new List<AiInvoiceTax>())
                .Select((tax, index) => new InvoiceTaxRow(tax, _rawDocument, index)).ToList());
        }

        /// <summary>
        /// Removes and disposes the top-level controls one by one from the front until none remain,
        /// disposing their children with them. It runs before each screen is built, so only the new
        /// layout remains.
        /// </summary>
        private void DisposeCurrentControls()
        {
            while (Controls.Count > 0)
            {
                Control control = Controls[0];
                Controls.RemoveAt(0);
                control.Dispose();
            }
        }

        /// <summary>
        /// A missing supplier falls back to an empty party, so every field row still appears, with
        /// empty values.
        /// </summary>
        private Control BuildSupplierGroup()
        {
            TableLayoutPanel table = CreateFieldTable();
            AiInvoiceParty supplier = _document.Supplier ?? new AiInvoiceParty();
            _supplierName = AddField(table, "Název", NewText(supplier.Name), "supplier.name");
            _supplierCompanyId = AddField(table, "IČO", NewText(supplier.CompanyId), "supplier.companyId");
            _supplierVatId = AddField(table, "DIČ", NewText(supplier.VatId), "supplier.vatId");
            _supplierStreet = AddField(table, "Ulice", NewText(supplier.Street), "supplier.street");
            _supplierBuildingNumber = AddField(table, "Číslo domu", NewText(supplier.BuildingNumber), "supplier.buildingNumber");
            _supplierCity = AddField(table, "Město", NewText(supplier.City), "supplier.city");
            _supplierPostalCode = AddField(table, "PSČ", NewText(supplier.PostalCode), "supplier.postalCode");
            _supplierCountryCode = AddField(table, "Země", NewText(supplier.CountryCode), "supplier.countryCode");
            return CreateGroup("DODAVATEL", table);
        }

        /// <summary>
        /// Each AddField call passes the JSON path under which that field's confidence is looked up
        /// in the raw document.
        /// </summary>
        private Control BuildDocumentGroup()
        {
            TableLayoutPanel table = CreateFieldTable();
            _documentType = NewImageCombo(_document.DocumentType, ("Faktura", "invoice"), ("Dobropis", "credit_note"));
            AddField(table, "Typ dokladu", _documentType, "documentType");
            _invoiceNumber = AddField(table, "Číslo faktury", NewText(_document.InvoiceNumber), "invoiceNumber");
            _originalInvoiceNumber = AddField(table, "Původní doklad", NewText(_document.OriginalInvoiceNumber), "originalInvoiceNumber");
            _issueDate = AddField(table, "Vystaveno", NewDate(_document.IssueDate), "issueDate");
            _taxPointDate = AddField(table, "DUZP", NewDate(_document.TaxPointDate), "taxPointDate");
            _dueDate = AddField(table, "Splatnost", NewDate(_document.DueDate), "dueDate");
            _currency = AddField(table, "Měna", NewText(_document.Currency), "currency");
            _exchangeRate = AddField(table, "Kurz", NewNumber(_document.ExchangeRate), "exchangeRate");
            _variableSymbol = AddField(table, "Variabilní symbol", NewText(_document.VariableSymbol), "variableSymbol");
            _orderNumber = AddField(table, "Číslo objednávky", NewText(_document.OrderNumber), "orderNumber");
            _note = AddField(table, "Poznámka", NewText(_document.Note), "note");
            return CreateGroup("FAKTURA", table);
        }

        /// <summary>
        /// The payment method combo shows Czech captions but stores the listed codes, so TextValue
        /// returns codes such as bank_transfer.
        /// </summary>
        private Control BuildPaymentGroup()
        {
            TableLayoutPanel table = CreateFieldTable();
            AiInvoicePayment payment = _document.Payment ?? new AiInvoicePayment();
            _paymentMethod = NewImageCombo(payment.Method,
                ("Bankovní převod", "bank_transfer"), ("Hotovost", "cash"),
                ("Platební karta", "card"), ("Dobírka", "cash_on_delivery"),
                ("Inkaso", "direct_debit"), ("Jiný", "other"));
            AddField(table, "Způsob úhrady", _paymentMethod, "payment.method");
            _accountNumber = AddField(table, "Číslo účtu", NewText(payment.AccountNumber), "payment.accountNumber");
            _bankCode = AddField(table, "Kód banky", NewText(payment.BankCode), "payment.bankCode");
            _iban = AddField(table, "IBAN", NewText(payment.Iban), "payment.iban");
            _bic = AddField(table, "BIC/SWIFT", NewText(payment.Bic), "payment.bic");
            _constantSymbol = AddField(table, "Konstantní symbol", NewText(payment.ConstantSymbol), "payment.constantSymbol");
            _specificSymbol = AddField(table, "Specifický symbol", NewText(payment.SpecificSymbol), "payment.specificSymbol");
            return CreateGroup("PLATBA", table);
        }

        /// <summary>
        /// Totals fall back to an empty object when absent, and the payable amount is shown in
        /// bold.
        /// </summary>
        private Control BuildTotalsGroup()
        {
            TableLayoutPanel table = CreateFieldTable();
            AiInvoiceTotals totals = _document.Totals ?? new AiInvoiceTotals();
            _taxExclusiveAmount = AddField(table, "Základ bez DPH", NewNumber(totals.TaxExclusiveAmount), "totals.taxExclusiveAmount");
            _taxAmount = AddField(table, "DPH", NewNumber(totals.TaxAmount), "totals.taxAmount");
            _taxInclusiveAmount = AddField(table, "Celkem s DPH", NewNumber(totals.TaxInclusiveAmount), "totals.taxInclusiveAmount");
            _roundingAmount = AddField(table, "Zaokrouhlení", NewNumber(totals.RoundingAmount), "totals.roundingAmount");
            _payableAmount = AddField(table, "K úhradě", NewNumber(totals.PayableAmount), "totals.payableAmount");
            _payableAmount.Properties.Appearance.Font = new Font(_payableAmount.Font, FontStyle.Bold);
            return CreateGroup("SOUČTY", table);
        }

        /// <summary>
        /// Tax grid bound to _taxRows, with a new-item row at the bottom and row deletion allowed.
        /// Each tax field gets AI, correction and confidence columns, and TaxView_RowCellStyle
        /// colors the cells per row.
        /// </summary>
        private Control BuildTaxGroup()
        {
            _taxGrid = new GridControl { Dock = DockStyle.Fill, DataSource = _taxRows };
            _taxView = new GridView(_taxGrid)
            {
                OptionsView = { ShowGroupPanel = false, ShowIndicator = false,
                    NewItemRowPosition = NewItemRowPosition.Bottom }
            };
            _taxView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.True;
            _taxView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.True;
            _taxGrid.MainView = _taxView;
            _taxGrid.ViewCollection.Add(_taxView);
            AddValueAndConfidenceColumns(_taxView,
                ("Rate", "Sazba %", "RateConfidenceText", 90),
                ("TaxableAmount", "Základ", "TaxableAmountConfidenceText", 130),
                ("TaxAmount", "DPH", "TaxAmountConfidenceText", 130),
                ("ReverseCharge", "Přenesená daň", "ReverseChargeConfidenceText", 120));
            _taxView.RowCellStyle += TaxView_RowCellStyle;
            return CreateGridGroup("REKAPITULACE DPH", _taxGrid, AddTaxRow, DeleteTaxRow);
        }

        /// <summary>
        /// Line grid built the same way as the tax grid, bound to _lineRows, with eight fields each
        /// shown as AI value, correction and confidence.
        /// </summary>
        private Control BuildLineGroup()
        {
            _lineGrid = new GridControl { Dock = DockStyle.Fill, DataSource = _lineRows };
            _lineView = new GridView(_lineGrid)
            {
                OptionsView = { ShowGroupPanel = false, ShowIndicator = false,
                    NewItemRowPosition = NewItemRowPosition.Bottom }
            };
            _lineView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.True;
            _lineView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.True;
            _lineGrid.MainView = _lineView;
            _lineGrid.ViewCollection.Add(_lineView);
            AddValueAndConfidenceColumns(_lineView,
                ("Description", "Popis", "DescriptionConfidenceText", 260),
                ("Quantity", "Množství", "QuantityConfidenceText", 90),
                ("UnitCode", "MJ", "UnitCodeConfidenceText", 70),
                ("UnitPrice", "Cena/MJ", "UnitPriceConfidenceText", 105),
                ("NetAmount", "Částka", "NetAmountConfidenceText", 105),
                ("VatRate", "DPH %", "VatRateConfidenceText", 80),
                ("Ean", "EAN", "EanConfidenceText", 120),
                ("SupplierCode", "Kód dodavatele", "SupplierCodeConfidenceText", 130));
            _lineView.RowCellStyle += LineView_RowCellStyle;
            return CreateGridGroup("POLOŽKY FAKTURY", _lineGrid, AddLineRow, DeleteLineRow);
        }

        /// <summary>
        /// Lists the raw document's warnings one per line with a bullet, read-only on the
        /// medium-confidence background. It is only called when warnings exist.
        /// </summary>
        private Control BuildWarningsGroup()
        {
            MemoEdit editor = new()
            {
                Dock = DockStyle.Fill,
                Text = string.Join(Environment.NewLine, _rawDocument.Warnings!.Select(x => $"• {x}"))
            };
            editor.Properties.ReadOnly = true;
            editor.Properties.Appearance.BackColor = MediumConfidenceColor;
            editor.Properties.Appearance.Options.UseBackColor = true;
            return CreateGroup("UPOZORNĚNÍ AI", editor);
        }

        /// <summary>
        /// Review buttons: Storno closes directly and Importovat runs Import_Click. Storno is the
        /// CancelButton, so Escape closes the review.
        /// </summary>
        private Control BuildButtons()
        {
            TableLayoutPanel panel = new()
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                RowCount = 1,
                Padding = new Padding(4, 10, 4, 0)
            };
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 270));
            panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            panel.Controls.Add(new LabelControl
            {
                Text = "Importem se uloží opravené hodnoty i původní odpověď AI.",
                Dock = DockStyle.Fill,
                AutoSizeMode = LabelAutoSizeMode.None,
                Appearance = { ForeColor = SystemColors.GrayText,
                    TextOptions = { VAlignment = VertAlignment.Center } }
            }, 0, 0);
            FlowLayoutPanel flow = new()
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.RightToLeft,
                WrapContents = false
            };
            SimpleButton cancelButton = new()
            {
                Text = "Storno",
                Size = new System.Drawing.Size(110, 34)
            };
            cancelButton.ImageOptions.ImageUri = SvgImagesHelper.ToSvgUri("cancel");
            cancelButton.Click += (_, _) => Close();
            _importButton = new SimpleButton
            {
                Text = "Importovat",
                Size = new System.Drawing.Size(135, 34)
            };
            _importButton.ImageOptions.ImageUri = SvgImagesHelper.ToSvgUri("apply");
            _importButton.Appearance.FontStyleDelta = FontStyle.Bold;
            _importButton.Click += Import_Click;
            flow.Controls.Add(_importButton);
            flow.Controls.Add(cancelButton);
            panel.Controls.Add(flow, 1, 0);
            CancelButton = cancelButton;
            return panel;
        }

        /// <summary>
        /// Splits a row into two equal halves, with a 10-pixel gap made of the two inner margins.
        /// </summary>
        private static Control BuildTwoColumnPanel(Control left, Control right)
        {
            TableLayoutPanel panel = new() { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 1 };
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            left.Margin = new Padding(0, 0, 5, 5);
            right.Margin = new Padding(5, 0, 0, 5);
            panel.Controls.Add(left, 0, 0);
            panel.Controls.Add(right, 1, 0);
            return panel;
        }

        /// <summary>
        /// Docks the content to Fill only when it has no docking yet, so Top-docked field tables
        /// keep their natural height inside the group.
        /// </summary>
        private static GroupControl CreateGroup(string title, Control content)
        {
            GroupControl group = new() { Text = title, Dock = DockStyle.Fill };
            if (content.Dock == DockStyle.None)
            {
                content.Dock = DockStyle.Fill;
            }
            group.Controls.Add(content);
            return group;
        }

        /// <summary>
        /// Four columns: the caption at 135 pixels, the AI value and the correction sharing the
        /// remaining width equally, and a 92-pixel confidence cell. Row 0 holds the two column
        /// headers; AddField appends rows beneath, and AutoSize lets the table grow with them.
        /// </summary>
        private static TableLayoutPanel CreateFieldTable()
        {
            TableLayoutPanel table = new()
            {
                Dock = DockStyle.Top,
                Padding = new Padding(8, 5, 8, 5),
                ColumnCount = 4,
                RowCount = 1,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                GrowStyle = TableLayoutPanelGrowStyle.AddRows
            };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 135));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 92));
            table.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            table.Controls.Add(new LabelControl
            {
                Text = "AI (neměnné)",
                Dock = DockStyle.Fill,
                Appearance = { FontStyleDelta = FontStyle.Bold,
                    TextOptions = { HAlignment = DevExpress.Utils.HorzAlignment.Center } }
            }, 1, 0);
            table.Controls.Add(new LabelControl
            {
                Text = "Korekce uživatele",
                Dock = DockStyle.Fill,
                Appearance = { FontStyleDelta = FontStyle.Bold,
                    TextOptions = { HAlignment = DevExpress.Utils.HorzAlignment.Center } }
            }, 2, 0);
            return table;
        }

        /// <summary>
        /// Appends one field row and returns the editor so the caller can keep it in a field. The
        /// row index is the current RowCount, which then grows: the first call after
        /// CreateFieldTable lands in row 1 and leaves RowCount at 2. The read-only AI box copies
        /// the editor's initial EditValue, so it shows the clone's value before any edit. The AI
        /// box, the editor and the confidence label all take the color for the confidence stored
        /// under confidencePath.
        /// </summary>
        private T AddField<T>(TableLayoutPanel table, string caption, T editor, string confidencePath)
            where T : BaseEdit
        {
            int row = table.RowCount++;
            table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            LabelControl label = new()
            {
                Text = caption,
                Dock = DockStyle.Fill,
                AutoSizeMode = LabelAutoSizeMode.None
            };
            label.Appearance.TextOptions.VAlignment = VertAlignment.Center;
            editor.Dock = DockStyle.Fill;
            editor.Margin = new Padding(2, 1, 5, 1);
            double? confidence = _rawDocument.GetConfidence(confidencePath);
            TextEdit raw = new()
            {
                Dock = DockStyle.Fill,
                EditValue = editor.EditValue,
                Margin = new Padding(2, 1, 5, 1)
            };
            raw.Properties.ReadOnly = true;
            raw.Properties.Appearance.BackColor = ConfidenceColor(confidence);
            raw.Properties.Appearance.Options.UseBackColor = true;
            LabelControl confidenceLabel = new()
            {
                Text = FormatConfidence(confidence),
                Dock = DockStyle.Fill,
                Margin = new Padding(2, 1, 2, 1),
                AutoSizeMode = LabelAutoSizeMode.None,
                BorderStyle = BorderStyles.Simple,
                ToolTip = "Jistota načtení určená AI modelem",
                Appearance =
                {
                    BackColor = ConfidenceColor(confidence),
                    Options = { UseBackColor = true },
                    TextOptions = { HAlignment = DevExpress.Utils.HorzAlignment.Center,
                        VAlignment = VertAlignment.Center }
                }
            };
            editor.Properties.Appearance.BackColor = ConfidenceColor(confidence);
            editor.Properties.Appearance.Options.UseBackColor = true;
            table.Controls.Add(label, 0, row);
            table.Controls.Add(raw, 1, row);
            table.Controls.Add(editor, 2, row);
            table.Controls.Add(confidenceLabel, 3, row);
            return editor;
        }

        /// <summary>
        /// Plain text editor seeded with the value; null leaves it empty.
        /// </summary>
        private static TextEdit NewText(string? value) => new() { EditValue = value };

        /// <summary>
        /// Date editor that allows clearing to null and uses the short date pattern for both
        /// editing and display.
        /// </summary>
        private static DateEdit NewDate(DateTime? value)
        {
            DateEdit edit = new() { EditValue = value };
            edit.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            edit.Properties.MaskSettings.Set("mask", "d");
            edit.Properties.UseMaskAsDisplayFormat = true;
            return edit;
        }

        /// <summary>
        /// Numeric editor that allows null and shows four decimal places when editing and when
        /// displaying.
        /// </summary>
        private static SpinEdit NewNumber(decimal? value)
        {
            SpinEdit edit = new() { EditValue = value };
            edit.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            edit.Properties.MaskSettings.Set("mask", "n4");
            edit.Properties.UseMaskAsDisplayFormat = true;
            return edit;
        }

        /// <summary>
        /// Each combo item pairs a caption with its stored value; EditValue is set before the items
        /// are added.
        /// </summary>
        private static ImageComboBoxEdit NewImageCombo(string? value,
            params (string Caption, string Value)[] items)
        {
            ImageComboBoxEdit edit = new() { EditValue = value };
            edit.Properties.Items.AddRange(items.Select(x =>
                new ImageComboBoxItem(x.Caption, x.Value)).ToArray());
            return edit;
        }

        /// <summary>
        /// A grid with an add and remove toolbar above it, wrapped in a titled group. The grid is
        /// added before the Top-docked toolbar, so the toolbar takes its strip first and the Fill
        /// grid uses the rest.
        /// </summary>
        private static Control CreateGridGroup(
            string title, GridControl grid, Action add, Action remove)
        {
            Panel panel = new() { Dock = DockStyle.Fill };
            FlowLayoutPanel toolbar = new()
            {
                Dock = DockStyle.Top,
                Height = 32,
                FlowDirection = FlowDirection.LeftToRight,
                Padding = new Padding(4, 3, 0, 0)
            };
            SimpleButton addButton = new()
            {
                Text = "Přidat",
                Size = new System.Drawing.Size(90, 25)
            };
            addButton.ImageOptions.ImageUri = SvgImagesHelper.ToSvgUri("plus");
            addButton.Click += (_, _) => add();
            SimpleButton removeButton = new()
            {
                Text = "Odstranit",
                Size = new System.Drawing.Size(100, 25)
            };
            removeButton.ImageOptions.ImageUri = SvgImagesHelper.ToSvgUri("delete");
            removeButton.Click += (_, _) => remove();
            toolbar.Controls.Add(addButton);
            toolbar.Controls.Add(removeButton);
            grid.Dock = DockStyle.Fill;
            panel.Controls.Add(grid);
            panel.Controls.Add(toolbar);
            return CreateGroup(title, panel);
        }

        /// <summary>
        /// For each definition, adds three visible columns in order: the read-only AI value bound
        /// to Raw plus the field name, the editable correction bound to the field name, and a fixed
        /// 68-pixel read-only confidence text. Turning off ColumnAutoWidth keeps the given widths
        /// and scrolls horizontally instead of squeezing the columns.
        /// </summary>
        private static void AddValueAndConfidenceColumns(
            GridView view,
            params (string FieldName, string Caption, string ConfidenceFieldName, int Width)[] definitions)
        {
            foreach ((string FieldName, string Caption, string ConfidenceFieldName, int Width) in definitions)
            {
                GridColumn raw = view.Columns.AddVisible("Raw" + FieldName, Caption + " AI");
                raw.Width = Width;
                raw.OptionsColumn.AllowEdit = false;

                GridColumn editable = view.Columns.AddVisible(FieldName, Caption + " korekce");
                editable.Width = Width;
                editable.OptionsColumn.AllowEdit = true;

                GridColumn confidence = view.Columns.AddVisible(ConfidenceFieldName, "Jistota");
                confidence.Width = 68;
                confidence.OptionsColumn.AllowEdit = false;
                confidence.OptionsColumn.FixedWidth = true;
            }
            view.OptionsView.ColumnAutoWidth = false;
        }

        /// <summary>
        /// The new row has no raw values or confidences, so its AI columns show defaults and it is
        /// colored as unknown. Focusing RowCount - 1 moves to it at the end of the list.
        /// </summary>
        private void AddLineRow()
        {
            _lineRows.Add(new InvoiceLineRow());
            _lineView.FocusedRowHandle = _lineView.RowCount - 1;
        }

        /// <summary>
        /// Removes the focused row from the bound list; nothing happens when the focused row is not
        /// an InvoiceLineRow.
        /// </summary>
        private void DeleteLineRow()
        {
            if (_lineView.GetFocusedRow() is InvoiceLineRow row)
            {
                _lineRows.Remove(row);
            }
        }

        private void AddTaxRow()
        {
            _taxRows.Add(new InvoiceTaxRow());
            _taxView.FocusedRowHandle = _taxView.RowCount - 1;
        }

        private void DeleteTaxRow()
        {
            if (_taxView.GetFocusedRow() is InvoiceTaxRow row)
            {
                _taxRows.Remove(row);
            }
        }

        /// <summary>
        /// Replaces the cell background with the confidence band color.
        /// </summary>
        private static void ApplyCellConfidence(RowCellStyleEventArgs e, double? confidence)
        {
            e.Appearance.BackColor = ConfidenceColor(confidence);
            e.Appearance.Options.UseBackColor = true;
        }

        /// <summary>
        /// Colors each cell from its own field's confidence. The AI, correction and confidence
        /// columns of a field resolve to the same key, so all three share a color.
        /// </summary>
        private void LineView_RowCellStyle(object? sender, RowCellStyleEventArgs e)
        {
            if (_lineView.GetRow(e.RowHandle) is InvoiceLineRow row)
            {
                ApplyCellConfidence(e, row.GetConfidence(e.Column.FieldName));
            }
        }

        /// <summary>
        /// Same per-field coloring for the tax grid, through InvoiceTaxRow.GetConfidence.
        /// </summary>
        private void TaxView_RowCellStyle(object? sender, RowCellStyleEventArgs e)
        {
            if (_taxView.GetRow(e.RowHandle) is InvoiceTaxRow row)
            {
                ApplyCellConfidence(e, row.GetConfidence(e.Column.FieldName));
            }
        }

        /// <summary>
        /// Commits pending grid edits, copies the editors into _document, validates it and hands it
        /// on. With an importer, the form closes after the import finishes; without one,
        /// ReviewedDocument is set and DialogResult OK closes the dialog. Errors, including a
        /// missing issue date or failed validation, are shown and the form stays open for
        /// correction, while cancellation ends quietly.
        /// </summary>
        private async void Import_Click(object? sender, EventArgs e)
        {
            // Uses the processing token while it exists, so closing the form also cancels an
            // import under way; otherwise the caller's token is used.
            CancellationToken token = _processingCancellation?.Token ?? _externalCancellationToken;
            try
            {
                // Disabling the button stops a second import while the first is awaited; finally
                // re-enables it if the form is still open.
                _importButton.Enabled = false;
                UseWaitCursor = true;
                // Closing the active cell editors pushes an unfinished cell value into its bound
                // row; otherwise the last typed value would be lost.
                _lineView.CloseEditor();
                _lineView.UpdateCurrentRow();
                _taxView.CloseEditor();
                _taxView.UpdateCurrentRow();
                ApplyEditorsToDocument();
                _document.Validate();
                // Set before the importer runs, so it holds the validated document even if the
                // import then fails.
                ReviewedDocument = _document;
                if (_importer is not null)
                {
                    // Extraction is set here, because an importer exists only in processing mode,
                    // where the review screen is built only after Extraction is assigned.
                    await _importer(Extraction!, ReviewedDocument, token);
                }
                else
                {
                    DialogResult = DialogResult.OK;
                }
                Close();
            }
            catch (OperationCanceledException) when (
                token.IsCancellationRequested ||
                _externalCancellationToken.IsCancellationRequested)
            {
            }
            catch (Exception ex)
            {
                // Shows the failure and leaves the form open with the user's edits intact.
                if (!IsDisposed && !Disposing)
                {
                    _ = XtraMessageBox.Show(this, ex.Message, "Kontrola faktury",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            finally
            {
                // Restores the cursor and the button only if the form still exists; a successful
                // import has already closed it.
                if (!IsDisposed && !Disposing)
                {
                    UseWaitCursor = false;
                    if (_importButton is not null && !_importButton.IsDisposed)
                    {
                        _importButton.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the document from the editors. Supplier, payment and totals are replaced by new
        /// objects built only from these editors, and taxes and lines are replaced from the grid
        /// rows in their current order.
        /// </summary>
        private void ApplyEditorsToDocument()
        {
            _document.DocumentType = TextValue(_documentType);
            _document.InvoiceNumber = TextValue(_invoiceNumber);
            _document.OriginalInvoiceNumber = TextValue(_originalInvoiceNumber);
            // The issue date is the only required field; an empty editor throws, and Import_Click
            // shows the message.
            _document.IssueDate = DateValue(_issueDate) ?? throw new InvalidOperationException("Vyplňte datum vystavení.");
            _document.TaxPointDate = DateValue(_taxPointDate);
            _document.DueDate = DateValue(_dueDate);
            _document.Currency = TextValue(_currency);
            // The exchange rate stays null when empty, while the totals below use DecimalValue and
            // become 0.
            _document.ExchangeRate = NullableDecimalValue(_exchangeRate);
            _document.VariableSymbol = TextValue(_variableSymbol);
            _document.OrderNumber = TextValue(_orderNumber);
            _document.Note = TextValue(_note);
            _document.Supplier = new AiInvoiceParty
            {
                Name = TextValue(_supplierName), CompanyId = TextValue(_supplierCompanyId), VatId = TextValue(_supplierVatId),
                Street = TextValue(_supplierStreet), BuildingNumber = TextValue(_supplierBuildingNumber), City = TextValue(_supplierCity),
                PostalCode = TextValue(_supplierPostalCode), CountryCode = TextValue(_supplierCountryCode)
            };
            _document.Payment = new AiInvoicePayment
            {
                Method = TextValue(_paymentMethod), AccountNumber = TextValue(_accountNumber), BankCode = TextValue(_bankCode),
                Iban = TextValue(_iban), Bic = TextValue(_bic), ConstantSymbol = TextValue(_constantSymbol), SpecificSymbol = TextValue(_specificSymbol)
            };
            _document.Totals = new AiInvoiceTotals
            {
                TaxExclusiveAmount = DecimalValue(_taxExclusiveAmount), TaxAmount = DecimalValue(_taxAmount),
                TaxInclusiveAmount = DecimalValue(_taxInclusiveAmount), RoundingAmount = DecimalValue(_roundingAmount),
                PayableAmount = DecimalValue(_payableAmount)
            };
            _document.Taxes = _taxRows.Select(x => x.ToDocument()).ToList();
            _document.Lines = _lineRows.Select(x => x.ToDocument()).ToList();
        }

        /// <summary>
        /// Converts the edit value to text in the current culture and trims surrounding spaces.
        /// </summary>
        private static string? TextValue(BaseEdit edit) =>
            Convert.ToString(edit.EditValue, CultureInfo.CurrentCulture)?.Trim();

        /// <summary>
        /// Keeps only the date part, dropping any time of day; anything that is not a DateTime
        /// yields null.
        /// </summary>
        private static DateTime? DateValue(DateEdit edit) =>
            edit.EditValue is DateTime value ? value.Date : null;

        private static decimal DecimalValue(SpinEdit edit) =>
            NullableDecimalValue(edit) ?? 0m;

        /// <summary>
        /// Treats both null and DBNull as no value; anything else is converted to decimal in the
        /// current culture.
        /// </summary>
        private static decimal? NullableDecimalValue(SpinEdit edit) =>
            edit.EditValue is null || edit.EditValue == DBNull.Value
                ? null
                : Convert.ToDecimal(edit.EditValue, CultureInfo.CurrentCulture);

        /// <summary>
        /// Percent with no decimals: 0.923 becomes 92 with the culture's percent sign. A missing
        /// confidence reads neurčeno.
        /// </summary>
        private static string FormatConfidence(double? confidence) =>
            confidence.HasValue
                ? confidence.Value.ToString("P0", CultureInfo.CurrentCulture)
                : "neurčeno";

        /// <summary>
        /// Bands: 0.9 is high, 0.7 is medium and 0.5 is low. The boundary values 0.85 and 0.65 fall
        /// into the higher band.
        /// </summary>
        private static Color ConfidenceColor(double? confidence) =>
            !confidence.HasValue
                ? UnknownConfidenceColor
                : confidence.Value >= 0.85
                    ? HighConfidenceColor
                    : confidence.Value >= 0.65
                        ? MediumConfidenceColor
                        : LowConfidenceColor;

        /// <summary>
        /// Cancelling here lets an awaited processor or import stop when the user closes the
        /// window.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            _processingCancellation?.Cancel();
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Disposal waits until the form has closed, after cancellation was requested. Clearing the
        /// field leaves no disposed source behind.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _processingCancellation?.Dispose();
            _processingCancellation = null;
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Processing starts from Shown rather than the constructor, so the window and owner exist
        /// for centring and message boxes. It runs only with a processor, with diagnostics off, and
        /// only the first time. The async handler is called directly and gives control back to the
        /// message loop once it awaits the processor.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            CenterOverOwner();
            if (_processor is null || ShowAiDiagnostics || _automaticProcessingStarted)
            {
                return;
            }

            _automaticProcessingStarted = true;
            Process_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Grid row for one invoice line. It holds the AI values as read-only Raw properties,
        /// editable copies of them, and per-field confidences. The parameterless constructor serves
        /// rows added by the user, which carry no confidences.
        /// </summary>
        public sealed class InvoiceLineRow
        {
            /// <summary>
            /// Keyed by property name, ignoring case; a stored null means the path had no
            /// confidence.
            /// </summary>
            private readonly Dictionary<string, double?> _confidence = new(StringComparer.OrdinalIgnoreCase);

            public InvoiceLineRow() { }

            public InvoiceLineRow(AiInvoiceLine source, AiInvoiceDocument document, int index)
            {
                RawDescription = Description = source.Description;
                RawQuantity = Quantity = source.Quantity;
                RawUnitCode = UnitCode = source.UnitCode;
                RawUnitPrice = UnitPrice = source.UnitPrice;
                RawNetAmount = NetAmount = source.NetAmount;
                RawVatRate = VatRate = source.VatRate;
                RawEan = Ean = source.Ean;
                RawSupplierCode = SupplierCode = source.SupplierCode;
                // Paths use the item's index in the raw document, matching the lines[i].field form
                // requested in the system prompt.
                AddConfidence(nameof(Description), document.GetConfidence($"lines[{index}].description"));
                AddConfidence(nameof(Quantity), document.GetConfidence($"lines[{index}].quantity"));
                AddConfidence(nameof(UnitCode), document.GetConfidence($"lines[{index}].unitCode"));
                AddConfidence(nameof(UnitPrice), document.GetConfidence($"lines[{index}].unitPrice"));
                AddConfidence(nameof(NetAmount), document.GetConfidence($"lines[{index}].netAmount"));
                AddConfidence(nameof(VatRate), document.GetConfidence($"lines[{index}].vatRate"));
                AddConfidence(nameof(Ean), document.GetConfidence($"lines[{index}].ean"));
                AddConfidence(nameof(SupplierCode), document.GetConfidence($"lines[{index}].supplierCode"));
            }

            public string? RawDescription { get; }
            public decimal RawQuantity { get; }
            public string? RawUnitCode { get; }
            public decimal RawUnitPrice { get; }
            public decimal RawNetAmount { get; }
            public decimal RawVatRate { get; }
            public string? RawEan { get; }
            public string? RawSupplierCode { get; }
            public string? Description { get; set; }
            public decimal Quantity { get; set; }
            public string? UnitCode { get; set; }
            public decimal UnitPrice { get; set; }
            public decimal NetAmount { get; set; }
            public decimal VatRate { get; set; }
            public string? Ean { get; set; }
            public string? SupplierCode { get; set; }
            /// <summary>
            /// Grid columns bind to these texts by name, using the same names that
            /// AddValueAndConfidenceColumns is given.
            /// </summary>
            public string DescriptionConfidenceText => FormatConfidence(GetConfidence(nameof(Description)));
            public string QuantityConfidenceText => FormatConfidence(GetConfidence(nameof(Quantity)));
            public string UnitCodeConfidenceText => FormatConfidence(GetConfidence(nameof(UnitCode)));
            public string UnitPriceConfidenceText => FormatConfidence(GetConfidence(nameof(UnitPrice)));
            public string NetAmountConfidenceText => FormatConfidence(GetConfidence(nameof(NetAmount)));
            public string VatRateConfidenceText => FormatConfidence(GetConfidence(nameof(VatRate)));
            public string EanConfidenceText => FormatConfidence(GetConfidence(nameof(Ean)));
            public string SupplierCodeConfidenceText => FormatConfidence(GetConfidence(nameof(SupplierCode)));

            /// <summary>
            /// Maps any of a field's column names to its key: QuantityConfidenceText and
            /// RawQuantity both become Quantity. Unknown names and null give null, which colors as
            /// unknown.
            /// </summary>
            public double? GetConfidence(string? fieldName)
            {
                string? field = fieldName?.Replace("ConfidenceText", string.Empty);
                if (field?.StartsWith("Raw", StringComparison.Ordinal) == true)
                {
                    field = field.Substring(3);
                }
                return field is not null && _confidence.TryGetValue(field, out double? value)
                    ? value
                    : null;
            }

            /// <summary>
            /// Builds a line from the corrected values only; the Raw values stay on the row.
            /// </summary>
            public AiInvoiceLine ToDocument() => new()
            {
                Description = Description,
                Quantity = Quantity,
                UnitCode = UnitCode,
                UnitPrice = UnitPrice,
                NetAmount = NetAmount,
                VatRate = VatRate,
                Ean = Ean,
                SupplierCode = SupplierCode
            };

            private void AddConfidence(string field, double? value) => _confidence[field] = value;
        }

        /// <summary>
        /// Tax recap row built the same way as InvoiceLineRow, with confidences looked up under
        /// taxes[i] paths.
        /// </summary>
        public sealed class InvoiceTaxRow
        {
            private readonly Dictionary<string, double?> _confidence = new(StringComparer.OrdinalIgnoreCase);

            public InvoiceTaxRow() { }

            public InvoiceTaxRow(AiInvoiceTax source, AiInvoiceDocument document, int index)
            {
                RawRate = Rate = source.Rate;
                RawTaxableAmount = TaxableAmount = source.TaxableAmount;
                RawTaxAmount = TaxAmount = source.TaxAmount;
                RawReverseCharge = ReverseCharge = source.ReverseCharge;
                AddConfidence(nameof(Rate), document.GetConfidence($"taxes[{index}].rate"));
                AddConfidence(nameof(TaxableAmount), document.GetConfidence($"taxes[{index}].taxableAmount"));
                AddConfidence(nameof(TaxAmount), document.GetConfidence($"taxes[{index}].taxAmount"));
                AddConfidence(nameof(ReverseCharge), document.GetConfidence($"taxes[{index}].reverseCharge"));
            }

            public decimal RawRate { get; }
            public decimal RawTaxableAmount { get; }
            public decimal RawTaxAmount { get; }
            public bool RawReverseCharge { get; }
            public decimal Rate { get; set; }
            public decimal TaxableAmount { get; set; }
            public decimal TaxAmount { get; set; }
            public bool ReverseCharge { get; set; }
            public string RateConfidenceText => FormatConfidence(GetConfidence(nameof(Rate)));
            public string TaxableAmountConfidenceText => FormatConfidence(GetConfidence(nameof(TaxableAmount)));
            public string TaxAmountConfidenceText => FormatConfidence(GetConfidence(nameof(TaxAmount)));
            public string ReverseChargeConfidenceText => FormatConfidence(GetConfidence(nameof(ReverseCharge)));

            /// <summary>
            /// Same name mapping as the line row: RawRate and RateConfidenceText both resolve to
            /// Rate.
            /// </summary>
            public double? GetConfidence(string? fieldName)
            {
                string? field = fieldName?.Replace("ConfidenceText", string.Empty);
                if (field?.StartsWith("Raw", StringComparison.Ordinal) == true)
                {
                    field = field.Substring(3);
                }
                return field is not null && _confidence.TryGetValue(field, out double? value)
                    ? value
                    : null;
            }

            /// <summary>
            /// Returns a tax entry built from the corrected values.
            /// </summary>
            public AiInvoiceTax ToDocument() => new()
            {
                Rate = Rate,
                TaxableAmount = TaxableAmount,
                TaxAmount = TaxAmount,
                ReverseCharge = ReverseCharge
            };

            private void AddConfidence(string field, double? value) => _confidence[field] = value;
        }
    }
}
