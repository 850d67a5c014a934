using System.Linq;
using DevExpress.Xpo;
using Torravio.Model;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Pravidlo validace pro datový objekt <see cref="Ucet"/>.
    /// </summary>
    [AXProxy(typeof(Ucet))]
    public class UcetValidace : AXDataRule<Ucet>
    {
        public UcetValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        /// <summary>
        /// Runs after the base rule, so base handling of the same change has already been applied
        /// before the defaults below are set.
        /// </summary>
        public override void OnChanged(Ucet data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            var session = ((PersistentBase)data).Session;

            // Defaults are filled only while the account is not deleted; a deleted account keeps
            // its values.
            if (e.Reason == IAXObjectChangedReasonEnum.PeristentProperty && !data.IsDeleted)
            {
                // Group and type are derived from the code only for new accounts; an existing
                // account keeps its group when the code is edited.
                if (e.PropertyName == nameof(Ucet.Kod) && ((AXPersistentBase)data).IsNew)
                {
                    // Codes shorter than two characters leave Skupina unchanged, but the type is
                    // still reset below.
                    if (!string.IsNullOrWhiteSpace(data.Kod) && data.Kod.Length >= 2)
                    {
                        // The first two characters are the group code, e.g. code "5011" looks up
                        // group "50"; no matching group sets Skupina to null.
                        var kodSkupiny = data.Kod.Substring(0, 2);
                        data.Skupina = session.Query<UctovaSkupina>().FirstOrDefault(x => x.Kod == kodSkupiny);
                    }
                    data.Typ = DejVychoziTypNovehoUctu(data.Kod, data.Skupina);
                }

                // Changing the group on a new account resets the type to the default from the
                // code and group, overwriting any type chosen by hand.
                if (e.PropertyName == nameof(Ucet.Skupina) && ((AXPersistentBase)data).IsNew)
                    data.Typ = DejVychoziTypNovehoUctu(data.Kod, data.Skupina);
            }

            // A null PropertyName marks validation of the whole object, as on save, not of a
            // single field.
            if (e.Reason == IAXObjectChangedReasonEnum.Validate && e.PropertyName == null)
            {
                if (!((AXPersistentBase)data).IsNew)
                {
                    // Changing the saldokonto flag is refused once any ledger entry points at the
                    // account, because existing entries were posted under the old setting.
                    if (data.GetOriginalValue<bool>(nameof(Ucet.JeSaldokontni)) != data.JeSaldokontni
                        && session.Query<UcetniZapis>().Any(x => x.Ucet.Oid == data.Oid))
                    {
                        e.Error = data.JeSaldokontni
                            ? "Nelze nastavit účet jako saldokontní, již existují zápisy."
                            : "Nelze nastavit účet jako nesaldokontní, již existují zápisy.";
                    }
                }
                else
                {
                    // A new account gets one monthly turnover row for every accounting month;
                    // months that already have a row are skipped, so running this twice adds no
                    // duplicates.
                    foreach (var mesic in session.Query<UcetniMesic>())
                    {
                        if (!data.MesicniObraty.Any(x => x.UcetniMesic.Oid == mesic.Oid))
                            data.MesicniObraty.Add(new MesicniObratUctu(session) { Ucet = data, UcetniMesic = mesic });
                    }
                }
            }
        }

        /// <summary>
        /// A new collection is built on each read, so callers cannot change the watched set.
        /// </summary>
        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get
            {
                return new System.Collections.ObjectModel.Collection<string>() { nameof(Ucet.Kod), nameof(Ucet.Skupina) };
            }
        }

        /// <summary>
        /// Výchozí typ nového účtu podle první číslice kódu.
        /// </summary>
        private static TypUctuEnum DejVychoziTypNovehoUctu(string kod, UctovaSkupina skupina)
        {
            // Only the first character matters: codes starting with 5 are cost accounts and 6
            // revenue accounts; anything else takes its group's type, or is active without a group.
            if (!string.IsNullOrEmpty(kod) && kod[0] == '5')
                return TypUctuEnum.NákladovýDaňový;

            if (!string.IsNullOrEmpty(kod) && kod[0] == '6')
                return TypUctuEnum.VýnosovýDaňový;

            return skupina?.TypUctu ?? TypUctuEnum.Aktivní;
        }
    }
}
