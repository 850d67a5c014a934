using Torravio.Framework;

namespace Alvilia.Aplikace.Katalog.Ulohy;

/// <summary>
/// Řídicí třída úlohy v Katalogu úloh
/// </summary>
public class SestavaBankovniKniha : Uloha
{
    /// <summary>
    /// Konstruktor třídy
    /// </summary>
    public SestavaBankovniKniha()
        : base()
    {
        // The caption is the name this task shows in the task catalogue, and it is set when the
        // entry is constructed.
        this.Caption = "Sestava knihy bankovních dokladů";
    }

    /// <summary>
    /// Povinný override - vrací konkrétní formulář
    /// </summary>
    protected override object GetFormInternal()
    {
        // Each call creates a new form instance, so no form state is kept between starts of the
        // task.
        return new FormSestavaBankovniKniha();
    }
}
