/*
 * Defines a task with a fixed name and caption that creates its own form.
 */
namespace Alvilia.Aplikace.Společné
{
    public class NastenkaDochazky : Uloha
    {
        public NastenkaDochazky()
        {
            base.Name = "NastenkaDochazky";
            base.Caption = "Docházka";
        }

        protected override object GetFormInternal()
        {
            // Each call builds a new form tied to this task.
            return new NastenkaDochazkyForm(this);
        }
    }
}
