/*
 * A persistent reminder for a user, linked to an object through the "Objekt-Pripominky"
 * association. OnChanged keeps the fields consistent. Picking a user copies that user's reminder
 * contacts, a new address is passed through ValidaceEmailu.Orez, and the alert time Cas is derived
 * from the activity time minus the lead time. DejPrijemceEmailu hands out the stored address as
 * the mail recipient.
 */
using DevExpress.Xpo;
using Torravio.Framework;
using System;

namespace Alvilia.Aplikace
{
	[DataInfo("Připomínka")]
	public class Pripominka : DatovyObjekt
	{
		public Pripominka(Session session) : base(session) { }

		private DateTime _Cas;

		[AXBindable("Čas")]
		public DateTime Cas
		{
			get { return GetMemberValue(ref _Cas); }
			// Only a changed value is cut to whole minutes: 10:15:42.5 is stored as 10:15:00. An
			// unchanged value is passed on as it is.
			set { 
				if (value != _Cas)
				{
                    value = new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, 0);
                }
                SetMemberValue(ref _Cas, value); }
		}

        private TimeSpan _UpozornitPred;
        [AXBindable("Upozornit před")]
        public TimeSpan UpozornitPred
        {
            get { return GetMemberValue(ref _UpozornitPred); }
            set { SetMemberValue(ref _UpozornitPred, value); }
        }

		private DateTime _CasAktivity;
        [AXBindable("Čas aktivity")]
        public DateTime CasAktivity
        {
            get { return GetMemberValue(ref _CasAktivity); }
            set { SetMemberValue(ref _CasAktivity, value); }
        }

        protected override void OnChanged(string propertyName, object oldValue, object newValue)
        {
            // Choosing a user overwrites the address and phone with that user's reminder contacts;
            // a null user leaves them as they are.
            if (propertyName == nameof(Uzivatel) && Uzivatel != null)
            {
                EmailovaAdresa = Uzivatel.EmailUpominek;
                TelefonniCislo = Uzivatel.TelefonniCisloUpominek;
            }

            if (propertyName == nameof(EmailovaAdresa))
            {
                // The address is passed through ValidaceEmailu.Orez and the result is written back
                // over it.
                EmailovaAdresa = ValidaceEmailu.Orez(EmailovaAdresa);
            }            
            // Cas is recomputed whenever either input changes. For example, CasAktivity 14:00 with
            // UpozornitPred 30 minutes gives Cas 13:30.
            if (propertyName == nameof(UpozornitPred) || propertyName == nameof(CasAktivity))
            {
                // DateTime.MinValue means no activity time has been set, so Cas keeps its current
                // value.
                if (CasAktivity != DateTime.MinValue)
                {
                    Cas = CasAktivity - UpozornitPred;
                }                
            }

            base.OnChanged(propertyName, oldValue, newValue);
        }

		/// <summary>
		/// Reminder mail goes to the stored address, which may be null when no address was entered.
		/// </summary>
		public override string DejPrijemceEmailu()
		{
			return EmailovaAdresa;
		}

        protected override void OnSaving()
        {
            base.OnSaving();
        }

        [AXBindable("CasPoslednihoPripomenuti")]
		public DateTime CasPoslednihoPripomenuti
		{
			get { return GetMemberValue(ref _CasPoslednihoPripomenuti); }
			set { SetMemberValue(ref _CasPoslednihoPripomenuti, value); }
		}
		private DateTime _CasPoslednihoPripomenuti;

		[AXBindable("Uživatel")]
		public Uzivatel Uzivatel
		{
            get { return GetMemberValue(ref _Uzivatel); }
            set { SetMemberValue(ref _Uzivatel, value); }
        }
        private Uzivatel _Uzivatel;

        [AXBindable("Aktivní")]
        public bool Aktivni
        {
			get { return GetMemberValue(ref _Aktivni); }
			set { SetMemberValue(ref _Aktivni, value); }
		}
		private bool _Aktivni;

		/// <summary>
		/// The linked object is held as an AXGUID rather than a typed reference, so reminders can
		/// point at objects of any type.
		/// </summary>
		[AXBindable("Objekt")]
		[Association("Objekt-Pripominky")]
		public AXGUID Objekt
		{
			get { return GetMemberValue(ref _Objekt); }
			set { SetMemberValue(ref _Objekt, value); }
		}
		private AXGUID _Objekt;

		[AXBindable("Telefonní číslo")]
        public string TelefonniCislo
        {
			get { return GetMemberValue(ref _TelefonniCislo); }
			set { SetMemberValue(ref _TelefonniCislo, value); }
		}
		private string _TelefonniCislo;

		[AXBindable("E-mail")]
		public string EmailovaAdresa
        {
			get { return GetMemberValue(ref _EmailovaAdresa); }
			set { SetMemberValue(ref _EmailovaAdresa, value); }
		}
		private string _EmailovaAdresa;

		[AXBindable("Text")]
		public string Text
		{
			get { return GetMemberValue(ref _Text); }
			set { SetMemberValue(ref _Text, value); }
		}
		private string _Text;
	}
}
