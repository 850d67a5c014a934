namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik Commodity as the API sends and takes it.
    /// </summary>
    public class Commodity
    {
    }
}
