/*
 * An empty class with only a parameterless constructor.
 */
namespace Alvilia.Aplikace
{
    using Torravio.Framework;
    using DevExpress.Xpo;
    
    public class KnihaAttribute
    {
        public KnihaAttribute()
        {
        }
    }
}
