
/*
 * Uloha subclass that supplies FormSestavaVykazyPrace as its form.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy;

public class SestavaVykazyPrace : Uloha
{
    protected override object GetFormInternal()
    {
        // Each call builds a new, uncached form.
        return new FormSestavaVykazyPrace();
    }
}
