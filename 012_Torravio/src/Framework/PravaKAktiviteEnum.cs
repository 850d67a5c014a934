/*
 * Three visibility values, with Volná set to -1, and three image names attached by an attribute.
 */
using Torravio.Framework;

namespace Torravio.Framework
{
    [AXEnumImagesDescription("Show", "Hide", "Pen")]
    public enum PravaKAktiviteEnum
    {
        Soukromá = 1,
        Veřejná = 0,
        Volná = -1
    }
}
