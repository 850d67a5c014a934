// Stand-in for DevExpress.Utils.Animation (DevExpress isn't served): animation settings are accepted and
// nothing is animated.
namespace DevExpress.Utils.Animation
{
    public enum WaitingAnimatorType { Default, Bar, Line, Ring }
}
