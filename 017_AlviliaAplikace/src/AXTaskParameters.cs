/*
 * Serves as the empty base type that AXTask requires for every parameter type.
 */
namespace Alvilia.Aplikace
{
    public class AXTaskParameters
    {

    }
}
