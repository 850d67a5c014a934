/*
 * Event arguments carrying a name, a value and the calling object, all set by the constructor and
 * held in public writable fields.
 */
using System;

namespace Torravio.Framework.Application
{   
    public class SubscriptionArgs : EventArgs
    {
        public string Name;
        public object Value;
        public object Caller;

        public SubscriptionArgs(string name, object value, object caller)
        {
            this.Name = name;
            this.Value = value;
            this.Caller = caller;
        }
    }
}
