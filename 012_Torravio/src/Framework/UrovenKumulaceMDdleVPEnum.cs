/*
 * Three accumulation levels: per day, per form, and per form including weekends.
 */
namespace Torravio.Framework
{
    public enum UrovenKumulaceMDdleVPEnum
    {
        Po_dnech,
        Za_formular,
        Za_formular_vcetne_vikendu
    }
}
