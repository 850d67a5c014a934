namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// The way a subject acts (who signs for it).
    /// </summary>
    public class ZpusobJednani
    {
    }
}
