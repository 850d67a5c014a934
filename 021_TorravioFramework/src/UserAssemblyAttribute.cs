/*
 * Assembly-level attribute that carries one company name string, set through its constructor or
 * the Company property.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System.Linq.Expressions;
using System.Reflection;

namespace Torravio.Framework;

[AttributeUsage(AttributeTargets.Assembly)]
public class UserAssemblyAttribute : Attribute
{
    public string Company { get; set; }

    public UserAssemblyAttribute(string company)
    {
        Company = company;
    }
}
