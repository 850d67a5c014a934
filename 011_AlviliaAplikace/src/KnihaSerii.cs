/*
 * Task listing series. Its form is a generic book (list) form over Serie, created without an
 * owning task.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Model;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using SkiaSharp;
using System.Windows.Forms;

namespace Alvilia.Aplikace;

public class KnihaSerii : Uloha
{
    public KnihaSerii()
    {
        Name    = nameof(KnihaSerii);
        Caption = "Série";
    }

    protected override object GetFormInternal()
    {
        return new FormKniha<Serie>(null);
    }
}
