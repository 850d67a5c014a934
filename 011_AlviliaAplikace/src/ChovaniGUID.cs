using Torravio.Framework;
using DevExpress.Data.Filtering;
using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Supplies application behaviour for AXGUID records.
    /// </summary>
    [AXProxy(typeof(AXGUID))]
    public class ChovaniGUID : ChovaniDatVAplikaci
    {
        public override IList<Type> DejTypyDatZalozitelnych(IAXInteractive zPrvku)
        {
            // An empty list means no data types are offered for creation from this element.
            return new List<Type>();
        }

        public override Type DejTypDatDosazitelnych(IAXInteractive zPrvku)
        {
            return base.DejTypDatDosazitelnych(zPrvku);
        }

        public override void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
        {
            if (data is AXGUID)
            {
                AXGUID dalsiObjekt = (AXGUID)data;
                // Passes the referenced object's data type and oid to ChovaniAplikace.OpravData
                // before the base handling runs.
                ChovaniAplikace.OpravData(dalsiObjekt.DataInfo.ObjectDataType, dalsiObjekt.DejDatovyObjektOid());
            }
            base.OdskocZDat(data, jakodClen, dat, zPrvku);
        }

        public override AXLookupInfoBase DefinujInfoHledacku(IAXInteractive proPrvek, string jakoClen, IAXDataDescription data)
        {
            // A lookup is defined only when no member is named; any named member gets null.
            if(jakoClen == null)
            {
                return new AXGUIDLookUpInfo(proPrvek);
            }
            return null;
        }
    }
}
