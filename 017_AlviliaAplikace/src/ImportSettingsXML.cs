/*
 * Persistent import settings record that stores a code, a description and XML configuration text.
 * Alongside it sit a plain transfer object with the same three fields and a small invoice import
 * settings class with two string values.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Nastavení importu XML")]
    public class ImportSettingsXML : DatovyObjekt
    {
        public ImportSettingsXML(Session session) : base(session)
        {
        }

        string _Kod;
        [AXBindable("Kód")]
        public string Kod
        {
            get { return GetMemberValue(nameof(Kod), ref _Kod); }
            set { SetMemberValue(nameof(Kod), value, ref _Kod); }
        }

        string _ConfigXml;
        [AXBindable("ConfigXml")]
        [Size(-1)]
        public string ConfigXml
        {
            get { return GetMemberValue(nameof(ConfigXml), ref _ConfigXml); }
            set { SetMemberValue(nameof(ConfigXml), value, ref _ConfigXml); }
        }

        string _Description;
        [AXBindable("Popis")]
        public string Description
        {
            get { return GetMemberValue(nameof(Description), ref _Description); }
            set { SetMemberValue(nameof(Description), value, ref _Description); }
        }

        public override string DejKratkyPopis()
        {
            return Kod;
        }
    }

    /// <summary>
    /// Plain copy of the persistent record's three fields without a session, for moving settings
    /// outside the data layer.
    /// </summary>
    public class ImportSettingsDto
    {
        public string Kod { get; set; }
        public string Description { get; set; }
        public string ConfigXml { get; set; }
    }

    public class FakturaImportConfig
    {
        public string DokladovaRada { get; set; }
        public string UcetVynosu { get; set; }
    }
}
