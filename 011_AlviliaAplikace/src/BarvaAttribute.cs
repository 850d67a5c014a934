/*
 * Attribute that holds either a fixed color or a path string; each constructor sets one and leaves
 * the other null.
 */
using System;
using System.Drawing;
using Torravio.Framework;
namespace Alvilia.Aplikace;

public class BarvaAttribute : Attribute
{
    public Color? Barva = null;
    public string CestaKBarve = null;
    public BarvaAttribute(Color barva)
    {
        Barva = barva;
    }

    public BarvaAttribute(string cestaKBarve)
    {
        CestaKBarve = cestaKBarve;
    }
}
