/*
 * Base for lookup settings tied to a control. It holds the column layout, the sorting choice and
 * an optional parent object, and offers the virtual steps a lookup goes through. GetDataList
 * fetches candidates, GetLookedUpObject maps a chosen row to the stored object, and SetValue
 * writes it into bindable data. FastLookup and GetImage give null unless overridden.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Torravio.Framework
{
  public abstract class AXLookupInfoBase : AXBehaviourInfoBase
  {
    public struct ParentObjectStruct
    {
      public string AsMember;
      public IAXDataDescription OfObject;
    }

    public ParentObjectStruct? ParentObject = null;

    public enum LookupInfoSortingTypeEnum {Ascending, Descending, None};

    public virtual string Mask
    {
      get
      {
        // Without an IAXLookupInfoProvider control there is no mask.
        if (this.Control is Application.IAXLookupInfoProvider) {
          Torravio.Framework.Application.IAXLookupInfoProvider ctrl = (Torravio.Framework.Application.IAXLookupInfoProvider) this.Control;
          return ctrl.GetMask();
        }
        else
          return null;
      }
    }
      
    /// <summary>
    /// Static, so one value is shared by every lookup in the process.
    /// </summary>
    public static int TopReturnedFullTextRecords = 200;
        
    public struct LookupColumn
    {
      public string FieldName;
      public bool IsImage;
      public bool IsColor;
      public bool IsDescription;
      public bool IsGrouped;
      public bool IsDisplayMember;
      public bool IsSorted;
      public int VisibleIndex;
    }

    public LookupInfoSortingTypeEnum LookupInfoSortingType;

    public List<LookupColumn> Columns = new List<LookupColumn>();

    public AXLookupInfoBase(IAXInteractive forControl): base(forControl)
    {
    }

    public delegate void CustomListHandler(object sender, CustomListEventArgs e);

    public virtual IList GetDataList(object data = null, string filter = null, int topReturnedRecords = 50)
    {
      // Only a handler that sets Handled supplies the list. With no handler, or none that sets
      // Handled, the result is null.
      CustomListHandler handler = this.CustomGetDataList;
      
      if(handler != null){
        CustomListEventArgs args = new CustomListEventArgs(data, filter, topReturnedRecords);
        
        handler(this, args);

        if(args.Handled){
          return args.List;
        }
      }
      
      return null;
    }
    
    public event CustomListHandler CustomGetDataList;
    
    
    public virtual void SetValue(object data, string propertyName, object value)
    {
      // Data that is not an IAXBindableObject is left unchanged.
      if (data is IAXBindableObject) {
        ((IAXBindableObject) data).SetValue(propertyName, value);
      }
    }

    public virtual object GetLookedUpObject(object lookedUp)
    {
      return lookedUp;
    }
            
    public virtual object FastLookup(string text, AXMemberInfo mi)
    {
      return null;
    }
    
    public virtual string GetImage(IAXDataDescription value, bool forobject = false)
    {
      if(value != null){
        // Passes the description's DataType on to another GetImage overload; both of those
        // overloads return null in this base class.
        return GetImage(value.DataType);
      }
      else
        return null;
    }
    public virtual string GetImage(object key)
    {
      return null;
    }
    public virtual string GetImage(Type type)
    {
      return null;
    }
    
  }
}
