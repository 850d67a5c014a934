/*
 * Group info whose Summary is a list created empty in the constructor; with no setter, the same
 * list is returned every time.
 */
using System.Collections.Generic;
using DevExpress.Data;

namespace Torravio.Framework.Application
{
    class SimpleListSourceGroupInfo : ListSourceGroupInfo
    {
        List<object> summary;
        public override List<object> Summary
        {
            get { return summary; }
        }

        public SimpleListSourceGroupInfo() : base()
        {
            summary = new List<object>();
        }
    }
}
