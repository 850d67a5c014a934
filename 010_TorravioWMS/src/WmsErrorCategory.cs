/*
 * Outcome class for an error message, as chosen by WmsErrorCodes.Categorize.
 */
namespace Torravio.WMS;

public enum WmsErrorCategory
{
    Retry,
    Conflict,
    Reject
}
