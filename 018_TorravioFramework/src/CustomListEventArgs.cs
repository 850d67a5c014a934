/*
 * Arguments for CustomGetDataList. A handler reads Data, Filter and the row limit, puts its result
 * in List and sets Handled; if Handled is not set, the list is ignored.
 */
using System;
using System.Collections;

namespace Torravio.Framework
{
  public class CustomListEventArgs : EventArgs
  {
    public IList List {get;set;}
    
    public readonly object Data;    
    
    public bool Handled = false;
    
    public string Filter = null;
    
    public int TopReturnedRowsCount = 0;
    
    public CustomListEventArgs(object data, string filter, int topReturns)
    {
      Data = data;
      
      Filter = filter;
      
      TopReturnedRowsCount = topReturns;
    }
  }
}
