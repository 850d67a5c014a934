using System;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje systémové informace o aplikaci.
    /// </summary>
    public interface IAxHostInfo
    {
        /// <summary>
        /// Obsahuje informace o platformě.
        /// </summary>
        string? Platform { get; set; }
        /// <summary>
        /// Obsahuje informace o URL (dokumentu nebo portálu).
        /// </summary>
        string? Url { get; set; }
        /// <summary>
        /// Obsahuje informace o verzi prohlížeče nebo OCS.
        /// </summary>
        string? Version { get; set; }
        /// <summary>
        /// Obsahuje informace o agentu uživatelského rozhraní.
        /// </summary>
        string? UserAgent { get; set; }
        /// <summary>
        /// Obaháuje informace o IP adrese.
        /// </summary>
        string? IpAddress { get; set; }
        /// <summary>
        /// Obsahuje informace o MAC adrese.
        /// </summary>
        string? MacAdress { get; set; }
        /// <summary>
        /// Obsahuje informace o lokaci.
        /// </summary>
        string? Location { get; set; }
    }
}
