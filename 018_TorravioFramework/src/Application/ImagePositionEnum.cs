namespace Torravio.Framework.Application
{
    /// <summary>
    /// Where an image sits; None is the default value.
    /// </summary>
    public enum ImagePositionEnum
    {
        None,Left,Center, Right
    }
}
