/*
 * Form for creating, editing and viewing a DodaciList, built on FormDoklad<DodaciList>. Callers
 * pass one-shot keys through [Parameter] properties and the Parameters collection. PoNacti applies
 * them to Doklad only in Zalozeni or Oprava, and most loaders clear their key once used.
 * GenerujMenu adds the action buttons, and PriAktualizaciMenu enables each one by StavEditace and
 * the document Typ. The payment button runs the "Kasa" action and stores the report key and copy
 * count it returns. DejKlicSestavy, TisknoutDokladPoUlozeni and DejPocetKopiiTiskuPoUlozeni then
 * read those values during the save that follows.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.XtraSplashScreen;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Rows;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class FormDokladDodListu : FormDoklad<DodaciList>
    {
        public FormDokladDodListu(AXFormTask task = null) : base(task)
        {
        }

        public override bool LzeTisknoutData
        {
            get
            {
                // Because the conditional operator binds more loosely than &&, this reads as (not
                // Zobrazeni and Typ is Prodejka) ? false : base. A Prodejka being created or
                // edited therefore cannot be printed. With a null Doklad, Typ compares as null,
                // the test fails and the base value is used.
                return StavEditace != TypPraceSDatyEnum.Zobrazeni && Doklad?.Typ == TypDodacihoListuEnum.Prodejka ? false : base.LzeTisknoutData;
            }
        }

        #region byPredVratkouKTetoPrijemce

        /// <summary>
        /// Created in GenerujMenu, so it stays null when Projekt2010 returns early, which is why
        /// PriAktualizaciMenu checks for null.
        /// </summary>
        Torravio.Framework.Application.AXMenuButton tlacitkoFakturovat;
        [Parameter]
        public Int32 KlicPuvodniDLProVratku { get; set; }
        /// <summary>
        /// Links the document to the earlier DodaciList whose key came in KlicPuvodniDLProVratku;
        /// zero or negative keys and a null Doklad are ignored.
        /// </summary>
        public void NactiVratkuPodlePuvodnihoDL()
        {
            if (KlicPuvodniDLProVratku <= 0)
                return;
            if (Doklad == null)
                return;

            var chyba = "";
            // The object is fetched through Doklad.Session, so the PuvodniDL reference belongs to
            // the same session as the document it is assigned to.
            Doklad.PuvodniDL = Doklad.Session.GetObjectByKey<DodaciList>(KlicPuvodniDLProVratku);
            // Resetting the key to 0 stops the next PoNacti in Zalozeni or Oprava from assigning
            // PuvodniDL again.
            KlicPuvodniDLProVratku = 0;
            if (!string.IsNullOrWhiteSpace(chyba))
            {
                SupervisorCore.ShowDialogMessage(chyba);
                return;
            }
        }



        #endregion
        [Parameter]
        public IEnumerable<Int32> KliceObjenavekKNacteni{ get;set;}
        /// <summary>
        /// Hands the order keys to Doklad.NactiPohybyZObjednavekDoslych, which reports problems as
        /// text through the ref chyba argument.
        /// </summary>
        public void NactiObjednavky()
        {
            if (KliceObjenavekKNacteni == null)
            {
                return;
            }
            if (Doklad == null)
            {
                return;
            }
            var chyba = "";
            Doklad.NactiPohybyZObjednavekDoslych(KliceObjenavekKNacteni, ref chyba);
            // Cleared before the error check, so the keys are used once even when loading reported
            // a message.
            KliceObjenavekKNacteni = null;
            if (!string.IsNullOrWhiteSpace(chyba))
            {
                SupervisorCore.ShowDialogMessage(chyba);
                return;
            }
        }
        [Parameter]
        public Int32? KlicZakazkyKVyuctovani { get; set; }
        /// <summary>
        /// Loads a service order's billing data into the document through the order's
        /// ServisniZakazkaValidace. Unlike the other loaders, the key is cleared only after a
        /// successful lock and load. A failed lock or an exception leaves it set, so a later
        /// PoNacti in Zalozeni or Oprava tries again.
        /// </summary>
        public void VyuctujZakazku()
        {
            if (KlicZakazkyKVyuctovani == null)
                return;


            var doklad = Doklad;
            if (doklad == null)
                return;

            // KlicZakazkyKVyuctovani is nullable, but it was already checked for null above, so
            // this compares Oid with its value.
            var zakazka = doklad.Session.Query<ServisniZakazka>().FirstOrDefault(x => x.Oid == KlicZakazkyKVyuctovani);


            string chyba = "";
            if (zakazka == null)
            {
                chyba = "Nepodařilo se načíst zakázku";
            }
            else
            {
                // The wait window covers both the lock and the load.
                SupervisorCore.ShowWaitWindow("načítám podklady k fakturaci ...");
                try
                {
                    // ZablokujKOprave returning false means the order could not be locked, and
                    // nothing is loaded.
                    if (!zakazka.ZablokujKOprave())
                    {
                        chyba = "Nepodařilo se zablokovat zakázku";
                    }
                    else
                    {
                        // DejValidace may yield null, in which case nothing is loaded but the key
                        // below is still cleared.
                        zakazka.DejValidace<ServisniZakazkaValidace>()
                            ?.NactiDLzeServisniZakazky(zakazka, doklad);

                        KlicZakazkyKVyuctovani = null;
                    }
                }
                catch(Exception e)
                {
                    // The exception's message is collected like any other error and shown in the
                    // dialog below instead of escaping PoNacti.
                    chyba = e.Message;
                }
                // The catch takes every exception, so this line is reached after both the success
                // and the failure path and the wait window is always hidden.
                SupervisorCore.HideWaitForm();
            }

            if (!string.IsNullOrWhiteSpace(chyba))
            {
                SupervisorCore.ShowDialogMessage(chyba);
            }
        }

        [Parameter]
        public Int32 KlicZapujckyKNacteni { get; set; }
        /// <summary>
        /// Fills the document header from the record with key KlicZapujckyKNacteni through
        /// NactiHlavickuZeZapujcky. As with the order loader, the key is reset to 0 whether or not
        /// an error text came back.
        /// </summary>
        public void NactiZapujcku()
        {
            if (KlicZapujckyKNacteni <= 0)
                return;
            if (Doklad == null)
                return;

            var chyba = "";
            Doklad.NactiHlavickuZeZapujcky(KlicZapujckyKNacteni, ref chyba);
            KlicZapujckyKNacteni = 0;
            if (!string.IsNullOrWhiteSpace(chyba))
            {
                SupervisorCore.ShowDialogMessage(chyba);
                return;
            }
        }

        [Parameter]
        public IEnumerable<Int32> KlicZakazkyKNacteni { get; set; }

        /// <summary>
        /// Runs after base.PoNacti has loaded the document. Only while creating or editing does it
        /// apply, in this order: the incoming orders, the original DL, the service order billing,
        /// the loan header and the two Parameters entries. In Zobrazeni the keys are left
        /// untouched.
        /// </summary>
        public override void PoNacti()
        {
            base.PoNacti();
            if (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava)
            {
                NactiObjednavky();
            }
            if (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava)
            {
                NactiVratkuPodlePuvodnihoDL();
            }

            if (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava)
            {
                VyuctujZakazku();
            }
            if (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava)
            {
                NactiZapujcku();
            }
            if (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava)
            {
                // Read from the Parameters collection by name and passed unchanged as the key. The
                // Zakazka is taken from DatovyProstor.Session, and nothing is assigned when Doklad
                // is null.
                var KlicZakazky = Parameters["klicZakazkyKNacteni"];
                if (KlicZakazky != null)
                {
                    if (Doklad != null)
                        Doklad.Zakazka = DatovyProstor.Session.GetObjectByKey<Zakazka>(KlicZakazky);

                }
                // Any non-null value is stored as its ToString text in DopravniDispozice.
                var DopravniDispozice = Parameters["klicDopravniDispozice"];
                if (DopravniDispozice != null)
                {
                    if (Doklad != null)
                        Doklad.DopravniDispozice = DopravniDispozice.ToString();

                }
            }

        }


        /// <summary>
        /// Adds this form's action buttons after the base menu. With Projekt2010 none are created,
        /// and every button field stays null.
        /// </summary>
        public override void GenerujMenu()
        {
            base.GenerujMenu();


            if (SupervisorKlasikCore.Projekt2010)
                return;



            tlacitkoNactiZObjednavek = PridejTlacitkoAkce("NacistZObjednavky", tlacitkoNactiZObjednavek_Clicked);
            tlacitkoNactiZObjednavek.ImageName = "Backward";
            tlacitkoNactiZObjednavek.Caption = "Načíst z objednávky";

            tlacitkoNactiZPrijemek = PridejTlacitkoAkce("NactiZPrijemek", tlacitkoNactiZPrijemek_Clicked);
            tlacitkoNactiZPrijemek.ImageName = "Download";
            tlacitkoNactiZPrijemek.Caption = "Načíst z příjemky";

            tlacitkoFakturovat = PridejTlacitkoAkce("Fakturovat", tlacitkoFakturovat_Clicked);
            tlacitkoFakturovat.ImageName = "Forward";
            tlacitkoFakturovat.Caption = "Vystavit fakturu";


            // The signature button is always enabled here, and PriAktualizaciMenu never changes
            // it.
            tlacitkoPodepsat = PridejTlacitkoAkce("Podepsat", SignButton_Clicked);
            tlacitkoPodepsat.ImageName = "icon%20builder/security_fingerprint";
            tlacitkoPodepsat.Caption = SupervisorCore.Translate("Podepsat");
            tlacitkoPodepsat.Enabled = true;

            // The carrier label buttons exist only if at least one VydejniMisto record is present
            // when the menu is built. Records added later do not add them until the menu is
            // generated again.
            if (DataSpace.Session.Query<VydejniMisto>().Any())
            {
                tlacitkoDopravce = PridejTlacitkoAkce("Předat dopravci", tlacitkoBalikobot_Clicked);
                tlacitkoDopravce.ImageName = "dashboards/cards";
                tlacitkoDopravce.Caption = "Balíkobot - tisk štítků";

                tlacitkoDopravceDrop = PridejTlacitkoAkce("Drop Předat dopravci", tlacitkoBalikobotDrop_Clicked);
                tlacitkoDopravceDrop.ImageName = "spreadsheet/resetrange";
                tlacitkoDopravceDrop.Caption = "Balíkobot - zrušení štítků";
            }

            // The packaging button depends on the DOplnitObalyNaDL setting, and PriAktualizaciMenu
            // checks the same setting before touching it.
            if (SupervisorKlasikCore.Nastaveni.DOplnitObalyNaDL)
            {
                tlacitkoDoplnObaly = PridejTlacitkoAkce("tlacitkoDoplnObaly", tlacitkoDoplnObaly_Clicked);
                tlacitkoDoplnObaly.ImageName = "icon%20builder/shopping_box";
                tlacitkoDoplnObaly.Caption = "Doplnit obaly";
            }

            tlacitkoRozpisNaSarze = PridejTlacitkoAkce("tlacitkoRozpisNaSarze", tlacitkoRozpisNaSarze_Clicked);
            tlacitkoRozpisNaSarze.ImageName = "icon%20builder/shopping_box";
            tlacitkoRozpisNaSarze.Caption = "Rozepsat doklad na šarže";


            // Pay button with the F10 shortcut; PriAktualizaciMenu later enables it only for a
            // Prodejka.
            ZaplatitButton = PridejTlacitkoAkce("Zaplatit", ZaplatitButton_Clicked);
            ZaplatitButton.Caption = "Zaplatit (F10)";
            ZaplatitButton.ImageName = "Currency";
            ZaplatitButton.ShortCut = "F10";
            ZaplatitButton.ImageVisibility = Torravio.Framework.Application.AXControl.AXImageVisibilityEnum.Any;
            ZaplatitButton.Enabled = true;
        }


        AXMenuButton tlacitkoNactiZObjednavek;
        AXMenuButton tlacitkoDopravce;
        AXMenuButton tlacitkoDopravceDrop;
        AXMenuButton tlacitkoNactiZPrijemek;
        AXMenuButton tlacitkoDoplnObaly;
        AXMenuButton tlacitkoRozpisNaSarze;

        /// <summary>
        /// Acts only when raised by an AXMenuItem whose Form is a FormDoklad. It captures a
        /// signature image into sign.png in the temp folder. The call is passed the subject's
        /// default contact name and the document's ThisString, and it returns true when an image
        /// was taken.
        /// </summary>
        async void SignButton_Clicked(object? sender, EventArgs e)
        {
            if ((sender as AXMenuItem)?.Form is FormDoklad)
            {
                try
                {
                    var data = this.Doklad;
                    if (data != null)
                    {
                        var path = Path.Combine(Path.GetTempPath(), "sign.png");
                        if (await Supervisor.GetSignotecSign(path,
                            data.Subjekt?.VychoziVazba?.OsobaNazev,
                            data.ThisString))
                        {
                            // The capture is awaited, so the form may have been closed meanwhile.
                            // In that case nothing is saved and the user is told so.
                            if (IsDisposed)
                            {
                                SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Podpis byl pořízen, ale formulář byl mezitím zavřen. Uložení nebylo provedeno."));
                                return;
                            }

                            // The document is saved before the signature is attached and again
                            // afterwards. The Guid is read with the null-forgiving operator at the
                            // Podepis call. The session argument is passed only while data.IsNew
                            // is true; otherwise null is passed.
                            data.Save();
                            DatovyObjekt.Podepis(data.Guid!.Value, File.ReadAllBytes(path),
                                 new AxSignatureMetadata()
                                 {
                                     DateTimeUTC = DateTime.UtcNow,
                                     DocumentName = "",
                                     DocumentType = AxSignatureMetadata.VerifyTypeEnum.None,
                                     Name = "Podpis",
                                 },
                                 PodpisObjektu.TypObrazkuPodpisuEnum.vektor
                                 , null, data.IsNew ? data.Session : null);

                            data.Save();
                            data.PodpisReload();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // This is an async void handler, so every failure, including file and capture
                    // errors, is shown here rather than left unhandled.
                    SupervisorCore.ShowException(ex);
                }
            }
        }


        /// <summary>
        /// Cancels the carrier labels, only in Zobrazeni. It then calls Zobrazit to redisplay the
        /// document after the awaited call.
        /// </summary>
        async void tlacitkoBalikobotDrop_Clicked(object sender, EventArgs e)
        {
            if ((StavEditace == TypPraceSDatyEnum.Zobrazeni))
            {
                var dl = Doklad;
                if (dl != null)
                {

                    await DodaciList.PredejDopravciDrop(dl);
                    Zobrazit();
                }
            }
        }
        /// <summary>
        /// Hands the document to the carrier, only in Zobrazeni; unlike the cancel handler, it does
        /// not redisplay afterwards.
        /// </summary>
        async void tlacitkoBalikobot_Clicked(object sender, EventArgs e)
        {
            if ((StavEditace == TypPraceSDatyEnum.Zobrazeni))
            {
                await ChovaniDodacichlistu.PredejDopravci(Doklad);
            }
        }
        /// <summary>
        /// ID klice sestavy, ktery se zvolil v oknu kasa před uložením dokladu.
        /// </summary>
        Int32? klicsestavyzvolenypreszaplatit;
        /// <summary>
        /// Copy count chosen in the payment dialog; null means the base class decides how many
        /// copies to print.
        /// </summary>
        Int32? pocetkopii;
        /// <summary>
        /// Returns the report key picked during payment and clears it, so it applies to one print
        /// only. Every later call returns null until the next payment.
        /// </summary>
        public override Int32? DejKlicSestavy()
        {
           var i= klicsestavyzvolenypreszaplatit;
            klicsestavyzvolenypreszaplatit = null;
            return i;
        }

        /// <summary>
        /// With pocetkopii null, the lifted comparison is false and the base value decides. For
        /// example, 2 forces printing, while 0 or null leaves it to the base class.
        /// </summary>
        public override bool TisknoutDokladPoUlozeni 
            => pocetkopii > 0 || base.TisknoutDokladPoUlozeni;

        public override int DejPocetKopiiTiskuPoUlozeni()
        {
            if (pocetkopii == null)
                return base.DejPocetKopiiTiskuPoUlozeni();
            return pocetkopii.Value;
        }

        /// <summary>
        /// Runs the "Kasa" action and casts its result. Item1 confirms payment, Item2.Item1 is the
        /// report key and Item2.Item2 the copy count. A result of any other shape throws on the
        /// cast and is shown by the catch below. When Item1 is false, nothing is stored or saved.
        /// </summary>
        private async void ZaplatitButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                var res = (Tuple<bool, Tuple<int?, int>>)await (Task<object>)SupervisorCore.PlatformSuperVisor.RunAction("Kasa", this);

                if (res.Item1)
                {
                    klicsestavyzvolenypreszaplatit = res.Item2.Item1;
                    pocetkopii = res.Item2.Item2;

                    // If the document's template is a SablonaDodaciList with
                    // PoriditNovyDokladPoZaplaceni set, the form saves and starts a new document
                    // instead of closing. That call is not awaited, and the method returns at
                    // once.
                    if(this.Doklad?.Sablona is SablonaDodaciList sdl)
                    {
                        if (sdl.PoriditNovyDokladPoZaplaceni)
                        {
                            UlozitAPoriditAsync("Ukládám prodejku ...");
                            return;
                        }
                    }

                    UlozitAZavrit();
                }
            }
            catch(Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
        }
        AXMenuButton ZaplatitButton;
        AXMenuButton tlacitkoPodepsat;

        /// <summary>
        /// Returns true only when the "OdpipaniDokladu" action yields the boolean true; null or any
        /// other result gives false.
        /// </summary>
        async Task<bool> ZobrazitDialogOdpipaniDokladu()
        {
            var res = await (Task<object>)SupervisorCore.PlatformSuperVisor.RunAction("OdpipaniDokladu", this);
            var somethingDone = false;
            if (res is bool rrrr)
            {
                somethingDone = rrrr;
            }

            return somethingDone;
        }
        /// <summary>
        /// Opens the dialog only when a document is loaded, and ignores its true or false result.
        /// </summary>
        async void tlacitkoOdpipat_Clicked(object sender, EventArgs e)
        {
            if (Doklad != null)
            {
                await ZobrazitDialogOdpipaniDokladu();
            }
        }
        /// <summary>
        /// Every button is null-checked because GenerujMenu may have skipped it, either through
        /// Projekt2010 or through the VydejniMisto and DOplnitObalyNaDL conditions.
        /// </summary>
        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
            if (tlacitkoFakturovat != null)
            {
                // Invoicing and both carrier buttons require a viewed document of Typ Dodací_list.
                tlacitkoFakturovat.Enabled = StavEditace == TypPraceSDatyEnum.Zobrazeni &&
                    this.Data is DodaciList
                    && ((DodaciList)this.Data).Typ == TypDodacihoListuEnum.Dodací_list;
            }
            if (tlacitkoDopravce != null)
            {
                tlacitkoDopravce.Enabled = StavEditace == TypPraceSDatyEnum.Zobrazeni &&
                    this.Data is DodaciList
                    && ((DodaciList)this.Data).Typ == TypDodacihoListuEnum.Dodací_list;
            }
            if (tlacitkoDopravceDrop != null)
            {
                tlacitkoDopravceDrop.Enabled = StavEditace == TypPraceSDatyEnum.Zobrazeni &&
                    this.Data is DodaciList
                    && ((DodaciList)this.Data).Typ == TypDodacihoListuEnum.Dodací_list;
            }
            if (tlacitkoNactiZObjednavek != null)
            {
                tlacitkoNactiZObjednavek.Enabled = StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava;
            }
            if (tlacitkoNactiZPrijemek != null)
            {
                tlacitkoNactiZPrijemek.Enabled = StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava;
            }
            if (SupervisorKlasikCore.Nastaveni.DOplnitObalyNaDL && tlacitkoDoplnObaly != null)
            {
                tlacitkoDoplnObaly.Enabled = StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava;
            }
            // This block only turns off save buttons the base left enabled. For a Prodejka, all
            // four become disabled; for other types they keep the base state, and it never enables
            // any of them.
            if (SupervisorKlasikCore.Nastaveni.NovaProdejkaPouzePresZaplatit)
            {
                if (AXSaveMenuButton?.Enabled == true)
                {
                    AXSaveMenuButton.Enabled = this.Doklad?.Typ != TypDodacihoListuEnum.Prodejka;
                }
                if (AXSaveAndCloseMenuButtonItem?.Enabled == true)
                {
                    AXSaveAndCloseMenuButtonItem.Enabled = this.Doklad?.Typ != TypDodacihoListuEnum.Prodejka;
                }
                if (AXSaveAndNewMenuButton?.Enabled == true)
                {
                    AXSaveAndNewMenuButton.Enabled = this.Doklad?.Typ != TypDodacihoListuEnum.Prodejka;
                }
                if (AXSaveAndCopyMenuButton?.Enabled == true)
                {
                    AXSaveAndCopyMenuButton.Enabled = this.Doklad?.Typ != TypDodacihoListuEnum.Prodejka;
                }
            }
            // With no document loaded, the pay button keeps its previous Enabled state.
            if (ZaplatitButton != null && Doklad != null)
            {
                ZaplatitButton.Enabled = Doklad.Typ == TypDodacihoListuEnum.Prodejka && !base.ReadOnly;
            }
            if (tlacitkoRozpisNaSarze != null)
            {
                tlacitkoRozpisNaSarze.Enabled = StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava;
            }
        }

        /// <summary>
        /// Works only in Zobrazeni. If the DodaciList has no invoice yet, a new FakturaVystavena
        /// form is opened with this document's Oid. Otherwise the linked invoice is opened for
        /// editing. In either case the receiving form loads the DodaciList only when it opened in
        /// the expected mode.
        /// </summary>
        void tlacitkoFakturovat_Clicked(object sender, EventArgs e)
        {
            if (StavEditace == TypPraceSDatyEnum.Zobrazeni)
            {
                if (this.Doklad != null)
                {
                    var dodaciList = this.Doklad;
                    if (dodaciList.Faktura == null)
                    {
                        var sablona = dodaciList.Sablona;
                        if (sablona is SablonaDodaciList sdd)
                        {
                            // The template's series is used when it sets either the series object
                            // or a non-blank series code. Otherwise the invoice is created below
                            // without a series argument.
                            if (sdd.RadaFakturHodnota != null ||
                                string.IsNullOrWhiteSpace(sdd.KodRadyFakturHodnota) == false)
                            {
                                var rada = sdd.RadaFakturHodnota;

                                if (rada == null)
                                {
                                    // Looks up a series by code. It picks the UcetniRok whose
                                    // DatumOd to DatumDo range contains the document date, for
                                    // example a date inside the range of the current accounting
                                    // year. It then takes the first RadaDokladu for
                                    // FakturaVystavena's data info in that year with Rada equal to
                                    // the code. If nothing matches, rada stays null and is passed
                                    // as is.
                                    var datainfoDL = SupervisorKlasikCore.DejDataInfo(typeof(FakturaVystavena), sdd.Session);
                                    var rokOid = sdd.Session.Query<UcetniRok>().Where(x => x.DatumOd.Date <= dodaciList.Datum.Date && x.DatumDo.Date >= dodaciList.Datum.Date).FirstOrDefault()?.Oid;
                                    rada = sdd.Session.Query<RadaDokladu>().Where(x =>
                                        x.TypDokladu != null && x.TypDokladu == datainfoDL &&
                                        x.UcetniRok.Oid == rokOid &&
                                        x.Rada == sdd.KodRadyFakturHodnota).FirstOrDefault();
                                }

                                var temp = ChovaniAplikace.ZalozData(this, typeof(FakturaVystavena), rada);
                                if (temp is FormDokladFakturaVystavena newForm)
                                {
                                    newForm.KliceDodacichListuKNacteni = new[] { this.Doklad.Oid };
                                    if (newForm.StavEditace == TypPraceSDatyEnum.Zalozeni)
                                    {
                                        newForm.NactiDodaciListy();
                                    }
                                }
                                // Returning here keeps the no-series creation below from also
                                // running.
                                return;
                            }
                        }
                        // Fallback when the template is not a SablonaDodaciList or names no series
                        // at all.
                        var tempIac = ChovaniAplikace.ZalozData(this, typeof(FakturaVystavena));

                        if (tempIac is FormDokladFakturaVystavena newIacForm)
                        {
                            newIacForm.KliceDodacichListuKNacteni = new[] { this.Doklad.Oid };
                            if (newIacForm.StavEditace == TypPraceSDatyEnum.Zalozeni)
                            {
                                newIacForm.NactiDodaciListy();
                            }
                        }
                    }
                    else
                    {
                        // An existing invoice is opened for editing, and this DodaciList is
                        // reloaded into it only if that form actually opened in Oprava.
                        var temp = ChovaniAplikace.OpravData(typeof(FakturaVystavena), dodaciList.Faktura.Oid);
                        if (temp is FormDokladFakturaVystavena opravenyForm)
                        {
                            opravenyForm.KliceDodacichListuKNacteni = new[] { this.Doklad.Oid };
                            if (opravenyForm.StavEditace == TypPraceSDatyEnum.Oprava)
                            {
                                opravenyForm.NactiDodaciListy();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs the order-import action against this form, only while creating or editing.
        /// </summary>
        void tlacitkoNactiZObjednavek_Clicked(object sender, EventArgs e)
        {
            if (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava)
            {
                if (this.Doklad != null)
                {
                    var akce = new NacteniObjednavekDoDLAkce();
                    akce.SpustAkci(this);
                }
            }
        }
        /// <summary>
        /// Runs the receipt-import action against this form under the same mode and document
        /// conditions.
        /// </summary>
        void tlacitkoNactiZPrijemek_Clicked(object sender, EventArgs e)
        {
            if (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava)
            {
                if (this.Doklad != null)
                {
                    var akce = new NacteniPrijemekDoDLAkce();
                    akce.SpustAkci(this);
                }
            }
        }
        /// <summary>
        /// Refills sale prices on the document through DoplnProdejniCeny with a null argument; only
        /// while creating or editing.
        /// </summary>
        void tlacitkodoplneniCen_Clicked(object sender, EventArgs e)
        {
            if ((StavEditace == TypPraceSDatyEnum.Oprava ||
                StavEditace == TypPraceSDatyEnum.Zalozeni))
            {
                if (this.Doklad != null)
                {
                    this.Doklad.DoplnProdejniCeny(null);
                }
            }
        }



        /// <summary>
        /// Works out packaging lines from the product lines. Each line's quantity is added to every
        /// packaging of its product. Each total is then divided by that packaging's per-unit
        /// capacity and rounded up. For example, lines of 25 and 10 units packed 12 per box give
        /// 35, and Math.Ceiling(35 / 12) sets 3 boxes.
        /// </summary>
        private void tlacitkoDoplnObaly_Clicked(object? sender, EventArgs e)
        {
            var mnozstviObalu = new List<CursorObalyDL>();
            if ((StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava))
            {
                var dl = Doklad;
                if (dl != null)
                {
                    // ToList snapshots the lines, and new packaging lines are added only in the
                    // second loop, after this one has finished.
                    foreach (var item in dl.PohybyProduktu.ToList())
                    {
                        if (item.Produkt != null)
                        {
                            foreach (var obal in item.Produkt.Obaly)
                            {
                                // Packaging entries are merged by their Obal product. The per-unit
                                // capacity is taken from the first entry met for that product.
                                var itemNew = mnozstviObalu.FirstOrDefault(x => x.Obal == obal.Obal);
                                if (itemNew == null)
                                {
                                    itemNew = new CursorObalyDL()
                                    {
                                        Obal = obal.Obal,
                                        MnozstviVObalu = obal.Mnozstvi
                                    };
                                    mnozstviObalu.Add(itemNew);
                                }
                                itemNew.Mnozstvi += item.Mnozstvi;
                            }
                        }
                    }

                    foreach (var obal in mnozstviObalu)
                    {
                        // An existing line for the packaging product gets its quantity
                        // overwritten, not increased. Otherwise a new PohybProduktu is created in
                        // the document's session and appended.
                        var existujiciObal = dl.PohybyProduktu.FirstOrDefault(x => x.Produkt == obal.Obal);

                        if (existujiciObal == null)
                        {
                            existujiciObal = new PohybProduktu(dl.Session);
                            dl.PohybyProduktu.Add(existujiciObal);
                            existujiciObal.Produkt = obal.Obal;
                        }
                        var mnobalu = obal.MnozstviVObalu;
                        // A capacity of 0 is treated as 1, so the division cannot fail and the
                        // total quantity itself becomes the count.
                        if (mnobalu == 0)
                        {
                            mnobalu = 1;
                        }
                        var jeden = Math.Ceiling(obal.Mnozstvi / mnobalu);
                        existujiciObal.Mnozstvi = jeden;
                    }
                }
            }
        }
        /// <summary>
        /// Per-packaging accumulator: Obal is the packaging product, Mnozstvi the summed line
        /// quantity and MnozstviVObalu the capacity of one package.
        /// </summary>
        private class CursorObalyDL
        {
            /// <summary>
            /// produkt
            /// </summary>
            public Produkt Obal { get; set; }

            public Double Mnozstvi { get; set; }
            public Double MnozstviVObalu { get; set; }
        }
        /// <summary>
        /// Asks DodaciListValidace to split the product issues by batch. Its text result is then
        /// shown as a message, even when empty. Without a validation object nothing happens.
        /// </summary>
        private void tlacitkoRozpisNaSarze_Clicked(object? sender, EventArgs e)
        {
            if ((StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava))
            {
                var dl = Doklad;
                if (dl != null)
                {
                    var val = dl.DejValidace<DodaciListValidace>();
                    if (val != null)
                    {
                        var veta = "";
                        val.RozepisVydejeProduktuNaSarze(dl, ref veta);
                        SupervisorCore.ShowDialogMessage(veta, "");
                    }
                }
            }
        }
    }
}
