/*
 * Provides a control that carries a submenu captioned "Akce". Init builds the menu, assigns it to
 * Menu and registers TlacitkoMenuAkce as an item type on it. The static constructor registers the
 * control type with DataFieldsColl once per type.
 */
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace.Forms
{
    /// <summary>
    /// Prvek který obsahuje akci s daty.
    /// </summary>
    public class AXMenuControl : AXControl
    {
        private AXMenu _Menu;

        public AXMenuControl(AXForm form, string name = null) : base(form, name)
        { }

        #region Staticke metody
        static AXMenuControl()
        {
            DataFieldsColl.RegisterAXControl(typeof (AXMenuControl));
        }
        #endregion

        protected override void Init()
        {
            base.Init();
            AXMenu akce = new AXMenu(Form, "Podmenu", true);
            akce.Caption = "Akce";
            Menu = akce;
            // This runs after the assignment, so the registration applies to the menu created just
            // above.
            Menu.Items.RegisterComponentType(typeof (TlacitkoMenuAkce));
        }

        [AXSerializable]
        public AXMenu Menu
        {
            get { return _Menu; }
            set { _Menu = value; }
        }
    }
}
