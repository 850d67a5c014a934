using Torravio.Framework;

namespace Torravio.Framework
{
    /// <summary>
    /// česky is fixed at 99, apart from the others numbered 0 to 5.
    /// </summary>
    public enum JazykEnum
    {
        english,
        polski,
        deutsch,
        slovensky,
        nederlands,
        español,
        česky = 99,
        /// <summary>
        /// Jazyk se nenastavuje (obsah zůstává bez překladu).
        /// </summary>
        Neukladat = -1,
    }
}
