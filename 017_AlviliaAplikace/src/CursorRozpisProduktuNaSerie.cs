using Torravio.Framework;
using Torravio.Model;
using System.ComponentModel;

namespace Alvilia.Aplikace;

/// <summary>
/// Řádek pro automatické a inteligentní plnění obsahu pole série (série, množství dodané, množství skladem, datum dodání)
/// </summary>
public class CursorRozpisProduktuNaSerie : INotifyPropertyChanged
{
    /// <summary>
    /// Public field with no change notification, so bindings are not told when it is replaced.
    /// </summary>
    public PohybProduktu Pohyb;
    private Serie _serie;
    private double _MnozstviDodano;
    private string _SerioveCislo;
    

    /// <summary>
    /// Série, které se rozpisuje množství
    /// </summary>
    public Serie Serie
    {
        get
        {
            return _serie;
        }
        set
        {
            // Returns early when the value is unchanged, so listeners are not notified for a no-op
            // assignment.
            if (_serie == value)
                return;

            _serie = value;
            // Notifies Serie, and also MnozstviSkladem, which itself raises no notification when
            // set.
            PropertyChanged?.Invoke(this, new(nameof(Serie)));
            PropertyChanged?.Invoke(this, new(nameof(MnozstviSkladem)));
        }
    }

    /// <summary>
    /// Množství série skladem
    /// </summary>
    public double MnozstviSkladem
    {
        get;
        set;
    }

    /// <summary>
    /// Množství skladem dodané se série k řádku
    /// </summary>
    public double MnozstviDodano
    {
        get
        {
            return _MnozstviDodano;
        }
        set
        {
            // Exact double comparison. A NaN never equals itself, so assigning NaN always raises
            // the event.
            if (_MnozstviDodano == value)
                return;
            _MnozstviDodano = value;
            // The null-conditional call means nothing happens when no listener is attached.
            PropertyChanged?.Invoke(this, new (nameof(MnozstviDodano)));
        }

    }

    /// <summary>
    /// Šaržové nebo výrobní číslo partie
    /// </summary>
    [AXBindable("SerioveCislo")]
    public string SerioveCislo
    {
        get
        {
            return _SerioveCislo;
        }
        set
        {
            // Ordinal string equality: a change only in letter case still counts as a change and
            // raises the event.
            if (_SerioveCislo == value)
                return;
            _SerioveCislo = value;
            PropertyChanged?.Invoke(this, new (nameof(SerioveCislo)));
        }
    }
    

    /// <summary>
    /// Událost změny hodnoty
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
}
