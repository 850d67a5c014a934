/*
 * Rebuilds a Vycetka's rows whenever its DruhVycetky is set to a kind. The old rows are deleted
 * first, then one new row is added for each denomination of that kind.
 */
using Torravio.Framework;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Vycetka))]
    public class VycetkaValidace : AXDataRule<Vycetka>
    {
        public VycetkaValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        public override void OnChanged(Vycetka data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && e.PropertyName == nameof(Vycetka.DruhVycetky))
            {
                // Clearing the kind to null leaves the existing rows in place.
                if (data.DruhVycetky != null)
                {
                    // Smazat ručně, protože cascadereferential nefunguje asi kvůli bugu DevEx XPO https://www.devexpress.com/Support/Center/Question/Details/Q499242/-S4450948-deleting-master-detail-object-clears-collection-instead-of-deleting-it
                    data.Session.Delete(data.Radky);

                    // The rows follow the kind's Poradi order and copy each denomination's value
                    // and name; Pocet is not set here.
                    foreach (var platidlo in data.DruhVycetky.Platidla.OrderBy(x => x.Poradi))
                    {
                        data.Radky.Add(new RadekVycetky(data.Session) { Hodnota = platidlo.Hodnota, Nazev = platidlo.Nazev });
                    }
                }
            }
        }

        public override Collection<string> PropertiesToValidate => [nameof(Vycetka.DruhVycetky)];
    }
}
