/*
 * Keeps a package's data in step with the delivery note it is attached to, and sets its access
 * rights. When Doklad changes, OnChanged updates the note's package count and fills the package's
 * dimensions, handling unit and carrier from the note's existing packages and delivery settings.
 * After a save, every distinct linked document of the "MAL" series that is reached through the
 * note's work movements gets its partner refreshed. A package with a filled-in label URL becomes
 * read-only.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Utils;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using SkiaSharp.Internals;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Compression;
using System.Linq;
using System.Text.Encodings.Web;

namespace Alvilia.Aplikace
{
    /// <summary> Validace pro objekt BalikobotPackage </summary>
    [AXProxyAttribute(typeof(BalikobotPackage))]
    public class ValidaceBalikobot : Validace<BalikobotPackage>
    {
        public ValidaceBalikobot(AXSpace dataSpace) : base(dataSpace)
        { }

        public override void AfterSaved(BalikobotPackage data, IEnumerable<IAXObject> allObjectsInTransaction)
        {
            if (data.Doklad is not null)
            {
                // The null-conditional chain skips movements that have no request or no document.
                // Distinct means a document Oid is refreshed once, even when several movements
                // point to it.
                foreach (int malloId in data.Doklad.PohybyPrace
                    .Where(x => x.Pozadavek?.Doklad?.Rada.Rada == "MAL").Select(x => x.Pozadavek.Doklad.Oid).Distinct())
                {
                    ObjednavkaDoslaValidace.AktualizujMallPartneraAsync(malloId);
                }
            }
            base.AfterSaved(data, allObjectsInTransaction);
        }

        public override void OnChanged(BalikobotPackage data, IAXObjectChangedEventArgs e)
        {
            if (e.PropertyName == "Doklad")
            {
                if (data.Doklad is DodaciList dl)
                {
                    // The note's count becomes its collection size plus one, e.g. a note holding
                    // two packages is set to 3.
                    dl.PocetBaliku = dl.Balikobot.Count + 1;
                    // Every dimension is copied from the last package in the collection, or is 0
                    // when the collection is empty.
                    data.Vaha = dl.Balikobot.LastOrDefault()?.Vaha ?? 0;
                    data.Sirka = dl.Balikobot.LastOrDefault()?.Sirka ?? 0;
                    data.Vyska = dl.Balikobot.LastOrDefault()?.Vyska ?? 0;
                    data.Delka = dl.Balikobot.LastOrDefault()?.Delka ?? 0;
                    data.MJ = dl.TypPrepravy?.VychoziManimulacniJednotka ?? dl.ZpusobDodani?.VychoziManimulacniJednotka;
                    data.TypPrepravce = dl.ZpusobDodani?.TypPrepravce ?? TypPrepravceEnum.Jiný;

                    // The weight fallback applies only to unsaved packages still at 0 with the
                    // setting on. It sums weight times quantity, e.g. 2 × 1.5 plus 1 × 3 gives 6,
                    // and products without a weight add 0.
                    if (data.IsNew && data.Vaha == 0 && SupervisorKlasikCore.Nastaveni.GenerovatVychoziBaliky)
                    {
                        data.Vaha = dl.PohybyProduktu.Sum(x => (x.Produkt?.VahaKg ?? 0) * x.Mnozstvi);
                    }
                }
                else if (data.Doklad == null && e.OldValue is DodaciList oldDl)
                {
                    // Detaching from a note recounts the old note's packages without the plus one.
                    oldDl.PocetBaliku = oldDl.Balikobot.Count;
                }
            }

            base.OnChanged(data, e);
        }

        public override Collection<string> PropertiesToValidate => ["Doklad"];
    }

    /// <summary> Práva pro objekt BalikobotPackage </summary>
    [AXProxyAttribute(typeof(BalikobotPackage))]
    public class PravaKBalikobotu : PravaKDatum
    {
        public PravaKBalikobotu(AXSpace dataSpace) : base(dataSpace)
        { }

        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            // Every property of a package with a non-blank label URL is read-only; otherwise the
            // base rule decides.
            if (data is BalikobotPackage bb && !String.IsNullOrWhiteSpace(bb.LabelURL)) return RightEnum.READ;
            return base.GetDataRightEnum(propertyName, data);
        }
    }
}
