/*
 * A persistent record of one PREZEC hlášení submission, built on a Session like the other
 * DatovyObjekt types. It holds the submission's action type, state, variable symbol, three
 * lifecycle dates, delivery method, file name and VREP correlation data. It owns two associated
 * collections: the PREZECHlaseniZamestnanec rows and the ZamestnanecHlaseni records.
 * PREZECPravidla reads TypAkce, Stav, VariabilniSymbol and the dates of the owning submission when
 * it picks one Predpokladany_nastup row among employee rows.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("PREZEC hlášení"), Mzdy]
    public class PREZECHlaseni : DatovyObjekt
    {
        /// <summary>
        /// TypAkce together with Stav decides how PREZECPravidla treats each employee row of this
        /// submission. Predpokladany_nastup rows are candidates. Nenastoupil rows in state Odeslano
        /// close their form IDs.
        /// </summary>
        private PREZECTypAkceEnum _TypAkce;
        /// <summary>
        /// PREZECPravidla compares this after trimming, with ordinal, case-sensitive equality, when
        /// it matches rows to a requested symbol. Size(20) sets the persisted column length.
        /// </summary>
        private string _VariabilniSymbol;
        /// <summary>
        /// PREZECPravidla ranks by the first non-null of DatumOdeslani, DatumVygenerovani and
        /// DatumVyplneni, in that order. When all three are null, the submission ranks as
        /// DateTime.MinValue, behind any dated one.
        /// </summary>
        private DateTime? _DatumVyplneni;
        private DateTime? _DatumVygenerovani;
        private DateTime? _DatumOdeslani;
        private PREZECZpusobOdeslaniEnum _ZpusobOdeslani;
        private PREZECStavHlaseniEnum _Stav;
        private string _NazevSouboru;
        private string _CorrelationID;
        private VREPZprava _VREPZprava;

        public PREZECHlaseni(Session session) : base(session)
        {
        }

        [AXBindable("Typ akce")]
        public PREZECTypAkceEnum TypAkce
        {
            get { return GetMemberValue(ref _TypAkce); }
            set { SetMemberValue(value, ref _TypAkce); }
        }

        [AXBindable("Variabilní symbol"), Size(20)]
        public string VariabilniSymbol
        {
            get { return GetMemberValue(ref _VariabilniSymbol); }
            set { SetMemberValue(value, ref _VariabilniSymbol); }
        }

        [AXBindable("Datum vyplnění")]
        public DateTime? DatumVyplneni
        {
            get { return GetMemberValue(ref _DatumVyplneni); }
            set { SetMemberValue(value, ref _DatumVyplneni); }
        }

        [AXBindable("Datum vygenerování")]
        public DateTime? DatumVygenerovani
        {
            get { return GetMemberValue(ref _DatumVygenerovani); }
            set { SetMemberValue(value, ref _DatumVygenerovani); }
        }

        [AXBindable("Datum odeslání")]
        public DateTime? DatumOdeslani
        {
            get { return GetMemberValue(ref _DatumOdeslani); }
            set { SetMemberValue(value, ref _DatumOdeslani); }
        }

        [AXBindable("Způsob odeslání")]
        public PREZECZpusobOdeslaniEnum ZpusobOdeslani
        {
            get { return GetMemberValue(ref _ZpusobOdeslani); }
            set { SetMemberValue(value, ref _ZpusobOdeslani); }
        }

        [AXBindable("Stav")]
        public PREZECStavHlaseniEnum Stav
        {
            get { return GetMemberValue(ref _Stav); }
            set { SetMemberValue(value, ref _Stav); }
        }

        [AXBindable("Název souboru"), Size(255)]
        public string NazevSouboru
        {
            get { return GetMemberValue(ref _NazevSouboru); }
            set { SetMemberValue(value, ref _NazevSouboru); }
        }

        [AXBindable("CorrelationID VREP"), Size(64)]
        public string CorrelationID
        {
            get { return GetMemberValue(ref _CorrelationID); }
            set { SetMemberValue(value, ref _CorrelationID); }
        }

        [AXBindable("VREP zpráva")]
        public VREPZprava VREPZprava
        {
            get { return GetMemberValue(ref _VREPZprava); }
            set { SetMemberValue(value, ref _VREPZprava); }
        }

        /// <summary>
        /// XPO pairs this collection with PREZECHlaseniZamestnanec.Hlaseni through the shared
        /// association name. Assigning Hlaseni on a row therefore puts it in this collection, and
        /// adding a row here sets its Hlaseni.
        /// </summary>
        [AXBindable("Zaměstnanci"), Association("PREZECHlaseni-Zamestnanci"), PevnaVazba]
        public XPCollection<PREZECHlaseniZamestnanec> Zamestnanci
        {
            get { return GetCollection<PREZECHlaseniZamestnanec>(nameof(Zamestnanci)); }
        }

        /// <summary>
        /// The other end must be a reference in ZamestnanecHlaseni declared with the same
        /// association name.
        /// </summary>
        [AXBindable("Hlášení zaměstnanců"), Association("PREZECHlaseni-HlaseniZamestnancu"), PevnaVazba]
        public XPCollection<ZamestnanecHlaseni> HlaseniZamestnancu
        {
            get { return GetCollection<ZamestnanecHlaseni>(nameof(HlaseniZamestnancu)); }
        }

        public override string DejKratkyPopis()
        {
            // Trim only strips the ends. With DatumVyplneni null, two spaces remain between the
            // action type and the symbol. With both the date and the symbol null, only the action
            // type remains.
            return string.Format("{0} {1} {2}", TypAkce, DatumVyplneni?.ToShortDateString(), VariabilniSymbol).Trim();
        }
    }
}
