/*
 * A marker attribute with no members; with no AttributeUsage declared, it can be applied to any
 * target.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;

namespace Torravio.Framework.Application
{    
    public class ParameterAttribute : Attribute
    {
    }
}
