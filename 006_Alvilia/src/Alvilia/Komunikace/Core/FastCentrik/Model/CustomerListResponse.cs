namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// One page of Customer items as the list call returns it.
    /// </summary>
    public class CustomerListResponse
    {
    }
}
