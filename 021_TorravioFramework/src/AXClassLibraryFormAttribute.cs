using System;

namespace Torravio.Framework;

/// <summary>
/// Zařazení formuláře do knihovny tříd: název, druh, popis, skupina a zda je formulář nabízen.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class AXClassLibraryFormAttribute : Attribute
{
    public AXClassLibraryFormAttribute(string nazev, string druh, string popis, string skupina, bool nabizet)
    {
        Nazev = nazev;
        Druh = druh;
        Popis = popis;
        Skupina = skupina;
        Nabizet = nabizet;
    }

    public string Nazev { get; }
    public string Druh { get; }
    public string Popis { get; }
    public string Skupina { get; }
    public bool Nabizet { get; }
}
