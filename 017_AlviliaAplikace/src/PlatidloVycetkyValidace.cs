/*
 * Numbers a new PlatidloVycetky one past the highest existing Poradi of the DruhVycetky it is
 * attached to.
 */
using Torravio.Framework;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PlatidloVycetky))]
    public class PlatidloVycetkyValidace : AXDataRule<PlatidloVycetky>
    {
        public PlatidloVycetkyValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        public override void OnChanged(PlatidloVycetky data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // Runs only for new items, so moving an existing item to another kind keeps its
            // Poradi.
            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && e.PropertyName == nameof(PlatidloVycetky.DruhVycetky) && data.DruhVycetky != null && data.IsNew)
            {
                int maxPoradi = 0;
                // An empty collection leaves maxPoradi at 0, so the first item gets 1; with items
                // numbered 1, 2 and 5, the new one gets 6.
                if (data.DruhVycetky.Platidla.Count > 0)
                    maxPoradi = data.DruhVycetky.Platidla.Max(x => x.Poradi);
                data.Poradi = maxPoradi + 1;
            }
        }

        public override Collection<string> PropertiesToValidate => [nameof(PlatidloVycetky.DruhVycetky)];
    }
}
