using Torravio.Framework;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Rule for data-box messages: the recipient name and ID, and the subject kept in Poznamka, are
    /// all required.
    /// </summary>
    [AXProxy(typeof(DatovaZprava))]
    public class ValidaceDatovaZprava : Validace<DatovaZprava>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidaceDatovaZprava" /> class.
        /// </summary>
        /// <param name="dataSpace">The AXSpace object that is using the validation logic</param>
        public ValidaceDatovaZprava(AXSpace dataSpace) : base(dataSpace)
        {
            
        }

        /// <summary>
        /// Called when the value of a business property of the business object is changing.
        /// </summary>
        /// <param name="data">The changed object</param>
        /// <param name="e">The AXObjectChangedEventArg event arguments object</param>
        public override void OnChanged(DatovaZprava data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);


            if (e.Reason == IAXObjectChangedReasonEnum.Validating)
            {
                var dataObject = data;
                // A recipient needs both its name and its ID. Either one blank gives a single
                // error message.
                if (string.IsNullOrWhiteSpace(dataObject.PrijemceNazev) ||
                    string.IsNullOrWhiteSpace(dataObject.PrijemceID))
                {
                    e.Error = "Není korektně zadán příjemce zprávy";
                    return;
                }

                // Poznamka serves as the message subject. Only one error is reported at a time,
                // because the recipient check returns first.
                if (string.IsNullOrWhiteSpace(dataObject.Poznamka))
                {
                    e.Error = "Není zadán předmět zprávy";
                }
            }
        }


        /// <summary>
        /// Gets properties to validate for changes
        /// </summary>
        /// <value>The properties to validate.</value>
        public override Collection<string> PropertiesToValidate =>
        [
            nameof(DatovaZprava.PrijemceNazev),
            nameof(DatovaZprava.PrijemceID),
            nameof(DatovaZprava.Poznamka),
        ];
    }
}
