/*
 * Defines a persisted XPO data object whose properties each read and write through the base
 * class's GetMemberValue and SetMemberValue, passing the property's own name as the key string. It
 * refers to one AXGUID through the "AXGUID-InstanceWorkflow" association and owns a Prubeh
 * collection of PrubehInstanceWorkFlow records. That collection is paired with each record's
 * Instance reference by the shared "InstanceWorkflow-Prubeh" association name.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Instance workflow")]
    public class InstanceWorkflow:  DatovyObjekt
    {
        public InstanceWorkflow(Session session)
            : base(session)
        { }

        /// <summary>
        /// Only calls the base and sets no defaults, unlike PrubehInstanceWorkFlow, which stamps
        /// Datum and Uzivatel on construction.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        private bool _Aktivni;
        [AXBindable("Aktivni")]
        public bool Aktivni
        {
            get { return GetMemberValue<bool>("Aktivni", ref _Aktivni); }
            set { SetMemberValue<bool>("Aktivni", value, ref _Aktivni); }
        }


        Guid _IdInstance;
        [AXBindable("IdInstance")]
        public Guid IdInstance
        {
            get { return GetMemberValue<Guid>("IdInstance", ref _IdInstance); }
            set { SetMemberValue<Guid>("IdInstance", value, ref _IdInstance); }
        }


        /// <summary>
        /// XPO pairs this reference with the collection on AXGUID that carries the same association
        /// name, so both names must stay identical.
        /// </summary>
        AXGUID _Objekt;
        [AXBindable("Objekt")]
        [Association("AXGUID-InstanceWorkflow")]
        public AXGUID Objekt
        {
            get { return GetMemberValue<AXGUID>("Objekt", ref _Objekt); }
            set { SetMemberValue<AXGUID>("Objekt", value, ref _Objekt); }
        }


        private string _Stav;
        [AXBindable("Stav")]
        public string Stav
        {
            get { return GetMemberValue<string>("Stav", ref _Stav); }
            set { SetMemberValue<string>("Stav", value, ref _Stav); }
        }


        /// <summary>
        /// In XPO, Size(-1) requests an unlimited-length column, so long Definice text is not cut
        /// to the default string length.
        /// </summary>
        private string _Definice;
        [AXBindable("Definice")]
        [Size(-1)]
        public string Definice
        {
            get { return GetMemberValue<string>("Definice", ref _Definice); }
            set { SetMemberValue<string>("Definice", value, ref _Definice); }
        }


        private DateTime _Datum;
        [AXBindable("Datum")]
        public DateTime Datum
        {
            get { return GetMemberValue<DateTime>("Datum", ref _Datum); }
            set { SetMemberValue<DateTime>("Datum", value, ref _Datum); }
        }


        private Serializace _Serializace;
        [AXBindable("Serializace")]
        public Serializace Serializace
        {
            get { return GetMemberValue<Serializace>("Serializace", ref _Serializace); }
            set { SetMemberValue<Serializace>("Serializace", value, ref _Serializace); }
        }


        private string _TypAktivity;
        [AXBindable("TypAktivity")]
        public string TypAktivity
        {
            get { return GetMemberValue<string>("TypAktivity", ref _TypAktivity); }
            set { SetMemberValue<string>("TypAktivity", value, ref _TypAktivity); }
        }


        /// <summary>
        /// Only forwards to the base, so a change to any property gets no extra handling in this
        /// class.
        /// </summary>
        protected override void OnChanged(string propertyName, object oldValue, object newValue)
        {
            base.OnChanged(propertyName, oldValue, newValue);
        }

        private DateTime _Casovac;
        [AXBindable("Casovac")]
        public DateTime Casovac
        {
            get { return GetMemberValue<DateTime>("Casovac", ref _Casovac); }
            set { SetMemberValue<DateTime>("Casovac", value, ref _Casovac); }
        }


        /// <summary>
        /// This type answers false, overriding whatever the base class reports.
        /// </summary>
        public override bool GenerujeGUID
        {
            get { return false; }
        }




        /// <summary>
        /// GetCollection returns the PrubehInstanceWorkFlow records whose Instance points at this
        /// object. Adding a record to it links that record's Instance back to this object through
        /// the shared association.
        /// </summary>
        [Association("InstanceWorkflow-Prubeh"), AXBindable("Prubeh"), PevnaVazba()]
        public XPCollection<PrubehInstanceWorkFlow> Prubeh
        {
            get { return GetCollection<PrubehInstanceWorkFlow>("Prubeh"); }
        }

    }
}
