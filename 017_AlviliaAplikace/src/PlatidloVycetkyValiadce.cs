/*
 * Gives a new denomination (PlatidloVycetky) the next position within its count kind when that
 * kind is assigned to it.
 */
using Torravio.Framework;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PlatidloVycetky))]
    public class PlatidloVycetkyValiadce : AXDataRule<PlatidloVycetky>
    {
        public PlatidloVycetkyValiadce(AXSpace dataSpace)
            : base(dataSpace)
        {

        }

        public override void OnChanged(PlatidloVycetky data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged)
            {
                // vypocit poradi nove vznikleho platidla
                if (e.PropertyName == "DruhVycetky" && data.DruhVycetky != null && data.IsNew)
                {
                    var maxPoradi = 0;
                    // Max on an empty collection would throw, so a kind with no denominations
                    // starts from 0.
                    if (data.DruhVycetky.Platidla.Count > 0)
                    {
                        maxPoradi = data.DruhVycetky.Platidla.Max(x => x.Poradi);
                    }
                    // With existing positions 1, 2 and 5, the new denomination gets 6. In an empty
                    // kind it gets 1.
                    data.Poradi = maxPoradi + 1;
                }
            }
        }
        #region Vlastnosti
        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get
            {
                return new System.Collections.ObjectModel.Collection<string> { "DruhVycetky" };
            }
        }
        #endregion
    }
}
