/*
 * Applies the inherited order filter to PozadavekNaProdukt objects and adds nothing else.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class AkcePozadavkyMaterialuZakazek : AkceZakazekBase<PozadavekNaProdukt>
    {
        public AkcePozadavkyMaterialuZakazek() : base() { }
    }
}
