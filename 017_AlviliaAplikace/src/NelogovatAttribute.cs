/*
 * Marker attribute without data; only whether it is applied matters.
 */
using System;

namespace Alvilia.Aplikace
{
    public class NelogovatAttribute : Attribute
    {
        public NelogovatAttribute()
        {
        }
    }
}
