namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik OrderStatuses as the API sends and takes it.
    /// </summary>
    public class OrderStatuses
    {
    }
}
