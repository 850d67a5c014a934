/*
 * Task for the machine card. Only the caption is set here, not Name, and its form is a generic
 * card over Stroj.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Model;
using System.Windows.Forms;
using Alvilia.Aplikace.Forms;
using Torravio.Graphics;
using Svg;

namespace Alvilia.Aplikace;

public class KartaStroje : Uloha
{
    public KartaStroje()
    {
        Caption = "Karta stroje";
    }

    protected override object GetFormInternal()
    {
        return new FormKarta<Stroj>(null);
    }
}
