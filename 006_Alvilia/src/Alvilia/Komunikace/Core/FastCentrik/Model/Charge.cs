namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik Charge as the API sends and takes it.
    /// </summary>
    public class Charge
    {
    }
}
