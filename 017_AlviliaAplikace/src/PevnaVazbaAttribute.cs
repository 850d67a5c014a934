using System;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Člen označený atributem je klíčový z pohledu provázanosti dat
    /// s ostatními členy (FK, Detail, Vazba).
    /// </summary>
    public class PevnaVazbaAttribute : System.Attribute
    {
        /// <summary>
        /// Marker attribute with no members.
        /// </summary>
        public PevnaVazbaAttribute()
        {
        }
    }
}
