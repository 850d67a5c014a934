/*
 * Change rule for phone calls that keeps the call's object links in step with its Osoba. The
 * previous person is unlinked, the new one is linked, and the call's number is taken from
 * VychoziTelefon1. This runs before the base activity rules, and Osoba is added to their list of
 * properties to validate.
 */
using Torravio.Framework;
using DevExpress.Data.Linq.Helpers;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(TelefonniHovor))]
    public class ValidaceTelefonnichHovoru : AktivitaValidace<TelefonniHovor>
    {

        public ValidaceTelefonnichHovoru(AXSpace dataSpace)
            : base(dataSpace)
        {
        }
       
        public override void OnChanged(TelefonniHovor data, IAXObjectChangedEventArgs e)
        {
            if(e.IsPropertyChanged(nameof(data.Osoba)))
            {
                // The old value is unlinked only when it was an Osoba, so changing from null
                // unlinks nothing.
                if(e.OldValue is Osoba)
                {
                    Osoba? odstraneny = (Osoba)e.OldValue;
                    data.OdeberVazbuNaObjekt(odstraneny);
                }

                if(data.Osoba != null)
                {
                    data.PridejVazbuNaObjekt(data.Osoba);
                    // If the person has no VychoziTelefon1, the number becomes null and replaces
                    // any number already on the call.
                    data.TelefonniCislo = data.Osoba.VychoziTelefon1?.Cislo;
                }
            }

            base.OnChanged(data, e);
        }
       
        /// <summary>
        /// Gets properties to validate for changes
        /// </summary>
        /// <value>The properties to validate.</value>
        public override Collection<string> PropertiesToValidate
        {
            get {
                var properties = base.PropertiesToValidate;
                properties.Add(nameof(TelefonniHovor.Osoba));
                return properties;
            }
        }
    }
}
