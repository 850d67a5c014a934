/*
 * An XPO Session tagged with a fresh GUID that also closes its connection when disposed.
 */
using System;
using DevExpress.Xpo;

namespace Torravio.Framework
{
    public class AXViewSession : Session
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Connection?.Close();
            base.Dispose(disposing);
        }
        public Guid GUID = Guid.NewGuid();
    }
}
