/*
 * Change rule for Blacklist. It tidies the email and, when a Doklad is assigned, copies the
 * address, phone and email from that Doklad before calling base handling.
 */
using Torravio.Framework;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Blacklist))]
    public class BlackListValidace : Validace<Blacklist>
    {
        #region Construcrtor
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="dataSpace">Datový prostor</param>
        public BlackListValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }
        #endregion

        #region PropertiesToValidate
        /// <inheritdoc />
        public override Collection<string> PropertiesToValidate
        {
            get { return new Collection<string>() { "Doklad", "Email" }; }
        }
        #endregion

        #region OnChanged

        /// <inheritdoc />
        public override void OnChanged(Blacklist data, IAXObjectChangedEventArgs e)
        {
            // Email tidying runs first, so an email copied from the Doklad further down is not
            // passed through Orez in this same call.
            if (ValidaceEmailu.MaOrezat(e, "Email"))
            {
                data.Email = ValidaceEmailu.Orez(data.Email);
            }

            if (e.PropertyName == "Doklad" && data.Doklad != null)
            {
                data.Psc = data.Doklad.ProvozovnaAdresa.PSC
                ;
                data.Obec = data.Doklad.ProvozovnaAdresa.Obec
                ;
                data.Ulice = data.Doklad.ProvozovnaAdresa.Ulice
                ;
                data.Telefon = data.Doklad.ProvozovnaKontaktniTelefon;
                // Overwrites any email that was entered earlier.
                data.Email = data.Doklad.ProvozovnaKontaktniEmail;
            }

            // Base handling runs last, after all the fields above have been updated.
            base.OnChanged(data, e);
        }
        #endregion
    }
}
