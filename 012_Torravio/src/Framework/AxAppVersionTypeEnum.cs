/*
 * Kinds of application a version record belongs to, with fixed values 0 to 4.
 */
namespace Torravio.Framework
{
    public enum AxAppVersionTypeEnum
    {
        Windows = 0,
        Web = 1,
        Mobile = 2,
        Database = 3,
        Server = 4
    }
}
