/*
 * Persistent line that belongs to a Doklad through the Doklad-RadkyDPH association. It holds a
 * SkupinaDPH, a Datum, base and tax amounts kept as CM/KC pairs, and several flags. CelkemCM and
 * CelkemKC are not persisted. DatumPorizeni, DatumVystaveni and EvidencniCisloZalohy are computed
 * from Doklad and DokladZaloha, with PersistentAlias expressions giving the query-side form.
 * doplnZbytekDokladu adds the document's remaining difference onto the line, and
 * prepoctiNaNarodniMenu derives the KC amounts from the CM ones using the document's rate.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace;

namespace Alvilia.Aplikace
{
    [DataInfo("Řádek DPH")]
    public class RadekDPH : DatovyObjekt
    {
        public RadekDPH(Session session) : base(session) { }

        public override bool GenerujeGUID => false;

        /// <summary>
        /// Returns true only when this line's SkupinaDPH matches the given one and the line has no
        /// DokladZaloha. A match is either the same instance or an equal Oid greater than 0. A null
        /// group on either side gives false, and groups whose Oid is not positive can match only as
        /// the same instance.
        /// </summary>
        public bool JeProSkupinuBezZalohy(SkupinaDPH skupinaDPH)
        {
            if (SkupinaDPH != null && skupinaDPH != null)
            {
                if (SkupinaDPH == skupinaDPH || (SkupinaDPH.Oid > 0 && SkupinaDPH.Oid == skupinaDPH.Oid))
                    return DokladZaloha == null;
            }
            return false;
        }

        /// <summary>
        /// Fixed member order: Datum and SkupinaDPH come first, then the base, liability and
        /// deduction amounts, each CM before its KC counterpart.
        /// </summary>
        public override string[] DejPoradiKopirovanychClenu()
        {
            return new string[] { nameof(Datum), nameof(SkupinaDPH), nameof(ZakladCM), nameof(ZakladKC), nameof(DanPovinnostCM), nameof(DanPovinnostKC), nameof(DanOdpocetCM), nameof(DanOdpocetKC) };
        }
        #region Vlastnosti

        private MesicDPH _MesicDPH;
        [AXBindable("Měsíc DPH")]
        public MesicDPH MesicDPH { get => GetMemberValue(nameof(MesicDPH), ref _MesicDPH); set => SetMemberValue(nameof(MesicDPH), value, ref _MesicDPH); }

        private DateTime _Datum;
        [AXBindable("DUZP (DPPD)")]
        public DateTime Datum { get => GetMemberValue(nameof(Datum), ref _Datum); set => SetMemberValue(nameof(Datum), value, ref _Datum); }


        /// <summary>
        /// nameof only supplies the member name, so the alias resolves to Doklad.DatumPorizeni for
        /// any Doklad type.
        /// </summary>
        [AXBindable("Datum pořízení")]
        [PersistentAlias(nameof(Doklad) + "." + nameof(FakturaVystavena.DatumPorizeni))]
        public DateTime DatumPorizeni => Doklad.DatumPorizeni;

        /// <summary>
        /// In queries the alias takes DatumVystaveni from the FakturaDosla or ZalohaDosla whose Oid
        /// equals Doklad, using Max over that match, and falls back to this line's Datum. The C#
        /// getter returns null for any other document type.
        /// </summary>
        [AXBindable("Datum vystavení")]
        [PersistentAlias($"iif(IsExactType(Doklad,'Alvilia.Aplikace.{nameof(FakturaDosla)}'),[<{nameof(FakturaDosla)}>][Oid=^.Doklad].Max({nameof(FakturaDosla.DatumVystaveni)}),iif(IsExactType(Doklad,'Alvilia.Aplikace.{nameof(ZalohaDosla)}'),[<{nameof(ZalohaDosla)}>][Oid=^.Doklad].Max({nameof(ZalohaDosla.DatumVystaveni)}),{nameof(RadekDPH.Datum)}))")]
        public DateTime? DatumVystaveni => Doklad is FakturaDosla item1 ? item1.DatumVystaveni : Doklad is ZalohaDosla item2 ? item2.DatumVystaveni : default(DateTime?);




        /// <summary>
        /// The association name Doklad-RadkyDPH pairs this reference with the matching collection
        /// on Doklad.
        /// </summary>
        [Association("Doklad-RadkyDPH")]
        [AXBindable("Doklad")]
        public Doklad Doklad { get => GetMemberValue(nameof(Doklad), ref _Doklad); set => SetMemberValue(nameof(Doklad), value, ref _Doklad); }
        private Doklad _Doklad;

        private string _EvidencniCisloDD;
        [AXBindable("Evidenční číslo DD")]
        public string EvidencniCisloDD { get => GetMemberValue(nameof(EvidencniCisloDD), ref _EvidencniCisloDD); set => SetMemberValue(nameof(EvidencniCisloDD), value, ref _EvidencniCisloDD); }

        /// <summary>
        /// Stored as a non-nullable column whose database default is false.
        /// </summary>
        private bool _CekaNaSchvaleni;
        [AXBindable("Čeká na schválení")]
        [Nullable(false)]
        [ColumnDefaultValue(false)]
        public bool CekaNaSchvaleni { get => GetMemberValue(nameof(CekaNaSchvaleni), ref _CekaNaSchvaleni); set => SetMemberValue(nameof(CekaNaSchvaleni), value, ref _CekaNaSchvaleni); }

        private SkupinaDPH _SkupinaDPH;
        [AXBindable("Skupina DPH", ShortDisplayName = "DPH")]
        public SkupinaDPH SkupinaDPH { get => GetMemberValue(nameof(SkupinaDPH), ref _SkupinaDPH); set => SetMemberValue(nameof(SkupinaDPH), value, ref _SkupinaDPH); }

        private PredmetPlneniDPH _PredmetPlneni;
        [AXBindable("Předmět plnění")]
        public PredmetPlneniDPH PredmetPlneni { get => GetMemberValue(nameof(PredmetPlneni), ref _PredmetPlneni); set => SetMemberValue(nameof(PredmetPlneni), value, ref _PredmetPlneni); }

        private decimal _DanOdpocetCM;
        [AXBindable("Odpočet CM", "n2")]
        public decimal DanOdpocetCM { get => GetMemberValue(nameof(DanOdpocetCM), ref _DanOdpocetCM); set => SetMemberValue(nameof(DanOdpocetCM), value, ref _DanOdpocetCM); }

        private decimal _DanOdpocetKC;
        [AXBindable("Odpočet", "n2")]
        public decimal DanOdpocetKC { get => GetMemberValue(nameof(DanOdpocetKC), ref _DanOdpocetKC); set => SetMemberValue(nameof(DanOdpocetKC), value, ref _DanOdpocetKC); }

        private decimal _DanPovinnostCM;
        [AXBindable("Povinnost CM", "n2")]
        public decimal DanPovinnostCM { get => GetMemberValue(nameof(DanPovinnostCM), ref _DanPovinnostCM); set => SetMemberValue(nameof(DanPovinnostCM), value, ref _DanPovinnostCM); }

        private decimal _DanPovinnostKC;
        [AXBindable("Povinnost", "n2")]
        public decimal DanPovinnostKC { get => GetMemberValue(nameof(DanPovinnostKC), ref _DanPovinnostKC); set => SetMemberValue(nameof(DanPovinnostKC), value, ref _DanPovinnostKC); }

        private Doklad _DokladZaloha;
        [AXBindable("Doklad zálohy")]
        public Doklad DokladZaloha { get => GetMemberValue(nameof(DokladZaloha), ref _DokladZaloha); set => SetMemberValue(nameof(DokladZaloha), value, ref _DokladZaloha); }

        private decimal _ZakladCM;
        [AXBindable("Základ CM", "n2")]
        public decimal ZakladCM { get => GetMemberValue(nameof(ZakladCM), ref _ZakladCM); set => SetMemberValue(nameof(ZakladCM), value, ref _ZakladCM); }

        private decimal _ZakladKC;
        [AXBindable("Základ", "n2")]
        public decimal ZakladKC { get => GetMemberValue(nameof(ZakladKC), ref _ZakladKC); set => SetMemberValue(nameof(ZakladKC), value, ref _ZakladKC); }

        /// <summary>
        /// Not stored. doplnZbytekDokladu adds to it when prices include tax, so the value lives
        /// only in memory.
        /// </summary>
        private decimal _CelkemCM;
        [AXBindable("Celkem CM")]
        [NonPersistent]
        public decimal CelkemCM { get => GetMemberValue(nameof(CelkemCM), ref _CelkemCM); set => SetMemberValue(nameof(CelkemCM), value, ref _CelkemCM); }

        private decimal _CelkemKC;
        [AXBindable("Celkem")]
        [NonPersistent]
        public decimal CelkemKC { get => GetMemberValue(nameof(CelkemKC), ref _CelkemKC); set => SetMemberValue(nameof(CelkemKC), value, ref _CelkemKC); }

        private string _DIC;
        [AXBindable("Dič")]
        public string DIC { get => GetMemberValue(nameof(DIC), ref _DIC); set => SetMemberValue(nameof(DIC), value, ref _DIC); }

        private KodRezimuPlneniDPHEnum _RezimPlneni;
        [AXBindable("Režim plnění")]
        public KodRezimuPlneniDPHEnum RezimPlneni { get => GetMemberValue(nameof(RezimPlneni), ref _RezimPlneni); set => SetMemberValue(nameof(RezimPlneni), value, ref _RezimPlneni); }


        private DruhDanovehoDokladuEnum _DruhDokladu;
        [AXBindable("Druh dokladu")]
        public DruhDanovehoDokladuEnum DruhDokladu { get => GetMemberValue(nameof(DruhDokladu), ref _DruhDokladu); set => SetMemberValue(nameof(DruhDokladu), value, ref _DruhDokladu); }


        private bool _PouzitPomer;
        [AXBindable("Je použit poměr?")]
        public bool PouzitPomer { get => GetMemberValue(nameof(PouzitPomer), ref _PouzitPomer); set => SetMemberValue(nameof(PouzitPomer), value, ref _PouzitPomer); }

        private bool _Kratit;

        [AXBindable("Krátit")]
        public bool Kratit { get => GetMemberValue(nameof(Kratit), ref _Kratit); set => SetMemberValue(nameof(Kratit), value, ref _Kratit); }

        private string _KH;
        [AXBindable("KH")]
        public string KH { get => GetMemberValue(nameof(KH), ref _KH); set => SetMemberValue(nameof(KH), value, ref _KH); }

        /// <summary>
        /// Returns DokladZaloha's EvidencniCisloDD when DokladZaloha is set. Otherwise it returns
        /// Doklad's own EvidencniCisloDD when Doklad is exactly a ZalohaVystavena or ZalohaDosla,
        /// and otherwise an empty string. The value is read through the cached alias.
        /// </summary>
        [AXBindable("Ev.číslo zálohy")]
        [PersistentAlias($"iif(IsNull(DokladZaloha), iif(IsExactType(Doklad,'Alvilia.Aplikace.{nameof(ZalohaVystavena)}') or IsExactType(Doklad,'Alvilia.Aplikace.{nameof(ZalohaDosla)}'),{nameof(Doklad)}.{nameof(Doklad.EvidencniCisloDD)},''),DokladZaloha.{nameof(DokladZaloha.EvidencniCisloDD)})")]
        public string EvidencniCisloZalohy { get => AXEvaluateAliasCached<string>(nameof(EvidencniCisloZalohy)); }

        private bool _PorizeniMajetku;
        [AXBindable("Pořízení majetku?", ShortDisplayName = "Poř.maj.")]
        [Nullable(false)]
        [DefaultValue(false)]
        public bool PorizeniMajetku
        {
            get => GetMemberValue(nameof(PorizeniMajetku), ref _PorizeniMajetku);
            set => SetMemberValue(nameof(PorizeniMajetku), value, ref _PorizeniMajetku);
        }
        #endregion
        /// <summary>
        /// Acts only for FakturaDosla and ZalohaDosla, adding CastkaPredpis − Castka onto this
        /// line. With JsouCenySDPH the difference goes into CelkemCM as is. Without it, the
        /// difference goes into ZakladCM: whole when the group has both JePovinnost and JeOdpocet,
        /// otherwise with tax at Sazba removed. Any other Doklad, including null, leaves the line
        /// unchanged.
        /// </summary>
        public void doplnZbytekDokladu()
        {
            if (this.Doklad is FakturaDosla)
            {
                FakturaDosla dfDoplnit = (FakturaDosla)Doklad;
                if (dfDoplnit.JsouCenySDPH)
                    this.CelkemCM += (dfDoplnit.CastkaPredpis - dfDoplnit.Castka);
                else
                {
                    if (this.SkupinaDPH.JePovinnost && this.SkupinaDPH.JeOdpocet)
                    {
                        this.ZakladCM += (dfDoplnit.CastkaPredpis - dfDoplnit.Castka);
                    }
                    else
                    {
                        // Example: a difference of 121 at Sazba 21 gives 121*100/121 = 100.00
                        // added to ZakladCM. The computation runs in double, is rounded to 2
                        // places, and is then converted back to decimal.
                        this.ZakladCM += Convert.ToDecimal(AXMath.Round(Convert.ToDouble(dfDoplnit.CastkaPredpis-dfDoplnit.Castka) * 100 / (100 + this.SkupinaDPH.Sazba), 2));
                    }
                }
            }
            // Same rule as the FakturaDosla branch, applied to a ZalohaDosla.
            if (this.Doklad is ZalohaDosla)
            {
                ZalohaDosla zfDoplnit = (ZalohaDosla)Doklad;
                if (zfDoplnit.JsouCenySDPH)
                    this.CelkemCM += (zfDoplnit.CastkaPredpis - zfDoplnit.Castka);
                else
                {
                    if (this.SkupinaDPH.JePovinnost && this.SkupinaDPH.JeOdpocet)
                    {
                        this.ZakladCM += (zfDoplnit.CastkaPredpis - zfDoplnit.Castka);
                    }
                    else
                    {
                        this.ZakladCM += Convert.ToDecimal(AXMath.Round(Convert.ToDouble(zfDoplnit.CastkaPredpis-zfDoplnit.Castka) * 100 / (100 + this.SkupinaDPH.Sazba), 2));
                    }
                }
            }

        }
        /// <summary>
        /// Recomputes ZakladKC, DanOdpocetKC and DanPovinnostKC from their CM amounts. Nothing
        /// changes when there is no Doklad, when a FakturaDosla has ManualniKorekceDPH, or when the
        /// document has ManualniKorekceDPHBezPrepoctuKurzem.
        /// </summary>
        public void prepoctiNaNarodniMenu()
        {
            if (this.Doklad == null)
                return;
            if (this.Doklad is FakturaDosla fd)
            {
                if (fd.ManualniKorekceDPH)
                    return;
            }

            if (this.Doklad.ManualniKorekceDPHBezPrepoctuKurzem)
                return;
            // The rate starts as KurzDPH, with 0 read as 1. A rate of 1 is then replaced by
            // KurzMeny when that differs from 1, so KurzDPH 0 with KurzMeny 25 gives 25.
            decimal kurz = Convert.ToDecimal(this.Doklad.KurzDPH);
            if (kurz == 0M)
                kurz = 1;
            if (kurz == 1 && this.Doklad.KurzMeny != 1)
                kurz = Convert.ToDecimal(this.Doklad.KurzMeny);
            // A line tied to a DokladZaloha keeps its KC amounts whenever the chosen rate is not
            // 1.
            if (kurz != 1 && this.DokladZaloha != null)
                return;
            // NeprimaKotace divides by the rate; otherwise the amounts are multiplied by it.
            // ZakladCM 100 at rate 25 gives 4.00 or 2500.00, each rounded to 2 places.
            if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
            {
                this.ZakladKC = AXMath.Round(this.ZakladCM / kurz, 2);
                this.DanOdpocetKC = AXMath.Round(this.DanOdpocetCM / kurz, 2);
                this.DanPovinnostKC = AXMath.Round(this.DanPovinnostCM / kurz , 2);
            }
            else
            {
                this.ZakladKC = AXMath.Round(this.ZakladCM * kurz, 2);
                this.DanOdpocetKC = AXMath.Round(this.DanOdpocetCM * kurz, 2);
                this.DanPovinnostKC = AXMath.Round(this.DanPovinnostCM * kurz, 2);
            }
        }
    }
}
