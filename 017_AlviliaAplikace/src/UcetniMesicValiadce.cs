/*
 * When a new accounting month passes whole-object validation, a monthly turnover record is created
 * for each account in the session that lacks one. Accounts already linked to this month through
 * pending, unsaved turnover records are skipped, so repeated validation adds no duplicates.
 */
using Torravio.Framework;
using Torravio.Framework.Core;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace
{
#line 1 "UcetniMesicValiadce.adc1"
    [AXProxy(typeof(UcetniMesic))]
    public class UcetniMesicValiadce : AXDataRule<UcetniMesic>
    {
        public UcetniMesicValiadce(AXSpace dataSpace)
            : base(dataSpace)
        {
        }
        public override void OnChanged(UcetniMesic data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // A null PropertyName marks validation of the whole object, not of a single field.
            if (e.Reason == IAXObjectChangedReasonEnum.Validating && e.PropertyName == null)
            {
                e.Error = null;
                if (data.IsNew)
                {
#line 26 "UcetniMesicValiadce.adc1"
                    // Only objects waiting to be saved are searched, because turnover records of a
                    // new month cannot be stored yet.
                    var existujici = data.Session.GetObjectsToSave().OfType<MesicniObratUctu>()
                        .Where(m => m.UcetniMesic == data).Select(m => m.Ucet).ToList();
                    foreach (var ucet in data.Session.Query<Ucet>())
                    {
                        if (existujici.Contains(ucet))
                            continue;
                        // The new record is attached to the session and saved along with the
                        // month.
                        var mou = new MesicniObratUctu(data.Session);
                        mou.Ucet = ucet;
                        mou.UcetniMesic = data;
                    }
                }
            }
        }
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                // Only Rok is named here.
                return new Collection<string>() { "Rok" };
            }
        }
    }
}
