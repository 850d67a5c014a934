namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// A member of a union or church association.
    /// </summary>
    public class ClenSvazu
    {
    }
}
