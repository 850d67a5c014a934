/*
 * Grid menu item that carries a metadata reference. Each time its View changes to a non-null
 * viewer, it subscribes to that view's form SubscriptionRecieved event.
 */
using Torravio.Framework.Core;

namespace Torravio.Framework.Application
{
    public class AXGridDataMenuButtonItem : AXGridMenuButtonItem
    {
        private AXMetadata _MetaData;

        public AXGridDataMenuButtonItem(AXForm form ) : base(form)
        {
        }

        protected override void OnViewChanged()
        {
            base.OnViewChanged();
            if (View != null)
            {
                // Runs after the base hook, against the newly assigned View; each change adds one
                // more subscription.
                View.Form.SubscriptionRecieved += AXSite_SubscriptionRecieved;
            }
        }

        private void AXSite_SubscriptionRecieved(object sender, SubscriptionArgs e)
        {

        }

        public AXMetadata MetaData
        {
            get
            {
                return _MetaData;
            }
            set
            {
                _MetaData = value;
            }
        }
    }
}
