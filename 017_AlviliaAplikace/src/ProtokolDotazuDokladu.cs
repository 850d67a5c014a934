/*
 * Routes dialog messages raised while one document is validated or saved to a recording callback
 * instead of showing them. The constructor installs the protocol on the data space and remembers
 * the one it replaces. Dispose puts that previous protocol back, so protocols nest and are meant
 * to be used in a using block. Zobrazit shows a real dialog when no protocol is active. Otherwise
 * it builds a Dotaz, answers it from the callback or a default, records it, and can abort the save
 * when the answer withholds consent.
 */
using Torravio.Framework;
using static Torravio.Framework.SupervisorCore;
using System;

namespace Alvilia.Aplikace;

/// <summary>
/// Protokol dialogů vyvolaných při validaci a ukládání jednoho dokladu.
/// </summary>
public sealed class ProtokolDotazuDokladu : IDisposable
{
    private DatovyProstor? prostor;
    private readonly ProtokolDotazuDokladu? predchozi;
    private readonly Action<Dotaz> zaznamenat;
    private readonly Func<Dotaz, AXDialogResultEnum>? odpovedet;

    public bool ZastavitPriRozhodnuti { get; set; }

    public ProtokolDotazuDokladu(DatovyProstor prostor, Action<Dotaz> zaznamenat, Func<Dotaz, AXDialogResultEnum>? odpovedet = null)
    {
        this.prostor = prostor ?? throw new ArgumentNullException(nameof(prostor));
        this.zaznamenat = zaznamenat ?? throw new ArgumentNullException(nameof(zaznamenat));
        this.odpovedet = odpovedet;
        // The replaced protocol is kept so that Dispose can restore it.
        this.predchozi = prostor.ProtokolDotazuDokladu;
        prostor.ProtokolDotazuDokladu = this;
    }

    public static AXDialogResultEnum Zobrazit(AXSpace prostor, string text, string nadpis = "", AXDialogButtons buttons = AXDialogButtons.None, AXDialogIcons? icon = null, Doklad? doklad = null)
    {
        ProtokolDotazuDokladu? protokol = (prostor as DatovyProstor)?.ProtokolDotazuDokladu;

        if (protokol == null)
            return SupervisorCore.ShowDialogMessage(text, nadpis, buttons, icon);

        AXDialogResultEnum vychozi = DejVychoziOdpoved(buttons);
        Dotaz dotaz = new Dotaz
        {
            Text = text,
            Nadpis = nadpis,
            Tlacitka = buttons,
            Ikona = icon,
            Doklad = doklad
        };
        // Only a missing callback falls back to the default; a callback's answer is always used.
        dotaz.OdpovedProPripravu = protokol.odpovedet?.Invoke(dotaz) ?? vychozi;

        protokol.zaznamenat(dotaz);

        // For example, YesNo buttons with no callback get the default Cancel, which requires a
        // decision without consent, so this throws when ZastavitPriRozhodnuti is set.
        if (protokol.ZastavitPriRozhodnuti && dotaz.VyzadujeRozhodnuti && !dotaz.SouhlasUdelen)
            throw new InvalidOperationException("Uložení vyžaduje rozhodnutí uživatele: " + text);

        return dotaz.OdpovedProPripravu;
    }

    public static AXDialogResultEnum DejVychoziOdpoved(AXDialogButtons buttons)
    {
        // Without buttons the answer is None; Abort or Retry gives No, and every other button set
        // gives Cancel.
        return buttons switch
        {
            AXDialogButtons.None => AXDialogResultEnum.None,
            AXDialogButtons.Abort or AXDialogButtons.Retry => AXDialogResultEnum.No,
            _ => AXDialogResultEnum.Cancel
        };
    }

    public static AXDialogResultEnum DejKladnouOdpoved(AXDialogButtons buttons)
    {
        // None and OkCancel map to None; every other button set maps to Ok.
        return buttons == AXDialogButtons.None || buttons == AXDialogButtons.OkCancel
            ? AXDialogResultEnum.None
            : AXDialogResultEnum.Ok;
    }

    public void Dispose()
    {
        // A second Dispose returns here and does nothing.
        if (prostor == null)
            return;

        // The previous protocol is restored only while this one is still current, so disposing out
        // of order leaves a newer protocol in place.
        if (ReferenceEquals(prostor.ProtokolDotazuDokladu, this))
            prostor.ProtokolDotazuDokladu = predchozi;

        prostor = null;
    }

    public sealed class Dotaz
    {
        public string Text { get; internal set; }
        public string Nadpis { get; internal set; }
        public AXDialogButtons Tlacitka { get; internal set; }
        public AXDialogIcons? Ikona { get; internal set; }
        public AXDialogResultEnum OdpovedProPripravu { get; internal set; }
        public Doklad? Doklad { get; internal set; }

        public bool VyzadujeRozhodnuti => Tlacitka != AXDialogButtons.None;
        /// <summary>
        /// None counts as consent, as does any dialog without buttons.
        /// </summary>
        public bool SouhlasUdelen => !VyzadujeRozhodnuti
            || OdpovedProPripravu == AXDialogResultEnum.Ok
            || OdpovedProPripravu == AXDialogResultEnum.Yes
            || OdpovedProPripravu == AXDialogResultEnum.None;
        /// <summary>
        /// A control-character separator keeps title, text and buttons from running together in the
        /// key.
        /// </summary>
        public string KlicRozhodnuti => $"{Nadpis}\u001E{Text}\u001E{Tlacitka}";
    }
}
