/*
 * Drives the monthly payroll closing for the newest UzaverkaMezd record through a fixed sequence
 * of states: Otevřeno, VytvořenyZálohy, ČistéMzdy and Zúčtováno, after which the period moves on
 * to the next month. Each action button calls a payroll routine in BLMzdy or BLMzdyZalnovio and
 * moves the record's Stav forward or back. It then saves through UlozitZmeny and writes the
 * routine's text log into the protocol memo. All handlers read and change the one record held in
 * the uzaverka field. NastavKontrolyUzavreni runs after every successful save and enables only the
 * buttons that fit the current Stav, so the state a handler sets decides what can be clicked next.
 */
using System;
using System.IO;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Katalog.Ulohy;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    public class MesicniZpracovaneMezdForm: FormKlasik
    {
        private Torravio.Framework.Application.AXTextDataField textBoxRok;
        private Torravio.Framework.Application.AXTextDataField textBoxMesic;
        private Torravio.Framework.Application.AXCaptionDataField captionAktualniObdobi;
        private Torravio.Framework.Application.AXButtonDataField buttonPredchoziMesic;
        private Torravio.Framework.Application.AXButtonDataField buttonVytvoritZalohy;
        private Torravio.Framework.Application.AXButtonDataField buttonStornovatZalohy;
        private Torravio.Framework.Application.AXButtonDataField buttonVypocistCisteMzdy;
        private Torravio.Framework.Application.AXButtonDataField buttonStornovatCisteMzdy;
        private Torravio.Framework.Application.AXButtonDataField buttonOductujMzdy;
        private Torravio.Framework.Application.AXButtonDataField buttonZuctujMzdy;
        private Torravio.Framework.Application.AXButtonDataField buttonDalsiMesic;
        private Torravio.Framework.Application.AXButtonDataField buttonNic;
        private Torravio.Framework.Application.AXCheckBoxControl checkML;
        private Torravio.Framework.Application.AXCheckBoxControl checkPrumery;
        private Torravio.Framework.Application.AXCheckBoxControl checkZakonnePojisteni;
        /// <summary>
        /// Due date for payroll liabilities. It is read only when wages are posted, where a
        /// DateTime value becomes the closing's DatumSplatnosti and is passed to ZuctujMzdy.
        /// </summary>
        private Torravio.Framework.Application.AXDateTimeDataField DetaTimeFieldSplatnostZavazku;
        /// <summary>
        /// Receives each action's protocol text. Most handlers clear it first and then replace it,
        /// while the net-wage calculation appends the log of each follow-up step.
        /// </summary>
        private Torravio.Framework.Application.AXMemoDataField MemoDataFieldProtokol;
        /// <summary>
        /// The closing record with the highest Oid, loaded once in Init. Every handler changes this
        /// one object and leaves saving to UlozitZmeny.
        /// </summary>
        UzaverkaMezd uzaverka;
        public MesicniZpracovaneMezdForm(AXFormTask task=null)
            : base(task)
        {
        }
        protected override void Init()
        {
            base.Init();

            // Ordering by Oid descending takes the newest record as the current closing. If none
            // exists, the form closes before any control is built, so neither the handlers nor
            // NastavKontrolyUzavreni run against missing controls.
            uzaverka = DatovyProstor.Query<UzaverkaMezd>().OrderByDescending(x => x.Oid).FirstOrDefault();
            if (uzaverka == null)
            {
                SupervisorCore.ShowDialogMessage("Nenalezen zápis o uzávěrce", "");
                this.Close(true);
                return;
            }
            // These two values only change the in-memory record. Nothing here saves them; they go
            // out with the next successful save of DatovyProstor.
            uzaverka.ProbihaOd = DateTime.Now;
            uzaverka.SpustilUzivatel = Uzivatel.DejPrihlasenehoUzivatele(DatovyProstor.Session);

            textBoxRok = new Torravio.Framework.Application.AXTextDataField(this, "textBoxRok");
            textBoxRok.Caption = "Rok";
            this.Add(textBoxRok);
            textBoxMesic = new Torravio.Framework.Application.AXTextDataField(this, "textBoxMesic");
            textBoxMesic.Caption = "Měsíc";
            this.Add(textBoxMesic);
            captionAktualniObdobi = new Torravio.Framework.Application.AXCaptionDataField(this, "captionAktualniObdobi");
            captionAktualniObdobi.Caption = "Aktuální období zpracování";
            this.Add(captionAktualniObdobi);

            // Each forward action has a matching reverse action one state back.
            // NastavKontrolyUzavreni decides which of these buttons are enabled.
            buttonPredchoziMesic = new Torravio.Framework.Application.AXButtonDataField(this, "buttonPredchoziMesic");
            buttonPredchoziMesic.Caption = "Návrat";
            this.Add(buttonPredchoziMesic);
            buttonPredchoziMesic.Clicked += new System.EventHandler(this.buttonPredchoziMesic_Clicked);

            buttonVytvoritZalohy = new Torravio.Framework.Application.AXButtonDataField(this, "buttonVytvoritZalohy");
            buttonVytvoritZalohy.Caption = "Vytvořit zálohy";
            this.Add(buttonVytvoritZalohy);
            buttonVytvoritZalohy.Clicked += new System.EventHandler(this.ButtonVytvoritZalohy_Clicked);
            buttonVytvoritZalohy.DataChanged += new System.EventHandler(this.ButtonVytvoritZalohy_DataChanged);

            buttonStornovatZalohy = new Torravio.Framework.Application.AXButtonDataField(this, "buttonStornovatZalohy");
            buttonStornovatZalohy.Caption = "Stornovat zálohy";
            this.Add(buttonStornovatZalohy);
            buttonStornovatZalohy.Clicked += new System.EventHandler(this.ButtonStornovatZalohy_Clicked);

            buttonVypocistCisteMzdy = new Torravio.Framework.Application.AXButtonDataField(this, "buttonVypocistCisteMzdy");
            buttonVypocistCisteMzdy.Caption = "Vytvořit čisté mzdy";
            this.Add(buttonVypocistCisteMzdy);
            buttonVypocistCisteMzdy.Clicked += new System.EventHandler(this.ButtonVypocistCisteMzdy_Clicked);

            buttonStornovatCisteMzdy = new Torravio.Framework.Application.AXButtonDataField(this, "buttonStornovatCisteMzdy");
            buttonStornovatCisteMzdy.Caption = "Stornovat čisté mzdy";
            this.Add(buttonStornovatCisteMzdy);
            buttonStornovatCisteMzdy.Clicked += new System.EventHandler(this.ButtonStornovatCisteMzdy_Clicked);

            buttonZuctujMzdy = new Torravio.Framework.Application.AXButtonDataField(this, "buttonZuctujMzdy");
            buttonZuctujMzdy.Caption = "Zúčtovat mzdy";
            this.Add(buttonZuctujMzdy);
            buttonZuctujMzdy.Clicked += new System.EventHandler(this.ButtonZuctujMzdy_Clicked);

            buttonOductujMzdy = new Torravio.Framework.Application.AXButtonDataField(this, "buttonOductujMzdy");
            buttonOductujMzdy.Caption = "Stornovat zúčtování";
            this.Add(buttonOductujMzdy);
            buttonOductujMzdy.Clicked += new System.EventHandler(this.ButtonOductujMzdy_Clicked);

            buttonDalsiMesic = new Torravio.Framework.Application.AXButtonDataField(this, "buttonDalsiMesic");
            buttonDalsiMesic.Caption = "Uzavřít";
            this.Add(buttonDalsiMesic);
            buttonDalsiMesic.Clicked += new System.EventHandler(this.buttonDalsiMesic_Clicked);

            // NastavKontrolyUzavreni never disables this button. Clicking it only reapplies the
            // control states and the displayed period, without saving.
            buttonNic = new Torravio.Framework.Application.AXButtonDataField(this, "buttonNic");
            buttonNic.Caption = "Uzavřít";
            this.Add(buttonNic);
            buttonNic.Clicked += new System.EventHandler(this.ButtonNic_Clicked);

            // The checkboxes select optional steps that run after a successful net-wage
            // calculation. NastavKontrolyUzavreni resets their Enabled values and, for statutory
            // insurance, also its Checked value.
            checkML = new Torravio.Framework.Application.AXCheckBoxControl(this, "checkML");
            checkML.Caption= "Aktualizovat mzdové listy";
            checkML.Data = true;
            checkML.Enabled = true;
            this.Add(checkML);

            checkPrumery = new Torravio.Framework.Application.AXCheckBoxControl(this, "checkPrumery");
            checkPrumery.Caption = "Vypočíst průměry pro prac. vztahy";
            checkPrumery.Data = true;
            checkPrumery.Enabled = true;
            this.Add(checkPrumery);

            checkZakonnePojisteni = new Torravio.Framework.Application.AXCheckBoxControl(this, "checkZakonnePojisteni");
            checkZakonnePojisteni.Caption = "Vytvořit zákonné pojištění";
            checkZakonnePojisteni.Data = false;
            checkZakonnePojisteni.Enabled = false;
            this.Add(checkZakonnePojisteni);

            DetaTimeFieldSplatnostZavazku = new AXDateTimeDataField(this, "SplatnostZavazku");
            DetaTimeFieldSplatnostZavazku.Caption = "Splatnost závazků";
            // NastavKontrolyUzavreni, called at the end of Init, overwrites this with the stored
            // due date or a derived default.
            DetaTimeFieldSplatnostZavazku.Data = DateTime.MinValue;
            DetaTimeFieldSplatnostZavazku.Enabled = true;
            DetaTimeFieldSplatnostZavazku.AlwaysEditable = true;
            this.Add(DetaTimeFieldSplatnostZavazku);

            MemoDataFieldProtokol = new Torravio.Framework.Application.AXMemoDataField(this, "MemoDataFieldProtokol");
            MemoDataFieldProtokol.Caption = "Protokol";
            this.Add(MemoDataFieldProtokol);

            if (uzaverka != null)
            {
                // Sets button availability and fills the period and due-date fields from the
                // loaded record.
                NastavKontrolyUzavreni();
            }
        }
        protected override void OnClosed(object sender, EventArgs e)
        {

        }
        private void ButtonNic_Clicked(object sender, EventArgs e)
        {
            {
                NastavKontrolyUzavreni();
            }
        }

        private void ButtonVytvoritZalohy_DataChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Reverses the posting of wages, but only while the accounting month is open. On success
        /// the state returns to ČistéMzdy, from which posting can run again.
        /// </summary>
        private void ButtonOductujMzdy_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (uzaverka != null)
                {
                    // Last day of the processed month. For Mesic 4, day 1 of month 4 plus one
                    // month gives day 1 of month 5; minus one day gives day 30 of month 4.
                    DateTime poDen = new DateTime(uzaverka.Rok, uzaverka.Mesic, 1).AddMonths(1).AddDays(-1);

                    // The accounting month whose DatumOd to DatumDo range contains that last day.
                    // If no such month exists, the check passes and the action proceeds.
                    var em = DatovyProstor.Session.Query<UcetniMesic>().Where(x => x.DatumOd <= poDen && x.DatumDo >= poDen).FirstOrDefault();
                    if (em != null && em.Uzavren)
                    {
                        SupervisorCore.ShowDialogMessage(string.Format("Účetní měsíc {0} uzavřen", em.Nazev), "", AXDialogButtons.OK, AXDialogIcons.Error);
                        // Returning here still runs the finally block, so HideWaitForm is called
                        // even though no wait window has been shown yet.
                        return;
                    }

                    SupervisorCore.ShowWaitWindow($"Stornuje se zúčtování mezd");

                    string protokol = "";
                    MemoDataFieldProtokol.Data = "";

                    // The routine fills protokol by reference, and its log is shown even when the
                    // routine reports failure.
                    if (!BLMzdyZalnovio.OductujMzdy(uzaverka, ref protokol))
                    {
                        SupervisorCore.ShowDialogMessage("Chyby při odúčtování mezd", "Chyby", AXDialogButtons.OK, AXDialogIcons.Error);
                    }
                    else
                    {
                        // On failure Stav is left unchanged. UlozitZmeny below still runs, so the
                        // save and the control refresh happen on both paths.
                        uzaverka.Stav = StavUzaverkyMezdEnum.ČistéMzdy;
                    }

                    UlozitZmeny();
                    MemoDataFieldProtokol.Data = protokol;
                }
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
        /// Posts wages for the period after the same closed-accounting-month check as the reverse
        /// action. Success moves the closing to Zúčtováno, which enables closing the month.
        /// </summary>
        private void ButtonZuctujMzdy_Clicked(object sender, EventArgs e)
        {

            try
            {
                if (uzaverka != null)
                {
                    DateTime poDen = new DateTime(uzaverka.Rok, uzaverka.Mesic, 1).AddMonths(1).AddDays(-1);
                
                    var em = DatovyProstor.Session.Query<UcetniMesic>().Where(x => x.DatumOd <= poDen && x.DatumDo >= poDen).FirstOrDefault();
                    if (em != null && em.Uzavren)
                    {
                        SupervisorCore.ShowDialogMessage(string.Format("Účetní měsíc {0} uzavřen", em.Nazev), "", AXDialogButtons.OK, AXDialogIcons.Error);
                        return;
                    }

                    SupervisorCore.ShowWaitWindow($"Probíhá zúčtování mezd");

                    string protokol = "";
                    MemoDataFieldProtokol.Data = "";

                    // Any value in the date field that is not a DateTime yields null. That null is
                    // both stored on the closing and passed to ZuctujMzdy.
                    DateTime? splatnost=null;
                    if (DetaTimeFieldSplatnostZavazku.Data is DateTime saatnostpom)
                    {
                        splatnost = saatnostpom;
                    }
                    // The date is stored before posting, so UlozitZmeny saves it even if posting
                    // fails. buttonDalsiMesic_Clicked later takes the day of this date for the
                    // next month's due date.
                    uzaverka.DatumSplatnosti = splatnost;

                    if (!BLMzdyZalnovio.ZuctujMzdy(uzaverka, ref protokol,splatnost))
                    {
                        SupervisorCore.ShowDialogMessage("Chyby při zúčtování mezd", "Chyby", AXDialogButtons.OK, AXDialogIcons.Error);
                    }
                    else
                    {
                        uzaverka.Stav = StavUzaverkyMezdEnum.Zúčtováno;
                    }

                    UlozitZmeny();
                    MemoDataFieldProtokol.Data = protokol;
                }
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
        /// Cancels net wages. On success the closing returns to VytvořenyZálohy, so the advances
        /// remain and net wages can be calculated again.
        /// </summary>
        private void ButtonStornovatCisteMzdy_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (uzaverka != null)
                {
                    SupervisorCore.ShowWaitWindow($"Stornují se čisté mzdy");
                    string protokol = "";
                    MemoDataFieldProtokol.Data = "";
                    bool ok =BLMzdy.StornujCisteMzdy(uzaverka, ref protokol);
                    // The leave adjustment runs only after a successful reversal and only when the
                    // AktualizovatNarokDovolene setting is on. The same setting governs the leave
                    // update after the net-wage calculation.
                    if (ok && SupervisorKlasikCore.Nastaveni.AktualizovatNarokDovolene)
                    {
                        BLMzdy.UpravDovolenouPoStornuMezd(uzaverka);
                    }
                    if (!ok)
                    {
                        SupervisorCore.ShowDialogMessage("Chyby při stornu čistých mezd", "Chyby", AXDialogButtons.OK, AXDialogIcons.Error);
                    }
                    else
                    {
                        uzaverka.Stav = StavUzaverkyMezdEnum.VytvořenyZálohy;
                    }

                    UlozitZmeny();
                    MemoDataFieldProtokol.Data = protokol;
                }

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
        /// Calculates net wages and, only when that succeeds, runs the optional steps in a fixed
        /// order: averages, payroll sheets, leave entitlement, statutory insurance. Each step is
        /// saved through UlozitZmeny before the next begins, so earlier steps stay stored if a
        /// later one throws.
        /// </summary>
        private async void ButtonVypocistCisteMzdy_Clicked(object sender, EventArgs e)
        {
            {
                try
                {
                    if (uzaverka != null)
                    {
                        SupervisorCore.ShowWaitWindow($"Výpočet čistých mezd");
                        string protokol = "";
                        MemoDataFieldProtokol.Data = "";
                        bool ok = BLMzdy.VypoctiCisteMzdy(uzaverka, ref protokol);
                        if (!ok)
                        {
                            SupervisorCore.ShowDialogMessage("Chyby při výpočtu čistých mezd", "Chyby", AXDialogButtons.OK, AXDialogIcons.Error);
                        }
                        else
                        {
                            // The state changes before the save, so the refresh inside UlozitZmeny
                            // disables the checkboxes. It does not touch their Checked values,
                            // which the steps below still read.
                            uzaverka.Stav = StavUzaverkyMezdEnum.ČistéMzdy;
                        }
                        // A failed calculation is still saved and its log shown; ok then blocks
                        // every follow-up step.
                        SupervisorCore.ShowWaitWindow($"Zápis čistých mezd");
                        UlozitZmeny();
                        MemoDataFieldProtokol.Data = protokol;

                        if (ok && checkPrumery.Checked)
                        {
                            SupervisorCore.ShowWaitWindow($"Výpočet průměru pro prac.vztahy");
                            protokol = "";
                            BLMzdy.VypoctiPrumery(uzaverka, ref protokol);
                            SupervisorCore.ShowWaitWindow($"Zápis průměru pro prac.vztahy");
                            UlozitZmeny();
                            // Prefixing an empty string turns a null memo value into text before
                            // the new log is appended.
                            MemoDataFieldProtokol.Data = (""+ MemoDataFieldProtokol.Data) + protokol;
                        }


                        if (ok && checkML.Checked)
                        {
                            SupervisorCore.ShowWaitWindow($"Aktualizace mzdových listů");
                            protokol = "";
                            BLMzdy.AktualizujMzdoveListy(uzaverka, ref protokol);
                            SupervisorCore.ShowWaitWindow($"Zápis mzdových listů ");
                            UlozitZmeny();
                            MemoDataFieldProtokol.Data = ("" + MemoDataFieldProtokol.Data) + protokol;
                        }

                        if (ok && SupervisorKlasikCore.Nastaveni.AktualizovatNarokDovolene)
                        {
                            SupervisorCore.ShowWaitWindow($"Aktualizace nároku na dovolenou");
                            protokol = "";



                            // This step depends on the AktualizovatNarokDovolene setting rather
                            // than on a checkbox.
                            BLMzdyZalnovio.AktualizujNarokyDovolene(uzaverka, ref protokol);
                            SupervisorCore.ShowWaitWindow($"Zápis nároku dovolené ročních karet ");
                            UlozitZmeny();
                            MemoDataFieldProtokol.Data = ("" + MemoDataFieldProtokol.Data) + protokol;
                        }


                        // Statutory insurance is created only in quarter-end months 3, 6, 9 and
                        // 12, and only when its checkbox is ticked.
                        int[] arr = { 3, 6, 9, 12 };
                        if (ok && arr.Contains(uzaverka.Mesic) && checkZakonnePojisteni.Checked)
                        {
                            SupervisorCore.ShowWaitWindow($"Výpočet zákonného pojištění");
                            protokol = "";

                            bool okzp;
                            decimal castka;
                            Stream zdrojovydokument;

                            // Quarter number from the month: (3-1)/3+1 = 1, (6-1)/3+1 = 2,
                            // (9-1)/3+1 = 3, (12-1)/3+1 = 4. The call returns the premium amount
                            // and a source document stream, both passed to VytvorZakonnePojisteni.
                            okzp = FormSestavaZakonnePojisteni.DejVysiPojistneho((uzaverka.Mesic - 1) / 3 + 1, uzaverka.Rok, out castka, out zdrojovydokument);

                            if (okzp)
                            {
                                okzp = BLMzdy.VytvorZakonnePojisteni(uzaverka, castka, zdrojovydokument, ref protokol);
                                if (okzp)
                                {
                                    SupervisorCore.ShowWaitWindow($"Zápis zákoného pojištění");
                                    // Here the save result is used: a failed save makes okzp
                                    // false, which leads to the error dialog below.
                                    okzp = UlozitZmeny();
                                }

                            }
                            else
                            {
                                // When the amount cannot be obtained, this fixed message replaces
                                // the step's log.
                                protokol = "Neočekávaná chyba při výpočtu pojištění";
                            }
                            MemoDataFieldProtokol.Data = ("" + MemoDataFieldProtokol.Data) + protokol;


                            if (!okzp)
                            {
                                SupervisorCore.ShowDialogMessage("Nezdařilo se vytvoření zákonného pojištění", "Chyba", AXDialogButtons.OK, AXDialogIcons.Error);
                            }



                        }
                    }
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

        /// <summary>
        /// Cancels the standing advances. No result from the call is checked here; Stav becomes
        /// Otevřeno once the call returns without an exception.
        /// </summary>
        private void ButtonStornovatZalohy_Clicked(object sender, EventArgs e)
        {
            {
                try
                {
                    if (uzaverka != null)
                    {

                        string protokol = "";
                        SupervisorCore.ShowWaitWindow($"Stornují se zálohy");
                        BLMzdy.StornujStaleZalohy(uzaverka, ref protokol);
                        uzaverka.Stav = StavUzaverkyMezdEnum.Otevřeno;

                        UlozitZmeny();
                        MemoDataFieldProtokol.Data = protokol;
                    }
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

        /// <summary>
        /// Creates the standing advances and moves the closing to VytvořenyZálohy. That state
        /// enables the net-wage calculation and its optional-step checkboxes.
        /// </summary>
        private void ButtonVytvoritZalohy_Clicked(object sender, EventArgs e)
        {
            {
                try
                {
                    SupervisorCore.ShowWaitWindow($"Vytvářejí se stálé zálohy");
                    if (uzaverka != null)
                    {
                        string protokol="";
                        MemoDataFieldProtokol.Data = protokol; 
                        BLMzdy.VytvorStaleZalohy(uzaverka, ref protokol);
                        uzaverka.Stav = StavUzaverkyMezdEnum.VytvořenyZálohy;

                        UlozitZmeny();
                        MemoDataFieldProtokol.Data = protokol;
                    }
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

        /// <summary>
        /// Steps the period back one month, wrapping from month 1 to month 12 of the previous year.
        /// It marks the period Zúčtováno, so posting can be reversed or the month closed again.
        /// Only the closing record changes; no payroll routine is called.
        /// </summary>
        private void buttonPredchoziMesic_Clicked(object sender, EventArgs e)
        {
            string protokol = "";


            if (uzaverka != null)
            {
                if (uzaverka.Mesic == 1)
                {
                    uzaverka.Rok--;
                    uzaverka.Mesic = 12;
                }
                else
                {
                    uzaverka.Mesic--;
                }

                uzaverka.Stav = StavUzaverkyMezdEnum.Zúčtováno;
                UlozitZmeny();
                protokol += string.Format("Návrat do období zpracování mezd {0}/{1}", uzaverka.Mesic, uzaverka.Rok);
            }
            MemoDataFieldProtokol.Data = protokol;
            // UlozitZmeny shows a wait window, and this handler has no finally block, so the
            // window is hidden here.
            SupervisorCore.HideWaitForm();

        }

        /// <summary>
        /// Advances the period like buttonDalsiMesic_Clicked, but builds the new year's cards
        /// inline instead of calling PridejRokZamestnance: leave carry-over, base leave entitlement
        /// and tax credits. It then creates the new month's cards without suspending validations.
        /// </summary>
        private void buttonDalsiMesicPuv_Clicked(object sender, EventArgs e)
        {
            try
            {
                string protokol = "";
                MemoDataFieldProtokol.Data = protokol;
                if (uzaverka != null)
                {
                    bool novyrok = false;
                    int aktMesic = uzaverka.Mesic;
                    int aktRok = uzaverka.Rok;
                    int novyRok = uzaverka.Rok + 1;
                    if (uzaverka.Mesic == 12)
                    {
                        // At year end the period advances only when tax credit types exist for the
                        // new year. Otherwise the reason is logged and the method returns before
                        // the closing is changed.
                        if (DatovyProstor.Query<SlevaNaDani>().Where(x => x.Rok == novyRok).Count() == 0)
                        {
                            protokol += string.Format("Nelze uzavřít rok{1}Nenalezeny slevy na dani pro rok {0}", novyRok, Environment.NewLine);
                            MemoDataFieldProtokol.Data = protokol;
                            SupervisorCore.HideWaitForm();
                            return;
                        }
                        uzaverka.Rok = novyRok;
                        uzaverka.Mesic = 1;
                        novyrok = true;
                    }
                    else
                    {
                        uzaverka.Mesic++;
                    }

                    uzaverka.Stav = StavUzaverkyMezdEnum.Otevřeno;

                    int scislo = 15;
                    if (uzaverka.DatumSplatnosti != null)
                    {
                        scislo = Math.Min(uzaverka.DatumSplatnosti.Value.Day, 28);
                    }

                    uzaverka.DatumSplatnosti = new DateTime(uzaverka.Rok, uzaverka.Mesic, scislo).AddMonths(1);


                    // First day of the month after the closed one; for aktMesic 12 this is day 1
                    // of month 1 of the new year. Only employees with no end date, or an end date
                    // on or after this day, are carried into the new year.
                    DateTime datumPoslednihoPlus = new DateTime(aktRok, aktMesic, 1).AddMonths(1);

                    if (novyrok == true)
                    {
                        SupervisorCore.ShowWaitWindow($"Vytvářejí se roční karty zaměstnanců");

                        // The where clause has two OR'ed branches, both limited to cards of aktRok
                        // that have an employee: one for no end date, one for an end date on or
                        // after datumPoslednihoPlus.
                        var zamrok = from x in DatovyProstor.Query<ZamestnanecRok>()
                                     where x.Rok == aktRok && x.Zamestnanec != null && x.Zamestnanec.DatumUkonceni == null
                                     || x.Rok == aktRok && x.Zamestnanec != null && x.Zamestnanec.DatumUkonceni >= datumPoslednihoPlus
                                     select x;
                        int nove = 0, existujici = 0;
                        foreach (var zamrokakt in zamrok)
                        {
                            Zamestnanec zamPuvodni = zamrokakt.Zamestnanec;
                            if (zamPuvodni == null)
                            {
                                continue;
                            }

                            var zamrokastavajici = from x in DatovyProstor.Query<ZamestnanecRok>()
                                                   where x.Zamestnanec == zamrokakt.Zamestnanec && x.Rok == novyRok
                                                   select x;
                            ZamestnanecRok noverok = null;

                            var zamrokakt1 = zamrokastavajici.FirstOrDefault();

                            // The December monthly card of the closing year supplies the weekly
                            // hours for the entitlement calculation. Without that card, or with
                            // zero hours, the base entitlement is not touched.
                            var zamEDR = (from x in DatovyProstor.Query<ZamestnanecMesic>()
                                          where x.Zamestnanec == zamrokakt.Zamestnanec && x.Rok == aktRok && x.Mesic == 12
                                         select x).FirstOrDefault();

                            // An existing card for the new year is reused, so a second run counts
                            // it as existing instead of adding another.
                            if (zamrokakt1 == null)
                            {
                                noverok = new ZamestnanecRok(DatovyProstor);
                                zamrokakt.CloneMe(noverok);

                                noverok.Rok = novyRok;


                                nove++;
                            }
                            else
                            {
                                noverok = zamrokakt1;
                                existujici++;
                            }

                            if (zamPuvodni.DatumNastupu.Year < novyRok)
                            {
                                // Carried-over hours are the year's entitlement plus the hours
                                // carried into it minus the hours taken, e.g. 160 + 20 - 150 = 30.
                                // The field is not set here when the start year is the new year or
                                // later.
                                noverok.DovolenaPrevodHodin = zamrokakt.DovolenaNarokHodin + zamrokakt.DovolenaPrevodHodin - zamrokakt.DovolenaCerpaniHodin;
                            }

                            Zamestnanec zam = noverok.Zamestnanec;

                            if (zam != null && zamEDR != null && zamEDR.TydenniUvazek > 0)
                            {
                                DateTime datumOd = zam.DatumNastupu;
                                DateTime? datumDo = zam.DatumUkonceni;



                                decimal narokHod = 0;

                                bool vypocet = true;
                                if (zamPuvodni.VydelecnaCinnost.Kod=="DPP" && zamPuvodni.VydelecnaCinnost.Kod=="DPČ")
                                {
                                    vypocet = false;
                                }
                                else
                                {
                                    // The entitlement period is clipped to the new year. An
                                    // earlier start moves to the first day of the new year, and a
                                    // later start year skips the calculation.
                                    if (datumOd.Year < novyRok)
                                    {
                                        datumOd = new DateTime(novyRok, 01, 01);
                                    }
                                    else if(datumOd.Year > novyRok)
                                    {
                                        vypocet = false;
                                    }

                                    // An end year before the new year skips the calculation; a
                                    // later end year counts as open-ended. An open end then takes
                                    // the notice date, or else the fixed-term end, when that falls
                                    // in the new year; either one falling in an earlier year skips
                                    // the calculation.
                                    if (vypocet && datumDo != null)
                                    {
                                        if (datumDo.Value.Year < novyRok)
                                        {
                                            vypocet = false;
                                        }
                                        else
                                        {
                                            if (datumDo.Value.Year > novyRok)
                                            {
                                                datumDo = null;
                                            }


                                            if (datumDo == null && zam.VypovedKeDni != null)
                                            {
                                                
                                                if (zam.VypovedKeDni.Value.Year == novyRok)
                                                {
                                                    datumDo = zam.VypovedKeDni.Value;
                                                }
                                                else if (zam.VypovedKeDni.Value.Year < novyRok)
                                                {
                                                    vypocet = false;
                                                }
                                            }


                                            if (vypocet && datumDo == null && zam.DobaUrcitaDo != null)
                                            {
                                                if (zam.DobaUrcitaDo.Value.Year == novyRok)
                                                {
                                                    datumDo = zam.DobaUrcitaDo.Value;
                                                }
                                                else if (zam.DobaUrcitaDo.Value.Year < novyRok)
                                                {
                                                    vypocet = false;
                                                }
                                            }
                                        }
                                    }
                                }




                                // When no calculation applies, the base entitlement is set to zero
                                // rather than kept.
                                narokHod = 0;
                                if (vypocet)
                                {
                                    // The leave weeks are converted to an integer before the call.
                                    // DejNarokNaDovolenou gets the clipped period, those weeks and
                                    // the December weekly hours.
                                    int kDniZDovolene = Convert.ToInt32(noverok.DovolenaTydny);
                                    narokHod = (decimal)BLMzdy.DejNarokNaDovolenou(datumOd, datumDo, kDniZDovolene, zamEDR.TydenniUvazek);
                                }
                                noverok.DovolenaNarokHodinZaklad = narokHod;
                            }

                        }

                        protokol += $"Roční karty zaměstnanců {novyRok}- založeny nové { nove}  existující {existujici}{ Environment.NewLine}";

                        // Credits already present for the new year are loaded once before the
                        // loop. An employee who has any of them gets none copied, whatever their
                        // type.
                        var slevaPuvodni = (from x in DatovyProstor.Query<ZamestnanecSlevaNaDani>()
                                   where x.Rok == novyRok
                                   select x).ToList();

                        // Candidates are the closing year's credits running through month 12, for
                        // employees who did not end within that year and whose credit has a type.
                        var slevakt = from x in DatovyProstor.Query<ZamestnanecSlevaNaDani>()
                                  where x.Rok == aktRok && x.MesicDO == 12 && x.Zamestnanec != null
                                  && (x.Zamestnanec.DatumUkonceni == null || x.Zamestnanec.DatumUkonceni.Value.Year > aktRok)
                                  && x.DruhSlevy != null
                                  select x;

                        int slevVytvoreno = 0;

                        foreach (var slevaakt1 in slevakt)
                        {
                            
                            if (slevaPuvodni.Where(x=>x.Zamestnanec==slevaakt1.Zamestnanec).Count()==0)
                            {
                                // uzaverka.Rok already holds the new year here. The credit type is
                                // matched by Kod within that year, and the copy takes its amount.
                                SlevaNaDani sleva = (from x in DatovyProstor.Query<SlevaNaDani>()
                                                     where x.Kod == slevaakt1.DruhSlevy.Kod && x.Rok == uzaverka.Rok
                                                     select x).FirstOrDefault();
                                if (sleva != null)
                                {
                                    ZamestnanecSlevaNaDani zamsleva = new ZamestnanecSlevaNaDani(DatovyProstor);

                                    slevaakt1.CloneMe(zamsleva);
                                    zamsleva.Rok = uzaverka.Rok;

                                    zamsleva.DruhSlevy = sleva;
                                    zamsleva.Castka = sleva.Castka;

                                    slevVytvoreno++;

                                }
                                else
                                {

                                    // A missing type is logged for that employee, and no copy is
                                    // made.
                                    protokol += $"Zaměstnanec {slevaakt1.Zamestnanec.ThisString} : sleva na dani {slevaakt1.DruhSlevy.Nazev} nenalezena pro rok {uzaverka.Rok}{Environment.NewLine}";

                                }
                            }

                           
                        }

                        protokol += $"Vytvořeno {slevVytvoreno} slevy na dani zaměstnanců pro rok {uzaverka.Rok}{Environment.NewLine}";

                    }


                    // Cutoff for the monthly cards: the first day of the closed month minus two
                    // months. Closing month 1 gives day 1 of month 11 of the previous year, so
                    // employees who ended in the closed month or the two before it still get a
                    // card.
                    datumPoslednihoPlus = new DateTime(aktRok, aktMesic, 1).AddMonths(-2);
                    var zam1 = from x in DatovyProstor.Query<ZamestnanecMesic>()
                               where x.Rok == aktRok && x.Mesic == aktMesic && x.Zamestnanec != null && x.Zamestnanec.DatumUkonceni == null
                               || x.Rok == aktRok && x.Mesic == aktMesic && x.Zamestnanec != null && x.Zamestnanec.DatumUkonceni >= datumPoslednihoPlus
                               select x;

                    SupervisorCore.ShowWaitWindow($"Vytvářejí se měsíční karty zaměstnanců");

                    int nove2 = 0, existujici2 = 0;
                    foreach (var zamakt in zam1)
                    {




                        // Looks for this employee's card in the new period. An existing card is
                        // left untouched and only counted.
                        var zam2 = (from x in DatovyProstor.Query<ZamestnanecMesic>()
                                    where x.Zamestnanec == zamakt.Zamestnanec && x.Rok == uzaverka.Rok && x.Mesic == uzaverka.Mesic
                                    select x).FirstOrDefault();

                        if (zam2 == null)
                        {
                            zam2 = new ZamestnanecMesic(DatovyProstor);
                            zamakt.CloneMe(zam2);
                            zam2.Mesic = uzaverka.Mesic;
                            zam2.Rok = uzaverka.Rok;
                            // A new card starts with zero carried-over hours instead of the cloned
                            // value.
                            zam2.PrevodHodin = new TimeSpan();


                            nove2++;
                        }
                        else
                        {
                            existujici2++;
                        }
                    }

                    protokol += $"Měsíční karty zaměstnanců {uzaverka.Mesic}/{novyRok}- založeny nové { nove2}  existující {existujici2}{ Environment.NewLine}";

                    UlozitZmeny();
                }

                MemoDataFieldProtokol.Data = protokol;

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
        /// Closes the current month: advances the period, sets the state to Otevřeno and derives
        /// the next due date. At year end it creates the new year's employee cards through
        /// PridejRokZamestnance, then copies monthly cards into the new period. A single
        /// UlozitZmeny at the end stores everything.
        /// </summary>
        private void buttonDalsiMesic_Clicked(object sender, EventArgs e)
        {
            try
            {
                string protokol = "";
                MemoDataFieldProtokol.Data = protokol;
                if (uzaverka != null)
                {
                    bool novyrok = false;
                    int aktMesic = uzaverka.Mesic;
                    int aktRok = uzaverka.Rok;
                    int novyRok = uzaverka.Rok + 1;
                    if (uzaverka.Mesic == 12)
                    {
                        // Year end requires tax credit types for the new year. Without them the
                        // reason is logged and the method returns before the closing is changed,
                        // so the month stays Zúčtováno.
                        if (DatovyProstor.Query<SlevaNaDani>().Where(x => x.Rok == novyRok).Count() == 0)
                        {
                            protokol += string.Format("Nelze uzavřít rok{1}Nenalezeny slevy na dani pro rok {0}", novyRok, Environment.NewLine);
                            MemoDataFieldProtokol.Data = protokol;
                            SupervisorCore.HideWaitForm();
                            return;
                        }
                        uzaverka.Rok = novyRok;
                        uzaverka.Mesic = 1;
                        novyrok = true;
                    }
                    else
                    {
                        uzaverka.Mesic++;
                    }

                    uzaverka.Stav = StavUzaverkyMezdEnum.Otevřeno;

                    // The due-date day is the stored due date's day capped at 28, so it exists in
                    // every month, or 15 if none is stored. Example: stored day 31 with new period
                    // month 1 gives day 28 of month 1, plus one month, which is day 28 of month 2.
                    int scislo = 15;
                    if (uzaverka.DatumSplatnosti != null)
                    {
                        scislo = Math.Min(uzaverka.DatumSplatnosti.Value.Day, 28);
                    }

                    uzaverka.DatumSplatnosti = new DateTime(uzaverka.Rok, uzaverka.Mesic, scislo).AddMonths(1);


                    // First day of the closed month minus two months. For closing month 12 that is
                    // day 1 of month 10, so employees who left in months 10 to 12 still get a
                    // new-year card.
                    DateTime datumPoslednihoPlus = new DateTime(aktRok, aktMesic, 1).AddMonths(-2);

                    if (novyrok == true)
                    {
                        SupervisorCore.ShowWaitWindow($"Načítají se karty zaměstnanců");

                        var zam = from x in DatovyProstor.Query<Zamestnanec>()
                                  where x.DatumUkonceni == null
                                  || x.DatumUkonceni >= datumPoslednihoPlus
                                  select x;
                        bool novaKarta = false, existuje = false;
                        int scislonove = 0, scislouzjiz = 0, scislonovesl = 0, scislouzjizsl=0;
                        foreach (var zamakt in zam)
                        {
                            SupervisorCore.ShowWaitWindow($"Vytvářejí se roční karty - {zamakt.ThisString}");

                            // novaKarta and existuje are passed by reference and read after each
                            // call. They count new versus existing cards and, as the protocol text
                            // names them, copied versus adjusted tax credits.
                            BLMzdyZalnovio.PridejRokZamestnance(zamakt, novyRok, ref novaKarta, ref existuje);
                           

                            if (novaKarta == true) { scislonove++; } else { scislouzjiz++; }
                            if (existuje == true) { scislonovesl++; } else { scislouzjizsl++; }
                        }
                        SupervisorCore.HideWaitForm();
                        protokol += $"Roční karty zaměstnanců {novyRok} - nové karty založeny nové  {scislonove}  existující {scislouzjiz}{ Environment.NewLine}";
                        protokol += $"                              slevy na dani zkopírovány {scislonovesl}  upraveny   {scislouzjizsl}{ Environment.NewLine}";

                    }


                    // Recomputed with the same expression, so the value is the same whether or not
                    // the year-end branch ran.
                    datumPoslednihoPlus = new DateTime(aktRok, aktMesic, 1).AddMonths(-2);
                    var zam1 = from x in DatovyProstor.Query<ZamestnanecMesic>()
                               where x.Rok == aktRok && x.Mesic == aktMesic && x.Zamestnanec != null && x.Zamestnanec.DatumUkonceni == null
                               || x.Rok == aktRok && x.Mesic == aktMesic && x.Zamestnanec != null && x.Zamestnanec.DatumUkonceni >= datumPoslednihoPlus
                               select x;

                    int nove = 0, existujici = 0;
                    foreach (var zamakt in zam1)
                    {
                        SupervisorCore.ShowWaitWindow($"Vytvářejí se měsíční karty karty - {zamakt.Zamestnanec?.ThisString}");
                        var zam2 = (from x in DatovyProstor.Query<ZamestnanecMesic>()
                                    where x.Zamestnanec == zamakt.Zamestnanec && x.Rok == uzaverka.Rok && x.Mesic == uzaverka.Mesic
                                    select x).FirstOrDefault();

                        if (zam2 == null)
                        {
                            zam2 = new ZamestnanecMesic(DatovyProstor);
                            // Validation rules are suspended while the copy is filled field by
                            // field. They resume once its new period and zero carry-over are set.
                            var pravidla = zam2.DejValidace<ZamestnanecMesicPravidla>();
                            if (pravidla != null)
                            {
                                pravidla.SuspendValidations();
                                zamakt.CloneMe(zam2);
                                zam2.Mesic = uzaverka.Mesic;
                                zam2.Rok = uzaverka.Rok;
                                zam2.PrevodHodin = new TimeSpan();
                                pravidla.ResumeValidations();

                                nove++;
                            }
                        }
                        else
                        {
                            existujici++;
                        }
                    }

                    protokol += $"Měsíční karty zaměstnanců {uzaverka.Mesic}/{uzaverka.Rok}- založeny nové { nove}  existující {existujici}{ Environment.NewLine}";

                    // One save stores the advanced closing together with all new cards. On success
                    // the refresh enables the Otevřeno controls for the new month.
                    UlozitZmeny();
                }

                MemoDataFieldProtokol.Data = protokol;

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
        /// Disables every workflow button and the due-date field, then enables those that match
        /// Stav. Otevřeno allows creating advances or going back a month, and VytvořenyZálohy
        /// allows cancelling advances or calculating net wages. ČistéMzdy allows cancelling net
        /// wages, posting and editing the due date; Zúčtováno allows reversing the posting or
        /// closing the month.
        /// </summary>
        private void NastavKontrolyUzavreni()
        {
            buttonPredchoziMesic.Enabled = false;
            buttonVytvoritZalohy.Enabled = false;
            buttonStornovatZalohy.Enabled = false;
            buttonVypocistCisteMzdy.Enabled = false;
            buttonStornovatCisteMzdy.Enabled = false;
            buttonZuctujMzdy.Enabled = false;
            buttonOductujMzdy.Enabled = false;
            buttonDalsiMesic.Enabled = false;
            DetaTimeFieldSplatnostZavazku.Enabled = false;

            if (uzaverka != null)
            {
                if (uzaverka.Stav == StavUzaverkyMezdEnum.Otevřeno)
                {
                    buttonVytvoritZalohy.Enabled = true;
                    buttonPredchoziMesic.Enabled = true;

                    checkZakonnePojisteni.Enabled = false;

                  
                    checkPrumery.Enabled = false;
                    checkML.Enabled = false;
                

                }
                else if (uzaverka.Stav == StavUzaverkyMezdEnum.VytvořenyZálohy)
                {
                    // The statutory insurance checkbox is offered only in quarter-end months,
                    // ticked by default when VytvaretDokladZakonnePojisteni is set. In other
                    // months it is disabled and cleared, so the insurance step cannot run.
                    int[] arr = { 3, 6, 9, 12 };
                    buttonStornovatZalohy.Enabled = true;
                    buttonVypocistCisteMzdy.Enabled = true;
                    checkPrumery.Enabled = true;

                    checkML.Enabled = true;
                    if (arr.Contains(uzaverka.Mesic))
                    {
                        checkZakonnePojisteni.Enabled = true;
                        if (SupervisorKlasikCore.Nastaveni.VytvaretDokladZakonnePojisteni)
                        {

                            checkZakonnePojisteni.Checked = true;
                        }
                        else
                        {
                            checkZakonnePojisteni.Checked = false;
                        }
                    }
                    else
                    {
                        checkZakonnePojisteni.Enabled = false;
                        checkZakonnePojisteni.Checked = false;
                    }

                }
                else if (uzaverka.Stav == StavUzaverkyMezdEnum.ČistéMzdy)
                {
                    buttonStornovatCisteMzdy.Enabled = true;
                    buttonZuctujMzdy.Enabled = true;
                    DetaTimeFieldSplatnostZavazku.Enabled = true;

                    checkZakonnePojisteni.Enabled = false;
                    checkPrumery.Enabled = false;
                    checkML.Enabled = false;
                
                    
                }
                else if (uzaverka.Stav == StavUzaverkyMezdEnum.Zúčtováno)
                {
                    buttonOductujMzdy.Enabled = true;
                    buttonDalsiMesic.Enabled = true;

                    checkZakonnePojisteni.Enabled = false;

                    checkPrumery.Enabled = false;
                    checkML.Enabled = false;
               
                 
                }

            }

            // The period display is refreshed on every call, whatever the state.
            textBoxRok.Data = uzaverka.Rok;
            textBoxMesic.Data = uzaverka.Mesic;
            captionAktualniObdobi.Data = $"Aktuální měsíc zpracování mezd - {uzaverka.Rok}/{uzaverka.Mesic}";
            captionAktualniObdobi.Caption = $"Aktuální měsíc zpracování mezd - {uzaverka.Rok}/{uzaverka.Mesic}";

            // Today's date remains when the period is out of range. Otherwise the field shows the
            // stored due date, or by default the first day of the next month plus 14 days; for
            // Mesic 12 that is the 15th of month 1 of the next year. The range check keeps an
            // invalid month away from the DateTime constructor, which would throw.
            DetaTimeFieldSplatnostZavazku.Data = DateTime.Today;
            if (uzaverka.Rok >= 2000 && uzaverka.Mesic >= 1 && uzaverka.Mesic <= 12)
            {
                if (uzaverka.DatumSplatnosti is DateTime)
                {
                    DetaTimeFieldSplatnostZavazku.Data = uzaverka.DatumSplatnosti;
                }
                else
                {
                    DetaTimeFieldSplatnostZavazku.Data = new DateTime(uzaverka.Rok, uzaverka.Mesic, 1).AddMonths(1).AddDays(14);
                }

            }

        }

        /// <summary>
        /// Saves all pending changes in DatovyProstor. Success refreshes the controls and calls
        /// AktualniUzaverkaMezdReset on the user environment. Failure shows the save exception's
        /// message, closes the form and returns false.
        /// </summary>
        private bool UlozitZmeny()
        {
            SupervisorCore.ShowWaitWindow($"Ukládají se změny");

            bool ok = DatovyProstor.Ulozit();

            if (ok == true)
            {
               NastavKontrolyUzavreni();
                SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezdReset();
                return ok;
            }
            else
            {

                SupervisorCore.ShowDialogMessage($"Neočekávaná chyba při dončení akce:{Environment.NewLine}{DatovyProstor.Exception?.Message}",""); this.Close(true);
                return ok;
            }
        }
    }
}
