namespace Torravio.Mobile.Services
{
    /// <summary>
    /// The app's key/value settings on the device. Xamarin.Essentials' Preferences keeps them on
    /// the device; where Essentials' platform part is missing, the host registers another store.
    /// </summary>
    public interface IPreferencesService
    {
        string Get(string key, string defaultValue);
        void Set(string key, string value);
    }
}
