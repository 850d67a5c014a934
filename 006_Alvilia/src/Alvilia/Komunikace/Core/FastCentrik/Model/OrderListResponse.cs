using System.Collections.Generic;

namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// One page of Order items as the list call returns it.
    /// </summary>
    public class OrderListResponse
    {
        public List<Order> Items { get; set; }
    }
}
