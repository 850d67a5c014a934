namespace Alvilia.Win
{
    /// <summary>What a row of the holiday plan stands for: a centre or a person.</summary>
    public enum DovolenaResourceTyp
    {
        Stredisko,
        Subjekt
    }
}
