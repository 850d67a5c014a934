/*
 * A persistent code-list entry for a cash register with Kod, Nazev, Mena, DruhVycetky, Ucet and
 * Stredisko. DejKratkyPopis leaves out a blank code. The static DoplnPokladnuDookladnihoDokladu
 * goes through every PokladniDoklad that has a Ucet and sets its Pokladna to a register with the
 * same Ucet, matched by Oid. It then commits all changes together.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("Pokladna"), Ciselnik]
    public class Pokladna : DatovyObjekt
    {
        public Pokladna(Session session)
           : base(session)
        {

        }

        public override string DejKratkyPopis()
        {
            // Example: Kod "P1" and Nazev "Hlavní" give "P1 Hlavní", while a Kod of spaces gives
            // just "Hlavní".
            if (!string.IsNullOrWhiteSpace(Kod))
            {
                return string.Format("{0} {1}", Kod ?? "", Nazev);
            }
            else
            {
                return string.Format("{0}", Nazev);
            }
        }


        /// <summary>
        /// Size(5) limits the code; unlike the other code lists it is not marked Indexed or
        /// MainDisplay.
        /// </summary>
        [AXBindable("Kód"), Size(5)]
        public string Kod
        {
            get
            {
                return GetMemberValue(nameof(Kod), ref _Kod);
            }
            set
            {
                SetMemberValue(nameof(Kod), value, ref _Kod);
            }
        }
        string _Kod;

        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }
        string _Nazev;

        [AXBindable("Měna")]
        public Mena Mena
        {
            get { return GetMemberValue(nameof(Mena), ref _Mena); }
            set { SetMemberValue(nameof(Mena), value, ref _Mena); }
        }
        Mena _Mena;

        /// <summary>
        /// A reference to a DruhVycetky record, held through a backing field like the other
        /// references.
        /// </summary>
        [AXBindable("Druh výčetky")]
        public DruhVycetky DruhVycetky
        {
            get { return GetMemberValue(nameof(DruhVycetky), ref _DruhVycetky); }
            set { SetMemberValue(nameof(DruhVycetky), value, ref _DruhVycetky); }
        }
        DruhVycetky _DruhVycetky;

        [AXBindable("Účet")]
        public Ucet Ucet
        {
            get { return GetMemberValue(nameof(Ucet), ref _Ucet); }
            set { SetMemberValue(nameof(Ucet), value, ref _Ucet); }
        }
        Ucet _Ucet;

        [AXBindable("Středisko")]
        public Stredisko Stredisko
        {
            get { return GetMemberValue(nameof(Stredisko), ref _Stredisko); }
            set { SetMemberValue(nameof(Stredisko), value, ref _Stredisko); }
        }
        Stredisko _Stredisko;

        [GodFunction]
        /// <summary>
        /// Je pomocná funkce, která doplní odpovídající pokladnu na pokladní doklad, je pro existující doklady vždy bere z účtu. Tato
        /// funkce by neměla být vůbec potřeba.
        /// </summary>
        public static void DoplnPokladnuDookladnihoDokladu()
        {
            using (DatovyProstor dataSpace = new DatovyProstor())
            {
                // Registers are loaded once and searched in memory for each document instead of
                // being queried again per document.
                XPCollection<Pokladna> pokladny = new XPCollection<Pokladna>(dataSpace, true);
                foreach (var doklad in dataSpace.Query<PokladniDoklad>())
                {
                    if (doklad.Ucet != null)
                    {
                        // A document with an account that no register uses gets Pokladna set to
                        // null. Documents without a Ucet keep their current value, and if several
                        // registers share an account the first in the collection wins.
                        doklad.Pokladna = pokladny.FirstOrDefault(x => x.Ucet != null && x.Ucet.Oid == doklad.Ucet.Oid);
                    }
                }
                // One commit at the end writes every document change together.
                dataSpace.CommitChanges();
            }
        }
    }
}
