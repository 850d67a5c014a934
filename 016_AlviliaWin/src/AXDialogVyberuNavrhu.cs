using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torravio.Framework;
using Torravio.Win;
using Alvilia.Aplikace;

namespace Alvilia.Win
{
    /// <summary>
    /// The choice of a saved design of the form shown in a container (the main window's "Vybrat návrh"), or with
    /// <see cref="VyberNastaveni"/> of a saved setting; the chosen one is applied to the form.
    /// </summary>
    public class AXDialogVyberuNavrhu : AXDialogoveOkno
    {
        private readonly ListBox seznam = new ListBox { Dock = DockStyle.Fill, DisplayMember = nameof(Serializace.Nazev) };
        private readonly SimpleButton simpleButtonPouzit = new SimpleButton { Text = "Použít" };
        private readonly SimpleButton simpleButtonZrusit = new SimpleButton { Text = "Zrušit", DialogResult = DialogResult.Cancel };

        public AXDialogVyberuNavrhu()
        {
            Text = "Výběr návrhu";
            var tlacitka = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            tlacitka.Controls.Add(simpleButtonZrusit);
            tlacitka.Controls.Add(simpleButtonPouzit);
            Controls.Add(seznam);
            Controls.Add(tlacitka);
            simpleButtonPouzit.Click += (s, e) => Pouzij();
            seznam.DoubleClick += (s, e) => Pouzij();
            AcceptButton = simpleButtonPouzit;
            CancelButton = simpleButtonZrusit;
        }

        /// <summary>Lists settings (serializations of the kind Nastaveni) instead of designs.</summary>
        public bool VyberNastaveni { get; set; }

        /// <summary>The container whose form gets the chosen serialization.</summary>
        public IAXFormContainer FormContainer { get; set; }

        public Size FormMinSize => new Size(400, 450);

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Text = VyberNastaveni ? "Výběr nastavení" : "Výběr návrhu";
            var form = FormContainer?.Form;
            if (form?.SerializationType == null)
                return;
            foreach (var s in Serializace.Query(form.SerializationType).ToList()
                         .Where(x => (x.Typ1 == Serializace.TypSerializaceEnum.Nastaveni) == VyberNastaveni).OrderBy(x => x.Poradi))
                seznam.Items.Add(s);
        }

        private void Pouzij()
        {
            if (!(seznam.SelectedItem is Serializace s) || FormContainer?.Form == null)
                return;
            FormContainer.Form.ChangeSerialization(s);
            DialogResult = DialogResult.OK;
        }
    }
}
