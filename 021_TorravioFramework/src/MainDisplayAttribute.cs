/*
 * Declares marker attributes with no behaviour of their own. ListFilterMemberAttribute names one
 * member for a class and is inherited by subclasses. The other three carry no data and are only
 * checked for presence.
 */
using System;

namespace Torravio.Framework
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ListFilterMemberAttribute : Attribute
    {
            public ListFilterMemberAttribute(string memberName)
            {
                MemberName = memberName;
            }

            public string MemberName { get; }
    }
    public class MainDisplayAttribute : Attribute
    {
            public MainDisplayAttribute()
            {
            }
    }
    public class FastLookupAttribute : Attribute
    {
            public FastLookupAttribute()
            {
            }
    }
    public class FulltextIndexAttribute : Attribute
    {
            public FulltextIndexAttribute()
            {
            }
    }
}
