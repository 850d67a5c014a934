/*
 * Task whose form is a new FormVyplatniListky created on every request.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class VyplatniListky : Uloha
    {
        protected override object GetFormInternal()
        {
            return new FormVyplatniListky();
        }
    }
}
