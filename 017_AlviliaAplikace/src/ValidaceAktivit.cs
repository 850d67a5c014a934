/*
 * Shared change rule for events, meetings, notes, e-mail and postal messages. The base activity
 * rules run first. For e-mail messages, each address field is then passed through
 * ValidaceEmailu.Orez when ValidaceEmailu.MaOrezat selects it. On validation, the recipient list
 * must be filled and every entry must be a valid address. PropertiesToValidate adds the recipient
 * and blind-copy fields to the base list.
 */
using System.Collections.ObjectModel;
using Torravio.Framework;
using DevExpress.Data.Linq.Helpers;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Udalost), typeof(Schuzka), typeof(Poznamka), typeof(EmailovaZprava), typeof(PostovniZprava))]
    public class ValidaceAktivit : AktivitaValidace<Aktivita>
    {

        public ValidaceAktivit(AXSpace dataSpace) : base(dataSpace) { }

        /// <summary>
        /// Called when the value of a business property of the business object is changing.
        /// </summary>
        /// <param name="data">The changed object</param>
        /// <param name="e">The AXObjectChangedEventArg event arguments object</param>
        public override void OnChanged(Aktivita data, IAXObjectChangedEventArgs e)
        {
            // The base rules run before the e-mail handling here, while UkolValidace calls its
            // base last.
            base.OnChanged(data, e);

            if(data is EmailovaZprava emailovaZprava)
            {
                // Each field is checked on its own, so one event rewrites only the fields that
                // MaOrezat selects.
                if(ValidaceEmailu.MaOrezat(e, nameof(EmailovaZprava.Odesilatel)))
                    emailovaZprava.Odesilatel = ValidaceEmailu.Orez(emailovaZprava.Odesilatel);
                if(ValidaceEmailu.MaOrezat(e, nameof(EmailovaZprava.OdesilatelZaKoho)))
                    emailovaZprava.OdesilatelZaKoho = ValidaceEmailu.Orez(emailovaZprava.OdesilatelZaKoho);
                if(ValidaceEmailu.MaOrezat(e, nameof(EmailovaZprava.Prijemci)))
                    emailovaZprava.Prijemci = ValidaceEmailu.Orez(emailovaZprava.Prijemci);
                if(ValidaceEmailu.MaOrezat(e, nameof(EmailovaZprava.PrijemciKopie)))
                    emailovaZprava.PrijemciKopie = ValidaceEmailu.Orez(emailovaZprava.PrijemciKopie);
                if(ValidaceEmailu.MaOrezat(e, nameof(EmailovaZprava.PrijemciSkryteKopie)))
                    emailovaZprava.PrijemciSkryteKopie = ValidaceEmailu.Orez(emailovaZprava.PrijemciSkryteKopie);
                if(ValidaceEmailu.MaOrezat(e, nameof(EmailovaZprava.ZpatecniAdresa)))
                    emailovaZprava.ZpatecniAdresa = ValidaceEmailu.Orez(emailovaZprava.ZpatecniAdresa);
                if(ValidaceEmailu.MaOrezat(e, nameof(EmailovaZprava.PotvrditPrijetiNa)))
                    emailovaZprava.PotvrditPrijetiNa = ValidaceEmailu.Orez(emailovaZprava.PotvrditPrijetiNa);
                if(ValidaceEmailu.MaOrezat(e, nameof(EmailovaZprava.PotvrditPrecteniNa)))
                    emailovaZprava.PotvrditPrecteniNa = ValidaceEmailu.Orez(emailovaZprava.PotvrditPrecteniNa);
                if(e.Reason == IAXObjectChangedReasonEnum.Validating)
                {
                    if(string.IsNullOrWhiteSpace(emailovaZprava.Prijemci))
                    {
                        e.Error = "Není vyplněn příjemce emailové zprávy.";
                        return;
                    }

                    if(emailovaZprava.Prijemci.Replace(",", ";").Split(';').Select(x => x.Trim()).Any(x => !x.IsValidEmailAddress()))
                    {
                        e.Error = "Příjemce emailové zprávy nemá platnou emailovou adresu.";
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// Gets properties to validate for changes
        /// </summary>
        /// <value>The properties to validate.</value>
        public override Collection<string> PropertiesToValidate
        {
            get {
                var properties = base.PropertiesToValidate;
                // Recipients and blind copies are added to the base list so that their changes are
                // validated too.
                properties.Add(nameof(EmailovaZprava.Prijemci));
                properties.Add(nameof(EmailovaZprava.PrijemciSkryteKopie));
                return properties;
            }
        }
    }
}
