/*
 * Reacts to edits of an AutomatickyEmail. After the base handling, each of the four address
 * properties is checked with ValidaceEmailu.MaOrezat against the change event. When it answers
 * true, the property is replaced by ValidaceEmailu.Orez of its current value. PropertiesToValidate
 * lists the same four names.
 */
using Torravio.Framework;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(AutomatickyEmail))]
    public class AutomatickyEmailValidace : Validace<AutomatickyEmail>
    {
        public AutomatickyEmailValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        public override void OnChanged(AutomatickyEmail data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // The four checks are independent; a property whose name MaOrezat rejects for this
            // event keeps its value unchanged.
            if (ValidaceEmailu.MaOrezat(e, nameof(data.Odesilatel)))
            {
                data.Odesilatel = ValidaceEmailu.Orez(data.Odesilatel);
            }

            if (ValidaceEmailu.MaOrezat(e, nameof(data.Prijemci)))
            {
                data.Prijemci = ValidaceEmailu.Orez(data.Prijemci);
            }

            if (ValidaceEmailu.MaOrezat(e, nameof(data.PrijemciKopie)))
            {
                data.PrijemciKopie = ValidaceEmailu.Orez(data.PrijemciKopie);
            }

            if (ValidaceEmailu.MaOrezat(e, nameof(data.PrijemciSkryteKopie)))
            {
                data.PrijemciSkryteKopie = ValidaceEmailu.Orez(data.PrijemciSkryteKopie);
            }
        }

        /// <summary>
        /// A fresh collection is built on every read, so a caller that modifies it does not affect
        /// later reads; keep its names in step with the checks in OnChanged.
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                return new Collection<string>() {
                    nameof(AutomatickyEmail.Odesilatel),
                    nameof(AutomatickyEmail.Prijemci),
                    nameof(AutomatickyEmail.PrijemciKopie),
                    nameof(AutomatickyEmail.PrijemciSkryteKopie)
                };
            }
        }
    }
}
