namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje rozhraní datového objektu <i>AxCodeNameBase</i>.
    /// </summary>
    public interface IAxCodeNameBase : IAxDataObject
    {
        /// <summary>
        /// Vrací či nastavuje kód.
        /// </summary>
        string? Code { get; set; }
        /// <summary>
        /// Vrací či nastavuje název.
        /// </summary>
        string Name { get; set; }
    }
}
