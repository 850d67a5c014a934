/*
 * Records a reservation that links a Kdo and a Co object, both AXGUID associations, over the span
 * from Od to Do, with an optional calendar name.
 */
using System;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Rezervace")]
    public class Rezervace : DatovyObjekt
    {
        public Rezervace(Session session) : base(session) { }


        [DevExpress.Xpo.Association("AXGUID-RezervaceKdo")]
        [AXBindable("Kdo")]
        public AXGUID Kdo { get => GetMemberValue(() => Kdo); set => SetMemberValue(value); }

        [DevExpress.Xpo.Association("AXGUID-RezervaceCo")]
        [AXBindable("Co")]
        public AXGUID Co { get => GetMemberValue(() => Co); set => SetMemberValue(value); }

        [AXBindable("Od")]
        public DateTime Od { get => GetMemberValue(() => Od); set => SetMemberValue(value); }

        [AXBindable("Do")]
        public DateTime Do { get => GetMemberValue(() => Do); set => SetMemberValue(value); }

        [AXBindable("Kalendář název", ShortDisplayName = "Kalendář")]
        public string KalendarNazev { get => GetMemberValue(() => KalendarNazev); set => SetMemberValue(value); }

        /// <summary>
        /// The "g" format gives short date and time in the current culture. A null Co leaves only "
        /// od " followed by the start.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{Co?.KratkyPopis} od {this.Od:g}";
        }
        /// <summary>
        /// Joins Co, Kdo and the Od-Do range; each null link becomes an empty part.
        /// </summary>
        public override string DejDlouhyPopis()
        {
            return $"{Co?.KratkyPopis} {Kdo?.KratkyPopis} {this.Od:g}-{this.Do:g}";
        }
    }
}
