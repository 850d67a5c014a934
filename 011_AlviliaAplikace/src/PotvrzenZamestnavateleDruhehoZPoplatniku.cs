/*
 * Defines a task with a fixed caption that builds its own dedicated form through the
 * GetFormInternal override.
 */
namespace Alvilia.Aplikace
{
    public class PotvrzenZamestnavateleDruhehoZPoplatniku : Uloha
    {
        public PotvrzenZamestnavateleDruhehoZPoplatniku()
        {
            this.Caption = "Potvrzení zaměstnavatele druhého z poplatníků";
        }

        protected override object? GetFormInternal()
        {
            // A new form is created on every call and is handed this task instance.
            return new PotvrzenZamestnavateleDruhehoZPoplatnikuForm(this);
        }
    }
}
