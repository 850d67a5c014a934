/*
 * A modal WinForms dialog that stands in for a card terminal's screen and keys and runs one
 * terminal operation at a time: sale, void, refund, repeat last message, closing, and a connection
 * test. Each operation handler disables the controls, opens a wait window that can be cancelled,
 * and creates a fresh connection through VytvorTerminalAsync into _aktivniTerminal. It then awaits
 * the terminal call and disposes the connection in finally. Results go into the shared
 * StavPlatbyTerminalu, which also decides which buttons are enabled. Sales saved against a Doklad
 * are kept in a dictionary so that a later void can delete them. Cancelling from the wait window
 * leads into the Abort path, which uses the connection that is still open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Torravio.Framework;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Alvilia.Aplikace;
using Alvilia.Komunikace;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Win
{
    /// <summary>
    /// Dialog platebniho terminalu - emuluje displej a tlacitka terminalu.
    /// </summary>
    public class DialogPlatebniTerminal : WinFormKlasik
    {
        /// <summary>
        /// Volba platebniho terminalu - jeho konfigurace (protokol, adresa, port).
        /// Spojeni se ustavuje az pri zahajeni operace (tlacitko).
        /// </summary>
        public PlatebniTerminal Terminal;

        /// <summary>
        /// Protokol terminalu. Pokud je null, pouzije se protokol z konfigurace terminalu.
        /// </summary>
        public string Protokol;

        /// <summary>
        /// Castka k platbe / vraceni - pri nacteni dialogu se zobrazi v editoru castky.
        /// </summary>
        public decimal Castka;


        /// <summary>
        /// Variabilni symbol - predava se terminalu pro identifikaci platby.
        /// </summary>
        public string VariabilniSymbol;

        /// <summary>
        /// Doklad, ke kteremu se platba uctuje - ke kazde uhrade se ulozi
        /// platebni transakce (cislo karty, identifikace transakce).
        /// </summary>
        public Doklad Doklad;

        /// <summary>
        /// Je-li true, dialog pracuje v rezimu vraceni penez.
        /// </summary>
        public bool Vratka;

        // Evidence postupu plateb.
        private readonly StavPlatbyTerminalu _stavPlatby;

        // Evidence platebnich transakci
        private readonly Dictionary<PlatebniOdpoved, PlatebniTransakce> _transakceDokladu = new Dictionary<PlatebniOdpoved, PlatebniTransakce>();

        /// <summary>
        /// Vychozi konstruktor - vytvori novou evidenci stavu platby.
        /// </summary>
        public DialogPlatebniTerminal()
            : this(new StavPlatbyTerminalu())
        {
        }

        /// <summary>
        /// Konstruktor s predanou evidenci stavu platby.
        /// </summary>
        public DialogPlatebniTerminal(StavPlatbyTerminalu stavPlatby)
        {
            // The null check runs before InitializeComponent, so a missing state object fails
            // before any control is created.
            _stavPlatby = stavPlatby ?? throw new ArgumentNullException(nameof(stavPlatby));
            // This only creates tlpMain and the form settings. Every other control is built later
            // in OnLoad through SestavLayout, so those control fields stay null until the dialog
            // has loaded.
            InitializeComponent();
        }

        /// <summary>
        /// Byla kladni platba terminalem uspesne overena?
        /// </summary>
        public bool ZaplacenoUspesne
        {
            // All three result properties read the StavPlatbyTerminalu instance, so a caller that
            // passed its own instance to the constructor sees the same values there.
            get { return _stavPlatby.ZaplacenoUspesne; }
        }

        /// <summary>
        /// Celkova castka schvalena terminalem.
        /// </summary>
        public decimal CelkemZaplaceno
        {
            get { return _stavPlatby.CelkemZaplaceno; }
        }

        /// <summary>
        /// Lze bezpecne vyhodnotit vysledek posledni kladne/storno platby?
        /// </summary>
        protected bool VysledekPlatbyOveren
        {
            get { return _stavPlatby.VysledekOveren; }
        }

        /// <summary>
        /// Protokol takes precedence over the terminal configuration and both are trimmed. For
        /// example, " monet " matches case-insensitively and gives true. If both are null, the
        /// value is null and the result is false. A Protokol made only of spaces trims to an empty
        /// string, which is not null, so the configured protocol is not consulted.
        /// </summary>
        private bool JeMonet
        {
            get
            {
                string protocol = Protokol?.Trim() ?? Terminal?.Protocol?.Trim();
                return string.Equals(protocol, "MONET", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Built again on each read from fixed segments and the application version. It is passed
        /// with every terminal call, including Abort and the connection test.
        /// </summary>
        private string EcrIdentifier
        {
            get { return "\u001D241ZUK1H\u001DAPLEX\u001D" + SupervisorCore.ApplicationVersion + "\u001D13.14"; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Refund support is computed before the layout is built, because
            // NastavOvladaniBehemOperace (called below) and the main button's enabling in refund
            // mode both depend on it. Unlike JeMonet, the protocol is not trimmed here.
            _podporujeVraceni = PlatebniTerminalFactory.PodporujeVraceniPenez(Protokol ?? Terminal?.Protocol);

            // SestavLayout has to run first, because the following lines write to controls that it
            // creates.
            SestavLayout();

            LblVariabilniSymbol.Text = "VS: " + VariabilniSymbol;

            EditCastka.EditValue = Castka;

            // This initial value is immediately refined by NastavOvladaniBehemOperace(true) below,
            // which also requires a verified result.
            ButtonStornovat.Enabled = !string.IsNullOrEmpty(_stavPlatby.ReferenceProStorno);
            ButtonVratitPenize.Enabled = _podporujeVraceni;

            NastavOvladaniBehemOperace(true);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);

            // While an operation is running, closing is refused. The connection and the wait
            // window are released only in the handler's finally block, and ControlBox is hidden
            // during that time as well.
            if (_probihaOperace)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Fills the five rows of tlpMain in order: screen, main button, function grid, log, close
        /// button. In refund mode (Vratka) the main button gets the refund caption and the same
        /// handler as the "Vrátit peníze" button, so it starts a refund rather than a sale.
        /// </summary>
        protected virtual void SestavLayout()
        {
            PanelControl obrazovka = VytvorObrazovku();
            tlpMain.Controls.Add(obrazovka, 0, 0);

            ButtonZaplatit = VytvorTlacitko(Vratka ? "VRÁTIT PENÍZE" : "ZAPLATIT", BarvaZaplatit, 16f, true);
            if (Vratka)
            {
                ButtonZaplatit.Click += ButtonVratitPenize_Clicked;
            }
            else
            {
                ButtonZaplatit.Click += ButtonZaplatit_Clicked;
            }
            tlpMain.Controls.Add(ButtonZaplatit, 0, 1);

            TableLayoutPanel funkcni = VytvorFunkcniTlacitka();
            tlpMain.Controls.Add(funkcni, 0, 2);

            GroupControl log = VytvorLog();
            tlpMain.Controls.Add(log, 0, 3);

            ButtonZavrit = VytvorTlacitko("Zavřít", BarvaFunkcni, 10f, false);
            ButtonZavrit.Click += ButtonZavrit_Clicked;
            tlpMain.Controls.Add(ButtonZavrit, 0, 4);

            // U Monetu pribyva radek s tlacitkem Test spojeni - dialog se zvetsi
            if (JeMonet)
            {
                // When JeMonet is true, the function grid gains a third row. Row 2 grows from 116
                // to 174 px (+58), and the client height grows by the same 58 px, so the other
                // rows keep their sizes.
                tlpMain.RowStyles[2].Height = 174;
                ClientSize = new Size(ClientSize.Width, ClientSize.Height + 58);
            }
        }

        /// <summary>
        /// Three rows: a 22 px caption, the amount editor taking the remaining height, and a 20 px
        /// variable symbol line. This method also assigns the EditCastka and LblVariabilniSymbol
        /// fields.
        /// </summary>
        private PanelControl VytvorObrazovku()
        {
            PanelControl panel = new PanelControl
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(16, 8, 16, 8),
                BorderStyle = BorderStyles.NoBorder,
            };
            panel.Appearance.BackColor = BarvaObrazovky;
            panel.Appearance.Options.UseBackColor = true;
            panel.Appearance.BorderColor = BarvaObrazovky;
            panel.Appearance.Options.UseBorderColor = true;

            TableLayoutPanel layout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 3,
            };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 22));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20));
            panel.Controls.Add(layout);

            LabelControl popisek = new LabelControl
            {
                Text = Vratka ? "ČÁSTKA K VRÁCENÍ NA KARTU" : "ČÁSTKA K ÚHRADĚ",
                Dock = DockStyle.Fill,
            };
            popisek.Appearance.Font = new Font("Segoe UI", 8.5f, FontStyle.Bold);
            popisek.Appearance.Options.UseFont = true;
            popisek.Appearance.ForeColor = BarvaObrazovkyPopisek;
            popisek.Appearance.Options.UseForeColor = true;

            EditCastka = new CalcEdit
            {
                Dock = DockStyle.Fill,
            };
            EditCastka.Properties.Appearance.Font = new Font("Consolas", 26f, FontStyle.Bold);
            EditCastka.Properties.Appearance.Options.UseFont = true;
            EditCastka.Properties.Appearance.BackColor = BarvaObrazovky;
            EditCastka.Properties.Appearance.Options.UseBackColor = true;
            EditCastka.Properties.Appearance.ForeColor = BarvaDispleje;
            EditCastka.Properties.Appearance.Options.UseForeColor = true;
            EditCastka.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            EditCastka.Properties.Appearance.Options.UseTextOptions = true;
            EditCastka.Properties.Appearance.BorderColor = BarvaObrazovky;
            EditCastka.Properties.Appearance.Options.UseBorderColor = true;
            EditCastka.Properties.BorderStyle = BorderStyles.Default;
            EditCastka.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            // Display and edit formats both use n2, so the amount always shows two decimal places,
            // both while typing and afterwards.
            EditCastka.Properties.DisplayFormat.FormatString = "n2";
            EditCastka.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            EditCastka.Properties.EditFormat.FormatString = "n2";

            LblVariabilniSymbol = new LabelControl
            {
                Dock = DockStyle.Fill,
            };
            LblVariabilniSymbol.Appearance.ForeColor = BarvaObrazovkyPopisek;
            LblVariabilniSymbol.Appearance.Options.UseForeColor = true;

            layout.Controls.Add(popisek, 0, 0);
            layout.Controls.Add(EditCastka, 0, 1);
            layout.Controls.Add(LblVariabilniSymbol, 0, 2);

            return panel;
        }

        /// <summary>
        /// Two 50% columns. Every row is added as Percent 100, so the rows share the height
        /// equally: two rows normally, three when JeMonet is true.
        /// </summary>
        private TableLayoutPanel VytvorFunkcniTlacitka()
        {
            TableLayoutPanel layout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                RowCount = JeMonet ? 3 : 2,
            };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            if (JeMonet)
            {
                // Test spojeni je vlastni radek pod Stornovat / Opakovat
                layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            }

            ButtonStornovat = VytvorTlacitko("Stornovat", BarvaStornovat, 10f, false);
            ButtonStornovat.Click += ButtonStornovat_Clicked;
            // The margins give 4 px on each facing side, so adjacent buttons are 8 px apart and
            // the outer edges stay flush.
            ButtonStornovat.Margin = new Padding(0, 0, 4, 4);

            ButtonVratitPenize = VytvorTlacitko("Vrátit peníze", BarvaFunkcni, 10f, false);
            ButtonVratitPenize.Click += ButtonVratitPenize_Clicked;
            ButtonVratitPenize.Margin = new Padding(4, 0, 0, 4);

            ButtonOpakovat = VytvorTlacitko("Opakovat poslední zprávu", BarvaFunkcni, 10f, false);
            ButtonOpakovat.Click += ButtonOpakovat_Clicked;
            ButtonOpakovat.Margin = new Padding(0, 4, 4, 0);

            ButtonUzaverka = VytvorTlacitko("Uzávěrka", BarvaFunkcni, 10f, false);
            ButtonUzaverka.Click += ButtonUzaverka_Clicked;
            ButtonUzaverka.Margin = new Padding(4, 4, 0, 0);

            layout.Controls.Add(ButtonStornovat, 0, 0);
            layout.Controls.Add(ButtonVratitPenize, 1, 0);
            layout.Controls.Add(ButtonOpakovat, 0, 1);
            layout.Controls.Add(ButtonUzaverka, 1, 1);

            if (JeMonet)
            {
                // The test button exists only when JeMonet is true. Otherwise the field stays
                // null, which is why NastavOvladaniBehemOperace and Dispose check it before use.
                ButtonTestSpojeni = VytvorTlacitko("Test spojení", BarvaFunkcni, 10f, false);
                ButtonTestSpojeni.Click += ButtonTestSpojeni_Clicked;
                ButtonTestSpojeni.Margin = new Padding(0, 4, 0, 0);
                layout.Controls.Add(ButtonTestSpojeni, 0, 2);
                layout.SetColumnSpan(ButtonTestSpojeni, 2);
            }

            return layout;
        }

        private GroupControl VytvorLog()
        {
            GroupControl groupBox = new GroupControl
            {
                Text = "Průběh",
                Dock = DockStyle.Fill,
            };

            ButtonSmazatLog = VytvorTlacitko("Smazat log", BarvaFunkcni, 8f, false);
            ButtonSmazatLog.Click += ButtonSmazatLog_Clicked;
            ButtonSmazatLog.Dock = DockStyle.Top;
            ButtonSmazatLog.Height = 26;
            ButtonSmazatLog.Margin = new Padding(0, 0, 0, 6);

            MemoLog = new MemoEdit
            {
                Dock = DockStyle.Fill,
            };
            MemoLog.Properties.ReadOnly = true;
            MemoLog.Properties.Appearance.Font = new Font("Consolas", 8.5f);
            MemoLog.Properties.Appearance.Options.UseFont = true;

            // The Fill memo is added before the Top-docked button, so WinForms docks the button
            // first and the memo takes only the space left below it.
            groupBox.Controls.Add(MemoLog);
            groupBox.Controls.Add(ButtonSmazatLog);

            return groupBox;
        }

        /// <summary>
        /// Every dialog button shares this look: white text, the given background colour, Segoe UI
        /// at the requested size, bold when tucne is true, and filling its layout cell.
        /// </summary>
        private SimpleButton VytvorTlacitko(string text, Color barva, float velikostFontu, bool tucne)
        {
            SimpleButton tlacitko = new SimpleButton
            {
                Text = text,
                Dock = DockStyle.Fill,
            };
            tlacitko.Appearance.BackColor = barva;
            tlacitko.Appearance.Options.UseBackColor = true;
            tlacitko.Appearance.ForeColor = Color.White;
            tlacitko.Appearance.Options.UseForeColor = true;
            tlacitko.Appearance.Font = new Font("Segoe UI", velikostFontu, tucne ? FontStyle.Bold : FontStyle.Regular);
            tlacitko.Appearance.Options.UseFont = true;
            return tlacitko;
        }

        private void Log(string text)
        {
            // The whole memo text is reassigned on each entry with a local 24-hour timestamp, so
            // the log keeps growing until "Smazat log" clears it.
            MemoLog.Text = (MemoLog.Text ?? "")
                + DateTime.Now.ToString("HH:mm:ss") + " " + text + Environment.NewLine;
        }

        private void ZpracujChybuTerminalu(int errorCode, string terminalZprava)
        {
            // A code listed in KodyZruseniNaTerminalu is reported as a cancellation by the user,
            // with the terminal's own text dropped. For example, code 61 shows the cancellation
            // message, while any code not in the list shows the terminal message prefixed with
            // "Chyba:".
            if (Array.IndexOf(KodyZruseniNaTerminalu, errorCode) >= 0)
            {
                Log(SupervisorCore.Translate("Operace byla zrušena uživatelem."));
                SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Operace byla zrušena uživatelem."), "");
            }
            else
            {
                Log("Chyba: " + terminalZprava);
                SupervisorCore.ShowDialogMessage(terminalZprava, "");
            }
        }

        /// <summary>
        /// Runs from the catch block of a cancelled operation, before that handler's finally
        /// disposes _aktivniTerminal, so the connection used for Abort is still open.
        /// platebniOperace is true for sale, void and refund. Those operations mark the result as
        /// uncertain before Abort and confirm the interruption only if Abort succeeds.
        /// </summary>
        private async Task ZpracujMistniZruseniAsync(bool platebniOperace = false)
        {
            Log(SupervisorCore.Translate("Čekání na odpověď terminálu bylo přerušeno, posílám terminálu požadavek na přerušení operace (Abort)..."));
            // _aktivniTerminal is still null when the cancel came while VytvorTerminalAsync was
            // running, because its assignment never completed. In that case no Abort can be sent.
            if (_aktivniTerminal == null)
            {
                Log(SupervisorCore.Translate("Není k dispozici spojení s terminálem pro odeslání Abortu."));
                return;
            }

            if (platebniOperace)
            {
                // The state is marked uncertain before Abort is sent, so if Abort throws, the
                // state stays uncertain and NastavOvladaniBehemOperace keeps pay, void and refund
                // disabled while VysledekOveren is false.
                _stavPlatby.OznacNejistyVysledek();
            }

            try
            {
                // Abort is awaited without a cancellation token, so closing the wait window again
                // cannot interrupt it.
                await _aktivniTerminal.Abort(EcrIdentifier);
                if (platebniOperace)
                {
                    _stavPlatby.PotvrdPreruseni();
                }
                string potvrzenyAbortText = SupervisorCore.Translate("Terminál potvrdil přerušení operace.");
                Log(potvrzenyAbortText);
                SupervisorCore.ShowDialogMessage(potvrzenyAbortText, "");
            }
            catch (Exception abortException)
            {
                SupervisorCore.LogException(abortException, LogSeverityEnum.Warning);
                Log(SupervisorCore.Translate("Terminál přerušení nepotvrdil (" + abortException.Message + ")"));
                string neuspesnyAbortText = SupervisorCore.Translate("Terminál nepotvrdil přerušení operace. Pokud už čeká na vložení/přiložení karty, z aplikace ho v tomto stavu obvykle nejde přerušit - platbu je nutné zrušit přímo na terminálu, případně počkat na jeho vlastní časový limit. Nyní zjišťuji, zda operace mezitím neproběhla (Opakovat poslední zprávu)...");
                Log(neuspesnyAbortText);
                SupervisorCore.ShowDialogMessage(neuspesnyAbortText, "");

                // After a failed Abort, the terminal is asked for its last message to find out
                // whether the operation completed anyway.
                await ZjistiVysledekPoNeuspesnemPreruseniAsync();
                if (platebniOperace)
                {
                    SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Výsledek operace není jednoznačně potvrzen. Před další platbou ověřte terminál ručně. Tento dialog nebude hlásit úspěšně zaplaceno."), "");
                }
            }
        }

        /// <summary>
        /// Po neuspesnem preruseni Abortem zjisti u terminalu (Opakovat posledni zpravu),
        /// zda operace mezitim probehla, zda jeste ceka na dokonceni (stav PENDING),
        /// nebo zda neprobehla vubec.
        /// </summary>
        private async Task ZjistiVysledekPoNeuspesnemPreruseniAsync()
        {
            // Three outcomes are distinguished. A void reference means the operation happened, and
            // it is stored as the last transaction so "Stornovat" can reverse it. A "PENDING"
            // status code means the terminal is still waiting. Anything else is reported as
            // nothing to void. This call is also made without a token.
            if (_aktivniTerminal == null)
            {
                return;
            }

            try
            {
                PlatebniOdpoved odpoved = await _aktivniTerminal.OpakovatPosledni(EcrIdentifier);

                if (!string.IsNullOrEmpty(odpoved.ReferenceProStorno))
                {
                    // The reply is stored without an amount argument, unlike the sale path, which
                    // passes the approved amount.
                    _stavPlatby.NastavPosledniTransakci(odpoved);
                    string identifikace = DejIdentifikaciTransakce(odpoved);
                    string nalezenoText = SupervisorCore.Translate("Operace na terminálu přesto proběhla (" + identifikace + "). Nyní ji lze stornovat.");
                    Log(nalezenoText);
                    SupervisorCore.ShowDialogMessage(nalezenoText, "");
                }
                else if (string.Equals(odpoved.StavKod, "PENDING", StringComparison.OrdinalIgnoreCase))
                {
                    string pendingText = SupervisorCore.Translate("Operace na terminálu stále čeká na dokončení. Zrušte ji přímo na terminálu a potom použijte Opakovat poslední zprávu.");
                    Log(pendingText);
                    SupervisorCore.ShowDialogMessage(pendingText, "");
                }
                else
                {
                    string nenalezenoText = SupervisorCore.Translate("Operace na terminálu neproběhla (nebo se nenašla) - není co stornovat.");
                    Log(nenalezenoText);
                    SupervisorCore.ShowDialogMessage(nenalezenoText, "");
                }
            }
            catch (Exception opakovatException)
            {
                SupervisorCore.LogException(opakovatException, LogSeverityEnum.Warning);
                string overeniText = SupervisorCore.Translate("Nepodařilo se zjistit stav na terminálu. Zkontrolujte jej prosím ručně, případně zkuste Opakovat poslední zprávu.");
                Log(overeniText);
                SupervisorCore.ShowDialogMessage(overeniText, "");
            }
        }

        /// <summary>
        /// enabled=false marks the dialog busy and disables everything. With enabled=true, pay,
        /// void and refund still also require a verified result. Pay in refund mode additionally
        /// needs refund support, and void needs a stored reference. "Opakovat", "Uzávěrka" and
        /// "Zavřít" depend only on enabled, so the last message can still be queried while the
        /// result is uncertain.
        /// </summary>
        protected virtual void NastavOvladaniBehemOperace(bool enabled)
        {
            _probihaOperace = !enabled;
            ButtonZaplatit.Enabled = enabled && _stavPlatby.VysledekOveren && (!Vratka || _podporujeVraceni);
            ButtonStornovat.Enabled = enabled && _stavPlatby.VysledekOveren && !string.IsNullOrEmpty(_stavPlatby.ReferenceProStorno);
            ButtonVratitPenize.Enabled = enabled && _podporujeVraceni && _stavPlatby.VysledekOveren;
            ButtonOpakovat.Enabled = enabled;
            ButtonUzaverka.Enabled = enabled;
            if (ButtonTestSpojeni != null && !ButtonTestSpojeni.IsDisposed)
            {
                ButtonTestSpojeni.Enabled = enabled;
            }
            ButtonZavrit.Enabled = enabled;
            EditCastka.Enabled = enabled;
            // Hiding the ControlBox removes the title bar close button while an operation runs, in
            // addition to the OnFormClosing guard.
            ControlBox = enabled;
        }

        // Test spojeni k terminalu Monet
        private async void ButtonTestSpojeni_Clicked(object sender, EventArgs e)
        {
            NastavOvladaniBehemOperace(false);
            System.Threading.CancellationTokenSource cts = SupervisorCore.ShowWaitWindowWithCancel(SupervisorCore.Translate("Probíhá test spojení..."), null, SupervisorCore.Translate("Zrušit"));

            try
            {
                MonetConnectionTestResult vysledek = await MonetConnectionTest.TestAsync(Terminal.IPAddress, Terminal.Port.ToString(), EcrIdentifier, null, cts.Token);

                string hlaska = vysledek.Message;
                // The terminal ID is appended only on success and only when the test returned one.
                if (vysledek.Status == MonetConnectionStatus.Success && !string.IsNullOrEmpty(vysledek.TerminalId))
                {
                    hlaska += " ID terminálu: " + vysledek.TerminalId + ".";
                }
                Log(hlaska);
                SupervisorCore.ShowDialogMessage(hlaska, "");
            }
            catch (OperationCanceledException)
            {
                Log(SupervisorCore.Translate("Test spojení byl zrušen."));
            }
            catch (Exception error)
            {
                SupervisorCore.LogException(error, LogSeverityEnum.Warning);
                SupervisorCore.ShowDialogMessage(error.Message, "");
            }
            finally
            {
                // HideWaitWindowWithCancel runs before the token source is disposed, on every exit
                // path.
                SupervisorCore.HideWaitWindowWithCancel();
                cts.Dispose();
                NastavOvladaniBehemOperace(true);
            }
        }

        /// <summary>
        /// Protokol overrides the configured protocol. Terminal must be non-null, because its
        /// address, port and cloud credentials are read unconditionally. The token lets a cancel
        /// from the wait window stop the connection attempt itself.
        /// </summary>
        private Task<IPlatebniTerminal> VytvorTerminalAsync(CancellationToken cancellationToken)
        {
            return PlatebniTerminalFactory.VytvorAsync(
                Protokol ?? Terminal.Protocol,
                Terminal.IPAddress,
                Terminal.Port.ToString(),
                Terminal.CloudPosLogin,
                Terminal.CloudPosSecret,
                Terminal.CloudPosMena,
                cancellationToken);
        }

        /// <summary>
        /// Popis transakce pro potvrzovaci hlasky - autorizacni kod, jinak
        /// ID transakce, jinak "bez identifikatoru".
        /// </summary>
        private static string DejIdentifikaciTransakce(PlatebniOdpoved odpoved)
        {
            if (!string.IsNullOrEmpty(odpoved.AutorizacniKod))
            {
                return "autorizační kód " + odpoved.AutorizacniKod;
            }
            if (!string.IsNullOrEmpty(odpoved.IdTransakce))
            {
                return "ID transakce " + odpoved.IdTransakce;
            }
            return "bez identifikátoru";
        }

        /// <summary>
        /// Flow: validate the editor amount, lock the controls, connect, sell, then store the
        /// result. Next comes the optional signature check, then the remaining amount is updated
        /// and, when a Doklad is set, the transaction is saved. The finally block always disposes
        /// the connection and unlocks the dialog.
        /// </summary>
        private async void ButtonZaplatit_Clicked(object sender, EventArgs e)
        {
            // A zero or negative amount returns before the controls are locked, so the early
            // return needs no cleanup.
            decimal castka = Convert.ToDecimal(EditCastka.EditValue);
            if (castka <= 0)
            {
                SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Zadejte částku větší než nula."), "");
                return;
            }

            NastavOvladaniBehemOperace(false);
            System.Threading.CancellationTokenSource cts = SupervisorCore.ShowWaitWindowWithCancel(SupervisorCore.Translate("Probíhá platba..."), null, SupervisorCore.Translate("Zrušit"));

            try
            {
                _aktivniTerminal = await VytvorTerminalAsync(cts.Token);
                PlatebniOdpoved odpoved = await _aktivniTerminal.Prodej(castka, VariabilniSymbol, EcrIdentifier, cts.Token);

                // When the terminal reports no amount, the requested amount is taken as approved.
                // For example, 1000 requested and 600 reported gives an approved amount of 600.
                decimal schvalenaCastka = odpoved.Castka ?? castka;
                Log(SupervisorCore.Translate($"Platba {schvalenaCastka:F2} OK, {DejIdentifikaciTransakce(odpoved)}"));
                // The reply is stored before the signature question, so the void reference is
                // available even if the user answers No below.
                _stavPlatby.NastavPosledniTransakci(odpoved, schvalenaCastka);

                if (odpoved.VerifySignature)
                {
                    AXDialogResultEnum podpisy = SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Souhlasí podpisy na kartě a na účtence?"), "", AXDialogButtons.YesNo);
                    if (podpisy == AXDialogResultEnum.No)
                    {
                        // A mismatched signature voids the approved amount immediately, without a
                        // cancellation token. After ObnovPosledniPlatbu, the early return still
                        // runs the finally block, and nothing is recorded as paid or saved to the
                        // Doklad.
                        await _aktivniTerminal.Storno(schvalenaCastka, EcrIdentifier, odpoved.ReferenceProStorno);
                        Log(SupervisorCore.Translate("Platba stornována - podpisy nesouhlasí."));
                        _stavPlatby.ObnovPosledniPlatbu();
                        return;
                    }
                }

                // The value returned here, not the raw reply, becomes the dictionary key that the
                // void handler later looks up through UhradaProStorno.
                PlatebniOdpoved zaznamenanaOdpoved = _stavPlatby.ZaznamenejPlatbu(odpoved, castka);

                // The editor keeps what is left to pay. For 1000 requested and 600 approved it
                // shows 400. Math.Max keeps it at 0 if the terminal approves more than was
                // requested.
                EditCastka.EditValue = Math.Max(0, castka - schvalenaCastka);

                if (Doklad != null)
                {
                    // The record is created in the Doklad's own session and saved immediately. It
                    // is mapped so that a successful void of this payment can delete it again.
                    PlatebniTransakce transakce = new PlatebniTransakce(Doklad.Session)
                    {
                        Datum = DateTime.Now,
                        Doklad = Doklad,
                        CisloKarty = odpoved.CisloKarty,
                        IdTransakce = odpoved.IdTransakce,
                        AutorizacniKod = odpoved.AutorizacniKod,
                    };
                    transakce.Save();
                    _transakceDokladu[zaznamenanaOdpoved] = transakce;
                }

                // Pri castecnem schvaleni se oznami zbyvajici castka k doplaceni.
                SupervisorCore.ShowDialogMessage(SupervisorCore.Translate(schvalenaCastka < castka
                    ? $"Terminál schválil {schvalenaCastka:F2}. K doplacení zbývá {castka - schvalenaCastka:F2}."
                    : "Platba proběhla úspěšně."), "");
            }
            catch (OperationCanceledException)
            {
                // Zadost o preruseni z Wait okna - stejne jako Abort z terminalu.
                await ZpracujMistniZruseniAsync(true);
            }
            catch (GpeException gpeException)
            {
                // The terminal exception types each carry an ErrorCode and all share the same
                // handling. They are caught before the general Exception handler, which would
                // otherwise take them.
                ZpracujChybuTerminalu(gpeException.ErrorCode, gpeException.Message);
            }
            catch (MonetException monetException)
            {
                ZpracujChybuTerminalu(monetException.ErrorCode, monetException.Message);
            }
            catch (ComgateCloudPosException cloudPosException)
            {
                ZpracujChybuTerminalu(cloudPosException.ErrorCode, cloudPosException.Message);
            }
            catch (Exception error)
            {
                SupervisorCore.LogException(error, LogSeverityEnum.Warning);
                Log("Chyba: " + error.Message);
                SupervisorCore.ShowDialogMessage(error.Message, "");
            }
            finally
            {
                // The finally block runs after any catch handler, including the Abort path, has
                // finished with the connection. Only then is the connection disposed and the field
                // cleared.
                _aktivniTerminal?.Dispose();
                _aktivniTerminal = null;
                SupervisorCore.HideWaitWindowWithCancel();
                cts.Dispose();
                NastavOvladaniBehemOperace(true);
            }
        }

        /// <summary>
        /// Voids the last known transaction using the amount and reference from the state, not the
        /// editor value. If the reference is missing, it returns silently, because the button
        /// should not be enabled then. If the amount is missing or not positive, it explains why
        /// and returns, before anything is locked.
        /// </summary>
        private async void ButtonStornovat_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(_stavPlatby.ReferenceProStorno))
            {
                return;
            }
            if (!_stavPlatby.CastkaProStorno.HasValue)
            {
                SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Terminál neposkytl částku poslední transakce. Storno ověřte a proveďte přímo na terminálu."), "");
                return;
            }
            decimal castka = _stavPlatby.CastkaProStorno.Value;
            if (castka <= 0)
            {
                SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Zadejte částku stornované platby větší než nula."), "");
                return;
            }

            NastavOvladaniBehemOperace(false);
            System.Threading.CancellationTokenSource cts = SupervisorCore.ShowWaitWindowWithCancel(SupervisorCore.Translate("Probíhá storno..."), null, SupervisorCore.Translate("Zrušit"));

            try
            {
                _aktivniTerminal = await VytvorTerminalAsync(cts.Token);
                // The amount and reference are read from the state again here. The controls were
                // locked above, so nothing can change them in between.
                await _aktivniTerminal.Storno(castka, EcrIdentifier, _stavPlatby.ReferenceProStorno, cts.Token);

                Log(SupervisorCore.Translate("Storno proběhlo úspěšně."));

                // The voided payment is read before ZaznamenejStorno records the void, so the
                // dictionary lookup below uses the payment that was actually reversed.
                PlatebniOdpoved stornovanaTransakce = _stavPlatby.UhradaProStorno;
                decimal castkaStorna = _stavPlatby.ZaznamenejStorno();
                // The voided amount is added back to the amount due. For example, with 400 in the
                // editor and a 600 void, the editor shows 1000.
                EditCastka.EditValue = Convert.ToDecimal(EditCastka.EditValue) + castkaStorna;

                if (stornovanaTransakce != null && _transakceDokladu.TryGetValue(stornovanaTransakce, out PlatebniTransakce transakceStornovaneTransakce))
                {
                    // The saved transaction record is deleted only when this payment was saved
                    // against a Doklad in this dialog instance. Otherwise no lookup entry exists.
                    transakceStornovaneTransakce.Delete();
                    _transakceDokladu.Remove(stornovanaTransakce);
                }
            }
            catch (OperationCanceledException)
            {
                // Zadost o preruseni z Wait okna - stejne jako Abort z terminalu.
                await ZpracujMistniZruseniAsync(true);
            }
            catch (GpeException gpeException)
            {
                ZpracujChybuTerminalu(gpeException.ErrorCode, gpeException.Message);
            }
            catch (MonetException monetException)
            {
                ZpracujChybuTerminalu(monetException.ErrorCode, monetException.Message);
            }
            catch (ComgateCloudPosException cloudPosException)
            {
                ZpracujChybuTerminalu(cloudPosException.ErrorCode, cloudPosException.Message);
            }
            catch (Exception error)
            {
                SupervisorCore.LogException(error, LogSeverityEnum.Warning);
                Log("Chyba: " + error.Message);
                SupervisorCore.ShowDialogMessage(error.Message, "");
            }
            finally
            {
                _aktivniTerminal?.Dispose();
                _aktivniTerminal = null;
                SupervisorCore.HideWaitWindowWithCancel();
                cts.Dispose();
                NastavOvladaniBehemOperace(true);
            }
        }

        /// <summary>
        /// Refunds the amount in the editor. In refund mode it is also the handler of the main
        /// button.
        /// </summary>
        private async void ButtonVratitPenize_Clicked(object sender, EventArgs e)
        {
            decimal castka = Convert.ToDecimal(EditCastka.EditValue);
            if (castka <= 0)
            {
                SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Zadejte částku větší než nula."), "");
                return;
            }

            NastavOvladaniBehemOperace(false);
            System.Threading.CancellationTokenSource cts = SupervisorCore.ShowWaitWindowWithCancel(SupervisorCore.Translate("Probíhá vrácení peněz..."), null, SupervisorCore.Translate("Zrušit"));

            try
            {
                _aktivniTerminal = await VytvorTerminalAsync(cts.Token);
                PlatebniOdpoved odpoved = await _aktivniTerminal.Vraceni(castka, EcrIdentifier, cts.Token);

                // As with a sale, a missing amount in the reply counts as a full refund. For 500
                // requested and 300 returned, 200 stays in the editor.
                decimal vracenaCastka = odpoved.Castka ?? castka;
                // Je-li castka vracena jen castecne, zbyvajici castka zustava v editoru.
                EditCastka.EditValue = Math.Max(0, castka - vracenaCastka);

                Log(SupervisorCore.Translate($"Vrácení peněz {vracenaCastka:F2} proběhlo úspěšně."));

                // Only the amount actually refunded is recorded, not the requested one.
                _stavPlatby.ZaznamenejVraceni(vracenaCastka);
            }
            catch (OperationCanceledException)
            {
                // Zadost o preruseni z Wait okna - stejne jako Abort z terminalu.
                await ZpracujMistniZruseniAsync(true);
            }
            catch (NotSupportedException notSupportedException)
            {
                // Handled separately from other errors: only the exception's message is shown,
                // with nothing written to the log or the exception log.
                SupervisorCore.ShowDialogMessage(notSupportedException.Message, "");
            }
            catch (GpeException gpeException)
            {
                ZpracujChybuTerminalu(gpeException.ErrorCode, gpeException.Message);
            }
            catch (MonetException monetException)
            {
                ZpracujChybuTerminalu(monetException.ErrorCode, monetException.Message);
            }
            catch (ComgateCloudPosException cloudPosException)
            {
                ZpracujChybuTerminalu(cloudPosException.ErrorCode, cloudPosException.Message);
            }
            catch (Exception error)
            {
                SupervisorCore.LogException(error, LogSeverityEnum.Warning);
                Log("Chyba: " + error.Message);
                SupervisorCore.ShowDialogMessage(error.Message, "");
            }
            finally
            {
                _aktivniTerminal?.Dispose();
                _aktivniTerminal = null;
                SupervisorCore.HideWaitWindowWithCancel();
                cts.Dispose();
                NastavOvladaniBehemOperace(true);
            }
        }


        /// <summary>
        /// Asks the terminal for its last message and reports the amount plus the status text, or
        /// the status code when there is no text. For example, an amount of 250 with only a status
        /// code gives a suffix like " (částka 250.00, kód …)", with the decimal separator taken
        /// from the current culture.
        /// </summary>
        private async void ButtonOpakovat_Clicked(object sender, EventArgs e)
        {
            NastavOvladaniBehemOperace(false);
            System.Threading.CancellationTokenSource cts = SupervisorCore.ShowWaitWindowWithCancel(SupervisorCore.Translate("Probíhá opakování zprávy..."), null, SupervisorCore.Translate("Zrušit"));

            try
            {
                _aktivniTerminal = await VytvorTerminalAsync(cts.Token);
                PlatebniOdpoved odpoved = await _aktivniTerminal.OpakovatPosledni(EcrIdentifier, cts.Token);

                List<string> detaily = new List<string>();
                if (odpoved.Castka.HasValue)
                {
                    detaily.Add($"částka {odpoved.Castka:F2}");
                }
                if (!string.IsNullOrEmpty(odpoved.StavPopis))
                {
                    detaily.Add(odpoved.StavPopis);
                }
                else if (!string.IsNullOrEmpty(odpoved.StavKod))
                {
                    detaily.Add("kód " + odpoved.StavKod);
                }
                // With no amount and no status, the suffix is empty.
                string detailText = detaily.Count > 0 ? " (" + string.Join(", ", detaily) + ")" : "";

                if (!string.IsNullOrEmpty(odpoved.ReferenceProStorno))
                {
                    // A reply with a void reference replaces the stored last transaction. Once the
                    // controls are re-enabled, "Stornovat" can act on it if the result is
                    // verified.
                    _stavPlatby.NastavPosledniTransakci(odpoved);
                    Log(SupervisorCore.Translate("Poslední zpráva zopakována - " + DejIdentifikaciTransakce(odpoved) + detailText + "."));
                }
                else
                {
                    Log(SupervisorCore.Translate("Poslední zpráva zopakována" + detailText + "."));
                }
            }
            catch (OperationCanceledException)
            {
                // Called with the default false, because querying the last message is not a
                // payment operation and must not mark the payment result as uncertain.
                await ZpracujMistniZruseniAsync();
            }
            catch (GpeException gpeException)
            {
                ZpracujChybuTerminalu(gpeException.ErrorCode, gpeException.Message);
            }
            catch (MonetException monetException)
            {
                ZpracujChybuTerminalu(monetException.ErrorCode, monetException.Message);
            }
            catch (ComgateCloudPosException cloudPosException)
            {
                ZpracujChybuTerminalu(cloudPosException.ErrorCode, cloudPosException.Message);
            }
            catch (Exception error)
            {
                SupervisorCore.LogException(error, LogSeverityEnum.Warning);
                Log("Chyba: " + error.Message);
                SupervisorCore.ShowDialogMessage(error.Message, "");
            }
            finally
            {
                _aktivniTerminal?.Dispose();
                _aktivniTerminal = null;
                SupervisorCore.HideWaitWindowWithCancel();
                cts.Dispose();
                NastavOvladaniBehemOperace(true);
            }
        }

        private async void ButtonUzaverka_Clicked(object sender, EventArgs e)
        {
            // Any answer other than Yes returns before the controls are locked or a connection is
            // opened.
            if (SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Opravdu provést uzávěrku terminálu?"), "", AXDialogButtons.YesNo) != AXDialogResultEnum.Yes)
            {
                return;
            }

            NastavOvladaniBehemOperace(false);
            System.Threading.CancellationTokenSource cts = SupervisorCore.ShowWaitWindowWithCancel(SupervisorCore.Translate("Probíhá uzávěrka..."), null, SupervisorCore.Translate("Zrušit"));

            try
            {
                _aktivniTerminal = await VytvorTerminalAsync(cts.Token);
                await _aktivniTerminal.Uzaverka(EcrIdentifier, cts.Token);
                Log(SupervisorCore.Translate("Uzávěrka proběhla úspěšně."));
            }
            catch (OperationCanceledException)
            {
                // A cancelled closing sends Abort but leaves the payment state unchanged.
                await ZpracujMistniZruseniAsync();
            }
            catch (GpeException gpeException)
            {
                ZpracujChybuTerminalu(gpeException.ErrorCode, gpeException.Message);
            }
            catch (MonetException monetException)
            {
                ZpracujChybuTerminalu(monetException.ErrorCode, monetException.Message);
            }
            catch (ComgateCloudPosException cloudPosException)
            {
                ZpracujChybuTerminalu(cloudPosException.ErrorCode, cloudPosException.Message);
            }
            catch (Exception error)
            {
                SupervisorCore.LogException(error, LogSeverityEnum.Warning);
                Log("Chyba: " + error.Message);
                SupervisorCore.ShowDialogMessage(error.Message, "");
            }
            finally
            {
                _aktivniTerminal?.Dispose();
                _aktivniTerminal = null;
                SupervisorCore.HideWaitWindowWithCancel();
                cts.Dispose();
                NastavOvladaniBehemOperace(true);
            }
        }

        private void ButtonZavrit_Clicked(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Clears only the on-screen log. The exception log and the payment state are untouched.
        /// </summary>
        private void ButtonSmazatLog_Clicked(object sender, EventArgs e)
        {
            MemoLog.Text = "";
        }

        /// <summary>
        /// Disposes the controls created in OnLoad explicitly. The null-conditional calls cover a
        /// dialog that was never loaded and the test button that exists only when JeMonet is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                LblVariabilniSymbol?.Dispose();
                EditCastka?.Dispose();
                MemoLog?.Dispose();
                ButtonZaplatit?.Dispose();
                ButtonStornovat?.Dispose();
                ButtonVratitPenize?.Dispose();
                ButtonOpakovat?.Dispose();
                ButtonUzaverka?.Dispose();
                ButtonTestSpojeni?.Dispose();
                ButtonZavrit?.Dispose();
                ButtonSmazatLog?.Dispose();
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Row heights 120, 64, 116 and 48 px plus 12 px padding on each side leave the fill log
        /// row 660 − 24 − 348 = 288 px. With the JeMonet adjustment, 718 − 24 − 406 also gives 288
        /// px, so the log keeps its height.
        /// </summary>
        private void InitializeComponent()
        {
            tlpMain = new TableLayoutPanel();
            SuspendLayout();
            // 
            // tlpMain
            // 
            tlpMain.ColumnCount = 1;
            tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpMain.Dock = DockStyle.Fill;
            tlpMain.Name = "tlpMain";
            tlpMain.Padding = new Padding(12);
            tlpMain.RowCount = 5;
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 120F));
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 64F));
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 116F));
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 48F));
            tlpMain.TabIndex = 0;
            // 
            // DialogPlatebniTerminal
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(400, 660);
            Controls.Add(tlpMain);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DialogPlatebniTerminal";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Platba kartou";
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Colours of the emulated terminal: a dark screen with muted captions and green digits, a
        /// green pay button, a red void button, and grey-blue function buttons.
        /// </summary>
        private static readonly Color BarvaObrazovky = Color.FromArgb(24, 33, 56);
        private static readonly Color BarvaObrazovkyPopisek = Color.FromArgb(140, 160, 200);
        private static readonly Color BarvaDispleje = Color.FromArgb(90, 230, 140);
        private static readonly Color BarvaZaplatit = Color.FromArgb(46, 140, 87);
        private static readonly Color BarvaStornovat = Color.FromArgb(190, 74, 60);
        private static readonly Color BarvaFunkcni = Color.FromArgb(70, 82, 110);


        /// <summary>
        /// Set once in OnLoad from the protocol. Read by NastavOvladaniBehemOperace for the pay and
        /// refund buttons.
        /// </summary>
        private bool _podporujeVraceni;
        /// <summary>
        /// Written only by NastavOvladaniBehemOperace. It is true between locking and unlocking the
        /// controls, which is what OnFormClosing checks.
        /// </summary>
        private bool _probihaOperace;
        /// <summary>
        /// Non-null only between a successful VytvorTerminalAsync and the handler's finally. The
        /// cancellation path reads it to send Abort and query the last message.
        /// </summary>
        private IPlatebniTerminal _aktivniTerminal;

        private const char Gs = '\u001D';

        // Kody chyb terminalu, ktere znamenaji zruseni operace uzivatelem.
        private static readonly int[] KodyZruseniNaTerminalu = { -1, 60, 61, 62, 63 };

        private IContainer components;

        private TableLayoutPanel tlpMain;
        /// <summary>
        /// The screen and button fields are protected so a subclass overriding SestavLayout or
        /// NastavOvladaniBehemOperace can reach them. They are assigned in the layout methods, not
        /// in InitializeComponent.
        /// </summary>
        protected LabelControl LblVariabilniSymbol;
        protected CalcEdit EditCastka;
        protected MemoEdit MemoLog;
        protected SimpleButton ButtonZaplatit;
        protected SimpleButton ButtonStornovat;
        protected SimpleButton ButtonVratitPenize;
        protected SimpleButton ButtonOpakovat;
        protected SimpleButton ButtonUzaverka;
        protected SimpleButton ButtonTestSpojeni;
        protected SimpleButton ButtonZavrit;
        protected SimpleButton ButtonSmazatLog;
    }
}
