/*
 * Updates the database schema for all persistent classes registered in the session's XPO metadata
 * dictionary, in one UpdateSchema call.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace Alvilia.Aplikace
{
    public static class AktualizaceSchematu
    {
        public static void AktualizujRegistrovaneTridy(Session session)
        {
            // Non-persistent class infos are skipped here.
            var t = session.Dictionary.Classes.Cast<DevExpress.Xpo.Metadata.XPClassInfo>().Where(info => info.IsPersistent).ToArray();

            session.UpdateSchema(t);
        }
    }
}
