/*
 * Serves a LINQ server-mode front end whose runtime list is an AXView over the form's DataSpace,
 * keyed by Oid, for the owner's element type.
 */
using DevExpress.Data.Linq.Helpers;

namespace Torravio.Framework.Application
{
    public class MyLinqServerModeFrontEnd : LinqServerModeFrontEnd
    {

        AXForm Form;
        public MyLinqServerModeFrontEnd(ILinqServerModeFrontEndOwner owner, AXForm form) : base(owner)
        {
            Form = form;
        }

        protected override DevExpress.Data.IListServer CreateRuntimeWrapper()
        {
            return new AXView(Form.DataSpace, Owner.ElementType, nameof(DevExpress.Xpo.XPObject.Oid));
   
        }
    }
}
