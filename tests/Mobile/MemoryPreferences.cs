using System.Collections.Generic;
using Torravio.Mobile.Services;

namespace Torravio.Tests.Mobile
{
    /// <summary>The app's settings kept in memory, in place of the device's preferences.</summary>
    class MemoryPreferences : IPreferencesService
    {
        public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        public string Get(string key, string defaultValue) => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public void Set(string key, string value) => Values[key] = value;
    }
}
