// Stand-in for the Android APIs (Mono.Android) that part 002 calls: plain C# with no device behind it.
// Device facts (manufacturer, API level) are what this machine is: no Android, until a host sets them.
// Only the members part 002 calls.
using System;
using System.Diagnostics;

namespace Java.Lang
{
    /// <summary>Base of the Java-bound classes.</summary>
    public class Object : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
    }
}

namespace Android.App
{
    public class Application : Android.Content.Context
    {
        /// <summary>The application's context; a host sets it when it starts.</summary>
        public static Android.Content.Context Context { get; set; } = new Android.Content.Context();
    }

    public class Activity : Android.Content.Context
    {
        public Android.Views.Window Window { get; } = new Android.Views.Window();
    }
}

namespace Android.OS
{
    /// <summary>Saved state handed to an activity; the host keeps none.</summary>
    public class Bundle : Java.Lang.Object
    {
    }

    public enum BuildVersionCodes
    {
        Base = 1,
        Lollipop = 21,
    }

    public static class Build
    {
        /// <summary>The device maker; empty here, where there is no device.</summary>
        public static string Manufacturer { get; set; } = "";

        public static class VERSION
        {
            /// <summary>The Android API level; 0 here, where there is no Android.</summary>
            public static BuildVersionCodes SdkInt { get; set; }
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }
    }
}

namespace Android.Views
{
    public class Window : Java.Lang.Object
    {
        public Android.Graphics.Color StatusBarColor { get; private set; }

        public void SetStatusBarColor(Android.Graphics.Color color)
        {
            StatusBarColor = color;
        }
    }
}

namespace Android.Media
{
    public enum Stream
    {
        Notification = 5,
    }

    public enum Tone
    {
        CdmaAlertCallGuard = 27,
        CdmaReorder = 38,
    }

    /// <summary>Plays tones; with no speaker here, each tone is written to the trace output.</summary>
    public class ToneGenerator : Java.Lang.Object
    {
        readonly Stream stream;
        readonly int volume;

        public ToneGenerator(Stream streamType, int volume)
        {
            stream = streamType;
            this.volume = volume;
        }

        public bool StartTone(Tone toneType, int durationMs)
        {
            Trace.WriteLine($"Tone {toneType} for {durationMs} ms on {stream} at volume {volume}");
            return true;
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>Fills the generated resource ids; there are no Android resources here, so nothing changes.</summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public static class ColorExtensions
    {
        /// <summary>The Android colour of a Forms colour (0..1 channels to 0..255).</summary>
        public static global::Android.Graphics.Color ToAndroid(this Xamarin.Forms.Color color)
        {
            return new global::Android.Graphics.Color((int)(color.R * 255), (int)(color.G * 255), (int)(color.B * 255), (int)(color.A * 255));
        }
    }
}
