/*
 * Keeps the parent Vycetka's total current when a row's piece count changes.
 */
using Torravio.Framework;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(RadekVycetky))]
    public class RadekVycetkyValidace : AXDataRule<RadekVycetky>
    {
        public RadekVycetkyValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        public override void OnChanged(RadekVycetky data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // CastkaCelkem is a computed alias with no setter, so nothing else raises its change.
            // The row must already belong to a Vycetka at this point.
            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && e.PropertyName == nameof(RadekVycetky.Pocet))
                data.Vycetka.TriggerPropertyChanged(nameof(Vycetka.CastkaCelkem));
        }

        public override Collection<string> PropertiesToValidate => [nameof(RadekVycetky.Pocet)];
    }
}
