/*
 * Defines a launchable task that opens the framework's pivot OLAP form, passing itself so the form
 * is tied to this task.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Core;

namespace Alvilia.Aplikace.Společné
{
    public class TestOLAPTask : Uloha
    {
        public TestOLAPTask()
        {
            Name = "TestOLAPTask";
            Caption = "Test OLAP";
        }

        protected override object GetFormInternal()
        {
            return new AXPivotOLAPForm(this);
        }

    }
}
