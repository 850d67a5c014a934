namespace Torravio.Framework.Application
{
    /// <summary>
    /// Where an image sits; None is the default value.
    /// </summary>
    public enum ImagePositionEnum
    {
        None,Left,Center, Right,
        // Beside the text (flags: the grid combines them).
        LeftToText = 4,
        RightFromText = 8
    }
}
