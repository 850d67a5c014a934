/*
 * Stores one JMHZ submission as a persistent record. It holds its period, variable symbol,
 * submission type, its own identifier and the identifier of the regular submission it refers to,
 * correction order, sending mode, status, key dates, VREP message data, file name and result text,
 * plus its per-employee entries. Only the DatumOdeslani setter has logic. The first time a send
 * date is set outside loading and saving, it moves the sending mode and status forward from their
 * initial values. For a storno submission, it also finds the referenced regular submission in the
 * same session and marks it cancelled.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("JMHZ hlášení")]
    [Mzdy]
    public class JMHZHlaseni : DatovyObjekt
    {
        public JMHZHlaseni(Session session) : base(session) { }
        int _Rok;
        [AXBindable("Rok")]
        public int Rok
        {
            get { return GetMemberValue(nameof(Rok), ref _Rok); }
            set { SetMemberValue(nameof(Rok), value, ref _Rok); }
        }
        int _Mesic;
        [AXBindable("Měsíc")]
        public int Mesic
        {
            get { return GetMemberValue(nameof(Mesic), ref _Mesic); }
            set { SetMemberValue(nameof(Mesic), value, ref _Mesic); }
        }
        string _VariabilniSymbol;
        [AXBindable("Variabilní symbol")]
        [Size(20)]
        public string VariabilniSymbol
        {
            get { return GetMemberValue(nameof(VariabilniSymbol), ref _VariabilniSymbol); }
            set { SetMemberValue(nameof(VariabilniSymbol), value, ref _VariabilniSymbol); }
        }
        JMHZTypPodaniEnum _TypPodani;
        [AXBindable("Typ podání")]
        public JMHZTypPodaniEnum TypPodani
        {
            get { return GetMemberValue(nameof(TypPodani), ref _TypPodani); }
            set { SetMemberValue(nameof(TypPodani), value, ref _TypPodani); }
        }
        /// <summary>
        /// Indexed because OznacRadneHlaseniJakoStornovanePokudJeStorno looks submissions up by
        /// this value. A size of 36 matches the hyphenated text form of a GUID.
        /// </summary>
        string _IdPodani;
        [AXBindable("GUID JMHZ")]
        [Indexed]
        [Size(36)]
        public string IdPodani
        {
            get { return GetMemberValue(nameof(IdPodani), ref _IdPodani); }
            set { SetMemberValue(nameof(IdPodani), value, ref _IdPodani); }
        }
        /// <summary>
        /// For a storno submission, this holds the IdPodani of the regular submission it cancels,
        /// and the DatumOdeslani setter follows this link.
        /// </summary>
        string _IdRadnehoPodani;
        [AXBindable("GUID řádného hlášení")]
        [Size(36)]
        public string IdRadnehoPodani
        {
            get { return GetMemberValue(nameof(IdRadnehoPodani), ref _IdRadnehoPodani); }
            set { SetMemberValue(nameof(IdRadnehoPodani), value, ref _IdRadnehoPodani); }
        }
        int _PoradiOpravy;
        [AXBindable("Pořadí opravy")]
        public int PoradiOpravy
        {
            get { return GetMemberValue(nameof(PoradiOpravy), ref _PoradiOpravy); }
            set { SetMemberValue(nameof(PoradiOpravy), value, ref _PoradiOpravy); }
        }
        JMHZZpusobOdeslaniEnum _ZpusobOdeslani;
        [AXBindable("Způsob odeslání")]
        public JMHZZpusobOdeslaniEnum ZpusobOdeslani
        {
            get { return GetMemberValue(nameof(ZpusobOdeslani), ref _ZpusobOdeslani); }
            set { SetMemberValue(nameof(ZpusobOdeslani), value, ref _ZpusobOdeslani); }
        }
        JMHZStavHlaseniEnum _Stav;
        [AXBindable("Stav")]
        public JMHZStavHlaseniEnum Stav
        {
            get { return GetMemberValue(nameof(Stav), ref _Stav); }
            set { SetMemberValue(nameof(Stav), value, ref _Stav); }
        }
        DateTime? _DatumVygenerovani;
        [AXBindable("Datum vygenerování")]
        public DateTime? DatumVygenerovani
        {
            get { return GetMemberValue(nameof(DatumVygenerovani), ref _DatumVygenerovani); }
            set { SetMemberValue(nameof(DatumVygenerovani), value, ref _DatumVygenerovani); }
        }
        DateTime? _DatumOdeslani;
        [AXBindable("Datum odeslání")]
        public DateTime? DatumOdeslani
        {
            get { return GetMemberValue(nameof(DatumOdeslani), ref _DatumOdeslani); }
            set
            {
                // The old value is read before it is overwritten, so the null-to-value change can
                // be detected below.
                var puvodniHodnota = DatumOdeslani;
                SetMemberValue(nameof(DatumOdeslani), value, ref _DatumOdeslani);

                // Runs only on a user or code edit, not while the framework loads or saves the
                // record, and only the first time a send date appears. Changing one send date to
                // another, or clearing it, does nothing extra.
                if (!IsLoading && !IsSaving &&
                    value.HasValue &&
                    !puvodniHodnota.HasValue)
                {
                    // Only a sending mode that is still unset or "saved only" is changed to
                    // manual, so an explicitly chosen mode is kept.
                    if (ZpusobOdeslani == JMHZZpusobOdeslaniEnum.Neuvedeno ||
                        ZpusobOdeslani == JMHZZpusobOdeslaniEnum.Pouze_uloženo)
                    {
                        ZpusobOdeslani = JMHZZpusobOdeslaniEnum.Ručně;
                    }

                    // Only a status that is still "generated" or "unknown" becomes "sent", so any
                    // later status is left as it is.
                    if (Stav == JMHZStavHlaseniEnum.Vygenerováno ||
                        Stav == JMHZStavHlaseniEnum.Neznámý_stav)
                    {
                        Stav = JMHZStavHlaseniEnum.Odesláno;
                    }

                    OznacRadneHlaseniJakoStornovanePokudJeStorno();
                }
            }
        }
        DateTime? _DatumVysledku;
        [AXBindable("Datum výsledku")]
        public DateTime? DatumVysledku
        {
            get { return GetMemberValue(nameof(DatumVysledku), ref _DatumVysledku); }
            set { SetMemberValue(nameof(DatumVysledku), value, ref _DatumVysledku); }
        }
        VREPZprava _VREPZprava;
        [AXBindable("VREP zpráva")]
        public VREPZprava VREPZprava
        {
            get { return GetMemberValue(nameof(VREPZprava), ref _VREPZprava); }
            set { SetMemberValue(nameof(VREPZprava), value, ref _VREPZprava); }
        }
        string _CorrelationID;
        [AXBindable("CorrelationID VREP")]
        [Size(64)]
        public string CorrelationID
        {
            get { return GetMemberValue(nameof(CorrelationID), ref _CorrelationID); }
            set { SetMemberValue(nameof(CorrelationID), value, ref _CorrelationID); }
        }
        int _PocetFormularu;
        [AXBindable("Počet formulářů")]
        public int PocetFormularu
        {
            get { return GetMemberValue(nameof(PocetFormularu), ref _PocetFormularu); }
            set { SetMemberValue(nameof(PocetFormularu), value, ref _PocetFormularu); }
        }
        string _NazevSouboru;
        [AXBindable("Název souboru")]
        [Size(255)]
        public string NazevSouboru
        {
            get { return GetMemberValue(nameof(NazevSouboru), ref _NazevSouboru); }
            set { SetMemberValue(nameof(NazevSouboru), value, ref _NazevSouboru); }
        }
        string _Poznamka;
        [AXBindable("Poznámka")]
        [Size(256)]
        public string Poznamka
        {
            get { return GetMemberValue(nameof(Poznamka), ref _Poznamka); }
            set { SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }
        }
        string _VysledekPodani;
        /// <summary>
        /// Size -1 maps to an unlimited text column in XPO, so a result text of any length fits.
        /// </summary>
        [AXBindable("Výsledek podání")]
        [Size(-1)]
        public string VysledekPodani
        {
            get { return GetMemberValue(nameof(VysledekPodani), ref _VysledekPodani); }
            set { SetMemberValue(nameof(VysledekPodani), value, ref _VysledekPodani); }
        }
        /// <summary>
        /// The per-employee entries belong to this submission through the named association. Each
        /// entry points back to its submission on the other side.
        /// </summary>
        [AXBindable("Hlášení zaměstnanců")]
        [Association("JMHZHlaseni-HlaseniZamestnancu"), PevnaVazba]
        public XPCollection<ZamestnanecHlaseni> HlaseniZamestnancu { get => GetCollection<ZamestnanecHlaseni>(); }

        /// <summary>
        /// The period appears as Mesic/Rok only when both values are positive. Trim removes only
        /// the outer spaces, so an empty period leaves a double space between the type and the
        /// variable symbol.
        /// </summary>
        public override string DejKratkyPopis()
        {
            var obdobi = Rok > 0 && Mesic > 0
                ? $"{Mesic}/{Rok}"
                : string.Empty;

            return $"{TypPodani} {obdobi} {VariabilniSymbol} {IdPodani}".Trim();
        }

        /// <summary>
        /// Does nothing unless this is a storno with a non-blank reference. It changes the status
        /// of the first regular submission whose IdPodani matches the reference, in the same
        /// session, and does not commit.
        /// </summary>
        private void OznacRadneHlaseniJakoStornovanePokudJeStorno()
        {
            if (TypPodani != JMHZTypPodaniEnum.S_Storno)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(IdRadnehoPodani))
            {
                return;
            }

            var radneHlaseni = Session.Query<JMHZHlaseni>()
                .Where(x => x.TypPodani == JMHZTypPodaniEnum.R_Řádné)
                .Where(x => x.IdPodani == IdRadnehoPodani)
                .FirstOrDefault();

            if (radneHlaseni == null)
            {
                return;
            }

            radneHlaseni.Stav = JMHZStavHlaseniEnum.Stornováno;
        }
    }
}
