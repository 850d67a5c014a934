/*
 * Provides a form control that owns an action button and keeps that button's visibility in step
 * with its own. The constructor creates the button hidden. TlacitkoAkce and IsParentTabPanel are
 * stored through the base class's GetMemberValue/SetMemberValue and are marked serializable and
 * bindable. SpustAkci calls the button's SpustAkci and returns the result as an AXForm, or null
 * when the result is of another type.
 */
using Torravio.Framework;
using Torravio.Framework.Application;


namespace Alvilia.Aplikace.Forms
{
    public class AXFormControl : AXControl
    {
        public AXFormControl(AXForm form, string name = null) : base(form, name)
        {
            // The button starts hidden. OnObjectChanged later copies this control's Visible onto
            // it.
            this.TlacitkoAkce = new TlacitkoMenuAkce(form, null) { Visible = false };
        }

        [AXSerializable]
        [AXBindable("TlacitkoAkce")]
        public TlacitkoMenuAkce TlacitkoAkce
        {
            get { return GetMemberValue("TlacitkoAkce", ref _tlacitkoAkce); }
            set { SetMemberValue("TlacitkoAkce", value, ref _tlacitkoAkce); }
        }
        private TlacitkoMenuAkce _tlacitkoAkce;


        [AXBindable("IsParentTabPanel")]
        [AXSerializable]
        public bool IsParentTabPanel
        {
            get { return GetMemberValue("IsParentTabPanel", ref _isParentTabPanel); }
            set { SetMemberValue("IsParentTabPanel", value, ref _isParentTabPanel); }
        }
        private bool _isParentTabPanel;

        public AXForm SpustAkci()
        {
            return TlacitkoAkce.SpustAkci() as AXForm;
        }

        #region Staticke metody
        static AXFormControl()
        {
            DataFieldsColl.RegisterAXControl(typeof(AXFormControl));
        }
        #endregion

        protected override void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            base.OnObjectChanged(sender, e);

            if (e.IsResetOrPropertyName("Visible"))
            {
                // The copy is skipped while the button is null or has no Form attached.
                if (TlacitkoAkce?.Form != null)
                {
                    TlacitkoAkce.Visible = this.Visible;
                }
            }
        }
    }
}
