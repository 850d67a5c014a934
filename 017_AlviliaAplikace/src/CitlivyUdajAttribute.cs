using System;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Člen označený tímto atributem je <b>osobní citlivý údaj</b> osoby.
    /// </summary>
    public class CitlivyUdajAttribute : Attribute
    {
        /// <summary>
        /// Marker only; carries no data.
        /// </summary>
        public CitlivyUdajAttribute()
        {
        }
    }
}
