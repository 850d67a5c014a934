/*
 * Text size steps with Normal at zero and Small and Tiny negative; members are not declared in
 * value order.
 */
namespace Torravio.Framework.Application
{
    public enum TextSizeEnum
    {
        LARGE= 10,
        Large= 6,
        BIG = 4,
        Big =2,
        Normal = 0,
        Small = -2,
        Tiny = -4,
        TextSize40 = 40,
        TextSize50 = 50
    }
}
