/*
 * Two order workflow modes, direct packing and picking waves, with explicit values 0 and 1.
 */
namespace Torravio.WMS
{
    public enum WmsOrderWorkflowMode
    {
        DIRECT_PACKING = 0,
        PICKING_WAVES = 1
    }
}
