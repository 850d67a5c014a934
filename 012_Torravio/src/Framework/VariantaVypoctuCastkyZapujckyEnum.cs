/*
 * A loan amount is computed by duration (0) or by action (1).
 */
namespace Torravio.Framework
{
    public enum VariantaVypoctuCastkyZapujckyEnum
    {
        Dle_doby,
        Akce
    }
}
