/*
 * Dialog list of Doklad records that are JeUcetniDoklad and not JeZuctovan, optionally narrowed by
 * an expression given to the constructor. Its action button posts the selected rows with
 * ZuctujDoklad. OnRunning adds the action and print buttons and installs the system filter from
 * DejDiltrAkce, which reads the fields the constructor set. AkceClicked handles each selected key
 * in its own data space, counts successes and failures, logs and shows a summary, then reloads the
 * list. Double-clicking a row opens it for editing.
 */
using Torravio.Framework.Application;
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Linq.Expressions;
using Alvilia.Aplikace.Forms;
using System.Windows.Forms;
using Torravio.Model;
using System.Data;
using static Torravio.Framework.SupervisorCore;
using static Alvilia.Aplikace.ChovaniAplikace;

namespace Alvilia.Aplikace
{
    public class FormZuctovaniDokladu : FormKniha<Doklad>
    {
        AXButtonDataField TlacitkoAkce;
        AXButtonDataField TlacitkoTiskuPripravy;
        /// <summary>
        /// Optional extra condition, which is null when the single-argument constructor is used.
        /// DejDiltrAkce translates it into criteria.
        /// </summary>
        Expression<Func<Doklad, bool>> filtrkvybaveni;
        string nazevAkce;

        public FormZuctovaniDokladu(AXFormTask task, Expression<Func<Doklad, bool>> filtrkvybaveni, string akce) : base(task)
        {
            nazevAkce = akce;
            this.filtrkvybaveni = filtrkvybaveni;
        }

        public FormZuctovaniDokladu(AXFormTask task) : base(task)
        {
            nazevAkce = "Zúčtování dokladů";
        }

        /// <summary>
        /// The form always opens as a dialog.
        /// </summary>
        public override bool? DecideIsDialog()
        {
            return true;
        }

        public override void OnRunning(params object[] args)
        {
            base.OnRunning(args);

            this.TlacitkoAkce = new AXButtonDataField(this, "tlakce")
            {
                Caption = nazevAkce
            };

            this.TlacitkoAkce.Clicked += AkceClicked;
            this.Add(this.TlacitkoAkce);
            this.TlacitkoTiskuPripravy = new AXButtonDataField(this, "tltisku")
            {
                Caption = "Tisk"
            };
            this.TlacitkoTiskuPripravy.Clicked += TlacitkoTiskuPripravy_Clicked;            
            this.Add(this.TlacitkoTiskuPripravy);

            // The system filter is built once, from the values the constructor stored.
            Collection.Filters.AddSystemFilter("filtrkvybaveni", this.DejDiltrAkce());
        }

        public override void AfterRun()
        {
            base.AfterRun();

            Tabulka.CustomDoubleClick += Tabulka_CustomDoubleClick;
        }

        /// <summary>
        /// Opens the focused row for editing and marks the event handled. With no focused row, the
        /// event is left unhandled.
        /// </summary>
        private void Tabulka_CustomDoubleClick(object sender, CustomActionEventArgs e)
        {
            var focusedRow = Tabulka.FocusedDataObject;
            if (focusedRow != null)
            {
                OpravData(this, focusedRow.DataType, focusedRow.Key);
                e.Handled = true;
            }
        }


        /// <summary>
        /// Joins JeUcetniDoklad true and JeZuctovan not true with the translated optional
        /// expression, which stays null when no expression was given.
        /// </summary>
        public CriteriaOperator DejDiltrAkce()
        {
            CriteriaOperator filtr = null;
            if (filtrkvybaveni != null)
            {
                filtr = DataSpace.Query<Doklad>().TransformExpression(filtrkvybaveni);
            }
            List<int> poleTypuDokladu = new List<int>()
                    {
                        SupervisorKlasikCore.DejKlicDataInfa(typeof(FakturaDosla)),
                        SupervisorKlasikCore.DejKlicDataInfa(typeof(FakturaVystavena)),
                        SupervisorKlasikCore.DejKlicDataInfa(typeof(PokladniDoklad)),
                        SupervisorKlasikCore.DejKlicDataInfa(typeof(ZalohaVystavena)),
                        SupervisorKlasikCore.DejKlicDataInfa(typeof(ZalohaDosla)),
                    };
            if (SupervisorKlasikCore.Nastaveni.VariantaUctovaniZasob == VariantaUctovaniZasobEnum.A_třída_1_Zásoby)
            {
                poleTypuDokladu.Add(SupervisorKlasikCore.DejKlicDataInfa(typeof(DodaciList)));
            }

            return
                new BinaryOperator("JeUcetniDoklad", true) &
                !new BinaryOperator("JeZuctovan", true) &
               filtr;
        }

        private void TlacitkoTiskuPripravy_Clicked(object sender, EventArgs e)
        {
            Vytisknout();
        }

        /// <summary>
        /// Posts each selected document separately and records one result line for it. Every key
        /// ends as exactly one success or one failure: for example, 3 selected with one lock
        /// failure give Zúčtováno 2 and Chyba u 1.
        /// </summary>
        public void AkceClicked(object sender, EventArgs e)
        {
            try
            {
                TlacitkoAkce.Enabled = false;


                string vysledkyZaucetnech = "";

                int celkemZauctovano = 0;
                int celkemChyba = 0;

                // Documents are loaded again by key in a separate DatovyProstor, so posting and
                // saving happen in its session and not on the grid's objects.
                using (DatovyProstor space = new DatovyProstor("uctovani", false))
                {


                    bool vysledek = true;
                    string chybovaHlaska = "";

                    // The keys are copied before the loop, which fixes the selection before
                    // processing starts.
                    List<object> oidy = Tabulka.SelectedDataObjectsLoaded.Select(x => x.Key).ToList();
                    int celkem = oidy.Count;

                    int i = 0;

                    foreach (var data in oidy)
                    {
                        i++;

                        ShowWaitWindow($"Probíhá zaučtování dokladu {i}/{celkem}.");

                        vysledek = false;

                        var focusedRow = space.Session.GetObjectByKey<Doklad>(data);

                        // A key that no longer resolves to a document counts as a failure, and
                        // processing continues with the next key.
                        if (focusedRow == null)
                        {
                            vysledkyZaucetnech += $"Chyba -  nenalezen doklad Oid { data}{Environment.NewLine}";
                            celkemChyba++;
                        }
                        else
                        {
                            // A document that cannot be locked is recorded as a failure and not
                            // posted. A locked one is flagged OtevrenJenKZuctovani before
                            // ZuctujDoklad runs, and it is saved only if posting succeeded.
                            if (focusedRow.ZablokujKOprave())
                            {
                                chybovaHlaska = "";
                                focusedRow.OtevrenJenKZuctovani = true;
                                vysledek = focusedRow.ZuctujDoklad(ref chybovaHlaska);

                                if (vysledek)
                                {
                                    vysledek = space.Ulozit();
                                    if (vysledek == false)
                                    {
                                        chybovaHlaska = DoplnChybuUlozeni(chybovaHlaska, space.Exception);
                                    }
                                }

                                // Runs for every locked document, whatever the outcome, before its
                                // result is recorded.
                                space.Prerusit(false);


                                if (vysledek)
                                {
                                    celkemZauctovano++;
                                    vysledkyZaucetnech += $"OK - zúčtování dokladu {focusedRow.ThisString}{Environment.NewLine}";
                                }
                                else
                                {
                                    celkemChyba++;
                                    vysledkyZaucetnech += $"Chyba - zaúčtování dokladu {focusedRow.ThisString}{Environment.NewLine}  {chybovaHlaska}{Environment.NewLine}";
                                }
                            }
                            else
                            {
                                vysledkyZaucetnech += $"Chyba - zaúčtování dokladu {focusedRow.ThisString}{Environment.NewLine}  Doklad se nepodařilo zablokovat k editaci{Environment.NewLine}";
                                celkemChyba++;
                            }
                        }
                    }
                }
                

                string souhrnVysledku = $"Zúčtováno {celkemZauctovano} dokladů{Environment.NewLine}Chyba u {celkemChyba} dokladů";

               
                // The summary and the per-document lines are logged together with the failure
                // count, and then the summary is shown.
                ZalogujVysledekHromadnehoZuctovani(souhrnVysledku, vysledkyZaucetnech, celkemChyba);

                ShowDialogMessage(souhrnVysledku, "");

                
                // The button stays disabled while the data reloads and is enabled again only
                // afterwards.
                TlacitkoAkce.Enabled = false;
                this.ReloadData(false);
                TlacitkoAkce.Enabled = true;

            }
            catch (Exception ex)
            {
                ShowException(ex);
            }
            finally { HideWaitForm(); }
        }
       
    }
}
