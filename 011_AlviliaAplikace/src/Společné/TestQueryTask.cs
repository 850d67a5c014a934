/*
 * Defines a task that opens the TestQuery form with this task passed in, so the attendance query
 * form can be launched as a task.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Core;

namespace Alvilia.Aplikace.Společné
{
    public class TestQueryTask : Uloha
    {
        public TestQueryTask()
        {
            Name = "TestQueryTask";
            Caption = "Test XPquery Pavel";
        }

        protected override object GetFormInternal()
        {
            return new TestQuery(this);
        }

    }
}
