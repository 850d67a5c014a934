using Torravio.Framework;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Rule for register messages. A correlation ID and a subject, kept in Poznamka, are required.
    /// </summary>
    [AXProxy(typeof(VREPZprava))]
    public class ValidaceVREPZprava : Validace<VREPZprava>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidaceVREPZprava" /> class.
        /// </summary>
        /// <param name="dataSpace">The AXSpace object that is using the validation logic</param>
        public ValidaceVREPZprava(AXSpace dataSpace) : base(dataSpace)
        {
            
        }

        /// <summary>
        /// Called when the value of a business property of the business object is changing.
        /// </summary>
        /// <param name="data">The changed object</param>
        /// <param name="e">The AXObjectChangedEventArg event arguments object</param>
        public override void OnChanged(VREPZprava data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);


            if (e.Reason == IAXObjectChangedReasonEnum.Validating)
            {
                var dataObject = data;
                // Both operands test CorrelationID, so only that one field is checked. A blank
                // value gets the recipient error message.
                if (string.IsNullOrWhiteSpace(dataObject.CorrelationID) ||
                    string.IsNullOrWhiteSpace(dataObject.CorrelationID))
                {
                    e.Error = "Není korektně zadán příjemce zprávy";
                    return;
                }

                // Poznamka serves as the subject. It is checked only after the correlation ID
                // passes.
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
            nameof(VREPZprava.CorrelationID),
            nameof(VREPZprava.Poznamka),
        ];
    }
}
