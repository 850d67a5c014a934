/*
 * A persistent code-list entry for a kind of bank movement, combining the transaction side, a
 * balance-settlement flag, Kod and Nazev, and default Ucet, Stredisko and Cinnost references. Most
 * properties keep a private backing field that the framework reads and writes through
 * GetMemberValue and SetMemberValue. KriteriaParovani uses the generic overload with no field in
 * this class. TypKriteriaParovani is not stored and always returns typeof(RadekBankovnihoDokladu).
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Druh pohybu banky"), Ciselnik]
    public class DruhPohybuBanky : DatovyObjekt
    {
        public DruhPohybuBanky(Session session)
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

        [AXBindable("Strana")]
        public StranaBankovniTransakceEnum Strana
        {
            // The property name and the backing field are passed so the framework handles reading
            // and change tracking instead of the field being assigned directly.
            get { return GetMemberValue(nameof(Strana), ref _Strana); }
            set { SetMemberValue(nameof(Strana), value, ref _Strana); }
        }
        StranaBankovniTransakceEnum _Strana;

        [AXBindable("JeUhradaSalda")]
        public bool JeUhradaSalda
        {
            get { return GetMemberValue(nameof(JeUhradaSalda), ref _JeUhradaSalda); }
            set { SetMemberValue(nameof(JeUhradaSalda), value, ref _JeUhradaSalda); }
        }
        bool _JeUhradaSalda;

        /// <summary>
        /// Size(5) limits the stored code to five characters, and Indexed puts a database index on
        /// it.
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

        [AXBindable("Kritéria párovaní")]
        public string KriteriaParovani
        {
            // The generic overload passes no name or field, so the value is not kept in a field of
            // this class.
            get { return GetMemberValue<string>(); }
            set { SetMemberValue<string>(value); }
        }

        /// <summary>
        /// NonPersistent keeps this type-valued property out of the database.
        /// </summary>
        [NonPersistent]
        public System.Type TypKriteriaParovani => typeof(RadekBankovnihoDokladu);
    }
}
