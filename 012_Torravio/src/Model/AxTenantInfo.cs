namespace Torravio.Model
{
    /// <summary>
    /// Name defaults to an empty string, so it is never null; the other three values stay null
    /// until they are set.
    /// </summary>
    public sealed class AxTenantInfo
    {
        /// <summary>
        /// Přihlašovací jméno tenanta (= datetim-db-name).
        /// </summary>
        public string Name { get; set; } = "";

        /// <summary>
        /// Databáze tenanta (= datetim-db-name).
        /// </summary>
        public string? Database { get; set; }

        /// <summary>
        /// Connection string pro DataTim dané instance.
        /// </summary>
        public string? ConnectionString { get; set; }

        /// <summary>
        /// Base URL API instance (pro budoucí komunikaci s API Aplexu).
        /// </summary>
        public string? ApiBaseUrl { get; set; }
    }

}
