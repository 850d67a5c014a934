/*
 * Stores one service task of a service task template, with its position, name and a check flag.
 * SablonaUkonu is the reference end of the association whose collection end is
 * SablonaServisnichUkonu.SeznamUkonu. DejKratkyPopis renders position, dot and name, e.g. Poradi 3
 * and Nazev "Oil" give "3. Oil".
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{

    [DataInfo("Servisní úkon")]
    public class ServisniUkon : DatovyObjekt
    {

        public ServisniUkon(Session session) : base(session)

        {

        }

        [AXBindable("Šablona úkonů")]
        [Association("SablonaServisnichUkonu-Ukony")]
        public SablonaServisnichUkonu SablonaUkonu
        {
            get { return GetMemberValue<SablonaServisnichUkonu>("SablonaUkonu"); }
            set { SetMemberValue(value, "SablonaUkonu"); }

        }

        /// <summary>
        /// Poradi is a plain number; nothing shown keeps it unique within a template or sorts
        /// SeznamUkonu by it.
        /// </summary>
        [AXBindable("Pořadí")]
        public int Poradi
        {
            get { return GetMemberValue<int>("Poradi"); }
            set { SetMemberValue(value, "Poradi"); }
        }
        [AXBindable("Název úkonu")]
        public string Nazev
        {
            get { return GetMemberValue<string>("Nazev"); }
            set { SetMemberValue(value, "Nazev"); }
        }

        [AXBindable("Kontrola?")]
        public bool Kontrola
        {
            get { return GetMemberValue<bool>("Kontrola"); }
            set { SetMemberValue(value, "Kontrola"); }
        }


        public override string DejKratkyPopis()
        {
            return string.Format("{0}. {1}", Poradi, Nazev);
        }

    }
}
