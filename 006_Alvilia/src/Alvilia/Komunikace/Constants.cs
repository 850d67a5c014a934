/*
 * Declares enums for terminal transaction state, terminal connection result, invoice status and
 * transaction type. InvoiceStatus is the only one here carrying Newtonsoft's StringEnumConverter,
 * so it is written and read as its EnumMember string rather than as the numbers 1 to 6.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Alvilia.Komunikace
{
   /// <summary>
   /// Members take implicit values counted from 0 in declaration order, so inserting a member
   /// shifts the value of every later one.
   /// </summary>
   public enum MonetTransactionState
   {
      Created,
      Sent,
      WaitingForCard,
      Processing,
      Completed,
      Cancelled,
      Failed,
      Unknown,
      Accounting
   }

   public enum MonetConnectionStatus
   {
      Success,
      Unavailable,
      ConnectionRefused,
      ProtocolError,
      TerminalError
   }

   [JsonConverter(typeof(StringEnumConverter))]
   public enum InvoiceStatus
   {
      // API serializes invoice statuses in lowercase.
      [System.Runtime.Serialization.EnumMember(Value = "open")]
      Open = 1,
      [System.Runtime.Serialization.EnumMember(Value = "sent")]
      Sent = 2,
      [System.Runtime.Serialization.EnumMember(Value = "overdue")]
      Overdue = 3,
      [System.Runtime.Serialization.EnumMember(Value = "paid")]
      Paid = 4,
      [System.Runtime.Serialization.EnumMember(Value = "cancelled")]
      Cancelled = 5,
      [System.Runtime.Serialization.EnumMember(Value = "uncollectible")]
      Uncollectible = 6
   }

   /// <summary>
   /// Values are set by hand and are neither contiguous nor sorted: Refund is 4, Reversal 10,
   /// CloseTotals 60 and SubTotal 65. Reordering members changes nothing, but editing a number
   /// changes what that member casts to.
   /// </summary>
   public enum TransactionType
   {
      Sale = 0,
      Predauthorisation = 1,
      PreautCompletion = 2,
      CloseTotals = 60,
      Reversal = 10,
      Refund = 4,
      OfflineUpload = 11,
      AbortTransaction = 12,
      HostHandshake = 13,
      TmsConnect = 14,
      Token = 15,
      PostDataPrinting = 16,
      RepeatLastTransaction = 17,
      VariableFare = 18,
      VFAvice = 19,
      LastTmsConnect = 20,
      Cancellation = 21,
      SubTotal = 65
   }
}
