/*
 * A persistent row linking one employee to one PREZEC submission, with its order, IdFormulare,
 * RodneCislo and DatumNastupu. Hlaseni is the reference end of the submission's Zamestnanci
 * collection, and Zamestnanec joins the employee side through the Zamestnanec-PREZEC association.
 * PREZECPravidla reads IdFormulare and the owning submission's fields to choose among such rows.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("PREZEC hlášení - zaměstnanec"), Mzdy]
    public class PREZECHlaseniZamestnanec : DatovyObjekt
    {
        private PREZECHlaseni _Hlaseni;
        private Zamestnanec _Zamestnanec;
        private int _Poradi;
        private string _IdFormulare;
        private string _RodneCislo;
        private DateTime? _DatumNastupu;

        public PREZECHlaseniZamestnanec(Session session) : base(session)
        {
        }

        /// <summary>
        /// PREZECPravidla drops rows whose Hlaseni is null before any matching, so such a row is
        /// never chosen.
        /// </summary>
        [AXBindable("PREZEC hlášení"), Association("PREZECHlaseni-Zamestnanci")]
        public PREZECHlaseni Hlaseni
        {
            get { return GetMemberValue(ref _Hlaseni); }
            set { SetMemberValue(value, ref _Hlaseni); }
        }

        [AXBindable("Zaměstnanec"), Association("Zamestnanec-PREZEC")]
        public Zamestnanec Zamestnanec
        {
            get { return GetMemberValue(ref _Zamestnanec); }
            set { SetMemberValue(value, ref _Zamestnanec); }
        }

        [AXBindable("Pořadí")]
        public int Poradi
        {
            get { return GetMemberValue(ref _Poradi); }
            set { SetMemberValue(value, ref _Poradi); }
        }

        /// <summary>
        /// Size(36) fits a Guid in its hyphenated form. PREZECPravidla ignores rows whose trimmed
        /// value does not parse as a Guid. It compares IDs case-insensitively when deciding which
        /// are closed.
        /// </summary>
        [AXBindable("ID formuláře"), Size(36)]
        public string IdFormulare
        {
            get { return GetMemberValue(ref _IdFormulare); }
            set { SetMemberValue(value, ref _IdFormulare); }
        }

        [AXBindable("Rodné číslo"), Size(20)]
        public string RodneCislo
        {
            get { return GetMemberValue(ref _RodneCislo); }
            set { SetMemberValue(value, ref _RodneCislo); }
        }

        [AXBindable("Datum nástupu")]
        public DateTime? DatumNastupu
        {
            get { return GetMemberValue(ref _DatumNastupu); }
            set { SetMemberValue(value, ref _DatumNastupu); }
        }

        public override string DejKratkyPopis()
        {
            // For Poradi 3 and no employee the result is just "3", since Trim removes the trailing
            // space.
            return string.Format("{0} {1}", Poradi, Zamestnanec?.ThisString).Trim();
        }
    }
}
