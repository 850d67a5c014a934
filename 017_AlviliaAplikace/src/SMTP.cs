/*
 * Stores the settings of one outgoing mail account: sender address, display name, login, password,
 * server, port and SSL flag.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

[DataInfo("SMTP")]
public class SMTP : DatovyObjekt

{
    public SMTP(Session session) : base(session)
    {
    }

    public override bool GenerujeGUID => false;
    private string _Email;
    [AXBindable("Email")]
    public string Email { get => GetMemberValue(ref _Email); set => SetMemberValue(ref _Email, value); }

    private string _Nazev;
    [AXBindable("Název")]
    public string Nazev { get => GetMemberValue(ref _Nazev); set => SetMemberValue(ref _Nazev, value); }

    /// <summary>
    /// XPO calls AfterConstruction only for newly created objects, not for ones loaded from the
    /// database, so the SSL on and port 25 defaults apply to new records only; the base call runs
    /// first so these values are set after its initialisation.
    /// </summary>
    public override void AfterConstruction()
    {
        base.AfterConstruction();

        SSL = true;
        Port = 25;
    }

    private string _UzivatelskeJmeno;
    [AXBindable("UzivatelskeJmeno")]
    public string UzivatelskeJmeno { get => GetMemberValue(ref _UzivatelskeJmeno); set => SetMemberValue(ref _UzivatelskeJmeno, value); }

    /// <summary>
    /// Heslo is read and written as given; this class has no decrypting accessor like DejHeslo.
    /// </summary>
    private string _Heslo;
    [AXBindable("Heslo")]
    public string Heslo { get => GetMemberValue(ref _Heslo); set => SetMemberValue(ref _Heslo, value); }

    private int _Port;
    [AXBindable("Port")]
    public int Port { get => GetMemberValue(ref _Port); set => SetMemberValue(ref _Port, value); }

    private bool _SSL;

    [AXBindable("SSL")]
    public bool SSL { get => GetMemberValue(ref _SSL); set => SetMemberValue(ref _SSL, value); }

    private string _Server;
    [AXBindable("Server")]
    public string Server { get => GetMemberValue(ref _Server); set => SetMemberValue(ref _Server, value); }
}
