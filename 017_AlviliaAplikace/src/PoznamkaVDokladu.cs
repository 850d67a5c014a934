/*
 * Persistent note record tied to a document type, a note kind and a user. It carries a short
 * label, used as its description, and note text of unlimited length.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Poznámka v dokladu")]
    public class PoznamkaVDokladu : DatovyObjekt
    {

        public PoznamkaVDokladu(Session session) : base(session)
        {
        }

        /// <summary>
        /// Holds the DataInfo object identifying which document type the note applies to.
        /// </summary>
        DataInfo _TypDokladu;
        [AXBindable("Typ dokladu")]
        public DataInfo TypDokladu
        {
            get { return GetMemberValue(nameof(TypDokladu), ref _TypDokladu); }
            set { SetMemberValue(nameof(TypDokladu), value, ref _TypDokladu); }
        }

        DruhPoznamkyVDokladuEnum _DruhPoznamky;
        [AXBindable("Druh poznamky")]
        public DruhPoznamkyVDokladuEnum DruhPoznamky
        {
            get { return GetMemberValue(nameof(DruhPoznamky), ref _DruhPoznamky); }
            set { SetMemberValue(nameof(DruhPoznamky), value, ref _DruhPoznamky); }
        }

        /// <summary>
        /// Reference to the user the note is linked to.
        /// </summary>
        Uzivatel _Uzivatel;

        [AXBindable("Uživatel")]
        public Uzivatel Uzivatel
        {
            get { return GetMemberValue(nameof(Uzivatel), ref _Uzivatel); }
            set { SetMemberValue(nameof(Uzivatel), value, ref _Uzivatel); }
        }

        string _Oznaceni;

        [AXBindable("Označení")]
        public string Oznaceni
        {
            get { return GetMemberValue(nameof(Oznaceni), ref _Oznaceni); }
            set { SetMemberValue(nameof(Oznaceni), value, ref _Oznaceni); }
        }

        string _Poznamka;

        [AXBindable("Poznámka")]
        [Size(-1)]
        public string Poznamka
        {
            get { return GetMemberValue(nameof(Poznamka), ref _Poznamka); }
            set { SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }
        }

        /// <summary>
        /// Returns the label rather than the note text, so a note without a label shows as null.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Oznaceni;
        }
    }
}
