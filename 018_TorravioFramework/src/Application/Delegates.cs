/*
 * Declares the handler signatures for appearance, context-menu, image and focused-object events,
 * each taking a sender and its own argument class.
 */
namespace Torravio.Framework.Application
{
    public delegate void CustomAppearanceEventHandler(object sender, CustomAppearanceEventArgs e);

    public delegate void CustomContextMenuHandler(object sender, CustomContextMenuEventArgs e);

    public delegate void CustomImageEventHandler(object sender, CustomImageEventArgs e);

    public delegate void FocusedObjectChangedHandler(object sender, FocusedObjectChangedEventArgs e);
}
