/*
 * Defines a task whose caption names the asset-changes report and which builds its form on demand.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy;

/// <summary>
/// Sestava Změny majetku
/// </summary>
public class SestavaZmenyMajetku : Uloha
{
    public SestavaZmenyMajetku()
    {
        Caption = "Změny majetku";
    }

    protected override object GetFormInternal()
    {
        // Each call creates a new form, so no form state carries over between calls.
        return new FormSestavaZmenyMajetku();
    }
}
