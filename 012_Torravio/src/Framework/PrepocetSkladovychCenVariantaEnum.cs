/*
 * Two recalculation granularities: per day is 0 and per month is 1.
 */
namespace Torravio.Framework
{
    public enum PrepocetSkladovychCenVariantaEnum
    {
        Po_dnech,
        Po_měsících
    }
}
