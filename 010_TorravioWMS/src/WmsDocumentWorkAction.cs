/*
 * Actions a document-work change can request on scans, lines or devices.
 */
namespace Torravio.WMS;


public enum WmsDocumentWorkAction
{
    SET_SCAN_QUANTITY = 0,
    CANCEL_SCAN = 1,
    SET_LINE_QUANTITY = 2,
    CANCEL_DEVICE_WORK = 3,
    DETACH_DEVICE = 4,
    RESUME_DEVICE = 5
}
