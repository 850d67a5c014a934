/*
 * Holds one row of the new-year series grid: the source-year series, its target-year counterpart
 * in NovaRada, the number range being edited, an error text, and two flags. Only Existuje and
 * Vytvorit raise PropertyChanged, and only when the value actually changes.
 */
using System.ComponentModel;

namespace Alvilia.Aplikace
{
    public class DataRadaProNovyRok:INotifyPropertyChanged
    {
        private bool existuje;
        private bool vytvorit;
        public RadaDokladu Rada { get; set; }
        public bool Existuje
        {
            get => existuje;
            set
            {
                if (this.existuje == value)
                    return;
                this.existuje = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Existuje)));
            }
        }
        public bool Vytvorit
        {
            get => vytvorit;
            set
            {
                if (this.vytvorit == value)
                    return;
                this.vytvorit = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Vytvorit)));
            }
        }
        /// <summary>
        /// The range lives on the row, so grid edits reach NovaRada only when the form's save
        /// copies them back.
        /// </summary>
        public long CisloOd { get; set; }
        public long CisloDo { get; set; }
        public long CisloMax { get; set; }
        public RadaDokladu NovaRada { get; set; }
        public string chyba { get; set; }

        public event PropertyChangedEventHandler? PropertyChanged;
    }
}
