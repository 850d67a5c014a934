/*
 * Persistent record of one service task on a service order: which task, whether it was done,
 * whether it passed, failed or was not installed, and a note. Values are stored by name through
 * GetMemberValue and SetMemberValue, with no backing fields. ProvedenyServisniUkonValidace keeps
 * the done, pass and fail flags in step.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Provedený servisní úkon")]
    public class ProvedenyServisniUkon : DatovyObjekt
    {
        public ProvedenyServisniUkon(Session session) : base(session)
        {

        }

        /// <summary>
        /// Zakázka
        /// </summary>
        [AXBindable("Zakázka")]
        [Association("ServisniZakazka-ProvedeneUkony")]
        public ServisniZakazka ServisniZakazka
        {
            // The Association name pairs this reference with the service order's collection of the
            // same association, so XPO keeps both sides in step.
            get { return GetMemberValue<ServisniZakazka>("ServisniZakazka"); }
            set { SetMemberValue(value, "ServisniZakazka"); }
        }

        /// <summary>
        /// Úkon
        /// </summary>
        [AXBindable("Úkon")]
        public ServisniUkon ServisniUkon
        {
            get { return GetMemberValue<ServisniUkon>("ServisniUkon"); }
            set { SetMemberValue(value, "ServisniUkon"); }
        }

        /// <summary>
        /// Provedeno
        /// </summary>
        [AXBindable("Proveden?")]
        public bool Proveden
        {
            get { return GetMemberValue<bool>("Proveden"); }
            set { SetMemberValue(value, "Proveden"); }
        }

        /// <summary>
        /// Vyhovuje
        /// </summary>
        [AXBindable("Vyhovuje?")]
        public bool Vyhovuje
        {
            get { return GetMemberValue<bool>("Vyhovuje"); }
            set { SetMemberValue(value, "Vyhovuje"); }
        }

        /// <summary>
        /// Nevyhovuje
        /// </summary>
        [AXBindable("Nevyhovuje?")]
        public bool Nevyhovuje
        {
            get { return GetMemberValue<bool>("Nevyhovuje"); }
            set { SetMemberValue(value, "Nevyhovuje"); }
        }

        /// <summary>
        /// Neinstalováno
        /// </summary>
        [AXBindable("Neinstalováno?")]
        public bool Neinstalovano
        {
            // Neinstalovano is not touched by the validator, so it can be set alongside any other
            // flag.
            get { return GetMemberValue<bool>("Neinstalovano"); }
            set { SetMemberValue(value, "Neinstalovano"); }
        }

        /// <summary>
        /// Poznámka
        /// </summary>
        [AXBindable("Poznámka")]
        public string Poznamka
        {
            // Has no Size attribute, so XPO's default string length applies.
            get { return GetMemberValue<string>("Poznamka"); }
            set { SetMemberValue(value, "Poznamka"); }
        }
    }
}
