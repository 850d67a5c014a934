/*
 * Persistent XPO records that describe synchronisation schemas. The base class holds the name,
 * kind, direction, application id, user, last-sync date and start date, plus an aggregated
 * collection of SynchronizaceID links. The derived class adds item kind, folders, account e-mail,
 * private-mail list, profile, password and an attachment switch. Every property reads and writes
 * through GetMemberValue/SetMemberValue with its own name and backing field. New derived records
 * set their kind to MSOfficeOutlook, and a static helper property that starts null decides
 * JeOutlookNainstalovan for the whole process.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Schéma synchronizace: s čím (typ), kterým směrem a pro kterého uživatele se záznamy synchronizují;
    /// vazby synchronizovaných záznamů jsou <see cref="Objekty"/>.
    /// </summary>
    [DataInfo("Schéma synchronizace")]
    public class SchemaSynchronizace : DatovyObjekt
    {
        /// <summary>
        /// Each member has an explicit number, and that number is what XPO stores for an enum
        /// property such as Typ by default, so renumbering or reordering changes the meaning of
        /// records already saved.
        /// </summary>
        public enum TypSynchronizaceEnum
        {
            SinkronizaceSDatabazi = 0,
            MSOfficeOutlook = 1,
            Emaily_dokladu = 2,
            WinKlasik = 3
        }


        public SchemaSynchronizace(Session session) : base(session)
        {
        }

        /// <summary>
        /// Returns false for every schema, including the derived Outlook schema, which does not
        /// override it again.
        /// </summary>
        public override bool GenerujeGUID => false;

        private string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get => GetMemberValue(nameof(Nazev), ref _Nazev);
            set => SetMemberValue(nameof(Nazev), value, ref _Nazev);
        }

        private TypSynchronizaceEnum _Typ;
        [AXBindable("Typ")]
        public TypSynchronizaceEnum Typ
        {
            get => GetMemberValue(nameof(Typ), ref _Typ);
            set => SetMemberValue(nameof(Typ), value, ref _Typ);
        }

        private SmerSynchronizaceEnum _SmerSynchronizace;
        [AXBindable("Směr synchronizace")]
        public SmerSynchronizaceEnum SmerSynchronizace
        {
            get => GetMemberValue(nameof(SmerSynchronizace), ref _SmerSynchronizace);
            set => SetMemberValue(nameof(SmerSynchronizace), value, ref _SmerSynchronizace);
        }

        private string _IDAplikace;
        [AXBindable("ID aplikace")]
        public string IDAplikace
        {
            get => GetMemberValue(nameof(IDAplikace), ref _IDAplikace);
            set => SetMemberValue(nameof(IDAplikace), value, ref _IDAplikace);
        }

        private Uzivatel _Uzivatel;
        [AXBindable("Uživatel")]
        public Uzivatel Uzivatel
        {
            get => GetMemberValue(nameof(Uzivatel), ref _Uzivatel);
            set => SetMemberValue(nameof(Uzivatel), value, ref _Uzivatel);
        }

        private DateTime? _DatumPoslSync;
        [AXBindable("Datum posl. synchronizace")]
        public DateTime? DatumPoslSync
        {
            get => GetMemberValue(nameof(DatumPoslSync), ref _DatumPoslSync);
            set => SetMemberValue(nameof(DatumPoslSync), value, ref _DatumPoslSync);
        }

        private DateTime? _SynchronizovatOd;
        /// <summary>The earliest date a synchronisation reads changes from (Synchronizace raises an earlier start to it).</summary>
        [AXBindable("Synchronizovat od")]
        public DateTime? SynchronizovatOd
        {
            get => GetMemberValue(nameof(SynchronizovatOd), ref _SynchronizovatOd);
            set => SetMemberValue(nameof(SynchronizovatOd), value, ref _SynchronizovatOd);
        }

        /// <summary>
        /// Aggregated makes the SynchronizaceID records part of the schema, so XPO deletes them
        /// together with it. The association name must match the one declared on the
        /// SynchronizaceID side.
        /// </summary>
        [Association("SchemaSynchronizace-Objekty"), Aggregated]
        [AXBindable("Synchronizované objekty")]
        public XPCollection<SynchronizaceID> Objekty => GetCollection<SynchronizaceID>(nameof(Objekty));

        public override string DejKratkyPopis()
        {
            // The fallback applies only when Nazev is null, not when it is empty. It uses the enum
            // member name and the user's ThisString. Example: Typ MSOfficeOutlook with no user
            // gives "MSOfficeOutlook " with a trailing space.
            return Nazev ?? $"{Typ} {Uzivatel?.ThisString}";
        }
    }

    /// <summary>
    /// Schéma synchronizace s MS Outlookem (pošta, kalendář, ...) uživatele; synchronizaci provádí pomocník
    /// Outlooku, kterého zaregistruje desktop (<see cref="OutlooklHelper"/>).
    /// </summary>
    [DataInfo("Schéma synchronizace Outlook")]
    public class OutlookSchemaSynchronizace : SchemaSynchronizace
    {
        /// <summary>
        /// The numbers are explicit for the same reason as TypSynchronizaceEnum: the stored value
        /// of TypOutlookSynchronizace is the number, so existing members must keep theirs.
        /// </summary>
        public enum TypOutlookPolozkyEnum
        {
            Mail = 0,
            Appointment = 1,
            Calendar = 2,
            ProEmail = 3,
            ProKalendar = 4,
            ProKontakty = 5,
            ProPoznamky = 6,
            ProUkoly = 7,
            SynchPoloha = 8
        }

        public enum TableTypEnum
        {
            SynchPoloha = 0
        }

        /// <summary>
        /// Pomocník Outlooku registrovaný desktopem; bez něj se s Outlookem nesynchronizuje.
        /// </summary>
        public static IAXOutlookHelper OutlooklHelper { get; set; }

        /// <summary>
        /// True only when something has been assigned to the static helper property; it does not
        /// inspect the machine. Being static, the value is shared by all schema instances in the
        /// process.
        /// </summary>
        public static bool JeOutlookNainstalovan => OutlooklHelper != null;

        public OutlookSchemaSynchronizace(Session session) : base(session)
        {
        }

        public override void AfterConstruction()
        {
            // XPO calls AfterConstruction only for newly created objects, so loaded records keep
            // their stored Typ. The kind is set before the base call, so base initialisation
            // already sees the Outlook kind.
            Typ = TypSynchronizaceEnum.MSOfficeOutlook;
            base.AfterConstruction();
        }

        private TypOutlookPolozkyEnum _TypOutlookSynchronizace;
        [AXBindable("Typ položek Outlooku")]
        public TypOutlookPolozkyEnum TypOutlookSynchronizace
        {
            get => GetMemberValue(nameof(TypOutlookSynchronizace), ref _TypOutlookSynchronizace);
            set => SetMemberValue(nameof(TypOutlookSynchronizace), value, ref _TypOutlookSynchronizace);
        }

        private string _SlozkySynchronizace;
        [AXBindable("Složky synchronizace")]
        [Size(SizeAttribute.Unlimited)]
        public string SlozkySynchronizace
        {
            get => GetMemberValue(nameof(SlozkySynchronizace), ref _SlozkySynchronizace);
            set => SetMemberValue(nameof(SlozkySynchronizace), value, ref _SlozkySynchronizace);
        }

        private string _EmailUctu;
        [AXBindable("Email účtu")]
        public string EmailUctu
        {
            get => GetMemberValue(nameof(EmailUctu), ref _EmailUctu);
            set => SetMemberValue(nameof(EmailUctu), value, ref _EmailUctu);
        }

        private string _EmailyPouzeSoukrome;
        [AXBindable("Emaily pouze soukromé")]
        [Size(SizeAttribute.Unlimited)]
        public string EmailyPouzeSoukrome
        {
            get => GetMemberValue(nameof(EmailyPouzeSoukrome), ref _EmailyPouzeSoukrome);
            set => SetMemberValue(nameof(EmailyPouzeSoukrome), value, ref _EmailyPouzeSoukrome);
        }

        private string _Profil;
        /// <summary>
        /// Profil Outlooku, ke kterému se synchronizace přihlašuje (prázdný = anonymní přihlášení).
        /// </summary>
        [AXBindable("Profil Outlooku")]
        public string Profil
        {
            get => GetMemberValue(nameof(Profil), ref _Profil);
            set => SetMemberValue(nameof(Profil), value, ref _Profil);
        }

        private string _Heslo;
        [AXBindable("Heslo profilu")]
        public string Heslo
        {
            get => GetMemberValue(nameof(Heslo), ref _Heslo);
            set => SetMemberValue(nameof(Heslo), value, ref _Heslo);
        }

        private bool _NestahovatPrilohy;
        [AXBindable("Nestahovat přílohy")]
        public bool NestahovatPrilohy
        {
            get => GetMemberValue(nameof(NestahovatPrilohy), ref _NestahovatPrilohy);
            set => SetMemberValue(nameof(NestahovatPrilohy), value, ref _NestahovatPrilohy);
        }
    }
}
