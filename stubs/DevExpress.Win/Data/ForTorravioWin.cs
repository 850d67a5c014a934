// Stand-in for DevExpress.Data (WinForms side), added for part 015 (Torravio.Win): only the members its callers use.
using System;
using System.Collections.Generic;

namespace DevExpress.Data
{
    /// <summary>A column (or a member of one) the expression editor offers: names, caption, type and sub-columns.</summary>
    public interface IDataColumnInfo
    {
        string Caption { get; }

        List<IDataColumnInfo> Columns { get; }

        DataControllerBase Controller { get; }

        string FieldName { get; }

        Type FieldType { get; }

        string Name { get; }

        string UnboundExpression { get; }
    }
}
