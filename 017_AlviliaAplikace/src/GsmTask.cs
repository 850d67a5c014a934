/*
 * Persists one driver task, linked to its Zakazka through the "Zakazka-GsmTasks" association,
 * together with the category and state types from GSMTasksAPI, its time window, the assigned
 * Ridic, the GSM order id and the captured signature. Every property follows one pattern: the
 * getter and setter pass the property name and the backing field by ref to GetMemberValue or
 * SetMemberValue, so the XPO session tracks each change. GSMTaskValidace is the AXDataRule bound
 * to GsmTask through AXProxy. Its Nesynchronizovat flag is a plain property on the rule instance
 * and is not stored with the task.
 */
using System;
using DevExpress.Xpo;
using Torravio.Framework;
using Alvilia.Komunikace;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Úloha řidiče (navezení, svoz, doručení, opakovaná údržba) zakázky, vedená i v GSM tasks.
    /// CiziOid drží id úlohy v GSM tasks; dokud je prázdné, úloha ještě nebyla odeslána.
    /// </summary>
    [DataInfo("GSM task")]
    public class GsmTask : DatovyObjekt
    {
        public GsmTask(Session session) : base(session) { }

        /// <summary>
        /// These backing fields are kept private and are only reached through the properties below.
        /// Writing a field directly would bypass SetMemberValue, and the session would not see the
        /// change.
        /// </summary>
        private Zakazka _Zakazka;
        private GSMTasksAPI.TaskCategory _TaskCategory;
        private GSMTasksAPI.TaskState _State;
        private DateTime? _Datum;
        private DateTime? _DatumDo;
        private DateTime? _DatumDokonceno;
        private DateTime? _LastSyncDate;
        private Ridic _Ridic;
        private string _OrderID;
        private string _Poznamka;
        private string _Signature;
        private byte[] _SignatureImage;
        private string _SignatureName;
        private string _SignatureCompany;
        private DateTime? _SignatureDatetime;
        private int _IntervalVeDnech;
        private bool? _Aktivni;

        /// <summary>
        /// XPO pairs this end with the collection on Zakazka by the association name, so both sides
        /// must use exactly "Zakazka-GsmTasks".
        /// </summary>
        [AXBindable("Zakázka"), Association("Zakazka-GsmTasks")]
        public Zakazka Zakazka { get => GetMemberValue(nameof(Zakazka), ref _Zakazka); set => SetMemberValue(nameof(Zakazka), value, ref _Zakazka); }

        [AXBindable("Kategorie")]
        public GSMTasksAPI.TaskCategory TaskCategory { get => GetMemberValue(nameof(TaskCategory), ref _TaskCategory); set => SetMemberValue(nameof(TaskCategory), value, ref _TaskCategory); }

        [AXBindable("Stav")]
        public GSMTasksAPI.TaskState State { get => GetMemberValue(nameof(State), ref _State); set => SetMemberValue(nameof(State), value, ref _State); }

        /// <summary>
        /// Datum and DatumDo are nullable, so a task may have no start or no end. Code that reads
        /// them must handle null before it compares dates.
        /// </summary>
        [AXBindable("Od")]
        public DateTime? Datum { get => GetMemberValue(nameof(Datum), ref _Datum); set => SetMemberValue(nameof(Datum), value, ref _Datum); }

        [AXBindable("Do")]
        public DateTime? DatumDo { get => GetMemberValue(nameof(DatumDo), ref _DatumDo); set => SetMemberValue(nameof(DatumDo), value, ref _DatumDo); }

        [AXBindable("Dokončeno")]
        public DateTime? DatumDokonceno { get => GetMemberValue(nameof(DatumDokonceno), ref _DatumDokonceno); set => SetMemberValue(nameof(DatumDokonceno), value, ref _DatumDokonceno); }

        [AXBindable("Poslední synchronizace")]
        public DateTime? LastSyncDate { get => GetMemberValue(nameof(LastSyncDate), ref _LastSyncDate); set => SetMemberValue(nameof(LastSyncDate), value, ref _LastSyncDate); }

        /// <summary>
        /// This is a non-nullable int, so a task that never had an interval set reads 0.
        /// </summary>
        [AXBindable("Interval ve dnech")]
        public int IntervalVeDnech { get => GetMemberValue(nameof(IntervalVeDnech), ref _IntervalVeDnech); set => SetMemberValue(nameof(IntervalVeDnech), value, ref _IntervalVeDnech); }

        /// <summary>
        /// The property name has an accented í but the backing field _Aktivni does not. Because
        /// nameof passes "Aktivní", a search or rename by the field name will miss the member name.
        /// As a bool?, the property has three states: null, true and false.
        /// </summary>
        [AXBindable("Aktivní")]
        public bool? Aktivní { get => GetMemberValue(nameof(Aktivní), ref _Aktivni); set => SetMemberValue(nameof(Aktivní), value, ref _Aktivni); }

        [AXBindable("Řidič")]
        public Ridic Ridic { get => GetMemberValue(nameof(Ridic), ref _Ridic); set => SetMemberValue(nameof(Ridic), value, ref _Ridic); }

        [AXBindable("Objednávka GSM")]
        public string OrderID { get => GetMemberValue(nameof(OrderID), ref _OrderID); set => SetMemberValue(nameof(OrderID), value, ref _OrderID); }

        /// <summary>
        /// Only Poznamka is unlimited. The other string properties keep the XPO default column
        /// size, so longer values must not be moved into them.
        /// </summary>
        [AXBindable("Poznámka"), Size(SizeAttribute.Unlimited)]
        public string Poznamka { get => GetMemberValue(nameof(Poznamka), ref _Poznamka); set => SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }

        [AXBindable("Podpis")]
        public string Signature { get => GetMemberValue(nameof(Signature), ref _Signature); set => SetMemberValue(nameof(Signature), value, ref _Signature); }

        [AXBindable("Obrázek podpisu")]
        public byte[] SignatureImage { get => GetMemberValue(nameof(SignatureImage), ref _SignatureImage); set => SetMemberValue(nameof(SignatureImage), value, ref _SignatureImage); }

        [AXBindable("Podepsal")]
        public string SignatureName { get => GetMemberValue(nameof(SignatureName), ref _SignatureName); set => SetMemberValue(nameof(SignatureName), value, ref _SignatureName); }

        [AXBindable("Firma podepsaného")]
        public string SignatureCompany { get => GetMemberValue(nameof(SignatureCompany), ref _SignatureCompany); set => SetMemberValue(nameof(SignatureCompany), value, ref _SignatureCompany); }

        [AXBindable("Datum podpisu")]
        public DateTime? SignatureDatetime { get => GetMemberValue(nameof(SignatureDatetime), ref _SignatureDatetime); set => SetMemberValue(nameof(SignatureDatetime), value, ref _SignatureDatetime); }
    }

    /// <summary>
    /// Pravidla GSM tasku. Nesynchronizovat nastavuje ten, kdo úlohy sám zapisuje podle GSM tasks
    /// (Zakazka.GsmWebhookAsync, Zakazka.GsmTaskSync), aby se změny neposílaly zpět.
    /// </summary>
    [AXProxy(typeof(GsmTask))]
    public class GSMTaskValidace : AXDataRule<GsmTask>
    {
        public GSMTaskValidace(AXSpace dataSpace) : base(dataSpace) { }

        /// <summary>
        /// The value lives only as long as this rule instance and is never saved with the task.
        /// </summary>
        public bool Nesynchronizovat { get; set; }
    }
}
