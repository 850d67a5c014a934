

/*
 * Defines a task whose form is a new FormSestavaPorovnaniDPH, built with a null argument.
 */
namespace Alvilia.Aplikace.Ulohy
{

    public class SestavaPorovnaniDPH : Uloha
    {
        public SestavaPorovnaniDPH()
        {
            Caption = "Porovnání evidence DPH";
        }

        protected override object GetFormInternal()
        {
            return new FormSestavaPorovnaniDPH(null);
        }
    }
}
