/*
 * Task whose form is a FormCiselnik typed to LicenceUzivatele, built anew on every call.
 */
using Torravio.Framework;
using Alvilia.Aplikace;

namespace Alvilia.Aplikace
{

    public class CiselnikLicenci : Uloha
    {
        #region Protected Methods
        /// <summary>
        /// The form's single constructor argument is passed as null.
        /// </summary>
        protected override object GetFormInternal() =>
            new Forms.FormCiselnik<LicenceUzivatele>(null);

        #endregion
    }
}
