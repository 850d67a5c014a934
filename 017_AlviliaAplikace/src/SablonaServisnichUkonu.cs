/*
 * Stores a service task template: a code and a name plus the ServisniUkon items linked to it
 * through the SablonaServisnichUkonu-Ukony association. DejKratkyPopis joins code and name with
 * one space.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{

    [DataInfo("Šablona servisních úkonů")]
    public class SablonaServisnichUkonu : DatovyObjekt
    {

        public SablonaServisnichUkonu(Session session) : base(session)

        {

        }
        [AXBindable("Kód šablony")]
        public string Kod
        {
            // Member names are passed as string literals, so renaming a property also means
            // changing its string.
            get { return GetMemberValue<string>("Kod"); }
            set { SetMemberValue(value, "Kod"); }
        }
        [AXBindable("Název šablony")]
        public string Nazev
        {
            get { return GetMemberValue<string>("Nazev"); }
            set { SetMemberValue(value, "Nazev"); }
        }

        /// <summary>
        /// The association name must match the one on ServisniUkon.SablonaUkonu, which holds the
        /// reference end of this link.
        /// </summary>
        [AXBindable("Seznam úkonů")]
        [Association("SablonaServisnichUkonu-Ukony"), PevnaVazba]
        public XPCollection<ServisniUkon> SeznamUkonu
        {
            get { return GetCollection<ServisniUkon>("SeznamUkonu"); }

        }

        public override string DejKratkyPopis()
        {
            return string.Format("{0} {1}", Kod, Nazev);
        }

    }
}
