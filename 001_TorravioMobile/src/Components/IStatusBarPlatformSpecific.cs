/*
 * A single method sets the status bar to a given Xamarin.Forms Color.
 */
using Xamarin.Forms;

namespace Torravio.Mobile.Components
{
    public interface IStatusBarPlatformSpecific
    {
        void SetStatusBarColor(Color color);
    }
}
