namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// The way a subject is managed, as the public register (VR) records it.
    /// </summary>
    public class ZpusobRizeniVr
    {
    }
}
