/*
 * Persistent record of a generated VREP file from sickness benefits. It links an employee, the
 * sickness case, a benefit attachment and a VREP message. It stores three filing-action flags, the
 * generation and send dates, the send method, the state, the file name and a correlation ID, and
 * it exposes a collection of related ZamestnanecHlaseni. Every property reads and writes its
 * backing field through GetMemberValue and SetMemberValue. DejKratkyPopis builds the short label
 * from the action text that DejAkciPodaniText chooses from the flags.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    #region Datový objekt

    /// <summary>
    /// Evidence vygenerovaných souborů VREP z nemocenské.
    /// </summary>
    [DataInfo("Nemocenské hlášení")]
    [Mzdy]
    public class NemocenskeHlaseni : DatovyObjekt
    {
        #region Property

        /// <summary>
        /// The field starts null despite its non-nullable type, since null! only silences the
        /// compiler. The Association name pairs this reference with the matching collection on
        /// Zamestnanec.
        /// </summary>
        private Zamestnanec _Zamestnanec = null!;
        [AXBindable("Zaměstnanec")]
        [Association("Zamestnanec-NemocenskeHlaseni")]
        public Zamestnanec Zamestnanec
        {
            get => GetMemberValue(nameof(Zamestnanec), ref _Zamestnanec);
            set => SetMemberValue(nameof(Zamestnanec), value, ref _Zamestnanec);
        }

        /// <summary>
        /// Same pattern as Zamestnanec: null until assigned, and paired by association name with
        /// ZamestnanecNemocenska.
        /// </summary>
        private ZamestnanecNemocenska _Nemocenska = null!;
        [AXBindable("Nemocenská")]
        [Association("ZamestnanecNemocenska-Hlaseni")]
        public ZamestnanecNemocenska Nemocenska
        {
            get => GetMemberValue(nameof(Nemocenska), ref _Nemocenska);
            set => SetMemberValue(nameof(Nemocenska), value, ref _Nemocenska);
        }

        /// <summary>
        /// Paired by association name with PrilohaKeDavce, and null until assigned.
        /// </summary>
        private PrilohaKeDavce _Priloha = null!;
        [AXBindable("Příloha k dávce")]
        [Association("PrilohaKeDavce-Hlaseni")]
        public PrilohaKeDavce Priloha
        {
            get => GetMemberValue(nameof(Priloha), ref _Priloha);
            set => SetMemberValue(nameof(Priloha), value, ref _Priloha);
        }

        private DruhNemocenskeDavkyEnum _DruhDavky;
        [AXBindable("Druh dávky")]
        public DruhNemocenskeDavkyEnum DruhDavky
        {
            get => GetMemberValue(nameof(DruhDavky), ref _DruhDavky);
            set => SetMemberValue(nameof(DruhDavky), value, ref _DruhDavky);
        }

        /// <summary>
        /// Size(20) limits the stored column length. Longer values do not fit the column.
        /// </summary>
        private string _TypPrilohy = null!;
        [AXBindable("Typ přílohy")]
        [Size(20)]
        public string TypPrilohy
        {
            get => GetMemberValue(nameof(TypPrilohy), ref _TypPrilohy);
            set => SetMemberValue(nameof(TypPrilohy), value, ref _TypPrilohy);
        }

        /// <summary>
        /// Listek goes into the short description. When it is null, string.Format inserts an empty
        /// string there.
        /// </summary>
        private string _Listek = null!;
        [AXBindable("Nemocenský lístek")]
        [Size(50)]
        public string Listek
        {
            get => GetMemberValue(nameof(Listek), ref _Listek);
            set => SetMemberValue(nameof(Listek), value, ref _Listek);
        }

        /// <summary>
        /// Nothing here keeps the three action flags mutually exclusive. More than one can be true,
        /// and DejAkciPodaniText then reports only the first in its order.
        /// </summary>
        private bool _AkcePodaniVznik;
        [AXBindable("Akce podání vznik")]
        public bool AkcePodaniVznik
        {
            get => GetMemberValue(nameof(AkcePodaniVznik), ref _AkcePodaniVznik);
            set => SetMemberValue(nameof(AkcePodaniVznik), value, ref _AkcePodaniVznik);
        }

        private bool _AkcePodaniTrvani;
        [AXBindable("Akce podání trvání")]
        public bool AkcePodaniTrvani
        {
            get => GetMemberValue(nameof(AkcePodaniTrvani), ref _AkcePodaniTrvani);
            set => SetMemberValue(nameof(AkcePodaniTrvani), value, ref _AkcePodaniTrvani);
        }

        private bool _AkcePodaniUkonceni;
        [AXBindable("Akce podání ukončení")]
        public bool AkcePodaniUkonceni
        {
            get => GetMemberValue(nameof(AkcePodaniUkonceni), ref _AkcePodaniUkonceni);
            set => SetMemberValue(nameof(AkcePodaniUkonceni), value, ref _AkcePodaniUkonceni);
        }

        /// <summary>
        /// When this is null, the short description simply ends without a date.
        /// </summary>
        private DateTime? _DatumVygenerovani;
        [AXBindable("Datum vygenerování")]
        public DateTime? DatumVygenerovani
        {
            get => GetMemberValue(nameof(DatumVygenerovani), ref _DatumVygenerovani);
            set => SetMemberValue(nameof(DatumVygenerovani), value, ref _DatumVygenerovani);
        }

        private DateTime? _DatumOdeslani;
        [AXBindable("Datum odeslání")]
        public DateTime? DatumOdeslani
        {
            get => GetMemberValue(nameof(DatumOdeslani), ref _DatumOdeslani);
            set => SetMemberValue(nameof(DatumOdeslani), value, ref _DatumOdeslani);
        }

        private NemocenskeHlaseniZpusobOdeslaniEnum _ZpusobOdeslani;
        [AXBindable("Způsob odeslání")]
        public NemocenskeHlaseniZpusobOdeslaniEnum ZpusobOdeslani
        {
            get => GetMemberValue(nameof(ZpusobOdeslani), ref _ZpusobOdeslani);
            set => SetMemberValue(nameof(ZpusobOdeslani), value, ref _ZpusobOdeslani);
        }

        private NemocenskeHlaseniStavEnum _Stav;
        [AXBindable("Stav")]
        public NemocenskeHlaseniStavEnum Stav
        {
            get => GetMemberValue(nameof(Stav), ref _Stav);
            set => SetMemberValue(nameof(Stav), value, ref _Stav);
        }

        private string _NazevSouboru = null!;
        [AXBindable("Název souboru")]
        [Size(255)]
        public string NazevSouboru
        {
            get => GetMemberValue(nameof(NazevSouboru), ref _NazevSouboru);
            set => SetMemberValue(nameof(NazevSouboru), value, ref _NazevSouboru);
        }

        /// <summary>
        /// Size(64) limits the stored length of the correlation ID.
        /// </summary>
        private string _CorrelationID = null!;
        [AXBindable("CorrelationID VREP")]
        [Size(64)]
        public string CorrelationID
        {
            get => GetMemberValue(nameof(CorrelationID), ref _CorrelationID);
            set => SetMemberValue(nameof(CorrelationID), value, ref _CorrelationID);
        }

        /// <summary>
        /// A plain reference without an Association attribute, so no collection on the other side
        /// is declared for it here.
        /// </summary>
        private VREPZprava _VREPZprava = null!;
        [AXBindable("VREP zpráva")]
        public VREPZprava VREPZprava
        {
            get => GetMemberValue(nameof(VREPZprava), ref _VREPZprava);
            set => SetMemberValue(nameof(VREPZprava), value, ref _VREPZprava);
        }

        /// <summary>
        /// Read-only property; the collection comes from GetCollection under the property's name
        /// and is linked by the association name.
        /// </summary>
        [AXBindable("Hlášení zaměstnanců")]
        [Association("NemocenskeHlaseni-HlaseniZamestnancu")]
        [PevnaVazba]
        public XPCollection<ZamestnanecHlaseni> HlaseniZamestnancu
        {
            get => GetCollection<ZamestnanecHlaseni>(nameof(HlaseniZamestnancu));
        }
        #endregion

        #region Dědičnost

        /// <summary>
        /// XPO creates and loads persistent objects through a constructor that takes a Session.
        /// </summary>
        public NemocenskeHlaseni(Session session) : base(session) { }
        #endregion

        #region Metody

        /// <summary>
        /// Checks the flags in the order Vznik, Trvání, Ukončení. For example, with Vznik false and
        /// both Trvání and Ukončení true, it returns "Trvání". With all three false, it returns
        /// "Podání".
        /// </summary>
        public string DejAkciPodaniText()
        {
            if (AkcePodaniVznik)
            {
                return "Vznik";
            }

            if (AkcePodaniTrvani)
            {
                return "Trvání";
            }

            if (AkcePodaniUkonceni)
            {
                return "Ukončení";
            }

            return "Podání";
        }

        /// <summary>
        /// Example: with Vznik true, Listek "A1" and DatumVygenerovani null, the format gives
        /// "NEMPRI Vznik A1 ", and Trim drops the trailing space. Trim only cuts the ends, so a
        /// null Listek with a date leaves a double space inside the text. The date follows the
        /// current culture's short date format.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("NEMPRI {0} {1} {2}", DejAkciPodaniText(), Listek, DatumVygenerovani?.ToShortDateString()).Trim();
        }
        #endregion
    }
    #endregion
}
