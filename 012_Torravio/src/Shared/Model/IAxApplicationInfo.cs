using System;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje rozhraní objektu <i>ApplicationInfo</i>.
    /// </summary>
    public interface IAxApplicationInfo
    {
        /// <summary>
        /// Obsahuje název aplikace, která vygenerovala zprávu.
        /// </summary>
        string? Application { get; set; }
        /// <summary>
        /// Obsahuje označení sestavení aplikace.
        /// </summary>
        string? Build { get; set; }
        /// <summary>
        /// Obsahuje verzi aplikace.
        /// </summary>
        string? Version { get; set; }
    }
}
