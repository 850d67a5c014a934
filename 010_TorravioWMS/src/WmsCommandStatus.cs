/*
 * Status values of a WMS command, numbered 0 to 5.
 */
namespace Torravio.WMS;


public enum WmsCommandStatus
{
    PLANNED = 0,
    IN_PROGRESS = 1,
    PICKED = 2,
    COMPLETED = 3,
    CANCELLED = 4,
    ARCHIVED = 5
}
