/*
 * Two lookup records. The first is a group with a code and a name. The second is a detail row that
 * points to a group and ties to it a Stredisko, a Cinnost, a range of order codes, a percentage
 * and a Rozvrhová základna. Details reference their group through a plain reference with no
 * association, so the group holds no collection of its details.
 */
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Model;


namespace Alvilia.Aplikace
{
    /// <summary>
    /// Skupina zatížených výkonů
    /// </summary>
    [DataInfo("Účtová třída")]
    [Ciselnik]
    public class ZatizeneVykony : DatovyObjekt
    {
        public ZatizeneVykony(Session session)
            : base(session)
        {
            
        }

        /// <summary>
        /// Unlike the account group and class codes, this code has no Size attribute, so its length
        /// is not limited here.
        /// </summary>
        string _Kod;
        [AXBindable("Skupina")]
        public string Kod
        {
            get { return GetMemberValue(nameof(Kod), ref _Kod); }
            set { SetMemberValue(nameof(Kod), value, ref _Kod); }
        }

        string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }
      

        public override string DejKratkyPopis()
        {
            return string.Format("{0} {1}", Kod, Nazev);
        }


    }


    /// <summary>
    /// Detail zatížených výkonů
    /// </summary>
    [DataInfo("Zatížené výkony detail")]
    [Ciselnik]
    public class ZatizeneVykonyDetail : DatovyObjekt
    {
        public ZatizeneVykonyDetail(Session session)
            : base(session)
        {
            
        }

        /// <summary>
        /// Plain reference with no association attribute, so no back collection exists on
        /// ZatizeneVykony.
        /// </summary>
        ZatizeneVykony _Skupina;
        [AXBindable("Skupina")]
        public ZatizeneVykony Skupina
        {
            get { return GetMemberValue(nameof(Skupina), ref _Skupina); }
            set { SetMemberValue(nameof(Skupina), value, ref _Skupina); }
        }

        Stredisko _Stredisko;
        [AXBindable("Stredisko")]
        public Stredisko Stredisko
        {
            get { return GetMemberValue(nameof(Stredisko), ref _Stredisko); }
            set { SetMemberValue(nameof(Stredisko), value, ref _Stredisko); }
        }

        Cinnost _Cinnost;
        [AXBindable("Činnost")]
        public Cinnost Cinnost
        {
            get { return GetMemberValue(nameof(Cinnost), ref _Cinnost); }
            set { SetMemberValue(nameof(Cinnost), value, ref _Cinnost); }
        }

        /// <summary>
        /// The order range here is kept as text codes, whereas the Stredisko–Cinnost link stores it
        /// as nullable numbers.
        /// </summary>
        string _ZakazkaOdKod;
        [AXBindable("Kód zakázky OD", ShortDisplayName = "Zakázka od")]
        public string ZakazkaOdKod
        {
            get { return GetMemberValue(nameof(ZakazkaOdKod), ref _ZakazkaOdKod); }
            set { SetMemberValue(nameof(ZakazkaOdKod), value, ref _ZakazkaOdKod); }
        }

        string _ZakazkaDoKod;
        [AXBindable("Kód zakázky DO", ShortDisplayName = "Zakázka do")]
        public string ZakazkaDoKod
        {
            get { return GetMemberValue(nameof(ZakazkaDoKod), ref _ZakazkaDoKod); }
            set { SetMemberValue(nameof(ZakazkaDoKod), value, ref _ZakazkaDoKod); }
        }

        /// <summary>
        /// Any decimal is accepted on set; nothing here enforces a range.
        /// </summary>
        decimal _Procento;
        [AXBindable("Procento záloha")]
        public decimal Procento
        {
            get { return GetMemberValue(nameof(Procento), ref _Procento); }
            set { SetMemberValue(nameof(Procento), value, ref _Procento); }
        }

        /// <summary>
        /// The base used for allocation. It may be null, since nothing requires it to be set.
        /// </summary>
        RozvrhovaZakladna _Zakladna;
        [AXBindable("Rozvrhová základna pro rozpuštění", ShortDisplayName = "Základna")]
        public RozvrhovaZakladna Zakladna
        {
            get { return GetMemberValue(nameof(Zakladna), ref _Zakladna); }
            set { SetMemberValue(nameof(Zakladna), value, ref _Zakladna); }
        }

        /// <summary>
        /// Describes the detail by Stredisko and Cinnost only, so two details for the same pair in
        /// different groups read the same.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("{0} {1}", Stredisko, Cinnost);
        }


    }

}
