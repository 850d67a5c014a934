/*
 * A data rule for PohybSaldokonta that first runs the base change handling. Only on
 * PropertyChanged does it force validation of the movement's parent subledger item. Movements
 * without an item are skipped.
 */
using Torravio.Framework;
using Torravio.Model;
using Torravio.Shared;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PohybSaldokonta))]
    public class PohybSaldokontaValidace :
        AXDataRule<PohybSaldokonta>
    {
        public PohybSaldokontaValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        public override void OnChanged(PohybSaldokonta data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged)
            {
                if (data.PolozkaSalda != null)
                {
                    data.PolozkaSalda.ForceObjectValidation();
                }
            }
        }
    }
}
