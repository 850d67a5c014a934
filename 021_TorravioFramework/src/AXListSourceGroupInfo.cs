/*
 * Group info whose Summary list is built up value by value through AddSummary.
 */
using System.Collections.Generic;
using DevExpress.Data;
using DevExpress.Xpo.Metadata;

namespace Torravio.Framework
{
    public class AXListSourceGroupInfo : ListSourceGroupInfo
    {
        public AXListSourceGroupInfo()
        {
        }

        private List<object> _Summary ;
        public void AddSummary(object value)
        {
            if (_Summary == null)
            {
                _Summary = new List<object>();
            }
            _Summary.Add(value);
        }

        /// <summary>
        /// Returns null until AddSummary has been called once, so callers must handle a null list.
        /// </summary>
        public override List<object> Summary
        {
            get
            {
                return _Summary;
            }
        }
    }
}
