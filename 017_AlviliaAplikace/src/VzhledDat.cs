using System;
using DevExpress.Xpo;
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Formátování údajů
    /// </summary>
    [DataInfo("Vzhled dat")]
    public class VzhledDat : DatovyObjekt
    {
        /// <summary>Konstruktor</summary>
        public VzhledDat(Session session) : base(session) { }


        /// <summary>
        /// Typ dat
        /// </summary>
        public Type DataType { get { return ClenDat.DataType; } }

        private MemberInfo _ClenDat;
        /// <summary>
        /// Člen dat pro který jsou Informace určeny
        /// </summary>
        [Association("MemberInfo-Formatovani")]
        [AXBindable("ClenDat")]
        public MemberInfo ClenDat
        {
            // Reads and writes go through GetMemberValue/SetMemberValue with the property name as
            // the key, so the string must match the property name.
            get { return GetMemberValue<MemberInfo>("ClenDat", ref _ClenDat); }
            set { SetMemberValue<MemberInfo>("ClenDat", value, ref _ClenDat); }
        }


        private string _Maska;
        /// <summary>
        /// Pro zobrazení
        /// </summary>
        [AXBindable("Maska")]
        public string Maska
        {
            get { return GetMemberValue<string>("Maska", ref _Maska); }
            set { SetMemberValue<string>("Maska", value, ref _Maska); }
        }

        private string _Podminka;
        /// <summary>
        /// Pro jaký objekt se mají tyto informace použít (člen ClenDat musí patřit tomuto objektu)
        /// </summary>
        [AXBindable("Podminka")]
        public string Podminka
        {
            get { return GetMemberValue<string>("Podminka", ref _Podminka); }
            set { SetMemberValue<string>("Podminka", value, ref _Podminka); }
        }

        /// <summary>
        /// Vyhodnotí zda jsou tyto informace určeny pro daný objekt na základě Podminka
        /// </summary>
        public bool VyhodnotPodminku(Object proObjekt)
        {
            // Only DatovyObjekt instances can be evaluated, because the predicate needs the
            // record's Session and ClassInfo; any other object, including null, never matches.
            if (proObjekt is DatovyObjekt) 
            { 
                // An empty or null Podminka parses to a null criteria, so a rule without a
                // condition applies to every data object.
                if (object.Equals(Criteria, null))
                    return true;
                var dataO = ((DatovyObjekt)proObjekt);
                // The predicate is built from the record's own ClassInfo, so property names in
                // Podminka must be members of that record's class.
                return ((Func<Object, bool>)Criteria.CreatePredicate(dataO.Session, dataO.ClassInfo, false)).Invoke(proObjekt);
            }
            return false;
        }

        /// <summary>
        /// Podminka jako criteria
        /// </summary>
        [NonPersistent]
        public CriteriaOperator Criteria
        {
            // Parsed anew on every read from the stored text, so changing Podminka takes effect at
            // once; malformed text throws here and inside VyhodnotPodminku.
            get { return CriteriaOperator.Parse(Podminka); }
        }


        private bool _AplikovatVzhled;
        /// <summary>
        /// Jestli se bude aplikovat vzhled oken
        /// </summary>
        [AXBindable("Aplikovat vzhled")]
        public bool AplikovatVzhled
        {
            get { return GetMemberValue<bool>("AplikovatVzhled", ref _AplikovatVzhled); }
            set { SetMemberValue<bool>("AplikovatVzhled", value, ref _AplikovatVzhled); }
        }

        private bool _AplikovatMasku;
        /// <summary>
        /// Jestli se bude aplikovat maska zobrazení
        /// </summary>
        [AXBindable("Aplikovat masku")]
        public bool AplikovatMasku
        {
            get { return GetMemberValue<bool>("AplikovatMasku", ref _AplikovatMasku); }
            set { SetMemberValue<bool>("AplikovatMasku", value, ref _AplikovatMasku); }
        }


        private String _VzhledXml;
        /// <summary>
        /// Nastavení vzhledu jako xml
        /// </summary>
        [AXBindable("VzhledXml")]
        public String VzhledXml
        {
            get { return GetMemberValue<String>("VzhledXml", ref _VzhledXml); }
            set { SetMemberValue<String>("VzhledXml", value, ref _VzhledXml); }
        }
    }
}
