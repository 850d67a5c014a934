namespace Torravio.Shared.Model
{
    /// <summary>
    /// Šablona pro aplikace.
    /// </summary>
    public interface IAxDataTemplate : IAxCodeNameBase
    {
        /// <summary>
        /// Vrací či nastavuje název serializace šablony.
        /// </summary>
        string? FormSerializationName { get; set; }
    }
}
