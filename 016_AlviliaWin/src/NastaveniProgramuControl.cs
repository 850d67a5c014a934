using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torravio.Framework;

namespace Alvilia.Win
{
    /// <summary>
    /// The company settings of the program (main window, "Podnikové nastavení"): the settings editor over
    /// <see cref="SupervisorKlasikWin.NastaveniProgramu"/> and a button that applies the edits, saves them as
    /// the company settings, loads the settings again and ends the dialog.
    /// </summary>
    public class NastaveniProgramuControl : XtraUserControl
    {
        protected readonly NastaveniProgramuEditorControl Editor = new NastaveniProgramuEditorControl { Dock = DockStyle.Fill };
        private readonly SimpleButton ulozit = new SimpleButton { Text = "Uložit", Dock = DockStyle.Bottom };

        public NastaveniProgramuControl()
        {
            Size = new System.Drawing.Size(900, 650);
            Controls.Add(Editor);
            Controls.Add(ulozit);
            ulozit.Click += (s, e) => Uloz();
        }

        /// <summary>Loads the program settings into the editor.</summary>
        public void Init()
        {
            Editor.Component = SupervisorKlasikWin.NastaveniProgramu;
        }

        private void Uloz()
        {
            if (!Editor.TryApplyChanges(out string chyba))
            {
                SupervisorCore.ShowDialogMessage(chyba, Text);
                return;
            }

            UlozNastaveni();
            // The program works with the settings loaded from the saved records (as after its other settings changes).
            SupervisorKlasikWin.NactiNastaveniProgramu();
            if (ParentForm != null) ParentForm.DialogResult = DialogResult.OK;
        }

        protected virtual void UlozNastaveni()
        {
            SupervisorKlasikWin.UlozitPodnikoveNastaveniProgramu(Editor.Component);
        }
    }
}
