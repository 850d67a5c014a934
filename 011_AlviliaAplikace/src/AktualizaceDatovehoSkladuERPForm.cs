/*
 * Provides a form for refreshing the data warehouse from the ERP in two independent ways. It
 * offers year and month-range fields, a percentage text field and a lookup of UcetniRok. "Pohyby
 * produktů" reads the year and months, with fallbacks, and has BLDatovySKladCore reload product
 * movements; only when that reports no error does it recalculate sales per address-book company
 * and the running year. "Účetní obraty" has the same business class refresh account turnovers for
 * the chosen accounting year and then saves the DataSpace. Both handlers catch exceptions, show
 * them through SupervisorCore, and close the wait form in finally.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using Alvilia.Aplikace.Forms;
using System;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class AktualizaceDatovehoSkladuERPForm : FormKlasik
    {
        /// <summary>
        /// The controls are created in Init and kept in fields so the click handlers can read their
        /// Data later.
        /// </summary>
        private AXButtonDataField importProdejeButton;
        private AXTextDataField labelProcenta;
        private AXTextDataField textBoxRok;
        private AXTextDataField textBoxMesicOd;
        private AXTextDataField textBoxMesicDo;
        private AXButtonDataField importUctoButton;
        private AXLookUpControl ucetniRokLookUp;

        public AktualizaceDatovehoSkladuERPForm(AXFormTask task = null) : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();

            // The control starts at the current year. The handler uses it only while its Data is
            // still an int.
            textBoxRok = new AXTextDataField(this, null)
            {
                Name = "textBoxRok",
                Caption = "Rok",
                DataMemberInfo = typeof(int),
                Data = DateTime.Now.Year
            };
            Add(textBoxRok);

            textBoxMesicOd = new AXTextDataField(this, null)
            {
                Name = "textBoxMesicOd",
                Caption = "Měsíc od",
                DataMemberInfo = typeof(int),
                Data = 1,
            };
            Add(textBoxMesicOd);

            // The defaults 1 and 12 make the month range cover the whole year until the user
            // changes it.
            textBoxMesicDo = new AXTextDataField(this, null)
            {
                Name = "textBoxMesicDo",
                Caption = "Měsíc do",
                DataMemberInfo = typeof(int),
                Data = 12,
                Enabled = true,
            };
            Add(textBoxMesicDo);

            labelProcenta = new AXTextDataField(this, null)
            {
                Name = "texboxProcenta",
                Caption = "Procenta"
            };
            Add(labelProcenta);

            importProdejeButton = new AXButtonDataField(this, null)
            {
                Name = "importButton"
            };
            importProdejeButton.Caption = "Pohyby produktů";
            Add(importProdejeButton);
            importProdejeButton.Clicked += importProduktyButton_Clicked;

            // The lookup offers UcetniRok objects. The turnover import does nothing unless one is
            // selected.
            ucetniRokLookUp = new AXLookUpControl(this, "ucetniRokLookUp");
            ucetniRokLookUp.Caption = "Účetní rok";
            ucetniRokLookUp.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UcetniRok));
            ucetniRokLookUp.DataMemberInfo = new AXMemberInfo(typeof(UcetniRok));
            ucetniRokLookUp.AlwaysEditable = true;
            Add(ucetniRokLookUp);

            importUctoButton = new AXButtonDataField(this, null)
            {
                Name = "importUctoButton",
            };
            importUctoButton.Caption = "Účetní obraty";
            Add(importUctoButton);
            importUctoButton.Clicked += ImportUctoButton_Clicked;
        }

        /// <summary>
        /// Refreshes account turnovers for the selected UcetniRok and persists them with one
        /// DataSpace.Save.
        /// </summary>
        private void ImportUctoButton_Clicked(object sender, EventArgs e)
        {
            var bl = new BLDatovySKladCore();
            // If the lookup is empty or holds some other type, the handler does nothing and shows
            // no message.
            if (ucetniRokLookUp.Data is UcetniRok ur)
            {
                try
                {
                    bl.AktualizujObratyUctuPolePodleNetklasikAktualniData(ur);

                    // Save reports failure through its return value, and the error is read from
                    // DataSpace.Exception rather than caught as an exception.
                    if (!DataSpace.Save(true))
                    {
                        SupervisorCore.ShowException(DataSpace.Exception);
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
        /// Reloads product movements for the chosen year and month range, then runs the dependent
        /// recalculations only on success.
        /// </summary>
        private void importProduktyButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                BLDatovySKladCore bl = new BLDatovySKladCore();
                int rok; int mesicOd; int mesicDo;

                // These fallbacks match the initial values in Init. Each applies separately when
                // its field's Data is not an int, for example after the field is cleared.
                rok = DateTime.Now.Year; mesicOd = 1; mesicDo = 12;

                if (textBoxRok.Data is int)
                {
                    rok = (int)textBoxRok.Data;
                }
                if (textBoxMesicOd.Data is int)
                {
                    mesicOd = (int)textBoxMesicOd.Data;
                }
                if (textBoxMesicDo.Data is int)
                {
                    mesicDo = (int)textBoxMesicDo.Data;
                }

                SupervisorCore.ShowWaitWindow("Pohyby zásob z NetAlvilia za rok " + rok.ToString());

                // chyba is passed by ref. A non-blank value after the call means the business
                // layer reported a problem without throwing.
                string chyba = "";

                bl.AktualizujPohybyProduktuPodleNetklasikAktualniData(rok, mesicOd, mesicDo, ref chyba, false);

                if (!string.IsNullOrWhiteSpace(chyba))
                {
                    SupervisorCore.ShowDialogMessage(chyba, "Neočekávaná chyba");
                }
                else
                {
                    // These steps are skipped whenever chyba is non-blank, so a failed load never
                    // triggers the recalculations. Both run after the movement reload.
                    Firma.AktualizujNapocetProdejuAdresare();
                    SupervisorCore.ShowWaitWindow("Aktulizuji rok průběžný");
                    DS_Datum.AktualizujRokPrubezny();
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
        /// Clamps a date into 1800-01-01 through 9999-12-31 midnight. For example, year 1700
        /// becomes 1800-01-01, and 9999-12-31 at 12:00 becomes 9999-12-31 at 00:00.
        /// </summary>
        private DateTime ConvertToSQLDatetime(DateTime date)
        {
            DateTime minDate = new DateTime(1800, 1, 1);
            if (date < minDate)
            {
                return minDate;
            }
            DateTime maxDate = new DateTime(9999, 12, 31);
            if (date > maxDate)
            {
                return maxDate;
            }

            return date;
        }
    }
}
