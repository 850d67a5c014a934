using Torravio.Framework;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje datový objekt <i>AxCurrency</i>.
    /// </summary>
    public interface IAxCurrency : IAxCodeNameBase
    {
        /// <summary>
        /// Vrací či nastavuje zda se jedná o defaultní měnu.
        /// </summary>
        bool IsDefault { get; set; }
    }
}
