using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>Akce vazeb se používá pro příkazy z tlačítek s ikonkami nebo položek v rozbalovacích seznamech. 
    /// Předávané bookmark je "filtrVazeb" s typem <see cref="CriteriaOperator"/></summary>
    [AXProxy]
    public class AkceZmenyNadrazenehoObjektu : PojmenovanaAkceVazby<ZmenaObjektu>
    {
        /// <summary>Vrací filtr změn objektů podle GUID vybraných dat volajícího prvku</summary>
        public override CriteriaOperator DejFiltrVazby()
            => new InOperator($"{nameof(ZmenaObjektu.Objekt)}.{nameof(DatovyObjekt.GUID)}", DejGuidVybranychDatVolajicihoPrvku());
    }
}
