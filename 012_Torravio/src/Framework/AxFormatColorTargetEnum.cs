/*
 * Chooses whether a colour applies to the background, the foreground or both.
 */
namespace Torravio.Framework
{
    public enum AxFormatColorTargetEnum
    {
        Background,
        Foreground,
        Both
    }
}
