using Torravio.Framework.Application;

namespace Alvilia.Aplikace;

/// <summary>
/// Spouští úlohu pro zobrazení měsíční docházky vybraného uživatele.
/// </summary>
public class MesicniDochazkaTask : Uloha
{
    /// <summary>
    /// Inicializuje novou instanci třídy <b>MesicniDochazkaTask</b>.
    /// Nastaví název, titulek a ikonu pro úlohu.
    /// </summary>
    public MesicniDochazkaTask()
    {
        Name = "MesicniDochazkaTask";
        // Caption is shown to the user as the task title.
        Caption = "Mesiční docházka";
        ImageName = "PrintGraph";
    }

    /// <summary>
    /// Vytváří instanci okna, se kterým se v úloze pracuje.
    /// </summary>
    /// <returns>Instance okna <see cref="MesicniDochazkaForm"/>.</returns>
    protected override object GetFormInternal()
    {
        // Each call opens a new form for this task, preset to the logged-in employee.
        return new MesicniDochazkaForm(this);
    }
}
