/*
 * Document form for a VzajemnyZapocet with two action buttons: one rebuilds the lines from the
 * open balance items of the document's subject and currency, and the other spreads the offset
 * amount over the lines. GenerujMenu creates the buttons. PriAktualizaciMenu enables them. The
 * allocation step works on whatever lines the document holds, such as those the select step
 * created.
 */
using Alvilia.Aplikace.Forms;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using System.Linq;


namespace Alvilia.Aplikace
{
    public class FormVzajemnyZapocet : FormDoklad<VzajemnyZapocet>
    {
        AXMenuButton tlacitkoVybrat;
        AXMenuButton tlacitkoZapocist;

        public FormVzajemnyZapocet(AXFormTask task = default(AXFormTask)) : base(task) { }

        /// <summary>
        /// The base menu is built first and the two buttons are appended to it. The Caption and
        /// ImageName values set here overwrite what PridejTlacitkoAkce was given.
        /// </summary>
        public override void GenerujMenu()
        {
            base.GenerujMenu();

            tlacitkoVybrat = PridejTlacitkoAkce("Vybrat", tlacitkoVybrat_Clicked);
            this.tlacitkoVybrat.Enabled = true;
            this.tlacitkoVybrat.Caption = "Vybrat";
            this.tlacitkoVybrat.ImageName = "Find";
            tlacitkoZapocist = PridejTlacitkoAkce("Cancel", tlacitkoZapocist_Clicked);
            this.tlacitkoZapocist.Caption = "Započíst";
            this.tlacitkoZapocist.ImageName = "CheckBox";
            this.tlacitkoZapocist.Enabled = true;
            this.tlacitkoZapocist.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
        }

        /// <summary>
        /// Both buttons are enabled only while StavEditace is Zalozeni or Oprava. The fields stay
        /// null until GenerujMenu assigns them, which is why they are checked for null.
        /// </summary>
        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
            if (tlacitkoVybrat != null)
                this.tlacitkoVybrat.Enabled = StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava;
            if (tlacitkoZapocist != null)
                this.tlacitkoZapocist.Enabled = StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava;
        }

        /// <summary>
        /// Rebuilds the lines from scratch: the existing lines are deleted, then one line with
        /// amount 0 is created for each matching balance item. Receivables come first, then
        /// payables, each group in due-date order. Nothing is done without a document and its Mena,
        /// and the wait window is hidden in finally either way.
        /// </summary>
        void tlacitkoVybrat_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (Doklad != null && Doklad.Mena != null)
                {
                    SupervisorCore.ShowWaitWindow("Vybírám data k zápočtu ...");

                    
                    VzajemnyZapocet zapocet = Doklad;

                    zapocet.Radky.SuspendChangedEvents();

                    zapocet.Session.Delete(zapocet.Radky);

                    // Matches receivables or payables of the document's subject, in the same
                    // currency, with an amount still to pay on either side. Items whose MD and Dal
                    // settled totals are equal and nonzero are excluded, so 500/500 is skipped
                    // while 0/0 or 500/200 is kept.
                    PolozkaSaldokonta[] data = zapocet.Session.Query<PolozkaSaldokonta>().Where(x=>x.Subjekt.PravniSubjekt.Oid== zapocet.Subjekt.Oid && (x.JePohledavka || x.JeZavazek) 
                    && (x.MameZaplatit > 0 || x.MajiZaplatit > 0) 
                    && !(x.ZuctovanoMD == x.ZuctovanoDal && x.ZuctovanoMD != 0)
                    && x.Mena.Oid==zapocet.Mena.Oid).OrderBy(x=>x.DatumSplatnosti).ToArray();
                    
                    PohybSaldokonta[] pohyby = data.SelectMany(x => x.Pohyby).ToArray();
                    


                    // Each line points to this document and to its balance item. Castka stays 0
                    // until tlacitkoZapocist_Clicked sets it.
                    foreach (var item in data.Where(x => x.JePohledavka))
                    {
                        RadekZapoctu radek = new RadekZapoctu(zapocet.Session);
                        radek.Doklad = zapocet;
                        radek.PolozkaSalda = item;
                        radek.Castka =0;
                    }
                    foreach (var item in data.Where(x => x.JeZavazek))
                    {
                        RadekZapoctu radek = new RadekZapoctu(zapocet.Session);
                        radek.Doklad = zapocet;
                        radek.PolozkaSalda = item;
                        radek.Castka = 0;
                    }

                    zapocet.Radky.ResumeChangedEvents();
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally { SupervisorCore.HideWaitForm(); }
        }

        /// <summary>
        /// Spreads the offset over the lines. The offset is the smaller of the two totals, and
        /// lines are filled in due-date order until each side's share is used up.
        /// </summary>
        void tlacitkoZapocist_Clicked(object sender, EventArgs e)
        {
            if (Doklad != null)
            {
                VzajemnyZapocet zapocet = Doklad;
                zapocet.Radky.SuspendChangedEvents();


                foreach (var radek in zapocet.Radky)
                {
                    radek.Castka = 0;
                }

                // Totals are taken over every line before any amounts are allocated. Lines
                // without a balance item are left out of the totals.
                decimal zapocetMD = zapocet.Radky.Where(x => x.PolozkaSalda != null).Sum(x => x.PolozkaSalda.MameZaplatit);
                decimal zapocetDal = zapocet.Radky.Where(x => x.PolozkaSalda != null).Sum(x => x.PolozkaSalda.MajiZaplatit);


                // Both sides are capped to the smaller total. For example, MameZaplatit totals of
                // 1000 and MajiZaplatit totals of 600 give 600 on each side.
                if (zapocetMD < zapocetDal)
                {
                    zapocetDal = zapocetMD;
                }
                else
                {
                    zapocetMD = zapocetDal;    
                }

                // The list copy keeps the walked sequence fixed while lines are deleted inside the
                // loop. Trace with both budgets at 700: A (MajiZaplatit 400) takes 400 and leaves
                // 300 on the Dal side. B (MameZaplatit 700) takes all 700. C (MajiZaplatit 300)
                // takes the last 300. D (MameZaplatit 300) gets 0 and is deleted.
                foreach (RadekZapoctu radek in zapocet.Radky.Where(x=>x.PolozkaSalda != null).OrderBy(x=>x.PolozkaSalda.DatumSplatnosti).ToList())
                {
                    decimal castka = 0;

                    // The Dal budget is tried first. MameZaplatit against the MD budget is used
                    // only when this test fails, for example once the Dal budget is spent.
                    if (radek.PolozkaSalda.MajiZaplatit > 0 && zapocetDal > 0)
                    {
                        if (zapocetDal > radek.PolozkaSalda.MajiZaplatit)
                        {
                            castka = radek.PolozkaSalda.MajiZaplatit;
                            zapocetDal -= castka;
                        }
                        else
                        {
                            castka = zapocetDal;
                            zapocetDal = 0;
                        }                                  
                    }
                    else
                    {
                        if (radek.PolozkaSalda.MameZaplatit > 0 && zapocetMD > 0)
                        {
                            if (zapocetMD > radek.PolozkaSalda.MameZaplatit)
                            {
                                castka = radek.PolozkaSalda.MameZaplatit;
                                zapocetMD -= castka;
                            }
                            else
                            {
                                castka = zapocetMD;
                                zapocetMD = 0;
                            }
                        }
                    }
                    // A negative CastkaZbyvaUhradit gives the line a negative amount. Lines that
                    // got nothing are deleted, while lines without a balance item keep Castka 0.
                    if (castka > 0)
                    {
                        if (radek.PolozkaSalda.CastkaZbyvaUhradit< 0)
                        {
                            radek.Castka = -castka;
                        }
                        else
                        {
                            radek.Castka = castka;
                        }
                        
                    }
                    else
                    {
                        radek.Delete();
                    }
                }
                zapocet.Radky.ResumeChangedEvents();
            }

        }

    }
}
