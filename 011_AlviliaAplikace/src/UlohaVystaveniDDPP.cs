/*
 * Lets the user pick issued advance invoices that have been paid, review them in a grid, and turn
 * the chosen ones into tax documents for the received payment. The task class only creates the
 * form. The form builds its controls in Init, and ButtonVybrat_Clicked must run first to fill
 * VybraneZV and bind it to the grid before ButtonVystavit_Clicked is enabled. Each grid row is a
 * CursorVyberDDPP wrapping one ZalohaVystavena, with Nelze blocking rows whose amounts do not
 * match. Issuing marks each chosen advance as a tax document and saves it, then optionally emails
 * and prints the saved ones and shows a log of failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using static Torravio.Framework.SupervisorCore;
using System.ComponentModel;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Vystavit DDPP k přijatům zálohám
    /// </summary>
    public class UlohaVystaveniDDPP : Uloha
    {
        public UlohaVystaveniDDPP() : base()
        {
            Caption = "Vystavení daňových dokladů k platbě";
        }

        /// <summary>
        /// Called by the task base to build its form; each call returns a new form instance.
        /// </summary>
        protected override object GetFormInternal()
        {
            return new FormUlohaVystaveniDDPP();
        }
    }

    public class FormUlohaVystaveniDDPP : FormKlasik
    {
        AXCheckBoxControl checkboxPodleKnihy;

        AXLabelControl labelPodleKnihy;

        AXCheckBoxControl checkboxOdeslatEmail;

        public FormUlohaVystaveniDDPP(AXFormTask task = null) : base(task)
        {

        }

        AXCheckBoxControl checkboxTiskFV;

        AXSpinControl spinPocetVytiskuFV;

        /// <summary>
        /// Oids of advances marked in the advances book; read only when checkboxPodleKnihy is
        /// checked, to narrow the selection query, and counted in NastavitPodleKnihy.
        /// </summary>
        [Parameter]
        public IEnumerable<object> OidZV { get; internal set; }

        protected override void Init()
        {

            base.Init();

            // Starts disabled and unchecked, and only NastavitPodleKnihy enables it, so the book
            // filter applies only once that method has run with OidZV set.
            checkboxPodleKnihy = new AXCheckBoxControl(this, "checkboxPodleKnihy");
            this.checkboxPodleKnihy.Caption = "Označené z knihy záloh";
            this.checkboxPodleKnihy.Checked = false;
            this.checkboxPodleKnihy.DataChanged += CheckboxPodleKnihy_DataChanged; ;
            this.checkboxPodleKnihy.Enabled = false;
            this.Add(checkboxPodleKnihy);

            labelPodleKnihy = new AXLabelControl(this, "labelPodleKnihy");
            this.labelPodleKnihy.Caption = "";
            this.Add(labelPodleKnihy);

            ButtonVybrat = new AXButtonDataField(this);
            this.ButtonVybrat.Name = "ButtonVybrat";
            this.ButtonVybrat.Caption = "Vybrat zálohy pro DDPP";
            this.ButtonVybrat.Clicked += ButtonVybrat_Clicked;
            this.Add(this.ButtonVybrat);

            this.checkboxTiskFV = new AXCheckBoxControl(this, "checkboxTiskFV");
            this.checkboxTiskFV.Caption = "Vytisknout doklady";
            this.checkboxTiskFV.AlwaysEditable = true;
            this.checkboxTiskFV.Checked = false;
            this.checkboxTiskFV.DataChanged += CheckboxTiskFV_DataChanged;
            this.Add(checkboxTiskFV);

            // The copy count starts at 0 and disabled; CheckboxTiskFV_DataChanged raises it to 1
            // and enables it when printing is ticked.
            this.spinPocetVytiskuFV = new AXSpinControl(this, "spinPocetVytiskuFV");
            this.spinPocetVytiskuFV.Caption = "Počet výtisků";
            this.spinPocetVytiskuFV.Mask = "n0";
            this.spinPocetVytiskuFV.AlwaysEditable = true;
            this.spinPocetVytiskuFV.Data = 0;
            this.spinPocetVytiskuFV.Enabled = false;
            this.Add(spinPocetVytiskuFV);

            // Issuing stays disabled until a selection has produced at least one row.
            ButtonVystavit = new AXButtonDataField(this);
            this.ButtonVystavit.Name = "ButtonZapsat";
            this.ButtonVystavit.Caption = "Vystavit DDPP";
            this.ButtonVystavit.Clicked += ButtonVystavit_Clicked;
            this.ButtonVystavit.Enabled = false;
            this.Add(this.ButtonVystavit);

            MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol");
            this.MemoDataFieldProtokol.Caption = "Protokol";
            this.Add(MemoDataFieldProtokol);

            // Created once here and reused: ButtonVybrat_Clicked clears and refills this same
            // collection rather than replacing it.
            VybraneZV = new UpdatabelCollection<CursorVyberDDPP>();

            this.Tabulka = new AXViewerControl(this, "tabulka");
            this.Tabulka.Enabled = false;
            this.Add(this.Tabulka);

            ButtonOznacitVse = new AXButtonDataField(this);
            this.ButtonOznacitVse.Name = "ButtonOznacitVse";
            this.ButtonOznacitVse.Caption = "Označit všechny ZV";
            this.Add(ButtonOznacitVse);

            this.ButtonOznacitVse.Clicked += ButtonOznacitVse_Clicked;

            base.Init();

            ButtonOznacitNic = new AXButtonDataField(this);
            this.ButtonOznacitNic.Name = "ButtonOznacitNic";
            this.ButtonOznacitNic.Caption = "Zrušit označení ZV";
            this.Add(ButtonOznacitNic);

            this.ButtonOznacitNic.Clicked += ButtonOznacitNic_Clicked;

            checkboxOdeslatEmail = new AXCheckBoxControl(this, "checkboxOdeslatEmail");
            this.checkboxOdeslatEmail.Caption = "Odeslat DDPP emailem";
            checkboxOdeslatEmail.AlwaysEditable = true;
            this.checkboxOdeslatEmail.Checked = false;
            this.Add(checkboxOdeslatEmail);

        }

        /// <summary>
        /// Reacts only to ticking: if the count is still 0 it enables the spin and sets 1, so
        /// ticking printing does not leave the count at zero. A count the user already changed is
        /// kept, and unticking leaves the spin as it is.
        /// </summary>
        private void CheckboxTiskFV_DataChanged(object sender, EventArgs e)
        {
            if (this.checkboxTiskFV.Checked)
            {
                if (this.spinPocetVytiskuFV.Data is int p)
                {
                    if (p == 0)
                    {
                        this.spinPocetVytiskuFV.Enabled = true;
                        this.spinPocetVytiskuFV.Data = 1;
                    }
                }
            }
        }

        private void CheckboxPodleKnihy_DataChanged(object sender, EventArgs e)
        {
        }



        /// <summary>
        /// Clears the mark on every row, blocked ones included, then calls Update once for the
        /// whole collection; does nothing before a selection has bound the collection to the grid.
        /// </summary>
        private void ButtonOznacitNic_Clicked(object sender, EventArgs e)
        {
            if (this.Tabulka?.Data is UpdatabelCollection<CursorVyberDDPP> Data)
            {
                foreach (CursorVyberDDPP vyberDDPP in Data)
                {
                    vyberDDPP.VystavitDDPP = false;
                }
                Data.Update();
            }
        }

        /// <summary>
        /// Marks only rows with Nelze false, so blocked rows stay unmarked; like the clearing
        /// handler it does nothing until the grid holds the collection.
        /// </summary>
        private void ButtonOznacitVse_Clicked(object sender, EventArgs e)
        {
            if (this.Tabulka?.Data is UpdatabelCollection<CursorVyberDDPP> Data)
            {
                foreach (CursorVyberDDPP vyberDDPP in Data.Where(x => x.Nelze == false))
                {
                    vyberDDPP.VystavitDDPP = true;
                }
                Data.Update();
            }
        }

        AXButtonDataField ButtonVybrat;

        AXButtonDataField ButtonVystavit;

        AXMemoDataField MemoDataFieldProtokol;

        AXViewerControl Tabulka;

        public bool dleVyberuzKnihy;

        public UpdatabelCollection<CursorVyberDDPP> VybraneZV;

        public bool jenZapujckyStrediskaUzivatele = true;

        AXButtonDataField ButtonOznacitVse;
        AXButtonDataField ButtonOznacitNic;

        private void ButtonVybrat_Clicked(object sender, EventArgs e)
        {
            try
            {
                Supervisor.ShowWaitWindow("Vybírají se zálohy");
                // Candidates are advances not yet tax documents, with nothing deducted, whose
                // saldo item carries a payment date.
                var filter = DatovyProstor.Query<ZalohaVystavena>().Where(p => p.JeDanovyDoklad == false && p.JizOdecteno == 0M && p.PolozkaSalda != null && p.PolozkaSalda.DatumUhrady != null);
                if (this.checkboxPodleKnihy != null)
                {
                    if (this.checkboxPodleKnihy.Checked)
                    {
                        // With the book option on, only advances whose Oid is in OidZV remain.
                        filter = filter.Where(x => this.OidZV.Contains(x.Oid));
                    }
                }
                // Disabled before the query runs so a second click cannot start another selection;
                // the catch block re-enables it on failure.
                this.ButtonVybrat.Enabled = false;

                var pom = DataSpace.Session;
                this.VybraneZV.Clear();
                foreach (ZalohaVystavena zv in filter.ToList())
                {
                    var vybral = new CursorVyberDDPP();
                    vybral.ZV = zv;
                    vybral.Predpis = zv.Castka;
                    vybral.Uhrazeno = zv.CastkaUhrazeno;
                    vybral.DatumUhrady = zv.PolozkaSalda.DatumUhrady;
                    string napis = "";
                    vybral.Nelze = false;
                    // A partial payment blocks the row. For example, Castka 1000 with
                    // CastkaUhrazeno 600 sets Nelze, notes the mismatch and leaves VystavitDDPP
                    // false.
                    if (zv.Castka != zv.CastkaUhrazeno)
                    {
                        napis += $"Nesoulad částek ";
                        vybral.Nelze = true;
                    }
                    if (zv.JizOdecteno != 0M)
                    {
                        napis += $"Již uplatněn odpočet ";
                        vybral.Nelze = true;
                    }
                    // Nelze is set before VystavitDDPP is assigned because the setter refuses to
                    // store true on a blocked row.
                    if (vybral.Nelze)
                    {
                        vybral.Poznamka = napis;
                        vybral.VystavitDDPP = false;
                    }
                    else
                    {
                        vybral.VystavitDDPP = true;
                    }


                    // The advance's own recipient is preferred; the order's recipient is used only
                    // when that is blank and an order exists.
                    vybral.Email = zv.DejPrijemceEmailu();
                    if (string.IsNullOrWhiteSpace(vybral.Email) && zv.Objednavka != null)
                    {
                        vybral.Email = zv.Objednavka.DejPrijemceEmailu();
                    }

                    this.VybraneZV.Add(vybral);
                }

                this.Tabulka.Data = this.VybraneZV;
                // With rows found, selecting is locked and issuing opened; with none, selecting
                // stays available so the user can try again.
                if (this.VybraneZV.Count > 0)
                {
                    this.ButtonVybrat.Enabled = false;
                    this.ButtonVystavit.Enabled = true;
                    this.Tabulka.Enabled = true;
                }
                else
                {
                    this.ButtonVybrat.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                this.ButtonVybrat.Enabled = true;
                ex.ShowException();
            }
            finally
            {
                Supervisor.HideWaitForm();
            }
        }

        /// <summary>
        /// Issues tax documents for rows marked VystavitDDPP, counting successes in pocet and
        /// collecting failure text in log for the final message.
        /// </summary>
        private void ButtonVystavit_Clicked(object sender, EventArgs e)
        {
            string log = "";
            int pocet = 0;
            int pocetvystavit = this.VybraneZV.Where(x => x.VystavitDDPP).Count();

            if (pocetvystavit == 0)
            {
                Supervisor.ShowDialogMessage("Žádná záloha k vystavení daňového dokladu");
                return;
            }


            if (Supervisor.ShowDialogMessage($"Vystavit DDPP k {pocetvystavit} záloham?", "Potvrzení", AXDialogButtons.OKCancel) == AXDialogResultEnum.OK)
            {

                // Each advance is reloaded by Oid into this separate DatovyProstor, so all changes
                // here are saved through dp.
                using (DatovyProstor dp = new DatovyProstor<ZalohaVystavena>())
                {
                    var vytvorene = new List<ZalohaVystavena>();

                    foreach (CursorVyberDDPP vyberDDPP in this.VybraneZV.Where(x => x.VystavitDDPP))
                    {
                        var dddoklad = dp.Query<ZalohaVystavena>().FirstOrDefault(x => x.Oid == vyberDDPP.ZV.Oid);
                        // A non-blank row email is written to the advance as its contact email
                        // before saving; a blank one leaves the stored contact untouched.
                        if (!String.IsNullOrWhiteSpace(vyberDDPP.Email))
                        {
                            dddoklad.ProvozovnaKontaktniEmail = vyberDDPP.Email;
                        }
                        dddoklad.JeDanovyDoklad = true;
                        // Saved one document at a time, so a failure is logged with dp's exception
                        // message while the others still go through. Only saved advances enter
                        // vytvorene and are later emailed or printed.
                        if (dp.Ulozit())
                        {
                            vytvorene.Add(dddoklad);
                            pocet++;
                        }
                        else
                        {
                            log += $"Chyba při vytvoření DDPP k záloze {dddoklad.ThisString} :{Environment.NewLine}  {dp.Exception?.Message}{Environment.NewLine}";
                        }
                        dp.Prerusit();
                    }

                    if (this.checkboxOdeslatEmail.Checked)
                    {
                        foreach (ZalohaVystavena vytv in vytvorene)
                        {
                            // Advances without a recipient are logged instead of sent.
                            if (String.IsNullOrWhiteSpace(vytv.DejPrijemceEmailu()) == false)
                            {
                                bool ok = false;
                                try
                                {
                                    if (vytv != null)
                                    {
                                        if (string.IsNullOrWhiteSpace(vytv?.DejPrijemceEmailu()) == false)
                                        {
                                            AplikaceHelper.OdesliJakoPdfPresSMTP(vytv);
                                            ok = true;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    log += $"Chyba při odeslání emailu s DDPP k záloze {vytv.ThisString} :{Environment.NewLine}  {ex.Message}{Environment.NewLine}";
                                }

                                // The send date is set only after OdesliJakoPdfPresSMTP returned
                                // without throwing; the single dp.Ulozit after the loop is what
                                // saves these dates.
                                if (ok) vytv.DatumOdeslaniEmailem = DateTime.Now;
                            }
                            else
                            {
                                log += $"Nelze odeslat, chybí email adresa u zálohy {vytv.ThisString}{Environment.NewLine}";
                            }
                        }
                        dp.Ulozit();
                    }

                    if (this.checkboxTiskFV?.Checked ?? false)
                    {
                        foreach (ZalohaVystavena vytv in vytvorene)
                        {
                            // Copies default to 1 when the spin does not hold an int; a count of 0
                            // or less skips printing for that advance.
                            int pocType = 1;
                            if (this.spinPocetVytiskuFV.Data is int p)
                            {
                                pocType = p;
                            }

                            if (pocType > 0)
                            {
                                vytv?.Vytisknout(pocType);
                            }
                        }
                    }
                }

                // Resets the buttons so the next step is a new selection.
                this.ButtonVystavit.Enabled = false;
                this.ButtonVybrat.Enabled = true;

                this.Tabulka.Grid?.RefreshData();

                // Any log text is followed by a line break and the count; with no errors and 3
                // saved this shows just "Vystaveno 3 DDPP".
                Supervisor.ShowDialogMessage($"{log}{(String.IsNullOrWhiteSpace(log) ? null : Environment.NewLine)}Vystaveno {pocet} DDPP");

                Supervisor.HideWaitForm();
            }
        }

        /// <summary>
        /// Public entry that switches the selection to the book's marked advances and shows their
        /// count in both captions; if OidZV is null, the count in the captions comes out empty.
        /// </summary>
        public void NastavitPodleKnihy()
        {
            this.checkboxPodleKnihy.Enabled = true;
            this.checkboxPodleKnihy.Checked = true;
            this.checkboxPodleKnihy.Caption = string.Format("Označené z knihy zál. faktur ({0})", this.OidZV?.Count());
            this.labelPodleKnihy.Caption = string.Format("Označené z knihy zál. faktur ({0})", this.OidZV?.Count());
        }

        public override string GetCaption()
        {
            return "Daňové doklady k přijaté platbě";
        }
    }

    /// <summary>
    /// Grid row for one advance: amounts, payment date and email copied at selection time, the
    /// issue mark, and Nelze with its reason in Poznamka.
    /// </summary>
    public class CursorVyberDDPP : INotifyPropertyChanged
    {
        private bool vystavitDDPP;

        public ZalohaVystavena ZV { get; set; }

        public bool VystavitDDPP
        {
            get { return vystavitDDPP; }
            // Setting true on a blocked row stores nothing: the nested call finds the field
            // already false and returns. PropertyChanged still fires, so the grid shows the box
            // unticked again.
            set
            {
                if (vystavitDDPP == value) return;
                if (this.Nelze == true)
                {
                    this.VystavitDDPP = false;
                }
                else
                {
                    vystavitDDPP = value;
                }
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VystavitDDPP"));
            }
        }

        public Decimal Predpis { get; set; }

        public Decimal Uhrazeno { get; set; }

        public string Email { get; set; }

        public DateTime? DatumUhrady { get; set; }

        /// <summary>
        /// Must be set before VystavitDDPP because the setter consults it; changing it afterwards
        /// neither clears an existing mark nor raises PropertyChanged.
        /// </summary>
        public bool Nelze { get; set; }

        public string Poznamka { get; set; }





        public event PropertyChangedEventHandler PropertyChanged;
    }
}
