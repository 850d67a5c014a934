// Stand-in for DevExpress XPO (not served here): DevExpress.Xpo.Helpers — the per-object store of
// member values that the project reads raw.
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo.Helpers
{
    public interface IXPCustomPropertyStore
    {
        object GetCustomPropertyValue(XPMemberInfo property);
        void SetCustomPropertyValue(XPMemberInfo property, object theValue);
    }
}
