/*
 * Applies the inherited order filter to Doklad objects and adds nothing of its own.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class AkceDokladyZakazek : AkceZakazekBase<Doklad>
    {
        public AkceDokladyZakazek() : base() { }
    }
}
