/*
 * Two values, 0 and 1. An unset field of this type reads as Dle_doby (0).
 */
namespace Alvilia.Aplikace
{
    public enum VariantaVypoctuCastkyZapujckyEnum
    {
        Dle_doby = 0,
        Akce = 1,
    }
}
