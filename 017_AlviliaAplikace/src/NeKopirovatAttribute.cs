using System;

namespace Alvilia.Aplikace
{
    //atribut třída/pole/člen, který určuje že se objekt nesmí kopírovat
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field,
       Inherited = true, AllowMultiple = false)]
    public class NeKopirovatAttribute : KopirovatAttribute
    {
        /// <summary>
        /// Passes false, false to the base KopirovatAttribute.
        /// </summary>
        public NeKopirovatAttribute()
            : base(false, false)
        {
        }

        /// <summary>
        /// Typy opatřené atributem se nesmí kopírovat, neatributované
        /// jsou kopírovatelné vždy.
        /// </summary>
        /// <param name="datovyTyp">Datový typ kopírovaného objektu.</param>
        /// <returns>False pouze v případě, že je typ opatřen atributem NeKopírovat.</returns>
        public static bool JeKopirovaniPovoleno(Type datovyTyp)
        {
            // A null type counts as copyable. The check includes attributes inherited from base
            // types.
            return datovyTyp == null || !datovyTyp.IsDefined(typeof(NeKopirovatAttribute), true);
        }
    }
}
