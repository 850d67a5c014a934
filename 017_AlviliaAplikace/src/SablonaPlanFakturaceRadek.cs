/*
 * Describes one line of a billing plan template and decides whether that line is billable in a
 * given period. New objects start as monthly with no parity filter, and OnLoaded maps stored
 * values that are not members of the enums back to those same defaults. JeVDanemObdobi first
 * rejects periods outside the PlatnostOd–PlatnostDo window, then picks a rule by Frekvence using
 * the month of obdobiOd, and filters that month through OdpovidaPariteMesice or, for quarterly
 * lines, OdpovidaPariteKvartalu. The owning template calls JeVDanemObdobi on its lines, reached
 * through the PlanFakturace association.
 */
using System;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{


    [DataInfo("Šablona plan fakturace řádek")]
    public class SablonaPlanFakturaceRadek : DatovyObjekt
    {
        public SablonaPlanFakturaceRadek(Session session) : base(session)
        {
        }

        /// <summary>
        /// The three nullable settings start null, which makes KazdeNMesice and Rocne lines
        /// inactive in JeVDanemObdobi until they are filled in.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();

            Frekvence = FrekvencePlanuEnum.Mesicne;
            Parita = ParitaObdobiEnum.Vse;
            IntervalMesicu = null;
            MesicVRoce = null;
            DenVMesici = null;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Záchrana při načítání starých záznamů s Frekvence = 0 nebo nenastaveným Parita
            if (Frekvence == (FrekvencePlanuEnum)0)
                Frekvence = FrekvencePlanuEnum.Mesicne;
            // IsDefined catches any stored number other than 0, 1 or 2; since Vse is 0, a Parita
            // left at the type default is already valid.
            if (!Enum.IsDefined(typeof(ParitaObdobiEnum), Parita))
                Parita = ParitaObdobiEnum.Vse;
        }

        /// <summary>
        /// The association name matches the Radek collection on SablonaPlanFakturace, so this
        /// property is the reference end of that one-to-many link.
        /// </summary>
        [Association("PlanFakturace-Řádky")]
        public SablonaPlanFakturace PlanFakturace
        {
            get { return GetMemberValue<SablonaPlanFakturace>(nameof(PlanFakturace)); }
            set { SetMemberValue(value, nameof(PlanFakturace)); }
        }

        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get { return GetMemberValue<Produkt>(nameof(Produkt)); }
            set { SetMemberValue(value, nameof(Produkt)); }
        }

        [AXBindable("Cena")]
        public decimal Cena
        {
            get { return GetMemberValue<decimal>(nameof(Cena)); }
            set { SetMemberValue(value, nameof(Cena)); }
        }

        [AXBindable("Měna")]
        public Mena Mena
        {
            get { return GetMemberValue<Mena>(nameof(Mena)); }
            set { SetMemberValue(value, nameof(Mena)); }
        }

        [AXBindable("Množství")]
        public decimal Mnozstvi
        {
            get { return GetMemberValue<decimal>(nameof(Mnozstvi)); }
            set { SetMemberValue(value, nameof(Mnozstvi)); }
        }

        [AXBindable("Typ úkolu")]
        public TypUkolu TypUkolu
        {
            get { return GetMemberValue<TypUkolu>(nameof(TypUkolu)); }
            set { SetMemberValue(value, nameof(TypUkolu)); }
        }

        [AXBindable("Platnost od")]
        public DateTime? PlatnostOd
        {
            get { return GetMemberValue<DateTime?>(nameof(PlatnostOd)); }
            set { SetMemberValue(value, nameof(PlatnostOd)); }
        }

        [AXBindable("Platnost do")]
        public DateTime? PlatnostDo
        {
            get { return GetMemberValue<DateTime?>(nameof(PlatnostDo)); }
            set { SetMemberValue(value, nameof(PlatnostDo)); }
        }

        /// <summary>
        /// Members start at 1, so a stored 0 is not a member; OnLoaded maps it to Mesicne,
        /// otherwise JeVDanemObdobi would fall into its default branch and return false.
        /// </summary>
        public enum FrekvencePlanuEnum
        {
            Mesicne = 1,
            KazdeNMesice = 2,
            Kvartalne = 3,
            Rocne = 4,
            Jednorazove = 5
        }

        public enum ParitaObdobiEnum
        {
            Vse = 0,
            Liche = 1,
            Sude = 2
        }

        /// <summary>
        /// Frekvence fakturace pro daný řádek plánu.
        /// </summary>
        [AXBindable("Frekvence")]
        public FrekvencePlanuEnum Frekvence
        {
            get { return GetMemberValue<FrekvencePlanuEnum>(nameof(Frekvence)); }
            set { SetMemberValue(value, nameof(Frekvence)); }
        }

        /// <summary>
        /// Interval v měsících pro frekvenci "Každých N měsíců" (např. 2 = každý druhý měsíc).
        /// Používá se tedy pouze při Frekvence = KazdeNMesice.
        /// </summary>
        [AXBindable("Interval (měsíce)")]
        public int? IntervalMesicu
        {
            get { return GetMemberValue<int?>(nameof(IntervalMesicu)); }
            set { SetMemberValue(value, nameof(IntervalMesicu)); }
        }

        /// <summary>
        /// Měsíc v roce (1–12) pro roční frekvenci. Používá se tedy pouze při Frekvence = Rocne.
        /// </summary>
        [AXBindable("Měsíc v roce")]
        public int? MesicVRoce
        {
            get { return GetMemberValue<int?>(nameof(MesicVRoce)); }
            set { SetMemberValue(value, nameof(MesicVRoce)); }
        }

        /// <summary>
        /// Den v měsíci pro fakturaci.
        /// </summary>
        [AXBindable("Den v měsíci")]
        public int? DenVMesici
        {
            get { return GetMemberValue<int?>(nameof(DenVMesici)); }
            set { SetMemberValue(value, nameof(DenVMesici)); }
        }

        /// <summary>
        /// Parita období pro filtr aktivních měsíců (Vše / Liché / Sudé).
        /// </summary>
        [AXBindable("Parita období")]
        public ParitaObdobiEnum Parita
        {
            get { return GetMemberValue<ParitaObdobiEnum>(nameof(Parita)); }
            set { SetMemberValue(value, nameof(Parita)); }
        }

        [AXBindable("Minimálni fakturace")]
        public decimal MinFakturacniCena
        {
            get { return GetMemberValue<decimal>(nameof(MinFakturacniCena)); }
            set { SetMemberValue(value, nameof(MinFakturacniCena)); }
        }

        public override string DejKratkyPopis()
        {
            // Returns an empty string rather than null when no product is set.
            return Produkt?.Nazev ?? "";
        }

        /// <summary>
        /// Vrací true, pokud platnost řádku přesahuje alespoň částečně dané období.
        /// </summary>
        public bool JeVDanemObdobi(DateTime obdobiOd, DateTime obdobiDo)
        {
            // Časová platnost
            if (PlatnostOd.HasValue && PlatnostOd.Value > obdobiDo) return false;
            // Together with the check above, a line passes when its validity overlaps the period
            // at all; a null end sets no limit on that side, and touching endpoints still count as
            // overlap.
            if (PlatnostDo.HasValue && PlatnostDo.Value < obdobiOd) return false;

            // Aktivní měsíc dle paritní a intervalové logiky
            int mesicOd = obdobiOd.Month;
            // The frequency rules look only at the month and year of obdobiOd; obdobiDo matters
            // below only for Jednorazove, so a period spanning several months is judged by its
            // first month.
            int rokOd = obdobiOd.Year;

            switch (Frekvence)
            {
                case FrekvencePlanuEnum.Mesicne:
                    return OdpovidaPariteMesice(mesicOd);

                case FrekvencePlanuEnum.Kvartalne:
                    // Quarterly lines bill only in the last month of a quarter; e.g. month 6 is
                    // quarter 2, which passes Sude parity but fails Liche.
                    return (mesicOd == 3 || mesicOd == 6 || mesicOd == 9 || mesicOd == 12) && OdpovidaPariteKvartalu(mesicOd);

                case FrekvencePlanuEnum.KazdeNMesice:
                    if (!IntervalMesicu.HasValue || !PlatnostOd.HasValue)
                        return false;
                    // Counts calendar months from the month of PlatnostOd, ignoring days: start in
                    // November, period in March of the next year gives 1*12 + (3 - 11) = 4, a
                    // billing month for interval 2 but not for 3. Negative counts, before the
                    // start, are rejected.
                    int mesicuOd = (rokOd - PlatnostOd.Value.Year) * 12 + (mesicOd - PlatnostOd.Value.Month);
                    if (mesicuOd < 0 || (mesicuOd % IntervalMesicu.Value) != 0)
                        return false;
                    return OdpovidaPariteMesice(mesicOd);

                case FrekvencePlanuEnum.Rocne:
                    // MesicVRoce is compared directly with the month number; if it is null or
                    // names another month, the line is not billable.
                    if (MesicVRoce == null || mesicOd != MesicVRoce)
                        return false;
                    return OdpovidaPariteMesice(mesicOd);

                case FrekvencePlanuEnum.Jednorazove:
                    // A one-off line is active only in the period that contains its PlatnostOd,
                    // both endpoints included; without PlatnostOd it never bills.
                    return PlatnostOd.HasValue && PlatnostOd.Value >= obdobiOd && PlatnostOd.Value <= obdobiDo;

                default:
                    // Reached for stored Frekvence values outside the enum, which then never bill.
                    return false;
            }
        }

        /// <summary>
        /// Vse = každý měsíc; Liche = liché měsíce; Sude = sudé.
        /// </summary>
        private bool OdpovidaPariteMesice(int mesic)
        {
            if (Parita == ParitaObdobiEnum.Vse)
                return true;
            // Months run 1–12, so Liche means January, March and so on; e.g. month 4 with Liche
            // returns false.
            bool jsouSudeMesice = mesic % 2 == 0;
            return Parita == ParitaObdobiEnum.Sude ? jsouSudeMesice : !jsouSudeMesice;
        }

        /// <summary>
        /// Pro Frekvence = Kvartalne - kvartály 1 až 4; Liche = první a třetí (Q1, Q3); Sude = druhý a čtvrtý (Q2, Q4).
        /// </summary>
        private bool OdpovidaPariteKvartalu(int mesic)
        {
            if (Parita == ParitaObdobiEnum.Vse)
                return true;
            // Kvartál 1–4
            int kvartal = (mesic - 1) / 3 + 1;
            // (mesic - 1) / 3 + 1 maps months 1–3 to 1 through 10–12 to 4; e.g. month 9 gives
            // quarter 3, which is odd and so passes only Liche.
            bool jsouSudeKvartaly = kvartal % 2 == 0;
            return Parita == ParitaObdobiEnum.Sude ? jsouSudeKvartaly : !jsouSudeKvartaly;
        }
    }
}
