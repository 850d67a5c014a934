/*
 * Lists the named filters of the attached filter component in a list box and applies whichever one
 * the user selects. Each time a component is attached, the list is refilled. The naplnuji flag
 * stays raised during that refill, so selection changes caused by clearing and adding items never
 * call VyberPodminku. If the attached component is not a FiltrControl, the list stays empty and
 * selections do nothing.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torravio.Win;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Win
{
    /// <summary>
    /// The named filters of a form's filter control (FiltrControl): their names in a list; choosing one applies it
    /// (VyberPodminku).
    /// </summary>
    public class AXPojmenovaneFiltryControl : AXControlControl
    {
        private readonly ListBox seznam = new ListBox { Dock = DockStyle.Fill };
        /// <summary>
        /// True only while Naplnit rebuilds the items; the selection handler ignores events raised
        /// during that time.
        /// </summary>
        private bool naplnuji;

        public AXPojmenovaneFiltryControl()
        {
            Controls.Add(seznam);
            seznam.SelectedIndexChanged += seznam_SelectedIndexChanged;
        }

        private FiltrControl Filtr => AXComponent as FiltrControl;

        protected override void AfterComponentSet(Torravio.Framework.Application.AXControl newcomponent)
        {
            base.AfterComponentSet(newcomponent);
            Naplnit();
        }

        private void Naplnit()
        {
            naplnuji = true;
            try
            {
                seznam.Items.Clear();
                if (Filtr != null)
                    foreach (var nazev in Filtr.DejNazvyPojmenovanychFiltru().ToList())
                        seznam.Items.Add(nazev);
            }
            finally
            {
                // Resetting in finally means a throwing DejNazvyPojmenovanychFiltru cannot leave
                // every later selection ignored.
                naplnuji = false;
            }
        }

        private void seznam_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only string items are applied, and a cleared selection (SelectedItem null) is
            // skipped.
            if (!naplnuji && seznam.SelectedItem is string nazev)
                Filtr?.VyberPodminku(nazev);
        }
    }
}
