/*
 * Asks for a number of copies, then passes the request in Vzor and that number to
 * KopirovaniSeriiObjednavky.Zkopiruj, closing the dialog when the copy succeeds. Init hides the
 * standard OK button and adds a spin field limited to 1–1000, a button that runs the copy, and a
 * button that closes the dialog. The caller must set Vzor before the copy button is pressed.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using System.Globalization;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Dialog pro hromadné vytvoření kopií sérií zvoleného požadavku na produkt.
    /// </summary>
    public class DialogKopirovaniSeriiObjednavky : Forms.FormKlasik
    {
        private AXSpinControl pocetKopii;

        /// <summary>
        /// Aktuálně zvolený požadavek, který se bude kopírovat.
        /// </summary>
        public PozadavekNaProdukt Vzor { get; set; }

        public DialogKopirovaniSeriiObjednavky(AXFormTask task = null)
            : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();
            ReadOnly = false;
            // The Doplnit button takes over confirmation, so the framework's OK button is not
            // shown.
            ShowOKButton = false;

            // The field starts at 1 with a whole-number mask. The 1–1000 range is checked again on
            // click, because the value is read back as an object.
            pocetKopii = new AXSpinControl(this, "PocetNovychKopii")
            {
                Caption = "Počet nových kopií",
                DataMemberInfo = typeof(int),
                Mask = "n0",
                MinValue = 1,
                MaxValue = 1000,
                AlwaysEditable = true,
                Data = 1
            };
            Add(pocetKopii);

            var btnDoplnit = new AXButtonDataField(this, "Doplnit")
            {
                Caption = "Doplnit"
            };
            btnDoplnit.Clicked += Doplnit_Clicked;
            Add(btnDoplnit);

            var btnZrusit = new AXButtonDataField(this, "Zrusit")
            {
                Caption = "Zrušit"
            };
            btnZrusit.Clicked += (sender, e) => Close(true, false);
            Add(btnZrusit);
        }

        private void Doplnit_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The value is converted using the current culture. A non-numeric value throws
                // here and is handled by the catch.
                decimal pocetNovychKopii = Convert.ToDecimal(pocetKopii.Data, CultureInfo.CurrentCulture);
                // Rejects fractions and values outside the range. For example, 2.5 truncates to 2,
                // which differs from 2.5, so it is refused; 3 passes and becomes int 3.
                if (pocetNovychKopii != decimal.Truncate(pocetNovychKopii) || pocetNovychKopii < 1 || pocetNovychKopii > 1000)
                {
                    throw new InvalidOperationException("Zadejte celý počet od 1 do 1000.");
                }

                KopirovaniSeriiObjednavky.Zkopiruj(Vzor, (int)pocetNovychKopii);
                Close(true, false);
            }
            catch (Exception ex)
            {
                // Any failure is logged and its message shown, including the range check and
                // errors from Zkopiruj. The dialog stays open so the user can try again.
                SupervisorCore.LogException(ex);
                SupervisorCore.ShowDialogMessage(ex.Message, "Kopírování sérií");
            }
        }

        public override string GetCaption()
        {
            return "Zkopírovat série";
        }
    }
}
