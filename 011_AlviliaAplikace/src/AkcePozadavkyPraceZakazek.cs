/*
 * Applies the inherited order filter to PozadavekNaPraci objects and adds nothing else.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class AkcePozadavkyPraceZakazek : AkceZakazekBase<PozadavekNaPraci>
    {
        public AkcePozadavkyPraceZakazek() : base() { }
    }
}
