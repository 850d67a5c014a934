/*
 * When a new exchange-rate list (KurzovniListek) becomes editable, its period is set to the day
 * after the latest DatumDo of all stored lists.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(KurzovniListek))]
    public class KurzovniListekValiadce : AXDataRule<KurzovniListek>
    {
        public KurzovniListekValiadce(AXSpace dataSpace)
            : base(dataSpace)
        {

        }

        public override void OnChanged(KurzovniListek data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (e.BecomeEditable && data.IsNew)
            {
                // The cast to DateTime? lets Max return null when there are no lists instead of
                // failing, and then the dates stay untouched.
                var maxDatumDo = data.Session.Query<KurzovniListek>().Max(x => (DateTime?)x.DatumDo);
                if (maxDatumDo.HasValue)
                {
                    // Both dates get the same day. If the latest list ends on 31 January, the new
                    // one covers 1 February to 1 February.
                    data.DatumOd = maxDatumDo.Value.AddDays(1);
                    data.DatumDo = maxDatumDo.Value.AddDays(1);
                }
            }
        }
    }
}
