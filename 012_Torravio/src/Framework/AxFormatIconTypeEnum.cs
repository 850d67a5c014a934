/*
 * Four icon kinds, from Success to Error, numbered 0 to 3 in declaration order.
 */
namespace Torravio.Framework
{
    public enum AxFormatIconTypeEnum
    {
        Success,
        Info,
        Warning,
        Error,
    }
}
