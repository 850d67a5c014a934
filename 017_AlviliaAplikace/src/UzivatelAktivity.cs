/*
 * A stored row that gives one user access to one activity, with flags for edit rights, Outlook
 * synchronisation and calendar display. Each stored property is read and written through
 * GetMemberValue and SetMemberValue under its own name. JeMajitel is worked out on each read and
 * is not stored.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("uživatel aktivity")]
    public class UzivatelAktivity : DatovyObjekt
    {
        public UzivatelAktivity(Session session) : base(session) { }


        /// <summary>
        /// New rows start with Outlook synchronisation and edit rights switched on.
        /// ZobrazovatVKalendari keeps the bool default of false.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            this.SynchronizovatOutlook = true;
            this.PravoEditace = true;
        }

        public override bool GenerujeGUID
        {
            get { return false; }
        }


        private bool _ZobrazovatVKalendari;


        private bool _SynchronizovatOutlook;


        private bool _PravoEditace;

        private Uzivatel _Uzivatel;

        private Aktivita _Aktivita;

        /// <summary>
        /// XPO pairs this reference with the collection on Aktivita that carries the same
        /// association name, Aktivita-Uzivatele.
        /// </summary>
        [Torravio.Framework.AXBindable("Aktivita")]
        [Association("Aktivita-Uzivatele")]
        public Aktivita Aktivita
        {
            get
            {
                return this.GetMemberValue<Aktivita>("Aktivita", ref _Aktivita);
            }
            set
            {
                this.SetMemberValue("Aktivita", value, ref _Aktivita);
            }
        }

        /// <summary>
        /// The user whose access this row describes. UkolValidace matches rows to solvers by this
        /// user's Oid.
        /// </summary>
        [Torravio.Framework.AXBindable("Uživatel")]
        [Sablona]
        public Uzivatel Uzivatel
        {
            get
            {
                return this.GetMemberValue("Uzivatel", ref _Uzivatel);
            }
            set
            {
                this.SetMemberValue("Uzivatel", value, ref _Uzivatel);
            }
        }

        [Torravio.Framework.AXBindable("Právo editace")]
        [Sablona]
        public bool PravoEditace
        {
            get
            {
                return this.GetMemberValue("PravoEditace", ref _PravoEditace);
            }
            set
            {
                this.SetMemberValue("PravoEditace", value, ref _PravoEditace);
            }
        }

        /// <summary>
        /// True only when the activity's owner and this row's user are both set and share an Oid.
        /// It is not stored, so it is worked out again on every read.
        /// </summary>
        [Torravio.Framework.AXBindable("Pořídil")]
        [NonPersistent]
        public bool JeMajitel
        {
            get
            {
                return this.Aktivita?.Uzivatel != null && this.Uzivatel != null && this.Aktivita.Uzivatel.Oid == this.Uzivatel.Oid;
            }
        }

        [Torravio.Framework.AXBindable("Synchronizovat MS Outlook")]
        public bool SynchronizovatOutlook
        {
            get
            {
                return this.GetMemberValue("SynchronizovatOutlook", ref _SynchronizovatOutlook);
            }
            set
            {
                this.SetMemberValue("SynchronizovatOutlook", value, ref _SynchronizovatOutlook);
            }
        }

        [Torravio.Framework.AXBindable("Zobrazovat v kalendáři")]
        public bool ZobrazovatVKalendari
        {
            get
            {
                return this.GetMemberValue("ZobrazovatVKalendari", ref _ZobrazovatVKalendari);
            }
            set
            {
                this.SetMemberValue("ZobrazovatVKalendari", value, ref _ZobrazovatVKalendari);
            }
        }
    }
}
