/*
 * Persists one set of login details for a mail server of type SMTP, POP3 or IMAP, linked to a user
 * and a role, with every property read and written through the base object's member-value methods.
 * The password sits encrypted in Heslo and only becomes readable through DejHeslo, which needs the
 * owning user's password.
 */
using System.ComponentModel;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

[DataInfo("Přístupové údaje server")]
[Sensitive]
public class PristupoveUdajeServer : DatovyObjekt
{
    public enum TypPristupuServerEnum
    {
        [Description("SMTP")]SMTP,
        [Description("POP3")]POP3,
        [Description("IMAP")]IMAP
    }

    public PristupoveUdajeServer(Session session) : base(session)
    {
    }

    /// <summary>
    /// Nullable(false) makes the Typ column non-null in the XPO mapping; Typ, Uzivatel and Role are
    /// stored by member name with no backing field, unlike the properties below.
    /// </summary>
    [AXBindable("Typ")]
    [Nullable(false)]
    public TypPristupuServerEnum Typ { get => GetMemberValue<TypPristupuServerEnum>(nameof(Typ)); set => SetMemberValue<TypPristupuServerEnum>(value, nameof(Typ)); }

    [AXBindable("Uzivatel")]
    public Uzivatel Uzivatel { get => GetMemberValue<Uzivatel>(nameof(Uzivatel)); set => SetMemberValue<Uzivatel>(value, nameof(Uzivatel)); }

    [AXBindable("Role")]
    public Role Role { get => GetMemberValue<Role>(nameof(Role)); set => SetMemberValue<Role>(value, nameof(Role)); }


    private string _Nazev;
    [AXBindable("Název")]
    public string Nazev { get => GetMemberValue(ref _Nazev); set => SetMemberValue(ref _Nazev, value); }

    private string _UzivatelskeJmeno;
    [AXBindable("UzivatelskeJmeno")]
    public string UzivatelskeJmeno { get => GetMemberValue(ref _UzivatelskeJmeno); set => SetMemberValue(ref _UzivatelskeJmeno, value); }

    private int _Port;
    [AXBindable("Port")]
    public int Port { get => GetMemberValue(ref _Port); set => SetMemberValue(ref _Port, value); }

    private bool _SSL;
    [AXBindable("SSL")]
    public bool SSL { get => GetMemberValue(ref _SSL); set => SetMemberValue(ref _SSL, value); }

    private string _Server;
    [AXBindable("Server")]
    public string Server { get => GetMemberValue(ref _Server); set => SetMemberValue(ref _Server, value); }

    /// <summary>
    /// The password, stored encrypted with the password of the user it belongs to (see <see cref="DejHeslo"/>).
    /// </summary>
    private string _Heslo;
    [AXBindable("Heslo")]
    public string Heslo { get => GetMemberValue(ref _Heslo); set => SetMemberValue(ref _Heslo, value); }

    /// <summary>
    /// The stored password unlocked with the user's password; null when none is stored, a wrong
    /// password throws.
    /// </summary>
    public System.Threading.Tasks.Task<string> DejHeslo(string hesloUzivatele)
    {
        // Task.FromResult receives an already computed value, so Decrypt runs on the calling
        // thread and its exception is thrown from the call itself, not from awaiting the task; a
        // null or empty Heslo skips Decrypt.
        return System.Threading.Tasks.Task.FromResult(string.IsNullOrEmpty(Heslo) ? null : SupervisorKlasikCore.Decrypt(Heslo, hesloUzivatele));
    }
}
