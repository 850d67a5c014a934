/*
 * Event data pairing a serialization with a form; both fields start null.
 */
using System;

namespace Torravio.Framework
{
    public class AXChangeSerializationEventArgs : EventArgs
    {
        public IAXSerialization Serialization;

        public AXForm Form;
    }
}
