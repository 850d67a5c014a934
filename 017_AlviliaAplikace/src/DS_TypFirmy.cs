/*
 * Holds a DS_TypFirmy record with indexed Typ and Nazev strings. DS_PohybProduktu reads the Nazev
 * through Pobocka.Firma.TypFirmy.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{

    [DataInfo("DS typ firmy")]
    public class DS_TypFirmy : DatovyObjekt
    {

        private string _Typ;

        private string _Nazev;

        public DS_TypFirmy(Session session)
            : base(session)


        {

        }
        public override bool GenerujeGUID => false;


        [AXBindable("Typ")][Indexed()]
        public string Typ { get => GetMemberValue(ref _Typ); set => SetMemberValue(value, ref _Typ); }

        [AXBindable("Nazev"), Indexed()]
        public string Nazev { get => GetMemberValue(ref _Nazev); set => SetMemberValue(value, ref _Nazev); }

        /// <summary>
        /// Joins Typ and Nazev with a space, and a null part becomes empty. Typ "A" and Nazev
        /// "Odběratel" give "A Odběratel".
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{Typ} {Nazev}";
        }
    }

}
