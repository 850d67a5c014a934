/*
 * A LINQ server-mode source that keeps a form and hands it to MyLinqServerModeFrontEnd, so its
 * list is served by an AXView from that form's DataSpace.
 */
using DevExpress.Data.Linq;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Data;
using DevExpress.Xpo.DB;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace Torravio.Framework.Application
{
    public class MyLinqServerModeSource : LinqServerModeSource
    {
        AXForm Form;
        public MyLinqServerModeSource(AXForm form)
        {
            Form = form;
        }
        protected override LinqServerModeFrontEnd CreateList()
        {
            return new MyLinqServerModeFrontEnd(this, Form);
        }
    }
}
