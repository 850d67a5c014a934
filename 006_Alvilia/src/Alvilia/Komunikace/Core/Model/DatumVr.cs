namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// A dated entry of the public register (VR).
    /// </summary>
    public class DatumVr
    {
    }
}
