/*
 * Runs bulk invoicing of delivery notes (DL) from a form built on the DodaciList report base. Init
 * registers the report conditions and the controls. ButtonVybrat_Clicked turns the filtered query
 * into VyberDLHromadnaFakturace rows in DLkFakturaci, which the grid shows and the mark-all and
 * unmark-all buttons edit. ButtonVystavit_Clicked then invoices the marked rows and can email and
 * print the invoices. The invoicing button is enabled only after a selection returns rows, so
 * selection has to come first. A caller can set OidDL and then call NastavitPodleKnihy to limit
 * the selection to notes marked in the book.
 */
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// The selection starts from DejQuery of the base form. This class then narrows the query to
    /// notes with no invoice and builds one row for each note.
    /// </summary>
    public class FormHromadnaFakturaceDL : FormSestavaTyp2<DodaciList>
    {
        #region ==================== Komponenty ====================

        /// <summary>
        /// Its CustomCriteria handler replaces the plain equality test, so the condition also
        /// matches notes whose subject has the chosen subject as its legal subject.
        /// </summary>
        private PodminkaSestavy<Subjekt> podminkaNaSubjekt;
        private PodminkaSestavy<Subjekt> podminkaNaRefakturacniSubjekt;
        private PodminkaSestavy<DateTime> podminkaNaDatum;
        private PodminkaSestavy<DateTime> podminkaNaDatumDo;
        private PodminkaSestavy<string> podminkaNaFaturacniSkupinu;
        /// <summary>
        /// Starts unchecked and disabled. Only NastavitPodleKnihy enables it, which makes OidDL the
        /// limit on the selection.
        /// </summary>
        private AXCheckBoxControl checkboxPodleKnihy;
        private AXCheckBoxControl checkboxJenDorucene;
        private AXCheckBoxControl checkboxOdeslatEmail;
        private AXCheckBoxControl checkboxTiskFV;
        private AXSpinControl spinPocetVytiskuFV;
        private AXButtonDataField ButtonVybrat;
        private AXButtonDataField ButtonVystavit;
        private AXDateTimeDataField dateEditDatVyst;
        private AXMemoDataField MemoDataFieldProtokol;
        private AXTextDataField TxtBoxPocetVybranych;
        private AXViewerControl Tabulka;
        private AXButtonDataField ButtonOznacitVse;
        private AXButtonDataField ButtonOznacitNic;
        private AXLabelControl labelPodleKnihy;

        #endregion
        #region ==================== Properties ====================

        /// <summary>
        /// Shared by selection, grid, mark buttons and invoicing. It is cleared and refilled on
        /// each selection, and the invoice number, invoice Oid or error note is written back into
        /// its rows.
        /// </summary>
        public UpdatabelCollection<VyberDLHromadnaFakturace> DLkFakturaci;

        /// <summary>
        /// Used only while checkboxPodleKnihy is checked, as the set of note Oids that the
        /// selection may return.
        /// </summary>
        [Parameter]
        public IEnumerable<object> OidDL { get; internal set; }

        public bool dleVyberuzKnihy;

        public bool jenZapujckyStrediskaUzivatele = true;

        /// <summary>
        /// Only its count is read, once in Init. Because the list is still empty then, the count
        /// box starts at 0.
        /// </summary>
        private List<Tuple<int, string, DateTime>> KliceZapujcek = new List<Tuple<int, string, DateTime>>();

        #endregion

        public FormHromadnaFakturaceDL(AXFormTask task = null) : base(task)
        {

        }

        /// <summary>
        /// Adds the conditions first and then the controls, wiring each button and checkbox to its
        /// handler.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            // Each condition gets a key ("datum", "Subjekt" …), a property path, a caption and the
            // Where variant. PodminkaNaSubjekt_CustomCriteria looks conditions up by these keys.
            podminkaNaDatum = Podminky.PridejPodminku<DateTime>("datum", "Datum", "Datum vystavení DL", VariantaPodminkySestavyEnum.Where);
            podminkaNaDatumDo = Podminky.PridejPodminku<DateTime>("datumdo", "DatumDo", "Datum dodání", VariantaPodminkySestavyEnum.Where);
            podminkaNaSubjekt = Podminky.PridejPodminku<Subjekt>("Subjekt", "Subjekt", "Odběratel", VariantaPodminkySestavyEnum.Where);
            // The handler sets e.Criteria itself, so the subject condition matches by Subjekt or
            // by Subjekt.PravniSubjekt rather than by the plain path.
            podminkaNaSubjekt.CustomCriteria += PodminkaNaSubjekt_CustomCriteria;
            // Filters on the refakturation subject of the note subject's company, not on the note
            // subject itself.
            podminkaNaRefakturacniSubjekt = Podminky.PridejPodminku<Subjekt>("podminkaNaRefakturacniSubjekt", "Subjekt.Firma.FakturovatNaSubjekt", "Refakturace na", VariantaPodminkySestavyEnum.Where);
            podminkaNaFaturacniSkupinu = Podminky.PridejPodminku<string>("FakturacniSkupina", "Subjekt.Firma.FakturacniSkupina", "Fakturační skupina", VariantaPodminkySestavyEnum.Where);
            // Stays disabled until NastavitPodleKnihy, so a user can't restrict to the book's list
            // while OidDL has not been set.
            checkboxPodleKnihy = new AXCheckBoxControl(this, "checkboxPodleKnihy")
            {
                Caption = "Označené z knihy DL",
                Checked = false,
                Enabled = false
            };
            // When checked, the handler deselects and disables the date and subject conditions.
            checkboxPodleKnihy.DataChanged += CheckboxPodleKnihy_DataChanged;
            Add(checkboxPodleKnihy);
            checkboxJenDorucene = new AXCheckBoxControl(this, "checkboxJenDorucene")
            {
                Caption = "Jen doručené",
                Checked = false,
                Enabled = true
            };
            Add(checkboxJenDorucene);
            labelPodleKnihy = new AXLabelControl(this, "labelPodleKnihy");
            labelPodleKnihy.Caption = "";
            Add(labelPodleKnihy);
            // Defaults to today. NastavitPodleKnihy(true) clears it, and ButtonVystavit_Clicked
            // refuses to run while it holds no DateTime.
            dateEditDatVyst = new AXDateTimeDataField(this, "dateEditDatVyst")
            {
                Caption = "Datum vystavení",
                Data = DateTime.Today.Date,
                Enabled = true
            };
            Add(dateEditDatVyst);
            ButtonVybrat = new AXButtonDataField(this) { Name = "ButtonVybrat" };
            ButtonVybrat.Caption = "Vybrat DL k fakturaci";
            ButtonVybrat.Clicked += ButtonVybrat_Clicked;
            Add(ButtonVybrat);
            TxtBoxPocetVybranych = new AXTextDataField(this, "TxtBoxPocetVybranych")
            { Data = KliceZapujcek.Count() };
            TxtBoxPocetVybranych.Caption = "Počet vybraných DL";
            Add(TxtBoxPocetVybranych);
            checkboxTiskFV = new AXCheckBoxControl(this, "checkboxTiskFV");
            checkboxTiskFV.Caption = "Vytisknout FV";
            checkboxTiskFV.AlwaysEditable = true;
            checkboxTiskFV.Checked = false;
            Add(checkboxTiskFV);
            spinPocetVytiskuFV = new AXSpinControl(this, "spinPocetVytiskuFV")
            {
                Caption = "Počet výtisků",
                Mask = "n0",
                AlwaysEditable = true,
                Data = 1
            };
            Add(spinPocetVytiskuFV);
            // Starts disabled. ButtonVybrat_Clicked enables it only when the selection has
            // produced at least one row.
            ButtonVystavit = new AXButtonDataField(this) { Name = "ButtonZapsat" };
            ButtonVystavit.Caption = "Fakturovat";
            ButtonVystavit.Clicked += ButtonVystavit_Clicked;
            ButtonVystavit.Enabled = false;
            Add(ButtonVystavit);
            MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol");
            MemoDataFieldProtokol.Caption = "Protokol";
            Add(MemoDataFieldProtokol);
            // Created empty here. It becomes the grid's Data only at the end of a selection, so
            // before that the mark buttons find no collection and do nothing.
            DLkFakturaci = new UpdatabelCollection<VyberDLHromadnaFakturace>();
            Tabulka = new AXViewerControl(this, "tabulka");
            // Kept disabled until a selection has rows, so rows can't be marked before there is
            // anything to invoice.
            Tabulka.Enabled = false;
            Add(Tabulka);
            ButtonOznacitVse = new AXButtonDataField(this) { Name = "ButtonOznacitVse" };
            ButtonOznacitVse.Caption = "Označit všechny DL";
            Add(ButtonOznacitVse);
            ButtonOznacitVse.Clicked += ButtonOznacitVse_Clicked;

            base.Init();

            ButtonOznacitNic = new AXButtonDataField(this) { Name = "ButtonOznacitNic" };
            ButtonOznacitNic.Caption = "Zrušit označení DL";
            Add(ButtonOznacitNic);
            ButtonOznacitNic.Clicked += ButtonOznacitNic_Clicked;
            // Read after the invoices are created: when checked, each new invoice is sent through
            // the "odeslidoc" action.
            checkboxOdeslatEmail = new AXCheckBoxControl(this, "checkboxOdeslatEmail");
            checkboxOdeslatEmail.Caption = "Odeslat FV emailem";
            checkboxOdeslatEmail.AlwaysEditable = true;
            checkboxOdeslatEmail.Checked = false;
            Add(checkboxOdeslatEmail);
        }
        #region ==================== Událost kliknutí na tlačítko ====================

        /// <summary>
        /// Makes one invoice for each SkupinaFakturace key among the marked rows that have no
        /// invoice yet. The series comes from the template of the group's first note. All the notes
        /// of the group are loaded into one DatovyProstor, and the invoice number or error text is
        /// written back into each row. After a confirmation, the invoices are emailed and printed
        /// when the checkboxes ask for it, and a summary of the protocol lines and the count is
        /// shown at the end.
        /// </summary>
        private async void ButtonVystavitxxx_Clicked(object sender, EventArgs e)
        {
            try
            {
                string protokol = "";
                int pocetVystavenych = 0;
                int pocetDL = DLkFakturaci.Count;

                // The query is lazy, so both Count and foreach run it. Rows already holding an
                // invoice number are left out, which means a note is not invoiced twice from this
                // list.
                var skupinyFakturace = this.DLkFakturaci
                    .Where(x => x.Fakturovat && string.IsNullOrWhiteSpace(x.Faktura))
                    .GroupBy(item => item.SkupinaFakturace)
                    .Select(group => new
                    {
                        Skupina = group.Key,
                        Items = group.ToList()
                    });

                // One invoice per group. For example, five marked rows with keys F12, F12, S7, D30
                // and D31 give 4 invoices.
                int pocetFaktur = skupinyFakturace.Count();

                // Any answer other than Yes ends the method before anything is created.
                if (SupervisorCore.ShowDialogMessage($"{pocetFaktur} faktur z {pocetDL} DL{Environment.NewLine}Vystavit?", "Potvrzení fakturace", SupervisorCore.AXDialogButtons.YesNo) != SupervisorCore.AXDialogResultEnum.Yes)
                {
                    return;
                }

                using (DatovyProstor space = new DatovyProstor<FakturaVystavena>())
                {
                    // The DataInfo of FakturaVystavena is used below to accept only series whose
                    // document type is the issued invoice.
                    DataInfo datainfoFV = SupervisorKlasikCore.DejDataInfo(typeof(FakturaVystavena), space.Session);
                    List<FakturaVystavena> vystaveneFaktury = new List<FakturaVystavena>();

                    foreach (var skupina in skupinyFakturace)
                    {
                        List<DodaciList> dodaciListy = new List<DodaciList>();
                        foreach (VyberDLHromadnaFakturace vyber in skupina.Items)
                        {
                            // Each note is loaded again by Oid into this space's session, so the
                            // invoice and its notes are saved by the same space.
                            dodaciListy.Add(space.Session.GetObjectByKey<DodaciList>(vyber.DL.Oid));
                        }

                        string cisloFaktury = null;
                        string chyba = null;
                        // GroupBy yields no empty groups, so index 0 exists. The first note's
                        // template and date decide the series for the whole group.
                        DodaciList DL2 = dodaciListy[0];
                        // When the first note has no SablonaDodaciList template, no invoice is
                        // made, and the rows get a null Poznamka because chyba stays null.
                        if (DL2 != null && DL2.Sablona is SablonaDodaciList sdl)
                        {
                            SupervisorCore.ShowWaitWindow($"Probíha fakturace {pocetVystavenych}/{pocetFaktur}");
                            RadaDokladu rada = sdl.RadaFakturHodnota;
                            // When the template holds only a series code, the series is searched
                            // for in the accounting year whose range contains the note date, with
                            // the FV document type and the same code.
                            if (rada == null && !string.IsNullOrWhiteSpace(sdl.KodRadyFakturHodnota))
                            {
                                int? rokOid = space.Session.Query<UcetniRok>()
                                    .Where(x => x.DatumOd.Date <= DL2.Datum.Date && x.DatumDo.Date >= DL2.Datum.Date)
                                    .FirstOrDefault()?.Oid;
                                rada = space.Session.Query<RadaDokladu>()
                                    .Where(x => x.TypDokladu != null && x.TypDokladu == datainfoFV && x.UcetniRok.Oid == rokOid && x.Rada == sdl.KodRadyFakturHodnota)
                                    .FirstOrDefault();
                            }
                            // Without a series the group is reported and its rows get the error
                            // note, while the other groups go on.
                            if (rada == null)
                            {
                                protokol += $"DL {DL2.ThisString} - nelze stnovit řadu FV{Environment.NewLine}";
                                chyba = "Nelze stanovit řadu FV";
                            }
                            else if (Doklad.Poridit(rada, null) is FakturaVystavena faktura)
                            {
                                // The chosen issue date overrides the acquisition date of the new
                                // invoice only when the field holds a DateTime.
                                if (dateEditDatVyst.Data is DateTime datumVystaveni)
                                {
                                    faktura.DatumPorizeni = datumVystaveni;
                                }
                                string protokolPohybu = "";
                                faktura.NactiPohybyZDodacichListu(dodaciListy, ref protokolPohybu);
                                // Counting and the number write-back happen only after a
                                // successful save. On failure the space exception message goes
                                // into the protocol and into the row note.
                                if (space.Save(true))
                                {
                                    cisloFaktury = faktura.ThisString;
                                    vystaveneFaktury.Add(faktura);
                                    pocetVystavenych++;
                                }
                                else
                                {
                                    protokol += string.Format("    FV nejde uložit{0} {1}{0}", Environment.NewLine, space.Exception?.Message);
                                    chyba = $"Chyba při vytvoření FV: {space.Exception?.Message}";
                                }
                            }
                            else
                            {
                                protokol += $"    FV nejde pořídit (neočekávána chyba){Environment.NewLine}";
                                chyba = $"Chyba při vytvoření FV: {space.Exception?.Message}";
                                continue;
                            }
                        }

                        // Every row of the group gets either the invoice number or the error text.
                        foreach (VyberDLHromadnaFakturace vyber in skupina.Items)
                        {
                            if (!string.IsNullOrWhiteSpace(cisloFaktury))
                            {
                                vyber.Faktura = cisloFaktury;
                            }
                            else
                            {
                                vyber.Poznamka = chyba;
                            }
                        }
                    }

                    // Emails are sent only after all groups have been invoiced, and only for
                    // invoices that were saved.
                    if (checkboxOdeslatEmail.Checked)
                    {
                        object res = null;
                        foreach (var doklad in vystaveneFaktury)
                        {
                            // A positive int result from the previous send stops the loop to ask
                            // whether to go on. A No answer ends sending, and the invoices already
                            // stamped are still saved below.
                            if (res is int && (int)res > 0)
                            {
                                if (SupervisorCore.ShowDialogMessage("Pokračovat v odeslání dalších dokladů?", "Chyba", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Error) == SupervisorCore.AXDialogResultEnum.No)
                                {
                                    break;
                                }
                            }
                            // Sends the invoice with the report from AplikaceHelper.DejReport. A
                            // null result counts as sent and stamps DatumOdeslaniEmailem.
                            res = await (Task<object>)SupervisorCore.PlatformSuperVisor.RunAction("odeslidoc", new object[2] { doklad, AplikaceHelper.DejReport(doklad) });
                            if (res == null)
                            {
                                doklad.DatumOdeslaniEmailem = DateTime.Now;
                            }
                        }
                        // Saves the send stamps. If that fails, the exception is logged and
                        // rethrown, and the catch block shows it.
                        if (!space.Save(true))
                        {
                            SupervisorCore.LogException(space.Exception);
                            throw space.Exception;
                        }
                    }
                    if (checkboxTiskFV?.Checked == true)
                    {
                        foreach (var doklad in vystaveneFaktury)
                        {
                            doklad?.Vytisknout();
                        }
                    }
                }

                ((AXColumnsView)Tabulka.Grid)?.RefreshData();

                // The protocol comes first. The extra line break is added only when the protocol
                // is not empty, and the number of issued invoices follows.
                SupervisorCore.ShowDialogMessage(string.Format("{0}{1}Vystaveno {2} faktur", protokol, string.IsNullOrWhiteSpace(protokol) ? null : Environment.NewLine, pocetVystavenych), "");
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Invoices the marked rows through DodaciListValidace.FakturovatDL, one call for each
        /// invoice series code found among them. Each call is followed by optional emailing and
        /// printing of the invoices it produced. The invoices are found again through the
        /// OidFaktury written into the rows.
        /// </summary>
        private async void ButtonVystavit_Clicked(object sender, EventArgs e)
        {
            // Fails early without an issue date, which is the case after NastavitPodleKnihy(true)
            // until the user picks one.
            if (!(dateEditDatVyst.Data is DateTime))
            {
                SupervisorCore.ShowDialogMessage("Zadejte datum vystavení FV. Při fakturaci historických období zvolte datum odpovídající podkladu.", "");
                return;
            }
            try
            {
                    string protokolString = "";

                    // Validation and invoicing run over the form's DataSpace. The space opened
                    // below is used only to load the invoices again for email and print.
                    DodaciListValidace validace = new DodaciListValidace(DataSpace);

                    // Distinct series codes of the marked rows. For example, rows with codes A, A
                    // and B lead to two FakturovatDL calls, one for A and one for B. A row whose
                    // series could not be found carries an empty code and forms a group of its
                    // own.
                    List<string> skupinyFaktur = this.DLkFakturaci
                        .Where(x => x.Fakturovat)
                        .GroupBy(x => x.KodRadyFV)
                        .Select(g => g.Key)
                        .ToList();

                    var DLkToFaka = this.DLkFakturaci
                        .Where(x => x.Fakturovat)
                        .Select(x => x)
                        .ToList<DLkFakturaci>();

                    // The check at the top already guarantees a DateTime, so datum is set here.
                    DateTime? datum = null;

                    if (dateEditDatVyst.Data is DateTime dtm)
                    {
                        datum = dtm;
                    }

                    using (DatovyProstor space = new DatovyProstor<FakturaVystavena>())
                    {
                        foreach (var items in skupinyFaktur)
                        {
                            // FakturovatDL gets the marked rows of the current series code, and it
                            // writes the invoice Oids back into the rows. The invoice list below is
                            // read only after this call.
                            validace.FakturovatDL(DLkToFaka.Where(x => ((VyberDLHromadnaFakturace)x).KodRadyFV == items).ToList(), ref protokolString, false, items, datumVystaveni: datum);

                            // Several notes billed on one invoice share an OidFaktury, so grouping
                            // gives each invoice once. Rows without an invoice (OidFaktury 0) are
                            // left out.
                            var faktury = this.DLkFakturaci
                                .Where(x => x.OidFaktury > 0 && x.KodRadyFV == items)
                                .GroupBy(item => item.OidFaktury)
                                .Select(group => new
                                {
                                    FakturaOid = group.Key,
                                    Max = group.Max(y => y.Email)
                                });
                            if(checkboxOdeslatEmail.Checked)
                            {
                                object res = null;
                                foreach (var item in faktury)
                                {
                                    // The invoice is loaded by Oid into this space's session, so
                                    // the send stamp set below is saved by space.Save. Oids that
                                    // are not found are skipped.
                                    var doklad = space.Session.GetObjectByKey<FakturaVystavena>(item.FakturaOid);
                                    if (doklad != null)
                                    {
                                        // Same stop-and-ask rule as in the older handler: after a
                                        // positive int result the user decides whether to go on.
                                        if (res is int && (int)res > 0)
                                        {
                                            if (SupervisorCore.ShowDialogMessage("Pokračovat v odeslání dalších dokladů?", "Chyba", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Error) == SupervisorCore.AXDialogResultEnum.No)
                                            {
                                                break;
                                            }
                                        }
                                        res = await (Task<object>)SupervisorCore.PlatformSuperVisor.RunAction("odeslidoc", new object[2] { doklad, AplikaceHelper.DejReport(doklad) });
                                        if(res == null)
                                        {
                                            doklad.DatumOdeslaniEmailem = DateTime.Now;
                                        }
                                    }
                                }
                                // The save runs once for each series code, after that code's
                                // sends. If it fails, the exception is logged and rethrown to the
                                // catch block, which stops the remaining codes.
                                if(!space.Save(true))
                                {
                                    SupervisorCore.LogException(space.Exception);
                                    throw space.Exception;
                                }
                            }
                            // Prints the invoices of the current series code. Each one is loaded
                            // again by Oid, and null results are skipped.
                            if(checkboxTiskFV?.Checked==true)
                            {
                                foreach (var item in faktury)
                                {
                                    var doklad = space.Session.GetObjectByKey<FakturaVystavena>(item.FakturaOid);
                                    doklad?.Vytisknout();
                                }
                            }
                        }
                    }

                    ((AXColumnsView)Tabulka.Grid)?.RefreshData();

                    SupervisorCore.HideWaitForm();
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        #endregion
        #region ==================== Událost kliknutí na tlačítko ====================

        /// <summary>
        /// Builds the rows for invoicing. It filters the base query, gives each note a grouping
        /// key, a recipient email and an invoice series code, then binds the rows to the grid and
        /// enables the next steps. Any exception enables the button again so the selection can be
        /// repeated.
        /// </summary>
        private void ButtonVybrat_Clicked(object sender, EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow("Vybírají se DL");

                // Only notes of type Dodací_list that are not linked to an invoice yet, so a
                // repeated selection does not offer invoiced notes again.
                var pujcky = DejQuery().Where(p => p.Faktura == null && p.Typ == TypDodacihoListuEnum.Dodací_list);

                if (checkboxPodleKnihy != null && checkboxPodleKnihy.Checked == true)
                {
                    // Limits the result to the Oids handed over from the book, on top of the other
                    // conditions.
                    pujcky = pujcky.Where(x => OidDL.Contains(x.Oid));
                }

                if (checkboxJenDorucene != null && checkboxJenDorucene.Checked == true)
                {
                    // "Delivered" means the note has a shipment state whose StavTorravio is Doruceno.
                    // Notes with no shipment state are left out.
                    pujcky = pujcky.Where(x => x.StavPrepravyTorravio != null && x.StavPrepravyTorravio.StavTorravio == StavyDopravyTorravioEnum.Doručeno);
                }

                ((AXComponent)ButtonVybrat).Enabled = false;

                // Rows from a previous selection are dropped, so the grid always shows only the
                // latest result.
                DLkFakturaci.Clear();

                // Counter for the fallback B keys. It gives each note without any grouping rule a
                // key of its own (B1, B2, …) and so an invoice of its own.
                int temporaryOidGrouping = 0;
                // Sorts by the refakturation subject's text when one is set, otherwise by the
                // legal subject's text, and puts notes without a legal subject first with an empty
                // key. Rows of the same payer therefore sit next to each other.
                foreach (DodaciList DL in pujcky.OrderBy(x =>
                    x.Subjekt.PravniSubjekt != null && x.Subjekt.PravniSubjekt.FakturovatNaSubjekt != null
                        ? x.Subjekt.PravniSubjekt.FakturovatNaSubjekt.ThisString
                        : (x.Subjekt.PravniSubjekt != null ? x.Subjekt.PravniSubjekt.ThisString : "")))
                {
                    VyberDLHromadnaFakturace vyberDL = new VyberDLHromadnaFakturace();
                    vyberDL.DL = DL;
                    vyberDL.OidDL = DL.Oid;
                    vyberDL.Fakturovat = true;
                    vyberDL.Faktura = DL.Faktura?.ThisString;
                    // FA is the payer: the legal subject of the note's subject, or the legal
                    // subject of its FakturovatNaSubjekt when that is set. Its settings and email
                    // are used below.
                    Subjekt FA = DL.Subjekt?.PravniSubjekt;
                    if (FA != null && FA.FakturovatNaSubjekt != null)
                    {
                        FA = FA.FakturovatNaSubjekt.PravniSubjekt;
                    }
                    string skupinaFakt = null;
                    bool creGroup = true;

                    // For a loan order the order's own variant decides the key. The key's prefix
                    // tells what was grouped: F legal subject, S subject, Z order, and HSOBJ or
                    // ZAKODB for an order number or a customer order. For example, the Za_subjekt
                    // variant with customer Oid 42 gives "S42".
                    if (DL.Zakazka is Zapujcka zapůjčka)
                    {
                        creGroup = false;
                        string skupina = null;
                        switch (zapůjčka.VariantaHromadneFakturace)
                        {
                            case VariantaHromadneFakturace.Za_právní_subjekt:
                                Subjekt odb0 = zapůjčka.Odberatel.PravniSubjekt;
                                if (odb0 != null)
                                {
                                    skupina = $"F{odb0.Oid}";
                                }
                                break;
                            case VariantaHromadneFakturace.Za_subjekt:
                                if (zapůjčka.Odberatel != null)
                                {
                                    skupina = $"S{zapůjčka.Odberatel.Oid}";
                                }
                                break;
                            case VariantaHromadneFakturace.Za_právní_subjekt_a_číslo_objednávky:
                                Subjekt odb00 = zapůjčka.Odberatel.PravniSubjekt;
                                if (odb00 != null)
                                {
                                    // The order number is trimmed and lowercased. For example,
                                    // legal subject Oid 7 with HS_Obj " AB12 " gives
                                    // "F7HSOBJab12", so numbers that differ only in case or spaces
                                    // share an invoice.
                                    skupina = $"F{odb00.Oid.ToString().Trim()}HSOBJ{(zapůjčka.HS_Obj?.ToLower().Trim())}";
                                }
                                break;
                            case VariantaHromadneFakturace.Za_subjekt_a_číslo_objednávky:
                                if (zapůjčka.Odberatel != null)
                                {
                                    skupina = $"S{zapůjčka.Odberatel.Oid.ToString().Trim()}HSOBJ{(zapůjčka.HS_Obj?.ToLower().Trim())}";
                                }
                                break;
                            case VariantaHromadneFakturace.Za_zakázku:
                                skupina = $"Z{zapůjčka.Oid.ToString().Trim()}";
                                break;
                            // Leaves the key to the payer's ZpusobFakturaceDL setting below, as
                            // for notes that have no loan order.
                            case VariantaHromadneFakturace.Dle_nastavení_fakturace_na_subjektu:
                                creGroup = true;
                                break;
                            case VariantaHromadneFakturace.Za_právní_subjekt_a_zakázku_odběratele:
                                Subjekt odb1 = zapůjčka.Odberatel.PravniSubjekt;
                                if (odb1 != null)
                                {
                                    skupina = $"F{odb1.Oid.ToString().Trim()}ZAKODB{(zapůjčka.CiziZakazka != null ? zapůjčka.CiziZakazka.Oid.ToString().Trim() : "")}";
                                }
                                break;
                            default:
                                break;
                        }
                        
                        // A missing customer, a missing legal subject or an unlisted variant
                        // leaves skupina null. That falls back to the payer's setting as well.
                        if (skupina == null)
                        {
                            creGroup = true;
                        }
                        else
                        {
                            skupinaFakt = skupina;
                        }
                    }
                    if (creGroup)
                    {
                        // Applies the payer's ZpusobFakturaceDL. For example, Každý_DL_samostaně
                        // on a note with Oid 1503 gives "D1503", an invoice for that note alone.
                        if (FA != null && FA.ZpusobFakturaceDL == ZpusobFakturaceDLEnum.Každý_DL_samostaně)
                        {
                            skupinaFakt = $"D{DL.Oid}";
                        }
                        else if (FA != null && FA.ZpusobFakturaceDL == ZpusobFakturaceDLEnum.Za_subjekt)
                        {
                            skupinaFakt = $"S{DL.Subjekt?.Oid}";
                        }
                        else if (FA != null && FA.ZpusobFakturaceDL == ZpusobFakturaceDLEnum.Za_firmu)
                        {
                            skupinaFakt = $"F{FA?.Oid ?? 0}";
                        }
                        else if (FA != null && FA.ZpusobFakturaceDL == ZpusobFakturaceDLEnum.Za_firmu_a_číslo_objednávky)
                        {
                            skupinaFakt = $"F{FA?.Oid ?? 0}HSOBJ{(DL.HS_Obj != null ? DL.HS_Obj.Trim() : "")}";
                        }
                        else if (FA != null && FA.ZpusobFakturaceDL == ZpusobFakturaceDLEnum.Za_firmu_a_zakázku_odběratele)
                        {
                            skupinaFakt = $"F{FA?.Oid ?? 0}ZAKODB{(DL.CiziZakazka != null ? DL.CiziZakazka.Oid.ToString().Trim() : "")}";
                        }

                        // No payer, or a setting not listed above, leaves the key null, and a
                        // unique B key is used instead.
                        if (skupinaFakt == null)
                        {
                            temporaryOidGrouping++;
                            skupinaFakt = $"B{temporaryOidGrouping}";
                        }
                    }

                    // SkupinaFakturace is the key that ButtonVystavitxxx_Clicked groups rows by.
                    // Notes with equal keys end up on one invoice there.
                    vyberDL.SkupinaFakturace = skupinaFakt;

                    // The recipient email is looked up in order: the payer's default invoicing
                    // email; for a Pobocka, its Firma's default invoicing email; otherwise
                    // DL.DejPrijemceEmailu. A note with no payer also uses DejPrijemceEmailu.
                    if (FA != null)
                    {
                        if (!string.IsNullOrWhiteSpace(FA.VychoziVazba?.FakturacniEmail?.Email))
                        {
                            vyberDL.Email = FA.VychoziVazba?.FakturacniEmail?.Email;
                        }
                        else if (FA is Pobocka && ((Pobocka)FA).Firma != null
                            && !string.IsNullOrWhiteSpace(((Pobocka)FA).Firma?.VychoziVazba?.FakturacniEmail?.Email))
                        {
                            vyberDL.Email = ((Pobocka)FA).Firma?.VychoziVazba?.FakturacniEmail?.Email;
                        }
                        else
                        {
                            vyberDL.Email = DL.DejPrijemceEmailu();
                        }
                    }
                    else
                    {
                            vyberDL.Email = DL.DejPrijemceEmailu();
                    }
                    // The series code comes from the template's code, or else from the Rada of the
                    // template's series object. It stays empty when the note has no
                    // SablonaDodaciList template.
                    string kodRady = "";
                    if (DL.Sablona is SablonaDodaciList sablona)
                    {
                        kodRady = sablona.KodRadyFakturHodnota;
                        if (string.IsNullOrWhiteSpace(kodRady))
                        {
                            var RadaObject = sablona.RadaFakturHodnota;
                            if (RadaObject != null)
                            {
                                kodRady = RadaObject.Rada;
                            }
                        }
                    }
                    vyberDL.KodRadyFV = kodRady;

                    DLkFakturaci.Add(vyberDL);
                }

                ((AXDataComponent)Tabulka).Data = DLkFakturaci;

                // The invoicing button and the grid are enabled only when at least one note was
                // found. Otherwise the selection can be run again with other conditions.
                if (DLkFakturaci.Count > 0)
                {
                    ((AXComponent)ButtonVybrat).Enabled = false;
                    ((AXComponent)ButtonVystavit).Enabled = true;
                    ((AXComponent)Tabulka).Enabled = true;
                }
                else
                {
                    ((AXComponent)ButtonVybrat).Enabled = true;
                }
            }
            catch (Exception ex)
            {
                ((AXComponent)ButtonVybrat).Enabled = true;
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        #endregion

        /// <summary>
        /// Called after OidDL has been set. It enables and checks the book checkbox and shows the
        /// number of handed-over Oids, with empty parentheses when OidDL is null. With
        /// vyzadovatDatum it clears the issue date, so invoicing is refused until a date is picked.
        /// </summary>
        public void NastavitPodleKnihy(bool vyzadovatDatum = false)
        {
            checkboxPodleKnihy.Enabled = true;

            checkboxPodleKnihy.Checked = true;

            checkboxPodleKnihy.Caption = $"Označené z knihy DL ({OidDL?.Count()})";

            labelPodleKnihy.Caption = $"Označené z knihy DL ({OidDL?.Count()})";
            if (vyzadovatDatum)
            {
                dateEditDatVyst.Data = null;
                labelPodleKnihy.Caption += " – před fakturací vyberte datum vystavení FV";
            }
        }

        public override string GetCaption()
        {
            return "Fakturace DL";
        }

        /// <summary>
        /// Builds Subjekt = chosen OR Subjekt.PravniSubjekt = chosen. Notes of subjects that belong
        /// to the chosen legal subject are then matched too. With the NeRovnaSe operator the whole
        /// OR is negated. For example, "not X" excludes X's own notes and those of every subject
        /// whose legal subject is X.
        /// </summary>
        private void PodminkaNaSubjekt_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            if (Podminky.JePodminkaVybrana("Subjekt"))
            {
                Subjekt podnikDleUkazatele = Podminky.DejHotnotuPodminy<Subjekt>("Subjekt");

                if (podnikDleUkazatele != null)
                {
                    e.Criteria = new BinaryOperator("Subjekt", podnikDleUkazatele) | new BinaryOperator("Subjekt.PravniSubjekt", podnikDleUkazatele);
                    if (sender is IPodminkaSestavy && ((IPodminkaSestavy)sender).TypOperatoru == OperatorPodminkyEnum.NeRovnaSe)
                    {
                        e.Criteria = e.Criteria.Not();
                    }
                }
            }
        }

        /// <summary>
        /// Checking clears and disables the issue-date, delivery-date and subject conditions, so
        /// the book's Oid list is not narrowed by them. The refakturation and invoicing-group
        /// conditions stay as they are. Unchecking enables the three again but does not reselect
        /// them.
        /// </summary>
        private void CheckboxPodleKnihy_DataChanged(object sender, System.EventArgs e)
        {
            if (checkboxPodleKnihy != null)
                if (checkboxPodleKnihy.Checked == true)
                {
                    podminkaNaDatum.Vybrana = false;
                    podminkaNaDatum.Enabled = false;
                    podminkaNaDatumDo.Vybrana = false;
                    podminkaNaDatumDo.Enabled = false;
                    podminkaNaSubjekt.Vybrana = false;
                    podminkaNaSubjekt.Enabled = false;
                }
                else
                {
                    podminkaNaDatum.Enabled = true;
                    podminkaNaDatumDo.Enabled = true;
                    podminkaNaSubjekt.Enabled = true;
                }
        }

        /// <summary>
        /// Událost kliknutí na tlačítko (Označit vše)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonOznacitVse_Clicked(object sender, EventArgs e)
        {
            // Before a selection the grid has no Data, so nothing happens. Otherwise every row is
            // marked, and Update refreshes the grid with the changed rows.
            UpdatabelCollection<VyberDLHromadnaFakturace> kolekce = ((AXViewerControl)Tabulka)?.Data as UpdatabelCollection<VyberDLHromadnaFakturace>;
            if (kolekce != null)
            {
                foreach (VyberDLHromadnaFakturace vyb in kolekce)
                {
                    vyb.Fakturovat = true;
                }
                kolekce.Update();
            }
        }

        /// <summary>
        /// Událost kliknutí na tlačítko (Zrušit označení vše)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonOznacitNic_Clicked(object sender, EventArgs e)
        {
            // Mirrors the mark-all handler, clearing Fakturovat on every row. Unmarked rows are
            // skipped by both invoicing handlers.
            UpdatabelCollection<VyberDLHromadnaFakturace> kolekce = ((AXViewerControl)Tabulka)?.Data as UpdatabelCollection<VyberDLHromadnaFakturace>;
            if (kolekce != null)
            {
                foreach (VyberDLHromadnaFakturace vyb in kolekce)
                {
                    vyb.Fakturovat = false;
                }
                kolekce.Update();
            }
        }
    }
}
