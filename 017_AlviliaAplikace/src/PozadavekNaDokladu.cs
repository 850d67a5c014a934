/*
 * Persists a request attached to a Doklad, holding a request type and text plus a response type
 * and text, with every property read and written through GetMemberValue and SetMemberValue. A
 * companion data rule registered for the same type reacts to each change of a request by calling
 * ForceObjectValidation on the linked Doklad, so edits to a request feed back into validation of
 * the document that owns it.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfoAttribute("Požadavek na dokladu")]
    public class PozadavekNaDokladu : DatovyObjekt
    {
        public PozadavekNaDokladu(DevExpress.Xpo.Session session) : base(session) { }

        /// <summary>
        /// XPO pairs this end with the Doklad-side collection by the association name, so both
        /// attributes must carry the same string.
        /// </summary>
        [Association("Doklad-PozadavekNaDoklad"), AXBindable("Doklad")]
        public Doklad Doklad
        {
            get { return GetMemberValue(ref _Doklad); }
            set { SetMemberValue(value, ref _Doklad); }
        }
        private Doklad _Doklad;

        [AXBindable("Reference")]
        public string Reference
        {
            get { return GetMemberValue(ref _Reference); }
            set { SetMemberValue(value, ref _Reference); }
        }
        private string _Reference;

        [AXBindable("PozadavekTyp")]
        public TypPozadavkuObjektuEnum PozadavekTyp
        {
            get { return GetMemberValue(ref _PozadavekTyp); }
            set { SetMemberValue(value, ref _PozadavekTyp); }
        }
        private TypPozadavkuObjektuEnum _PozadavekTyp;

        [AXBindable("PozadavekText")]
        public string PozadavekText
        {
            get { return GetMemberValue(ref _PozadavekText); }
            set { SetMemberValue(value, ref _PozadavekText); }
        }
        private string _PozadavekText;

        [AXBindable("OdpovedTyp")]
        public OdpovedNaPozadevekObjektuEnum OdpovedTyp
        {
            get { return GetMemberValue(ref _OdpovedTyp); }
            set { SetMemberValue(value, ref _OdpovedTyp); }
        }
        private OdpovedNaPozadevekObjektuEnum _OdpovedTyp;

        [AXBindable("OdpovedText")]
        public string OdpovedText
        {
            get { return GetMemberValue(ref _OdpovedText); }
            set { SetMemberValue(value, ref _OdpovedText); }
        }
        private string _OdpovedText;
    }
    [AXProxy(typeof(PozadavekNaDokladu))]
    public class PozadavekNaDokladuValidace : AXDataRule<PozadavekNaDokladu>
    {
        public PozadavekNaDokladuValidace(AXSpace dataSpace) : base(dataSpace) { }

        public override void OnChanged(PozadavekNaDokladu data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // A request may have no Doklad yet; without this check the call below would throw a
            // NullReferenceException.
            if (data.Doklad != null)
            {
                data.Doklad.ForceObjectValidation();
            }
        }
    }
}
