/*
 * Rule for Konfigurace that runs after the base handler. A change of Konfigurator calls
 * data.PriZmeneKonfiguratoru. When the object becomes editable, its _Moznosti field is set to
 * null. Konfigurator is added to the base list of properties to validate.
 */
using Torravio.Framework;
using System.Xml.Serialization;
using System.Text.Json.Serialization;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Třída pro ověření konfigurace
    /// </summary>
    [AXProxy(typeof(Konfigurace))]
    public class ValidaceKonfiguraci : AXDataRule<Konfigurace>
    {
        public ValidaceKonfiguraci(AXSpace dataSpace) : base(dataSpace) { }

        public override void OnChanged(Konfigurace data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            if (e.IsPropertyChanged(nameof(data.Konfigurator)))
            {
                data.PriZmeneKonfiguratoru();
            }
            // Checked separately from the property test above, so both actions can run for the
            // same event.
            if (e.BecomeEditable)
            {
                data._Moznosti = null;
            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                var result = base.PropertiesToValidate;
                result.Add(nameof(Konfigurace.Konfigurator));
                return result;
            }
        }
    }
}
