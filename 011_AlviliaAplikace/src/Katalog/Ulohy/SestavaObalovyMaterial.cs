/*
 * Gives this Uloha a fixed Caption in its constructor, and GetFormInternal creates a new
 * FormSSestavaObalovyMaterial instance for each call.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaObalovyMaterial : Uloha
    {
        public SestavaObalovyMaterial()
            : base()
        {
            this.Caption = "Pohyb obalového materiálu";
        }

        protected override object GetFormInternal()
        {
            return new FormSSestavaObalovyMaterial();
        }
    }
}
