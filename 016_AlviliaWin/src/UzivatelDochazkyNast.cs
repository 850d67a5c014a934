/*
 * Holds one user's attendance status for a list, with Semafor giving a status code and Popis a
 * short text.
 */
namespace Alvilia.Win;

public class UzivatelDochazkyNast
{
    public int Oid { get; set; }

    public string Jmeno { get; set; }
    public bool Pritomen { get; set; }

    public bool JeKonec { get; set; }
    public DateTime? PredpokladNavratu { get; set; }
    public string Poznamka { get; set; }
    public string Typ { get; set; }
    private string absence;
    public string Absence { get => absence; set => absence = value; }
    public bool JevPraci { get; set; }
    public string Stredisko { get; set; }
    public DateTime Cas { get; internal set; }
    /// <summary>
    /// Vrátí 1, je-li uživatel přítomen, -1 při absenci, 0 je-li nepřítomen bez absence, a <c>null</c> po konci bez absence
    /// </summary>
    public int? Semafor => JeKonec && String.IsNullOrWhiteSpace(Absence) ? null : Pritomen ? (int?)1 : String.IsNullOrWhiteSpace(Absence) ? (int?)0 : -1;
    public string Popis
    {
        get
        {
            // A Cas above DateTime.MinValue means a time is recorded. The text is then the time in
            // HH:mm followed by nothing if the user is present, KONEC if ended, or Typ otherwise,
            // for example "14:05 KONEC". Without a time, only the absence text is shown.
            if (Cas > DateTime.MinValue)
            {
                var zbytekPopisu = Pritomen ? null : (JeKonec ? "KONEC" : Typ);
                return Cas.ToString("HH:mm") + " " + zbytekPopisu;
            }
            else
                return Absence;
        }
    }
}
