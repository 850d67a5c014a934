/*
 * Table reservation at a branch, with employee, customer, table and invoice links, seat count,
 * status and start and end times. Values are kept as read, and the class enforces no relation
 * between StartsAt and EndsAt.
 */
using System;
using System.Text.Json.Serialization;

namespace Dotykacka;

public class Reservation: BranchEntity
{
	[JsonPropertyName("_employeeId")] public long? EmployeeId { get; set; }

	[JsonPropertyName("_customerId")] public long? CustomerId { get; set; }

	[JsonPropertyName("_eetSubjectId")] public long? EetSubjectId { get; set; }

	[JsonPropertyName("_relatedInvoiceId")]
	public long? InvoiceId { get; set; }

	[JsonPropertyName("_tableId")] public long? TableId { get; set; }

	[JsonPropertyName("itemCount")] public long? ItemCount { get; set; }

	/// <summary>
	/// Seats is a short, so a JSON number above 32767 makes deserialization fail.
	/// </summary>
	[JsonPropertyName("seats")] public short? SeatsCount { get; set; }

	[JsonPropertyName("flags")] public int? Flags { get; set; }

	[JsonPropertyName("status")] public ReservationStatus? Status { get; set; }

	[JsonPropertyName("startDate")]
	public DateTimeOffset? StartsAt { get; set; }

	[JsonPropertyName("endDate")]
	public DateTimeOffset? EndsAt { get; set; }

	[JsonPropertyName("note")] public string? Note { get; set; }
}
