/*
 * Models exchange-rate sheets: a KurzovniListek is valid from DatumOd to DatumDo and owns
 * KurzovniListekMena rows, each holding one currency and its rate, joined by the
 * "KurzovniListek-Mena" association. KurzovniListekValidace is attached to the sheet through
 * AXProxy. When a new sheet becomes editable, the rule proposes the day after the latest existing
 * DatumDo. On a CommitChild change it truncates both dates to whole days and reports an error if
 * another sheet's range overlaps. BLKurzy fills these sheets, and DejKurz looks rates up by the
 * date range.
 */
using Torravio.Framework;
using System;
using System.Linq;
using DevExpress.Xpo;
using Alvilia.Aplikace;

namespace Alvilia.Aplikace
{
    [DataInfo("Kurzovní lístek")]
    public class KurzovniListek : DatovyObjekt
    {
        public KurzovniListek(Session session)
            : base(session)
        { }

        public override bool GenerujeGUID => false;

        [AXBindable("Datum od")]
        public DateTime DatumOd
        {
            get { return GetMemberValue(nameof(DatumOd), ref _DatumOd); }
            set { SetMemberValue(nameof(DatumOd), value, ref _DatumOd); }
        }
        DateTime _DatumOd;

        [AXBindable("Datum do")]
        public DateTime DatumDo
        {
            get { return GetMemberValue(nameof(DatumDo), ref _DatumDo); }
            set { SetMemberValue(nameof(DatumDo), value, ref _DatumDo); }
        }
        DateTime _DatumDo;

        /// <summary>
        /// Pairs with KurzovniListekMena.KurzovniListek; adding a row here sets that reference.
        /// </summary>
        [Association("KurzovniListek-Mena"), AXBindable("Kurzy měn"), PevnaVazba]
        public XPCollection<KurzovniListekMena> Meny => GetCollection<KurzovniListekMena>();

        public override string DejKratkyPopis()
        {
            // A one-day sheet shows DatumOd in the default format including the time; a range uses
            // the short date pattern for both ends.
            if (this.DatumOd == this.DatumDo)
            {
                return string.Format("{0}", DatumOd);
            }
            else
            {
                return string.Format("{0:d} - {1:d}", DatumOd, DatumDo);
            }
        }
    }

    [DataInfo("Kurz měny")]
    public class KurzovniListekMena : DatovyObjekt
    {
        public KurzovniListekMena(Session session)
            : base(session)
        { }

        public override bool GenerujeGUID => false;

        [AXBindable("Kurzovní lístek"), Association("KurzovniListek-Mena")]
        public KurzovniListek KurzovniListek
        {
            get { return GetMemberValue(nameof(KurzovniListek), ref _KurzovniListek); }
            set { SetMemberValue(nameof(KurzovniListek), value, ref _KurzovniListek); }
        }
        KurzovniListek _KurzovniListek;

        [AXBindable("Měna")]
        public Mena Mena
        {
            get { return GetMemberValue(nameof(Mena), ref _Mena); }
            set { SetMemberValue(nameof(Mena), value, ref _Mena); }
        }
        Mena _Mena;

        [AXBindable("Kurz")]
        public float KurzMeny
        {
            get { return GetMemberValue(nameof(KurzMeny), ref _KurzMeny); }
            set { SetMemberValue(nameof(KurzMeny), value, ref _KurzMeny); }
        }
        float _KurzMeny;

        public override string DejKratkyPopis()
        {
            // The placeholders are swapped, so the currency comes first and the sheet date second.
            return string.Format("{1} {0}", this.KurzovniListek?.DatumOd, this.Mena);
        }
    }

    [AXProxy(typeof(KurzovniListek))]
    public class KurzovniListekValidace : AXDataRule<KurzovniListek>
    {
        public KurzovniListekValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        public override void OnChanged(KurzovniListek data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (e.BecomeEditable && data.IsNew)
            {
                // Casting to DateTime? makes Max return null on an empty table instead of
                // throwing.
                DateTime? maxDatum = data.Session.Query<KurzovniListek>().Max(x => (DateTime?)x.DatumDo);
                if (maxDatum != null)
                {
                    // Example: if the latest sheet ends on the 5th, the new sheet is set to run
                    // from the 6th to the 6th.
                    data.DatumOd = maxDatum.Value.AddDays(1);
                    data.DatumDo = maxDatum.Value.AddDays(1);
                }
            }

            if (e.Reason == IAXObjectChangedReasonEnum.CommitChild)
            {
                // Any previous error is cleared so a fixed collision no longer blocks the commit.
                e.Error = "";
                data.DatumOd = data.DatumOd.Date;
                data.DatumDo = data.DatumDo.Date;
                // Both ranges are inclusive, so sheets 1st–5th and 5th–7th collide because they
                // share the 5th; x != data keeps the sheet from matching itself.
                KurzovniListek kolidujiciListek = data.Session.Query<KurzovniListek>().Where(x => x != data && x.DatumDo >= data.DatumOd && x.DatumOd <= data.DatumDo).FirstOrDefault();
                if (kolidujiciListek != null)
                {
                    e.Error = $"Kolize s kurzovním lístkem{Environment.NewLine}{kolidujiciListek.ThisString}";
                }

            }
        }
    }
}
