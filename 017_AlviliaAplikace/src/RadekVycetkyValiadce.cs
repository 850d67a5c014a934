/*
 * When a row's count (Pocet) changes, raises a change notification for the parent count's total
 * (CastkaCelkem) so anything bound to that total picks up the new sum.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(RadekVycetky))]
    public class RadekVycetkyValiadce : AXDataRule<RadekVycetky>
    {
        public RadekVycetkyValiadce(AXSpace dataSpace)
            : base(dataSpace)
        {

        }

        public override void OnChanged(RadekVycetky data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged)
            {
                if (e.PropertyName == "Pocet")
                {
                    // The row must belong to a count (Vycetka). The parent raises the event
                    // because the total is computed there, not stored on the row.
                    data.Vycetka.TriggerPropertyChanged(nameof(Vycetka.CastkaCelkem));
                }
            }
        }
        #region Vlastnosti
        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get
            {
                // Pocet is the property this rule asks the framework to validate.
                return new System.Collections.ObjectModel.Collection<string> { "Pocet" };
            }
        }
        #endregion

    }
}
