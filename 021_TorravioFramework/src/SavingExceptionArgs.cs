/*
 * Data about a save exception: the error, the saving group's name and order, the objects involved,
 * and retry settings.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;

namespace Torravio.Framework
{
    public class SavingExceptionArgs
    {
        public Exception Exception;
        public string SavingGroupName;
        public SavingGroupOrderEnum SavingGroupOrder;
        public int NextSavingSpleepInterval;
        public bool TryToSaveAgain;
        public List<IAXObject> Objects;
    }
}
