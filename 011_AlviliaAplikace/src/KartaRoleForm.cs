/*
 * FormKarta of Role whose PoNacti override only calls the base and adds nothing of its own.
 */
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class KartaRoleForm : Forms.FormKarta<Role>
    {
        public KartaRoleForm(AXFormTask task = null) : base(task)
        { }

        public override void  PoNacti()
        {
            base.PoNacti();
        }
    }
}
