/*
 * Holds a save's result: a success flag and an exception.
 */
using DevExpress.Xpo;
using System;

namespace Torravio.Framework
{
    public class SavedArgs
    {
        public Exception Exception;
        public bool Saved;
    }

}
