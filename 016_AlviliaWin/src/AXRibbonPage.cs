/*
 * Ribbon page tied to a form container. Assigning a new non-null container calls its AfterLoad,
 * while assigning the same instance again does nothing, so AfterLoad is not repeated. Setting null
 * clears the link with no call.
 */
using System.Windows.Forms;
using Torravio.Win;
using Torravio.Win.Containers;
using DevExpress.XtraBars.Ribbon;

namespace Alvilia.Win
{
    public class AXRibbonPage : RibbonPage
    {
        public AXRibbonPage()
            : base() { }
        private IAXFormContainer _FormContainer;
        public IAXFormContainer FormContainer
        {
            get
            {
                return _FormContainer;
            }
            set
            {
                if (_FormContainer == value)
                {
                    return;
                }
                _FormContainer = value;
                if (_FormContainer != null)
                {
                    _FormContainer.AfterLoad();
                }
            }
        }
    }
}
