/*
 * Defines a persisted XPO record for one entry in an InstanceWorkflow's Prubeh collection, holding
 * a Stav string, a timestamp and a user. A new record stamps itself at construction with the
 * current local time and the user returned by Uzivatel.DejPrihlasenehoUzivatele.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Průběh instance work flow")]
    public class PrubehInstanceWorkFlow : DatovyObjekt
    {
        public PrubehInstanceWorkFlow(Session session)
            : base(session)
        { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // DateTime.Now gives local time, not UTC.
            Datum = DateTime.Now;
            // The user is looked up in this record's own Session, because XPO rejects references
            // to objects loaded in a different session.
            this.Uzivatel = Uzivatel.DejPrihlasenehoUzivatele(this.Session);
        }

        public override bool GenerujeGUID
        {
            get { return false; }
        }

        /// <summary>
        /// This is the single-object end of "InstanceWorkflow-Prubeh". Setting it places the record
        /// in that InstanceWorkflow's Prubeh collection, and setting it to null removes it.
        /// </summary>
        private InstanceWorkflow _Instance;
        [AXBindable("Instance"), Association("InstanceWorkflow-Prubeh")]
        public InstanceWorkflow Instance
        {
            get { return GetMemberValue<InstanceWorkflow>("Instance", ref _Instance); }
            set { SetMemberValue<InstanceWorkflow>("Instance", value, ref _Instance); }
        }


        private DateTime _Datum;
        [AXBindable("Datum")]
        public DateTime Datum
        {
            get { return GetMemberValue<DateTime>("Datum", ref _Datum); }
            set { SetMemberValue<DateTime>("Datum", value, ref _Datum); }
        }


        private Uzivatel _Uzivatel;
        [AXBindable("Uzivatel")]
        public Uzivatel Uzivatel
        {
            get { return GetMemberValue<Uzivatel>("Uzivatel", ref _Uzivatel); }
            set { SetMemberValue<Uzivatel>("Uzivatel", value, ref _Uzivatel); }
        }


        private string _Stav;
        [AXBindable("Stav")]
        public string Stav
        {
            get { return GetMemberValue<string>("Stav", ref _Stav); }
            set { SetMemberValue<string>("Stav", value, ref _Stav); }
        }

    }
}
