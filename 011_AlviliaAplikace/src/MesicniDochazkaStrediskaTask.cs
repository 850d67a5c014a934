namespace Alvilia.Aplikace;

/// <summary>
/// Spouští úlohu pro zobrazení souhrnného měsíčního výkazu směn za zvolené středisko.
/// </summary>
public class MesicniDochazkaStrediskaTask : Uloha
{
    /// <summary>
    /// Inicializuje novou instanci. Nastaví název, titulek a ikonu pro úlohu.
    /// </summary>
    public MesicniDochazkaStrediskaTask()
    {
        // Name identifies the task; Caption is the text shown to the user.
        Name = "MesicniDochazkaStrediskaTask";
        Caption = "Měsíční výkaz směn za středisko";
        this.ImageName = "PrintGraph";
    }

    /// <summary>
    /// Vrací novou instanci formulářového okna, které se má formou úlohy spustit.
    /// </summary>
    /// <returns>Nová instance formuláře, které se má spustit.</returns>
    protected override object GetFormInternal()
    {
        // Each call creates a new form instance bound to this task.
        return new MesicniVykazPraceZaStrediska(this);
    }
}
