/*
 * Bank matching criteria, each adding a field: variable symbol, then amount, then rounding.
 */
namespace Torravio.Framework
{
    public enum VariantaParovaniBankyEnum
    {
        VariabilníSymbol,
        VariabilníSymbol_částka,
        VS_Částka_Zaokrouhlení
    }
}
