/*
 * An AXMenu subtype that only forwards both constructors to AXMenu, so items and serialization
 * flag behave alike.
 */
using System.Drawing.Design;

namespace Torravio.Framework.Application
{
    public class AXMenuButtonGroup : AXMenu
    {
        public AXMenuButtonGroup(AXForm site, string name, bool canCreateFromSerialization = false) : base(site, name, canCreateFromSerialization)
        {
        }

        public AXMenuButtonGroup(AXForm form, string name = null) : base(form, name)
        {
        }
    }


}
