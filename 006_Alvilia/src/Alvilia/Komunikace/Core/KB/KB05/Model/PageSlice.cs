using System.Collections.Generic;

namespace Alvilia.Komunikace.Core.KB.KB05.Model
{
    /// <summary>
    /// One page of an account's transaction history and the number of pages there are.
    /// </summary>
    public class PageSlice
    {
        public List<AccountTransaction> Content { get; set; }
        public int TotalPages { get; set; }
    }
}
