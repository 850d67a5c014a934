/*
 * One money movement at a branch, with its employee, order and seller ids, payment type,
 * transaction type, amount, tip, currency, tags and raw flags.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Dotykacka;

public class MoneyLog: BranchEntity
{
	[JsonPropertyName("deleted")] public bool? IsDeleted { get; set; }

	/// <summary>
	/// These long ids use underscore-prefixed JSON names, while paymentTypeId has no underscore and
	/// is mapped the same way.
	/// </summary>
	[JsonPropertyName("_employeeId")] public long? EmployeeId { get; set; }

	[JsonPropertyName("_orderId")] public long? OrderId { get; set; }

	[JsonPropertyName("_sellerId")] public long? SellerId { get; set; }

	[JsonPropertyName("paymentTypeId")] public long? PaymentTypeId { get; set; }

	[JsonPropertyName("transactionType")] public TransactionType? TransactionType { get; set; }

	/// <summary>
	/// Amount and TipAmount are decimal, so a value such as 0.10 keeps its exact cents.
	/// </summary>
	[JsonPropertyName("amount")] public decimal? Amount { get; set; }

	[JsonPropertyName("tipAmount")] public decimal? TipAmount { get; set; }

	[JsonPropertyName("currency")] public string? Currency { get; set; }

	[JsonPropertyName("tags")] public List<string>? Tags { get; set; }

	[JsonPropertyName("flags")] public int? Flags { get; set; }

	[JsonPropertyName("note")] public string? Note { get; set; }
}
