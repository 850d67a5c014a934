/*
 * Defines the error codes that WMS error messages carry as plain text and sorts any message into
 * retry, conflict or reject. Each code is a public string constant. RetryCodes and ConflictCodes
 * group codes by category, and All holds each of the 45 constants. TryExtract scans a list in
 * order for an exact, case-sensitive substring of the message, and Categorize builds on it, so a
 * message is classified without any parsing of its structure.
 */
using System;
using System.Collections.Generic;

namespace Torravio.WMS
{
    public static class WmsErrorCodes
    {
        /// <summary>
        /// Spelling and upper case are significant because matching is ordinal: a message carrying
        /// insufficient_stock in lower case matches nothing and categorizes as Reject.
        /// </summary>
        public const string InsufficientStock = "INSUFFICIENT_STOCK";
        public const string RequestQuantityExceeded = "REQUEST_QUANTITY_EXCEEDED";
        public const string PickedQuantityExceeded = "PICKED_QUANTITY_EXCEEDED";
        public const string QuantityBelowZero = "QUANTITY_BELOW_ZERO";
        public const string InvalidQuantity = "INVALID_QUANTITY";

        /// <summary>
        /// Only timeout, cancelled and deadlock are retry codes. STOCK_LOCK_ERROR and
        /// STOCK_LOCK_RELEASE_FAILED are in neither group list, so they categorize as Reject.
        /// </summary>
        public const string StockLockTimeout = "STOCK_LOCK_TIMEOUT";
        public const string StockLockCancelled = "STOCK_LOCK_CANCELLED";
        public const string StockLockDeadlock = "STOCK_LOCK_DEADLOCK";
        public const string StockLockError = "STOCK_LOCK_ERROR";
        public const string StockLockReleaseFailed = "STOCK_LOCK_RELEASE_FAILED";

        /// <summary>
        /// DOCUMENT_NOT_FOUND belongs to no group list and categorizes as Reject, while
        /// WMS_COMMAND_NOT_FOUND is a conflict.
        /// </summary>
        public const string WmsCommandNotFound = "WMS_COMMAND_NOT_FOUND";
        public const string WmsCommandAlreadyClosed = "WMS_COMMAND_ALREADY_CLOSED";
        public const string DocumentNotFound = "DOCUMENT_NOT_FOUND";
        public const string ReceiptAlreadyClosed = "RECEIPT_ALREADY_CLOSED";
        public const string OrderAlreadyClosed = "ORDER_ALREADY_CLOSED";
        public const string InventoryAlreadyClosed = "INVENTORY_ALREADY_CLOSED";

        /// <summary>
        /// None of these completion, save or count codes is in RetryCodes or ConflictCodes, so each
        /// categorizes as Reject.
        /// </summary>
        public const string DocumentCompletionRejected = "DOCUMENT_COMPLETION_REJECTED";
        public const string OrderCompletionRejected = "ORDER_COMPLETION_REJECTED";
        public const string CompletionRejected = "COMPLETION_REJECTED";
        public const string InventorySaveRejected = "INVENTORY_SAVE_REJECTED";
        public const string InvalidDocumentCompletion = "INVALID_DOCUMENT_COMPLETION";
        public const string InvalidOrderCompletion = "INVALID_ORDER_COMPLETION";
        public const string InvalidInventoryCount = "INVALID_INVENTORY_COUNT";

        /// <summary>
        /// In this block, INVALID_WAREHOUSE, the item and scan codes, ACCESS_DENIED,
        /// INVALID_OPERATION and UNSUPPORTED_OPERATION categorize as Reject, and
        /// PREVIOUS_OPERATION_PENDING as Retry. All the rest are Conflict.
        /// </summary>
        public const string InvalidRequest = "INVALID_REQUEST";
        public const string InvalidRequestItem = "INVALID_REQUEST_ITEM";
        public const string InvalidRequestSeries = "INVALID_REQUEST_SERIES";
        public const string RequestNotUnique = "REQUEST_NOT_UNIQUE";
        public const string InvalidSourceLocation = "INVALID_SOURCE_LOCATION";
        public const string InvalidTargetLocation = "INVALID_TARGET_LOCATION";
        public const string InvalidWarehouse = "INVALID_WAREHOUSE";
        public const string ItemNotFound = "ITEM_NOT_FOUND";
        public const string ItemTypeNotSupported = "ITEM_TYPE_NOT_SUPPORTED";
        public const string ScanFailed = "SCAN_FAILED";
        public const string ScanRejected = "SCAN_REJECTED";
        public const string OperationIdReused = "OPERATION_ID_REUSED";
        public const string PreviousOperationPending = "PREVIOUS_OPERATION_PENDING";
        public const string PreviousOperationFailed = "PREVIOUS_OPERATION_FAILED";
        public const string DeviceWorkDetached = "DEVICE_WORK_DETACHED";
        public const string DeviceGenerationConflict = "DEVICE_GENERATION_CONFLICT";
        public const string DeviceGenerationRequired = "DEVICE_GENERATION_REQUIRED";
        public const string WorkRevisionConflict = "WORK_REVISION_CONFLICT";
        public const string AmbiguousContribution = "AMBIGUOUS_CONTRIBUTION";
        public const string AccessDenied = "ACCESS_DENIED";
        public const string InvalidOperation = "INVALID_OPERATION";
        public const string UnsupportedOperation = "UNSUPPORTED_OPERATION";

        /// <summary>
        /// List order matters because TryExtract returns the first entry found in the message.
        /// PREVIOUS_OPERATION_PENDING is the only retry code outside the stock-lock group.
        /// </summary>
        public static readonly IReadOnlyList<string> RetryCodes =
        [
            StockLockTimeout, StockLockCancelled, StockLockDeadlock, PreviousOperationPending
        ];

        /// <summary>
        /// INVALID_REQUEST comes before INVALID_REQUEST_ITEM and INVALID_REQUEST_SERIES here and is
        /// a substring of both. A message naming either longer code therefore extracts
        /// INVALID_REQUEST, though the category is Conflict either way.
        /// </summary>
        public static readonly IReadOnlyList<string> ConflictCodes =
        [
            InsufficientStock,
            RequestQuantityExceeded,
            PickedQuantityExceeded,
            QuantityBelowZero,
            WmsCommandAlreadyClosed,
            WmsCommandNotFound,
            ReceiptAlreadyClosed,
            OrderAlreadyClosed,
            InventoryAlreadyClosed,
            OperationIdReused,
            InvalidRequest,
            InvalidRequestItem,
            InvalidRequestSeries,
            RequestNotUnique,
            InvalidSourceLocation,
            InvalidTargetLocation,
            PreviousOperationFailed,
            DeviceWorkDetached,
            DeviceGenerationConflict,
            DeviceGenerationRequired,
            WorkRevisionConflict,
            AmbiguousContribution
        ];

        /// <summary>
        /// Given to TryExtract, this list reports COMPLETION_REJECTED for a message naming
        /// DOCUMENT_COMPLETION_REJECTED or ORDER_COMPLETION_REJECTED, since the shorter code is
        /// listed before both and contained in each.
        /// </summary>
        public static readonly IReadOnlyList<string> All =
        [
            AccessDenied,
            CompletionRejected,
            DocumentCompletionRejected,
            DocumentNotFound,
            DeviceWorkDetached,
            DeviceGenerationConflict,
            DeviceGenerationRequired,
            WorkRevisionConflict,
            AmbiguousContribution,
            InsufficientStock,
            InvalidDocumentCompletion,
            InvalidInventoryCount,
            InvalidOperation,
            InvalidOrderCompletion,
            InvalidQuantity,
            InvalidRequest,
            InvalidRequestItem,
            InvalidRequestSeries,
            InvalidSourceLocation,
            InvalidTargetLocation,
            InvalidWarehouse,
            InventoryAlreadyClosed,
            InventorySaveRejected,
            ItemNotFound,
            ItemTypeNotSupported,
            OperationIdReused,
            OrderAlreadyClosed,
            OrderCompletionRejected,
            PickedQuantityExceeded,
            PreviousOperationFailed,
            PreviousOperationPending,
            QuantityBelowZero,
            ReceiptAlreadyClosed,
            RequestNotUnique,
            RequestQuantityExceeded,
            ScanFailed,
            ScanRejected,
            StockLockCancelled,
            StockLockDeadlock,
            StockLockError,
            StockLockReleaseFailed,
            StockLockTimeout,
            UnsupportedOperation,
            WmsCommandAlreadyClosed,
            WmsCommandNotFound
        ];

        /// <summary>
        /// A null, empty or whitespace message returns null, as do a null list and an empty list.
        /// Otherwise the first listed code contained in the message wins: "lock STOCK_LOCK_TIMEOUT"
        /// against RetryCodes returns STOCK_LOCK_TIMEOUT.
        /// </summary>
        public static string TryExtract(string message, IReadOnlyList<string> codes)
        {
            if (string.IsNullOrWhiteSpace(message) || codes == null)
            {
                return null;
            }

            for (int i = 0; i < codes.Count; i++)
            {
                if (message.Contains(codes[i], StringComparison.Ordinal))
                {
                    return codes[i];
                }
            }

            return null;
        }

        public static string TryExtractRetryCode(string message)
        {
            return TryExtract(message, RetryCodes);
        }

        public static string TryExtractConflictCode(string message)
        {
            return TryExtract(message, ConflictCodes);
        }

        /// <summary>
        /// Retry is tested first, so a message naming both STOCK_LOCK_DEADLOCK and
        /// INSUFFICIENT_STOCK is Retry. A message with no grouped code, including null or blank
        /// text, falls through to Reject.
        /// </summary>
        public static WmsErrorCategory Categorize(string message)
        {
            if (TryExtractRetryCode(message) != null)
            {
                return WmsErrorCategory.Retry;
            }

            if (TryExtractConflictCode(message) != null)
            {
                return WmsErrorCategory.Conflict;
            }

            return WmsErrorCategory.Reject;
        }
    }
}
