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
        None = Nothing,
        Read = 1,
        View = Read,
        Edit = 2,
        Write = Edit,
        Protected = Edit,
        Create = 4,
        New = Create,
        Delete = 8,
        All = 15
    }
}
