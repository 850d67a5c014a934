// Stand-in for DevExpress.Utils.DefaultBoolean of DevExpress.XamarinForms.Core: only the members the project calls.
namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        True,
        False,
        Default
    }
}
