// Host example: what the Android MainActivity does for the app, without Android.
using System;
using System.Collections.Generic;
using System.IO;
using Torravio.Mobile.Components;
using Torravio.Mobile.Droid;
using Torravio.Mobile.Services;
using Xamarin.Forms;

namespace Torravio.Mobile.Host
{
    static class Program
    {
        /// <summary>The app's settings in a file beside the program (Essentials' Preferences has no platform part here).</summary>
        class FilePreferences : IPreferencesService
        {
            /// <summary>
            /// Settings are kept in preferences.txt in the program's base directory, so every run
            /// from the same folder sees the same values.
            /// </summary>
            readonly string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "preferences.txt");
            readonly Dictionary<string, string> values = new Dictionary<string, string>();

            public FilePreferences()
            {
                if (File.Exists(path))
                    foreach (var line in File.ReadAllLines(path))
                    {
                        // Each line is split at its first '=', so a value may itself contain '=':
                        // "url=a=b" gives key "url" and value "a=b". A line with no '=', or one
                        // starting with '=' (an empty key), is skipped, and a later line with the
                        // same key replaces the earlier one.
                        var i = line.IndexOf('=');
                        if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
                    }
            }

            public string Get(string key, string defaultValue) => values.TryGetValue(key, out var v) ? v : defaultValue;

            public void Set(string key, string value)
            {
                // Each Set rewrites the whole file from the dictionary, so the file always holds
                // every key set so far, not only the changed one.
                values[key] = value;
                var lines = new List<string>();
                foreach (var kv in values) lines.Add(kv.Key + "=" + kv.Value);
                File.WriteAllLines(path, lines);
            }
        }

        /// <summary>This machine's network instead of the device's (Essentials' Connectivity has no platform part here).</summary>
        class HostConnectivity : IConnectivityService
        {
            public HostConnectivity()
            {
                // The network's availability event is forwarded as ConnectivityChanged, with the
                // NetworkAvailabilityEventArgs passed on as the event's arguments.
                System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged += (s, e) => ConnectivityChanged?.Invoke(this, e);
            }

            /// <summary>
            /// GetIsNetworkAvailable is true when any network interface is up, so this reports a
            /// connection to some network, not a proven route to the internet.
            /// </summary>
            public bool HasInternet => System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();

            public event EventHandler ConnectivityChanged;
        }

        [STAThread]
        static void Main()
        {
            Forms.Init(null, null);
            // The two host services are registered as ready-made single instances, while the three
            // Register calls leave DependencyService to create the Droid classes itself when they
            // are first requested.
            DependencyService.RegisterSingleton<IPreferencesService>(new FilePreferences());
            DependencyService.RegisterSingleton<IConnectivityService>(new HostConnectivity());
            DependencyService.Register<IStatusBarPlatformSpecific, Statusbar>();
            DependencyService.Register<IBeeping, BeepingService>();
            DependencyService.Register<IBarcodeReaderService, BarcodeReaderService>();

            // The registrations come first so that they are already in place by the time the app
            // is built.
            var app = new App();
            // If MainPage is a NavigationPage, the page on top of its stack is reported; otherwise
            // MainPage itself is.
            var page = (app.MainPage as NavigationPage)?.CurrentPage ?? app.MainPage;
            Console.WriteLine("App started, showing " + page.GetType().FullName);
        }
    }
}
