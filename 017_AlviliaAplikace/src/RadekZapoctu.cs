/*
 * Defines a mutual-offset row and its rule, which ties each row to a PohybSaldokonta ledger
 * movement. Choosing a PolozkaSalda creates or updates that movement and copies the item's amounts
 * into the row. Clearing the item or removing the row deletes the movement. Changing Castka pushes
 * the amount into the movement and recomputes the parent VzajemnyZapocet. PolozkaSalda itself is
 * held only in memory and is restored from the movement for stored rows.
 */
using System;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Change rule for RadekZapoctu rows; it keeps the row's movement in step with the row under
    /// the NaPostSetMemberValue, NaRemove and NaChanged reasons.
    /// </summary>
    [AXProxy(typeof(RadekZapoctu))]
    public class RadekZapoctuValidace : AXDataRule<RadekZapoctu>
    {
        public RadekZapoctuValidace(AXSpace dataSpace)
            : base(dataSpace)
        { }

        public override void OnChanged(RadekZapoctu data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e); //na začátek!

            // PolozkaSalda is non-persistent, so a stored row that has a movement takes it back
            // from the movement; validations are suspended for the assignment and resumed right
            // after.
            if (e.Reason == IAXObjectChangedReasonEnum.NaPostSetMemberValue && !data.IsNew && data.PohybSaldokonta != null)
            {
                base.SuspendValidations();
                data.PolozkaSalda = data.PohybSaldokonta.PolozkaSalda;
                base.ResumeValidations();
            }

            // Removing the row deletes its movement along with it.
            if (e.Reason == IAXObjectChangedReasonEnum.NaRemove && data.PohybSaldokonta != null)
            {
                data.PohybSaldokonta.Delete();
            }

            if (e.Reason == IAXObjectChangedReasonEnum.NaChanged)
            {
                // Detaching the row from a VzajemnyZapocet makes the former document recalculate.
                if (e.PropertyName == "Doklad" && data.Doklad == null && e.OldValue is VzajemnyZapocet)
                {
                    (e.OldValue as VzajemnyZapocet).PrepoctiDoklad();
                }

                if (e.PropertyName == "PolozkaSalda")
                {
                    // Clearing the ledger item deletes the movement and clears the reference in
                    // PohybSaldokonta.
                    if (data.PolozkaSalda == null)
                    {
                        if (data.PohybSaldokonta != null)
                        {
                            data.PohybSaldokonta.Delete();
                            data.PohybSaldokonta = null;
                        }
                    }
                    else
                    {
                        if (data.PohybSaldokonta == null)
                        {
                            // A movement is created on the first selection and reused on later
                            // ones, so the row refers to at most one.
                            data.PohybSaldokonta = new PohybSaldokonta(data.Session);
                        }
                        data.PohybSaldokonta.PolozkaSalda = data.PolozkaSalda;
                        data.PohybSaldokonta.Druh = DruhPohybuSaldaOperativniEnum.Započteno;
                        // Without a Doklad, the movement's date is DateTime.MinValue and its
                        // Objekt is null.
                        data.PohybSaldokonta.Datum = data.Doklad?.Datum ?? DateTime.MinValue;
                        data.PohybSaldokonta.Objekt = data.Doklad?.GUID;
                        // Receivables are booked on the Oni side; any other item goes on the My
                        // side.
                        if (data.PolozkaSalda.JePohledavka)
                        {
                            data.PohybSaldokonta.Strana = StranaPohybuSaldokonta.Oni;
                        }
                        else
                        {
                            data.PohybSaldokonta.Strana = StranaPohybuSaldokonta.My;
                        }
                        // Example: an item with CastkaPredpis 1000 and 400 still to pay gives
                        // CastkaPredpis 1000, CastkaZbyvaPred 400 and Castka 400, so CastkaZbyvaPo
                        // is 0. By default the row offsets the full remainder.
                        data.CastkaPredpis = data.PolozkaSalda.CastkaPredpis;
                        data.CastkaZbyvaPred = data.PolozkaSalda.CastkaZbyvaUhradit;
                        data.Castka = data.PolozkaSalda.CastkaZbyvaUhradit;
                    }
                }

                // The movement's amount mirrors Castka, and the parent document recalculates its
                // totals.
                if (e.PropertyName == "Castka")
                {
                    if (data.PohybSaldokonta != null)
                    {
                        data.PohybSaldokonta.Castka = data.Castka;
                    }
                    if (data.Doklad != null)
                    {
                        data.Doklad.PrepoctiDoklad();
                    }
                }
            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                return new Collection<string>()
               {
                    "PolozkaSalda",
                    "Doklad",
                    "Castka"
               };
            }
        }
    }

    /// <summary>
    /// Persistent offset row; Doklad links it to its VzajemnyZapocet through the VZ-Radky
    /// association.
    /// </summary>
    [DataInfo("Řádek vzájemného zápočtu")]
    public class RadekZapoctu : DatovyObjekt
    {
        private VzajemnyZapocet _Doklad;
        private PohybSaldokonta _PohybSaldokonta;
        private PolozkaSaldokonta _PolozkaSalda;
        private decimal _Castka;
        private decimal _CastkaPredpis;
        private decimal _CastkaZbyvaPred;
        private string _Poznamka;

        public RadekZapoctu(Session session)
            : base(session)
        { }

        public override bool GenerujeGUID
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The short description is the ledger item's ThisString, or an empty string when no item
        /// is selected.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return PolozkaSalda?.ThisString ?? "";
        }

        [Association("VZ-Radky")]
        [AXBindable("Doklad")]
        public VzajemnyZapocet Doklad
        {
            get { return GetMemberValue<VzajemnyZapocet>("Doklad", ref _Doklad); }
            set { SetMemberValue<VzajemnyZapocet>("Doklad", value, ref _Doklad); }
        }

        [AXBindable("Pohyb salda")]
        [PevnaVazba]
        [NeKopirovat]
        public PohybSaldokonta PohybSaldokonta
        {
            get { return GetMemberValue<PohybSaldokonta>("PohybSaldokonta", ref _PohybSaldokonta); }
            set { SetMemberValue<PohybSaldokonta>("PohybSaldokonta", value, ref _PohybSaldokonta); }
        }

        /// <summary>
        /// Ledger item read through the stored movement, unlike PolozkaSalda, which is held only in
        /// memory.
        /// </summary>
        [AXBindable("Saldokonto")]
        [PersistentAlias("PohybSaldokonta.PolozkaSalda")]
        public PolozkaSaldokonta PolozkaSalda1
        {
            get
            {
                return AXEvaluateAlias<PolozkaSaldokonta>("PolozkaSalda1");
            }
        }

        [AXBindable("Druh")]
        [PersistentAlias("PohybSaldokonta.PolozkaSalda.Druh")]
        public DruhPolozkySaldaEnum Druh
        {
            get { return AXEvaluateAlias<DruhPolozkySaldaEnum>("Druh"); }
        }

        [AXBindable("VS")]
        [PersistentAlias("PohybSaldokonta.PolozkaSalda.VariabilniSymbol")]
        public string VS
        {
            get { return AXEvaluateAlias<string>("VS"); }
        }

        [AXBindable("Ze dne")]
        [PersistentAlias("PohybSaldokonta.PolozkaSalda.DatumVzniku")]
        public DateTime ZeDne
        {
            get { return AXEvaluateAlias<DateTime>("ZeDne"); }
        }

        [AXBindable("Částka salda", "n2")]
        [NonPersistent]
        public decimal PohybSalda_castka
        {
            // Returns 0 while no PolozkaSalda is selected, even if a movement exists; the setter
            // writes straight into the movement and does nothing without one.
            get { if (PolozkaSalda == null) return 0;  return PohybSaldokonta?.Castka ?? 0; }
            set { if (PohybSaldokonta != null) { PohybSaldokonta.Castka = value; } }
        }

        [AXBindable("Saldo")]
        [NonPersistent]
        public PolozkaSaldokonta PolozkaSalda
        {
            get { return GetMemberValue<PolozkaSaldokonta>("PolozkaSalda", ref _PolozkaSalda); }
            set { SetMemberValue<PolozkaSaldokonta>("PolozkaSalda", value, ref _PolozkaSalda); }
        }

        [AXBindable("Započteno", "n2")]
        public decimal Castka
        {
            get { return GetMemberValue<decimal>("Castka", ref _Castka); }
            set { SetMemberValue<decimal>("Castka", value, ref _Castka); }
        }

        /// <summary>
        /// True when Castka is non-zero. Setting it to true offsets the whole CastkaZbyvaPred, and
        /// setting it to false makes Castka 0; with 400 remaining, ticking it gives Castka 400.
        /// </summary>
        [AXBindable("Započíst?")]
        [PersistentAlias("Castka != 0")]
        public bool Zapocist
        {
            get
            {
                return Castka != 0;
            }
            set
            {
                if (value)
                {
                    Castka = CastkaZbyvaPred;
                }
                else
                {
                    Castka = 0;
                }
            }
        }

        [AXBindable("Částka", "n2")]
        public decimal CastkaPredpis
        {
            get { return GetMemberValue<decimal>("CastkaPredpis", ref _CastkaPredpis); }
            set { SetMemberValue<decimal>("CastkaPredpis", value, ref _CastkaPredpis); }
        }

        [AXBindable("Zbývá uhradit", "n2")]
        public decimal CastkaZbyvaPred
        {
            get { return GetMemberValue<decimal>("CastkaZbyvaPred", ref _CastkaZbyvaPred); }
            set { SetMemberValue<decimal>("CastkaZbyvaPred", value, ref _CastkaZbyvaPred); }
        }

        /// <summary>
        /// Amount remaining after this offset; for example, 400 remaining with Castka 150 gives
        /// 250.
        /// </summary>
        [AXBindable("Zbývá po zápočtu", "n2")]
        [PersistentAlias("CastkaZbyvaPred-Castka")]
        [AXCalculated("CastkaZbyvaPred", "Castka")]
        public decimal CastkaZbyvaPo
        {
            get { return AXEvaluateAlias<decimal>("CastkaZbyvaPo"); }
        }

        [AXBindable("Poznámka")]
        [Size(SizeAttribute.Unlimited)]
        public string Poznamka
        {
            get { return GetMemberValue<string>("Poznamka", ref _Poznamka); }
            set { SetMemberValue<string>("Poznamka", value, ref _Poznamka); }
        }

    }
}
