/*
 * Plain class exposing one read-only Token string property, with no setter.
 */
namespace Torravio.Model
{
    public class IAxTokenProvider
    {
        public string Token { get; }
    }
}
