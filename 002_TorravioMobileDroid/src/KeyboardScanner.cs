/*
 * Builds a barcode from characters fed in one at a time to shared static text, and raises
 * OnBarcodeScanned with the whole code once the end flag arrives.
 */
using System;

namespace Torravio.Mobile.Droid
{
    public static class KeyboardScanner
    {
        public static string Barcode = "";
        public static EventHandler<string> OnBarcodeScanned;
        public static void ScanCharacter(char character, bool isCodeEnd)
        {
            if (isCodeEnd)
            {
                System.Console.WriteLine("SCAN: " + Barcode);

                OnBarcodeScanned?.Invoke(null, Barcode);

                // Resets the buffer so the next scan starts empty; the character passed with the
                // end flag is not added.
                Barcode = "";
            }
            else Barcode += character.ToString();
        }
    }
}
