namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajištťuje objekt <i>AxLicenceComponent</i>.
    /// </summary>
    public interface IAxLicenceComponent : IAxDataObject
    {
        /// <summary>
        /// Vrací či nastavuje url licence.
        /// </summary>
        string? Url { get; set; }

        /// <summary>
        /// Description of the component.
        /// </summary>
        string? Description { get; set; }
    }
}
