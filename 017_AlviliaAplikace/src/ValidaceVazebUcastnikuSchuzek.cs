using Torravio.Framework;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Rule for meeting participants. A new participant also becomes an object link on the meeting.
    /// </summary>
    [AXProxy(typeof(VazbaSchuzkaOsoba))]
    public class ValidaceVazebUcastnikuSchuzek : AXDataRule<VazbaSchuzkaOsoba>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidaceVazebUcastnikuSchuzek" /> class.
        /// </summary>
        /// <param name="dataSpace">The AXSpace object that is using the validation logic</param>
        public ValidaceVazebUcastnikuSchuzek(AXSpace dataSpace) : base(dataSpace)
        {
            
        }

        /// <summary>
        /// Called when the value of a business property of the business object is changing.
        /// </summary>
        /// <param name="data">The changed object</param>
        /// <param name="e">The AXObjectChangedEventArg event arguments object</param>
        public override void OnChanged(VazbaSchuzkaOsoba data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // Only new rows with both ends set are linked. Existing rows never add the link again.
            if(data.IsNew && data.Osoba != null && data.Schuzka != null )
            {
                data.Schuzka.PridejVazbuNaObjekt(data.Osoba);
            }
        }


        /// <summary>
        /// Gets properties to validate for changes
        /// </summary>
        /// <value>The properties to validate.</value>
        public override Collection<string> PropertiesToValidate =>
        [
            nameof(VazbaSchuzkaOsoba.Osoba)
        ];
    }
}
