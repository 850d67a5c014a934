/*
 * Validation proxy for Lokalita. When Zakazka is set to a non-null value, Nazev is overwritten
 * with that Zakazka's ThisString before the base handling runs, and Zakazka is added to the
 * validated properties.
 */
using Torravio.Framework;

using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Lokalita))]
    public class ValidaceLokalit(AXSpace dataSpace) : Validace<Lokalita>(dataSpace)
    {
        public override void OnChanged(Lokalita data, IAXObjectChangedEventArgs e)
        {
            if (e.IsPropertyChanged(nameof(Lokalita.Zakazka)) && data.Zakazka != null)
            {
                data.Nazev = data.Zakazka.ThisString;
            }

            base.OnChanged(data, e);
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                // Adds to the collection the base returns, so the inherited entries stay in it.
                var vrat = base.PropertiesToValidate;
                vrat.Add(nameof(Lokalita.Zakazka));
                return vrat;
            }
        }
    }
}
