/*
 * Declares an empty metadata class for PohybPrace, tagged AXProxy with that type.
 */
using Torravio.Framework;
namespace Alvilia.Aplikace;

[AXProxy(typeof(PohybPrace))]
public class PohybPraceMetadata : Metadata<PohybPrace>
{
    /// <summary>
    /// Empty body: only the implicit parameterless base constructor runs.
    /// </summary>
    public PohybPraceMetadata()
    {
    }
}
