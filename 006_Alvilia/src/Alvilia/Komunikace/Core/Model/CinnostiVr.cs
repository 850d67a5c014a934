namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// Activities of a subject as the public register (VR) records them.
    /// </summary>
    public class CinnostiVr
    {
    }
}
