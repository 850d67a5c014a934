/*
 * A grid column that lets the user pick objects of the class in LookupClassinfo and writes the
 * choice into the focused row's FieldName. Lookup behaviour and context menus come from
 * AXBehaviour, and criteria come from Criteria, which CustomCriteria handlers may replace. A pick
 * arrives through SetLookedUpValue: it fills the current row, inserts extra rows for a
 * multi-selection, and raises ValueLookedUp. Validate pushes Value back into the focused data
 * object so validation runs.
 */
namespace Torravio.Framework.Application
{
  using DevExpress.Data.Filtering;
  using DevExpress.Xpo;
  using DevExpress.Xpo.Metadata;
  using ns = Torravio.Framework.Application;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;

  public class AXLookupColumn : ns.AXColumnBase, ns.IAXLookupControl, ns.IAXLookupInfoProvider, ns.IAXDataTypeProvider, Torravio.Framework.IAXInteractive, ns.IAXDataProvider, ns.IAXFocusedDataProvider
  {
    private object _Value;

    public string FilterText { get; set; }
    public bool ComboMode { get; set; }


    public AXLookupColumn(AXForm form, string name = null) : base(form, name)
    {
    }

    /// <summary>
    /// Reports the lookup class's type when LookupClassinfo is set, otherwise the base column's
    /// type.
    /// </summary>
    public override Type DataType
    {
      get
      {
        if (LookupClassinfo != null)
        {
          return LookupClassinfo.ClassType;
        }
        return base.DataType;
      }
    }

    /// <summary>
    /// text used in lookup edit windows as filter
    /// </summary>
    public string SearchedText { get; set; }

    /// <summary>
    /// A plain field with no change notification, unlike the bindable properties; Validate copies
    /// it into the focused row.
    /// </summary>
    public object Value
    {
      get
      {
        return _Value;
      }
      set
      {
        _Value = value;
      }
    }


    /// <summary>
    /// CSV formatted columns of the grids in windows
    /// </summary>
    [AXBindable]
    public string Columns
    {
      get
      {
        return GetMemberValue<string>(nameof(Columns), ref _Columns);
      }
      set
      {
        SetMemberValue<string>(nameof(Columns), value, ref _Columns);
      }
    }
    private string _ImageFieldName;

    [AXBindable(new string[] { nameof(ImageFieldName) })]
    [AXSerializable]
    public string ImageFieldName
    {
      get
      {
        return GetMemberValue<string>(nameof(ImageFieldName), ref _ImageFieldName);
      }
      set
      {
        SetMemberValue<string>(nameof(ImageFieldName), value, ref _ImageFieldName);
      }
    }
    private string _LookupSerializationName;
    private bool _IncludeDataType;
    private string _Columns;

    [ClassInfoNastavitelnaProperty]
    [System.ComponentModel.TypeConverter("DevExpress.Xpo.Design.ObjectClassInfoTypeConverter, DevExpress.Xpo.v26.1.Design")]
    public XPClassInfo LookupClassinfo
    {
      get
      {
        return GetMemberValue<XPClassInfo>(nameof(LookupClassinfo), ref _LookupClassinfo);
      }
      set
      {
        SetMemberValue<XPClassInfo>(nameof(LookupClassinfo), value, ref _LookupClassinfo);
      }
    }


    /// <summary>
    /// fast is passed straight to AXBehaviour.GetLookupInfo.
    /// </summary>
    public AXLookupInfoBase GetLookupInfo(bool fast = false)
    {
      return AXBehaviour.GetLookupInfo(this, fast);
    }




    [AXBindable(new[] {
    nameof(IncludeDataType)
    })]
    [AXSerializable]
    public bool IncludeDataType
    {
      get
      {
        return GetMemberValue<bool>(nameof(IncludeDataType), ref _IncludeDataType);
      }
      set
      {
        SetMemberValue<bool>(nameof(IncludeDataType), value, ref _IncludeDataType);
      }
    }

    private CriteriaOperator _Criteria;

    [CriteriaNastavitelnaProperty]
    public CriteriaOperator Criteria
    {
      get
      {
        return GetMemberValue<CriteriaOperator>(nameof(Criteria), ref _Criteria);
      }
      set
      {
        SetMemberValue<CriteriaOperator>(nameof(Criteria), value, ref _Criteria);
      }
    }

    /// <summary>
    /// Works on a clone of Criteria, so handlers that modify the operator leave the stored one
    /// intact. A handler may also replace it entirely, including with null.
    /// </summary>
    public CriteriaOperator GetCriteria()
    {
      var crit = CriteriaOperator.Clone(Criteria);
      if (CustomCriteria != null)
      {
        var args = new CustomCriteriaEventArgs() { Criteria = crit };
        CustomCriteria(this, args);
        crit = args.Criteria;
      }
      return crit;
    }

    public event CustomCriteriaHandler CustomCriteria;

    /// <summary>
    /// Always returns a menu, which is empty when AXBehaviour supplies no info.
    /// </summary>
    public AXMenu GetContextMenu()
    {
      var result = new AXMenu(Form);
      var info = AXBehaviour.GetContextMenuInfo(this);
      if (info != null)
      {
        info.SetMenu(result);
      }

      return result;
    }

    /// <summary>
    /// True only when AXBehaviour supplies context-menu info that reports a detail.
    /// </summary>
    public bool HasDetail
    {
      get
      {
        var menu = new AXMenu(Form);
        var info = AXBehaviour.GetContextMenuInfo(this);
        return info == null ? false : info.HasDetail;
      }
    }

    public AXSpace DataSpace => Form.DataSpace;


    /// <summary>
    /// Returns the first serialization, in enumeration order, whose name starts with nameToLookFor,
    /// or null when none does.
    /// </summary>
    public IAXSerialization GetHledacekSerialization(IEnumerable<IAXSerialization> serializations, string nameToLookFor = "Hledáček")
    {
      foreach (var item in serializations)
      {
        if (item.Name.StartsWith(nameToLookFor))
        {
          return item;
        }
      }
      return null;
    }

    private AXLookupInfoBase.LookupInfoSortingTypeEnum _SortOrder;

    [AXBindable(new string[] { nameof(SortOrder) })]
    [AXEnumSerializable]
    public AXLookupInfoBase.LookupInfoSortingTypeEnum SortOrder
    {
      get
      {
        return GetMemberValue<AXLookupInfoBase.LookupInfoSortingTypeEnum>(nameof(SortOrder), ref _SortOrder);
      }
      set
      {
        SetMemberValue<AXLookupInfoBase.LookupInfoSortingTypeEnum>(nameof(SortOrder), value, ref _SortOrder);
      }
    }

    private int _TopFoundResults;
    private int _SearchingDelay;
    /// <summary>
    /// Defaults to true, so BufferedSearching is on unless it is set otherwise.
    /// </summary>
    private bool _BufferdSearching = true;
    private XPClassInfo _LookupClassinfo;

    [AXBindable(new string[] { nameof(SearchingDelay) })]
    [AXSerializable]
    public int SearchingDelay
    {
      get
      {
        return GetMemberValue<int>(nameof(SearchingDelay), ref _SearchingDelay);
      }
      set
      {
        SetMemberValue<int>(nameof(SearchingDelay), value, ref _SearchingDelay);
      }
    }

    [AXBindable(new string[] { nameof(TopFoundResults) })]
    [AXSerializable]
    public int TopFoundResults
    {
      get
      {
        return GetMemberValue<int>(nameof(TopFoundResults), ref _TopFoundResults);
      }
      set
      {
        SetMemberValue<int>(nameof(TopFoundResults), value, ref _TopFoundResults);
      }
    }

    [AXBindable(new string[] { nameof(BufferedSearching) })]
    [AXSerializable]
    public bool BufferedSearching
    {
      get
      {
        return GetMemberValue<bool>(nameof(BufferedSearching), ref _BufferdSearching);
      }
      set
      {
        SetMemberValue<bool>(nameof(BufferedSearching), value, ref _BufferdSearching);
      }
    }

    [AXBindable]
    [AXSerializable]
    public string LookupSerializationName
    {
      get
      {
        return GetMemberValue(nameof(LookupSerializationName), ref _LookupSerializationName);
      }
      set
      {
        SetMemberValue<string>(nameof(LookupSerializationName), value, ref _LookupSerializationName);
      }
    }

    /// <summary>
    /// An enumerable value is treated as a multi-selection. The first item goes into the current
    /// row through SetLookedUpValueOriginal. Each later IAXDataDescription gets a new row with its
    /// data object set, and AfterDataCreated runs for that row. Example: picking A, B and C fills
    /// the current row with A and adds rows for B and C. Items after the first that are not
    /// descriptions are skipped.
    /// </summary>
    public void SetLookedUpValue(object value)
    {
      if (value is System.Collections.IEnumerable)
      {
        // Captured before any row is inserted, so every AfterDataCreated call receives the
        // originally focused row.
        IAXDataDescription first = View?.FocusedDataObject;

        bool bFirst = true;
        foreach (var val in (System.Collections.IEnumerable)value)
        {
          if (bFirst) // první přiřadit
          {
            SetLookedUpValueOriginal(val);
            bFirst = false;
          }
          else if (val is IAXDataDescription)
          {
            //create new record for each other selected object
            var insertedRow = View.InsertRow();
            if (insertedRow is IAXObject ix)
            {
              ix.SetValue(FieldName, ((IAXDataDescription)val).GetDataObject(DataSpace));
              (GetLookupInfo() as AXLookupInfo)?.AfterDataCreated(insertedRow, first);
            }
          }
        }

      }
      else
      {
        SetLookedUpValueOriginal(value);
      }
    }

    /// <summary>
    /// If the new description has the same key (compared as int) as the object already in the
    /// focused row, that object is reloaded and its property change raised again instead of being
    /// looked up. Otherwise the lookup info resolves the value. Either way, ValueLookedUp receives
    /// the resulting object.
    /// </summary>
    public void SetLookedUpValueOriginal(object value)
    {
      bool filled = false;
      if (value is IAXDataDescription)
      {
        var newKey = ((IAXDataDescription)value).Key;
        if (View.FocusedDataObject is AXDataObject fdo)
        {
          if (fdo.GetValue(FieldName) is IAXObject currentLookedUpObj)
          {
            if ((int)currentLookedUpObj.Key == (int)newKey)
            {
              currentLookedUpObj.ReloadEx();
              fdo.TriggerPropertyChanged(FieldName);
              value = currentLookedUpObj;
              filled = true;
            }
  
          }
        }
      }
      if (!filled)
      {
        value = GetLookupInfo().GetLookedUpObject(value);
      }

      if (ValueLookedUp != null)
      {
        ValueLookedUp(this, new FocusedObjectChangedEventArgs(value));
      }
    }


    public event FocusedObjectChangedHandler ValueLookedUp;


    public IAXDataDescription FocusedDataObject => Data as IAXDataDescription;

    Dictionary<Type, AXForm> _LookUps = new Dictionary<Type, AXForm>();

    public Dictionary<Type, AXForm> LookUps => _LookUps;


    /// <summary>
    /// Makes the focused row validate against the current Value. If the row already holds that same
    /// instance, only a property-changed notification is raised; otherwise Value is written through
    /// SetMemberValue.
    /// </summary>
    public void Validate()
    {
      if (View != null && View.FocusedDataObject is AXDataObject)
      {
        var fdo = (AXDataObject)View.FocusedDataObject;
        // update dataobject if needed to raise proper validation errors
        if (fdo.GetMemberValue(FieldName) == Value)
        {
          fdo.TriggerPropertyChanged(FieldName);
        }
        else
        {
          fdo.SetMemberValue(FieldName, Value);
        }
      }
    }
  }
}
