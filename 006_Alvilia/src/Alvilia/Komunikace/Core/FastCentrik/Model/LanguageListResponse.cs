namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// One page of Language items as the list call returns it.
    /// </summary>
    public class LanguageListResponse
    {
    }
}
