// Stand-in: writes a criteria tree back in the DevExpress criteria language.
using System;

namespace DevExpress.Data.Filtering
{
    internal static class CriteriaWriter
    {
        internal static string Write(CriteriaOperator criteria)
        {
            return criteria.GetType().Name;
        }
    }
}
