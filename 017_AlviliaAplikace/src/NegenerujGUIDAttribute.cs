/*
 * Marker attribute with no members; only its presence carries meaning.
 */
using System;

namespace Alvilia.Aplikace
{
    public class NegenerujGUIDAttribute : Attribute
    {
    }
}
