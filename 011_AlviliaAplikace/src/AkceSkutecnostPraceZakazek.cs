/*
 * Applies the inherited order filter to PohybPrace objects and adds nothing else.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class AkceSkutecnostPraceZakazek : AkceZakazekBase<PohybPrace>
    {
        public AkceSkutecnostPraceZakazek() : base() { }
    }
}
