/*
 * Fills a payment order (doklad) with rows built from ledger items that are still to be paid by
 * transfer. Four checkboxes copy their state into the public flags Mzdove, Zalohy, Dobropisy and
 * Ostatni through their DataChanged handlers. The flags start true and set the checkboxes' initial
 * state in Init. Clicking the load button builds one query from the flags and the order's
 * currency, adds a row for each matching item to doklad.Radky and closes the dialog. The caller
 * must set doklad before the button is clicked.
 */
using Alvilia.Aplikace.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Model;

namespace Alvilia.Aplikace
{
    [AXProxy]
    public class DialogNacteniDoPrikazuKUhrade : FormKlasik
    {
        /// <summary>
        /// Payment order that receives the new rows; its currency and date are read during loading.
        /// </summary>
        public PrikazKUhrade doklad;

        private AXButtonDataField ButtonNacist;
        private AXCheckBoxControl checkMzdoveZavazky;
        private AXCheckBoxControl checkZalohy;
        private AXCheckBoxControl checkDobropisy;
        private AXCheckBoxControl checkOstatni;

        /// <summary>
        /// Each flag defaults to true, so with no change every kind of item is loaded; a caller may
        /// set a flag before Init to change the checkbox's initial state.
        /// </summary>
        public bool Mzdove { get; set; } = true;

        public bool Zalohy { get; set; } = true;

        public bool Dobropisy { get; set; } = true;

        public bool Ostatni { get; set; } = true;

        #region Construction

        public DialogNacteniDoPrikazuKUhrade(AXFormTask task = null) : base(task)
        {
        }

        #endregion
        public DateTime splatneKeDni { get; set; }
        protected override void Init()
        {
            base.Init();

            checkMzdoveZavazky = new AXCheckBoxControl(this)
            {
                Name = "checkMzdoveZavazky",
                Checked = this.Mzdove,
                Caption = "Závazky z mezd"
            };
            checkMzdoveZavazky.DataChanged += CheckMzdoveZavazky_DataChanged;
            checkMzdoveZavazky.AlwaysEditable = true;
            this.Add(checkMzdoveZavazky);

            checkZalohy = new AXCheckBoxControl(this)
            {
                Name = "checkZalohy",
                Checked = this.Zalohy,
                Caption = "Došlé zálohové faktrury"
            };
            checkZalohy.DataChanged += CheckZalohy_DataChanged;
            checkZalohy.AlwaysEditable = true;
            this.Add(checkZalohy);

            checkDobropisy = new AXCheckBoxControl(this)
            {
                Name = "checkDobropisy",
                Checked = this.Dobropisy,
                Caption = "Dobropisy k FV"
            };
            checkDobropisy.AlwaysEditable = true;
            this.Add(checkDobropisy);
            checkDobropisy.DataChanged += CheckDobropisy_DataChanged;

            checkOstatni = new AXCheckBoxControl(this)
            {
                Name = "checkOstatni",
                Checked = this.Ostatni,
                Caption = "Ostatní závazky"
            };
            checkOstatni.AlwaysEditable = true;
            this.Add(checkOstatni);
            checkOstatni.DataChanged += CheckOstatni_DataChanged;

            ButtonNacist = new AXButtonDataField(this)
            {
                Name = "ButtonNacist",
                Caption = "Načti"
            };
            
            this.Add(ButtonNacist);
            ButtonNacist.Clicked += ButtonNacist_Clicked;

        }

        private void CheckOstatni_DataChanged(object sender, EventArgs e)
        {
            Ostatni = checkOstatni.Checked;
        }

        private void CheckDobropisy_DataChanged(object sender, EventArgs e)
        {
            Dobropisy = checkDobropisy.Checked;
        }

        private void CheckZalohy_DataChanged(object sender, EventArgs e)
        {
            Zalohy = checkZalohy.Checked;
        }

        private void CheckMzdoveZavazky_DataChanged(object sender, EventArgs e)
        {
            Mzdove = checkMzdoveZavazky.Checked;
        }

        private void ButtonNacist_Clicked(object sender, EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow("Načítám saldokonto k úhradě ...");
                // Base filter: more than 1 left to pay and a payment method of the transfer type,
                // so an item with 0.80 left to pay is skipped.
                var podminky = DataSpace.Query<PolozkaSaldokonta>().Where(x => x.MameZaplatit > 1 &&  x.ZpusobUhrady != null && x.ZpusobUhrady.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Převodem).AsQueryable();
                if (doklad.Mena != null)
                {
                    // Without a currency on the order, items in every currency are kept.
                    podminky = podminky.Where(x => x.Mena == doklad.Mena);
                }
                if (Zalohy == false)
                {
                    podminky = podminky.Where(x => x.Druh != DruhPolozkySaldaEnum.Poskytnuta_záloha);
                }
                if(Mzdove == false)
                {
                    podminky = podminky.Where(x => x.Druh != DruhPolozkySaldaEnum.Závazek_z_mezd);
                }
                if (Dobropisy == false)
                {
                    podminky = podminky.Where(x => x.JeDobropis == false);
                }
                if (Ostatni == false)
                {
                    // Unlike the three filters above, this one narrows to advances given, wage
                    // liabilities and credit notes; with Ostatni and Zalohy both false, only wage
                    // liabilities and credit notes remain.
                    podminky = podminky.Where(x => x.Druh == DruhPolozkySaldaEnum.Poskytnuta_záloha || x.Druh == DruhPolozkySaldaEnum.Závazek_z_mezd || x.JeDobropis == true);
                }
                var DoklList = podminky.ToArray();
                
                // Loads the Pohyby collection of all fetched items in one batch instead of one
                // query per item while the rows are built.
                this.DataSpace.Session.PreFetch(DoklList, "Pohyby"
                );
                foreach (PolozkaSaldokonta pd in DoklList)
                {
                    RadekPrikazuKUhrade rRF = new RadekPrikazuKUhrade(this.DataSpace.Session);
                    doklad.Radky.Add(rRF);
                    rRF.PolozkaSalda = pd;

                    // Items due after the order's date still get a row, but with amount 0; for
                    // example, an item due on the 20th on an order dated the 15th gets Castka 0.
                    if (doklad != null && pd.DatumSplatnosti.Date > doklad.Datum.Date)
                    {
                        rRF.Castka = 0;
                    }
                }

                // Reached only when the whole load succeeds; on an exception the error is shown,
                // the dialog stays open, rows already added stay in doklad.Radky, and the wait
                // window is hidden in either case.
                this.Close(true);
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
    }
}
