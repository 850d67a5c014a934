/*
 * Combinable access-right flags. All equals Read | Edit | Create | Delete.
 */
namespace Torravio.Framework
{
    using System;

    [Flags]
    public enum RightEnum
    {
        Nothing = 0x00,
        Read = 0x01,
        Edit = 0x02,
        Create = 0x04,
        Delete = 0x08,
        All = 0x0F
    }
}
