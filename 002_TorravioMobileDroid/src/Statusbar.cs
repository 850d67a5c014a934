/*
 * Sets the Android status bar to a Xamarin.Forms colour on the window of the activity that
 * CrossCurrentActivity tracks. Below API 21 (Android 5.0) the call does nothing.
 */
using Android.OS;
using Torravio.Mobile.Components;
using Xamarin.Forms.Platform.Android;
using AColor = Android.Graphics.Color;
using FColor = Xamarin.Forms.Color;
using CrossCurrentActivity = Plugin.CurrentActivity.CrossCurrentActivity;

namespace Torravio.Mobile.Droid
{
    public class Statusbar : IStatusBarPlatformSpecific
    {
        public Statusbar()
        {
        }

        public void SetStatusBarColor(FColor color)
        {
            // Change statusbar color (Android 5.0+ only)
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                // The colour is converted first because the window call takes an Android colour
                // rather than the Forms type.
                AColor colorStatus = color.ToAndroid();
                CrossCurrentActivity.Current.Activity.Window.SetStatusBarColor(colorStatus);
            }
        }
    }
}
