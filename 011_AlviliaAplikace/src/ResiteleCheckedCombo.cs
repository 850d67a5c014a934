/*
 * Checked lookup that turns the checked user keys into a task's solver records. Each new key gets
 * a ResitelUkolu, and solvers whose user is no longer checked are deleted from the session.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
        class ResiteleCheckedCombo : AXCheckedLookupInfo
    {
        public ResiteleCheckedCombo(IAXInteractive forControl) : base(forControl) { }
        public override void SetValue(object data, string propertyName, object value)
        {
            if (data is Ukol ukol && value is IList selectedLookupRowObjectsKeys)
            {

                // Each key is cast to int by the foreach, and a solver is added only when none
                // already points at that user.
                foreach (int key in selectedLookupRowObjectsKeys)
                    if (ukol.Resitele.Count(x => x.Resitel.Oid == key) == 0)
                        ukol.Resitele.Add(new ResitelUkolu(ukol.Session) { Resitel= ukol.Session.GetObjectByKey<Uzivatel>(key)});

                // ToList takes a copy before deletion. Example: solvers exist for users 1 and 2
                // and keys 2 and 3 are checked, so user 3 is added and user 1's record is deleted.
                IEnumerable<ResitelUkolu> reslet = ukol.Resitele.Where(x => !selectedLookupRowObjectsKeys.Contains(x.Resitel.Oid)).ToList();
                ukol.Session.Delete((ICollection)reslet);
            }
        }
        public override object GetKeyOfCheckedObject(object item)
        {
            if (item is ResitelUkolu rsu && rsu.Resitel != null)
                return rsu.Resitel.Oid;
            return base.GetKeyOfCheckedObject(item);
        }
    }
}
