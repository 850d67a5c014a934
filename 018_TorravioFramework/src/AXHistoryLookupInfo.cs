/*
 * Offers a field's earlier stored values as lookup choices. The constructor takes the field name
 * and metadata from a data-provider control. GetDataList then builds an XPO view over DataType
 * that lists that field's values matching the typed filter, narrowed by Criteria.
 * GetLookedUpObject turns a picked view row back into the bare value.
 */
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo;
using System.Collections;

namespace Torravio.Framework
{
  public class AXHistoryLookupInfo: AXLookupInfoBase
  {
    public string PropertyName { get; set; }

    public CriteriaOperator Criteria;

    public AXHistoryLookupInfo(IAXInteractive forControl): base(forControl)
    {
      if (forControl is Application.IAXDataProvider) {
        Application.IAXDataProvider ctrl = (Application.IAXDataProvider) forControl;
        
        // Without metadata, PropertyName and _Metadata are left unset.
        if(ctrl.DataSourceMetadata != null){
          PropertyName = ((Application.IAXDataProvider) forControl).FieldName;          
          
          _Metadata = ctrl.DataSourceMetadata;
        }
          
      }
    }
    
    public virtual CriteriaOperator GetCriteria(object data = null)
    {
      // Starts with no criteria, so without a CustomCriteria handler the result is null.
      CustomCriteriaEventArgs args = new CustomCriteriaEventArgs(null, data);
      
      this.OnCustomCriteria(args);
      
      return args.Criteria;
    }    
    
    protected virtual void OnCustomCriteria(CustomCriteriaEventArgs e)
    {
      CustomCriteriaHandler handler = this.CustomCriteria;
      if(handler != null){
        handler(this, e);
      }
    }
         
    public event CustomCriteriaHandler CustomCriteria;     

    public override IList GetDataList(object data = null, string filter = null, int topReturnedRecords = 50)
    {      
      if (this.DataType != null) {
        
        int retrecs = topReturnedRecords;
        
        XPView view = new XPView((Session) DataSpace, this.DataType); 
        
        if (retrecs > 0)
          view.TopReturnedRecords = retrecs;
        
        Columns.Clear();
        
        // The view is grouped by the field and sorted ascending, so each distinct value appears
        // once, in order.
        view.AddProperty("ThisString", PropertyName, true, true, DevExpress.Xpo.SortDirection.Ascending);         

        // A null filter gives the pattern "%%", which matches any value; a filter of "ab" gives
        // "%ab%".
        view.Criteria = CriteriaOperator.Parse($"{PropertyName} like ?", $"%{filter}%") & Criteria;
        
        return view;
      }
      return null;
    }

    public override object GetLookedUpObject(object lookedUp)
    {
      if (lookedUp is ViewRecord) {
        return ((ViewRecord) lookedUp)[0];
      }
      else
        return lookedUp;
    }
    

  }
}
