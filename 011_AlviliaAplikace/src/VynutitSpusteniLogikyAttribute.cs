/*
 * Marker attribute with no data beyond its parameterless constructor.
 */
using System;
namespace Alvilia.Aplikace
{
    public class VynutitSpusteniLogikyAttribute : Attribute
    {
        public VynutitSpusteniLogikyAttribute()
        {
        }
    }
}
