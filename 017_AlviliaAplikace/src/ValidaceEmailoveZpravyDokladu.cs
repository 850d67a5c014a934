using Torravio.Framework;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Rule for document e-mails. Only the sender address is trimmed.
    /// </summary>
    [AXProxy(typeof(EmailovaZpravaDokladu))]
    public class ValidaceEmailoveZpravyDokladu : Validace<EmailovaZpravaDokladu>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidaceEmailoveZpravyDokladu" /> class.
        /// </summary>
        /// <param name="dataSpace">The AXSpace object that is using the validation logic</param>
        public ValidaceEmailoveZpravyDokladu(AXSpace dataSpace) : base(dataSpace)
        {

        }

        /// <summary>
        /// Called when the value of a business property of the business object is changing.
        /// </summary>
        /// <param name="data">The changed object</param>
        /// <param name="e">The AXObjectChangedEventArg event arguments object</param>
        public override void OnChanged(EmailovaZpravaDokladu data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // Trims the sender address whenever MaOrezat accepts the change for this property.
            if(ValidaceEmailu.MaOrezat(e, nameof(EmailovaZpravaDokladu.EmailOdesilatele)))
            {
                data.EmailOdesilatele = ValidaceEmailu.Orez(data.EmailOdesilatele);
            }
        }


        /// <summary>
        /// The default returns false. Derived rules can override it.
        /// </summary>
        public virtual bool NerozdelovatDlePriloh() => false;


        /// <summary>
        /// Gets properties to validate for changes
        /// </summary>
        /// <value>The properties to validate.</value>
        public override Collection<string> PropertiesToValidate =>
        [
            "AdresaPrijemceHledacek",
            "Prijemce",

            "AdresaOdesilateleHledacek",
            "Odesilatel",

            "Smer",

            nameof(EmailovaZpravaDokladu.EmailOdesilatele),
        ];
    }
}
