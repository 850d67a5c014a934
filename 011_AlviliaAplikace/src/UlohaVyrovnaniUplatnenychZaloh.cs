namespace Alvilia.Aplikace;

/// <summary>
/// Správa kurzových rozdílů vyrovnaných záloh - úloha
/// </summary>
public class UlohaVyrovnaniUplatnenychZaloh : Uloha
{
    public UlohaVyrovnaniUplatnenychZaloh ()
    {
        this.Caption = "Kurzové rozdíly vyrovnaných záloh";
    }

    protected override object GetFormInternal ()
    {

        // Each call builds a new form, passing null for its single constructor argument.
        return new FormVyrovnaniUplatnenychZaloh (null);
    }
}
