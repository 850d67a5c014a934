using Torravio.Framework;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje rozhraní datového objektu <i>AxContract</i>.
    /// </summary>
    public interface IAxContract : IAxNumberSerieBase
    {
        /// <summary>
        /// Subjekt spojený se smlouvou. 
        /// </summary>
        /// <c>60-1710-160</c>
        IAxSubject Subjekt { get; }

    }
}
