/*
 * Provides the task and card form for a loan handover protocol, plus the task that opens the loan
 * return protocol form. The handover card adds a menu action that fills the protocol with rows for
 * loaned items that have no handover row yet. The action first switches the card into edit mode.
 * It then takes the items from the protocol's own loan or, if no loan is set, from every loan of
 * the protocol's customer. Each new row is added with ZahrnoutDoProtokoluPredani set to false, so
 * the user decides which rows to include.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using DevExpress.XtraReports.UI;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using System;
using System.Linq;


namespace Alvilia.Aplikace
{
    public class kartaProtokolPredaniZapujcky : Uloha
    {
        public kartaProtokolPredaniZapujcky()
        {
            Caption = "Protokol předání zápůjčky";
        }

        protected override object GetFormInternal()
        {
            return new kartaProtokolPredaniZapujckyForm(this);
        }
    }

    public class kartaProtokolPredaniZapujckyForm : FormKarta<ProtokolPredaniZapujcky>
    {
        private AXMenuButton  buttonDoplnitVsechny;

        public kartaProtokolPredaniZapujckyForm(AXFormTask task = null) : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();
        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();

            // The field stays null until the menu is generated; PriAktualizaciMenu checks for that
            // null before touching it.
            buttonDoplnitVsechny = PridejTlacitkoAkce("buttonDoplnitVsechny", buttonDoplnitVsechny_clicked, "MoveUp");
            buttonDoplnitVsechny.Caption = "Doplnit zbývající nepředané produkty";
            buttonDoplnitVsechny.Enabled = true;
        }


        private void buttonDoplnitVsechny_clicked(object sender, EventArgs e)
        {
            // A card in view mode is switched to editing through Opravit; if it still is not in
            // create or edit state afterwards, the next check skips the fill.
            if (StavEditace == TypPraceSDatyEnum.Zobrazeni)
            {

                Opravit();
            }
            if ((StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava))
            {
                var protokol = FocusedDataObject;
                if (protokol != null)
                {
                    // Change events of the row collection are held back while rows are added, and
                    // the finally block resumes them even if adding throws.
                    protokol.Radky.SuspendChangedEvents();
                    try
                    {
                        if (protokol.Zapujcka != null)
                        {
                            // Only items still loaned out and not linked to any handover row
                            // qualify. The Any check also skips items already added to this
                            // protocol but not yet saved, so pressing the button twice creates no
                            // duplicates.
                            foreach (var zapujckaRadek in protokol.Zapujcka.Radky.Where(x => x.Stav == StavZapujckyStrojeEnum.Zapůjčeno && x.RadekProtokoluPredani == null))
                            {
                                if (!protokol.Radky.Any(x => x.RadekZapujcky == zapujckaRadek))
                                {
                                    // The row joins the collection before its fields are set.
                                    // Zapujceno and MotohodinyPocatek are copied from the loan
                                    // item.
                                    var newRadek = new RadekProtokoluPredani(protokol.Session);
                                    protokol.Radky.Add(newRadek);
                                    newRadek.RadekZapujcky = zapujckaRadek;
                                    newRadek.Zapujceno = zapujckaRadek.Zapujceno;
                                    newRadek.MotohodinyPocatek = zapujckaRadek.MotohodinyPocatek;
                                    newRadek.ZahrnoutDoProtokoluPredani = false;
                                }
                            }

                        }
                        else if (protokol.Odberatel != null)
                        {
                            // Without a loan, every issued item of any of the customer's loans with
                            // no handover row is taken. Items that already have an unsaved row on
                            // this protocol are skipped.
                            var zapujckaRadky = protokol?.Session.Query<RadekZapujcky>()
                            .Where(x => x.Stav == StavZapujckyStrojeEnum.Zapůjčeno && x.RadekProtokoluPredani == null && x.Zapujcka.Odberatel == protokol.Odberatel);


                            // The new rows are set up the same way as in the loan branch above.
                            foreach (var zapujckaRadek in zapujckaRadky)
                            {
                                if (protokol.Radky.Any(x => x.RadekZapujcky == zapujckaRadek))
                                    continue;
                                var newRadek = new RadekProtokoluPredani(protokol.Session);
                                protokol.Radky.Add(newRadek);
                                newRadek.RadekZapujcky = zapujckaRadek;
                                newRadek.Zapujceno = zapujckaRadek.Zapujceno;
                                newRadek.MotohodinyPocatek = zapujckaRadek.MotohodinyPocatek;
                                newRadek.ZahrnoutDoProtokoluPredani = false;
                            }
                        }
                    }
                    finally
                    {
                        protokol.Radky.ResumeChangedEvents();
                    }
                }


            }
        }

        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
            // Guards against the menu update running before GenerujMenu has created the button.
            if (buttonDoplnitVsechny != null)
            {
                ProtokolVraceniZapujcky protokol = Data as ProtokolVraceniZapujcky;

                if (protokol != null && !protokol.IsNew)
                {
                
                    buttonDoplnitVsechny.Enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// The task opens kartaProtokolVraceniZapujckyForm, passing itself as the owning task.
    /// </summary>
    public class kartaProtokolVraceniZapujcky : Uloha
    {
        public kartaProtokolVraceniZapujcky()
        {
            Caption = "Protokol vrácení zápůjčky";
        }

        protected override object GetFormInternal()
        {
            return new kartaProtokolVraceniZapujckyForm(this);
        }
    }
}
