using System;
using System.Collections.Generic;

namespace Torravio.Framework.Application
{
    /// <summary>
    /// A control or column that looks its value up among related records (a lookup edit, a lookup column):
    /// its value and the forms opened to pick it, by data type.
    /// </summary>
    public interface IAXLookupControl : IAXLookupInfoProvider
    {
        object Value { get; set; }
        Dictionary<Type, AXForm> LookUps { get; }
        string LookupSerializationName { get; }
    }
}
