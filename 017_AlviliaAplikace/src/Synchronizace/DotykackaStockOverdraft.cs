/*
 * Three string constants; const values are copied into every assembly that references them.
 */
namespace Alvilia.Aplikace.Synchronizace
{
    public static class DotykackaStockOverdraft
    {
        public const string Allow = "ALLOW";
        public const string Warn = "WARN";
        public const string Disable = "DISABLE";
    }
}
