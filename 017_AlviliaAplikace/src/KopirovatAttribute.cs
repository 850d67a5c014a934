/*
 * Attribute holding three settings: whether to copy, whether to add text marking a copy, and an
 * optional order.
 */
namespace Alvilia.Aplikace
{
public class KopirovatAttribute : System.Attribute
{
    public bool Kopirovat { get; set; }
    public bool PridatTextKopie { get; set; }
    public int? Poradi { get; set; }
    public KopirovatAttribute()
    {
        Kopirovat = true;
    }

    public KopirovatAttribute(int poradi)
    {
        Kopirovat = true;
        Poradi = poradi;
    }

    /// <summary>
    /// Only this constructor can set Kopirovat to false. The others set it to true, and Poradi
    /// stays null unless it is passed.
    /// </summary>
    public KopirovatAttribute(bool kopirovat, bool pridatTextOznacujiciKopii)
    {
        Kopirovat = kopirovat;
        PridatTextKopie = pridatTextOznacujiciKopii;
    }

    public KopirovatAttribute(int poradi, bool pridatTextOznacujiciKopii)
    {
        Kopirovat = true;
        Poradi = poradi;
        PridatTextKopie = pridatTextOznacujiciKopii;
    }
}
} // Klasik.Aplikace
