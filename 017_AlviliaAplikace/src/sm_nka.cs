/*
 * Reminder record for a PolozkaSaldokonta item. It stores version, date, total, remaining amount,
 * days overdue and a penalty rate, and computes the penalty amount through a persistent alias. Two
 * non-persistent flags mark whether to remind or to discard. The validation rule clears the remind
 * flag when discard is set.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    #region Datový objekt UpominkaPohledavky

    /// <summary>
    /// Upomínka pohledávky.
    /// </summary>
    [DataInfo("Upomínka pohledávky")]
    public class UpominkaPohledavky : DatovyObjekt
    {
        public UpominkaPohledavky(Session session)
            : base(session)
        {            
        }
        /// <summary>
        /// Overrides the base flag to false for this type, as the Stredisko–Cinnost link does.
        /// </summary>
        public override bool GenerujeGUID { get { return false; } }

        VerzeUpominkyPohledavkyEnum _Verze;
        [AXBindable("Verze")]
        public VerzeUpominkyPohledavkyEnum Verze
        {
            get { return GetMemberValue(nameof(Verze), ref _Verze); }
            set { SetMemberValue(nameof(Verze), value, ref _Verze); }
        }

        /// <summary>
        /// XPO pairs this reference with the PolozkaSaldokonta collection declared under the same
        /// association name.
        /// </summary>
        PolozkaSaldokonta _PolozkaSalda;
        [AXBindable("Položka saldokonta")]
        [DevExpress.Xpo.Association("PolozkaSalda-Upominka")]
        public PolozkaSaldokonta PolozkaSalda
        {
            get { return GetMemberValue(nameof(PolozkaSalda), ref _PolozkaSalda); }
            set { SetMemberValue(nameof(PolozkaSalda), value, ref _PolozkaSalda); }
        }

        DateTime _Datum;
        [AXBindable("Datum")]
        public DateTime Datum
        {
            get { return GetMemberValue(nameof(Datum), ref _Datum); }
            set { SetMemberValue(nameof(Datum), value, ref _Datum); }
        }

        /// <summary>
        /// Not stored in the database, so the value lives only on the loaded object and is lost on
        /// reload.
        /// </summary>
        bool _Upomenout;
        [AXBindable("Upomenout?")]
        [DevExpress.Xpo.NonPersistent]
        public bool Upomenout
        {
            get { return GetMemberValue(nameof(Upomenout), ref _Upomenout); }
            set { SetMemberValue(nameof(Upomenout), value, ref _Upomenout); }
        }

        bool _Vyradit;
        [AXBindable("Vyřadit?")]
        [DevExpress.Xpo.NonPersistent]
        public bool Vyradit
        {
            get { return GetMemberValue(nameof(Vyradit), ref _Vyradit); }
            set { SetMemberValue(nameof(Vyradit), value, ref _Vyradit); }
        }

        decimal _Predpis;
        [AXBindable("Částka celkem")]
        public decimal Predpis
        {
            get { return GetMemberValue(nameof(Predpis), ref _Predpis); }
            set { SetMemberValue(nameof(Predpis), value, ref _Predpis); }
        }

        /// <summary>
        /// The field _Castka backs ZbyvaUhradit. The property name passed to GetMemberValue and
        /// SetMemberValue is what ties them together.
        /// </summary>
        decimal _Castka;
        [AXBindable("Zbývá uhradit")]
        public decimal ZbyvaUhradit
        {
            get { return GetMemberValue(nameof(ZbyvaUhradit), ref _Castka); }
            set { SetMemberValue(nameof(ZbyvaUhradit), value, ref _Castka); }
        }

        int _Dny;
        [AXBindable("Dny po splatnosti")]
        public int Dny
        {
            get { return GetMemberValue(nameof(Dny), ref _Dny); }
            set { SetMemberValue(nameof(Dny), value, ref _Dny); }
        }

        decimal _ProcentoPenale;
        [AXBindable("Penále %")]
        public decimal ProcentoPenale
        {
            get { return GetMemberValue(nameof(ProcentoPenale), ref _ProcentoPenale); }
            set { SetMemberValue(nameof(ProcentoPenale), value, ref _ProcentoPenale); }
        }

        /// <summary>
        /// Penalty is remaining amount × days × rate / 100, rounded to two decimals, and zero when
        /// the rate is zero. For example, 10000 × 30 × 0.05 / 100 gives 150.00.
        /// </summary>
        [AXBindable("Penále částka")]
        [DevExpress.Xpo.PersistentAlias("Iif(ProcentoPenale=0,0,Round(ZbyvaUhradit*Dny*ProcentoPenale/100,2))")]
        public decimal Penale
        {
            get { return AXEvaluateAlias<decimal>(nameof(Penale), true, false); }
        }
    }

    #endregion

    /// <summary>
    /// Pravidlo validace pro datový objekt <see cref="UpominkaPohledavky"/>.
    /// </summary>
    [AXProxy(typeof(UpominkaPohledavky))]
    public class UpominkaPohledavkyValidace : AXDataRule<UpominkaPohledavky>
    {
        public UpominkaPohledavkyValidace(AXSpace dataSpace)
            : base(dataSpace)
        { 
        }

        public override void OnChanged(UpominkaPohledavky data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            
            // Only setting Vyradit to true clears Upomenout. Setting Vyradit to false leaves
            // Upomenout as it was, and setting Upomenout does not touch Vyradit.
            if (e.Reason == IAXObjectChangedReasonEnum.PeristentProperty && e.PropertyName == nameof(UpominkaPohledavky.Vyradit))
            {
                if (data.Vyradit)
                    data.Upomenout = false;
            }
        }
        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get
            {
                // Lists both flags, in the same way the account rule lists the properties its
                // OnChanged reacts to.
                return new System.Collections.ObjectModel.Collection<string>() { nameof(UpominkaPohledavky.Vyradit), nameof(UpominkaPohledavky.Upomenout) };
            }
        }
    }

}
