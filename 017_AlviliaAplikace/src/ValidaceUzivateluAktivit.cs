/*
 * Change rule for user-access rows. Any property change on a row that belongs to an activity
 * raises a change of that activity's Uzivatele, so the activity learns that its access list was
 * edited. Aktivita, Uzivatel, PravoEditace and SynchronizovatOutlook are added to the base
 * properties to validate.
 */
using Torravio.Framework;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(UzivatelAktivity))]
    public class ValidaceUzivateluAktivit : AXDataRule<UzivatelAktivity>
    {

        public ValidaceUzivateluAktivit(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override void OnChanged(UzivatelAktivity data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // Rows with no activity raise nothing.
            if(e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && data.Aktivita != null)
                data.Aktivita.TriggerPropertyChanged(nameof(Aktivita.Uzivatele));            
        }

        /// <summary>
        /// Gets properties to validate for changes
        /// </summary>
        /// <value>The properties to validate.</value>
        public override Collection<string> PropertiesToValidate
        {

            get
            {
                var properties = base.PropertiesToValidate;

                foreach (var property in new[] { nameof(UzivatelAktivity.Aktivita), nameof(UzivatelAktivity.Uzivatel), nameof(UzivatelAktivity.PravoEditace), nameof(UzivatelAktivity.SynchronizovatOutlook) })
                    properties.Add(property);
                
                return properties;
            }            
        }
    }
}
