using System;

namespace Torravio.Framework
{
    /// <summary>
    /// Definice enum RightEnum, zkratka 'PR',80-1110-170.
    /// </summary>
    [Flags()]
    public enum RightEnum
    {
        Nothing = 0,
        Read = 1,
        Edit = 2,
        Create = 4,
        Delete = 8,
        All = 15
    }
}
