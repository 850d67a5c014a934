/*
 * One line of a bank document template. It holds a movement kind, an amount, a text and optional
 * cost centre, activity, contract and account references. It links to a SablonaBankovniDoklad
 * parent through an XPO association, and each value goes through GetMemberValue or SetMemberValue
 * under its property name.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using Alvilia.Aplikace.Core;

namespace Alvilia.Aplikace
{
    [DataInfo("Šablona řádek banky")]
    public class SablonaRadekBanky : DatovyObjekt
    {
        public SablonaRadekBanky(Session session) : base(session) { }

        /// <summary>
        /// The reference is typed to SablonaBankovniDoklad, not the general SablonaDokladu, so only
        /// that template type can own these lines. XPO pairs it with the collection that carries
        /// the same association name.
        /// </summary>
        SablonaBankovniDoklad _Sablona;
        [Association("SablonaBV-RadkySablonyBV")]
        [AXBindable("Šablona")]
        public SablonaBankovniDoklad Sablona
        {
            get => GetMemberValue(nameof(Sablona), ref _Sablona);
            set => SetMemberValue(nameof(Sablona), value, ref _Sablona);
        }

        /// <summary>
        /// The movement kind is a reference that reads as null until set.
        /// </summary>
        DruhPohybuBanky _DruhPohybuHodnota;

        [AXBindable("DruhPohybuHodnota")]
        public DruhPohybuBanky DruhPohybuHodnota
        {
            get => GetMemberValue(nameof(DruhPohybuHodnota), ref _DruhPohybuHodnota);
            set => SetMemberValue(nameof(DruhPohybuHodnota), value, ref _DruhPohybuHodnota);
        }

        /// <summary>
        /// Castka is a decimal, so an amount such as 0.10 stays exact. A new line starts at 0.
        /// </summary>
        decimal _Castka;
        [AXBindable("Castka")]
        public decimal Castka
        {
            get => GetMemberValue(nameof(Castka), ref _Castka);
            set => SetMemberValue(nameof(Castka), value, ref _Castka);
        }


        string _Text;
        [AXBindable("Text")]
        public string Text
        {
            get => GetMemberValue(nameof(Text), ref _Text);
            set => SetMemberValue(nameof(Text), value, ref _Text);
        }

        /// <summary>
        /// The Stredisko, Cinnost, Zakazka and Ucet references are all independent and may each be
        /// null. Nothing in this class requires any of them.
        /// </summary>
        Stredisko _Stredisko;
        [AXBindable("Středisko")]
        public Stredisko Stredisko
        {
            get => GetMemberValue(nameof(Stredisko), ref _Stredisko);
            set => SetMemberValue(nameof(Stredisko), value, ref _Stredisko);
        }

        Cinnost _Cinnost;
        [AXBindable("Činnost")]
        public Cinnost Cinnost
        {
            get => GetMemberValue(nameof(Cinnost), ref _Cinnost);
            set => SetMemberValue(nameof(Cinnost), value, ref _Cinnost);
        }

        Zakazka _Zakazka;
        [AXBindable("Zakázka")]
        public Zakazka Zakazka
        {
            get => GetMemberValue(nameof(Zakazka), ref _Zakazka);
            set => SetMemberValue(nameof(Zakazka), value, ref _Zakazka);
        }

        Ucet _Ucet;
        [AXBindable("Účet")]
        public Ucet Ucet
        {
            get => GetMemberValue(nameof(Ucet), ref _Ucet);
            set => SetMemberValue(nameof(Ucet), value, ref _Ucet);
        }
    }
}
