using Torravio.Mobile.Services;
using Xamarin.Essentials;

namespace Torravio.Mobile.Droid
{
    /// <summary>
    /// The app's settings kept in the device's preferences.
    /// </summary>
    public class PreferencesService : IPreferencesService
    {
        public string Get(string key, string defaultValue) => Preferences.Get(key, defaultValue);

        public void Set(string key, string value) => Preferences.Set(key, value);
    }
}
