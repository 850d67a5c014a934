/*
 * Two values: Min is 0 and Max is 1.
 */
namespace Torravio.Framework
{
    public enum InventuraZjisteneMnozstviBaleniEnum
    {
        Min, Max
    }
}
