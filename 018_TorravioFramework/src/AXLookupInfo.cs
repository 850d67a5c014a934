/*
 * Lookup settings for controls that pick objects. Search text, combo mode and the serialization
 * name are read live from the bound control, and fall back to null or false when the control lacks
 * the needed interface. Lookup types default to DataType alone. Criteria, data counting and
 * post-creation handling are virtual hooks with empty or null defaults for subclasses.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torravio.Framework
{
  public class AXLookupInfo : AXLookupInfoBase
  {

    public string SearchedText
    {
      get
      {
        if(this.Control is Application.IAXLookupInfoProvider){
          return ((Application.IAXLookupInfoProvider)this.Control).SearchedText;
        }
        return null;
      }
    }
    
    public bool ComboMode
    {
      get
      {
        if(this.Control is Application.IAXLookupInfoProvider){
          return ((Application.IAXLookupInfoProvider)this.Control).ComboMode;
        }
        return false;
      }
    }
       
    public AXLookupInfo(IAXInteractive forControl): base(forControl)
    {
    }
    
    IList<Type> _LookupInfoTypes = null;        

    public IList<Type> LookupInfoTypes
    {
      
      get
      {
        // While unset, a new one-element list is built on each read, so items added to it are not
        // kept.
        if(this._LookupInfoTypes == null){          
          return this.GetDefaultLookupTypes();
        }
        else
        {
          return this._LookupInfoTypes;
        }

      }
      set
      {
        this._LookupInfoTypes = value;
      }
    }
    
    protected virtual IList<Type> GetDefaultLookupTypes()
    {
      return new List<Type>{this.DataType};
    }

    public CriteriaOperator Criteria;
    
    public virtual CriteriaOperator GetCriteria()
    {
      return null;
    }
    
    public virtual void GetDataCountAsync(string filter, int numberOfAlreadyFoundRecords, AsyncLoadObjectsCallback callback)
    {

    }
                
    public virtual void AfterDataCreated(object data, object original)
    {

    }
    
    public string LookupSerializationName
    {
      get
      {
        if(Control is Application.IAXLookupControl ctrl){
          return ctrl.LookupSerializationName;
        }
        return null;
      }
    }
    
    protected virtual void OnCustomCriteria(CustomCriteriaEventArgs e)
    {
      // Copying the handler first keeps the null check and the call on the same delegate, even if
      // subscribers change in between.
      CustomCriteriaHandler handler = this.CustomCriteria;
      if(handler != null){
        handler(this, e);
      }
    }
         
    public event CustomCriteriaHandler CustomCriteria;
        
    public virtual string DisplayName
    {
      get
      {        
        if(Columns != null){
          
          // If no column is marked as display member, FirstOrDefault yields a default column whose
          // FieldName is null.
          var col = Columns.FirstOrDefault(x => x.IsDisplayMember);
          
          return col.FieldName;
        }
        
        return null;
      }
    }
    
  }
}
