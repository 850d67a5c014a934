/*
 * Declares a task bound to the WinFormUzaverkaZasobOld form through its generic base class, and
 * sets its Name to the class name.
 */
using Alvilia.Aplikace;

namespace Alvilia.Win.Sklady {
    public class UlohaUzaverkaZasobOld : UlohaProWinFormKlasik<WinFormUzaverkaZasobOld> {

        public UlohaUzaverkaZasobOld() {
            Name = "UlohaUzaverkaZasobOld";
        }
    }
}
