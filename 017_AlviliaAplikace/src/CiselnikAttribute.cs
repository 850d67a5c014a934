using System;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Označuje datový typ jako číselník: edituje se v seznamu číselníku (úloha číselníku), kartu má jen
    /// při <see cref="MaKartu"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class CiselnikAttribute : Attribute
    {
        public CiselnikAttribute()
        {
        }

        /// <summary>
        /// Číselník má i kartu (automatickou úlohu detailu).
        /// </summary>
        public bool MaKartu { get; set; }
    }
}
