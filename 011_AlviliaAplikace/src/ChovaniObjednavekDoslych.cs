/*
 * Supplies the behaviour of received orders (ObjednavkaDosla) to the framework, which binds it
 * through the AXProxy attribute. Overrides decide what a click on a data member opens, which named
 * filters and lookup criteria apply, and which menu buttons a book or document form shows. Most
 * button handlers read the form from the sending AXMenuItem, take the focused or selected record
 * keys and refuse editable forms outside display mode. They then either hand the keys to a detail
 * form before Poridit or Opravit and Show, or work in their own DatovyProstor saved with
 * Save(true) and report a text protocol in a dialog. Static members run batch jobs outside the
 * forms: order imports from two e-shop XML layouts and from CSV files, mass issue of advance
 * invoices, post-import correction of payment and delivery methods, and creation of stock
 * transfers.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Alvilia.Aplikace.BLRizenySklad;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using static Torravio.Framework.SupervisorCore;
using static Alvilia.Aplikace.Doklad;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ObjednavkaDosla))]
    public partial class ChovaniObjednavekDoslych : ChovaniDokladu
    {
        /// <summary>
        /// Static, so a single value is shared by every instance in the process; it starts as
        /// false.
        /// </summary>
        public static bool PouzeObjednavky = false;

        #region PRACE S DATY

        // Overrides 
        public override void OdskocZDat(Object data, String jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
        {
            // The e-shop order number opens the stored EshopUrl and skips base handling. When the
            // record has no URL, control falls through to the checks below and finally to
            // base.OdskocZDat.
            if (jakodClen == "HS_Obj")
            {
                String url = dat.GetValue<string>("EshopUrl", null, true);
                if (url != null)
                {
                    OpenUrl(url);
                    return;
                }
            }
            // Both branches return, so a click on the last delivery note's transport state never
            // reaches the generic handling at the end of the method.
            if (jakodClen == "PoslDodaciList.StavPrepravy")
            {
                string text = data as String;
                // Only the exact text "Štítky" takes this branch; null data or any other text
                // opens the carrier link instead.
                if (text != null && text == "Štítky")  
                {

                    // Passes base the delivery note's display string together with a matching
                    // member path, so base handles the click as if the delivery note itself had
                    // been clicked rather than its transport state.
                    String pomdata = "PoslDodaciList.ThisString";
                    base.OdskocZDat(dat.GetValue<string>(pomdata, null, true), pomdata, dat, zPrvku );
                   
                }
                else
                {
                    // The link is read from the last delivery note and passed to OpenUrl as read.
                    OpenUrl(dat.GetValue<string>("PoslDodaciList.OdkazNaPrepravu", null, true));
                }
                return;
            }
            // Any member path that contains "ProvozovnaAdresa" shows its text on a web map. The
            // null-conditional makes a null member name count as no match, so such calls go on to
            // base.
            if ((data is string) && (jakodClen?.Contains("ProvozovnaAdresa") == true))
            {
                OpenOnWebMap((string)data, SupervisorCore.MapProviderEnum.Mapy_cz);
                return;
            }

            // Everything not matched above keeps the inherited behaviour.
            base.OdskocZDat(data, jakodClen, dat, zPrvku);
        }


        /// <summary>
        /// The two extra filters come after the inherited ones. Their criteria are not built here:
        /// each filter subscribes to CustomCriteria, so the picking simulation runs only when the
        /// user actually applies that filter.
        /// </summary>
        public override IList<AXNamedFilter> DejPojmenovaneFiltry(AXNamedFilters doFiltru)
        {
            IList<AXNamedFilter> seznam = base.DejPojmenovaneFiltry(doFiltru);

            AXNamedFilter filtr = new AXNamedFilter(doFiltru.Form, "kvyskladneni");
            filtr.Caption = "K vyskladnění";
            filtr.ImageName = "outlook%20inspired/sales";
            // The handler names use "Kobjednani", but they are bound to the two "kvyskladneni"
            // filters created here.
            filtr.CustomCriteria += Kobjednani_CustomCriteria;
            seznam.Add(filtr);

            AXNamedFilter filtr2 = new AXNamedFilter(doFiltru.Form, "kvyskladneniprijem");
            filtr2.Caption = "K vyskladnění příjem";
            filtr2.ImageName = "outlook%20inspired/shipment";
            filtr2.CustomCriteria += Kobjednaniprijem_CustomCriteria;
            seznam.Add(filtr2);

            return seznam;
        }


        /// <summary>
        /// Restricts the picking simulation to storage places flagged JePrijem and turns the Oids
        /// of the orders it returns into an IN criterion on "Oid". When the sender is not an
        /// IAXInteractive, the criterion is left as it was, but the wait window is still shown and
        /// hidden.
        /// </summary>
        private void Kobjednaniprijem_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            SupervisorCore.ShowWaitWindow("vybírám objednávky k vyskladnění ...");

            RizenySkladState rs = new RizenySkladState();
            IAXInteractive ix = sender as IAXInteractive;
            if (ix != null)
            {
                // The Oids are read from the form's own data space and passed as the fourth
                // argument of VychystejZkouska. The unrestricted filter below passes null in that
                // position.
                int[] UMPrij = ix.Form.DataSpace.Query<UlozneMisto>().Where(x => x.JePrijem).Select(x => x.Oid).ToArray();
                // The first, second, third and fifth arguments are the same as in
                // Kobjednani_CustomCriteria, so the two filters differ only in the storage place
                // list.
                int[] objedn = rs.VychystejZkouska(null, false, true, UMPrij, true).ToArray();
                e.Criteria = new InOperator("Oid", objedn);
            }

            SupervisorCore.HideWaitForm();
        }


        /// <summary>
        /// Same simulation as the receipt variant but without a storage place list. The result is
        /// also narrowed so that orders whose state's system state is Zápis drop out, even when the
        /// simulation returns them.
        /// </summary>
        private void Kobjednani_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            SupervisorCore.ShowWaitWindow("vybírám objednávky k vyskladnění ...");

            RizenySkladState rs = new RizenySkladState();
            if (sender is IAXInteractive)
            {
                int[] objedn = rs.VychystejZkouska(null, false, true, null, true).ToArray();
                // nameof builds the path "Stav.SystemovyStav". The & operator joins the IN list
                // and the negated equality into one AND group, so a row must be in the list and
                // not in Zápis.
                e.Criteria = new InOperator("Oid", objedn) & (new BinaryOperator(nameof(ObjednavkaDosla.Stav) + "." + nameof(StavObjednavkyDosle.SystemovyStav), SystemoveStavyObjednavkyEnum.Zápis)).Not();
            }
            SupervisorCore.HideWaitForm();
        }

        /// <summary>
        /// Starts from the inherited items and appends buttons in a fixed order. Whether a button
        /// appears depends on the form type (FormDoklad detail), the task (KnihaObjednavkaDosla
        /// book or DokladObjednavkaDosla document), whether the book is open as a lookup
        /// (FormJakoHledacek) and the switches in NastaveniAplikace. BeginGroup starts a new visual
        /// group at that button.
        /// </summary>
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            List<AXMenuItem> seznam = base.DejMenuAkci(proPrvek);

            NastaveniAplikace nastaveni = SupervisorKlasikCore.Nastaveni;

            // "Načti nabídky" is offered on every document detail form. Its handler then acts only
            // when the form is being created or edited.
            if (proPrvek.Form is FormDoklad)
            {
                AXMenuButton nactiNabidky = new AXMenuButton(proPrvek.Form, "nactiNabidky");
                nactiNabidky.Caption = "Načti nabídky";
                nactiNabidky.Enabled = true;
                nactiNabidky.ImageName = "Backward";
                nactiNabidky.Clicked += nactiNabidky_Clicked;
                seznam.Add(nactiNabidky);
            }

            // && binds tighter than ||, so this reads as (book not used as a lookup) or (document
            // task). The FormData cast is evaluated only when the task is the book, so book forms
            // are expected to be FormData.
            if (proPrvek.Form.Task is KnihaObjednavkaDosla && !((FormData)proPrvek.Form).FormJakoHledacek || proPrvek.Form.Task is DokladObjednavkaDosla)
            {
                AXMenuButton postorno = new AXMenuButton(proPrvek.Form, "stornoOD");
                postorno.Caption = "Stornovat objednávku";
                postorno.Enabled = true;
                postorno.ImageName = "Cancel";
                postorno.Clicked += StornoOD_Clicked;
                seznam.Add(postorno);
            }
            // Allowing picking works on a multi-selection, so it is offered only in the book and
            // not when the book serves as a lookup.
            if (proPrvek.Form.Task is KnihaObjednavkaDosla && !((FormData)proPrvek.Form).FormJakoHledacek)
            {
                AXMenuButton poslat = new AXMenuButton(proPrvek.Form, "odesliDoMobilu");
                poslat.Caption = "Povolit vyskladnit";
                poslat.Enabled = true;
                poslat.BeginGroup = true;
                poslat.ImageName = "Forward";
                poslat.Clicked += nactidomobilu_Clicked;
                seznam.Add(poslat);
            }
            // The single "Vystavit DL" action uses the same book-only condition as the button
            // above.
            if (proPrvek.Form.Task is KnihaObjednavkaDosla && !((FormData)proPrvek.Form).FormJakoHledacek)
            {
                AXMenuButton poslat = new AXMenuButton(proPrvek.Form, "nactiDL");
                poslat.Caption = "Vystavit DL";
                poslat.Enabled = true;
                poslat.BeginGroup = true;
                poslat.ImageName = "Forward";
                poslat.Clicked += nactiDL_Clicked;
                seznam.Add(poslat);
            }
            if (proPrvek.Form.Task is KnihaObjednavkaDosla && !((FormData)proPrvek.Form).FormJakoHledacek || proPrvek.Form.Task is DokladObjednavkaDosla)
            {
                // The bulk variant is also offered in the document task, where its handler falls
                // back to the focused order when nothing is selected.
                AXMenuButton poslat = new AXMenuButton(proPrvek.Form, "hromadneVystaveniDL");
                poslat.Caption = "Hromadné vystavení DL";
                poslat.Enabled = true;
                poslat.ImageName = "Forward";
                poslat.Clicked += HromadneVystaveniDL_Clicked;
                seznam.Add(poslat);
            }


            // Each later block is gated by its own NastaveniAplikace switch, so a switch that is
            // off hides the button regardless of the form.
            if (nastaveni.Akce_OD_VytvoreniVY)
            {
                if (proPrvek.Form.Task is KnihaObjednavkaDosla && !((FormData)proPrvek.Form).FormJakoHledacek)
                {
                    AXMenuButton postorno = new AXMenuButton(proPrvek.Form, "vytvorVY");
                    postorno.Caption = "Vystavit VY";
                    postorno.Enabled = true;
                    postorno.ImageName = "Previous";
                    postorno.Clicked += VytvorVY_Clicked;
                    seznam.Add(postorno);
                }
            }


            if (nastaveni.Akce_OD_VytvoreniOV)
            {
                if (proPrvek.Form.Task is KnihaObjednavkaDosla || proPrvek.Form.Task is DokladObjednavkaDosla)
                {
                    AXMenuButton postorno = new AXMenuButton(proPrvek.Form, "vystavOV");
                    postorno.Caption = "Vystavit OV";
                    postorno.Enabled = true;
                    postorno.ImageName = "Download";
                    postorno.Clicked += VystavOV_Clicked;
                    seznam.Add(postorno);
                }
            }

            // The production transfer (PE) and the production order (VP) exclude each other. When
            // ZObjednavkyVyrobniPrevodka or JeBrirovan is true, only PE can appear and only if
            // Akce_OD_VytvoreniPE is set; otherwise only VP can appear, gated by
            // Akce_OD_VytvoreniVP.
            if (SupervisorKlasikCore.Nastaveni.ZObjednavkyVyrobniPrevodka || SupervisorKlasikCore.JeBrirovan)
            {
                if (nastaveni.Akce_OD_VytvoreniPE)
                {
                    if (proPrvek.Form.Task is KnihaObjednavkaDosla || proPrvek.Form.Task is DokladObjednavkaDosla)
                    {
                        AXMenuButton postorno = new AXMenuButton(proPrvek.Form, "vystavPE");
                        postorno.Caption = "Vystavit PE";
                        postorno.Enabled = true;
                        postorno.ImageName = "Build";
                        postorno.Clicked += VystavPE_Clicked;
                        seznam.Add(postorno);
                    }
                }
            }
            else
            {
                if (nastaveni.Akce_OD_VytvoreniVP)
                {
                    if (proPrvek.Form.Task is KnihaObjednavkaDosla || proPrvek.Form.Task is DokladObjednavkaDosla)
                    {
                        AXMenuButton postorno = new AXMenuButton(proPrvek.Form, "vystavVP");
                        postorno.Caption = "Vystavit VP";
                        postorno.Enabled = true;
                        postorno.ImageName = "Product";
                        postorno.Clicked += VystavVP_Clicked;
                        seznam.Add(postorno);
                    }
                }
            }




            if (nastaveni.Akce_OD_VytvoreniPR)
            {
                if (proPrvek.Form.Task is KnihaObjednavkaDosla || proPrvek.Form.Task is DokladObjednavkaDosla)
                {
                    AXMenuButton postorno = new AXMenuButton(proPrvek.Form, "vystavPR");
                    postorno.Caption = "Vystavit PR";
                    postorno.Enabled = true;
                    postorno.ImageName = "Tag";
                    postorno.Clicked += VystavPR_Clicked;
                    seznam.Add(postorno);
                }
            }



            // Taking an advance has no settings switch; it appears in both the book and the
            // document task.
            if (proPrvek.Form.Task is KnihaObjednavkaDosla || proPrvek.Form.Task is DokladObjednavkaDosla)
            {
                AXMenuButton postorno = new AXMenuButton(proPrvek.Form, "prijmiZalohu");
                postorno.BeginGroup = true;
                postorno.Caption = "Přijmout zálohu";
                postorno.Enabled = true;
                postorno.ImageName = "Currency";
                postorno.Clicked += PrijmiZalohu_Clicked;
                seznam.Add(postorno);
            }


            if (nastaveni.Akce_OD_VyzvyKVyzvednuti)
            {
                if (proPrvek.Form.Task is KnihaObjednavkaDosla)
                {
                    AXMenuButton oznameni = new AXMenuButton(proPrvek.Form, "oznameni");
                    oznameni.BeginGroup = true;
                    oznameni.Caption = "Odeslat výzvu k vyzvednutí";
                    oznameni.Enabled = true;
                    oznameni.ImageName = "Announcement";
                    oznameni.Clicked += Vyzva_Clicked;
                    // This button is limited to the grid show mode, unlike the other email
                    // buttons.
                    oznameni.ShowMode = AXMenuItem.MenuShowModeEnum.Grid;
                    seznam.Add(oznameni);
                }
            }


            if (nastaveni.Akce_OD_EmailDostupnost)
            {
                if (proPrvek.Form.Task is KnihaObjednavkaDosla)
                {
                    AXMenuButton oznameni = new AXMenuButton(proPrvek.Form, "oznameni");
                    oznameni.BeginGroup = true;
                    oznameni.Caption = "Odeslat oznámení o dostupnosti";
                    oznameni.Enabled = true;
                    oznameni.ImageName = "Time";
                    oznameni.Clicked += Oznameni_Clicked1;
                    // Both visibility flags are combined bitwise into one value for the control.
                    oznameni.ImageVisibility = AXControl.AXImageVisibilityEnum.None | AXControl.AXImageVisibilityEnum.Large;
                    seznam.Add(oznameni);
                }
            }


            if (nastaveni.Akce_OD_EmailRychly)
            {
                if (proPrvek.Form.Task is KnihaObjednavkaDosla)
                {
                    AXMenuButton oznameni = new AXMenuButton(proPrvek.Form, "oznameni1");
                    oznameni.Caption = "Odeslat rychlý email";
                    oznameni.Enabled = true;
                    oznameni.ImageName = "icon%20builder/actions_send";
                    oznameni.Clicked += Oznameni_Clicked;
                    oznameni.ImageVisibility = AXControl.AXImageVisibilityEnum.None | AXControl.AXImageVisibilityEnum.Large;
                    seznam.Add(oznameni);
                }
            }


            // The carrier check needs a single loaded document, so it is offered only on
            // FormDoklad detail forms and never in the book.
            if (nastaveni.Akce_OD_VychystaniProduktu)
            {
                if (proPrvek.Form is FormDoklad)
                {
                    AXMenuButton poslat = new AXMenuButton(proPrvek.Form, "balikobot");
                    poslat.Caption = "Zkontrolovat přepravu";
                    poslat.Enabled = true;
                    poslat.ImageName = "outlook%20inspired/spellcheck";
                    poslat.Clicked += Balikobot_Clicked;
                    poslat.ImageVisibility = AXControl.AXImageVisibilityEnum.None | AXControl.AXImageVisibilityEnum.Large;
                    seznam.Add(poslat);
                }
            }

            if (nastaveni.Akce_OD_AktualizaceDPH)
            {
                if (proPrvek.Form.Task is KnihaObjednavkaDosla)
                {
                    AXMenuButton opravdph = new AXMenuButton(proPrvek.Form, "opravitDPH");
                    opravdph.Caption = "Aktualizovat DPH";
                    opravdph.Enabled = true;
                    opravdph.ImageName = "Tag";
                    opravdph.Clicked += OpravitDPH_Clicked;
                    seznam.Add(opravdph);
                }
            }

            return seznam;
        }

        /// <summary>
        /// Works only from a book form. Every selected row key is cast to int, so non-int keys
        /// would throw here before OpravDPH is reached.
        /// </summary>
        private void OpravitDPH_Clicked(object? sender, EventArgs e)
        {
            if (((sender as AXMenuItem)?.Form) is FormKniha)
            {
                int[] oidobjednavek = ((FormKniha)((AXMenuItem)sender).Form).SelectedDataObjects.Select(x => (int)x.Key).ToArray();
                OpravDPH(oidobjednavek);
            }
        }

        /// <summary>
        /// Offers are loaded only while the editable form is being created (Zalozeni) or corrected
        /// (Oprava). In display mode, or on a form that is not FormEditovatelneData, the click does
        /// nothing.
        /// </summary>
        public void nactiNabidky_Clicked(object? sender, EventArgs e)
        {
            AXMenuItem? menu = sender as AXMenuItem;
            if (menu != null)
            {
                FormEditovatelneData? f = menu.Form as FormEditovatelneData;
                if (f != null)
                {
                    if (f.StavEditace == TypPraceSDatyEnum.Zalozeni || f.StavEditace == TypPraceSDatyEnum.Oprava)
                    {
                        NacteniNabidekDoObjednavkyAkce akce = new NacteniNabidekDoObjednavkyAkce();
                        akce.SpustAkci(f);
                    }
                }
            }
        }

        /// <summary>
        /// Async void event handler that checks the order shown on the detail form against each
        /// delivery method flagged VychoziDopravaProKontroluObjednavek. For each method it awaits
        /// DodaciList.OdeslatDoPrepravciAsync, which yields an error text or null. Every error gets
        /// its own warning dialog, and the success message follows only when no method reported an
        /// error.
        /// </summary>
        private async void Balikobot_Clicked(object? sender, EventArgs e)
        {
            AXMenuItem? menu = sender as AXMenuItem;
            if (menu == null) return;

            FormDoklad? form = menu.Form as FormDoklad;
            if (form == null) return;

            BlokovaneCisloDokladuBase? doklad = form.Doklad;

            ObjednavkaDosla? od = doklad as ObjednavkaDosla;
            if (od == null) return;

            // The query runs in the order's own session, so the delivery methods come from the
            // same data space as the order.
            var pom= DevExpress.Xpo.XPQueryExtensions.Query<ZpusobDodani>(od.Session).Where(x => x.VychoziDopravaProKontroluObjednavek);

            // Only Oid and TypPrepravce are projected: the Oid feeds the check and TypPrepravce
            // prefixes the error message. ToArrayAsync executes the query.
            var query2 = pom.Select(x => new { x.Oid, x.TypPrepravce} );
            var lst = await query2.ToArrayAsync();

            if (lst.Any())
            {
                // Stays true only while every awaited check returns null. The checks run one after
                // another, because each is awaited inside the loop.
                bool pom3=true;
                foreach (var lstitem in lst)
                {   
                    string chyba=await DodaciList.OdeslatDoPrepravciAsync(od, lstitem.Oid);
                    if (chyba!=null)
                    {
                        SupervisorCore.ShowDialogMessage(lstitem.TypPrepravce + " - " + chyba, "", AXDialogButtons.OK, AXDialogIcons.Warning);
                        pom3=false;
                    }
                }
                if (pom3) SupervisorCore.ShowDialogMessage("Objednávka je v pořádku.", "", AXDialogButtons.OK, AXDialogIcons.Information);
            }
            else
            { 
                // An empty list of check methods is reported as information, not as a failure.
                SupervisorCore.ShowDialogMessage("Nejsou definovány způsoby dopravy pro kontrolu", "", AXDialogButtons.OK, AXDialogIcons.Information);
            }
        }


        /// <summary>
        /// Cancels the focused order after a Yes/No prompt, and only in display mode when opened
        /// from an editable form. The advance dialog appears only when the order has advances and
        /// is preset to Vynulovat. The chosen mode controls the second argument of Stornovat and
        /// whether refund forms open afterwards.
        /// </summary>
        private void StornoODold_Clicked(object? sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                AXMenuItem item = (AXMenuItem)sender;
                var form = (FormData)item.Form;
                int? oid = form.FocusedDataObject?.Key as int?;

                // A focused row whose key is not an int gives null here and ends the handler.
                if (oid == null) return;

                if (form is FormEditovatelneData && ((FormEditovatelneData)item.Form).StavEditace != TypPraceSDatyEnum.Zobrazeni) return;

                string protokol = "";

                // Any result other than OK ends the handler before anything is loaded or locked.
                if (SupervisorCore.ShowDialogMessage("Opravdu si přejete stornovat objednávku?", "Dotaz", AXDialogButtons.YesNo) != AXDialogResultEnum.OK) return;

                if (sender is AXMenuItem)
                {
                    ZpusobStornaZalohyEnum zpusob = ZpusobStornaZalohyEnum.Ponechat;
                    using DatovyProstor dp = new DatovyProstor("ObjednavkaVystavena");

                    bool nalezena = false;
                    bool ok = false;

                    // The order is loaded into a new data space rather than the form's, so the
                    // cancellation is committed by dp.Save independently of any unsaved state in
                    // the form.
                    ObjednavkaDosla objednavka = dp.Query<ObjednavkaDosla>().FirstOrDefault(x => x.Oid == oid);

                    if (objednavka != null)
                    {
                        string protokolStorna = "";

                        if (objednavka.Zalohy.Count > 0)
                        {
                            using DialogStornoZalohObjednavky dl = new DialogStornoZalohObjednavky(null);

                            dl.IsNested = true;
                            dl.ShowOKButton = true;

                            string popis = "";

                            foreach (ZalohaVystavena zal in objednavka.Zalohy)
                            {
                                // Index {3} is the line break, used after the amount and again
                                // after the payment method; {2} is the payment method.
                                popis += String.Format("{0} na částku {1}{3} - způsob úhrady {2}{3}", zal.ThisString, zal.Castka, zal.ZpusobUhrady, Environment.NewLine);
                                popis += String.Format(" - uhrazeno {0} dne {1}{2}", zal.PolozkaSalda.CastkaUhrazeno, zal.PolozkaSalda.DatumUhrady, Environment.NewLine);

                                if (zal.JeDanovyDoklad) 
                                {
                                    popis += String.Format(" - vystaven DAŇOVÝ DOKLAD k přijaté platbě{0}", Environment.NewLine);
                                }

                                popis += Environment.NewLine;
                            }

                            dl.popisZaloh = popis;
                            dl.jakstorno = Alvilia.Aplikace.Doklad.ZpusobStornaZalohyEnum.
                           Vynulovat;

                            dl.ShowDialog();

                            zpusob = dl.zpusob;
                        }

                        bool scredit = false;
                        // scredit becomes true only for Vynulovat and goes to Stornovat as its
                        // second argument; Ponechat and Vratka both pass false.
                        if (zpusob == ZpusobStornaZalohyEnum.Vynulovat) scredit = true;

                        // The order must be locked for correction before Stornovat runs. If the
                        // lock fails, ok stays false, nothing is saved and the protocol holds only
                        // the lock error.
                        if (objednavka.ZablokujKOprave())
                        {
                            ok = objednavka.Stornovat(ref protokolStorna, scredit);
                        }
                        else
                        {
                            protokol = String.Format("Chyba při stornu:{0}Objednávku se nepodařilo zablokovat k opravě", Environment.NewLine);
                        }
                    }

                    if (ok)
                    {
                        // Save(true) reports failure through its return value; the reason is then
                        // read from dp.Exception.
                        if (dp.Save(true))
                        {
                            protokol += String.Format("Storno objednávky {0} - OK", objednavka.Cislo);
                            nalezena = true;
                        }
                        else
                        {
                            protokol += String.Format("Storno objednávky {0} - CHYBA{1}  {2}{1}", objednavka.Cislo, Environment.NewLine, dp.Exception?.Message);
                        }
                    }

                    bool naVZ = false;
                    // The refund step follows only a cancellation that was actually saved.
                    if (nalezena && zpusob == ZpusobStornaZalohyEnum.Vratka)
                    {
                        naVZ = true;
                        protokol += String.Format("{0}{0}Nyni bude vytvořen storno doklad k přijaté záloze", Environment.NewLine);
                    }

                    SupervisorCore.ShowDialogMessage(protokol, "");

                    if (naVZ)
                    {
                        foreach (ZalohaVystavena zal in objednavka.Zalohy)
                        {
                            // One refund form is opened per advance. KlicPuvodniZVProVratku is set
                            // before Poridit so that the new document is created from that
                            // advance.
                            FormDokladZalohaVystavena f = ChovaniAplikace.DejFormDetailu((AXMenuItem)sender, typeof(ZalohaVystavena)) as FormDokladZalohaVystavena;

                            f.KlicPuvodniZVProVratku = zal.Oid;
                            f.Poridit();
                            f.Show();
                        }

                    }
                }
            }
        }


        /// <summary>
        /// Cancels the focused order through a dialog that always appears. The dialog shows the
        /// order number, e-shop number, customer and a description of every advance, and lets the
        /// user pick how advances are handled or stop. A confirmed choice locks, cancels and saves
        /// the order in a separate data space. The Vratka mode afterwards opens one refund form per
        /// advance in that advance's own series.
        /// </summary>
        private void StornoOD_Clicked(object? sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                AXMenuItem item = (AXMenuItem)sender;
                var form = (FormData)item.Form;
                // Only the focused row is cancelled, even when the book has several rows selected.
                int? oid = form.FocusedDataObject?.Key as int?;

                if (oid == null) return;

                if ((form is FormEditovatelneData) && ((FormEditovatelneData)item.Form).StavEditace != TypPraceSDatyEnum.Zobrazeni)
                {
                    SupervisorCore.ShowDialogMessage("Objednávku nelze stornovat z režimu editace", "Nelze", AXDialogButtons.OK, AXDialogIcons.Information);
                }

                string protokol = "";

                if (sender is AXMenuItem)
                {
                    ZpusobStornaZalohyEnum zpusob = ZpusobStornaZalohyEnum.Ponechat;
                    using DatovyProstor dp = new DatovyProstor("ObjednavkaDosla");

                    bool nalezena = false;
                    bool ok = false;
                    bool vydat = false;
                    bool scredit = false;

                    ObjednavkaDosla objednavka = dp.Query<ObjednavkaDosla>().FirstOrDefault(x => x.Oid == oid);


                    if (objednavka != null)
                    {
                        string protokolStorna = "";

                        using (DialogStornoZalohObjednavky dl = new DialogStornoZalohObjednavky(null))
                        {
                            dl.IsNested = true;
                            dl.ShowOKButton = false;

                            string popis = "";

                            bool maPlatbu = false;

                            foreach (ZalohaVystavena zal in objednavka.Zalohy)
                            {
                                // {1:N} prints the amount with group separators, {4} appends the
                                // currency code (empty when Mena is null), and {3} is the line
                                // break.
                                popis += String.Format("{0} na částku {1:N}{4}{3}" + "způsob úhrady - {2}{3}", zal.ThisString, zal.Castka, zal.ZpusobUhrady, Environment.NewLine,zal.Mena?.Kod);
                                popis += String.Format("" + "uhrazeno {0:N}{3} dne {1:d}{2}", zal.PolozkaSalda.CastkaUhrazeno, zal.PolozkaSalda.DatumUhrady, Environment.NewLine, zal.Mena?.Kod);
                                if (zal.JeDanovyDoklad)
                                {
                                    popis += String.Format("vystaven DAŇOVÝ DOKLAD k přijaté platbě{0}", Environment.NewLine);
                                }

                                popis += Environment.NewLine;

                                // An advance counts as paid when anything has been settled against
                                // it, when it is a tax document, or when it has a positive amount
                                // and a cash-or-card payment method. For example, an unpaid
                                // advance of 500 with a bank transfer method does not count, but
                                // the same advance settled with 100 does.
                                if (zal.PolozkaSalda.CastkaUhrazeno > 0 || 
                                    zal.JeDanovyDoklad || 
                                    (zal.Castka > 0 && zal.ZpusobUhrady != null && zal.ZpusobUhrady.JeUhradaHotoveKartou))
                                {
                                    maPlatbu = true;
                                }

                            }

                            dl.popisZaloh = popis;
                            dl.objednavkaCislo = objednavka.Cislo.ToString();
                            dl.objednavkaHSObj = objednavka.HS_Obj;
                            dl.objednavkaOdberatel = objednavka.PravniSubjektJmeno;

                            // Preset choice: any paid advance gives Vratka; otherwise unpaid
                            // advances give Vynulovat; an order with no advances gets Ponechat.
                            // The user can still change it in the dialog.
                            if (maPlatbu)
                            {
                                dl.jakstorno = Alvilia.Aplikace.Doklad.ZpusobStornaZalohyEnum.
                                   Vratka;
                            }
                            else 
                            {
                                if (objednavka.Zalohy.Count > 0)
                                {
                                    dl.jakstorno = Alvilia.Aplikace.Doklad.ZpusobStornaZalohyEnum.
                                       Vynulovat;
                                }
                                else
                                {
                                    dl.jakstorno = Alvilia.Aplikace.Doklad.ZpusobStornaZalohyEnum.
                                       Ponechat;
                                }
                            }

                            // Both results are read after the modal dialog closes; stornovat false
                            // means the user chose not to cancel.
                            dl.ShowDialog();

                            zpusob = dl.zpusob;
                            vydat = dl.stornovat;
                        }

                        if (vydat)
                        {
                            scredit = false;

                            if (zpusob == ZpusobStornaZalohyEnum.Vynulovat)
                                {
                                scredit = true;
                            }

                            // The order must be locked for correction before Stornovat; a failed
                            // lock leaves ok false and the lock error becomes the protocol.
                            if (objednavka.ZablokujKOprave())
                            {
                                ok = objednavka.Stornovat(ref protokolStorna, scredit);
                            }
                            else
                            {
                                protokol = String.Format("Chyba při stornu:{0}Objednávku se nepodařilo zablokovat k opravě", Environment.NewLine);
                            }
                        }
                        else
                        {
                            // A stopped dialog skips the lock and the save, and the protocol shows
                            // only "Přerušeno".
                            protokol = "Přerušeno";
                        }
                    }

                    if (ok)
                    {
                        if (dp.Save(true))
                        {
                            // The success text mentions the advance only when advances were zeroed
                            // together with the order (Vynulovat).
                            if (scredit)
                            {
                                protokol += String.Format("Storno objednávky {0} včetně zálohy - OK", objednavka.Cislo);
                            }
                            else
                            {
                                protokol += String.Format("Storno objednávky {0} - OK", objednavka.Cislo);
                            }
                            nalezena = true;
                        }
                        else
                        {
                            protokol += String.Format("Storno objednávky {0} - CHYBA{1}  {2}{1}", objednavka.Cislo, Environment.NewLine, dp.Exception?.Message);
                        }
                    }

                    bool naVZ = false;
                    // The refund step follows only a saved cancellation in Vratka mode.
                    if (nalezena && zpusob == ZpusobStornaZalohyEnum.Vratka)
                    {
                        naVZ = true;
                        protokol += String.Format("{0}{0}Nyni bude vytvořen storno doklad k přijaté záloze", Environment.NewLine);
                    }

                    SupervisorCore.ShowDialogMessage(protokol, "");

                    if (naVZ)
                    {
                        foreach (ZalohaVystavena zal in objednavka.Zalohy)
                        {
                            // The refund is created in the original advance's series when it has
                            // one; without a series, Poridit uses the default.
                            RadaDokladu rada = zal.Rada;
                            FormDokladZalohaVystavena f = ChovaniAplikace.DejFormDetailu((AXMenuItem)sender, typeof(ZalohaVystavena)) as FormDokladZalohaVystavena;

                            f.KlicPuvodniZVProVratku = zal.Oid;
                            if (rada == null)
                            {
                                f.Poridit();
                            }
                            else
                            {
                                f.Poridit(rada);
                            }
                            f.Show();
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Opens a new receipt form for the focused order in display mode. Only KlicObjednavyDosle
        /// is set before Show; unlike most handlers here, this one does not call Poridit.
        /// </summary>
        private void VystavPR_Clicked(object? sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                AXMenuItem item = (AXMenuItem)sender;
                var form = (FormData)item.Form;
                int? oid = form.FocusedDataObject?.Key as int?;

                if (oid == null) return;
                if ((form is FormEditovatelneData) && ((FormEditovatelneData)item.Form).StavEditace != TypPraceSDatyEnum.Zobrazeni) return;


                // The form, not the menu item, is passed as the owner of the detail form.
                var pf = ChovaniAplikace.DejFormDetailu(form, typeof(Prijemka));
                if (pf is FormDokladPrijemka)
                {
                    FormDokladPrijemka fp = (FormDokladPrijemka)pf;
                    fp.KlicObjednavyDosle = oid;
                    fp.Show();
                }
            }
        }

        private void Vyzva_Clicked(object sender, EventArgs e)
        {
            AXMenuItem? vc = sender as AXMenuItem;

            if (vc != null)
            {
                FormKniha? fk = vc.Form as FormKniha;
                if (fk != null)
                {
                    // Keys of all selected rows are cast to int and passed on as an array; an
                    // empty selection sends nothing.
                    IEnumerable<int> kliceod = fk.SelectedDataObjects.Select(x => (int)x.Key);
                    int[] ArrKliceod = kliceod.ToArray();

                    VyzviKOdberu(ArrKliceod);

                }
            }
        }
               

        /// <summary>
        /// Prepares a quick email about the focused order in the book. It opens the email form with
        /// serializace set to "rychlyEmail" and creates a new message with Poridit. It then loads
        /// the focused order into the email form's data space, so the order and the message share
        /// one session, and lets OdesliEmail fill the message from the "rychlyEmail" and
        /// "rekapitulace" templates. The form is shown even when no order is focused.
        /// </summary>
        private void Oznameni_Clicked(object sender, EventArgs e)
        {
            AXMenuItem? vc = sender as AXMenuItem;

            if (vc != null)
            {
                FormKniha? fk = vc.Form as FormKniha;
                if (fk != null)
                {
                    var form = ChovaniAplikace.DejFormDetailu(fk, typeof(EmailovaZprava),
                        new NamedParameter() { Name = "serializace", Value = "rychlyEmail" }) as FormKarta<EmailovaZprava>;

                    // The new message must exist before OdesliEmail runs, because its
                    // FocusedDataObject is the target passed in.
                    form.Poridit();

                    ObjednavkaDosla? doslaProEmail = fk.FocusedDataObject?.GetDataObject(form.DatovyProstor) as ObjednavkaDosla;
                    
                    if (doslaProEmail != null)
                    {
                        if (form?.FocusedDataObject != null)
                        {
                            DatovyObjekt.OdesliEmail(doslaProEmail,"rychlyEmail","rekapitulace", (x)=>
                            {
                                // The subject uses the e-shop number when present, otherwise the
                                // document number. For example, HS_Obj "A-100" gives "Informace o
                                // Vaší objednávce č. A-100", while a null HS_Obj with Cislo
                                // 2400017 gives "... č. 2400017".
                                return "Informace o Vaší objednávce č. " + (x.HS_Obj ?? x.Cislo.ToString());
                            }
                            ,form.FocusedDataObject,doslaProEmail);
                        }
                    }
                       
                    form?.Show();
                }
            }
        }

        /// <summary>
        /// Same flow as Oznameni_Clicked, but the message is built from the "dostupnost" template.
        /// The subject ends with " - čeká na zboží", for example "Informace o Vaší objednávce č.
        /// A-100 - čeká na zboží".
        /// </summary>
        private void Oznameni_Clicked1(object sender, EventArgs e)
        {
            AXMenuItem? vc = sender as AXMenuItem;

            if (vc != null)
            {
                FormKniha? fk = vc.Form as FormKniha;
                if (fk != null)
                {
                    var form = ChovaniAplikace.DejFormDetailu(fk, typeof(EmailovaZprava),
                        new NamedParameter() { Name = "serializace", Value = "rychlyEmail" }) as FormKarta<EmailovaZprava>;

                    form.Poridit();

                    ObjednavkaDosla? doslaProEmail = fk.FocusedDataObject?.GetDataObject(form.DatovyProstor) as ObjednavkaDosla;

                    if (doslaProEmail != null)
                    {
                        if (form?.FocusedDataObject != null)
                        {
                            DatovyObjekt.OdesliEmail(doslaProEmail, "dostupnost", "rekapitulace", (x) =>
                            {
                                return "Informace o Vaší objednávce č. " + (x.HS_Obj ?? x.Cislo.ToString()) + " - čeká na zboží";
                            }
                            , form.FocusedDataObject, doslaProEmail);
                        }
                    }

                    form?.Show();
                }
            }
        }


        /// <summary>
        /// Updates VAT groups on the given orders after one confirmation that shows their count.
        /// Every order runs in one shared data space: Vybaveno and Zrušeno orders are skipped, the
        /// others are locked, and AktualizujSkupinyDPH reports whether anything changed. Save(true)
        /// runs only after a change. An exception aborts the remaining orders and is shown instead
        /// of the protocol.
        /// </summary>
        public void OpravDPH(int[] klice)
        {
            // A null or empty key array returns without any prompt.
            if (klice!=null && klice.Any())
            {
                if (SupervisorCore.ShowDialogMessage($"Opravdu si přejete na {klice.Count()} objednávkách{Environment.NewLine}" +
                                                     $" aktualizovat skupinu DPH",
                                                     null, AXDialogButtons.YesNo)== AXDialogResultEnum.OK)
                {
                    using (DatovyProstor dt = new DatovyProstor())
                    {
                        try
                        {
                            string protokol = "";                           

                            foreach (int oid in klice)
                            {
                                // Each order is looked up by Oid in the shared data space; a key
                                // with no order adds nothing to the protocol.
                                ObjednavkaDosla? od = dt.Query<ObjednavkaDosla>().FirstOrDefault(x => x.Oid == oid);
                                SupervisorCore.ShowWaitWindow(od.ThisString);
                                if (od != null)
                                {
                                    string hlaska = "";
                                    // For example, a finished order adds "Objednávka 2400017",
                                    // then "Překočeno - již vybavena", then an empty line.
                                    protokol += $"Objednávka {od.Cislo}{Environment.NewLine}";

                                    if (od.SystemovyStav == SystemoveStavyObjednavkyEnum.Vybaveno)
                                    {
                                        protokol += $"Překočeno - již vybavena{Environment.NewLine}";
                                    }
                                    else
                                    {
                                        if (od.SystemovyStav == SystemoveStavyObjednavkyEnum.Zrušeno)
                                        {
                                            protokol += $"Překočeno - zrušena{Environment.NewLine}";
                                        }
                                        else
                                        {

                                            if (od.ZablokujKOprave())
                                            {
                                                // hlaska is filled by AktualizujSkupinyDPH and
                                                // copied into the protocol whether or not anything
                                                // changed.
                                                var zmena = od.AktualizujSkupinyDPH(ref hlaska);
                                                protokol += hlaska;

                                                if (!zmena)
                                                {
                                                    protokol += $"Beze změny - OK{Environment.NewLine}";
                                                }
                                                else
                                                {
                                                    // Because the data space is shared, each save
                                                    // commits whatever is pending in it at that moment,
                                                    // not only the current order.
                                                    if (dt.Save(true))
                                                    {
                                                        protokol += $"Uložení změn - OK{Environment.NewLine}";
                                                    }
                                                    else
                                                    {
                                                        protokol += $"Uložení změn - CHYBA{Environment.NewLine}  {dt.Exception?.Message}{Environment.NewLine}";
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                protokol += $"Nepodařilo se zablokovat k opravě{Environment.NewLine}";
                                            }
                                        }
                                    }
                                    protokol += Environment.NewLine;
                                }

                                // The wait window is shown and hidden once per key, so it always
                                // names the order being processed.
                                SupervisorCore.HideWaitForm();
                            }

                            SupervisorCore.ShowDialogMessageAdv(protokol);
                        }
                        catch (Exception ex)
                        {
                            SupervisorCore.ShowException(ex);
                        }
                        
                    }

                    // Hidden again after the data space is disposed, which also covers the case
                    // where the exception path skipped the per-key hide.
                    SupervisorCore.HideWaitForm();
                }




            }
        }


        #region vystaveni dokladu

        /// <summary>
        /// Takes an advance for the focused order in display mode. An existing advance invoice
        /// triggers a warning, and the handler continues only when a series code for the advance
        /// can be found. The dialog receives just the order Oid, and the form reloads once it
        /// closes.
        /// </summary>
        private void PrijmiZalohu_Clicked(object? sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                AXMenuItem item = (AXMenuItem)sender;
                var form = (FormData)item.Form;
                int? oid = form.FocusedDataObject?.Key as int?;

                if (oid == null) return;
                if ((form is FormEditovatelneData) && ((FormEditovatelneData)item.Form).StavEditace != TypPraceSDatyEnum.Zobrazeni) return;

                string? existujiciZaloha = form.DataSpace.Query<ObjednavkaDosla>().FirstOrDefault(x => x.Oid == oid).ZalohovaFaktura?.ThisString;

                if (!string.IsNullOrWhiteSpace(existujiciZaloha))
                {
                    // Only an explicit No returns; Yes and Cancel both continue to the advance
                    // dialog.
                    if (SupervisorCore.ShowDialogMessage($"Již existuje zálohová faktura {existujiciZaloha}.{Environment.NewLine}Přijat další záhohu?",
                        "Záloha již existuje", AXDialogButtons.YesNoCancel, AXDialogIcons.Warning) == AXDialogResultEnum.No)
                    {
                        return;
                    }
                }

                // Oid of the order's template, or 0 when the order or its template is missing.
                int oidSablonyOD = form.DataSpace.Query<ObjednavkaDosla>().FirstOrDefault(x => x.Oid == oid)?.Sablona?.Oid ?? 0;

                string kodRadyZV = "";
                if (oidSablonyOD > 0)
                {
                    // The series code comes from the template's KodRadyZVHodnota.
                    kodRadyZV = form.DataSpace.Query<SablonaObjednavkaDosla>().FirstOrDefault(x => x.Oid == oidSablonyOD).KodRadyZVHodnota;
                }

                // A null code falls back to the default ZalohaVystavena series of the current
                // accounting year, but only when exactly one such series exists; with several
                // series no choice is made here.
                if (kodRadyZV == null && RadaDokladu.PocetRadDokladu(typeof(ZalohaVystavena), UcetniRok.AktualniRok, TypPraceSDatyEnum.Zalozeni, (Session)form.DataSpace) == 1)
                {
                    kodRadyZV = RadaDokladu.DejVychoziRadu(typeof(ZalohaVystavena), UcetniRok.AktualniRok, TypPraceSDatyEnum.Zalozeni, (Session)form.DataSpace)?.Rada;
                }

                // The code is used only as a check: a blank or missing code ends the handler with
                // a message, and the dialog below never receives it.
                if (string.IsNullOrWhiteSpace(kodRadyZV))
                {
                    SupervisorCore.ShowDialogMessage("Nenalezen kód řady pro zálohovou fakturu", "");
                    return;
                }

                using (DialogPrijetiZalohy dl = new DialogPrijetiZalohy(null))
                {
                    dl.IsNested = true;
                    dl.ShowOKButton = false;
                    dl.objednavkaOid = oid.Value;
                    dl.ShowDialog();
                    // Reloading after the modal dialog closes lets the form show any advance the
                    // dialog created.
                    form.ReloadData(false);
                }
            }
        }

        /// <summary>
        /// Passes the data descriptions of every selected row, not int keys, to a new issued-order
        /// form before Poridit and Show.
        /// </summary>
        private void VystavOV_Clicked(object? sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                AXMenuItem item = (AXMenuItem)sender;
                var form = (FormData)item.Form;
                ICollection<IAXDataDescription> oids = form.SelectedDataObjects;

                FormDokladObjednavkyVystavene? f = ChovaniAplikace.DejFormDetailu((AXMenuItem)sender, typeof(ObjednavkaVystavena)) as FormDokladObjednavkyVystavene;

                f.KliceObjednavekKNacteni = oids;
                f.Poridit();
                f.Show();
            }
        }


        private void nactiDL_Clicked(object? sender, EventArgs e)
        {
            if (sender is AXMenuItem item && item.Form is FormData form)
            {
                // All selected orders are loaded into one new delivery note.
                if (ChovaniAplikace.DejFormDetailu(item, typeof(DodaciList)) is FormDokladDodListu f)
                {
                    // Every selected key is cast to int; when no row is selected, the delivery
                    // note starts with an empty key array.
                    f.KliceObjenavekKNacteni = form.SelectedDataObjects.Select(x => (int)x.Key).ToArray();
                    f.Poridit();
                    f.Show();
                }
            }
        }

        private void VytvorVY_Clicked(object? sender, EventArgs e)
        {
            if (sender is AXMenuItem item && item.Form is FormData form)
            {
                // All selected orders are loaded into one new dispatch slip.
                if (ChovaniAplikace.DejFormDetailu(item, typeof(Vydejka)) is FormDokladVydejka f)
                {
                    // Same pattern as nactiDL_Clicked, with the dispatch slip form as the target.
                    f.KliceObjenavekKNacteni = form.SelectedDataObjects.Select(x => (int)x.Key).ToArray();
                    f.Poridit();
                    f.Show();
                }
            }
        }

        /// <summary>
        /// Sends the pick-up notice of each selected order and saves it; the errors are shown together.
        /// </summary>
        private void VyzviKOdberu(int[] klice)
        {
            string protokol = "";
            foreach (int oid in klice)
            {
                using DatovyProstor dp = new DatovyProstor("VyzvaKOdberu");
                // Each order uses its own data space, so a failed save of one order does not stop
                // or roll back the others. A key that matches no order is skipped without a
                // protocol line.
                ObjednavkaDosla? objednavka = dp.Session.GetObjectByKey<ObjednavkaDosla>(oid);
                if (objednavka == null) continue;
                try
                {
                    objednavka.OdesliVyzvuKVyzvednuti();
                    // A save failure and an exception thrown while sending both add one "display
                    // string: message" line.
                    if (!dp.Save(true))
                        protokol += $"{objednavka.ThisString}: {dp.Exception?.Message}{Environment.NewLine}";
                }
                catch (Exception ex)
                {
                    protokol += $"{objednavka.ThisString}: {ex.Message}{Environment.NewLine}";
                }
            }
            // The dialog appears only when at least one order failed; full success is silent.
            if (protokol.Length > 0)
                SupervisorCore.ShowDialogMessage(protokol);
        }

        /// <summary>
        /// Same as VystavOV_Clicked but for a production order form; a null form is skipped
        /// quietly.
        /// </summary>
        private void VystavVP_Clicked(object? sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                AXMenuItem item = (AXMenuItem)sender;
                var form = (FormData)item.Form;

                ICollection<IAXDataDescription> oids = form.SelectedDataObjects;

                FormDokladVyrobniPrikaz? f = ChovaniAplikace.DejFormDetailu((AXMenuItem)sender, typeof(VyrobniPrikaz)) as FormDokladVyrobniPrikaz; ;

                if (f != null)
                {
                    f.KliceObjednavekKNacteni = oids;
                    f.Poridit();
                    f.Show();
                }
                
            }
        }


        /// <summary>
        /// Opens the production transfer for the focused order in display mode. If a transfer
        /// already points to the order, the user is asked whether to correct it, and only No ends
        /// the handler. A missing transfer is created with Poridit, an existing one is opened with
        /// Opravit on its Oid, and KlicObjenavkyKNacteni carries the order key in both cases.
        /// </summary>
        private void VystavPE_Clicked(object? sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                AXMenuItem item = (AXMenuItem)sender;
                var form = (FormData)item.Form;
                int? oid = form.FocusedDataObject?.Key as int?;

                if (oid == null) return;
                if ((form is FormEditovatelneData) && ((FormEditovatelneData)item.Form).StavEditace != TypPraceSDatyEnum.Zobrazeni) return;

                // Only the first transfer linked to the order is found; it decides between
                // creating and correcting.
                Doklad doklad = item.Form.DataSpace.Query<Prevodka>().FirstOrDefault(x => x.ObjednavkaDosla.Oid == oid);

                if (doklad != null)
                {
                    if (SupervisorCore.ShowDialogMessage($"Již existuje výrobní převodka {doklad.ThisString}{Environment.NewLine}Opravit?",
                        "Záloha již existuje", AXDialogButtons.YesNoCancel, AXDialogIcons.Warning) == AXDialogResultEnum.No)
                    {
                        return;
                    }
                }

                var pf = ChovaniAplikace.DejFormDetailu((AXMenuItem)sender, typeof(Prevodka)) as FormDokladPrevodka;

                if (pf != null)
                {

                    if (doklad == null)
                    {
                        pf.KlicObjenavkyKNacteni = oid;
                        pf.Poridit();
                        pf.Show();
                    }
                    else
                    {
                        pf.KlicObjenavkyKNacteni = oid;
                        pf.Opravit(doklad.Oid);
                        pf.Show();
                    }
                }

            }
        }



        /// <summary>
        /// Builds one unsaved transfer that covers negative balances on locations marked
        /// VychoziMistoProZnacku. For each such row the deficit is the negated balance, and packing
        /// locations (MistoKBaleni) of the same product and warehouse with a positive balance are
        /// the sources, highest Poradi first. Movements are added only when those sources sum
        /// exactly to the deficit. The form is shown for review without saving.
        /// </summary>
        [GodFunction()]
        public static void VytvorPrevodkuMinusovychPolozekVeSkladu()
        {
            var form = ChovaniAplikace.DejFormDetailu(null, typeof(Prevodka)) as FormDokladPrevodka;

            if (form != null)
            {
                form.Poridit();

                Prevodka pr = form.Doklad;

                if (pr!=null)
                { 

                // Query filters run in the transfer's session; rows without a product are excluded
                // by the second Where.
                foreach (SkladovaKartaSerieLokace radek in DevExpress.Xpo.XPQueryExtensions.Query<SkladovaKartaSerieLokace>(pr.Session).
                       Where(x => x.Lokace.VychoziMistoProZnacku != null && x.ZustatekMnozstvi < 0)
                       .Where(x => x.Produkt != null))
                {
                    UlozneMisto umdospider = radek.Lokace;

                    if (umdospider!=null)
                    {
                
                        // For example, a balance of -5 gives a deficit of 5.
                        double mnstvi = - radek.ZustatekMnozstvi;

                        var poziceproprevodku = DevExpress.Xpo.XPQueryExtensions.Query<SkladovaKartaSerieLokace>(radek.Session).
                                 Where(x => x.Produkt.Oid == radek.Produkt.Oid && x.Sklad.Oid == radek.Sklad.Oid&& x.Lokace.MistoKBaleni && x.ZustatekMnozstvi > 0).
                                 OrderByDescending(x => x.Lokace.Poradi).ToArray();

                        if (mnstvi>0)
                        {
                            // Exact match only. For example, a deficit of 5 with packing balances
                            // 3 (Poradi 2) and 2 (Poradi 1) gives movements of 3 and 2 into the
                            // negative location; packing balances summing to 6 add nothing for
                            // that row.
                            if (poziceproprevodku.Sum(x => x.ZustatekMnozstvi) == mnstvi)
                            {
                                foreach (SkladovaKartaSerieLokace item in poziceproprevodku)
                                {
                                    PohybProduktu pp = new PohybProduktu(pr.Session);
                                    pr.Vydaje.Add(pp);
                                    pp.Sklad = radek.Sklad;
                                    pp.NaSklad = radek.Sklad;
                                    pp.Produkt = radek.Produkt;
                                    pp.Lokace = item.Lokace;
                                    pp.NaLokaci = umdospider;
                                    // Math.Min caps a movement at what is still missing, and the
                                    // break stops once the deficit reaches zero.
                                    pp.Mnozstvi = Math.Min(mnstvi, item.ZustatekMnozstvi);
                                    mnstvi -= pp.Mnozstvi;
                                    if (mnstvi <= 0) break;

                                }
                            }
                        }
                            
                    }
                }
            }

                form.Show();
            } 
        }

        /// <summary>
        /// Builds one unsaved transfer that moves the whole non-zero balance of each product to the
        /// manufacturer's VychoziLokace. It takes only rows in locations that are neither packing
        /// nor receipt places and are not the manufacturer's own default-for-brand location. A
        /// negative balance gives a movement with a negative quantity. The form is shown without
        /// saving.
        /// </summary>
        [GodFunction()]
        public static void VytvorPrevodkuNaVychoziLokaci()
        {
            var form = ChovaniAplikace.DejFormDetailu(null, typeof(Prevodka)) as FormDokladPrevodka;

            if (form != null)
            {
                form.Poridit();

                Prevodka pr = form.Doklad;

                if (pr != null)
                {
                    foreach (SkladovaKartaSerieLokace radek in DevExpress.Xpo.XPQueryExtensions.Query<SkladovaKartaSerieLokace>(pr.Session).
                           Where(x => x.Produkt.Vyrobce.VychoziLokace != null && !x.Lokace.MistoKBaleni && !x.Lokace.JePrijem && 
                           ( x.Lokace.VychoziMistoProZnacku==null || x.Lokace.VychoziMistoProZnacku.Oid != x.Produkt.Vyrobce.Oid  )
                           
                           && x.ZustatekMnozstvi != 0)
                           .Where(x => x.Produkt != null))
                    {
                        UlozneMisto umSpatne = radek.Lokace;

                            PohybProduktu pp = new PohybProduktu(pr.Session);
                            pr.Vydaje.Add(pp);
                            pp.Sklad = radek.Sklad;
                            pp.NaSklad = radek.Sklad;
                            pp.Produkt = radek.Produkt;
                            pp.Lokace = radek.Lokace;
                            pp.NaLokaci = radek.Produkt.Vyrobce.VychoziLokace;
                            // The full remaining balance is moved in one movement per row, with no
                            // check against the target location's stock.
                            pp.Mnozstvi = radek.ZustatekMnozstvi;
                    }
                }

                form.Show();
            }
        }
        
        


        /// <summary>
        /// Allows picking of the selected orders through the validation rules object that the
        /// form's data space registers for ObjednavkaDosla. Exceptions are logged as warnings and
        /// not shown to the user, and the finally block hides any open wait form whether or not the
        /// await succeeded.
        /// </summary>
        private async void nactidomobilu_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is AXMenuItem)
                {
                    AXMenuItem item = (AXMenuItem)sender;
                    var form = (FormData)item.Form;
                    IEnumerable<int> oids = form.SelectedDataObjects.Select(x => (int)x.Key);
                    int[] pole = oids.ToArray();

                    // The keys are collected before this check, but nothing is sent while an
                    // editable form is outside display mode.
                    if ((form is FormEditovatelneData) && ((FormEditovatelneData)item.Form).StavEditace != TypPraceSDatyEnum.Zobrazeni) return;

                    ObjednavkaDoslaValidace? vkd=form.DataSpace.GetIAXObjectRules(typeof(ObjednavkaDosla)) as ObjednavkaDoslaValidace;

                    // Without a rules object of type ObjednavkaDoslaValidace, the click does
                    // nothing.
                    if (vkd!=null)
                    {
                        await vkd.PovolitVyskladnitOD(pole);
                    }
                    
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.Warning);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Creates a delivery note for each selected order, then tries to close the order. Each
        /// step records its own protocol line, and the summary counts are placed in front of the
        /// protocol. If any note was created and the user agrees, the bulk invoicing task opens
        /// with the new notes preset.
        /// </summary>
        private async void HromadneVystaveniDL_Clicked(object? sender, EventArgs e)
        {
            if (sender is not AXMenuItem item)
            {
                return;
            }

            if (item.Form is not FormData form)
            {
                return;
            }

            if (form is FormEditovatelneData && ((FormEditovatelneData)item.Form).StavEditace != TypPraceSDatyEnum.Zobrazeni)
            {
                return;
            }

            // Distinct stops an order selected twice from getting two delivery notes.
            IEnumerable<int> klice = form.SelectedDataObjects.Select(x => (int)x.Key).Distinct();

            int[] kliceod = klice.ToArray();
            if (kliceod.Length == 0)
            {
                // With nothing selected, the focused order is used when its key is an int.
                if (form.FocusedDataObject?.Key is int focusedKlic)
                {
                    kliceod = new[] { focusedKlic };
                }
            }

            if (kliceod.Length == 0)
            {
                SupervisorCore.ShowDialogMessage("Nejsou vybrány žádné objednávky.", "", AXDialogButtons.OK);
                return;
            }

            StringBuilder protokol = new StringBuilder();
            var dlOidy = new List<int>();
            int uzavreno = 0;

            foreach (int oid in kliceod)
            {
                try
                {
                    // A null result means no note; chyba then holds the reason, and a null reason
                    // is reported as "neznámá chyba".
                    var dl = ObjednavkaDoslaValidace.VytvorDLZObjednavky(oid, null, out string chyba);
                    if (dl == null)
                    {
                        protokol.AppendLine($"Objednávka {oid}: DL nevznikl – {chyba ?? "neznámá chyba"}.");
                        continue;
                    }
                    dlOidy.Add(dl.Oid);

                    // Closing has its own try block, so a failure here still leaves the created
                    // note in dlOidy and counted for invoicing.
                    try
                    {
                        if (ObjednavkaDoslaValidace.UzavritObjednavku(oid, out string chybaUzavreni))
                        {
                            uzavreno++;
                            protokol.AppendLine($"Objednávka {oid}: DL {dl.ThisString} vytvořen, objednávka uzavřena.");
                        }
                        else
                        {
                            protokol.AppendLine($"Objednávka {oid}: DL {dl.ThisString} vytvořen, ale objednávku se nepodařilo uzavřít – {chybaUzavreni ?? "neznámá chyba"}.");
                        }
                    }
                    catch (Exception exUzavreni)
                    {
                        SupervisorCore.LogException(exUzavreni, LogSeverityEnum.Warning);
                        protokol.AppendLine($"Objednávka {oid}: DL {dl.ThisString} vytvořen, ale uzavření selhalo – {exUzavreni.Message}.");
                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex, LogSeverityEnum.Warning);
                    protokol.AppendLine($"Objednávka {oid}: {ex.Message}");
                }
            }

            // The counts go to the top of the protocol, ahead of the per-order lines. For example,
            // 3 orders, 2 notes and 1 closed order give "Zpracováno 3 objednávek, vytvořeno 2 DL,
            // uzavřeno 1 objednávek."
            protokol.Insert(0, $"Zpracováno {kliceod.Length} objednávek, vytvořeno {dlOidy.Count} DL, uzavřeno {uzavreno} objednávek.{Environment.NewLine}{Environment.NewLine}");
            SupervisorCore.ShowDialogMessage(protokol.ToString(), "Protokol hromadného vystavení DL", AXDialogButtons.OK);

            // Short-circuit: with no created notes, the question is never asked.
            if (dlOidy.Count == 0 || SupervisorCore.ShowDialogMessage(
                "Otevřít hromadnou fakturaci vytvořených DL? Datum vystavení FV zadáte v následujícím formuláři.",
                "Hromadná fakturace DL",
                AXDialogButtons.YesNo) != AXDialogResultEnum.OK)
            {
                return;
            }

            var ulohaObj = await new UlohaHromadnaFakturaceDL().RunEx();
            if (ulohaObj is FormHromadnaFakturaceDL f)
            {
                // The int Oids are boxed into an object array for OidDL. NastavitPodleKnihy runs
                // only after the form is shown.
                f.OidDL = dlOidy.Cast<Object>().ToArray();
                f.Show();
                f.NastavitPodleKnihy(true);
            }
        }

        #endregion


        /// <summary>
        /// For the "Subjekt" member of a document, the lookup offers records that are customers
        /// (JeOdberatel) or whose DataInfo is not the person data info. When the order has a Linka
        /// with places, the list is further limited to those places' Oids. "Subjekt" on
        /// non-document data leaves the lookup unchanged and does not call base.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, String jakoClen, IAXDataDescription data)
        {

            if (jakoClen == "Subjekt")
            {
                if (data is Doklad)
                {
                    // pridame do hledani osob
                    Int32 osobaId = SupervisorKlasikCore.DejKlicDataInfa(typeof(Osoba));
                    info.Criteria = new BinaryOperator(nameof(Osoba.JeOdberatel), true);
                    // The second condition is ORed in, so anything other than a person passes
                    // regardless of JeOdberatel.
                    info.Criteria = info.Criteria | new BinaryOperator("DataInfo.Oid", osobaId, BinaryOperatorType.NotEqual);
                    ObjednavkaDosla objednavka = data as ObjednavkaDosla;
                    if (objednavka != null && objednavka.Linka!=null )
                    {
                        int[] oidmist=objednavka.Linka.Mista.Where(x => x.Misto != null).Select(x => x.Misto.Oid).ToArray();
                        // A route without places adds no limit rather than an empty IN list.
                        if (oidmist.Any())
                        {
                            info.Criteria = info.Criteria & new InOperator(nameof(DatovyObjekt.Oid), oidmist);
                        }
                    }
                }
            }
            else
            {
                base.NastavHledacek(info, zPrvku, jakoClen, data);
            }
        }


        #endregion


        #region NAVIGACE DAT

        /// <summary>
        /// Navigation keeps the inherited decision unchanged.
        /// </summary>
        public override NavigationDecision KamSkocit(DatovyObjekt data, String clen, IAXInteractive vPrvku)
        {
            return base.KamSkocit(data, clen, vPrvku);
        }


        #endregion


        /// <summary>
        /// Exposed through the Api attribute: starts the import as a running task through
        /// BeziciUloha.SpustUlohu, handing it the overload that takes PrubehBehuUlohy, and returns
        /// the task that yields the progress object.
        /// </summary>
        [Api]
        public static Task<PrubehBehuUlohy> ImportZEshopTordevel()
        {
            return BeziciUloha.SpustUlohu(ImportZEshopTordevel, true);
        }


        /// <summary>
        /// The text returned by ImportZEshopTordevelV2 becomes the task log; TextLogu is set only
        /// after that awaited call completes.
        /// </summary>
        public static async void ImportZEshopTordevel(PrubehBehuUlohy p)
        {
            var ret = await BLYpsilon.ImportZEshopTordevelV2();

            p.TextLogu = ret;
        }


        /// <summary>
        /// Copies dates from a comma-separated CSV file in code page 1250. For each line, quotes
        /// are stripped and the first field is read as the production order number and the second
        /// as the date. A matching order gets both Datum and DatumDo set to that date. All changes
        /// are committed at once at the end.
        /// </summary>
        [GodFunction()]
        public static void importmayervp()
        {
            using (DatovyProstor dp = new DatovyProstor())
            {
                // The index looks production orders up by Cislo within this data space.
                var vp = new UniqueIndex<long, VyrobniPrikaz>(dp, x => x.Cislo);

                using (StreamReader reader = new StreamReader(@"c:\zrus\dataVP.csv", Encoding.GetEncoding(1250)))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line != null)
                        {
                            // Quotes are removed before the split, so a quoted field containing a
                            // comma is split in two. For example, "1234","15.3.2024" becomes the
                            // fields 1234 and 15.3.2024.
                            line = line.Replace("\"", "");
                            var parts = line.Split(new string[] { "," }, StringSplitOptions.None);
                            // A line that fails to parse, or has too few fields, is skipped
                            // without any log entry.
                            try
                            {
                                Int32 CisloVP = Convert.ToInt32(parts[0]);
                                // Convert.ToDateTime parses with the current culture, so the date
                                // format in the file has to match it.
                                DateTime Datum = Convert.ToDateTime(parts[1]);

                                VyrobniPrikaz pom = vp.Find(CisloVP);
                                if (pom != null)
                                {
                                    pom.Datum = Datum;
                                    pom.DatumDo = Datum;
                                }
                            }
                            catch
                            {
                            }

                        }
                    }
                }
                     
                try
                {
                    // A single commit covers every changed order; a failure is shown to the user.
                    dp.CommitChanges();
                }
                catch (Exception e)
                {
                    SupervisorCore.ShowException(e);
                }
            }
        }

        /// <summary>
        /// Assigns warranties to products from a semicolon-separated CSV file in code page 1250.
        /// The first field is a product code and the second a warranty code, both trimmed and
        /// matched case-insensitively. Lines where either lookup fails are ignored, and parse
        /// errors are logged and skipped.
        /// </summary>
        [GodFunction()]
        public static void importmayerprodukty()
        {
            using (DatovyProstor dp = new DatovyProstor())
            {

                var prod = new UniqueCaseInsensitiveIndex<Produkt>(dp, x => x.Kod);
                var zaru = new UniqueCaseInsensitiveIndex<ZarukaProduktu>(dp, x => x.Kod);

                using (StreamReader reader = new StreamReader(@"c:\zrus\prod_cinn.csv", Encoding.GetEncoding(1250)))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        line=line.Replace("\"", "");
                        var parts = line.Split(new string[] { ";" }, StringSplitOptions.None);
                        try
                        {
                            var kp = parts[0].Trim();
                            var zz = parts[1].Trim();
                            var pr = prod.Find(kp);
                            var zar = zaru.Find(zz);
                            if (pr != null && zar != null)
                            {
                                pr.Zaruka = zar;
                            }

                        }
                        catch (Exception ex)
                        {
                            SupervisorCore.LogException(ex);
                        }
                    }
                }

                try
                {
                    // All assignments are committed together at the end; a failed commit is shown,
                    // not rethrown.
                    dp.CommitChanges();
                }
                catch (Exception e)
                {
                    SupervisorCore.ShowException(e);
                }
            }
        }


        /// <summary>
        /// Renames companies from a semicolon-separated CSV file in code page 1250. The first field
        /// is matched against Ico case-insensitively, and Nazev1 is overwritten with the second
        /// field only when the company is found and the name is not blank.
        /// </summary>
        [GodFunction()]
        public static void importmayerica()
        {
            using (DatovyProstor dp = new DatovyProstor())
            {
                var firmy = new UniqueCaseInsensitiveIndex<Firma>(dp, x => x.Ico);

                using (StreamReader reader = new StreamReader(@"c:\zrus\ica.csv", Encoding.GetEncoding(1250)))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        line = line.Replace("\"", "");
                        var parts = line.Split(new string[] { ";" }, StringSplitOptions.None);
                        try
                        {
                            var ic = parts[0].Trim();
                            var nazev = parts[1].Trim();
                            var pom = firmy.Find(ic);
                            if (pom != null && !string.IsNullOrWhiteSpace(nazev))
                            {
                                pom.Nazev1 = nazev;
                            }
                        }
                        catch (Exception ex)
                        {
                            SupervisorCore.LogException(ex);
                        }
                    }
                }

                try
                {
                    dp.CommitChanges();
                }
                catch (Exception e)
                {
                    SupervisorCore.ShowException(e);
                }
            }
        }


        /// <summary>
        /// Imports orders from an e-shop XML file into the series given by kodradyOD for today's
        /// accounting year. Each ORDER element becomes a new received order in the national
        /// currency with prices including VAT, skipped when an order with the same HS_Obj already
        /// exists. Each order is saved on its own, and every result is appended to Protokol, which
        /// starts as "" when null.
        /// </summary>
        public static void ImportZShoptetu(string kodradyOD, string jmenoSouborXML, ref string Protokol)
        {
            using (DatovyProstor dt = new DatovyProstor())
            {
                if (Protokol == null)
                {
                    Protokol = "";
                }
                Protokol += string.Format("Import objednávek z e-shopu Shoptet{0}Zdrojový soubor: {1}{2}", Environment.NewLine, jmenoSouborXML, Environment.NewLine + Environment.NewLine);
                // The series is looked up in the accounting year of today's date, not of the order
                // dates in the file.
                RadaDokladu rada = RadaDokladu.DejRadu(typeof(ObjednavkaDosla), UcetniRok.DejRokProDatum(DateTime.Today, dt), kodradyOD, dt);

                Mena nm = dt.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);

                // A missing series, or one whose document type is not ObjednavkaDosla, ends the
                // import after a single protocol line.
                if (rada == null || rada.TypDokladu?.ObjectDataType != typeof(ObjednavkaDosla))
                {
                    Protokol += string.Format("Nenalezena řada dokladů OD pro kód řady {0}{1}", kodradyOD, Environment.NewLine);
                    return;
                }
                XElement root = XElement.Load(jmenoSouborXML);

                // Delivery and payment methods are looked up once by code before the loop and
                // reused for every order.
                var zd_ppl = ZpusobDodani.DejZpusobDodaniProKod(dt.Session, "PPL");
                var zd_posta = ZpusobDodani.DejZpusobDodaniProKod(dt.Session, "POŠTA");
                var zd_osobne = ZpusobDodani.DejZpusobDodaniProKod(dt.Session, "OSOBNĚ");

                var zu_hort = ZpusobUhrady.DejZpusobUhradyProKod(dt.Session, "HOT");
                var zu_dobir = ZpusobUhrady.DejZpusobUhradyProKod(dt.Session, "DOB");
                var zu_zalozka = ZpusobUhrady.DejZpusobUhradyProKod(dt.Session, "ZAL");

                foreach (XElement el in root.Elements("ORDER"))
                {
                    var hs = el.Element("CODE").Value;
                    // The e-shop code in HS_Obj serves as the duplicate key. For example, an order
                    // whose CODE was imported before only adds an error line naming the existing
                    // document.
                    ObjednavkaDosla pomObj = dt.Query<ObjednavkaDosla>().Where(x => x.HS_Obj == hs).FirstOrDefault();

                    if (pomObj != null)
                    {
                        Protokol += string.Format("Objednávka eshop číslo {0} - CHYBA, již načtena dokladem {1}", hs, pomObj.ThisString);
                        continue;
                    }


                    if (rada.TypDokladu?.ObjectDataType == typeof(ObjednavkaDosla))
                    {
                        Doklad pom8 = Doklad.Poridit(rada, null);
                        if (pom8 is ObjednavkaDosla)
                        {
                            pomObj = (ObjednavkaDosla)pom8;
                        }
                        else
                        {
                            Protokol += string.Format("Objednávka eshop číslo {0} - nelze pořídít doklad (neočekávána chyba)", hs) + Environment.NewLine;
                            continue;
                        }
                    }

                    pomObj.HS_Obj = el.Element("CODE").Value;

                    var pom02 = DateTime.Parse(el.Element("DATE").Value);
                    pomObj.DatumPorizeni = pom02;
                    pomObj.Datum = pom02;

                    pomObj.Mena = nm;
                    // The national currency is used with an exchange rate of 1, whatever the file
                    // says.
                    pomObj.KurzMeny = 1;
                    pomObj.JsouCenySDPH = true;

                    var rs = el.Element("CUSTOMER");
                    var pom03 = rs.Element("BILLING_ADDRESS");

                    var firma = pom03.Element("COMPANY").Value;
                    var jmenopreidentifikace = pom03.Element("NAME").Value;
                    var ica = pom03.Element("COMPANY_ID").Value;
                    var dic = pom03.Element("VAT_ID").Value;

                    // With a company name, the company becomes the legal name and the person goes
                    // into the second name line together with Ico and DIC. Without one, the
                    // person's name alone is used and Ico and DIC are not set.
                    if (!string.IsNullOrWhiteSpace(firma))
                    {
                        pomObj.Ico = ica;
                        pomObj.DIC = dic;
                        pomObj.PravniSubjektJmeno = firma;
                        pomObj.PravniSubjektJmeno2 = jmenopreidentifikace;
                    }
                    else
                    {
                        pomObj.PravniSubjektJmeno = jmenopreidentifikace;
                    }

                    // The street line joins STREET and HOUSENUMBER with a space, for example "Main
                    // 12".
                    pomObj.SubjektSidlo.Ulice = pom03.Element("STREET").Value + " " + pom03.Element("HOUSENUMBER").Value;

                    pomObj.SubjektSidlo.PSC = pom03.Element("ZIP").Value;
                    pomObj.SubjektSidlo.Obec = pom03.Element("CITY").Value;

                    var zeme = pom03.Element("COUNTRY").Value;

                    var pom04 = rs.Element("SHIPPING_ADDRESS");

                    // The delivery address is always stored separately, even when it equals the
                    // billing address.
                    pomObj.DodaciAdresaShodna = false;

                    var firma2 = pom03.Element("COMPANY").Value;
                    var jmenopreidentifikace2 = pom03.Element("NAME").Value;

                    if (!string.IsNullOrWhiteSpace(firma2))
                    {
                        pomObj.ProvozovnaAdresa.Adresat1 = firma2;
                        pomObj.ProvozovnaAdresa.Adresat2 = jmenopreidentifikace2;
                    }
                    else
                    {
                        pomObj.ProvozovnaAdresa.Adresat1 = jmenopreidentifikace2;
                    }

                    pomObj.ProvozovnaAdresa.Ulice = pom04.Element("STREET").Value + " " + pom04.Element("HOUSENUMBER").Value;

                    pomObj.ProvozovnaAdresa.PSC = pom04.Element("ZIP").Value;
                    pomObj.ProvozovnaAdresa.Obec = pom04.Element("CITY").Value;

                    pomObj.ProvozovnaKontaktniEmail = rs.Element("EMAIL").Value;
                    pomObj.ProvozovnaKontaktniTelefon = rs.Element("PHONE").Value;
                    pomObj.ProvozovnaKontaktniJmeno = jmenopreidentifikace2;

                    var polozkyel = el.Element("ORDER_ITEMS");
                    // Planned date: it starts at the order date plus 2 days, and each item whose
                    // quantity exceeds its reservation and whose product has availability can push
                    // it later. For example, an order dated 10 March with items of 1 and 5 days
                    // availability gives 12, then 11 (ignored), then 15 March.
                    DateTime degreeSum = pom02.AddDays(2);

                    foreach (XElement menik in polozkyel.Elements("ITEM"))
                    {
                        PozadavekNaProdukt pomPol = new PozadavekNaProdukt(dt.Session);
                        // Every ITEM becomes a product request, including the shipping and billing
                        // pseudo-items matched below.
                        pomObj.PozadavkyNaProdukt.Add(pomPol);

                        var kod1 = menik.Element("CODE").Value;

                        var pom05 = dt.Query<Produkt>().Where(x => x.Kod == kod1).ToList();

                        // A product is linked only when exactly one product has the code; no match
                        // or several matches leave the item with text only.
                        if (pom05.Count == 1)
                        {
                            pomPol.Produkt = pom05[0];
                        }

                        pomPol.Text1 = menik.Element("NAME").Value;
                        pomPol.Text2 = menik.Element("VARIANT_NAME").Value;
                        // Amount, discount and prices are converted with the current culture's
                        // number format.
                        pomPol.Mnozstvi = Convert.ToDouble(menik.Element("AMOUNT").Value);
                        pomPol.Sleva = Convert.ToSingle(menik.Element("DISCOUNT").Value);
                        var pom06 = menik.Element("UNIT_PRICE");

                        pomPol.CenaVynos = Convert.ToDecimal(pom06.Element("WITH_VAT").Value);

                        var pom07 = menik.Element("TOTAL_PRICE");
                        pomPol.CastkaVynos = Convert.ToDecimal(pom07.Element("WITH_VAT").Value);

                        if (pomPol.Mnozstvi>pomPol.RezervaceMnozstvi && pomPol.Produkt != null && pomPol.Produkt.Dostupnost != null)
                        {
                            DateTime doslodo = pom02.AddDays(pomPol.Produkt.Dostupnost.DostupnostVDnech);
                            if (doslodo > degreeSum) degreeSum = doslodo;
                        }


                        // The length check plus the substring comparison make this an exact code
                        // match. Items are processed in file order, so when several shipping codes
                        // appear, the last one sets the delivery method.
                        if (kod1.Length == 9 && kod1.Substring(0, 9) == "SHIPPING6")
                        {
                            pomObj.ZpusobDodani = zd_ppl;
                        }

                        if (kod1.Length == 9 && kod1.Substring(0, 9) == "SHIPPING1")
                        {
                            pomObj.ZpusobDodani = zd_posta;
                        }

                        if (kod1.Length == 9 && kod1.Substring(0, 9) == "SHIPPING4")
                        {
                            pomObj.ZpusobDodani = zd_osobne;
                        }


                        // Billing codes are matched the same way and set the payment method; the
                        // last matching item wins.
                        if (kod1.Length == 8 && kod1.Substring(0, 8) == "BILLING2")
                        {
                            pomObj.ZpusobUhrady = zu_hort;
                        }


                        if (kod1.Length == 8 && kod1.Substring(0, 8) == "BILLING5")
                        {
                            pomObj.ZpusobUhrady = zu_zalozka;
                        }


                        if (kod1.Length == 8 && kod1.Substring(0, 8) == "BILLING3")
                        {
                            pomObj.ZpusobUhrady = zu_dobir;
                        }
                    }

                    // Datum is overwritten with the latest planned date computed from the items,
                    // replacing the order date set earlier.
                    pomObj.Datum = degreeSum;
                    // Saved per order, so one failed save leaves the earlier imported orders
                    // stored; the failure text comes from dt.Exception.
                    if (dt.Save(true))
                    {
                        Protokol += string.Format("Objednávka eshop číslo {0} - OK", hs) + Environment.NewLine;
                    }
                    else
                    {
                        Protokol += string.Format("Objednávka eshop číslo {0} - CHYBA, nepodařilo se uložit doklad - {1}", hs, dt.Exception?.Message) + Environment.NewLine;
                    }
                }
            }
        }

        /// <summary>
        /// Imports orders from an XML file laid out as Order elements with attributes, matched by
        /// local name so namespaces do not matter. Duplicates by HS_Obj are skipped, as are a
        /// missing series and a wrong document type. Payment and delivery methods are resolved from
        /// their accounting codes. COMMODITY items link a product by Oid, while TRANSPORT and
        /// PAYMENT items use the products coded "doprava" and "platba". Each order is saved
        /// separately and reported in Protokol.
        /// </summary>
        public static void ImportZFastcentriku(string kodradyOD, string jmenoSouborXML, ref string Protokol)
{
    using (DatovyProstor dt = new DatovyProstor())
    {
        if (Protokol == null)
        {
            Protokol = "";
        }
        Protokol += string.Format("Import objednávek z e-shopu Fastcentrik{0}Zdrojový soubor: {1}{2}", Environment.NewLine, jmenoSouborXML, Environment.NewLine + Environment.NewLine);
        RadaDokladu rada = RadaDokladu.DejRadu(typeof(ObjednavkaDosla), UcetniRok.DejRokProDatum(DateTime.Today, dt), kodradyOD, dt);

        Mena nm = dt.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);

        if (rada == null || rada.TypDokladu?.ObjectDataType != typeof(ObjednavkaDosla))
        {
            Protokol += string.Format("Nenalezena řada dokladů OD pro kód řady {0}{1}", kodradyOD, Environment.NewLine);
            return;
        }
        XElement root = XElement.Load(jmenoSouborXML);


        // Either generic product may be missing; the items it would cover then stay without a
        // product.
        Produkt transport = dt.Query<Produkt>().FirstOrDefault(x => x.Kod == "doprava");
        Produkt platba = dt.Query<Produkt>().FirstOrDefault(x => x.Kod == "platba");



        foreach (XElement el in root.Descendants().Where(x => x.Name.LocalName == "Order"))
        {
            var hs = el.Attribute("sOrderNumber").Value;
            ObjednavkaDosla pomObj = dt.Query<ObjednavkaDosla>().Where(x => x.HS_Obj == hs).FirstOrDefault();

            if (pomObj != null)
            {
                Protokol += string.Format("Objednávka eshop číslo {0} - CHYBA, již načtena dokladem {1}", hs, pomObj.ThisString);
                continue;
            }


            if (rada.TypDokladu?.ObjectDataType == typeof(ObjednavkaDosla))
            {
                Doklad pom8 = Doklad.Poridit(rada, null);
                if (pom8 is ObjednavkaDosla)
                {
                    pomObj = (ObjednavkaDosla)pom8;
                }
                else
                {
                    Protokol += string.Format("Objednávka eshop číslo {0} - nelze pořídít doklad (neočekávána chyba)", hs) + Environment.NewLine;
                    continue;
                }
            }

            pomObj.HS_Obj = hs;

            var pom02 = DateTime.Parse(el.Attribute("dDateOrder").Value);
            pomObj.DatumPorizeni = pom02;
            pomObj.Datum = pom02;

            pomObj.Mena = nm;
            pomObj.KurzMeny = 1;
            pomObj.JsouCenySDPH = true;

            var zukod = el.Attribute("sPaymentCodeForAccountancy").Value;
            // A blank code leaves the method unset; an unknown code sets it to null.
            if (!String.IsNullOrWhiteSpace(zukod))
            {
                pomObj.ZpusobUhrady = dt.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == zukod);
            }

            var zdkod = el.Attribute("sDeliveryCodeForAccountancy").Value;
            if (!String.IsNullOrWhiteSpace(zdkod))
            {
                pomObj.ZpusobDodani = dt.Query<ZpusobDodani>().FirstOrDefault(x => x.Kod == zdkod);
            }

            // Contact details collect from the billing address first and may be overridden by the
            // delivery address below.
            String mobil = null;
            String email = null;
            String jmenoper = null;
            String firma = null;

            var pom03 = el.Descendants().FirstOrDefault(x => x.Name.LocalName == "OrderAddress" && x.Attribute("nTypeAddress")?.Value == "1" || x.Attribute("nTypeAddress")?.Value == "0");


            if (pom03 != null)
            {
                firma = pom03.Attribute("sFirm").Value;
                // The person's name is first and last name joined by a space.
                jmenoper = pom03.Attribute("sFirstName").Value+ " " + pom03.Attribute("sLastName").Value;
                var ica = pom03.Attribute("sIco").Value;
                var dic = pom03.Attribute("sDic").Value;

                if (!string.IsNullOrWhiteSpace(firma))
                {
                    pomObj.Ico = ica;
                    pomObj.DIC = dic;
                    pomObj.PravniSubjektJmeno = firma;
                    pomObj.PravniSubjektJmeno2 = jmenoper;

                }
                else
                {
                    pomObj.PravniSubjektJmeno = jmenoper;
                }

                pomObj.SubjektSidlo.Ulice = pom03.Attribute("sStreet").Value;

                pomObj.SubjektSidlo.PSC = pom03.Attribute("sZipCode").Value;
                pomObj.SubjektSidlo.Obec = pom03.Attribute("sCity").Value;

                var zeme = pom03.Attribute("sCountry").Value;

                mobil = pom03.Attribute("sPhone").Value;
                email = pom03.Attribute("sEmail").Value;

            }

            // A type "2" address is the delivery address; without one, the order's delivery
            // address fields are left as created.
            var pom04 = el.Descendants().FirstOrDefault(x => x.Name.LocalName == "OrderAddress" && x.Attribute("nTypeAddress")?.Value == "2");

            if (pom04 != null)
            {
                pomObj.DodaciAdresaShodna = false;

                String firma2 = pom04.Attribute("sFirm")?.Value;
                String jmenopreidentifikace2 = pom04.Attribute("sFirstName").Value + " " + pom04.Attribute("sLastName").Value;

                // When the delivery address has an sFirm attribute, even an empty one, its value
                // replaces the contact name.
                if (firma2 != null)
                {
                    jmenoper = firma2;
                }

                if (!string.IsNullOrWhiteSpace(firma2))
                {
                    pomObj.ProvozovnaAdresa.Adresat1 = firma2;
                    pomObj.ProvozovnaAdresa.Adresat2 = jmenopreidentifikace2;
                }
                else
                {
                    pomObj.ProvozovnaAdresa.Adresat1 = jmenopreidentifikace2;
                }

                pomObj.ProvozovnaAdresa.Ulice = pom04.Attribute("sStreet").Value;
                pomObj.ProvozovnaAdresa.PSC = pom04.Attribute("sZipCode").Value;
                pomObj.ProvozovnaAdresa.Obec = pom04.Attribute("sCity").Value;

                if (pom04.Attribute("sPhone").Value != null)
                {
                    mobil = pom04.Attribute("sPhone").Value;
                }

                if (pom04.Attribute("sEmail").Value != null)
                {
                    email = pom04.Attribute("sEmail").Value;
                }

            }



            pomObj.ProvozovnaKontaktniJmeno = jmenoper;
            pomObj.ProvozovnaKontaktniEmail = email;
            pomObj.ProvozovnaKontaktniTelefon = mobil;

            var polozkyel = el.Descendants().Where(x => x.Name.LocalName == "OrderItem");
            DateTime degreeSum = pom02.AddDays(2);

            foreach (XElement menik in polozkyel)
            {
                PozadavekNaProdukt pomPol = new PozadavekNaProdukt(dt.Session);
                pomObj.PozadavkyNaProdukt.Add(pomPol);

                if (menik.Attribute("sType")?.Value == "COMMODITY")
                {
                    // The product is looked up by its Oid taken from sExternalItemId, so that
                    // attribute must hold an integer.
                    var oid = Convert.ToInt32(menik.Attribute("sExternalItemId").Value);
                    pomPol.Produkt = dt.Query<Produkt>().FirstOrDefault(x => x.Oid == oid);
                }
                else
                {
                    if (menik.Attribute("sType")?.Value == "TRANSPORT") pomPol.Produkt = transport;
                    if (menik.Attribute("sType")?.Value == "PAYMENT") pomPol.Produkt = platba; ;
                }

                pomPol.Text1 = menik.Attribute("sItemName").Value;
                pomPol.Mnozstvi = Convert.ToDouble(menik.Attribute("nQuantity").Value);

                decimal cenavynos = Convert.ToDecimal(menik.Attribute("nPriceWithVat").Value);

                if (pomPol.Sleva > 0)
                    pomPol.CenaVynos = Convert.ToDecimal((100 / pomPol.Sleva * (Convert.ToDouble(cenavynos))));
                else
                    pomPol.CenaVynos = cenavynos;

                // The line total is taken from the file rather than computed from quantity and
                // price.
                pomPol.CastkaVynos = Convert.ToDecimal(menik.Attribute("nPriceSumWithVat").Value);


                if (pomPol.Mnozstvi > pomPol.RezervaceMnozstvi && pomPol.Produkt != null && pomPol.Produkt.Dostupnost != null)
                {
                    DateTime doslodo = pom02.AddDays(pomPol.Produkt.Dostupnost.DostupnostVDnech);
                    if (doslodo > degreeSum) degreeSum = doslodo;
                }
            }

            // As in the other import, the latest planned availability date replaces the order
            // date.
            pomObj.Datum = degreeSum;



            if (dt.Save(true))
            {
                Protokol += string.Format("Objednávka eshop číslo {0} - OK", hs) + Environment.NewLine;
            }
            else
            {
                Protokol += string.Format("Objednávka eshop číslo {0} - CHYBA, nepodařilo se uložit doklad - {1}", hs, dt.Exception?.Message) + Environment.NewLine;
            }

        }
    }
}


        /// <summary>
        /// Thin static entry point that passes the keys and the optional warehouse straight to
        /// ObjednavkaDoslaValidace and returns its result unchanged.
        /// </summary>
        public static ObjednavkaDoslaValidace.VysledekVychystaniObjednavek HromadneVybaveniObjednavekDodacimiListy(int[] klice, int? zeskladu = null)
        {
            return ObjednavkaDoslaValidace.HromadneVybaveniObjednavekDodacimiListy(klice, zeskladu);
        }


        /// <summary>
        /// Metoda vystaví pro všechny vybrané objednávky dosla jejich zálohové faktury
        /// </summary>
        /// <param name="Protokol">Text protokolu</param>
        /// <param name="klice">Klíče vybraných objednávek</param>
        /// <returns>true v případě uspesne provedené akce</returns>
        [Api]
        public static bool HromadneVystaveniZalohovychFaktur(ref String Protokol, IEnumerable<Object>klice)
        {
            // An empty key list writes the message and returns false without opening a data space.
            if (klice.Any().Equals(false))
            {
                Protokol = "Nevybrány žadné objednávky";
                return false;
            }

            const String radaDokVS = "ES";
            String protokolchyb = "";
            Int32 celkemNacteno = 0;
            Int32 vystaveno = 0;
            var cnt = klice.Count();

            using DatovyProstor dt = new DatovyProstor();

            // Only keys that exist and belong to orders whose system state is Potvrzeno are
            // processed; the rest are counted in cnt but never appear in the loop.
            CriteriaOperator klickriterium = new InOperator(nameof(DatovyObjekt.Oid), klice);
            var vybraneObjednavky = dt.Query<ObjednavkaDosla>()
                .AddWherePart(klickriterium)
                .Where(x => (int)x.Stav.SystemovyStav == (int)SystemoveStavyObjednavkyEnum.Potvrzeno);

            Mena nm = dt.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);

            var nactene=from x in vybraneObjednavky
                        select new
                        {
                            id = x.Oid,
                            doklad = x.ThisString,
                            kodMeny = x.Mena.Kod
                        };
            bool bezvyskytuchyb = true;

            foreach (var radaVybranychObjednavek in nactene)
            {
                celkemNacteno++;
                // The series code is "ES" plus the upper-cased currency code, cut to 5 characters.
                // For example, CZK gives "ESCZK" and a null currency gives "ES".
                String kodmenymalymi = (radaVybranychObjednavek.kodMeny == null ? "" : radaVybranychObjednavek.kodMeny).ToUpper();
                String novyKodRadyZV = radaDokVS + kodmenymalymi;
                if (novyKodRadyZV.Length > 5)
                {
                    novyKodRadyZV = novyKodRadyZV.Substring(0, 5);
                }

                RadaDokladu novaRada = RadaDokladu.DejRadu(typeof(ZalohaVystavena), UcetniRok.DejRokProDatum(DateTime.Today, dt), novyKodRadyZV, dt);

                var vyskladnovaciPriklad = radaVybranychObjednavek.id;

                // A missing series or a series of another document type is recorded and skips only
                // this order.
                if (novaRada == null || novaRada.TypDokladu?.ObjectDataType != typeof(ZalohaVystavena))
                {
                    protokolchyb += $"Objednávka {radaVybranychObjednavek.doklad} - nenalezena řada pro ZV s kódem {novyKodRadyZV}{Environment.NewLine}";
                    bezvyskytuchyb=false;
                    continue;
                }

                ZalohaVystavena novaZF;
                Doklad pomzaf=Doklad.Poridit(novaRada);

                if (pomzaf is ZalohaVystavena)
                {
                    novaZF = (ZalohaVystavena)pomzaf;
                }
                else
                {
                    protokolchyb += $"Objednávka {radaVybranychObjednavek.doklad} - ZV nejde pořídit (neočekávána chyba)" + Environment.NewLine;
                    bezvyskytuchyb = false;
                    continue;
                }

                String protokol1 = "";

                // Each advance is filled from exactly one order, passed as a one-element list.
                if (novaZF.NactiPohybyZObjednavekDoslych(new List<int>() { vyskladnovaciPriklad}, ref protokol1))
                {
                    if (dt.Save(true))
                    {
                        vystaveno++;
                        protokolchyb += Environment.NewLine;
                    }
                    else
                    {
                        protokolchyb += $"Objednávka {radaVybranychObjednavek.doklad} - ZV nejde uložit{Environment.NewLine} {dt.Exception?.Message}" + Environment.NewLine;
                        bezvyskytuchyb= false;
                    }
                }
                else
                {
                    // dt is shared by every order in the loop, so Cancel is called on it before
                    // the next order is processed.
                    dt.Cancel();
                    protokolchyb += $"Objednávka {radaVybranychObjednavek.doklad} - ZV nejde vytvořit{Environment.NewLine} {protokol1}" + Environment.NewLine;
                    bezvyskytuchyb = false;
                }     
            }

            if (Protokol == null)
            {
                Protokol = "";
            }

            // Counts: selected keys, confirmed orders found and advances saved. For example, 5
            // keys, 3 confirmed and 2 saved give "Označeno 5", "K vyzvání 3", "OK 2".
            Protokol += $"Označeno {(cnt)}{Environment.NewLine}K vyzvání {celkemNacteno}{Environment.NewLine}OK {vystaveno}";

            if (!bezvyskytuchyb) 
                Protokol+=Environment.NewLine+protokolchyb;

             // True when no order failed, including the case where none of the keys was in the
             // Potvrzeno state.
             return bezvyskytuchyb;
        }

        /// <summary>
        /// Doplní objednávkám ve výchozím stavu způsob úhrady a dodání podle názvů produktů
        /// a vynuluje rezervované množství jejich položek.
        /// </summary>
        [GodFunction()]
        public static void UpravObjednavkyPoImportu()
        {
            using (DatovyProstor dt = new DatovyProstor())
            {
                ZpusobDodani zd_ppl = ZpusobDodani.DejZpusobDodaniProKod(dt.Session, "PPL");
                ZpusobDodani zd_posta = ZpusobDodani.DejZpusobDodaniProKod(dt.Session, "POŠTA");
                ZpusobDodani zd_osobne = ZpusobDodani.DejZpusobDodaniProKod(dt.Session, "OSOBNĚ");

                ZpusobUhrady zu_hort = ZpusobUhrady.DejZpusobUhradyProKod(dt.Session, "HOT");
                ZpusobUhrady zu_dobir = ZpusobUhrady.DejZpusobUhradyProKod(dt.Session, "DOB");
                ZpusobUhrady zu_zalozka = ZpusobUhrady.DejZpusobUhradyProKod(dt.Session, "ZAL");

                // Selects orders whose system state casts to 0, the enum's zero value.
                foreach (ObjednavkaDosla item1 in dt.Query<ObjednavkaDosla>().Where(x=>(int)x.SystemovyStav==0))
                {
                    foreach (PozadavekNaProdukt item2 in item1.PozadavkyNaProdukt)
                    {
                        if (item2.Produkt != null)
                        {
                            // Product names are lower-cased and searched for fixed substrings.
                            // Within one item, payment rules are checked in the order dobírka,
                            // převod, převzetí; across items, the last matching item decides.
                            if (item2.Produkt.Nazev.ToLower().Contains("dobírka"))
                            {
                                item1.ZpusobUhrady= zu_dobir;
                            }
                            else if (item2.Produkt.Nazev.ToLower().Contains("převod"))
                            {
                                item1.ZpusobUhrady = zu_zalozka;
                            }
                            else if (item2.Produkt.Nazev.ToLower().Contains("převzetí"))
                            {
                                item1.ZpusobUhrady = zu_hort;
                            }

                            // The delivery method is matched independently of the payment method,
                            // in the order ppl, pošta, osobní, again with the last matching item
                            // winning.
                            if (item2.Produkt.Nazev.ToLower().Contains("ppl"))
                            {
                                item1.ZpusobDodani = zd_ppl;
                            }
                            else if (item2.Produkt.Nazev.ToLower().Contains("pošta"))
                            {
                                item1.ZpusobDodani = zd_posta;
                            }
                            else if (item2.Produkt.Nazev.ToLower().Contains("osobní"))
                            {
                                item1.ZpusobDodani = zd_osobne;
                            }

                        }

                        // The reservation is zeroed on every item, including items without a
                        // product.
                        item2.RezervaceMnozstvi = 0;
                    }
                }

                // One save covers all touched orders; a failure is logged and then rethrown as the
                // data space's exception.
                if (!dt.Save(true))
                {
                    SupervisorCore.LogException(dt.Exception);
                    throw dt.Exception;
                }
            }
        }

        /// <summary>
        /// Export stavu v objednávkách na eshop.
        /// </summary>
        /// <param name="eshop">Eshop, na který se stav objednávek exportuje</param>
        public void ExportStavuObjednavekNaEshop(EshopyEnum? eshop)
        {
            // Only the Tordevel value triggers an export; null and every other value do nothing.
            // Wait blocks the caller until the asynchronous export finishes and wraps any failure
            // in an AggregateException.
            if (eshop == EshopyEnum.Tordevel)
            {
                var task = BLYpsilon.ExportStavuAsync();
                task.Wait();
            }
        }

    }
}
