// Stand-in for DevExpress XPO (not served here): DevExpress.Xpo.DB.Exceptions — the errors of a save
// that finds its object changed in the store by someone else, or that breaks a unique index.
using System;

namespace DevExpress.Xpo.DB.Exceptions
{
    public class LockingException : Exception
    {
        public LockingException()
            : base("The object was changed in the data store after it was loaded (optimistic locking).")
        {
        }
    }

    public class ConstraintViolationException : Exception
    {
        public ConstraintViolationException(string message) : base(message)
        {
        }
    }
}
