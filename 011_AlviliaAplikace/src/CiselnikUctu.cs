/*
 * Provides a task whose form lists Ucet records and adds an action that imports accounts from an
 * Excel file. The button opens DialogNacteniUctoveOsnovyZXLS, which reads the sheet into a
 * DataTable with the columns Ucet, Nazev, Typ and JeSaldo. The handler then walks that table,
 * creates an Ucet in DataSpace.Session only for codes not already stored, and derives each
 * account's type, saldo flag and group. One Save call at the end commits the whole batch.
 */
using System;
using System.Data;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikUctu : Uloha
    {
        #region konstruktory
        public CiselnikUctu()
        {
            this.Name = "CiselnikUctu";
            this.Caption = "Účtová osnova";
        }

        #endregion

        protected override object GetFormInternal()
        {
            return new CiselnikUctuForm();
        }
    }

    /// <summary>
    /// A FormKniha over Ucet that adds the Excel import action. Every new object goes into the
    /// DataSpace.Session shared with the base form.
    /// </summary>
    public class CiselnikUctuForm : FormKniha<Ucet>
    {
        AXMenuButton TlacitkoNactiPodleXLS;

        public CiselnikUctuForm(AXFormTask task = null) : base(task)
        {
        }

        /// <summary>
        /// Calls the base menu first so the standard actions exist, then appends the import button
        /// and keeps it enabled.
        /// </summary>
        public override void GenerujMenu()
        {
            base.GenerujMenu();

            TlacitkoNactiPodleXLS = PridejTlacitkoAkce("Import z Excelu", TlacitkoNactiPodleXLS_Clicked);
           TlacitkoNactiPodleXLS.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
            TlacitkoNactiPodleXLS.Enabled = true; 
            
        }
        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
           
        }


        /// <summary>
        /// Runs the whole import in one pass. It shows the dialog, reads its table, builds new Ucet
        /// objects in the session and then saves them together. The using block disposes the dialog
        /// after its table has been consumed.
        /// </summary>
        private void TlacitkoNactiPodleXLS_Clicked(object sender, EventArgs e)
        {
          using (DialogNacteniUctoveOsnovyZXLS dialog = new DialogNacteniUctoveOsnovyZXLS())
          {
           
            // ShowDialog blocks until the dialog closes. Tabulka stays null unless a file was
            // chosen and its first worksheet was read, and in that case nothing is imported or
            // saved.
            dialog.ShowDialog();

            if (dialog.Tabulka != null)
            {
               
                TypUctuEnum cTyp;
                foreach (DataRow row in dialog.Tabulka.Rows)
                {
                   
                    // The column names must match the ones the dialog adds to its DataTable, or
                    // the indexer throws.
                    object cCis = row["Ucet"];
                    object cNazev = row["Nazev"];
                    object cTypUctu = row["Typ"];
                    object cSaldo = row["JeSaldo"];


                    // Rows with a null or DBNull code are skipped. The dialog already drops rows
                    // whose code is empty.
                    if (cCis != null && cCis != DBNull.Value)
                    {
                        // Pads the code with trailing spaces to six characters, so later
                        // Substring(0, 2) calls cannot run past the end. For example, text "311"
                        // becomes "311   ", while a numeric cell already arrives as "000311".
                        string cisouctu = Convert.ToString(cCis).PadRight(6);
                        string nazev = Convert.ToString(cNazev);
                        string cTypucetu = Convert.ToString(cTypUctu);
                        string cSaldokont = Convert.ToString(cSaldo);
                        


                        // Accounts whose Kod already exists are left untouched. Only missing codes
                        // create a new Ucet, so running the import again does not change earlier
                        // rows.
                        Ucet XUcet = DataSpace.Session.Query<Ucet>().FirstOrDefault(p => p.Kod == cisouctu);

                        if (XUcet == null)
                        {
                            XUcet = new Ucet(DataSpace.Session);
                            XUcet.Kod = cisouctu;
                            XUcet.Nazev = nazev;
                            // Default type when neither the Typ column nor the code prefix matches
                            // a rule below.
                            cTyp = TypUctuEnum.AktivníIPasivní;
                            bool lSkupina = false;
                            // lSkupina records whether the Typ column gave a recognised code. It
                            // is reset to false in the final else, which sends the row to the
                            // prefix rules on the account code.
                            if (!string.IsNullOrWhiteSpace(cTypucetu))
                            {
                                lSkupina = true;
                                // Trimming and padding to two characters keeps Substring(0, 2)
                                // valid for a one-letter code. For example, " U" becomes "U " and
                                // matches the "U" rule. The comparisons are case-sensitive, so
                                // "nd" matches nothing and falls through to the code rules.
                                cTypucetu = cTypucetu.Trim().PadRight(2);
                                // A leading "A" means Aktivní unless the code starts with "AP",
                                // which falls through to the AktivníIPasivní rule further down.
                                if (cTypucetu.Substring(0, 1) == "A" && cTypucetu.Substring(0, 2) != "AP")
                                {
                                    cTyp = TypUctuEnum.Aktivní;
                                }
                                else if (cTypucetu.Substring(0, 1) == "P")
                                {
                                    cTyp = TypUctuEnum.Pasivní;

                                }
                                else if (cTypucetu.Substring(0, 2) == "AP")
                                {
                                    cTyp = TypUctuEnum.AktivníIPasivní;
                                }
                                else if (cTypucetu.Substring(0, 2) == "AP")
                                {
                                    cTyp = TypUctuEnum.AktivníIPasivní;
                                }
                                else if (cTypucetu.Substring(0, 2) == "ND")
                                {
                                    cTyp = TypUctuEnum.NákladovýDaňový;
                                }
                                else if (cTypucetu.Substring(0, 2) == "NN")
                                {
                                    cTyp = TypUctuEnum.NákladovyNedaňový;
                                }
                                else if (cTypucetu.Substring(0, 2) == "VD")
                                {
                                    cTyp = TypUctuEnum.VýnosovýDaňový;
                                }
                                else if (cTypucetu.Substring(0, 2) == "VN")
                                {
                                    cTyp = TypUctuEnum.VýnosovýNedaňový;
                                }
                                else if (cTypucetu.Substring(0, 1) == "U")
                                {
                                    cTyp = TypUctuEnum.Uzávěrkový;
                                }
                                else if (cTypucetu.Substring(0, 1) == "P")
                                {
                                    cTyp = TypUctuEnum.Podrozvahový;
                                }
                                else
                                {
                                    lSkupina = false;
                                }

                            }

                            // Derives the type from the padded account code instead. For example,
                            // "5" gives NákladovýDaňový, "6" gives VýnosovýDaňový, "70" or "71"
                            // gives Uzávěrkový, "75" gives Podrozvahový, and anything else gives
                            // AktivníIPasivní. So "701000" becomes Uzávěrkový.
                            if (!lSkupina)
                            {

                                if (cisouctu.Substring(0, 1).ToUpper() == "5")
                                {
                                    cTyp = TypUctuEnum.NákladovýDaňový;
                                }
                                else if (cisouctu.Substring(0, 1).ToUpper() == "6")
                                {
                                    cTyp = TypUctuEnum.VýnosovýDaňový;
                                }
                                else if (cisouctu.Substring(0, 2).ToUpper() == "70" || cisouctu.Substring(0, 2).ToUpper() == "71")
                                {
                                    cTyp = TypUctuEnum.Uzávěrkový;
                                }
                                else if (cisouctu.Substring(0, 2).ToUpper() == "75")
                                {
                                    cTyp = TypUctuEnum.Podrozvahový;
                                }
                                else
                                {
                                    cTyp = TypUctuEnum.AktivníIPasivní;
                                }
                            }


                            XUcet.Typ = cTyp;

                            // Only the exact text "A" marks the account as saldokontni. Any other
                            // value, including lowercase "a" or an empty cell, sets false.
                            if (!string.IsNullOrWhiteSpace(cSaldokont) && cSaldokont == "A")
                            {
                                XUcet.JeSaldokontni = true;
                            }
                            else
                            {
                                XUcet.JeSaldokontni = false;
                            }


                            // The group is looked up by the first two characters of the padded
                            // code, so "311000" looks for Kod "31". If no UctovaSkupina matches,
                            // Skupina is left unset.
                            string cKodSkupiny = cisouctu.Substring(0, 2);
                            var skupina = DataSpace.Session.Query<UctovaSkupina>().FirstOrDefault(p => p.Kod == cKodSkupiny);
                            if (skupina != null)
                            {
                                XUcet.Skupina = skupina;
                            }



                        }
                    }
                }

                // Commits all new accounts in one Save after the loop. On failure the stored
                // exception is logged and then rethrown, so the error reaches the caller of the
                // click handler.
                if (!DataSpace.Save(true))
                {
                    SupervisorCore.LogException(DataSpace.Exception);
                    throw DataSpace.Exception;
                }
            }
          }
        }

    }
}
