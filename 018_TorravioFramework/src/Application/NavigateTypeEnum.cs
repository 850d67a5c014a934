/*
 * Navigation directions; Prior is an alias sharing Previous's value.
 */
namespace Torravio.Framework.Application
{
    public enum NavigateTypeEnum { First, Previous, Next, Last, Prior = Previous }
}
