/*
 * Models a phone-call activity that can also be queued for sending as an SMS through a gateway.
 * Odesli and OdesliAsync check the queue flag, call the gateway, store the outcome on the record
 * and return a text log of the attempt. A successful send clears the flag and stamps Odeslano, so
 * a repeated call returns the fixed not-for-sending message instead of sending again.
 */
using System;
using System.Threading.Tasks;
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Komunikace;

namespace Alvilia.Aplikace;

[DataInfo("Telefonní hovor")]
public class TelefonniHovor : Aktivita
{
    /// <summary>
    /// When true, the record waits for the gateway; both send methods clear it after a success or a
    /// failure that is not to be retried.
    /// </summary>
    private bool _OdeslatPresSMSBranu;
    private string _TelefonniCislo;
    private Osoba _Osoba;

    public TelefonniHovor(Session session) : base(session) { }

    #region Members
    [AXBindable("Osoba")]
    public Osoba Osoba
    {
        get { return GetMemberValue(ref _Osoba); }
        set { SetMemberValue(value, ref _Osoba); }
    }

    [AXBindable("Telefonní číslo")]
    public string TelefonniCislo
    {
        get { return GetMemberValue(ref _TelefonniCislo); }
        set { SetMemberValue(value, ref _TelefonniCislo); }
    }

    [AXBindable("OdeslatPresSMSBranu")]
    public bool OdeslatPresSMSBranu
    {
        get { return GetMemberValue(ref _OdeslatPresSMSBranu); }
        set { SetMemberValue(value, ref _OdeslatPresSMSBranu); }
    }

    #endregion

    /// <summary>
    /// Sends synchronously through AplikaceHelperCore.Implementace. Any exception is caught, so the
    /// outcome is reported in the returned text.
    /// </summary>
    public string Odesli ()
    {
        if (OdeslatPresSMSBranu)
        {
            // For the log, CRLF becomes spaces and double spaces are collapsed once. The text then
            // goes through a Trim overload given the configured maximum SMS length, or 160 when
            // that setting is zero or less.
            string log = $"Odesílám sms ({GUID.GUID}) na cislo {TelefonniCislo} s textem {Text?.Replace("\r\n", " ").Replace("  ", " ").Trim(SupervisorKlasikCore.Nastaveni.MaximalniPocetZnakuSMS > 0 ? SupervisorKlasikCore.Nastaveni.MaximalniPocetZnakuSMS : 160)} v {DateTime.Now}" + Environment.NewLine;
            try
            {
                var result = AplikaceHelperCore.Implementace.OdesliTelefonPresSMSBranu(this);
                string Vysledek = null;
                // A non-null Cena is the only success test here. Separator {0} is a newline, so
                // the details come out one per line.
                if (result.Cena != null)
                {
                    Odeslano = DateTime.Now;
                    OdeslatPresSMSBranu = false;
                    base.StrongSave();
                    Vysledek = string.Format("Počet zpráv: {1}{0}Cena: {2}{0}Credit: {3}{0}SMS ID:{4}{0}Čas: {5}", Environment.NewLine, result.PocetZprav, result.Cena, result.Credit, result.SmsID, result.Datum);
                }
                else
                {
                    if (result.Chyba != null)
                        Vysledek = string.Format("Chyba odeslání: {1}{0}Čas: {2}", Environment.NewLine, result.Chyba, result.Datum);
                    // The flag is cleared only when ZkusitZnova equals false. Otherwise the record
                    // stays queued and a later call tries the gateway again.
                    if (result.ZkusitZnova == false)
                    {
                        OdeslatPresSMSBranu = false;
                        base.StrongSave();
                    }
                }

                // The ' ----- ' separator is added only when there is a result. With no Cena and
                // no Chyba, LogOdeslani gains nothing.
                LogOdeslani += Vysledek != null ? Environment.NewLine + " ----- " : "";
                LogOdeslani += Vysledek;
                base.StrongSave();

                log += string.Format("ukončeno v {0} s výsledkem {1}", DateTime.Now, Vysledek);
            }
            catch (Exception ex)
            {
                // Anything saved before the exception stays saved. The exception's message ends
                // the returned log.
                SupervisorCore.LogException(ex);
                log += string.Format("ukončeno s chybou {0}", ex.Message);
            }
            return log;
        }
        return "Není určeno pro odeslání jako sms";
    }

    /// <summary>
    /// Same flow as Odesli, but awaits BLKomunikace.OdesliTelefonPresSMSBranuAsync. Result fields
    /// are joined by two spaces, and no ' ----- ' separator precedes the appended result.
    /// </summary>
    public async Task<string> OdesliAsync()
    {
        if (OdeslatPresSMSBranu)
        {
            string log = $"Odesílám sms ({GUID.GUID}) na cislo {TelefonniCislo} s textem {Text?.Replace("\r\n", " ").Replace("  ", " ").Trim(SupervisorKlasikCore.Nastaveni.MaximalniPocetZnakuSMS > 0 ? SupervisorKlasikCore.Nastaveni.MaximalniPocetZnakuSMS : 160)} v {DateTime.Now}" + Environment.NewLine;
            try
            {
                var result = await BLKomunikace.OdesliTelefonPresSMSBranuAsync(this);
                string Vysledek = null;
                if (result.Cena != null)
                {
                    Odeslano = DateTime.Now;
                    OdeslatPresSMSBranu = false;
                    base.StrongSave();
                    Vysledek = string.Format("Počet zpráv: {1}{0}Cena: {2}{0}Credit: {3}{0}SMS ID:{4}{0}Čas: {5}", "  ", result.PocetZprav, result.Cena, result.Credit, result.SmsID, result.Datum);
                }
                else
                {
                    if (result.Chyba != null)
                        Vysledek = string.Format("Chyba odeslání: {1}{0}Čas: {2}", "  ", result.Chyba, result.Datum);
                    if (result.ZkusitZnova == false)
                    {
                        OdeslatPresSMSBranu = false;
                        base.StrongSave();
                    }
                }

                LogOdeslani += Vysledek;
                base.StrongSave();

                log += string.Format("ukončeno v {0} s výsledkem {1}", DateTime.Now, Vysledek);
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
                log += string.Format("ukončeno s chybou {0}", ex.Message);
            }
            return log;
        }
        return "Není určeno pro odeslání jako sms";
    }
}


[AXProxy(typeof(TelefonniHovor))]
public class TelefonniHovorMetaData : AktivitaMetaData<TelefonniHovor>
{
    /// <summary>
    /// With no property name, the record shows the 'Phone' image. Named properties fall back to the
    /// base metadata.
    /// </summary>
    public override string GetImageName(string propertyName = null, IAXDataDescription data = null)
    {
        if (propertyName == null)
            return "Phone";
        else
            return base.GetImageName(propertyName, data);
    }
}
