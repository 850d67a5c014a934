/*
 * Rule for Konfigurator that copies a changed Nazev onto its linked Polozka, so the item's name
 * follows the configurator's. The copy happens only when Polozka is set, and it runs before the
 * base handler. Nazev is added to the base list of properties to validate.
 */
using Torravio.Framework;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Konfigurator))]
    public class ValidaceKonfiguratoru : Validace<Konfigurator>
    {
        public ValidaceKonfiguratoru(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override void OnChanged(Konfigurator data, IAXObjectChangedEventArgs e)
        {
            if(e.IsPropertyChanged(nameof(data.Nazev)) && data.Polozka!=null)
            {
                data.Polozka.Nazev = data.Nazev;
            }

            base.OnChanged(data, e);
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                var result = base.PropertiesToValidate;

                result.Add(nameof(Konfigurator.Nazev));

                return result;
            }
        }
    }
}
