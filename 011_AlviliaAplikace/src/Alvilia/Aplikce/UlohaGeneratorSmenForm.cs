/*
 * Generates shift schedules over a date range, either for one chosen subject or for all eligible
 * subjects, and then saves them. Init builds the controls, sets the range to the whole of next
 * month and creates the BLDochazka that both button handlers use. Generuj rozvrh copies the dates
 * and subject into the datumOd, datumDo and zamestnanec properties, calls GenerujRozpisSmen and
 * lists each processed subject in the Protokol memo. Uložit saves, regenerates attendance for
 * shifts that fall on public holidays within the stored range, saves again and closes. Uložit
 * reads the properties that Generuj rozvrh sets, so if it is pressed first it works with
 * default(DateTime) dates and a null subject.
 */
using System;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using SupervisorCore = Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikce
{
    internal class UlohaGeneratorSmenForm : FormKlasik
    {
        private DateTime _DatumDo;
        private DateTime _DatumOd;

        /// <summary>
        /// Created at the end of Init, and the button handlers call it, so they depend on Init
        /// having run.
        /// </summary>
        BLDochazka blDochazka;
        
        public UlohaGeneratorSmenForm(AXFormTask task = null)
            : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();

            zdroj = new AXDataSource(this, "DataSource");
            Add(zdroj);

            ReadOnly = false;

            zamestnaniLookUp = new AXLookUpControl(this, "Subjekt");
            zamestnaniLookUp.CanBeSerialized = false;
            zamestnaniLookUp.Caption = "Subjekt";
            zamestnaniLookUp.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(Alvilia.Aplikace.Subjekt));
            zamestnaniLookUp.DataMemberInfo = new AXMemberInfo(typeof(Alvilia.Aplikace.Subjekt));
            // Only subjects with an employee or subcontractor record are offered. Leaving the
            // field empty makes both handlers take their all-subjects branch.
            zamestnaniLookUp.Criteria = CriteriaOperator.Parse("Zamestnanec is not null or Subdodavatel is not null");
            zamestnaniLookUp.AlwaysEditable = true;
            Add(zamestnaniLookUp);

            txtDatumOd = new AXDateTimeDataField(this, "DatumOd");
            txtDatumOd.Caption = "Od";
            // For any day in month M, From is the 1st of M+1 and To is the 1st of M+2 minus one
            // day, which is the last day of M+1. AddMonths carries the year over in December.
            txtDatumOd.Data = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1);
            txtDatumOd.AlwaysEditable = true;
            Add(txtDatumOd);

            txtDatumDo = new AXDateTimeDataField(this, "DatumDo");
            txtDatumDo.Caption = "Do";
            txtDatumDo.AlwaysEditable = true;
            Add(txtDatumDo);
            txtDatumDo.Data = new DateTime(DateTime.Today.Year,DateTime.Today.Month,1).AddMonths(2).AddDays(-1);

            vytvoritRozvrhButton = new AXButtonDataField(this, "Rozvrh");
            vytvoritRozvrhButton.Caption = "Generuj rozvrh";
            vytvoritRozvrhButton.Clicked += vytvoritRozvrhButton_Clicked;
            vytvoritRozvrhButton.AlwaysEditable = true;
            Add(vytvoritRozvrhButton);

            ulozitButton = new AXButtonDataField(this, "Ulozit");
            ulozitButton.Caption = "Uložit";
            ulozitButton.Clicked += ulozitButton_Clicked;
            ulozitButton.AlwaysEditable = true;
            Add(ulozitButton);

            prerusitButton = new AXButtonDataField(this, "Prerusit");
            prerusitButton.Caption = "Přerušit";
            prerusitButton.Clicked += prerusitButton_Clicked;
            prerusitButton.AlwaysEditable = true;
            Add(prerusitButton);

            editboxPoznamka = new AXMemoDataField(this, "Protokol");
            editboxPoznamka.Caption = "Protokol";
            Add(editboxPoznamka);

            blDochazka = new Alvilia.Aplikace.BLDochazka();
        }

        /// <summary>
        /// Set from txtDatumOd by a button handler. Uložit uses it as the inclusive lower bound of
        /// its holiday search.
        /// </summary>
        [AXBindable]
        public DateTime datumOd
        {
            get { return _DatumOd; }
            set
            {
                _DatumOd = value;
            }
        }

        /// <summary>
        /// Set from txtDatumDo by a button handler. Uložit uses it as the inclusive upper bound of
        /// its holiday search.
        /// </summary>
        [AXBindable]
        public DateTime datumDo
        {
            get { return _DatumDo; }
            set
            {
                _DatumDo = value;
            }
        }
        
        /// <summary>
        /// Holds the subject picked when Generuj rozvrh was pressed. A null value selects the
        /// all-subjects branches in both handlers.
        /// </summary>
        public Alvilia.Aplikace.Subjekt zamestnanec
        {
            get;
            set;
        }
        

        #region Ovládací prvky

        AXDataSource zdroj;

        AXLookUpControl zamestnaniLookUp;

        AXDateTimeDataField txtDatumOd;

        AXDateTimeDataField txtDatumDo;

        AXButtonDataField vytvoritRozvrhButton;

        AXButtonDataField ulozitButton;

        AXButtonDataField prerusitButton;

        AXMemoDataField editboxPoznamka;

        private void vytvoritVykazButton_Clicked(object sender, EventArgs e)
        {
            DataSpace.Editable = true;

            datumOd = (DateTime)(txtDatumOd.Data);
            datumDo = (DateTime)(txtDatumDo.Data);
            zamestnanec = zamestnaniLookUp.Data as Alvilia.Aplikace.Subjekt;

            if (zamestnanec != null)
                blDochazka.GenerujDochazkuSmen(zamestnanec, datumOd, datumDo);
        }

        private void prerusitButton_Clicked(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// The generated schedule is saved first. If that save fails, any exception is logged, a
        /// message is shown and the form closes, so the holiday step is skipped.
        /// </summary>
        private void ulozitButton_Clicked(object sender, EventArgs e)
        {
            if (!DataSpace.Save())
            {
                if (DataSpace.Exception != null)
                    SupervisorCore.LogException(DataSpace.Exception);

                SupervisorCore.ShowDialogMessage("Chyba při uložení rozvrhu směn");

                Close(true, false);
                return;
            }

            // Holidays whose Datum lies between datumOd and datumDo inclusive, using the values
            // stored by the last Generuj rozvrh.
            XPCollection<Alvilia.Aplikace.StatniSvatek> svatky = new XPCollection<Alvilia.Aplikace.StatniSvatek>
                (
                DataSpace.Session,
                new BinaryOperator("Datum", datumOd, BinaryOperatorType.GreaterOrEqual)
                & new BinaryOperator("Datum", datumDo, BinaryOperatorType.LessOrEqual)
                );

            if (zamestnanec == null)
            {
                // With no subject chosen, every shift that starts on a holiday date and whose
                // employee's VydelecnaCinnost.Kod is "PRP" gets attendance through
                // GenerujDochazkuSmeny. The shift query runs once per holiday.
                foreach (var svatek in svatky)
                    foreach (Alvilia.Aplikace.PracovniSmena smena in DataSpace
                    .Query<Alvilia.Aplikace.PracovniSmena>()
                    .Where(smena => smena.Zamestnanec.VydelecnaCinnost.Kod == "PRP"
                    && smena.ZakladniDobaOd.Date == svatek.Datum.Date))

                        blDochazka.GenerujDochazkuSmeny(smena);

            }
            else if (zamestnanec != null)
            {
                // With a subject chosen, only that subject's shifts (matched by Oid) that start on
                // a holiday date are processed, with no activity-code filter.
                foreach (var svatek in svatky)
                    foreach (Alvilia.Aplikace.PracovniSmena smena in DataSpace
                    .Query<Alvilia.Aplikace.PracovniSmena>()
                    .Where(smena => smena.Subjekt.Oid == zamestnanec.Oid && smena.ZakladniDobaOd.Date == svatek.Datum.Date))

                        blDochazka.GenerujDochazkuSmeny(smena);
            }

            

            // The second save stores the attendance created above. Its message ends in 2, which
            // tells the two save failures apart, and the form closes either way.
            if (!DataSpace.Save())
            {
                if (DataSpace.Exception != null)
                    SupervisorCore.LogException(DataSpace.Exception);

                SupervisorCore.ShowDialogMessage("Chyba při uložení rozvrhu směn 2");
            }

            Close(true, false);
        }


        /// <summary>
        /// Reads the range and subject, stores them for Uložit, and runs GenerujRozpisSmen for each
        /// selected subject.
        /// </summary>
        private void vytvoritRozvrhButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Unboxing Data to DateTime throws if a date field is empty, and the catch below
                // shows that exception.
                DateTime odDT = (DateTime)(txtDatumOd.Data);
                DateTime doDT = (DateTime)(txtDatumDo.Data);

                datumOd = odDT;
                datumDo = doDT;
                zamestnanec = zamestnaniLookUp.Data as Alvilia.Aplikace.Subjekt;

                // The protocol is cleared so that it lists only subjects from this run.
                editboxPoznamka.Data = "";

                // All holidays, not limited to the range. They are passed on only together with
                // the SVA work item.
                XPCollection<Alvilia.Aplikace.StatniSvatek> svatky = new XPCollection<Alvilia.Aplikace.StatniSvatek>(DataSpace.Session);

                // The first absence-type PolozkaPrace with Kod "SVA". If none exists, generation
                // runs with the flag set to false and with null holidays and item.
                var prace = (from x in DataSpace.Query<PolozkaPrace>()
                             where x.Kod == "SVA" && x.Absence == true
                             select x)
                             .FirstOrDefault();


                if (zamestnanec == null)
                {
                    // Candidates are subjects that record attendance and are employees, plus every
                    // subcontractor.
                    foreach (var zam in (from x in DataSpace.Query<Subjekt>()
                                             where (x.PorizujeDochazku == true && x.Zamestnanec != null) || (x.Subdodavatel != null)
                                             select x))
                    {
                        // smyčka pro zpracování
                        if (zam.Zamestnanec?.DatumUkonceni == null)
                        {
                            // Reached when the subject has no Zamestnanec or its DatumUkonceni is
                            // null, so subcontractors without an employee record still pass. The
                            // wait window shows which subject is being processed.
                            SupervisorCore.ShowWaitWindow(zam.ThisString);

                            if (prace != null)
                                blDochazka.GenerujRozpisSmen(zam, odDT, doDT, true, svatky, prace);
                            else
                                blDochazka.GenerujRozpisSmen(zam, odDT, doDT, false, null, null);

                            // Appends the subject's text and a newline. On the first pass, ?.
                            // turns a null memo into an empty string.
                            editboxPoznamka.Data = editboxPoznamka.Data?.ToString() + zam + Environment.NewLine;
                        }
                    }
                }
                else
                {
                    if (prace != null)
                        blDochazka.GenerujRozpisSmen(zamestnanec, odDT, doDT, true, svatky, prace);
                    else
                        blDochazka.GenerujRozpisSmen(zamestnanec, odDT, doDT, false, null, null);

                    // A single subject is appended without a newline.
                    editboxPoznamka.Data = editboxPoznamka.Data?.ToString() + zamestnanec;
                }                  
            }
            catch (Exception ex)
            {
                // An exception stops the loop at the current subject. Subjects before it have
                // already been processed and listed.
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                // Runs on every path, including the single-subject path where no wait window was
                // opened.
                SupervisorCore.HideWaitForm();
            }
        }

        #endregion
    }
}
