/*
 * Stores one date-range record for a Zamestnanec (start and end dates, a half-day flag and a note)
 * as a persisted object, and adds a rights class that decides how far such a record may be edited.
 * Each property reads and writes through the base class's member-value helpers under a key equal
 * to its own name. The rights class passes unsaved records and other data to the base rules. Saved
 * records that ValidaceZamestnanecDovolena.JePoUzaverceMezd reports as past the payroll close
 * become read-only, except for Poznamka.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Zaměstnanec dovolená"), Mzdy]
    public class ZamestnanecDovolena : DatovyObjekt
    {
        private Zamestnanec _Zamestnanec;
        /// <summary>
        /// The association name must be the same as the one on the Zamestnanec side's collection,
        /// or XPO cannot pair the two ends.
        /// </summary>
        [Association("Zamestnanec-Dovolena"), 
        AXBindable("Zaměstnanec")]
        public Zamestnanec Zamestnanec
        {
            get
            {
                return this.GetMemberValue<Zamestnanec>("Zamestnanec", ref _Zamestnanec);
            }
            set
            {
                this.SetMemberValue<Zamestnanec>("Zamestnanec", value, ref _Zamestnanec);
            }
        }

        private DateTime _DatumOd;

        [AXBindable("Datum od")]
        public DateTime DatumOd
        {
            get
            {
                return this.GetMemberValue<DateTime>("DatumOd", ref _DatumOd);
            }
            set
            {
                this.SetMemberValue<DateTime>("DatumOd", value, ref _DatumOd);
            }
        }

        private DateTime _DatumDo;

        [AXBindable("Datum  do")]
        public DateTime DatumDo
        {
            get
            {
                return this.GetMemberValue<DateTime>("DatumDo", ref _DatumDo);
            }
            set
            {
                this.SetMemberValue<DateTime>("DatumDo", value, ref _DatumDo);
            }
        }

        /// <summary>
        /// Only stored here. Nothing in this class relates the flag to the DatumOd–DatumDo range.
        /// </summary>
        private bool _PulDen;

        [AXBindable("Půl den")]
        public bool PulDen
        {
            get
            {
                return this.GetMemberValue<bool>("PulDen", ref _PulDen);
            }
            set
            {
                this.SetMemberValue<bool>("PulDen", value, ref _PulDen);
            }
        }

        private string _Poznamka;

        /// <summary>
        /// Size(250) sets the column length XPO gives this string.
        /// </summary>
        [Size(250), AXBindable("Poznamka")]
        public string Poznamka
        {
            get
            {
                return this.GetMemberValue<string>("Poznamka", ref _Poznamka);
            }
            set
            {
                this.SetMemberValue<string>("Poznamka", value, ref _Poznamka);
            }
        }

        /// <summary>
        /// Zamestnanec is argument 0 but is printed last. When Zamestnanec is null, the ?. yields
        /// null, string.Format renders that slot as empty, and the text ends in a trailing space.
        /// The dates use the current culture's short date pattern ("d").
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("Dov {1:d}-{2:d} {0}", Zamestnanec?.ThisString, DatumOd, DatumDo);
        }

        public ZamestnanecDovolena(Session session) : base(session)
        {

        }
    }

    [AXProxy(typeof(ZamestnanecDovolena))]
    public class ZamestnanecDovolenaRights : PravaKDatum
    {
        public ZamestnanecDovolenaRights(AXSpace dataSpace) : base(dataSpace)
        {

        }

        /// <summary>
        /// Returns Read only when all four tests hold; any other case falls through to the base
        /// rules. The tests run left to right, so null data, data of another type and new records
        /// never reach the payroll-close check. When propertyName is null (a question about the
        /// whole object), it still differs from "Poznamka", so the whole record is read-only. Only
        /// the note stays editable after the close.
        /// </summary>
        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            ZamestnanecDovolena dovolena = data as ZamestnanecDovolena;
            if (dovolena != null && !dovolena.IsNew && ValidaceZamestnanecDovolena.JePoUzaverceMezd(dovolena) && propertyName != "Poznamka")
            {
                return RightEnum.Read;
            }

            return base.GetDataRightEnum(propertyName, data);
        }
    }

}
