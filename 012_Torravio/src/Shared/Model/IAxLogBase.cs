using System;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Obsahuje základní informace o logu.
    /// Tento objekt je zcela nezávislý na datovém objektu neboť obsahuje pouze informace vázané k logování.
    /// </summary>
    public interface IAxLogBase
    {
        /// <summary>
        /// Application that produced the log entry.
        /// </summary>
        IAxApplicationInfo ApplicationInfo { get; }
        /// <summary>
        /// Databáze.
        /// </summary>
        string? Database { get; set; }
        /// <summary>
        /// Čas události.
        /// </summary>
        DateTime Time { get; set; }
        /// <summary>
        /// Uživatel.
        /// </summary>
        string? User { get; set; }


    }
}
