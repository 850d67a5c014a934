namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// Membership of a person in a body, as the public register (VR) records it.
    /// </summary>
    public class ClenstviVr
    {
    }
}
