/*
 * Four named values numbered 0 to 3. A default-initialized value is Lokalni.
 */
namespace Alvilia.Aplikace
{
    public enum TypUlozisteEnum
    {
        Lokalni = 0,
        LokalniAPI = 1,
        Azure = 2,
        Office365 = 3,
    }
}
