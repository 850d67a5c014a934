/*
 * Makes bank documents behave like other documents, except that after the base loading strategy is
 * set, the PolozkaSaldokonta records linked through their Doklad member are also configured for
 * loading.
 */
using DevExpress.XtraEditors;
using System.Windows.Forms;
using Torravio.Model;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Třída obsluhuje prokliky na bankovní doklad
    /// </summary>
    [Torravio.Framework.AXProxy(typeof(BankovniDoklad))]
    public class ChovaniBankovnihoDokladu : ChovaniDokladu
    {
        public override void NastavStrategiiNacitaniDat(Torravio.Framework.DataLoadingStrategy strategie)
        {
            base.NastavStrategiiNacitaniDat(strategie);

            strategie.SetStrategy(typeof(PolozkaSaldokonta), "Doklad", -1, true);
        }
    }
}
