namespace Alvilia.Aplikace;

/// <summary>
/// Layout of an STA (MT940) bank statement file as each bank writes it.
/// </summary>
public enum VariantaSta
{
    IngCz,
    IngPl,
    IngPlatebniStyky,
    Unicredit
}
