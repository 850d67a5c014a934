/*
 * Persistent discount record that belongs to a ZakazkovyList through the "ZakazkovyList-Slevy"
 * association. It holds a subject, a price list, a discount group, a centre and a float discount
 * value. Its references match those of BalicekZL and CenaZL, and like CenaZL it turns GUID
 * generation off.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Sleva ZL")]
    public class SlevaZL : DatovyObjekt
    {
        public SlevaZL(Session session) : base(session) { }

        /// <summary>
        /// The GUID generation flag is switched off here, just as it is in CenaZL.
        /// </summary>
        public override bool GenerujeGUID => false;


        /// <summary>
        /// This is the many-to-one side of "ZakazkovyList-Slevy", so setting it files the discount
        /// under that list.
        /// </summary>
        ZakazkovyList _ZakazkovyList;
        [AXBindable("ZakazkovyList")]
        [Association("ZakazkovyList-Slevy")]
        public ZakazkovyList ZakazkovyList
        {
            get { return GetMemberValue<ZakazkovyList>(nameof(ZakazkovyList), ref _ZakazkovyList); }
            set { SetMemberValue(nameof(ZakazkovyList), value, ref _ZakazkovyList); }
        }


        Subjekt _Subjekt;
        [AXBindable("Subjekt")]
        public Subjekt Subjekt
        {
            get { return GetMemberValue<Subjekt>(nameof(Subjekt), ref _Subjekt); }
            set { SetMemberValue(nameof(Subjekt), value, ref _Subjekt); }
        }


        CenikZL _Cenik;
        [AXBindable("Cenik")]
        public CenikZL Cenik
        {
            get { return GetMemberValue<CenikZL>(nameof(Cenik), ref _Cenik); }
            set { SetMemberValue(nameof(Cenik), value, ref _Cenik); }
        }


        SkupinaSlevy _Skupina;
        [AXBindable("Skupina")]
        public SkupinaSlevy Skupina
        {
            get { return GetMemberValue<SkupinaSlevy>(nameof(Skupina), ref _Skupina); }
            set { SetMemberValue(nameof(Skupina), value, ref _Skupina); }
        }


        /// <summary>
        /// No range or unit is checked here, so any float, including a negative one, is stored
        /// exactly as given.
        /// </summary>
        float _Sleva;
        [AXBindable("Sleva")]
        public float Sleva
        {
            get { return GetMemberValue<float>(nameof(Sleva), ref _Sleva); }
            set { SetMemberValue(nameof(Sleva), value, ref _Sleva); }
        }


        Stredisko _Stredisko;
        [AXBindable("Stredisko")]
        public Stredisko Stredisko
        {
            get { return GetMemberValue<Stredisko>(nameof(Stredisko), ref _Stredisko); }
            set { SetMemberValue(nameof(Stredisko), value, ref _Stredisko); }
        }
    }
}
