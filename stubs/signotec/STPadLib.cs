// Stand-in for signotec.STPadLibNet (the signature pad driver isn't served, and no pad is attached here):
// the library finds no device, so DeviceGetCount answers 0 and every call that needs an open pad throws
// STPadException, as the driver does without a device.
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace signotec.STPadLibNet
{
    public class STPadException : Exception
    {
        public STPadException(string message) : base(message) { }
    }

    [Flags]
    public enum SignatureImageFlag
    {
        None = 0,
        DataUrlEmbedInfo = 1,
        DataUrlEmbedTimestamp = 2
    }

    public enum TextAlignment
    {
        Left,
        CenterCenteredVertically
    }

    public class DeviceCapabilities
    {
        public bool HasDisplay { get; internal set; }
    }

    public class SensorHotSpotEventArgs : EventArgs
    {
        public SensorHotSpotEventArgs(int hotSpotId) { this.hotSpotId = hotSpotId; }

        public readonly int hotSpotId;
    }

    public class STPadLib
    {
        private const string NoDevice = "No signature pad is connected.";

        /// <summary>
        /// The real library raises this when a hot spot on the pad is touched; in this stub it is
        /// never raised.
        /// </summary>
        public event EventHandler<SensorHotSpotEventArgs> SensorHotSpotPressed;

        /// <summary>The number of pads attached: none here.</summary>
        public int DeviceGetCount() => 0;

        /// <summary>
        /// The real call opens the pad at this index. Here it throws for any index, just as the
        /// calls below do, while DeviceClose does nothing.
        /// </summary>
        public void DeviceOpen(int index) => throw new STPadException(NoDevice);

        public void DeviceClose(int index) { }

        public DeviceCapabilities DeviceGetCapabilities(int index) => throw new STPadException(NoDevice);

        public int DisplayWidth => throw new STPadException(NoDevice);

        public int DisplayHeight => throw new STPadException(NoDevice);

        public void DisplayErase() => throw new STPadException(NoDevice);

        public void DisplaySetTextInRect(int x, int y, int width, int height, TextAlignment alignment, string text) => throw new STPadException(NoDevice);

        public void SensorClearHotSpots() => throw new STPadException(NoDevice);

        public void SensorSetSignRect(int x, int y, int width, int height) => throw new STPadException(NoDevice);

        public int SensorAddHotSpot(int x, int y, int width, int height) => throw new STPadException(NoDevice);

        public void SignatureStart() => throw new STPadException(NoDevice);

        public void SignatureCancel() => throw new STPadException(NoDevice);

        public void SignatureConfirm() => throw new STPadException(NoDevice);

        public void SignatureSaveAsFileEx(string path, int resolution, int width, int height, ImageFormat format, int penWidth, Color penColor, SignatureImageFlag flags) =>
            throw new STPadException(NoDevice);
    }
}
