/*
 * Persistent record of one VREP message: it holds CorrelationID, CSSZClass, VREPQualifier,
 * VREPFunction and a note as strings, plus the NemocenskaVREP records linked to it.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("VREP zpráva")]
    public class VREPZprava : DatovyObjekt
    {
        public VREPZprava(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// XPO pairs this collection with the NemocenskaVREP side by the association name. There is
        /// no Aggregated attribute, so its items are not deleted together with this message.
        /// </summary>
        [Association("VREPZprava-NemocenkeZpravyVREPu")]
        [AXBindable("ZamestnanecNemocenska"), PevnaVazba]
        public XPCollection<NemocenskaVREP> NemocenkeZpravyVREPu
        {
            get
            {
                return GetCollection<NemocenskaVREP>("NemocenkeZpravyVREPu");
            }
        }

        [AXBindable("CorrelationID VREP zprávy")]
        public string CorrelationID
        {
            get
            {
                return GetMemberValue<string>("CorrelationID", ref _CorrelationID);
            }
            set
            {
                // The type argument of SetMemberValue is inferred from value, here string,
                // matching the getter's explicit type.
                SetMemberValue("CorrelationID", value, ref _CorrelationID);
            }
        }

        [AXBindable("Druh ePodání")]
        public string CSSZClass
        {
            get
            {
                return GetMemberValue<string>("CSSZClass", ref _CSSZClass);
            }
            set
            {
                SetMemberValue("CSSZClass", value, ref _CSSZClass);
            }
        }

        [AXBindable("Druh VREP podání")]
        public string VREPQualifier
        {
            get
            {
                return GetMemberValue<string>("VREPQualifier", ref _VREPQualifier);
            }
            set
            {
                SetMemberValue("VREPQualifier", value, ref _VREPQualifier);
            }
        }

        [AXBindable("VREP funkce")]
        public string VREPFunction
        {
            get
            {
                return GetMemberValue<string>("VREPFunction", ref _VREPFunction);
            }
            set
            {
                SetMemberValue("VREPFunction", value, ref _VREPFunction);
            }
        }

        [AXBindable("Poznámka")]
        public string Poznamka
        {
            get
            {
                return GetMemberValue<string>("Poznamka", ref _Poznamka);
            }
            set
            {
                SetMemberValue("Poznamka", value, ref _Poznamka);
            }
        }

        /// <summary>
        /// The short description is only the CorrelationID; formatting turns a null ID into an
        /// empty string rather than null.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("{0}", CorrelationID);
        }

        /// <summary>
        /// Backing fields are passed by ref to GetMemberValue and SetMemberValue, which read and
        /// write them.
        /// </summary>
        private string _CorrelationID;

        private string _CSSZClass;

        private string _VREPQualifier;

        private string _VREPFunction;

        private string _Poznamka;
    }
}
