/*
 * Holds one page of a transaction listing: its transactions, the record and total counts, the
 * current page number and the number of pages remaining, all mapped to JSON through Newtonsoft.
 */
using Newtonsoft.Json;

namespace Alvilia.Aplikace.GlobalPaymentSchema;

public class TransactionStatement
{
    [JsonProperty("messageId")]
    public string MessageId { get; set; }

    [JsonProperty("transactions")]
    public List<Transaction> Transactions { get; set; }

    [JsonProperty("recordCount")]
    public int RecordCount { get; set; }

    [JsonProperty("totalCount")]
    public int TotalCount { get; set; }

    [JsonProperty("currentPage")]
    public int CurrentPage { get; set; }

    [JsonProperty("remainingPages")]
    public int RemainingPages { get; set; }
}
