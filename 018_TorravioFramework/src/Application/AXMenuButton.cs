using System.Drawing.Design;

namespace Torravio.Framework.Application
{
    /// <summary>
    /// Definuje chování tlačítka v nabídce. Jednoduché tlačítko (nemusí být duhu radio tlačítko). Název tlačítka, ikonu lze definovat stejně
    /// jako u ostatních prvků v aplikaci. Event "Click" je definován již v rámci AXLink bázové třídy.
    /// </summary>

    public class AXMenuButton : AXMenuItem
    {
        /// <summary>
        /// Menu button; Checked is a bindable toggle state.
        /// </summary>
        public AXMenuButton(AXForm form, string name = null) : base(form, name)
        {
        }

        bool _Checked;

        [AXBindable("Checked")]
        public bool Checked
        {
            get
            {
                return GetMemberValue(nameof(Checked), ref _Checked);
            }
            set
            {
                SetMemberValue(nameof(Checked), value, ref _Checked);
            }
        }
    }
}
