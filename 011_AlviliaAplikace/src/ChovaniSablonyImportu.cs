/*
 * Restricts the document-type lookup on an import template to the data types that can be imported.
 * It goes through every registered data description and keeps those whose persistent class
 * implements IBlokovaneCislo and has no subclasses. It then replaces the lookup criteria with an
 * IN filter on their Oids.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(SablonaImportuPrijmuDat))]
    public class ChovaniSablonyImportu : ChovaniDatVAplikaci
    {

        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);

            switch (jakoClen)
            {
                case nameof(SablonaImportuPrijmuDat.TypDokladu):
                    {
                        // v přehledu sablony importu se zobrazí všechny dokladové typy, ale do hledáčku se nastaví pouze ty, které umí importovat
                        var typy = new System.Collections.ArrayList();
                        // Entries without a persistent type are skipped, because their class
                        // metadata cannot be checked.
                        foreach(var info1 in SupervisorKlasikCore.DejDataInfos())
                        {
                            var type = info1.XPObjectType?.SystemType;
                            if (type != null)
                            {
                                var tc = zPrvku.Form.DataSpace.Session.GetClassInfo(type);
                                // Only leaf classes qualify: a type that has descendants in the
                                // session's class metadata is left out even if it implements
                                // IBlokovaneCislo.
                                if (typeof(IBlokovaneCislo).IsAssignableFrom(type) && !tc.HasDescendants)
                                {
                                    typy.Add(((DatovyObjekt)info1).Oid);
                                }
                            }
                        }
                        // This replaces any criteria set by the base call rather than combining
                        // with them.
                        info.Criteria = new DevExpress.Data.Filtering.InOperator(nameof(DataInfo.Oid), typy);
                        break;
                    }
            }
        }
    }
}
