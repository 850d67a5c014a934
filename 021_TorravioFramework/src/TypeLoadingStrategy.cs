/*
 * Records, for each property of one persistent type, a MemberLoadingStrategy whose loading
 * distance is set through SetLoadingDistance.
 */
using DevExpress.Xpo.Metadata;

namespace Torravio.Framework;

public class TypeLoadingStrategy
{
    public Type Type { get; set; }

    public XPDictionary Session { get; set; } = null;

    Dictionary<string, MemberLoadingStrategy> Members = new Dictionary<string, MemberLoadingStrategy>();

    public TypeLoadingStrategy(XPDictionary session, Type type)
    {
        Type = type;
        Session = session;
    }

    /// <summary>
    /// Info is looked up from the XPDictionary on each read and is not cached.
    /// </summary>
    public XPClassInfo Info => Session.GetClassInfo(Type);

    /// <summary>
    /// An entry is created on first use only if the class info has that member, and unknown names
    /// are ignored. Distance and force are passed on every call, to new and existing entries alike.
    /// </summary>
    internal void AddMember(string propertyName, int loadingDistance, bool force = false)
    {
        if (!Members.TryGetValue(propertyName, out var member))
        {
            var mem = Info.FindMember(propertyName);
            if (mem is not null)
            {
                member = new MemberLoadingStrategy(mem);
                Members.Add(propertyName, member);
            }
            else
            {
                member = null;
            }
        }
        member?.SetLoadingDistance(loadingDistance, force);
    }

    internal MemberLoadingStrategy GetMember(string propertyName) => Members.TryGetValue(propertyName, out var result) ? result : null;

}
