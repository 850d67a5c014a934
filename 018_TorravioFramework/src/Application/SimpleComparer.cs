/*
 * Orders objects by a sequence of server-mode sort descriptors, evaluating each sort expression
 * against the properties of the given object type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.Data.Filtering.Helpers;
using System.ComponentModel;
using DevExpress.Xpo;
using DevExpress.Data;

namespace Torravio.Framework.Application
{
    class SimpleComparer : IComparer
    {
        ICollection<ServerModeOrderDescriptor> sortInfo;
        Type objectType;
        public SimpleComparer(ICollection<ServerModeOrderDescriptor> sortInfo, Type objectType)
        {
            this.sortInfo = sortInfo;
            this.objectType = objectType;
        }
        #region IComparer Members
        /// <summary>
        /// Keys are compared in order, and the first unequal key decides, negated when descending.
        /// With Name ascending and Age descending, equal names and ages 30 and 40 give -1, which is
        /// negated to 1. Equal keys, or no descriptors at all, give 0. A new evaluator is built for
        /// each key on every call.
        /// </summary>
        public int Compare(object x, object y)
        {
            foreach (ServerModeOrderDescriptor sortInfoItem in sortInfo)
            {
                ExpressionEvaluator ev = new ExpressionEvaluator(TypeDescriptor.GetProperties(objectType), sortInfoItem.SortExpression);
                object propValue1 = ev.Evaluate(x);
                object propValue2 = ev.Evaluate(y);
                int result = Comparer.Default.Compare(propValue1, propValue2);
                if (result != 0)
                    return sortInfoItem.IsDesc ? -result : result;
            }
            return 0;
        }
        #endregion
    }
}
