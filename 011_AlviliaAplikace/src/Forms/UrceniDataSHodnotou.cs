using Torravio.Framework;
using System;

namespace Alvilia.Aplikace.Forms
{
    /// <summary>
    /// Data reference carrying a display value, the detail item it came from, and a flag that marks
    /// it as a hyperlink in exports.
    /// </summary>
    public class UrceniDataSHodnotou : UrceniDat
    {
        private PolozkaDetailu _PolozkaDetailu;
        private object _Hodnota;
        private bool _JeHyperlink;

        public object Hodnota
        {
            get { return _Hodnota; }
            set { _Hodnota = value; }
        }

        public PolozkaDetailu PolozkaDetailu
        {
            get { return _PolozkaDetailu; }
            set { _PolozkaDetailu = value; }
        }

        public override string ToString()
        {
            // Returns null, not an empty string, when there is no value.
            if (Hodnota != null)
            {
                return Hodnota.ToString();
            }
            return null;
        }

        public UrceniDataSHodnotou(Type typDat, object klic) : base(typDat, klic)
        {
        }

        /// <summary>
        /// Pokud bude hodnota Hyperlink = true, potom bude na listu bunka vyznacena jako hyperlink.
        /// To se aplikuje v exportech.
        /// </summary>
        public bool JeHyperlink
        {
            get { return _JeHyperlink; }
            set { _JeHyperlink = value; }
        }

        /// <summary>
        /// Umožňuje vyvolat provedení Detailu této záležitosti, tím je například možné zachovat stejné chování, jako to bylo při dvojkliku v DetailView.
        /// </summary>
        public void Odskoc()
        {
            // Does nothing when there is no detail item or it has no detail, so a reference that
            // is not linked to any detail is ignored.
            if (this.PolozkaDetailu != null)
            {
                if (this.PolozkaDetailu.Detail != null)
                {
                    this.PolozkaDetailu.Detail.OdskocZOdkazu(this.PolozkaDetailu, this);
                }
            }
        }

        /// <summary>
        /// Rozšiřující data s libovolným obsahem, pochopitelně by měla sloužit k určité potřeby.
        /// </summary>
        public Object Tag { get; set; }
    }
}
