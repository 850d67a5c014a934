/*
 * Persistent record that stores a named VAT mapping as one long text value. A matching plain
 * transfer object sits alongside, with the item and container classes that describe single
 * mappings from Pohoda VAT codes to internal VAT groups.
 */
using System.ComponentModel;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Nastavení mapování DPH")]
    public class VatMappingSettings : DatovyObjekt
    {
        public VatMappingSettings(Session session) : base(session)
        {
        }

        string _Kod;

        [AXBindable("Kód")]
        public string Kod
        {
            get { return GetMemberValue(nameof(Kod), ref _Kod); }
            set { SetMemberValue(nameof(Kod), value, ref _Kod); }
        }

        string _Description;

        [AXBindable("Popis")]
        public string Description
        {
            get { return GetMemberValue(nameof(Description), ref _Description); }
            set { SetMemberValue(nameof(Description), value, ref _Description); }
        }

        string _MappingJson;

        [AXBindable("MappingJson")]
        [Size(-1)]
        public string MappingJson
        {
            get { return GetMemberValue(nameof(MappingJson), ref _MappingJson); }
            set { SetMemberValue(nameof(MappingJson), value, ref _MappingJson); }
        }

        public override string DejKratkyPopis()
        {
            return Kod;
        }
    }

    /// <summary>
    /// Mirrors the three stored fields without a session, so settings can be passed outside the
    /// data layer.
    /// </summary>
    public class VatMappingSettingsDto
    {
        public string Kod { get; set; }

        public string Description { get; set; }

        public string MappingJson { get; set; }
    }

    /// <summary>
    /// One mapping row. The internal group is kept as a nullable Oid plus its description, so a row
    /// can exist before a group is chosen.
    /// </summary>
    public class VatMappingItem
    {
        /// <summary>
        /// VAT kód v Pohodě (vatTypeIds / id)
        /// </summary>
        public string PohodaVatCode { get; set; }

        /// <summary>
        /// Popis ze Stormware XML (VatDescription)
        /// </summary>
        public string PohodaVatDescription { get; set; }

        /// <summary>
        /// Druh sazby v Pohodě
        /// </summary>
        public DruhSazbyDPHEnum PohodaSazbaTyp { get; set; }

        /// <summary>
        /// Oid vybrané skupiny DPH
        /// </summary>
        public int? InternalSkupinaDphOid { get; set; }

        /// <summary>
        /// Popis vybrané skupiny DPH
        /// </summary>
        public string InternalSkupinaDphDescription { get; set; }
    }

    public class VatMappingConfig
    {
        /// <summary>
        /// Starts as an empty BindingList so Items is not null on a new config, and list changes
        /// raise ListChanged events for bound controls.
        /// </summary>
        public BindingList<VatMappingItem> Items { get; set; } = new BindingList<VatMappingItem>();
    }
}
