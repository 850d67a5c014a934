using System;
using System.Text.Json.Serialization;

namespace Dotykacka
{
   /// <summary>
   /// Unit types.
   /// </summary>
   [JsonConverter(typeof(JsonStringEnumConverter))]
   public enum Unit
   {
      /// <summary>
      /// The JSON uses member names, not numbers, so renaming a member changes the wire value.
      /// </summary>
      Points = 0,
      Milligram = 1,
      Centimeter = 2,
      Ounce = 3,
      SquareFoot = 4,
      SquareMeter = 5,
      Piece = 6,
      UkGallon = 7,
      Second = 8,
      Decagram = 9,
      UsGallon = 10,
      Kilogram = 11,
      Deciliter = 12,
      Month = 13,
      Liter = 14,
      Kilometer = 15,
      Meter = 16,
      Inch = 17,
      Pound = 18,
      Minute = 19,
      Mile = 20,
      Gram = 21,
      CubicFoot = 22,
      Millimeter = 23,
      CubicMeter = 24,
      Hectoliter = 25,
      Hour = 26,
      Week = 27,
      Quintal = 28,
      Year = 29,
      Tonne = 30,
      Milliliter = 31,
      Day = 32,
      Centiliter = 33,
   }

   /// <summary>
   /// Transaction types.
   /// </summary>
   [JsonConverter(typeof(JsonStringEnumConverter))]
   public enum TransactionType
   {
      /// <summary>
      /// The names are upper case because they are the exact strings serialized by
      /// JsonStringEnumConverter.
      /// </summary>
      SALE = 0,
      REFUND = 1,
      REGISTER_CLOSE = 2,
      REGISTER_OPEN = 3,
      CASH_IN_OUT = 4,
      REGISTER_CLOSE_SECONDARY = 5,
      REGISTER_OPEN_SECONDARY = 6,
   }

   /// <summary>
   /// Document types.
   /// </summary>
   [JsonConverter(typeof(JsonStringEnumConverter))]
   public enum DocumentType
   {
      /// <summary>
      /// This enum is separate from ISDOCNet.DocumentType, which has the same name, so the
      /// namespace must be qualified where both are imported.
      /// </summary>
      RECEIPT = 0,
      INVOICE = 1,
      INVOICE_FROM_RECEIPTS = 2,
      CORRECTIVE_INVOICE = 3,
   }

   /// <summary>
   /// Delivery note type.
   /// </summary>
   [JsonConverter(typeof(JsonStringEnumConverter))]
   public enum DeliveryNoteType
   {
      DELIVERY_NOTE = 0,
      RETURN = 1,
   }

   /// <summary>
   /// Table types.
   /// </summary>
   [JsonConverter(typeof(JsonStringEnumConverter))]
   public enum TableType
   {
      /// <summary>
      /// Names such as SQUARE6 and CAR1 must stay as written; they are the serialized values.
      /// </summary>
      SQUARE = 0,
      SQUARE6 = 1,
      CIRCLE2 = 2,
      CIRCLE4 = 3,
      DELIVERY = 4,
      CHAIR_SINGLE = 5,
      ROUND = 6,
      DOOR = 7,
      GENERIC = 8,
      CAR1 = 9,
      CAR2 = 10,
   }

   /// <summary>
   /// Reservation status.
   /// </summary>
   [JsonConverter(typeof(JsonStringEnumConverter))]
   public enum ReservationStatus
   {
      NEW = 0,
      CONFIRMED = 1,
      CANCELLED = 2
   }

   /// <summary>
   /// Stock overdraft.
   /// </summary>
   [JsonConverter(typeof(JsonStringEnumConverter))]
   public enum StockOverdraft
   {
      /// <summary>
      /// Always permit the order when there is not enough stock for the order.
      /// </summary>
      ALLOW = 0,

      /// <summary>
      /// Permit the order payment with warning notification of an overdraft.
      /// </summary>
      WARN = 1,

      /// <summary>
      /// Settlement is denied with an approach to an overdraft.
      /// </summary>
      DISABLE = 2,
   }

   /// <summary>
   /// Order flags.
   /// </summary>
   [Flags]
   public enum OrderFlags
   {
      /// <summary>
      /// The values are powers of two so they combine; None = 0 means no flag is set.
      /// </summary>
      None = 0,
      CanceledPart = 1,
      CanceledFull = 2,
      /// <summary>
      /// Several flags can be set at once, so test with HasFlag, not equality.
      /// </summary>
      Cancellation = 4,
   }
}
