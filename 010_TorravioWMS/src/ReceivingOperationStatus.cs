/*
 * Status codes for a receiving operation, stored as the integers 0 to 6.
 */
namespace Torravio.WMS
{
    public enum ReceivingOperationStatus
    {
        DRAFT = 0,
        PENDING = 1,
        SENDING = 2,
        ACKNOWLEDGED = 3,
        REJECTED = 4,
        CONFLICT = 5,
        CANCELLED = 6
    }
}
