namespace Alvilia.Win
{
    /// <summary>
    /// The user's own settings of the program (main window, "Uživatelské nastavení"): the same editor, saved
    /// as the user's settings.
    /// </summary>
    public class NastaveniUzivateleForm : NastaveniProgramuControl
    {
        protected override void UlozNastaveni()
        {
            SupervisorKlasikWin.UlozitUzivatelskeNastaveniProgramu(Editor.Component);
        }
    }
}
