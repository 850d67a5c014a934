/*
 * Event arguments through which handlers read Data and replace Criteria; the parameterless
 * constructor leaves both null.
 */
using DevExpress.Data.Filtering;
using System;

namespace Torravio.Framework
{
  public class CustomCriteriaEventArgs : EventArgs
  {
    public CriteriaOperator Criteria{get;set;}
    public CustomCriteriaEventArgs(CriteriaOperator op, object data = null)
    {
      this.Criteria = op;
      this.Data = data;
    }
    public CustomCriteriaEventArgs()
    {
    }
    public readonly object Data;

  }
}
