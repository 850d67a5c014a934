/*
 * Acts as the behaviour proxy for Jizda records. For the VykazPrace member, the finder is narrowed
 * to records dated like the trip's report. For Naklad, it is narrowed to items whose MS code is
 * "6". Both reachable and creatable data types point to VykazJizd.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Jizda))]
    public class ChovaniJizd : ChovaniDatVAplikaci
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            // Base runs first, so the assignments below replace whatever criteria base left in
            // info.
            base.NastavHledacek(info, zPrvku, jakoClen, data);
            Jizda j = data as Jizda;
            if (j != null)
            {
                if (jakoClen == "VykazPrace")
                {
                    info.Criteria = new BinaryOperator("Datum", j.Vykaz.Datum);
                }
                if (jakoClen == "Naklad")
                {
                    info.Criteria = new BinaryOperator("MS.Kod", "6");
                }
            }
        }

        public override Type DejTypDatDosazitelnych(IAXInteractive zPrvku)
        {
            return typeof(VykazJizd);
        }

        public override IList<Type> DejTypyDatZalozitelnych(IAXInteractive zPrvku)
        {
            return new List<Type>() { typeof(VykazJizd) };
        }
    }
}
