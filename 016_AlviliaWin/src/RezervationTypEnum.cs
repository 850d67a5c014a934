namespace Alvilia.Win
{
    /// <summary>What a reservation row of the rental plan stands for.</summary>
    public enum RezervationTypEnum
    {
        Plan,
        Rezervace,
        SchvalenaRezervace,
        Vraceno
    }
}
