/*
 * Rule base holding the AXSpace from its constructor; DataType, unless set, comes from the class's
 * AXProxyAttribute.
 */
using System;

namespace Torravio.Framework;

public class AXRuleBase : IAXRule
{
    private Type _DataType;

    public bool InstanceRule { get; set; } = false;
    public AXSpace DataSpace { get; set; }

    public AXRuleBase(AXSpace dataSpace)
    {
        DataSpace = dataSpace;
    }

    public Type DataType
    {
        get
        {
            // Without an attribute _DataType stays null, so the lookup repeats on each get.
            if (_DataType == null)
            {
                AXProxyAttribute attr = GetType().GetCustomAttribute<AXProxyAttribute>();
                if (attr != null)
                {
                    _DataType = attr.DataType;
                }
            }

            return _DataType;
        }
        set { _DataType = value; }
    }
    public string PropertyName;
}
