/*
 * Persists a named, dated record owned by a Uzivatel through the DatovyObjekt base. Each property
 * reads and writes its backing field through GetMemberValue and SetMemberValue.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Sada serializaci")]
    public class SadaSerializaci : DatovyObjekt
    {
        public SadaSerializaci(Session session) : base(session) { }


        Uzivatel _Uzivatel;
        [AXBindable("Uzivatel")]
        public Uzivatel Uzivatel
        {
            get { return GetMemberValue<Uzivatel>(ref _Uzivatel); }
            set { SetMemberValue(value, ref _Uzivatel); }
        }

        string _Nazev;
        [AXBindable("Nazev")]
        public string Nazev
        {
            get { return GetMemberValue<string>(ref _Nazev); }
            set { SetMemberValue(value, ref _Nazev); }
        }

        System.DateTime _Datum;
        [AXBindable("Datum")]
        public System.DateTime Datum
        {
            get { return GetMemberValue<System.DateTime>(ref _Datum); }
            set { SetMemberValue(value, ref _Datum); }
        }
    }
}
