/*
 * In OnChanged a Uzivatel has its reminder e-mail normalised, and on user validation it must have
 * a unique name, an assigned role and a PIN that is empty or four digits not used by another user.
 * WorkStation, also here, stores a machine's name, system ID, payment terminal and serial settings
 * for the POS device.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

[AXProxy(typeof(Uzivatel))]
public class ValidaceUzivatele : Validace<Uzivatel>
{
    public ValidaceUzivatele(AXSpace dataSpace) : base(dataSpace)
    {
    }

    public override void OnChanged(Uzivatel data, IAXObjectChangedEventArgs e)
    {
        base.OnChanged(data, e);

        // Orez trims and lowercases, so ' ABC ' becomes 'abc' and a null address stays null; it
        // runs on a change of EmailUpominek and on whole-object validation, before the checks
        // below.
        if (ValidaceEmailu.MaOrezat(e, nameof(Uzivatel.EmailUpominek)))
            data.EmailUpominek = ValidaceEmailu.Orez(data.EmailUpominek);

        if (e.Reason == IAXObjectChangedReasonEnum.UserValidation)
        {
            // The Oid comparison leaves the user's own stored row out, so re-saving an existing
            // user does not clash with itself.
            if (data.Session.Query<Uzivatel>().Any(x => x.Name == data.Name && x.Oid != data.Oid))
                e.Error = $"Uživatel s názvem '{data.Name}' již existuje";

            if (data.Role == null)
                e.Error = "Uživatel nemá přiřazenou roli";

            if (!string.IsNullOrEmpty(data.PIN) && data.PIN.Length != 4)
                e.Error = "PIN musí mít délku 4".Translate();

            // For a null PIN the ?. gives null, and null == false is false, so no error; an empty
            // PIN passes because All is true on an empty sequence. '12a4' passes the length check
            // above but fails here.
            if (data.PIN?.All(char.IsDigit) == false)
                e.Error = "PIN musí obsahovat jen číslice".Translate();

            // A null or empty PIN is never counted as a duplicate.
            if (!string.IsNullOrEmpty(data.PIN) && data.Session.Query<Uzivatel>().Any(x => x.PIN == data.PIN && x.Oid != data.Oid && x.PIN != null))
                e.Error = $"PIN '{data.PIN}' je již používán";
        }
    }

    public override Collection<string> PropertiesToValidate => new() { "PIN", nameof(Uzivatel.PIN), nameof(Uzivatel.EmailUpominek) };
}

[DataInfo("Work station")]
public class WorkStation : DatovyObjekt
{
    public WorkStation(Session session) : base(session)
    {
    }

    /// <summary>
    /// Size(100) limits each of these string columns to 100 characters in the XPO mapping.
    /// </summary>
    [AXBindable("Název")]
    [Size(100)]
    public string Name { get => GetMemberValue<string>(nameof(Name)); set => SetMemberValue(value, nameof(Name)); }
    
    [AXBindable("SID systému")]
    [Size(100)]
    public string SystemId { get => GetMemberValue<string>(nameof(SystemId)); set => SetMemberValue(value, nameof(SystemId)); }
    
    [AXBindable("Název PC")]
    [Size(100)]
    public string MachineName { get => GetMemberValue<string>(nameof(MachineName)); set => SetMemberValue(value, nameof(MachineName)); }
    
    [AXBindable("Terminál")]
    public PlatebniTerminal Terminal { get => GetMemberValue<PlatebniTerminal>(nameof(Terminal)); set => SetMemberValue(value, nameof(Terminal)); }
    
    [AXBindable("Port POS")]
    [Size(100)]
    public string CashRegisterPortName { get => GetMemberValue<string>(nameof(CashRegisterPortName)); set => SetMemberValue(value, nameof(CashRegisterPortName)); }

    /// <summary>
    /// Baud rate, parity, data bits and stop bits are kept as plain integers for the POS serial
    /// port named by CashRegisterPortName.
    /// </summary>
    [AXBindable("Rychlost komunikace POS")]
    public int CashRegisterBaudRate { get => GetMemberValue<int>(nameof(CashRegisterBaudRate)); set => SetMemberValue(value, nameof(CashRegisterBaudRate)); }

    [AXBindable("Paritní bit POS")]
    public int CashRegisterParityBit { get => GetMemberValue<int>(nameof(CashRegisterParityBit)); set => SetMemberValue(value, nameof(CashRegisterParityBit)); }

    [AXBindable("Počet datových bitů POS")]
    public int CashRegisterDataBits { get => GetMemberValue<int>(nameof(CashRegisterDataBits)); set => SetMemberValue(value, nameof(CashRegisterDataBits)); }

    [AXBindable("Počet stop bitů POS")]
    public int CashRegisterStopBits { get => GetMemberValue<int>(nameof(CashRegisterStopBits)); set => SetMemberValue(value, nameof(CashRegisterStopBits)); }
    
    [AXBindable("Řetězec pro POS")]
    [Size(100)]
    public string CashRegisterString { get => GetMemberValue<string>(nameof(CashRegisterString)); set => SetMemberValue(value, nameof(CashRegisterString)); }

}
