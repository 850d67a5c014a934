/*
 * Runs the dialog that settles a loan (zápůjčka): returning the received deposit and issuing or
 * correcting the closing delivery document, either for later invoicing or as a paid sales receipt.
 * The caller sets Zapujcka, calls NastavDleZapujcky, and reads the result from Vysledek once the
 * dialog closes with OK. NastavDleZapujcky fills the controls from the loan, its validation object
 * and its existing documents. The CheckedChanged handlers then keep dependent toggles, default
 * copy counts and read-only states in step. nastavCastky decides the amount due from the selected
 * settlement type and the chosen output, and prepoctiCastky turns cash plus card paid into the
 * amount still to pay or to give back. The flag neprepocitavej lets one handler change several
 * amount fields without recalculating after each change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using System.Windows.Forms;
using System.Drawing;

using DevExpress.Xpo;
using DevExpress.Utils;

using Torravio.Framework;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout;
using sc = Alvilia.Aplikace.SupervisorKlasikCore;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;


using Torravio.Framework.Core;
using StavZapujckyEnum = Alvilia.Aplikace.StavZapujckyEnum;
using VariantaPrubeznehoVyuctovaniEnum = Alvilia.Aplikace.VariantaPrubeznehoVyuctovaniEnum;
using ZpusobVyuctovaniZapujckyEnum = Alvilia.Aplikace.ZpusobVyuctovaniZapujckyEnum;

namespace Alvilia.Win
{
    public partial class DialogVyuctovaniZapujcky : AXDialogoveOkno
    {
        /// <summary>
        /// Amount due without VAT for the current settlement type. nastavCastky writes it, and it
        /// is shown in dofakturovatEdit when the output goes to an invoice.
        /// </summary>
        private decimal castkaKVyuctovaniBezDPH = 0;
        /// <summary>
        /// Amount due with VAT. nastavCastky writes it and prepoctiCastky compares it with what was
        /// paid.
        /// </summary>
        private decimal castkaKVyuctovaniSDPH = 0;
        /// <summary>
        /// Per-loan defaults from the validation object. When one is null, the handlers fall back
        /// to global settings or to fixed values.
        /// </summary>
        public NastaveniDialoguVyuctovaniZapujcky? nastaveniDialogu;
        /// <summary>
        /// Filled by NastavDleZapujcky from the validation object. It enables the invoice radio and
        /// is checked again on confirmation.
        /// </summary>
        private bool jePovolenoVyuctovaniNaFakturu;
        /// <summary>
        /// When true, NastavTypVystupnihoDokladu preselects the invoice output and disables the
        /// receipt radio.
        /// </summary>
        private bool jeVynucenoVyuctovaniNaFakturu;
        /// <summary>
        /// True for a returned loan whose price equals the amount already billed but which has no
        /// final delivery document yet. A final settlement is still offered, but invoicing it is
        /// switched off.
        /// </summary>
        private bool jeKonecneVyuctovaniBezDoplatku;

        public DialogVyuctovaniZapujcky()
        {
            InitializeComponent();

            // KeyPreview lets the form's KeyDown see the F10, F11, F12 and Esc keys before the
            // focused editor does.
            this.KeyPreview = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DialogKasy_KeyDown);
            this.StartPosition = FormStartPosition.CenterParent;
        }

        protected override FormShowMode ShowMode => FormShowMode.AfterInitialization;

        /// <summary>
        /// Hides layout parts for global modes once the form loads, then shrinks the client height
        /// to the root group's minimum size so that hidden items leave no gap.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (sc.Nastaveni.PujcovneBezJistiny)
            {
                // In the mode without deposits, the whole deposit group (JISTINA) is removed from
                // view.
                layoutControlGroup6.HideToCustomization();
            }
            if (sc.Nastaveni.PujcovneVzdyFaktura)
            {
                // In the always-invoice mode, the cash, card, card-digits, receipt-radio,
                // total-with-VAT and change items are removed, because no payment is taken here.
                layoutControlItem6.HideToCustomization();
                layoutControlItem8.HideToCustomization();
                layoutControlItem11.HideToCustomization();
                layoutControlItem4.HideToCustomization();
                layoutControlItem12.HideToCustomization();
                layoutControlItem7.HideToCustomization();
            }
            this.ClientSize = new Size(540, layoutControl1.Root.MinSize.Height);
        }

        private FormDoklad _FormDoklad = null;
        private TypVyuctovaniZapujckyEnum typVyuctovani;

        /// <summary>
        /// Builds a new result object from the current control states each time it is read, so it
        /// should be read after the dialog has closed with OK. A null or non-decimal amount becomes
        /// 0, and a missing report or payment selection gives Oid 0.
        /// </summary>
        public VysledekDialoguDokonceniZApujcky Vysledek
        {
            get
            {
                var typVyuctovaniLocal = this.typVyuctovani;

                // Copies the field rather than reading it inside the initializer. The value is
                // whatever comboBoxEditTypVyuctovani_SelectedIndexChanged last stored.
                return new VysledekDialoguDokonceniZApujcky
                {
                    VratitJistinu = checkEditvratitjistinu.Checked,
                    VratitCastkuJistiny = (this.textEdiJistinatvratit.EditValue as decimal?) ?? 0m,

                    DatumVratkyJistina = this.dateEditVratkaJistiny.DateTime,

                    Vyuctovat = this.checkEditVybavit.Checked,
                    VyuctovatNaFakturu = checkEditnaFakturu.Checked,
                    VyuctovatNaParagon = this.checkEditNaProdejku.Checked,
                    DatumVyuctovani = this.dateEditVyuctovani.DateTime,

                    CastkaHotove = (this.HotoveEdit.EditValue as decimal?) ?? 0m,
                    CastkaKartou = (this.KartouEdit.EditValue as decimal?) ?? 0m,
                    StornovatDL = this.checkEditStornovat.Checked,
                    TisknoutDL = this.checkEditTiskDL.Checked,
                    TisknoutFV = this.checkEditTiskFV.Checked,
                    TisknoutParagon = Convert.ToInt32(spinEdit1.EditValue),
                    PocetKopiiFV = Convert.ToInt32(spinEditTiskFVpocet.EditValue),
                    TisknoutVratkuJistiny = this.checkEditTiskVratky.Checked,
                    KlicSestavyParagonu = (this.comboBoxEdit1.EditValue as Serializace)?.Oid ?? 0,
                    Fakturovatdl = checkEditFakturovat.Checked,
                    KlicSestavyFV = (this.comboBoxEditReportFV.EditValue as Serializace)?.Oid ?? 0,
                    OidZpusobuUhradyFaktury = (this.comboBoxEditZpusobUhradyFV.EditValue as ZpusobUhrady)?.Oid ?? 0,
                    ZobrazitDokladJistiny = this.checkEditZobrazitPokladniDoklad.Checked,
                    TypVyuctovani = typVyuctovaniLocal,
                };
            }
        }

        /// <summary>
        /// Set by NastavDleZapujcky: true when at least one settlement type was offered in
        /// comboBoxEditTypVyuctovani.
        /// </summary>
        public bool JeCoVyuctovat { get; private set; }

        /// <summary>
        /// Starts with a message for a missing loan. NastavDleZapujcky replaces it when nothing can
        /// be billed and may add lines about the existing final document and the deposit.
        /// </summary>
        public string DuvodNelzeVyuctovat { get; private set; }

        /// <summary>
        /// Keyboard shortcuts. F12 runs the same validation and confirmation as the Dokončit
        /// button, and Esc closes without setting DialogResult to OK.
        /// </summary>
        private void DialogKasy_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F12)
            {
                this.simpleButtonDokoncit_Click(simpleButton2, new EventArgs());
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.F11)
            {
                // F11 and F10 act only when the matching payment editor is writable. Otherwise the
                // key is left unhandled for other controls.
                if (!this.KartouEdit.ReadOnly)
                {
                    this.KartouEdit_ButtonClick(this.KartouEdit, new ButtonPressedEventArgs(KartouEdit.Properties.Buttons[0]));
                    e.Handled = true;
                }
            }
            else if (e.KeyCode == Keys.F10)
            {
                if (!this.HotoveEdit.ReadOnly)
                {
                    // HotoveEdit_ButtonClick does not use its arguments, so the button passed here
                    // has no effect on the result.
                    this.HotoveEdit_ButtonClick(this.HotoveEdit, new ButtonPressedEventArgs(KartouEdit.Properties.Buttons[0]));
                    e.Handled = true;
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                Close();
                e.Handled = true;
            }
        }

        /// <summary>
        /// An open document form that simpleButtonDokoncit_Click closes after a confirmed
        /// settlement. It may be null.
        /// </summary>
        public FormDoklad FormDoklad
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


        /// <summary>
        /// Must be set before NastavDleZapujcky is called. Most handlers and amount helpers read it
        /// directly.
        /// </summary>
        public Zapujcka Zapujcka;
        
        /// <summary>
        /// Prepares the whole dialog for Zapujcka and returns whether it is worth showing. It
        /// returns false when there is no loan, or when there is nothing to bill and no deposit was
        /// received. In both cases DuvodNelzeVyuctovat holds the reason.
        /// </summary>
        public bool NastavDleZapujcky()
        {
            DuvodNelzeVyuctovat = "Nebyla nalezena zápůjčka pro vyúčtování.";
            var zapujcka = this.Zapujcka;
            if (zapujcka != null)
            {
                // Without a validation object the settings and both invoice flags keep their
                // defaults: null and false.
                var validace = zapujcka.DejValidace<ZapujckaValidace>();
                if (validace != null)
                {
                    this.nastaveniDialogu = validace.DejDefaultHodnotuVyuctovaniZapujcky(zapujcka);
                    this.jePovolenoVyuctovaniNaFakturu = validace.JePovolenoVyuctovaniNaFakturu(zapujcka);
                    this.jeVynucenoVyuctovaniNaFakturu = validace.JeVynucenoVyuctovaniNaFakturu(zapujcka);
                }
                this.textEditJistina.EditValue = zapujcka.JizPrijataJistina;
                // jeNacteno starts as "a deposit was received" and later decides whether the
                // deposit-return toggle is pre-checked.
                bool jeNacteno = zapujcka.JizPrijataJistina != 0;

                // The caption of the return toggle depends on whether a return already exists
                // (then it is a correction) and whether the deposit was paid by card.
                if (jeNacteno)
                {
                    if (zapujcka.JizVracenJistina == 0)
                    {
                        if (zapujcka.JePlatbaJistinyKartou)
                        {
                            this.checkEditvratitjistinu.Text = "Vrátit jistinu kartou";
                        }
                        else
                        {
                            this.checkEditvratitjistinu.Text = "Vrátit jistinu hotově";
                        }
                    }
                    else
                    {
                        if (zapujcka.JePlatbaJistinyKartou)
                        {
                            this.checkEditvratitjistinu.Text = "Opravit vratku jistiny kartou";
                        }
                        else
                        {
                            // A null JistinaVratka interpolates as an empty string, which leaves
                            // only the fixed text.
                            this.checkEditvratitjistinu.Text = $"Opravit vratku jistiny {this.JistinaVratka}";
                        }
                    }

                    this.textEdiJistinatvratit.Text = "Vrátit";
                    // The amount to return starts at the full received deposit. The editor is made
                    // writable so a partial return can be typed.
                    this.textEdiJistinatvratit.EditValue = zapujcka.JizPrijataJistina;

                    this.textEdiJistinatvratit.Enabled = true;
                    this.textEdiJistinatvratit.ReadOnly = false;

                    // The states are compared by enum order. While the loan is strictly between
                    // reservation and returned, the return is not pre-checked even though a
                    // deposit exists.
                    if (zapujcka.StavZapujcky > StavZapujckyEnum.Rezervace && zapujcka.StavZapujcky < StavZapujckyEnum.Vráceno)
                    {
                        jeNacteno = false;
                    }

                    // A card deposit has no cash document to show or print, so both receipt
                    // toggles are disabled.
                    if (zapujcka.JePlatbaJistinyKartou)
                    {
                        this.checkEditTiskVratky.Enabled = false;
                        this.checkEditZobrazitPokladniDoklad.Enabled = false;
                    }
                    else
                    {
                        this.checkEditTiskVratky.Enabled = true;
                        this.checkEditZobrazitPokladniDoklad.Enabled = true;
                    }
                }
                else
                {
                    // No deposit was received: the return toggle, the receipt toggles and the
                    // return date are all disabled.
                    this.checkEditvratitjistinu.Text = "Žádná přijatá jistina";

                    this.checkEditvratitjistinu.Enabled = false;

                    this.checkEditTiskVratky.Enabled = false;
                    this.checkEditZobrazitPokladniDoklad.Enabled = false;

                    dateEditVratkaJistiny.Enabled = false;
                }

                // Pre-checks the return only for a returned loan whose deposit has not been
                // returned yet.
                if (jeNacteno && this.Zapujcka.StavZapujcky == StavZapujckyEnum.Vráceno && zapujcka.JizVracenJistina == 0)
                {
                    this.checkEditvratitjistinu.Checked = true;
                }
                else
                {
                    this.checkEditvratitjistinu.Checked = false;
                }

                // Template defaults for showing and printing the cash receipt apply only to cash
                // deposits. The two toggles are enabled and disabled together above, so either
                // one's Enabled gates both.
                if (zapujcka.Sablona is SablonaZapujcka sablona
                    && !zapujcka.JePlatbaJistinyKartou)
                {
                    if (sablona.ZobrazitPokladníDokladVratkaJistiny && this.checkEditTiskVratky.Enabled)
                    {
                        this.checkEditZobrazitPokladniDoklad.Checked = true;
                    }
                    if (sablona.VytisknoutPokladníDokladVratkaJistiny && this.checkEditZobrazitPokladniDoklad.Enabled)
                    {
                        this.checkEditTiskVratky.Checked = true;
                    }
                }

                // Shows the stored return date when there is one, otherwise today.
                if (zapujcka.DatumVraceniJistiny != null)
                {
                    this.dateEditVratkaJistiny.DateTime = zapujcka.DatumVraceniJistiny.Value;
                }
                else
                {
                    this.dateEditVratkaJistiny.DateTime = DateTime.Now.Date;
                }

                ////////////// dlfa ////////////////////
                this.DoplatitEdit.EditValue = zapujcka.CenaZapujckysDPH;

                // A loan counts as finally settled once it has a final-kind document holding a
                // DodaciList.
                bool zapujckaFakturovana = zapujcka.DokladyZapujcky.Any(x => x.DruhDokladu == DruhDokladuZapujckyEnum.DL_konečný && x.Doklad is DodaciList);
                // Example: a returned loan priced 1000 with 1000 already billed and no final
                // document gives true here, so a final settlement without extra payment is still
                // offered.
                jeKonecneVyuctovaniBezDoplatku = zapujcka.StavZapujcky == StavZapujckyEnum.Vráceno && zapujcka.CenaZapujcky == zapujcka.JizVyuctovano && !zapujckaFakturovana;
                // Something is to bill when the price differs from what was billed, in either
                // direction, or in the case above.
                bool jeCoVyuctovat = zapujcka.CenaZapujcky != zapujcka.JizVyuctovano || jeKonecneVyuctovaniBezDoplatku;

                // Pre-checks issuing a document for loans that are returned or later, or for
                // reservations that already have something billed. Unchecking also clears printing
                // through checkEditVybavit_CheckedChanged.
                if (jeCoVyuctovat && ((zapujcka.StavZapujcky >= StavZapujckyEnum.Vráceno)
                    || (zapujcka.StavZapujcky == StavZapujckyEnum.Rezervace && zapujcka.JizVyuctovano != 0)))
                {
                    this.checkEditVybavit.Checked = true;
                }
                else
                {
                    this.checkEditVybavit.Checked = false;
                    this.checkEditTiskDL.Checked = false;
                }

                // Fills the receipt report list with every serialized report for DodaciList.
                var reporty = (from x in Serializace.Query(FormSestava.tridaReportu, typeof(DodaciList).Name)
                               select x).ToList();

                foreach (var x in reporty)
                {
                    comboBoxEdit1.Properties.Items.Add(x);
                }

                // A returned loan offers only the final settlement, and only when there is
                // something to bill.
                if (zapujcka.StavZapujcky >= StavZapujckyEnum.Vráceno)
                {
                    if (jeCoVyuctovat)
                    {
                        this.comboBoxEditTypVyuctovani.Properties.Items.Add("Konečné vyúčtování");
                    }
                }
                else
                {
                    bool vzhlednoProdejVyuctovani = false;
                    // Sales are offered when any sale or service row has been returned.
                    if (zapujcka.Radky.Where(x => (x.JeProdej || x.JeSluzba) && x.JeVraceno).Any())
                    {
                        vzhlednoProdejVyuctovani = true;
                        // If sales were billed on an interim basis up to a date, sales are offered
                        // only when some sale row returned after that date. This later check looks
                        // at sale rows only.
                        if (zapujcka.PrubezneDLProdejpoDen is DateTime vpd)
                        {
                            if (!zapujcka.Radky.Where(x => x.JeProdej && x.JeVraceno && x.DatumVratky is DateTime d && d > vpd).Any())
                            {
                                vzhlednoProdejVyuctovani = false; //průběžně vyúčtováno
                            }
                        }
                    }

                    if (vzhlednoProdejVyuctovani)
                    {
                        this.comboBoxEditTypVyuctovani.Properties.Items.Add("Vyúčtování prodejů");
                    }

                    // Interim settlement of the loan itself is offered only for the variant "to a
                    // given date".
                    if (zapujcka.PrubezneVyuctovat == VariantaPrubeznehoVyuctovaniEnum.K_zadanému_datu)
                    {
                        this.comboBoxEditTypVyuctovani.Properties.Items.Add("Průběžné vyúčtování zápůjček");
                    }
                    
                    // Nothing is offered for an unreturned loan, so issuing and printing are
                    // locked off.
                    if (this.comboBoxEditTypVyuctovani.Properties.Items.Count == 0)
                    {
                        this.checkEditVybavit.Enabled = false;
                        this.checkEditTiskDL.Enabled = false;
                        this.checkEditTiskDL.Checked = false;
                    }
                }

                JeCoVyuctovat = this.comboBoxEditTypVyuctovani.Properties.Items.Count > 0;
                // Selecting index 0 raises SelectedIndexChanged, which stores the first offered
                // type in typVyuctovani before nastavCastky runs. With -1, typVyuctovani keeps its
                // previous value.
                this.comboBoxEditTypVyuctovani.SelectedIndex = JeCoVyuctovat ? 0 : -1;
                // Nothing to bill: the reason text is built and the whole document group is
                // hidden. The dialog still opens when a deposit exists, so the deposit can be
                // returned.
                if (!JeCoVyuctovat)
                {
                    if (zapujcka.StavZapujcky >= StavZapujckyEnum.Vráceno)
                    {
                        DuvodNelzeVyuctovat = $"Cena zápůjčky ({zapujcka.CenaZapujcky:n2}) se rovná již vyúčtované částce ({zapujcka.JizVyuctovano:n2}). Nové konečné vyúčtování proto není nabízeno.";
                    }
                    else
                    {
                        DuvodNelzeVyuctovat = "Zápůjčka není ve stavu vráceno, není nastaveno průběžné vyúčtování k zadanému datu a nejsou k dispozici dokončené prodeje nebo služby pro nové vyúčtování.";
                    }
                    var finalni = this.DokladKonecnehoVyuctovani;
                    if (finalni != null)
                    {
                        DuvodNelzeVyuctovat += $"{Environment.NewLine}Evidované konečné vyúčtování: {finalni.Doklad} ({finalni.DruhDokladu}).";
                    }
                    this.checkEditVybavit.Checked = false;
                    this.checkEditVybavit.Enabled = false;
                    this.layoutControlGroup7.HideToCustomization();
                    if (zapujcka.JizPrijataJistina == 0)
                    {
                        DuvodNelzeVyuctovat += $"{Environment.NewLine}Zápůjčka nemá přijatou jistinu, proto není dostupná ani její vratka.";
                        // With neither billing nor a deposit, the dialog has no purpose. The
                        // caller gets false and the collected reason.
                        return false;
                    }
                }

                // Fills the invoice report list with every serialized report for FakturaVystavena.
                var reportyFV = (from x in Serializace.Query(FormSestava.tridaReportu, typeof(FakturaVystavena).Name)
                                 select x).ToList();

                foreach (var x in reportyFV)
                {
                    comboBoxEditReportFV.Properties.Items.Add(x);
                }

                // The series code comes from the loan template and falls back to the branch's loan
                // series code when it is null or empty. The series is looked up for the current
                // fiscal year.
                var kodRadyDLHodnotaSablony = (zapujcka.Sablona as SablonaZapujcka)?.KodRadyDLHodnota;
                if (string.IsNullOrEmpty(kodRadyDLHodnotaSablony))
                {
                    kodRadyDLHodnotaSablony = zapujcka.Stredisko.KodRadyPujcovnyDL;
                }
                var radaDL = RadaDokladu.DejRadu(typeof(DodaciList), UcetniRok.AktualniRok, kodRadyDLHodnotaSablony, zapujcka.Session);

                if (radaDL != null)
                {
                    Serializace? reportFV = null;

                    // The default receipt report is the series' default template report, falling
                    // back to the generic DodaciList report.
                    Serializace reportDL = radaDL.SablonaDefault?.ReportDokladu ?? Serializace.DejSerializaci(FormSestava.tridaReportu, typeof(DodaciList).Name);
                    comboBoxEdit1.EditValue = reportDL;

                    if (radaDL.SablonaDefault is SablonaDodaciList sablonaDL)
                    {
                        RadaDokladu? radaFVDefault = null;
                        int oidFV = sc.DejKlicDataInfa(typeof(FakturaVystavena));
                        // The invoice series is looked up by code in the same fiscal year as the
                        // delivery series. If none is found, the template's own invoice series is
                        // used. Without either, no invoice report is preselected.
                        if (!string.IsNullOrWhiteSpace(sablonaDL.KodRadyFakturHodnota))
                        {
                            radaFVDefault = zapujcka.Session.Query<RadaDokladu>()
                                .Where(x => x.TypDokladu.Oid == oidFV && x.UcetniRok.Oid == radaDL.UcetniRok.Oid && x.Rada == sablonaDL.KodRadyFakturHodnota)
                                .FirstOrDefault();
                        }
                        if (radaFVDefault == null)
                        {
                            radaFVDefault = sablonaDL.RadaFakturHodnota;
                        }
                        if (radaFVDefault != null)
                        {
                            reportFV = radaFVDefault.SablonaDefault?.ReportDokladu ?? Serializace.DejSerializaci(FormSestava.tridaReportu, typeof(FakturaVystavena).Name);
                            comboBoxEditReportFV.EditValue = reportFV;
                        }
                    }
                }

                ZpusobUhrady? zpusobUhradyHotove = null;
                // Lists every payment method and preselects the one of cash type. If several are
                // of cash type, the last one in query order wins.
                foreach (var item in zapujcka.Session.Query<ZpusobUhrady>())
                {
                    this.comboBoxEditZpusobUhradyFV.Properties.Items.Add(item);

                    if (item.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Hotově)
                    {
                        zpusobUhradyHotove = item;
                    }
                }
                if (zpusobUhradyHotove != null)
                {
                    this.comboBoxEditZpusobUhradyFV.EditValue = zpusobUhradyHotove;
                }

                // The existing document, if any, comes from DokladKonecnehoVyuctovani: the final
                // one, or else the latest interim one.
                var dodak = this.Dodak;
                if (dodak != null)
                {
                    // An existing document of plain delivery-note type is corrected through
                    // invoicing with no payment taken, and its caption shows the net amount.
                    // Otherwise it is a receipt: its stored cash and card amounts are restored,
                    // and the caption shows the gross amount.
                    if (dodak.Typ == TypDodacihoListuEnum.Dodací_list)
                    {
                        checkEditnaFakturu.Checked = true;

                        this.HotoveEdit.EditValue = 0;
                        this.KartouEdit.EditValue = 0;

                        this.checkEditVybavit.Text = $"Opravit {dodak} za {dodak.CastkaBezDPH.ToString("n2")} kč bez DPH";
                    }
                    else
                    {
                        checkEditNaProdejku.Checked = true;

                        this.HotoveEdit.EditValue = dodak.CastkaHotoveNarMena;
                        this.KartouEdit.EditValue = dodak.CastkaKartouNarMena;

                        this.checkEditVybavit.Text = $"Opravit {dodak} za {(dodak.CastkaBezDPH + dodak.CastkaDPH).ToString("n2")} kč s DPH";
                    }

                    this.checkEditStornovat.Enabled = true;
                    this.checkEditStornovat.Visible = true;
                    // For a reservation that was already billed, cancelling the existing document
                    // is pre-checked.
                    if (zapujcka.StavZapujcky == StavZapujckyEnum.Rezervace && zapujcka.JizVyuctovano != 0)
                    {
                        checkEditStornovat.Checked = true;
                    }
                    // Looks for an invoice first on the document itself, then on the same loan
                    // document's record of a cancelled delivery note's invoice. When one is found,
                    // invoicing is turned on as a correction.
                    if ((dodak.Faktura ?? this.DokladKonecnehoVyuctovani?.FakturaStornovanehoDL) is FakturaVystavena fakt)
                    {
                        this.checkEditFakturovat.Text = $"Opravit fakturu {fakt} ";
                        this.checkEditFakturovat.Checked = true;
                    }
                }
                else   //nový DL/Prodejka
                {
                    this.checkEditVybavit.Text = "Vystavit nový DL/Prodejku";
                    // For a new document, customers buying on invoice pay nothing here. Others
                    // start with the full gross price in cash, and loans not yet returned start at
                    // zero.
                    if (zapujcka.Odberatel?.PravniSubjekt?.ProdejNaFakturu == true)
                    {
                        this.HotoveEdit.EditValue = 0;
                        this.KartouEdit.EditValue = 0;
                    }
                    else
                    {
                        this.HotoveEdit.EditValue = zapujcka.CenaZapujckysDPH;
                    }
                    if (zapujcka.StavZapujcky < StavZapujckyEnum.Vráceno)
                    {
                        this.HotoveEdit.EditValue = 0;
                        this.KartouEdit.EditValue = 0;
                    }
                    // There is nothing to cancel for a new document, so the toggle is hidden.
                    this.checkEditStornovat.Checked = false;
                    this.checkEditStornovat.Enabled = false;
                    this.checkEditStornovat.Visible = false;
                }

                // Runs after the branch above, so its radio choice replaces the one set there. The
                // radio handlers then recompute the amounts through nastavCastky.
                this.NastavTypVystupnihoDokladu(zapujcka);

                // A receipt is dated today. Other output uses the loan's end date, or today when
                // there is none.
                if (this.checkEditNaProdejku.Checked)
                {
                    this.dateEditVyuctovani.DateTime = DateTime.Now.Date;
                }
                else
                {
                    this.dateEditVyuctovani.DateTime = zapujcka.DatumUkonceni ?? DateTime.Now.Date;
                }
                updateenabled();

                // Customers set to invoice loans immediately get invoicing pre-checked, but only
                // when the output goes to an invoice.
                if (this.checkEditnaFakturu.Checked && zapujcka != null && zapujcka.Odberatel != null && zapujcka.Odberatel.FakturaceZapujckyIhned)
                {
                    checkEditFakturovat.Checked = true;
                }
                else if (!this.checkEditnaFakturu.Checked)
                {
                    checkEditFakturovat.Checked = false;
                }

                // Repeats the lock from checkEditVybavit_CheckedChanged, since that handler fires
                // only when Vybavit's checked state changes.
                if (jeKonecneVyuctovaniBezDoplatku)
                {
                    this.checkEditFakturovat.Checked = false;
                    this.checkEditFakturovat.Enabled = false;
                }

                // The CheckedChanged handlers set the read-only state of the report and copy
                // editors only on change, so the initial state is set here from the current
                // values.
                if (!this.checkEditTiskDL.Checked)
                {
                    this.comboBoxEdit1.ReadOnly = true;
                    this.spinEdit1.ReadOnly = true;
                }

                if (!this.checkEditFakturovat.Checked)
                {
                    this.checkEditTiskFV.Enabled = false;
                }

                if (!this.checkEditTiskFV.Checked)
                {
                    this.comboBoxEditReportFV.ReadOnly = true;
                    this.spinEditTiskFVpocet.ReadOnly = true;
                }

                // Updates the change or extra-payment field. nastavCastky then sets new amounts,
                // and those changes to the payment editors raise their EditValueChanged handlers.
                prepoctiCastky();

                nastavCastky();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Picks the loan document holding a DodaciList of final kind. If there is none, it takes
        /// the interim one with the latest effective date (KeDni, or else the document date), with
        /// the highest Oid as tie-break. Returns null without a loan or without such documents.
        /// </summary>
        private DokladZapujcky? DokladKonecnehoVyuctovani
        {
            get
            {
                var zapujcka = this.Zapujcka;
                var dokladKV = zapujcka?.DokladyZapujcky.FirstOrDefault(x => x.DruhDokladu == DruhDokladuZapujckyEnum.DL_konečný && x.Doklad is DodaciList);

                if (dokladKV == null && zapujcka != null)
                {
                    dokladKV = zapujcka.DokladyZapujcky
                        .Where(x => x.DruhDokladu == DruhDokladuZapujckyEnum.DL_průběžný && x.Doklad is DodaciList)
                        .OrderByDescending(x => x.KeDni ?? x.Doklad.Datum)
                        .ThenByDescending(x => x.Doklad.Oid)
                        .FirstOrDefault();
                }

                return dokladKV;
            }
        }

        /// <summary>
        /// The delivery document of DokladKonecnehoVyuctovani, or null. A non-null value means the
        /// dialog corrects an existing document instead of issuing a new one.
        /// </summary>
        private DodaciList? Dodak
        {
            get
            {
                return this.DokladKonecnehoVyuctovani?.Doklad as DodaciList;
            }
        }

        /// <summary>
        /// The first document of the deposit-return kind, provided it is a PokladniDoklad.
        /// </summary>
        private PokladniDoklad? JistinaVratka
        {
            get
            {
                return this.Zapujcka?.DokladyZapujcky.FirstOrDefault(x => x.DruhDokladu == DruhDokladuZapujckyEnum.Vratka_jistiny)?.Doklad as PokladniDoklad;
            }
        }

        private PokladniDoklad? JistinaPrijem
        {
            get
            {
                return this.Zapujcka?.DokladyZapujcky.FirstOrDefault(x => x.DruhDokladu == DruhDokladuZapujckyEnum.Příjem_jistiny)?.Doklad as PokladniDoklad;
            }
        }

        /// <summary>
        /// While true, nastavCastky and prepoctiCastky return at once. The payment button handlers
        /// set it so that zeroing the other editor does not recalculate with half-updated values.
        /// </summary>
        bool neprepocitavej = false;

        /// <summary>
        /// Recomputes the amount due from typVyuctovani and spreads it over the fields. Final
        /// settlement uses the full loan price. Sales use the rows returned for billing as of
        /// today. Any other type leaves both amounts at 0.
        /// </summary>
        private void nastavCastky()
        {
            if (neprepocitavej)
            {
                return;
            }

            castkaKVyuctovaniBezDPH = 0;
            castkaKVyuctovaniSDPH = 0;

            if (typVyuctovani == TypVyuctovaniZapujckyEnum.Konečné)
            {
                castkaKVyuctovaniBezDPH = this.Zapujcka.CenaZapujcky;
                castkaKVyuctovaniSDPH = this.Zapujcka.CenaZapujckysDPH;
            }
            else if (typVyuctovani == TypVyuctovaniZapujckyEnum.Prodej)
            {
                var pripadnyDatumVratky = DateTime.Today;
                List<RadekZapujcky>? radkyKVyuctovani = this.Zapujcka.DejRadkyKVyuctovaniProdej(pripadnyDatumVratky);
                if (radkyKVyuctovani != null)
                {
                    castkaKVyuctovaniBezDPH = radkyKVyuctovani.Sum(x => x.Castka);
                    castkaKVyuctovaniSDPH = radkyKVyuctovani.Sum(x => x.CastkaSDph);
                }
            }

            // Invoice output shows the net amount as the amount to invoice and clears all payment
            // fields, since nothing is paid in this dialog.
            if (checkEditnaFakturu.Checked)
            {
                this.dofakturovatEdit.EditValue = castkaKVyuctovaniBezDPH;
                this.DoplatitEdit.EditValue = 0;
                HotoveEdit.EditValue = 0;
                KartouEdit.EditValue = 0;
                VratitEdit.EditValue = 0;
            }
            else
            {
                this.dofakturovatEdit.EditValue = 0;
                this.DoplatitEdit.EditValue = castkaKVyuctovaniSDPH;
                this.VratitEdit.EditValue = 0;
                // For a receipt, the full gross amount goes to cash, except that an existing
                // document paid partly by card moves it all to card.
                if (this.Dodak == null)
                {
                    this.HotoveEdit.EditValue = castkaKVyuctovaniSDPH;
                    this.KartouEdit.EditValue = 0;
                }
                else if (Dodak.CastkaKartouNarMena != 0)
                {
                    this.KartouEdit.EditValue = castkaKVyuctovaniSDPH;
                    this.HotoveEdit.EditValue = 0;
                }
                else
                {
                    this.HotoveEdit.EditValue = castkaKVyuctovaniSDPH;
                    this.KartouEdit.EditValue = 0;
                }
            }
        }

        /// <summary>
        /// Compares the paid amounts with castkaKVyuctovaniSDPH and relabels the result item.
        /// Example: 1210 due with 1000 cash gives DOPLATIT 210. With 1500 cash it gives VRÁTIT 290.
        /// The parameter is not read.
        /// </summary>
        private void prepoctiCastky(bool doplnitDatumVyuctovani = false)
        {
            if (!neprepocitavej && this.Zapujcka != null)
            {
                decimal castkaKVyuctovani = castkaKVyuctovaniSDPH;
                
                // Convert.ToDecimal turns a null editor value into 0.
                decimal hotove = Convert.ToDecimal(this.HotoveEdit.EditValue);
                decimal kartou = Convert.ToDecimal(this.KartouEdit.EditValue);
                decimal uhrazeno = hotove + kartou;
                if (castkaKVyuctovani >= uhrazeno)
                {
                    this.layoutControlItem7.Text = "DOPLATIT";
                    this.VratitEdit.EditValue = castkaKVyuctovani - uhrazeno;
                }
                else
                {
                    this.layoutControlItem7.Text = "VRÁTIT";
                    this.VratitEdit.EditValue = uhrazeno - castkaKVyuctovani;
                }
            }
        }


        /// <summary>
        /// With an existing document, returns its amount after the advance is deducted. Otherwise
        /// it sums each row's amount times (100 + VAT rate) / 100, rounded to whole units per row
        /// with Math.Round's default to-even midpoint rule, so the total can differ from rounding
        /// the sum.
        /// </summary>
        public decimal CenaZapujckySDPH
        {
            get
            {
                if (this.Dodak != null)
                {
                    return this.Dodak.CastkaPoOdpoctuZalohy;
                }
                else
                {
                    return this.Zapujcka.Radky.Sum(x => (decimal)Math.Round(x.Castka * Convert.ToDecimal((100 + x.Produkt.SazbaDPH) / 100), 0));
                }
            }
        }

        /// <summary>
        /// Checks the entered data before confirming. A deposit return must be above 0 and not
        /// above the received deposit, and issuing a document needs exactly one output radio
        /// checked, with invoicing allowed when the invoice radio is chosen. A failed check shows a
        /// message and keeps the dialog open.
        /// </summary>
        private void simpleButtonDokoncit_Click(object sender, EventArgs e)
        {
            if (checkEditvratitjistinu.Checked == true)
            {
                var castkaJistiny = Convert.ToDecimal(textEdiJistinatvratit.EditValue);
                if (castkaJistiny <= 0)
                {
                    SupervisorCore.ShowDialogMessage("Částka vrácené jistiny musí být větší než nula.");
                    return;
                }
                if (castkaJistiny > Zapujcka.JizPrijataJistina)
                {
                    SupervisorCore.ShowDialogMessage($"Částka vrácené jistiny {castkaJistiny:n2} Kč nesmí být vyšší než přijatá jistina {Zapujcka.JizPrijataJistina:n2} Kč.");
                    return;
                }
            }
            if (this.checkEditVybavit.Checked == true)
            {
                if (checkEditnaFakturu.Checked == checkEditNaProdejku.Checked)
                {
                    SupervisorCore.ShowDialogMessage("Zvolte právě jeden druh výstupního dokladu.");
                    return;
                };

                if (checkEditnaFakturu.Checked && !jePovolenoVyuctovaniNaFakturu)
                {
                    SupervisorCore.ShowDialogMessage("Odběratel nemá povolené vyúčtování DL k fakturaci.");
                    return;
                }
            }
            // Refreshes the change field so it matches the final payment values before the result
            // is read.
            prepoctiCastky();

            this.DialogResult = DialogResult.OK;
            this.Close();
            FormDoklad?.Close(true, false);
        }

        /// <summary>
        /// Invoice output is chosen when invoicing is forced, or when it is allowed and the loan's
        /// own settlement mode is DL_k_fakturaci. Both radios share one radio group, so setting one
        /// clears the other.
        /// </summary>
        private void NastavTypVystupnihoDokladu(Zapujcka zapujcka)
        {
            var dokladLzeVystavitNaFakturu = this.jeVynucenoVyuctovaniNaFakturu ||
                (this.jePovolenoVyuctovaniNaFakturu && zapujcka.TypDL == ZpusobVyuctovaniZapujckyEnum.DL_k_fakturaci);

            this.checkEditnaFakturu.Checked = dokladLzeVystavitNaFakturu;
            this.checkEditNaProdejku.Checked = !dokladLzeVystavitNaFakturu;

            this.checkEditnaFakturu.Enabled = this.jePovolenoVyuctovaniNaFakturu;
            this.checkEditNaProdejku.Enabled = !this.jeVynucenoVyuctovaniNaFakturu;  //povolit vždy - aby mohl vyúčtovat na prodejku, i když je preferováno na fakturu
        }


        private void HotoveEdit_EditValueChanged(object sender, EventArgs e)
        {
            prepoctiCastky();
        }

        private void KartouEdit_EditValueChanged(object sender, EventArgs e)
        {
            prepoctiCastky();
        }

        private void PoukazkyEdit_EditValueChanged(object sender, EventArgs e)
        {
            prepoctiCastky();
        }

        /// <summary>
        /// Moves the whole amount to card. Cash is zeroed with recalculation suppressed, and the
        /// card assignment then triggers one recalculation with both values in place. Focus and
        /// selection let the user overwrite the amount at once.
        /// </summary>
        private void KartouEdit_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            neprepocitavej = true;
            this.HotoveEdit.EditValue = 0;
            neprepocitavej = false;
            this.KartouEdit.EditValue = this.DoplatitEdit.EditValue;
            this.KartouEdit.SelectAll();
            this.KartouEdit.Focus();
        }

        /// <summary>
        /// Mirror of the card button: the whole amount goes to cash and card is zeroed without an
        /// intermediate recalculation.
        /// </summary>
        private void HotoveEdit_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            neprepocitavej = true;
            this.KartouEdit.EditValue = 0;
            neprepocitavej = false;
            this.HotoveEdit.EditValue = this.DoplatitEdit.EditValue;
            this.HotoveEdit.SelectAll();
            this.HotoveEdit.Focus();
        }

        private void layoutControl1_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void simpleButton2_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void zaktualizovatplatby(bool vybavit, bool naprodejku, bool fakturovat = false)
        {
        }

        /// <summary>
        /// Enables both output radios while issuing a document is checked. Otherwise it leaves them
        /// unchanged.
        /// </summary>
        private void nastavitControls()
        {
            if (checkEditVybavit.Checked == true)
            {
                checkEditnaFakturu.Enabled = checkEditVybavit.Checked;
                checkEditNaProdejku.Enabled = checkEditVybavit.Checked;
            }
        }

        private void checkEdit5_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Checking Vybavit sets invoicing from the dialog default, or else from the global
        /// setting, unless this is a final settlement without extra payment. It sets printing from
        /// the dialog default, or else true. Unchecking disables and clears both, which in turn
        /// clears invoice printing.
        /// </summary>
        private void checkEditVybavit_CheckedChanged(object sender, EventArgs e)
        {
            if (checkEditVybavit.Checked == true)
            {
                this.checkEditFakturovat.Enabled = !jeKonecneVyuctovaniBezDoplatku;
                if (jeKonecneVyuctovaniBezDoplatku)
                {
                    this.checkEditFakturovat.Checked = false;
                }
                else
                {
                    if (nastaveniDialogu?.DefaultFakturovatDL is bool def)
                    {
                        this.checkEditFakturovat.Checked = def;
                    }
                    else
                    {
                        this.checkEditFakturovat.Checked = SupervisorKlasikCore.Nastaveni.VdialoguVyuctovaniNabizetFV;
                    }
                }

                this.checkEditTiskDL.Enabled = true;
                if (nastaveniDialogu?.DefaultTiskDL is bool defTiskDL)
                {
                    this.checkEditTiskDL.Checked = defTiskDL;
                }
                else
                {
                    this.checkEditTiskDL.Checked = true;
                }
            }
            else
            {
                this.checkEditFakturovat.Enabled = false;
                this.checkEditFakturovat.Checked = false;

                this.checkEditTiskDL.Enabled = false;
                this.checkEditTiskDL.Checked = false;
            }
        }

        /// <summary>
        /// Choosing a receipt recomputes the amounts for cash payment and clears invoicing, since a
        /// receipt is not invoiced.
        /// </summary>
        private void checkEditNaProdejku_CheckedChanged(object sender, EventArgs e)
        {
            if (checkEditNaProdejku.Checked)
            {
                nastavCastky();
                checkEditFakturovat.Checked = false;
            }
            updateenabled();
        }

        /// <summary>
        /// Choosing invoice output moves the amount to the amount to invoice. Leaving it clears
        /// invoicing. The paired radio's handler also runs when the group switches.
        /// </summary>
        private void checkEditNaFakturu_CheckedChanged(object sender, EventArgs e)
        {
            if (checkEditnaFakturu.Checked)
            {
                nastavCastky();
            }
            else
            {
                checkEditFakturovat.Checked = false;
            }

            updateenabled();
        }

        /// <summary>
        /// Printing the receipt unlocks the report and copy count. A copy count of 0 is raised to
        /// the dialog default or 1, and a nonzero count the user chose is kept.
        /// </summary>
        private void checkEditTiskProtokol_CheckedChanged(object sender, EventArgs e)
        {
            if (checkEditTiskDL.Checked)
            {
                this.comboBoxEdit1.ReadOnly = false;
                this.spinEdit1.ReadOnly = false;
                if (Convert.ToInt32(this.spinEdit1.EditValue) == 0)
                {
                    if (nastaveniDialogu?.PocetKopiiDL is int def)
                    {
                        this.spinEdit1.EditValue = def;
                    }
                    else
                    {
                        this.spinEdit1.EditValue = 1;
                    }
                }
            }
            else
            {
                this.comboBoxEdit1.ReadOnly = true;
                this.spinEdit1.ReadOnly = true;
            }
        }

        /// <summary>
        /// Same rule for the invoice: the report and copy count are unlocked, and a zero copy count
        /// takes the dialog default or 1.
        /// </summary>
        private void checkEditTiskFV_CheckedChanged(object sender, EventArgs e)
        {
            if (checkEditTiskFV.Checked)
            {
                this.comboBoxEditReportFV.ReadOnly = false;
                this.spinEditTiskFVpocet.ReadOnly = false;
                if (Convert.ToInt32(this.spinEditTiskFVpocet.EditValue) == 0)
                {
                    if (nastaveniDialogu?.PocetKopiiFV is int def)
                    {
                        this.spinEditTiskFVpocet.EditValue = def;
                    }
                    else
                    {
                        this.spinEditTiskFVpocet.EditValue = 1;
                    }
                }
            }
            else
            {
                this.comboBoxEditReportFV.ReadOnly = true;
                this.spinEditTiskFVpocet.ReadOnly = true;
            }
        }

        private void updateenabled()
        {
        }

        /// <summary>
        /// Checking the deposit return applies the template's show and print defaults for a cash
        /// deposit and clears both for a card deposit. Without a template, nothing changes.
        /// Unchecking clears both.
        /// </summary>
        private void checkEditvratitjistinu_CheckedChanged(object sender, EventArgs e)
        {
            if (this.Zapujcka is Zapujcka zapujcka)
            {
                if (checkEditvratitjistinu.Checked)
                {
                    if (zapujcka.Sablona is SablonaZapujcka sablona)
                    {
                        if (!zapujcka.JePlatbaJistinyKartou)
                        {
                            if (sablona.ZobrazitPokladníDokladVratkaJistiny && this.checkEditTiskVratky.Enabled)
                            {
                                this.checkEditZobrazitPokladniDoklad.Checked = true;
                            }
                            if (sablona.VytisknoutPokladníDokladVratkaJistiny && this.checkEditZobrazitPokladniDoklad.Enabled)
                            {
                                this.checkEditTiskVratky.Checked = true;
                            }
                        }
                        else
                        {
                            this.checkEditZobrazitPokladniDoklad.Checked = false;
                            this.checkEditTiskVratky.Checked = false;
                        }
                    }
                }
                else
                {
                    this.checkEditZobrazitPokladniDoklad.Checked = false;
                    this.checkEditTiskVratky.Checked = false;
                }
            }
        }

        /// <summary>
        /// Opens the existing delivery document from the link in the Vybavit caption.
        /// </summary>
        private void checkEditVybavit_Properties_HyperlinkClick(object sender, HyperlinkClickEventArgs e)
        {
            if (this.Dodak != null)
            {
                ChovaniAplikace.ZobrazData(typeof(DodaciList), this.Dodak.Oid);
            }
        }

        /// <summary>
        /// Opens the existing deposit-return cash document from the link in the return caption.
        /// </summary>
        private void checkEditvratitjistinu_Properties_HyperlinkClick(object sender, HyperlinkClickEventArgs e)
        {
            if (this.JistinaVratka != null)
            {
                ChovaniAplikace.ZobrazData(typeof(PokladniDoklad), this.JistinaVratka.Oid);
            }
        }

        /// <summary>
        /// Invoicing on enables invoice printing with the dialog default, or else true. Invoicing
        /// off disables and clears it, which in turn locks the invoice report and copy count.
        /// </summary>
        private void checkEditFakturovat_CheckedChanged(object sender, EventArgs e)
        {
            if (checkEditFakturovat.Checked == true)
            {
                this.checkEditTiskFV.Enabled = true;
                if (nastaveniDialogu?.DefaultTiskFV is bool def)
                {
                    this.checkEditTiskFV.Checked = def;
                }
                else
                {
                    this.checkEditTiskFV.Checked = true;
                }
            }
            else
            {
                this.checkEditTiskFV.Enabled = false;
                this.checkEditTiskFV.Checked = false;
            }
        }

        /// <summary>
        /// Maps the chosen caption back to a settlement type, with unknown text giving Neurčeno. It
        /// does not recompute the amounts itself, so nastavCastky must be called afterwards for the
        /// change to show.
        /// </summary>
        private void comboBoxEditTypVyuctovani_SelectedIndexChanged(object sender, EventArgs e)
        {
            var textBoxValueTyp = this.comboBoxEditTypVyuctovani.EditValue.ToString() ?? "";
            var typVusuctovani = TypVyuctovaniZapujckyEnum.Neurčeno;
            if (textBoxValueTyp == "Konečné vyúčtování")
            {
                typVusuctovani = TypVyuctovaniZapujckyEnum.Konečné;
            }
            else if (textBoxValueTyp == "Průběžné vyúčtování zápůjček")
            {
                typVusuctovani = TypVyuctovaniZapujckyEnum.Průběžné;
            }
            else if (textBoxValueTyp == "Vyúčtování prodejů")
            {
                typVusuctovani = TypVyuctovaniZapujckyEnum.Prodej;
            }

            this.typVyuctovani = typVusuctovani;
        }
    }
}
