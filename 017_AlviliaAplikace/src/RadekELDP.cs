/*
 * Defines one line of an ELDP record and a data rule that reacts to edits of such lines. RadekELDP
 * stores a line number, a code, a date range, three day counts, an amount and a row of boolean
 * flags, and belongs to its ELDP through the "ELDP-Radek" association. RadekELDPValidace handles
 * change events for these lines in two ways. An edit to a counted value or to the parent link
 * makes the parent ELDP raise change notices for its properties of the same names. Committing a
 * line whose code is not exactly three characters sets an error on the event.
 */
using System;
using System.Collections.ObjectModel;

using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Řádek ELDP")]
    [Mzdy]
    public class RadekELDP : DatovyObjekt
    {
        public RadekELDP(Session session)
            : base(session) { }

        /// <summary>
        /// Owning ELDP. Changing this reference is one of the edits that makes the validation rule
        /// notify the parent.
        /// </summary>
        private ELDP _ELDP;
        [AXBindable("ELDP"), Association("ELDP-Radek")]
        public ELDP ELDP
        {
            get { return GetMemberValue<ELDP>("ELDP", ref _ELDP); }
            set { SetMemberValue<ELDP>("ELDP", value, ref _ELDP); }
        }

        private int _CisloRadku;
        [AXBindable("Řádek")]
        public int CisloRadku
        {
            get { return GetMemberValue<int>("CisloRadku", ref _CisloRadku); }
            set { SetMemberValue<int>("CisloRadku", value, ref _CisloRadku); }
        }

        /// <summary>
        /// Must be exactly three characters by commit time, or the validation rule sets an error; a
        /// null code fails as well.
        /// </summary>
        private string _Kod;
        [AXBindable("Kód")]
        public string Kod
        {
            get { return GetMemberValue<string>("Kod", ref _Kod); }
            set { SetMemberValue<string>("Kod", value, ref _Kod); }
        }

        private bool _MR;
        [AXBindable("Zaměstnání malého rozsahu", ShortDisplayName = "MR")]
        public bool MR
        {
            get { return GetMemberValue<bool>("MR", ref _MR); }
            set { SetMemberValue<bool>("MR", value, ref _MR); }
        }

        /// <summary>
        /// The two dates are non-nullable, so an unset date holds DateTime.MinValue.
        /// </summary>
        private DateTime _DatumOd;
        [AXBindable("Od")]
        public DateTime DatumOd
        {
            get { return GetMemberValue<DateTime>("DatumOd", ref _DatumOd); }
            set { SetMemberValue<DateTime>("DatumOd", value, ref _DatumOd); }
        }

        private DateTime _DatumDo;
        [AXBindable("Do")]
        public DateTime DatumDo
        {
            get { return GetMemberValue<DateTime>("DatumDo", ref _DatumDo); }
            set { SetMemberValue<DateTime>("DatumDo", value, ref _DatumDo); }
        }

        /// <summary>
        /// ZapocteneDny, VylouceneDny, DobyOdectu and VymerovaciZaklad are the four values whose
        /// edits the rule passes on to the parent ELDP.
        /// </summary>
        private int _ZapocteneDny;
        [AXBindable("Započtené dny")]
        public int ZapocteneDny
        {
            get { return GetMemberValue<int>("ZapocteneDny", ref _ZapocteneDny); }
            set { SetMemberValue<int>("ZapocteneDny", value, ref _ZapocteneDny); }
        }

        private int _VylouceneDny;
        [AXBindable("Vyloučené dny")]
        public int VylouceneDny
        {
            get { return GetMemberValue<int>("VylouceneDny", ref _VylouceneDny); }
            set { SetMemberValue<int>("VylouceneDny", value, ref _VylouceneDny); }
        }

        private int _DobyOdectu;
        [AXBindable("Doby odečtu")]
        public int DobyOdectu
        {
            get { return GetMemberValue<int>("DobyOdectu", ref _DobyOdectu); }
            set { SetMemberValue<int>("DobyOdectu", value, ref _DobyOdectu); }
        }

        private decimal _VymerovaciZaklad;
        [AXBindable("Vyměřovací základ")]
        public decimal VymerovaciZaklad
        {
            get { return GetMemberValue<decimal>("VymerovaciZaklad", ref _VymerovaciZaklad); }
            set { SetMemberValue<decimal>("VymerovaciZaklad", value, ref _VymerovaciZaklad); }
        }

        /// <summary>
        /// M1 through M12 and M112 are plain flags with no logic attached in this class.
        /// </summary>
        private bool _M1;
        [AXBindable("M1")]
        public bool M1
        {
            get { return GetMemberValue<bool>("M1", ref _M1); }
            set { SetMemberValue<bool>("M1", value, ref _M1); }
        }

        private bool _M2;
        [AXBindable("M2")]
        public bool M2
        {
            get { return GetMemberValue<bool>("M2", ref _M2); }
            set { SetMemberValue<bool>("M2", value, ref _M2); }
        }

        private bool _M3;
        [AXBindable("M3")]
        public bool M3
        {
            get { return GetMemberValue<bool>("M3", ref _M3); }
            set { SetMemberValue<bool>("M3", value, ref _M3); }
        }

        private bool _M4;
        [AXBindable("M4")]
        public bool M4
        {
            get { return GetMemberValue<bool>("M4", ref _M4); }
            set { SetMemberValue<bool>("M4", value, ref _M4); }
        }

        private bool _M5;
        [AXBindable("M5")]
        public bool M5
        {
            get { return GetMemberValue<bool>("M5", ref _M5); }
            set { SetMemberValue<bool>("M5", value, ref _M5); }
        }

        private bool _M6;
        [AXBindable("M6")]
        public bool M6
        {
            get { return GetMemberValue<bool>("M6", ref _M6); }
            set { SetMemberValue<bool>("M6", value, ref _M6); }
        }

        private bool _M7;
        [AXBindable("M7")]
        public bool M7
        {
            get { return GetMemberValue<bool>("M7", ref _M7); }
            set { SetMemberValue<bool>("M7", value, ref _M7); }
        }

        private bool _M8;
        [AXBindable("M8")]
        public bool M8
        {
            get { return GetMemberValue<bool>("M8", ref _M8); }
            set { SetMemberValue<bool>("M8", value, ref _M8); }
        }

        private bool _M9;
        [AXBindable("M9")]
        public bool M9
        {
            get { return GetMemberValue<bool>("M9", ref _M9); }
            set { SetMemberValue<bool>("M9", value, ref _M9); }
        }

        private bool _M10;
        [AXBindable("M10")]
        public bool M10
        {
            get { return GetMemberValue<bool>("M10", ref _M10); }
            set { SetMemberValue<bool>("M10", value, ref _M10); }
        }

        private bool _M11;
        [AXBindable("M11")]
        public bool M11
        {
            get { return GetMemberValue<bool>("M11", ref _M11); }
            set { SetMemberValue<bool>("M11", value, ref _M11); }
        }

        private bool _M12;
        [AXBindable("M12")]
        public bool M12
        {
            get { return GetMemberValue<bool>("M12", ref _M12); }
            set { SetMemberValue<bool>("M12", value, ref _M12); }
        }

        private bool _M112;
        [AXBindable("M112")]
        public bool M112
        {
            get { return GetMemberValue<bool>("M112", ref _M112); }
            set { SetMemberValue<bool>("M112", value, ref _M112); }
        }

        /// <summary>
        /// Prefixes the code with the parent's ThisString and " - ". With no parent the text starts
        /// with " - ", as in " - 123".
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{ELDP?.ThisString} - {Kod}";
        }
    }

    [AXProxy(typeof(RadekELDP))]
	public class RadekELDPValidace : AXDataRule<RadekELDP>
	{
		public RadekELDPValidace(AXSpace dataSpace) : base(dataSpace) { }

		/// <summary>
		/// Calls the base handler first, then applies two separate checks to the same event. An
		/// event matches at most one of them, because each requires a different Reason value.
		/// </summary>
		public override void OnChanged(RadekELDP data, IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);

            // Deleted lines are skipped here, so a line being removed does not notify its parent.
            // When ELDP itself changes, only the new parent is notified, since data.ELDP already
            // holds the new value; the previous parent gets no notice.
            if (e.Reason == IAXObjectChangedReasonEnum.Property
                && !data.IsDeleted
                && (e.PropertyName == "ZapocteneDny" || e.PropertyName == "VylouceneDny" || e.PropertyName == "DobyOdectu" || e.PropertyName == "VymerovaciZaklad" || e.PropertyName == "ELDP"))
            {
                // The null-conditional calls do nothing when the line has no parent. All four
                // names are raised whichever watched property changed, so editing ZapocteneDny
                // alone also notifies VymerovaciZaklad.
                data.ELDP?.TriggerPropertyChanged("ZapocteneDny");
                data.ELDP?.TriggerPropertyChanged("VylouceneDny");
                data.ELDP?.TriggerPropertyChanged("DobyOdectu");
                data.ELDP?.TriggerPropertyChanged("VymerovaciZaklad");
            }

            // Runs only for a commit event with no property name, then tests the code. "123"
            // passes, while null, "12" or "1234" set e.Error.
            if (e.Reason == IAXObjectChangedReasonEnum.CommitingChanges && e.PropertyName == null)
            {
                if (data.Kod == null || data.Kod.Length != 3)
                {
                    e.Error = "Nezadán kód vydělěčné činnosti";
                }
            }
		}

        /// <summary>
        /// Builds a new collection on every read, holding the same five names the OnChanged filter
        /// tests. When adding a watched property, change both lists together.
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                return new Collection<string>()
                {
                    "ZapocteneDny",
                    "VylouceneDny",
                    "DobyOdectu",
                    "VymerovaciZaklad",
                    "ELDP",
                };
            }
        }
	}
}
