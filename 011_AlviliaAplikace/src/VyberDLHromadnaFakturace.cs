/*
 * Grid row for batch invoicing of delivery notes, extending DLkFakturaci with an invoicing mark
 * that raises PropertyChanged, plus NaSubjekt, the note, an email and a series code.
 */
using System.ComponentModel;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    public class VyberDLHromadnaFakturace : DLkFakturaci, INotifyPropertyChanged
    {

        private bool fakturovat;

        public bool Fakturovat
        {
            get { return fakturovat; }
            set
            {
                // An unchanged value returns early, so the event fires only on a real change.
                if (fakturovat == value) return;
                fakturovat = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Fakturovat"));
            }
        }

        public Subjekt NaSubjekt { get; set; }

        public DodaciList DL { get; set; }

        public string Email { get; set; }

        public string KodRadyFV { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
    }

}
