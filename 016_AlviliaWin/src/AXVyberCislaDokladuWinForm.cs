using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Win
{
    /// <summary>
    /// The choice of a document's number series (and optionally its number) a document form asks for when it
    /// cannot take the series by itself (ZadostOAkci): for a new document (Zalozeni) <see cref="Porid"/> creates
    /// it in the chosen series; otherwise it loads the document of that series and number to edit or view.
    /// </summary>
    public class AXVyberCislaDokladuWinForm : AXDialogoveOkno
    {
        private readonly ListBox seznamRad = new ListBox { Dock = DockStyle.Fill };
        private readonly TextEdit textEditCislo = new TextEdit { Dock = DockStyle.Bottom };
        private readonly SimpleButton simpleButtonOk = new SimpleButton { Text = "OK" };
        private readonly SimpleButton simpleButtonZrusit = new SimpleButton { Text = "Zrušit", DialogResult = DialogResult.Cancel };

        public AXVyberCislaDokladuWinForm()
        {
            Text = "Výběr číselné řady";
            ClientSize = new Size(400, 350);
            var tlacitka = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            tlacitka.Controls.Add(simpleButtonZrusit);
            tlacitka.Controls.Add(simpleButtonOk);
            textEditCislo.Properties.NullValuePrompt = "Číslo dokladu (nepovinné)";
            Controls.Add(seznamRad);
            Controls.Add(textEditCislo);
            Controls.Add(tlacitka);
            seznamRad.DoubleClick += (s, e) => Potvrd();
            simpleButtonOk.Click += (s, e) => Potvrd();
            AcceptButton = simpleButtonOk;
            CancelButton = simpleButtonZrusit;
        }

        /// <summary>The kind of work the form asked for (Zalozeni for a new document).</summary>
        public TypPraceSDatyEnum ProStav { get; set; }

        public FormEditovatelneData FormDoklad { get; set; }

        /// <summary>True until a series is confirmed.</summary>
        public bool Cancelled { get; private set; } = true;

        private RadaDokladu VybranaRada => seznamRad.SelectedItem as RadaDokladu;

        private long Cislo => long.TryParse(textEditCislo.Text, out long cislo) ? cislo : 0;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (FormDoklad == null)
                return;
            var rady = FormDoklad.DatovyProstor.Session.Query<RadaDokladu>()
                .Where(RadaDokladu.JenRady(FormDoklad.DataType, UcetniRok.AktualniRok, ProStav)).ToList();
            foreach (var rada in rady)
                seznamRad.Items.Add(rada);
            var vychozi = RadaDokladu.DejVychoziRadu(FormDoklad.DataType, UcetniRok.AktualniRok, ProStav, FormDoklad.DatovyProstor.Session);
            seznamRad.SelectedItem = vychozi != null && rady.Contains(vychozi) ? vychozi : rady.FirstOrDefault();
        }

        private void Potvrd()
        {
            if (VybranaRada == null)
                return;
            Cancelled = false;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// A new document in the chosen series (with the given number, 0 for the next one); for other work the
        /// document of that series and number (none typed: the number of the document the form shows) is loaded
        /// to edit or to view, as the form's Opravit/Zobrazit of a series and number do.
        /// </summary>
        public void Porid()
        {
            if (FormDoklad == null || VybranaRada == null)
                return;
            if (ProStav == TypPraceSDatyEnum.Zalozeni)
            {
                FormDoklad.Poridit(VybranaRada, Cislo);
                return;
            }
            long cislo = Cislo != 0 ? Cislo : FormDoklad.DataSRadou?.Cislo ?? 0;
            if (ProStav == TypPraceSDatyEnum.Oprava)
                ((Alvilia.Aplikace.Forms.FormDoklad)FormDoklad).Opravit(cislo, VybranaRada);
            else
                ((Alvilia.Aplikace.Forms.FormDoklad)FormDoklad).Zobrazit((int)cislo, VybranaRada);
        }
    }
}
