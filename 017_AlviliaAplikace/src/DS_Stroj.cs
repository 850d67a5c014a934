/*
 * Holds a DS_Stroj record with an indexed Kod and Nazev. DS_PohybProduktu shows the Kod under the
 * caption Stroj and the Nazev under Stroj název, through its Stroj_ aliases.
 */
using Torravio.Framework;
using DevExpress.Xpo;


namespace Alvilia.Aplikace
{

    [DataInfo("DS stroj")]
    public class DS_Stroj : DatovyObjekt
    {

        private string _Nazev;

        private string _Kod;

        public DS_Stroj(Session session)
            : base(session)


        {

        }

        [AXBindable("Kod"), Indexed()]
        public string Kod { get => GetMemberValue(ref _Kod); set => SetMemberValue(value, ref _Kod); }

        [AXBindable("Název"), Indexed()]
        public string Nazev { get => GetMemberValue(ref _Nazev); set => SetMemberValue(value, ref _Nazev); }
        public override bool GenerujeGUID => false;
    }

}
