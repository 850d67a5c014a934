/*
 * Holds one row of data for two ZV entries, each with its saldo Oid, amount, date and tax-document
 * flag, plus a Zapocist flag a bound view can toggle. Only Zapocist raises PropertyChanged; the
 * other properties are plain auto-properties.
 */
using System.ComponentModel;

namespace Alvilia.Aplikace
{
    public class CursorZVKZapoctu : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool zapocist = false;

        public bool Zapocist
        {
            get => zapocist;
            // Setting true while Nelze is true stores false yet still raises the event, so a bound
            // checkbox reads back false; setting the value already held raises nothing.
            set
            {
                if (zapocist == value)
                    return;

                if (Nelze)
                    zapocist = false;
                else zapocist = value;

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Zapocist"));
            }
        }

        public string Jmeno { get; set; }
        public string SmlObj { get; set; }
        public int ZV1Oid { get; set; }
        public string ZV1 { get; set; }
        public int SaldoOid1 { get; set; }
        public System.DateTime ZaplacenoDne { get; set; }
        public decimal ZalohaCastka { get; set; }
        public bool ZV1DanovyDoklad { get; set; }
        public int ZV2Oid { get; set; }
        public string ZV2 { get; set; }
        public int SaldoOid2 { get; set; }
        public System.DateTime VracenoDne { get; set; }
        public decimal VracenoCastka { get; set; }
        public bool Nelze { get; set; }
        public string Poznamka { get; set; }
        public bool ZV2DanovyDoklad { get; set; }
    }
}
