// Stand-in for Xamarin.Forms.Platform.Android's Forms.Init: without Android, Forms gets its platform services
// from plain C# here (main thread = the caller's synchronization context or the caller itself, timers on the
// thread pool, text measured from its length), and the system resources Application asks for.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>Makes Forms usable: its platform services and the system resources, as the Android platform's Init does.</summary>
        public static void Init(Android.Content.Context activity, Android.OS.Bundle bundle)
        {
            if (IsInitialized) return;
            Android.App.Application.Context = activity ?? Android.App.Application.Context;
            Device.PlatformServices = new PlainPlatformServices(SynchronizationContext.Current);
            // The idiom is fixed to Phone here, whereas the Android Forms.Init picks Tablet or
            // Phone from the screen size.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, PlainSystemResources>();
            IsInitialized = true;
        }

        class PlainSystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class PlainTicker : Ticker
        {
            Timer timer;
            /// <summary>
            /// Ticks every 16 ms on thread-pool threads, not on the UI thread as the Android ticker
            /// does.
            /// </summary>
            protected override void EnableTimer() => timer = new Timer(_ => SendSignals(), null, 16, 16);
            protected override void DisableTimer() { timer?.Dispose(); timer = null; }
        }

        class PlainPlatformServices : IPlatformServices
        {
            readonly SynchronizationContext main;
            readonly int mainThread = Thread.CurrentThread.ManagedThreadId;

            public PlainPlatformServices(SynchronizationContext main)
            {
                this.main = main;
            }

            public bool IsInvokeRequired => Thread.CurrentThread.ManagedThreadId != mainThread;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Always Light in this stub; on Android it follows the system's night mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action)
            {
                // With no synchronization context the action runs at once on the calling thread,
                // whereas Android posts it to the main looper.
                if (main != null) main.Post(_ => action(), null);
                else action();
            }

            public Ticker CreateTicker() => new PlainTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                {
                    var sb = new StringBuilder();
                    foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(input))) sb.Append(b.ToString("x2"));
                    return sb.ToString();
                }
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 12;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Medium: return 16;
                    case NamedSize.Subtitle: return 18;
                    case NamedSize.Large: return 20;
                    case NamedSize.Title: return 22;
                    case NamedSize.Header: return 24;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                using (var client = new HttpClient())
                {
                    var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                    return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync().ConfigureAwait(false) : null;
                }
            }

            /// <summary>
            /// Throws in this stub, whereas Android returns the application's isolated store.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage here.");

            /// <summary>
            /// Only writes a trace line, whereas Android opens the URI through an activity.
            /// </summary>
            public void OpenUriAction(Uri uri) => System.Diagnostics.Trace.WriteLine("Open " + uri);

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ =>
                {
                    BeginInvokeOnMainThread(() => { if (!callback()) timer.Dispose(); });
                }, null, interval, interval);
            }

            public void QuitApplication() => System.Diagnostics.Trace.WriteLine("Quit asked.");

            /// <summary>Text views are as wide as their characters at their font size; other views ask for 40 x 40.</summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                string text = null;
                double fontSize = 14;
                if (view is Label label) { text = label.Text; fontSize = label.FontSize; }
                else if (view is Button button) { text = button.Text; fontSize = button.FontSize; }
                else if (view is Entry entry) { text = entry.Text ?? entry.Placeholder; fontSize = entry.FontSize; }
                if (fontSize <= 0) fontSize = 14;
                var size = text == null ? new Size(40, 40) : new Size(Math.Max(1, text.Length) * fontSize * 0.6, fontSize * 1.4);
                if (!double.IsInfinity(widthConstraint)) size.Width = Math.Min(size.Width, widthConstraint);
                return new SizeRequest(size);
            }
        }
    }
}
