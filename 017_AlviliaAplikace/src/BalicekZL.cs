/*
 * Persistent XPO record for a package that belongs to a ZakazkovyList through the
 * "ZakazkovyList-Balicky" association. It holds references to a subject, a price list, a product
 * used as the set, a centre and an integer order. Every property reads and writes its backing
 * field through GetMemberValue/SetMemberValue, so changes pass through the base class's change
 * handling. The three overrides build text descriptions and keyword objects from those references.
 */
using DevExpress.Xpo;
using Torravio.Framework;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    [DataInfo("Balíček ZL")]
    public class BalicekZL : DatovyObjekt
    {
        public BalicekZL(Session session) : base(session) { }


        /// <summary>
        /// This is the many-to-one side of "ZakazkovyList-Balicky", so setting it files the package
        /// under that list.
        /// </summary>
        ZakazkovyList _ZakazkovyList;
        [AXBindable("ZakazkovyList")]
        [Association("ZakazkovyList-Balicky")]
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


        Produkt _Sada;
        [AXBindable("Sada")]
        public Produkt Sada
        {
            get { return GetMemberValue<Produkt>(nameof(Sada), ref _Sada); }
            set { SetMemberValue(nameof(Sada), value, ref _Sada); }
        }


        Stredisko _Stredisko;
        [AXBindable("Stredisko")]
        public Stredisko Stredisko
        {
            get { return GetMemberValue<Stredisko>(nameof(Stredisko), ref _Stredisko); }
            set { SetMemberValue(nameof(Stredisko), value, ref _Stredisko); }
        }


        int _Poradi;
        [AXBindable("Poradi")]
        public int Poradi
        {
            get { return GetMemberValue<int>(nameof(Poradi), ref _Poradi); }
            set { SetMemberValue(nameof(Poradi), value, ref _Poradi); }
        }


        /// <summary>
        /// The short description is only the set product's text, so with no Sada it is null.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Sada?.ThisString;
        }


        /// <summary>
        /// When ZakazkovyList is null, the null-conditional yields null, which concatenation treats
        /// as empty. The result then starts with a space followed by this object's own ThisString.
        /// </summary>
        public override string DejDlouhyPopis()
        {
            return ZakazkovyList?.ThisString + " " + ThisString;
        }

        /// <summary>
        /// The detailni flag is not used here, and the list keeps null entries for any of the four
        /// references that is unset.
        /// </summary>
        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            return new List<object>() { ZakazkovyList, Sada, Cenik, Subjekt };
        }
    }
}
