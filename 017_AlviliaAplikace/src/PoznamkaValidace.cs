/*
 * Registers validation for Poznamka that consists solely of the generic AktivitaValidace rules,
 * with nothing added.
 */
using Torravio.Framework;
namespace Alvilia.Aplikace;

/// <summary>
/// Validace poznamky
/// </summary>
[AXProxy(typeof(Poznamka))]
public class PoznamkaValidace : AktivitaValidace<Poznamka>
{

    #region Konstruktory


    public PoznamkaValidace(AXSpace dataSpace) : base(dataSpace)
    {


    }

    #endregion
}
