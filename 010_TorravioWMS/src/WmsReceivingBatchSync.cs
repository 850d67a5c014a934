/*
 * Rules for syncing receiving operations, together with the batch request that carries them. The
 * static policy decides which operation types change quantity and signs the quantity by type. It
 * also gives a backoff delay for each retry count and sorts operations into a fixed replay order.
 * The batch names the device, receipt, warehouse and last known receipt version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Torravio.WMS
{
    public static class ReceivingSyncPolicy
    {
        public static bool IsQuantityOperation(ReceivingOperationType type) =>
            type == ReceivingOperationType.ADD_QUANTITY || type == ReceivingOperationType.REMOVE_QUANTITY;

        /// <summary>
        /// The sign comes only from the type. For REMOVE_QUANTITY, an input of 3 or -3 gives -3.
        /// Any other type gives the absolute value, so ADD_QUANTITY with -2 gives 2.
        /// </summary>
        public static double SignedQuantity(ReceivingOperationType type, double quantity)
        {
            var q = Math.Abs(quantity);
            return type == ReceivingOperationType.REMOVE_QUANTITY ? -q : q;
        }

        public static TimeSpan RetryDelay(int retryCount)
        {
            // A count of 0 or below waits 5 s, then 15 s, 30 s and 1 min. A count of 4 or higher
            // is capped at 5 min.
            return retryCount switch
            {
                <= 0 => TimeSpan.FromSeconds(5),
                1 => TimeSpan.FromSeconds(15),
                2 => TimeSpan.FromSeconds(30),
                3 => TimeSpan.FromMinutes(1),
                _ => TimeSpan.FromMinutes(5)
            };
        }

        public static IEnumerable<ReceivingOperationDto> Order(IEnumerable<ReceivingOperationDto> operations)
            => (operations ?? Enumerable.Empty<ReceivingOperationDto>())
                .OrderBy(x => x.ReceiptId)
                .ThenBy(x => x.DeviceId)
                .ThenBy(x => x.ClientCreatedAtUtc)
                .ThenBy(x => x.Sequence);
    }

    [DataContract]
    public sealed class ReceivingOperationBatchParameters : AxContextBaseParameters
    {
        [DataMember(Order = 1)] public Guid DeviceId { get; set; }
        [DataMember(Order = 2)] public int ReceiptId { get; set; }
        [DataMember(Order = 3)] public int WarehouseId { get; set; }
        [DataMember(Order = 4)] public long LastKnownReceiptVersion { get; set; }
        [DataMember(Order = 5)] public ReceivingOperationDto[] Operations { get; set; } = Array.Empty<ReceivingOperationDto>();
    }
}
