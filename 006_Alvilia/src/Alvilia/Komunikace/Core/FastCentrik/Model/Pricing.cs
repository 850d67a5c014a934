namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik Pricing as the API sends and takes it.
    /// </summary>
    public class Pricing
    {
    }
}
