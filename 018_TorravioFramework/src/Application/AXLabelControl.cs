/*
 * A label control whose text comes from one of three sources, chosen by LabelType, and is then
 * recased by the inherited LetterStyle. Label and LabelType go through the base member-value
 * accessors, which lets them be bound and serialized.
 */
namespace Torravio.Framework.Application
{
  using System;
  using System.ComponentModel;
  using ns = Torravio.Framework.Application;

  [DisplayName("Štítek")]
  public class AXLabelControl : ns::AXControl
  {
    private string _Label;

    private LabelTypeEnum _LabelType;

    public AXLabelControl(Torravio.Framework.AXForm form, string name = null) : base(form, name)
    {

    }

    [AXBindable(new string[] { "LabelType" })]
    [AXEnumSerializable]
    public LabelTypeEnum LabelType
    {
      get
      {
        return GetMemberValue<LabelTypeEnum>(nameof(LabelType), ref _LabelType);
      }
      set
      {
        SetMemberValue<LabelTypeEnum>(nameof(LabelType), value, ref _LabelType);
      }
    }

    [AXBindable(new string[] { "Label" })]
    [AXSerializable]
    public string Label
    {
      get
      {
        return GetMemberValue<string>(nameof(Label), ref _Label);
      }
      set
      {
        SetMemberValue<string>(nameof(Label), value, ref _Label);
      }
    }

    /// <summary>
    /// Returns null when the chosen source yields nothing: no metadata, no Data, or an unlisted
    /// LabelType. Recasing is skipped for null. Example: DataToString with Data 42 gives "42", and
    /// Label "abc" with Upper gives "ABC".
    /// </summary>
    public string GetText()
    {
      string result = null;
      switch (LabelType)
      {
        case LabelTypeEnum.Label:
          result = Label;
          break;
        case LabelTypeEnum.DataType:
          if (DataSourceMetadata != null)
          {
            result = DataSourceMetadata.DisplayName;
          }
          break;
        case LabelTypeEnum.DataToString:
          if (Data != null)
          {
            result = Data.ToString();
          }
          break;
        default:
          break;
      }
      if (result != null)
      {
        // The three LetterStyle checks are separate ifs, and LetterStyle holds one value, so at
        // most one recasing applies.
        if (LetterStyle == ns::AXControl.AXLetterStyle.Upper)
        {
          result = result.ToUpper();
        }

        if (LetterStyle == ns::AXControl.AXLetterStyle.Lower)
        {
          result = result.ToLower();
        }

        if (LetterStyle == ns::AXControl.AXLetterStyle.FirstUpper)
        {
          result = result.ToFirstUpper();
        }
      }

      return result;
    }

    public enum LabelTypeEnum
    {
      Label,
      DataType,
      DataToString 
    }
  }
}
