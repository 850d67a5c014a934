// Stand-in: reads the DevExpress criteria language into a criteria tree.
using System;

namespace DevExpress.Data.Filtering
{
    internal static class CriteriaParser
    {
        internal static CriteriaOperator Parse(string text, object[] parameters)
        {
            throw new NotImplementedException();
        }
    }
}
