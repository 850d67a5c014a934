/*
 * Code-list record for shipment states. It links a local code and name to a BalikoBot tracking
 * status and to a StavyDopravyTorravioEnum value. Because it forces GUID generation on, its
 * records get GUIDs. Its short description joins the code and the name.
 */
using Torravio.Framework;
using BalikoBot;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Stav přepravy")]
    [Ciselnik()]
    public class StavPrepravy : DatovyObjekt
    {
        private string _Kod;
        [AXBindable("Kód")]
        public string Kod
        {
            get => GetMemberValue<string>(nameof(Kod), ref _Kod);
            set => SetMemberValue(nameof(Kod), value, ref _Kod);
        }

        private string _Nazev;

        [AXBindable("Název")]
        public string Nazev
        {
            get => GetMemberValue<string>(nameof(Nazev), ref _Nazev);
            set => SetMemberValue(nameof(Nazev), value, ref _Nazev);
        }

        private BalikoBotTrackStatuses _StatusBalikobot;

        /// <summary>
        /// The column default is -1 cast to the enum. Any int can be cast to an enum, so this value
        /// need not match a named BalikoBotTrackStatuses member.
        /// </summary>
        [AXBindable("Status Balikobot")]
        [ColumnDefaultValue((BalikoBotTrackStatuses)(-1))]
        public BalikoBotTrackStatuses StatusBalikobot
        {
            get => GetMemberValue<BalikoBotTrackStatuses>(nameof(StatusBalikobot), ref _StatusBalikobot);
            set => SetMemberValue(nameof(StatusBalikobot), value, ref _StatusBalikobot);
        }

        private StavyDopravyTorravioEnum _StavTorravio;
        [AXBindable("Stav Torravio")]
        public StavyDopravyTorravioEnum StavTorravio
        {
            get => GetMemberValue(nameof(StavTorravio), ref _StavTorravio);
            set => SetMemberValue(nameof(StavTorravio), value, ref _StavTorravio);
        }


        public StavPrepravy(Session session) : base(session)
        {

        }

        /// <summary>
        /// String concatenation treats null as empty, so Kod "A1" with a null Nazev gives "A1 ",
        /// and a null Kod with Nazev "X" gives " X".
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Kod + " " + Nazev;
        }

        /// <summary>
        /// Returns the constant true, whatever the record holds.
        /// </summary>
        public override bool GenerujeGUID
        {
            get
            {
                return true;
            }
        }
    }
}
