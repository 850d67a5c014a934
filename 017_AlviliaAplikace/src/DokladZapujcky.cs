/*
 * Persistent link between a loan (Zapujcka) and one of its documents. It records the document
 * kind, the document itself, an optional date and, for cancelled delivery notes, the invoice. Two
 * properties report the invoice for the linked delivery note and fall back to
 * FakturaStornovanehoDL. The static helpers map document kinds to and from their cancellation
 * kinds, and JeDruhStornaVyuctovani and JeDruhVyuctovani both build on DejDruhPredStornem.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Doklad k zápůjčce")]
    public class DokladZapujcky : DatovyObjekt
    {
        public override bool GenerujeGUID => false;


        public DokladZapujcky(Session session) : base(session) { }


        Zapujcka _Zapujcka;
        [AXBindable("Zápůjčka")]
        [Association("Zapujcka-Doklady")]
        public Zapujcka Zapujcka
        {
            get { return GetMemberValue<Zapujcka>(nameof(Zapujcka), ref _Zapujcka); }
            set { SetMemberValue(nameof(Zapujcka), value, ref _Zapujcka); }
        }


        DruhDokladuZapujckyEnum _DruhDokladu;
        [AXBindable("Druh")]
        public DruhDokladuZapujckyEnum DruhDokladu
        {
            get { return GetMemberValue<DruhDokladuZapujckyEnum>(nameof(DruhDokladu), ref _DruhDokladu); }
            set { SetMemberValue(nameof(DruhDokladu), value, ref _DruhDokladu); }
        }


        Doklad _Doklad;
        [AXBindable("Doklad")]
        public Doklad Doklad
        {
            get { return GetMemberValue<Doklad>(nameof(Doklad), ref _Doklad); }
            set { SetMemberValue(nameof(Doklad), value, ref _Doklad); }
        }


        /// <summary>
        /// This is the fallback source for both invoice properties below when no invoice can be
        /// found through Doklad.
        /// </summary>
        FakturaVystavena _FakturaStornovanehoDL;
        [AXBindable("Faktura stornovaného DL")]
        [NeKopirovat]
        public FakturaVystavena FakturaStornovanehoDL
        {
            get { return GetMemberValue<FakturaVystavena>(nameof(FakturaStornovanehoDL), ref _FakturaStornovanehoDL); }
            set { SetMemberValue(nameof(FakturaStornovanehoDL), value, ref _FakturaStornovanehoDL); }
        }


        DateTime? _KeDni;
        [AXBindable("Ke dni")]
        public DateTime? KeDni
        {
            get { return GetMemberValue<DateTime?>(nameof(KeDni), ref _KeDni); }
            set { SetMemberValue(nameof(KeDni), value, ref _KeDni); }
        }


        /// <summary>
        /// The alias takes the SkupinaFakturyVystavene rows whose Podklad is exactly a DodaciList
        /// with the same Oid as this record's Doklad, and yields the greatest Faktura.ThisString
        /// among them.
        /// </summary>
        [AXBindable("Faktura")]
        [PersistentAlias("[<SkupinaFakturyVystavene>][IsExactType(Podklad,'Alvilia.Aplikace.DodaciList') and Podklad.Oid=^.Doklad.Oid].Max(Faktura.ThisString)")]
        public string FakturakDL
        {
            // When the alias evaluates to null, for example because no row matches, the stored
            // invoice of the cancelled delivery note is used instead. If that is unset too, the
            // result is null.
            get { return this.AXEvaluateAlias<string>(nameof(FakturakDL), true, false) ?? FakturaStornovanehoDL?.ThisString; }
        }


        [AXBindable("Faktura Oid")]
        [PersistentAlias("[<SkupinaFakturyVystavene>][IsExactType(Podklad,'Alvilia.Aplikace.DodaciList') and Podklad.Oid=^.Doklad.Oid].Max(Faktura.Oid)")]
        public Int32 FakturakDLOid
        {
            // The getter does not evaluate its alias. It reads the invoice straight from Doklad
            // when that is a DodaciList with a Faktura, otherwise it falls back to
            // FakturaStornovanehoDL, and it returns 0 when neither exists.
            get
            {
                var dlasik = Doklad as DodaciList;

                if (dlasik != null && dlasik.Faktura != null)
                    return dlasik.Faktura.Oid;

                return FakturaStornovanehoDL?.Oid ?? 0;
            }
        }


        /// <summary>
        /// The three settlement kinds map to their matching cancellation kinds. Every other input,
        /// including kinds that are already cancellations, maps to the generic DL_storno.
        /// </summary>
        public static DruhDokladuZapujckyEnum DejDruhStorna(DruhDokladuZapujckyEnum druhDokladu)
        {
            switch (druhDokladu)
            {
                case DruhDokladuZapujckyEnum.DL_prodej: return DruhDokladuZapujckyEnum.DL_storno_prodej;
                case DruhDokladuZapujckyEnum.DL_průběžný: return DruhDokladuZapujckyEnum.DL_storno_průběžný;
                case DruhDokladuZapujckyEnum.DL_konečný: return DruhDokladuZapujckyEnum.DL_storno_konečný;
                default: return DruhDokladuZapujckyEnum.DL_storno;
            }
        }


        /// <summary>
        /// This reverses DejDruhStorna for the three specific cancellation kinds. Any other value,
        /// including the generic DL_storno, comes back unchanged.
        /// </summary>
        public static DruhDokladuZapujckyEnum DejDruhPredStornem(DruhDokladuZapujckyEnum druhDokladu)
        {
            switch (druhDokladu)
            {
                case DruhDokladuZapujckyEnum.DL_storno_prodej: return DruhDokladuZapujckyEnum.DL_prodej;
                case DruhDokladuZapujckyEnum.DL_storno_průběžný: return DruhDokladuZapujckyEnum.DL_průběžný;
                case DruhDokladuZapujckyEnum.DL_storno_konečný: return DruhDokladuZapujckyEnum.DL_konečný;
                default: return druhDokladu;
            }
        }


        /// <summary>
        /// The result is true only for DL_storno_prodej, DL_storno_průběžný and DL_storno_konečný,
        /// the three kinds that DejDruhPredStornem changes. DL_storno gives false because it maps
        /// to itself.
        /// </summary>
        public static Boolean JeDruhStornaVyuctovani(DruhDokladuZapujckyEnum druhDokladu)
        {
            return (druhDokladu != DejDruhPredStornem(druhDokladu));
        }


        /// <summary>
        /// A cancellation kind is normalised first, so both DL_konečný and DL_storno_konečný give
        /// true, while DL_storno and all unrelated kinds give false.
        /// </summary>
        public static Boolean JeDruhVyuctovani(DruhDokladuZapujckyEnum druhDokladu)
        {
            DruhDokladuZapujckyEnum dokladVhodny = DejDruhPredStornem(druhDokladu);

            if (dokladVhodny is
                  DruhDokladuZapujckyEnum.DL_prodej or
                  DruhDokladuZapujckyEnum.DL_průběžný or
                  DruhDokladuZapujckyEnum.DL_konečný) return true;

            return false;
        }
    }
}
