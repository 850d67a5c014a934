/*
 * Reacts to changes on Ucet objects. While a new account is edited, its code picks the account
 * group, and the group sets the account type. On whole-object validation, an existing account may
 * not change its JeSaldokontni flag once any UcetniZapis references it. A new account instead gets
 * one MesicniObratUctu for each UcetniMesic in the session that it lacks.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace;

[AXProxy(typeof(Ucet))]
public class UcetValiadce : AXDataRule<Ucet>
{
    public UcetValiadce(AXSpace dataSpace)
        : base(dataSpace)
    {
    }

    public override void OnChanged(Ucet data, IAXObjectChangedEventArgs e)
    {
        base.OnChanged(data, e);

        if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && !data.IsDeleted)
        {
            // The group is matched on the first two characters of the code: for example, code
            // 311000 looks up the UctovaSkupina with Kod 31. If no group matches, Skupina becomes
            // null, and codes shorter than two characters are ignored.
            if (e.PropertyName == "Kod" && ((AXPersistentBase)data).IsNew && (!string.IsNullOrWhiteSpace(data.Kod) && data.Kod.Length >= 2))
                data.Skupina = (from p in new XPQuery<UctovaSkupina>(((PersistentBase)data).Session)
                                where p.Kod == data.Kod.Substring(0, 2)
                                select p).FirstOrDefault();
            // Only new accounts take their type from the group; existing accounts keep theirs.
            if (e.PropertyName == "Skupina" && ((AXPersistentBase)data).IsNew && data.Skupina != null)
                data.Typ = data.Skupina.TypUctu;
        }
        if (e.Reason == IAXObjectChangedReasonEnum.Validation && e.PropertyName == null)
        {
            e.Error = null;
            if (!((AXPersistentBase)data).IsNew)
            {
                // Comparing against the stored value means the entry check runs only when the flag
                // actually changed.
                if (data.GetOriginalValue<bool>("JeSaldokontni") != data.JeSaldokontni && new XPQuery<UcetniZapis>(((PersistentBase)data).Session).Any(x => x.Ucet.Oid == data.Oid))
                {
                    if (data.JeSaldokontni)
                        e.Error = "Nelze nastavit účet jako saldokontní, již existují zápisy.";
                    else
                        e.Error = "Nelze nastavit účet jako nesaldokontní, již existují zápisy.";
                }
            }
            else
            {
                foreach (UcetniMesic mesic in new XPQuery<UcetniMesic>(((PersistentBase)data).Session))
                {
                    UcetniMesic i = mesic;
                    // Months that already have a row are skipped, so repeated validation adds no
                    // duplicates.
                    if (!data.MesicniObraty.Any((Func<MesicniObratUctu, bool>)(x => x.UcetniMesic.Oid == i.Oid)))
                        data.MesicniObraty.Add(new MesicniObratUctu(((PersistentBase)data).Session)
                        {
                            Ucet = data,
                            UcetniMesic = mesic
                        });
                }
            }
        }
    }

    public override Collection<string> PropertiesToValidate => new Collection<string>
    {
        "Kod",
        "Skupina"
    };
}
