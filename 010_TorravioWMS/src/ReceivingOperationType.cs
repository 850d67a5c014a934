/*
 * Kinds of receiving operation, fixed as explicit ints 0 to 19. Besides line edits such as
 * quantity, serial number, batch, expiry, location, quality, damage, note and photo, they cover
 * completion requests for receipts, orders and warehouse documents, conflict resolution, and
 * inventory and document-line changes.
 */
namespace Torravio.WMS
{
    public enum ReceivingOperationType : int
    {
        ADD_QUANTITY = 0,
        REMOVE_QUANTITY = 1,
        REGISTER_SERIAL_NUMBER = 2,
        REMOVE_SERIAL_NUMBER = 3,
        SET_BATCH = 4,
        SET_EXPIRATION_DATE = 5,
        SET_LOCATION = 6,
        SET_QUALITY_STATUS = 7,
        REPORT_DAMAGE = 8,
        ADD_NOTE = 9,
        ADD_PHOTO = 10,
        COMPLETE_LINE = 11,
        REOPEN_LINE = 12,
        REQUEST_RECEIPT_COMPLETION = 13,
        RESOLVE_CONFLICT = 14,
        REQUEST_ORDER_COMPLETION = 15,
        SET_INVENTORY_QUANTITY = 16,
        REQUEST_WAREHOUSE_DOCUMENT_COMPLETION = 17,
        SET_DOCUMENT_LINE_QUANTITY = 18,
        ADD_DOCUMENT_LINE = 19
    }
}
