/*
 * Rebuilds a cash count's rows whenever its count kind (DruhVycetky) is set. Every existing row is
 * deleted. Then one row is created for each denomination of the new kind, copying its value and
 * name in the order given by Poradi.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Vycetka))]
    public class VycetkaValiadce : AXDataRule<Vycetka>
    {
        public VycetkaValiadce(AXSpace dataSpace)
            : base(dataSpace)
        {

        }

        public override void OnChanged(Vycetka data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged)
            {
                // Setting the kind to null leaves the current rows in place, and only a non-null
                // kind starts a rebuild.
                if (e.PropertyName == "DruhVycetky" && data.DruhVycetky != null)
                {

                    // smazat existujici platidla, pokud je zmena v druhu pokladny
                    data.Session.Delete(data.Radky);

                    // vygenerovat platidla na zaklade zadaneho druhu pokladni
                    foreach (var platidlo in data.DruhVycetky.Platidla.OrderBy(x => x.Poradi))
                    {
                        var newRadek = new RadekVycetky(data.Session);
                        // Only Hodnota and Nazev are copied. The new row's Pocet is left at its
                        // default until the user enters it.
                        newRadek.Hodnota = platidlo.Hodnota;
                        newRadek.Nazev = platidlo.Nazev;
                        data.Radky.Add(newRadek);
                    }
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
