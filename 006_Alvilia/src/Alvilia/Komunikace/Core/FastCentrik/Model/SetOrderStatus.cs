namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik SetOrderStatus as the API sends and takes it.
    /// </summary>
    public class SetOrderStatus
    {
    }
}
