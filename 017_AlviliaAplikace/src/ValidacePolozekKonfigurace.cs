/*
 * Rule for PolozkaKonfigurace that runs after the base handler. When an item's Cena changes, it
 * raises a property-changed notification for CenaKonfigurace on the owning Konfigurace, so
 * listeners of that property are told to read it again. Items without a Konfigurace are skipped by
 * the null-conditional call. Cena is added to the base list of properties to validate.
 */
using Torravio.Framework;
using System.Xml.Serialization;
using System.Text.Json.Serialization;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Třída pro ověření položek konfigurace
    /// </summary>
    [AXProxy(typeof(PolozkaKonfigurace))]
    public class ValidacePolozekKonfigurace : AXDataRule<PolozkaKonfigurace>
    {
        public ValidacePolozekKonfigurace(AXSpace dataSpace) : base(dataSpace) { }

        public override void OnChanged(PolozkaKonfigurace data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            if(e.IsPropertyChanged(nameof(data.Cena)))
            {
                data.Konfigurace?.TriggerPropertyChanged(nameof(Konfigurace.CenaKonfigurace));
            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                var result = base.PropertiesToValidate;
                result.Add(nameof(PolozkaKonfigurace.Cena));
                return result;
            }
        }
    }
}
