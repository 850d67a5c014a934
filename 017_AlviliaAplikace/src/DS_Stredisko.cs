/*
 * Holds a DS_Stredisko record with an indexed Kod and Nazev. DS_PohybProduktu exposes only the
 * name, through its Stredisko_Nazev alias, and returns false from GenerujeGUID like this class.
 */
using Torravio.Framework;
using DevExpress.Xpo;


namespace Alvilia.Aplikace
{

    [DataInfo("DS středisko")]
    public class DS_Stredisko : DatovyObjekt
    {

        private string _Nazev;

        private string _Kod;

        public DS_Stredisko(Session session)
            : base(session)


        {

        }
        public override bool GenerujeGUID => false;

        [AXBindable("Kod"), Indexed()]
        public string Kod { get => GetMemberValue(ref _Kod); set => SetMemberValue(value, ref _Kod); }

        [AXBindable("Název"), Indexed()]
        public string Nazev { get => GetMemberValue(ref _Nazev); set => SetMemberValue(value, ref _Nazev); }
    }

}
