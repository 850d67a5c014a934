/*
 * Provides a serializable conditional-formatting rule that names the column it tests and the
 * column it formats. It keeps its layout as a raw XML element, serializes all of its properties,
 * and is set up as soon as its XML is assigned.
 */
using static Torravio.Framework.SupervisorCore;
using System.Xml.Linq;

namespace Torravio.Framework.Application
{
  public class AXConditionalFormatting : AXSerializable
  {
    public AXConditionalFormatting(AXForm form, string name = null)
      : base(form, name)
    {
    }

    private string _ApplyToColumnName;
    private string _ColumnName;
    private XElement _Layout;

    [AXBindable("ColumnName")]
    [AXSerializable(PropertyType = UserTypeEnum.Developer)]
    public string ColumnName
    {
      get => this.GetMemberValue<string>("ColumnName", ref this._ColumnName);
      set => this.SetMemberValue<string>("ColumnName", value, ref this._ColumnName);
    }

    [AXBindable("ApplyToColumnName")]
    [AXSerializable(PropertyType = UserTypeEnum.Developer)]
    public string ApplyToColumnName
    {
      get => this.GetMemberValue<string>("ApplyToColumnName", ref this._ApplyToColumnName);
      set => this.SetMemberValue<string>("ApplyToColumnName", value, ref this._ApplyToColumnName);
    }

    /// <summary>
    /// A plain field, unlike the column names: reading it does not start the lazy load.
    /// </summary>
    [XmlNastavitelnaProperty(PropertyType = UserTypeEnum.Developer)]
    public XElement Layout
    {
      get => this._Layout;
      set => this._Layout = value;
    }



    /// <summary>
    /// A non-null answer here takes precedence over the stored SerializeAllProperties flag, so
    /// every property of the rule is written.
    /// </summary>
    public override bool? GetSerializeAllProperties() => true;

    /// <summary>
    /// Assigning the rule's XMLSerialization loads it at once instead of on the first property
    /// read.
    /// </summary>
    public override bool IsLoadedAfterDeserialized => true;
  }
}
