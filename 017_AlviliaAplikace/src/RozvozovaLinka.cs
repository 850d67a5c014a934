/*
 * RozvozovaLinka stores a coded, named record with a Ridic object, a Vozidlo and a set of
 * RozvozovaLinkaMisto entries, each pointing at a Subjekt. The two classes are joined by the
 * "Linka-Mista" association. Mista on one side and Linka on the other are two ends of the same
 * link, so assigning Linka on an entry places it in that line's Mista. Poradi holds a position
 * number for each entry, but nothing here enforces it or sorts by it.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Rozvozová linka")]
    public class RozvozovaLinka : DatovyObjekt
    {
        public RozvozovaLinka(Session session) : base(session)
        {
        }

        private string _Kod;
        /// <summary>
        /// The unique index means the database rejects saving a second line with a Kod already in
        /// use.
        /// </summary>
        [Indexed(Unique = true)]
        [AXBindable("Kod")]
        [MainDisplay]
        public string Kod
        {
            get { return GetMemberValue(nameof(Kod), ref _Kod); }
            set { SetMemberValue(nameof(Kod), value, ref _Kod); }
        }

        private string _Nazev;
        [AXBindable("Nazev")]
        public string Nazev
        {
            get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }

        /// <summary>
        /// Unlike Rozvoz, whose Ridic is free text, a line refers to a Ridic object.
        /// </summary>
        private Ridic _Ridic;
        [AXBindable("Řidič")]
        public Ridic Ridic
        {
            get { return GetMemberValue(nameof(Ridic), ref _Ridic); }
            set { SetMemberValue(nameof(Ridic), value, ref _Ridic); }
        }

        private Vozidlo _Vozidlo;
        [AXBindable("Vozidlo")]
        public Vozidlo Vozidlo
        {
            get { return GetMemberValue(nameof(Vozidlo), ref _Vozidlo); }
            set { SetMemberValue(nameof(Vozidlo), value, ref _Vozidlo); }
        }

        private string _Poznamka;
        [AXBindable("Poznámka")]
        public string Poznamka
        {
            get { return GetMemberValue(nameof(Poznamka), ref _Poznamka); }
            set { SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }
        }

        [AXBindable("Místa")]
        [Association("Linka-Mista")]
        [PevnaVazba]
        public XPCollection<RozvozovaLinkaMisto> Mista
        {
            // GetCollection loads the entries whose Linka is this line.
            get { return GetCollection<RozvozovaLinkaMisto>(nameof(Mista)); }
        }

        public override string DejKratkyPopis()
        {
            // Kod "L1" and Nazev "Sever" give "L1 Sever"; a null part leaves its slot empty but
            // keeps the space.
            return $"{Kod} {Nazev}";
        }
    }


    [DataInfo("Rozvozová linka místo")]
    [Ciselnik]
    public class RozvozovaLinkaMisto : DatovyObjekt
    {
        public RozvozovaLinkaMisto(Session session) : base(session)
        {
        }

        private RozvozovaLinka _Linka;
        /// <summary>
        /// This must carry the same association name as Mista; changing Linka moves the entry from
        /// one line's Mista to another's.
        /// </summary>
        [Association("Linka-Mista")]
        [AXBindable("Linka")]
        public RozvozovaLinka Linka
        {
            get { return GetMemberValue(nameof(Linka), ref _Linka); }
            set { SetMemberValue(nameof(Linka), value, ref _Linka); }
        }

        /// <summary>
        /// New entries default to 0, and nothing here keeps the values unique or gap-free, so order
        /// explicitly by Poradi wherever sequence matters.
        /// </summary>
        private int _Poradi;
        [AXBindable("Pořadí")]
        public int Poradi
        {
            get { return GetMemberValue(nameof(Poradi), ref _Poradi); }
            set { SetMemberValue(nameof(Poradi), value, ref _Poradi); }
        }

        private Subjekt _Misto;
        [AXBindable("Místo")]
        public Subjekt Misto
        {
            get { return GetMemberValue(nameof(Misto), ref _Misto); }
            set { SetMemberValue(nameof(Misto), value, ref _Misto); }
        }

        private string _Poznamka;
        [AXBindable("Poznámka")]
        public string Poznamka
        {
            get { return GetMemberValue(nameof(Poznamka), ref _Poznamka); }
            set { SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }
        }


        /// <summary>
        /// The seven flags D1 to D7 are independent and default to false; none is required, and any
        /// combination, including all false, is accepted.
        /// </summary>
        private bool _D1;
        [AXBindable("D1")]
        public bool D1
        {
            get { return GetMemberValue(nameof(D1), ref _D1); }
            set { SetMemberValue(nameof(D1), value, ref _D1); }
        }

        private bool _D2;
        [AXBindable("D2")]
        public bool D2
        {
            get { return GetMemberValue(nameof(D2), ref _D2); }
            set { SetMemberValue(nameof(D2), value, ref _D2); }
        }

        private bool _D3;
        [AXBindable("D3")]
        public bool D3
        {
            get { return GetMemberValue(nameof(D3), ref _D3); }
            set { SetMemberValue(nameof(D3), value, ref _D3); }
        }

        private bool _D4;
        [AXBindable("D4")]
        public bool D4
        {
            get { return GetMemberValue(nameof(D4), ref _D4); }
            set { SetMemberValue(nameof(D4), value, ref _D4); }
        }

        private bool _D5;
        [AXBindable("D5")]
        public bool D5
        {
            get { return GetMemberValue(nameof(D5), ref _D5); }
            set { SetMemberValue(nameof(D5), value, ref _D5); }
        }

        private bool _D6;
        [AXBindable("D6")]
        public bool D6
        {
            get { return GetMemberValue(nameof(D6), ref _D6); }
            set { SetMemberValue(nameof(D6), value, ref _D6); }
        }

        private bool _D7;
        [AXBindable("D7")]
        public bool D7
        {
            get { return GetMemberValue(nameof(D7), ref _D7); }
            set { SetMemberValue(nameof(D7), value, ref _D7); }
        }

        public override string DejKratkyPopis()
        {
            // Combines the text forms of the line and the Subjekt; a null on either side leaves
            // that part empty.
            return $"{Linka} {Misto}";
        }
    }
}
