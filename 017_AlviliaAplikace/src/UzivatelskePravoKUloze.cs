/*
 * Persists a Role's right to a form task named by Uloha, with the allowed actions held as a
 * PravoKUlozeEnum bit combination. Task converts between that name and the AXFormTask found by
 * SupervisorCore.GetTaskByName, and a new record starts with the run and both settings rights.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Torravio.Framework;
using Torravio.Model;

namespace Alvilia.Aplikace
{
    [DataInfo("Uživatelské právo k úloze")]
    public class UzivatelskePravoKUloze : DatovyObjekt
    {
        public UzivatelskePravoKUloze(Session session) : base(session)
        { }

        private Role _Role;
        private PravoKUlozeEnum _Pravo;
        private string _Uloha;

        /// <summary>
        /// Jméno úkoly.
        /// </summary>
        [AXBindable("Úloha")]
        public string Uloha
        {
            get
            {
                return GetMemberValue(nameof(Uloha), ref _Uloha);
            }
            set
            {
                SetMemberValue(nameof(Uloha), value, ref _Uloha);
            }
        }

        [AXBindable("Pravo")]
        public PravoKUlozeEnum Pravo
        {
            get
            {
                return GetMemberValue(nameof(Pravo), ref _Pravo);
            }
            set
            {
                SetMemberValue(nameof(Pravo), value, ref _Pravo);
            }
        }

        public AXFormTask Task
        {
            get
            {
                // A blank or whitespace name yields null without any lookup.
                if(string.IsNullOrWhiteSpace(Uloha))
                {
                    return null;
                }
                return SupervisorCore.GetTaskByName(Uloha); 
            }
            set
            {
                // Only the task's name is stored, so assigning null throws.
                Uloha = value.Name;
            }
        }

        /// <summary>
        /// Role na ktere je pravo ulozeno
        /// </summary>
        [AXBindable("Role")]
        [DevExpress.Xpo.Association("Role-PravaKUloham")]
        public Role Role
        {
            get
            {
                return GetMemberValue(nameof(Role), ref _Role);
            }
            set
            {
                SetMemberValue(nameof(Role), value, ref _Role);
            }
        }

        /// <summary>
        /// The default is 1 | 2 | 4 = 7: run, company settings and user settings, without
        /// TvorbaMenu (8); it is set before base.AfterConstruction runs.
        /// </summary>
        public override void AfterConstruction()
        {
            //uplné odškrtnutí jen ve standardní roli uživatele
            Pravo = PravoKUlozeEnum.Spouštět | PravoKUlozeEnum.Nastavovat_podnikové_nastavení | PravoKUlozeEnum.Nastavovat_uživatelské_nastavení;
            base.AfterConstruction();
        }

        /// <summary>
        /// Values are powers of two combined with |, though the enum has no [Flags]; Vše is 1023,
        /// all ten low bits, so it also covers bits that have no named member.
        /// </summary>
        public enum PravoKUlozeEnum
        {
            Žádné = 0,

            Spouštět = 1,

            /// <summary>
            /// uložení nastavení do databáze na společný profil
            /// </summary>
            Nastavovat_podnikové_nastavení = 2,

            /// <summary>
            /// uložení nastavení na profil uživatele
            /// </summary>
            Nastavovat_uživatelské_nastavení = 4,

            /// <summary>
            /// úprava menu hlavního okna
            /// </summary>
            TvorbaMenu = 8,

            Vše = 1023

        }

        /// <summary>
        /// The description is the base ToString, not built from the task name or the right.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return base.ToString();
        }

    }
}
