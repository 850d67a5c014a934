/*
 * Overrides the jump from a PohybSaldokonta value. When the member is Objekt.KratkyPopis, it finds
 * the referenced object by GUID within the type resolved from its Oid. It then opens that object
 * if it is a Doklad, or else the Doklad it points to through a persistent Doklad member. Every
 * case that opens nothing falls through to the base behaviour.
 */
using System;
using System.Linq;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxyAttribute(typeof(Alvilia.Aplikace.PohybSaldokonta))]
    public class ChovaniPohybuSalda:ChovaniDatVAplikaci
    {
        public override void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
        {
            if (jakodClen == "Objekt.KratkyPopis") {
                var pGuid = dat.GetValue<Guid>("Objekt.GUID");
                var pOid = dat.GetValue<int>("Objekt.DataInfo.Oid");
                // Both a non-empty GUID and a non-zero type Oid are needed; the Oid serves only to
                // resolve the concrete data type.
                if (pGuid != System.Guid.Empty && pOid != 0) {
                    using (var sess = Torravio.Framework.SupervisorCore.GetSession()) {
                        var type = SupervisorKlasikCore.DejTypDat(pOid);
                        var cls = sess.GetClassInfo(type);
                        var fDoklad = cls.Members.FirstOrDefault(x => x.IsPersistent && x.Name == "Doklad" && typeof(DatovyObjekt).IsAssignableFrom(x.MemberType));
                        // Doklad.Oid is selected only when the type has a persistent Doklad member
                        // of a DatovyObjekt type, so the view never asks for a column the type
                        // lacks.
                        var pVyber = fDoklad == null ? "Oid" : "Oid, Doklad.Oid";
                        using (var vy = new DevExpress.Xpo.XPView(sess, type, pVyber, new DevExpress.Data.Filtering.BinaryOperator("GUID.GUID", pGuid))) {
                            if (vy.Count > 0) {
                                int pOidejjj = (int)vy[0]["Oid"];
                                if (typeof(Doklad).IsAssignableFrom(type)) {
                                    // A Doklad whose Oid is 0 or less isn't opened and falls
                                    // through to the base.
                                    if (pOidejjj > 0) {
                                        ChovaniAplikace.ZobrazData(zPrvku, type, pOidejjj);
                                        return;
                                    }
                                } else if (fDoklad != null && vy[0]["Doklad.Oid"] != null) {
                                    int pOidDokl = (int)vy[0]["Doklad.Oid"];
                                    // Opens the document under the member's declared type.
                                    ChovaniAplikace.ZobrazData(zPrvku, fDoklad.MemberType, pOidDokl);
                                    return;
                                }

                            }
                        }
                    }
                }

            }
            base.OdskocZDat(data, jakodClen, dat, zPrvku);
        }
    }
}
