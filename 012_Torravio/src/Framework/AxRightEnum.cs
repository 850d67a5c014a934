namespace Torravio.Framework
{
    /// <summary>
    /// Definice enum AxRightEnum, zkratka 'PR',80-1110-170.
    /// </summary>
    public enum AxRightEnum
    {
        Nothing = 0,
        Read = 1,
        Edit = 2,
        Create = 4,
        Delete = 8,
        All = 15
    }
}
