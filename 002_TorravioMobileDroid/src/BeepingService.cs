/*
 * Plays a notification-stream tone whose length grows with a count; warnings get a harsher tone,
 * and one shared static generator plays every beep.
 */
using Torravio.Mobile;
using Android.Media;

namespace Torravio.Mobile.Droid
{
    public class BeepingService : IBeeping
    {
        static ToneGenerator toneGen1 = new ToneGenerator(Stream.Notification, 100);
        public void Beep(int number, bool warning)
        {
            try
            {
                Tone dtmfTone = warning ? Tone.CdmaReorder : Tone.CdmaAlertCallGuard;
                // Milliseconds per count: for example, number 3 gives 3 × 500 = 1500 ms with a
                // warning and 750 ms without.
                var dormatno = warning ? 500 : 250;

                toneGen1.StartTone(dtmfTone, number * dormatno);
            }
            catch
            {
            }
        }
    }
}
