/*
 * Builds payment reminders for ledger items that still owe money and are due on or before a chosen
 * date, then writes or emails them. The user picks a variant (reminder 1, 2 or 3) and conditions.
 * Nacist_Clicked loads matching PolozkaSaldokonta items and wraps each in a new UpominkaPohledavky
 * shown in the radky viewer. Zapsat_Clicked drops unmarked reminders, saves and reloads, while
 * Button_odeslat_Clicked emails one report per debtor. listUpominky is the shared state: it is
 * null until a load and is cleared again whenever the variant changes.
 */
using Torravio.Framework;
using Torravio.Framework.Core;
using Torravio.Framework.Application;
using System;
using System.Collections.Generic;
using Alvilia.Aplikace.Forms;
using System.Linq;
using DevExpress.Xpo;
using System.Net.Http;
using System.Threading.Tasks;
using SkiaSharp;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    public class UpominkyForm : FormSestavaTyp2<PolozkaSaldokonta>
    {
        AXDateTimeDataField datetimeSplatnoKeDni;
        AXDateTimeDataField datetimeVystavenoDne;
        AXViewerControl radky;
        AXButtonDataField button_nacist;
        AXButtonDataField button_odeslat;
        AXClassInfoDataSource upominky;

        AXTextDataField txtbox_ProcentoPenale;
        AXButtonDataField button_zapsat;
        AXCheckBoxControl chkboxUpomenout;
        AXCheckBoxControl chkboxVcetneZaloh;

        /// <summary>
        /// Reminders from the last load, used by all handlers and returned by DejData.
        /// </summary>
        List<UpominkaPohledavky> listUpominky;

        AXMemoDataField memoBoticka;
        public UpominkyForm() : base(null)
        {
        }

        /// <summary>
        /// The report's serialization variant is keyed by the task's Name.
        /// </summary>
        public override string DejVariantuSerializaceReportu()
        {
            return Task.Name;
        }

        /// <summary>
        /// Builds the fields and conditions that the handlers read, so Init must run before any
        /// button or variant handler.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // This date bounds the due-date filter in OnDejCriteria and is also the reference day
            // for each reminder's Dny.
            datetimeSplatnoKeDni = new AXDateTimeDataField(this, "datetimeSplatnoKeDni")
            {
                Caption = "Neuhrazené pohledávky se splatnosti do",
                Data = DateTime.Today,
                Enabled = true
            };
            Add(this.datetimeSplatnoKeDni);

            // Becomes the Datum of every reminder created by a load.
            datetimeVystavenoDne = new AXDateTimeDataField(this, "datetimeVystavenoDne")
            {
                Caption = "Datum odeslání upomínky",
                Data = DateTime.Today,
                Enabled = true
            };
            Add(this.datetimeVystavenoDne);

            // přidám podmínku

            Podminky.PridejPodminku<DateTime>("DatumZapisu", nameof(PolozkaSaldokonta.DatumZapisu), "Ze dne").TypOperatoru = OperatorPodminkyEnum.JeVetsiRovno;

            // The debtor condition builds its own criterion in UpominkyTask_CustomCriteria, so
            // items whose Subjekt.PravniSubjekt is the chosen subject also match.
            Podminky.PridejPodminku<Subjekt>("DluznikSubjekt", nameof(PolozkaSaldokonta.Subjekt), "Subjekt").CustomCriteria += UpominkyTask_CustomCriteria;
            Podminky.PridejPodminku<string>("DluznikNazev", nameof(Subjekt.NazevSubjektu), "Obchodní název");
            // The ICO condition follows the path Subjekt.Firma.Ico from the ledger item.
            Podminky.PridejPodminku<string>("DluznikIco", $"{nameof(PolozkaSaldokonta.Subjekt)}.{nameof(Subjekt.Firma)}.{nameof(Organizace.Ico)}"	, "Ičo");

            button_nacist = new AXButtonDataField(this, "nacist");
            button_nacist.Clicked += Nacist_Clicked;
            button_nacist.Caption = "Načíst";
            this.Add(this.button_nacist);

            // The viewer's source is typed by the XPO class info of UpominkaPohledavky and gets
            // its rows from listUpominky after a load.
            upominky = new AXClassInfoDataSource(this, "upominky");
            upominky.ClassInfo = DatovyProstor.Session.GetClassInfo<UpominkaPohledavky>();
            this.Add(this.upominky);

            radky = new AXViewerControl(this, "radky");
            radky.Caption = "Řádky";
            radky.DataSource = upominky;
            this.Add(this.radky);

            txtbox_ProcentoPenale = new AXTextDataField(this, "txtbox_ProcentoPenale");
            txtbox_ProcentoPenale.Caption = "Procento penále , pokud není zadáno v adresáři";
            // Default penalty rate is the decimal 0.05; the load unboxes Data with a decimal cast,
            // so Data must still hold a decimal then.
            txtbox_ProcentoPenale.Data = 0.05m;
            this.Add(this.txtbox_ProcentoPenale);

            button_zapsat = new AXButtonDataField(this, "zapsat");
            button_zapsat.Clicked += Zapsat_Clicked;
            button_zapsat.Caption = "Zapsat";
            // Writing stays disabled until a load has produced reminders.
            button_zapsat.Enabled = false;
            this.Add(this.button_zapsat);

            button_odeslat = new AXButtonDataField(this, "odeslat");
            button_odeslat.Clicked += Button_odeslat_Clicked;
            button_odeslat.Caption = "Odeslat jako pdf";
            button_odeslat.Enabled = true;
            this.Add(this.button_odeslat);

            // When checked, every loaded reminder starts marked Upomenout, which decides what
            // Zapsat keeps and what sending includes.
            chkboxUpomenout = new AXCheckBoxControl(this, "chkboxUpomenout");
            chkboxUpomenout.Caption = "Po načtení označit k upomenutí";
            chkboxUpomenout.Data = false;
            chkboxUpomenout.Enabled = true;
            Add(chkboxUpomenout);

            memoBoticka = new AXMemoDataField(this, "memoBoticka");
            memoBoticka.Caption = "Text do zápatí upomínky";
            memoBoticka.Data = "";
            memoBoticka.Enabled = true;
            Add(memoBoticka);

            // Controls whether PodrizenaZaloha items join the Druh list in OnDejCriteria.
            chkboxVcetneZaloh = new AXCheckBoxControl(this, "chkboxVcetneZaloh");
            chkboxVcetneZaloh.Caption = "Včetně přijatých záloh";
            chkboxVcetneZaloh.Data = false;   // nepovinný checkbox = false
            chkboxVcetneZaloh.Enabled = true;
            Add(chkboxVcetneZaloh);
        }

        private async void Button_odeslat_Clicked(object sender, EventArgs e)
        {
            
            // Sends nothing if nothing has been loaded yet, since listUpominky is null until
            // Nacist_Clicked runs.
            if (listUpominky == null)
                return;
            // Only reminders marked Upomenout whose subject has a positive Oid start a send, one
            // report per subject; the first reminder's version goes into the email body.
            foreach (var grupa in listUpominky.Where(x => x.Upomenout && x.PolozkaSalda?.Subjekt?.Oid > 0).GroupBy(x => x.PolozkaSalda.Subjekt.Oid))
            {
                var xx = grupa.FirstOrDefault();
                var verze = xx == null ? 1 : (int)xx.Verze;

                // The report gets every loaded reminder of that subject, marked or not.
                var report = DejReport(listUpominky.Where(x => x.PolozkaSalda?.Subjekt?.Oid == grupa.Key).ToList());
                if (report == null)
                    continue;
                // The recipient is the subject's default email, or null when it has none.
                report.ExportOptions.Email.RecipientAddress = grupa.First().PolozkaSalda.Subjekt.VychoziEmail?.Email;
                report.ExportOptions.Email.Body = $"Dobrý den,\n\nV příloze Vám zasíláme upomínku číslo {verze}.";
                
                // Each send is awaited before the next subject's report is built.
                if (report != null)
                    await SupervisorCore.PlatformSuperVisor.RunAction("odeslidoc", null, report);
            }
        }

        /// <summary>
        /// Commits the review: excluded items are flagged not to be reminded, unmarked reminders
        /// are deleted, the rest are saved, and then the list is reloaded.
        /// </summary>
        private void Zapsat_Clicked(object sender, EventArgs e)
        {
            if (listUpominky != null)
            {
                foreach (var item in listUpominky.ToList())
                {
                    // Setting Neupominat makes OnDejCriteria drop the ledger item from later
                    // loads, and clearing Upomenout puts its reminder into the delete step below.
                    if (item.Vyradit)
                    {
                        item.PolozkaSalda.Neupominat = true;
                        item.Upomenout = false;
                    }
                }

                DatovyProstor.Session.Delete(listUpominky.ToList().Where(x => !x.Upomenout).ToList());

                // Iterating a copy allows removing deleted reminders from listUpominky inside the
                // loop.
                foreach (var item in listUpominky.ToList())
                {
                    if(item.IsDeleted)
                        listUpominky.Remove(item);
                }

                // On a failed save, the data space's exception is logged and rethrown, and the
                // list stays as filtered above.
                if (!DatovyProstor.Save())
                {
                    SupervisorCore.LogException(DatovyProstor.Exception);
                    throw DatovyProstor.Exception;
                }


                // Clearing the source before assigning the same list again gives it a changed
                // value.
                this.upominky.Data = null;              
                this.upominky.Data = listUpominky;
                upominky.Enabled = false;
                // The reload replaces listUpominky with a fresh query that no longer returns items
                // flagged Neupominat; the reload enables Zapsat again, hence the disable after it.
                Nacist_Clicked(this, new EventArgs());

                this.button_zapsat.Enabled = false;
            }
            else
            {
                SupervisorCore.ShowDialogMessage("Žádné upomínky k uložení", "", Torravio.Framework.SupervisorCore.AXDialogButtons.None);
            }
        }

        /// <summary>
        /// Switching variant discards the loaded reminders, since their Verze and the
        /// PosledniUpominka filter depend on the variant.
        /// </summary>
        protected override void PriZmeneVarianty()
        {
            base.PriZmeneVarianty();
            upominky.Data = null;
            this.listUpominky = null;
            
        }

        /// <summary>
        /// Loads matching ledger items and creates one reminder per item in the form's data space,
        /// without saving anything here.
        /// </summary>
        private void Nacist_Clicked(object sender, EventArgs e)
        {
            try
            {
                listUpominky = new List<UpominkaPohledavky>();

                // Both dates fall back to today when their fields hold no DateTime.
                DateTime datumSplatnosti = DateTime.Today;
                var datSplatnost = datetimeSplatnoKeDni.Data;

                if (datSplatnost is DateTime)
                    datumSplatnosti = (DateTime)datSplatnost;


                DateTime datumUpominky = DateTime.Today;

                var datUpominky = datetimeVystavenoDne.Data;

                if (datUpominky is DateTime)
                    datumUpominky = (DateTime)datUpominky;

                // Loading stays off while Criteria is set, so the collection does not fetch before
                // the filter is in place.
                XPCollection<PolozkaSaldokonta> colPolozkySaldokonta = new XPCollection<PolozkaSaldokonta>(base.DataSpace) { LoadingEnabled = false };

                colPolozkySaldokonta.Criteria = DejCriteria()?.ConverSyntax(DataSpace);

                colPolozkySaldokonta.LoadingEnabled = true;
                colPolozkySaldokonta.Load();

                //vložím záznamy do upomínek
                foreach (PolozkaSaldokonta item in colPolozkySaldokonta)
                {
                   var upominka = new UpominkaPohledavky(this.DatovyProstor)
                    {
                        PolozkaSalda = item,
                        Datum = datumUpominky
                    };

                    upominka.Predpis = item.CastkaPredpis;
                    upominka.ZbyvaUhradit = item.CastkaZbyvaUhradit;
                    // Dny counts days from the item's due date to the chosen bound; e.g. an item
                    // due on the 5th with a bound on the 20th gives 15.
                    upominka.Dny = (datumSplatnosti - item.DatumSplatnosti).Days;
                    upominka.ProcentoPenale = (decimal)txtbox_ProcentoPenale.Data;

                    // Variant names must match those from DejVarianty; any other name leaves Verze
                    // at its default.
                    switch (ZvolenaVarianta)
                    {
                        case "Upomínky č.1":
                            upominka.Verze = VerzeUpominkyPohledavkyEnum.První;
                            break;
                        case "Upomínky č.2":
                            upominka.Verze = VerzeUpominkyPohledavkyEnum.Druhá;
                            break;
                        case "Upomínky č.3":
                            upominka.Verze = VerzeUpominkyPohledavkyEnum.Třetí;
                            break;
                    }

                    // A null or non-bool checkbox value leaves Upomenout at its default.
                    if(chkboxUpomenout.Data is bool && (bool)chkboxUpomenout.Data)
                    {
                        upominka.Upomenout = true;
                    }
                    listUpominky.Add(upominka);
                }
                // Zapsat and the viewer are enabled only after a load succeeds.
                upominky.Data = listUpominky;
                VybratData(false);
                this.button_zapsat.Enabled = true;
                this.upominky.Enabled = true;
               
            }
            catch(Exception ex)
            {
                // The exception is printed to the console and rethrown with its original stack.
                Console.WriteLine(ex);
                throw;
            }
             
        }

        /// <summary>
        /// Matches items whose Subjekt or Subjekt.PravniSubjekt is the chosen subject, negated
        /// under the NeRovnaSe operator. With no subject chosen, e.Criteria is left untouched.
        /// </summary>
        void UpominkyTask_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            if (Podminky.JePodminkaVybrana("DluznikSubjekt"))
            {
                Subjekt hodnota = Podminky.DejHotnotuPodminy<Subjekt>("DluznikSubjekt");

                if (hodnota != null)
                {
                    e.Criteria = new BinaryOperator("Subjekt", hodnota) | new BinaryOperator($"{nameof(PolozkaSaldokonta.Subjekt)}.{nameof(Subjekt.PravniSubjekt)}", hodnota);

                    IPodminkaSestavy pod = sender as IPodminkaSestavy;

                    if(pod != null && pod.TypOperatoru == OperatorPodminkyEnum.NeRovnaSe)
                    {
                        e.Criteria = e.Criteria.Not();
                    }

                }
            }

        }

        /// <summary>
        /// Adds fixed reminder rules to the incoming criterion. An item must not be flagged
        /// Neupominat (false or null), must have no payment method or one that is not
        /// JeUhradaHotoveKartou, must have an allowed Druh, must still owe above zero, and must be
        /// due, by date only, on or before the bound or today.
        /// </summary>
        public override DevExpress.Data.Filtering.CriteriaOperator OnDejCriteria(DevExpress.Data.Filtering.CriteriaOperator criteria)
        {
            CriteriaOperator criteriaOperator;

            List<DruhPolozkySaldaEnum> druhy = new List<DruhPolozkySaldaEnum>();



            //#46622 - přidat do upomínek účetní předpisy v saldech
            //#65831 - Predpisy byly upominany, pokud uz byly uhrazeny

            druhy.Add(DruhPolozkySaldaEnum.Predpis);

            druhy.Add(DruhPolozkySaldaEnum.Opravny);

            if (chkboxVcetneZaloh.Checked)
            {
                druhy.Add(DruhPolozkySaldaEnum.PodrizenaZaloha);
            }

            criteriaOperator = criteria & (new BinaryOperator("Neupominat", false) | new NullOperator("Neupominat"))
                         & (new NullOperator("ZpusobUhrady") | new BinaryOperator("ZpusobUhrady.JeUhradaHotoveKartou", false))
                         & new InOperator("Druh", druhy)
                         & new BinaryOperator("CastkaZbyvaUhradit", 0, BinaryOperatorType.Greater)
                         & new BinaryOperator(new FunctionOperator(FunctionOperatorType.GetDate, CriteriaOperator.Parse("DatumSplatnosti")), new OperandValue((datetimeSplatnoKeDni.Data as DateTime?) ?? DateTime.Today), BinaryOperatorType.LessOrEqual);

            // Each variant keeps items whose last reminder is the previous level: variant 1 needs
            // PosledniUpominka 0, variant 2 the first, and variant 3 the second.
            switch (ZvolenaVarianta)
            {
                case "Upomínky č.1":
                    criteriaOperator &= new BinaryOperator("PosledniUpominka", 0);
                    break;
                case "Upomínky č.2":
                    criteriaOperator &= new BinaryOperator("PosledniUpominka", (int)VerzeUpominkyPohledavkyEnum.První);
                    break;
                case "Upomínky č.3":
                    criteriaOperator &= new BinaryOperator("PosledniUpominka", (int)VerzeUpominkyPohledavkyEnum.Druhá);
                    break;
                default:
                    break;
            }

            return criteriaOperator;
        }

        /// <summary>
        /// Null before any load or after a variant change.
        /// </summary>
        public override System.Collections.IList DejData()
        {
            return listUpominky;
        }

        /// <summary>
        /// These strings are matched literally in Nacist_Clicked and OnDejCriteria.
        /// </summary>
        public override List<string> DejVarianty()
        {

            List<string> varianty = new List<string>();

            varianty.Add("Upomínky č.1");
            varianty.Add("Upomínky č.2");
            varianty.Add("Upomínky č.3");

            return varianty;

        }

        /// <summary>
        /// An empty due date field falls back to today, as in the load.
        /// </summary>
        public override object DejObjektPopisu()
        {
            DateTime datSplatnost = (datetimeSplatnoKeDni.Data as DateTime?) ?? DateTime.Today;
            // Boticka calls ToString on the footer memo's data, which Init sets to an empty
            // string.
            return new { Subjekty = DejPopisCriteria(), DatumSplatnosti = datSplatnost , Boticka = memoBoticka.Data.ToString()};
        }

    }
}
