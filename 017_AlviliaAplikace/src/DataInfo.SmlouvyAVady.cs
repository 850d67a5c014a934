/*
 * Defines two stored record types that hang off an order (Zakazka): contract entries with
 * amendment number, dates and price, and defect entries with number, deadlines, a responsible
 * party and an archive flag. Every property reads and writes its private field through the
 * DatovyObjekt GetMemberValue/SetMemberValue pair, keyed by the property name, so change handling
 * runs through the base class. The Zakazka properties form one end of the XPO associations
 * "Zakazka-Smlouvy" and "Zakazka-Vady". The contract validator scans the Smlouvy side of the first
 * association to number new amendments.
 */
using System;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Smlouva zakázky")]
    public class SmlouvaZakazky : DatovyObjekt
    {
        public SmlouvaZakazky(DevExpress.Xpo.Session session) : base(session) { }

        /// <summary>
        /// Tells the DatovyObjekt base not to generate a GUID for contract records.
        /// </summary>
        public override bool GenerujeGUID => false;

        private Zakazka _Zakazka;
        private string _SmlCislo;
        /// <summary>
        /// Null counts as 0 when the contract validator picks the next amendment number, so a
        /// contract with no number is followed by amendment 1.
        /// </summary>
        private int? _DodatekCislo;
        private DateTime? _DatumPodpisu;
        /// <summary>
        /// Backs DatumPlanZahajeni even though the names differ. The accessors pass the property
        /// name, so change events report DatumPlanZahajeni.
        /// </summary>
        private DateTime? _DatumZahajeni;
        private DateTime? _DatumPlanUkonceni;
        private decimal? _SmluvniCena;
        private string _Poznamka;



        /// <summary>
        /// Setting this on a new contract makes ValidaceSmluvZakazek assign the next amendment
        /// number. The other end of the association is the order's Smlouvy collection.
        /// </summary>
        [AXBindable("Zakazka"), DevExpress.Xpo.Association("Zakazka-Smlouvy")]
        public Zakazka Zakazka
        {
            get { return GetMemberValue(nameof(Zakazka), ref _Zakazka); }
            set { SetMemberValue(nameof(Zakazka), value, ref _Zakazka); }
        }



        [AXBindable("Sml/Obj")]
        public string SmlCislo
        {
            get { return GetMemberValue(nameof(SmlCislo), ref _SmlCislo); }
            set { SetMemberValue(nameof(SmlCislo), value, ref _SmlCislo); }
        }


        [AXBindable("Dodatek č.")]
        public int? DodatekCislo
        {
            get { return GetMemberValue(nameof(DodatekCislo), ref _DodatekCislo); }
            set { SetMemberValue(nameof(DodatekCislo), value, ref _DodatekCislo); }
        }

        [AXBindable("Datum podpisu")]
        public DateTime? DatumPodpisu
        {
            get { return GetMemberValue(nameof(DatumPodpisu), ref _DatumPodpisu); }
            set { SetMemberValue(nameof(DatumPodpisu), value, ref _DatumPodpisu); }
        }

        [AXBindable("Plán zahájení")]
        public DateTime? DatumPlanZahajeni
        {
            get { return GetMemberValue(nameof(DatumPlanZahajeni), ref _DatumZahajeni); }
            set { SetMemberValue(nameof(DatumPlanZahajeni), value, ref _DatumZahajeni); }
        }

        [AXBindable("Termín")]
        public DateTime? DatumPlanUkonceni
        {
            get { return GetMemberValue(nameof(DatumPlanUkonceni), ref _DatumPlanUkonceni); }
            set { SetMemberValue(nameof(DatumPlanUkonceni), value, ref _DatumPlanUkonceni); }
        }


        [AXBindable("Smluvní cena")]
        public decimal? SmluvniCena
        {
            get { return GetMemberValue(nameof(SmluvniCena), ref _SmluvniCena); }
            set { SetMemberValue(nameof(SmluvniCena), value, ref _SmluvniCena); }
        }

        /// <summary>
        /// This note has no Size attribute, so the XPO default string length applies. The defect
        /// note below is unlimited.
        /// </summary>
        [AXBindable("Poznamka")]
        public string Poznamka
        {
            get { return GetMemberValue(nameof(Poznamka), ref _Poznamka); }
            set { SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }
        }
    }

    [DataInfo("Vady zakázky")]
    public class VadyZakazky : DatovyObjekt
    {
        public VadyZakazky(DevExpress.Xpo.Session session) : base(session) { }

        /// <summary>
        /// Defects also skip GUID generation in the DatovyObjekt base.
        /// </summary>
        public override bool GenerujeGUID => false;

        private Zakazka _Zakazka;
        private string _Oznaceni;
        /// <summary>
        /// Non-nullable, so a defect whose number was never set reads as 0.
        /// </summary>
        private int _CisloVady;
        private string _Predmet;
        /// <summary>
        /// Non-nullable, unlike the deadline dates: an unset value is DateTime.MinValue rather than
        /// null.
        /// </summary>
        private DateTime _Datum;
        private DateTime? _DatumOdstraneniPlan;
        private DateTime? _DatumOdstraneniSkutecnost;
        private string _Poznamka;
        private Subjekt _ZodpovednaOsoba;
        private bool _Archiv;

        [AXBindable("Zakazka"), DevExpress.Xpo.Association("Zakazka-Vady")]
        public Zakazka Zakazka
        {
            get { return GetMemberValue(nameof(Zakazka), ref _Zakazka); }
            set { SetMemberValue(nameof(Zakazka), value, ref _Zakazka); }
        }

        [AXBindable("Označení vady")]
        public string Oznaceni
        {
            get { return GetMemberValue(nameof(Oznaceni), ref _Oznaceni); }
            set { SetMemberValue(nameof(Oznaceni), value, ref _Oznaceni); }
        }

        [AXBindable("Číslo vady")]
        public int CisloVady
        {
            get { return GetMemberValue(nameof(CisloVady), ref _CisloVady); }
            set { SetMemberValue(nameof(CisloVady), value, ref _CisloVady); }
        }

        [AXBindable("Předmět vady")]
        [DevExpress.Xpo.Size(256)]
        public string Predmet
        {
            get { return GetMemberValue(nameof(Predmet), ref _Predmet); }
            set { SetMemberValue(nameof(Predmet), value, ref _Predmet); }
        }

        [AXBindable("Datum")]
        public DateTime Datum
        {
            get { return GetMemberValue(nameof(Datum), ref _Datum); }
            set { SetMemberValue(nameof(Datum), value, ref _Datum); }
        }

        [AXBindable("Termín odstranění")]
        public DateTime? DatumOdstraneniPlan
        {
            get { return GetMemberValue(nameof(DatumOdstraneniPlan), ref _DatumOdstraneniPlan); }
            set { SetMemberValue(nameof(DatumOdstraneniPlan), value, ref _DatumOdstraneniPlan); }
        }

        [AXBindable("Datum ukončení")]
        public DateTime? DatumOdstraneniSkutecnost
        {
            get { return GetMemberValue(nameof(DatumOdstraneniSkutecnost), ref _DatumOdstraneniSkutecnost); }
            set { SetMemberValue(nameof(DatumOdstraneniSkutecnost), value, ref _DatumOdstraneniSkutecnost); }
        }

        /// <summary>
        /// Size -1 is the XPO marker for unlimited length, so notes of any length are stored as
        /// unbounded text.
        /// </summary>
        [AXBindable("Poznámka")]
        [DevExpress.Xpo.Size(-1)]
        public string Poznamka
        {
            get { return GetMemberValue(nameof(Poznamka), ref _Poznamka); }
            set { SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }
        }

        [AXBindable("Zodpovědná osoba")]
        public Subjekt ZodpovednaOsoba
        {
            get { return GetMemberValue(nameof(ZodpovednaOsoba), ref _ZodpovednaOsoba); }
            set { SetMemberValue(nameof(ZodpovednaOsoba), value, ref _ZodpovednaOsoba); }
        }

        [AXBindable("Archiv")]
        public bool Archiv
        {
            get { return GetMemberValue(nameof(Archiv), ref _Archiv); }
            set { SetMemberValue(nameof(Archiv), value, ref _Archiv); }
        }
    }
}
