namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje informace exception objektu <i>LogException</i>.
    /// </summary>
    public interface IAxLogException
    {
        /// <summary>
        /// Nested exception; null ends the chain.
        /// </summary>
        IAxLogException? InnerException { get; }
        /// <summary>
        /// Vrací či nastavuje zprávu.
        /// </summary>
        string? Message { get; set; }
        /// <summary>
        /// Vrací či nastavuje výpis.
        /// </summary>
        string? StackTrace { get; set; }


    }
}
