/*
 * A persistent code-list entry for a kind of cash-register movement. It holds the document kind
 * (DruhDokladu), flags for DPH, balance settlement and EET payment, Kod and Nazev, and default
 * Ucet, SkupinaDPH, Stredisko and Cinnost references. Each property is read and written by the
 * framework through GetMemberValue and SetMemberValue with its own private backing field.
 * DejKratkyPopis combines the code and name for short display.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Druh pohybu pokladny"), Ciselnik]
    public class DruhPohybuPokladny : DatovyObjekt
    {
        public DruhPohybuPokladny(Session session)
           : base(session)
        {

        }

        /// <summary>
        /// Produces "Kod Nazev" separated by one space; a null part formats as an empty string.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("{0} {1}", Kod, Nazev);
        }


        [AXBindable("DruhDokladu")]
        public DruhPokladnihoDokladuEnum DruhDokladu
        {
            // The framework reads and writes _DruhDokladu by property name, so setting the
            // property goes through its change handling.
            get { return GetMemberValue(nameof(DruhDokladu), ref _DruhDokladu); }
            set { SetMemberValue(nameof(DruhDokladu), value, ref _DruhDokladu); }
        }
        DruhPokladnihoDokladuEnum _DruhDokladu;

        [AXBindable("JeDPH")]
        public bool JeDPH
        {
            get { return GetMemberValue(nameof(JeDPH), ref _JeDPH); }
            set { SetMemberValue(nameof(JeDPH), value, ref _JeDPH); }
        }
        bool _JeDPH;

        [AXBindable("JeUhradaSalda")]
        public bool JeUhradaSalda
        {
            get { return GetMemberValue(nameof(JeUhradaSalda), ref _JeUhradaSalda); }
            set { SetMemberValue(nameof(JeUhradaSalda), value, ref _JeUhradaSalda); }
        }
        bool _JeUhradaSalda;

        /// <summary>
        /// Size(5) caps the stored code at five characters, and Indexed puts a database index on
        /// the column.
        /// </summary>
        [Size(5), MainDisplay, Indexed]
        [AXBindable("Kód")]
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
            get
            {
                return GetMemberValue(nameof(Nazev), ref _Nazev);
            }
            set
            {
                SetMemberValue(nameof(Nazev), value, ref _Nazev);
            }
        }
        string _Nazev;

        [AXBindable("Účet")]
        public Ucet Ucet
        {
            get
            {
                return GetMemberValue(nameof(Ucet), ref _Ucet);
            }
            set
            {
                SetMemberValue(nameof(Ucet), value, ref _Ucet);
            }
        }
        Ucet _Ucet;

        /// <summary>
        /// A plain stored flag; no other code shown here reads it.
        /// </summary>
        [AXBindable("Platba EET")]
        public bool PlatbaEET
        {
            get { return GetMemberValue(nameof(PlatbaEET), ref _PlatbaEET); }
            set { SetMemberValue(nameof(PlatbaEET), value, ref _PlatbaEET); }
        }
        bool _PlatbaEET;


        /// <summary>
        /// A reference to a SkupinaDPH record, held like the other references through a backing
        /// field.
        /// </summary>
        [AXBindable("Skupina DPH")]
        public SkupinaDPH SkupinaDPH
        {
            get { return GetMemberValue(nameof(SkupinaDPH), ref _SkupinaDPH); }
            set { SetMemberValue(nameof(SkupinaDPH), value, ref _SkupinaDPH); }
        }
        SkupinaDPH _SkupinaDPH;

        [AXBindable("Středisko")]
        public Stredisko Stredisko
        {
            get { return GetMemberValue(nameof(Stredisko), ref _Stredisko); }
            set { SetMemberValue(nameof(Stredisko), value, ref _Stredisko); }
        }
        Stredisko _Stredisko;

        [AXBindable("Činnost")]
        public Cinnost Cinnost
        {
            get { return GetMemberValue(nameof(Cinnost), ref _Cinnost); }
            set { SetMemberValue(nameof(Cinnost), value, ref _Cinnost); }
        }
        Cinnost _Cinnost;
    }
}
