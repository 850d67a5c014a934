/*
 * Task for the series card, named after its class. Opening it creates a generic card form over
 * Serie, and no task is passed to that form.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Model;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using MimeKit;
using System.IO.Compression;
using System.Net.Http;
using MimeKit.IO;
using Octokit;

namespace Alvilia.Aplikace;

public class KartaSerie : Uloha
{
    public KartaSerie()
    {
        Name    = nameof(KartaSerie);
        Caption = "Karta série";
    }

    protected override object GetFormInternal()
    {
        return new FormKarta<Serie>(null);
    }
}
