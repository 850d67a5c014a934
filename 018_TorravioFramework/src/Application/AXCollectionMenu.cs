
/*
 * Menu type that adds nothing to AXMenu beyond its constructor.
 */
namespace Torravio.Framework.Application
{
    public class AXCollectionMenu : AXMenu
    {
        public AXCollectionMenu(AXForm form, string name = null) : base(form, name)
        {

        }
    }
}
