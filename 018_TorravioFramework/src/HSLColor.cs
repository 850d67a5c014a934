using System.Drawing;

namespace Torravio.Framework
{
    /// <summary>
    /// A colour as hue, saturation and luminosity on the 0–240 scale of the Windows colour dialog.
    /// </summary>
    public class HSLColor
    {
        private const double Scale = 240.0;

        public HSLColor(Color color)
        {
            Hue = color.GetHue() / 360.0 * Scale;
            Saturation = color.GetSaturation() * Scale;
            Luminosity = color.GetBrightness() * Scale;
        }

        public double Hue { get; set; }

        public double Saturation { get; set; }

        public double Luminosity { get; set; }
    }
}
