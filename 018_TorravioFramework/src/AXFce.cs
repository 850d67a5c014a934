/*
 * Declares an empty public class with no members or behaviour.
 */
namespace Torravio.Framework
{
    public class AXFce
    {
    }
}
