using DevExpress.XtraEditors;
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    /// <summary>
    /// The numeric pad of the flyouts: a PIN (hidden digits) or a discount. Potvrdit (or Enter) hands
    /// the number to the caller's follow-up and closes the flyout with OK.
    /// </summary>
    public class NumberInput : XtraUserControl
    {
        private readonly Label popis = new Label { Dock = DockStyle.Top, Height = 40, Font = new Font("Segoe UI", 16f), TextAlign = ContentAlignment.MiddleCenter };
        private readonly DotykackaTextEdit cislo = new DotykackaTextEdit { Dock = DockStyle.Top, Font = new Font("Segoe UI", 20f) };
        private readonly Klavesnice klavesnice = new Klavesnice { Dock = DockStyle.Fill };
        private readonly SimpleButton potvrdit = new SimpleButton { Text = "POTVRDIT", Dock = DockStyle.Bottom, Height = 60, AllowFocus = false };
        private Action<object> poPotvrzeni;

        public NumberInput()
        {
            Size = new Size(400, 480);
            klavesnice.SetNumpad();
            Controls.Add(klavesnice);
            Controls.Add(potvrdit);
            Controls.Add(cislo);
            Controls.Add(popis);
            potvrdit.Click += (s, e) => Potvrdit();
            cislo.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) Potvrdit(); };
        }

        public NumberInputEnum Typ { get; private set; }

        /// <summary>The number typed (null when nothing or no number is typed).</summary>
        public object Value
        {
            get => decimal.TryParse(cislo.Text?.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal d) ? (object)d : null;
            set => cislo.Text = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>Prepares the pad for a PIN or a discount and the follow-up of the confirmed number.</summary>
        public void Nastav(NumberInputEnum typ, Action<object> afterOK)
        {
            Typ = typ;
            poPotvrzeni = afterOK;
            popis.Text = typ == NumberInputEnum.pin ? "Zadejte PIN" : "Sleva v %";
            cislo.Properties.UseSystemPasswordChar = typ == NumberInputEnum.pin;
            if (typ == NumberInputEnum.pin)
                cislo.Text = "";
            cislo.Focus();
        }

        private void Potvrdit()
        {
            poPotvrzeni?.Invoke(Value);
            if (ParentForm is Form flyout && !(flyout is Form1))
                flyout.DialogResult = DialogResult.OK;
        }
    }
}
