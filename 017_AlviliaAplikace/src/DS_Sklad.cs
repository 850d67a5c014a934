/*
 * Holds a DS_Sklad record with an indexed Kod and Nazev. DS_PohybProduktu exposes both through its
 * Sklad_Kod and Sklad_Nazev aliases.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("DS sklad")]
    public class DS_Sklad : DatovyObjekt
    {

        private string _Nazev;

        private string _Kod;

        public DS_Sklad(Session session)
            : base(session)


        {

        }

        [AXBindable("Kod"), Indexed()]
        public string Kod { get => GetMemberValue(ref _Kod); set => SetMemberValue(value, ref _Kod); }

        [AXBindable("Název"), Indexed()]
        public string Nazev { get => GetMemberValue(ref _Nazev); set => SetMemberValue(value, ref _Nazev); }
    }

}
