// Stand-in for DevExpress.Data.Filtering.Exceptions: the error Parse gives for text it cannot read.
using System;

namespace DevExpress.Data.Filtering.Exceptions
{
    public class CriteriaParserException : Exception
    {
        public CriteriaParserException(string message) : base(message) { }
    }
}
