using DevExpress.Xpo;
using System;
using System.ComponentModel;

namespace Alvilia.Win;

public class BeziciUlohaDTO: INotifyPropertyChanged
{
    public int Id { get; set; }
    public event PropertyChangedEventHandler? PropertyChanged;
    public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public string? Uloha {  get; set; }
    public DateTime Datum { get; set; }

    DateTime? zacatek;
    public DateTime? Zacatek
    {
        get { return zacatek; }
        // Only Duration is notified here, so Zacatek itself raises no change event.
        set { zacatek = value; OnPropertyChanged("Duration"); }
    }
    DateTime? konec;
    public DateTime? Konec {
        get { return konec; }
        set { konec = value; OnPropertyChanged("Progress"); OnPropertyChanged("Duration"); }
    }
    private string? hlaska;

    public string? Hlaska
    {
        get { return hlaska; }
        set { hlaska = value; OnPropertyChanged("Hlaska"); }
    }
    private string? skupina;
    public string? Skupina { 
        get {return skupina; } 
        set { skupina = value; OnPropertyChanged("Skupina"); } 
    }
    private int done;
    public int Done
    {
        get { return done; }
        set { done = value; OnPropertyChanged("Done"); OnPropertyChanged("Progress"); }
    }

    public double? Progress { get { 
            if(todo == 0 ) return null;
            if (Konec.HasValue)return 100;
            return (done*1.0 / todo * 100);
        } }

    public TimeSpan? Duration
    {
        get
        {
            if (Zacatek == null) return null;
            // While Konec is null the value grows with the clock, but this class raises no event
            // for that.
            if (Konec == null) return DateTime.Now - Zacatek.Value;
            if (Konec!=null && Zacatek != null) return Konec.Value - Zacatek.Value;
            return null;
        }
    }
    int todo;
    public int Todo { 
        get { return todo; } 
        set {  todo = value; OnPropertyChanged("Todo");OnPropertyChanged("Progress"); } 
    }
}
