/*
 * Persists one AI invoice extraction for audit: the prompts sent, the raw provider reply, the
 * user's corrected JSON, token counts and timing, and a summary of the input files. Each record
 * points at its target document through the Objekt association. It also stores the target's GUID
 * separately, so the record can exist before the target's AXGUID is saved. New records are stamped
 * with the local time and the current schema version.
 */
using System;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

[DataInfo("Odpověď AI")]
public class AiOdpoved : DatovyObjekt
{
    /// <summary>
    /// Written into VerzeSchematu of every new record, so stored JSON can be matched to the layout
    /// it was written in.
    /// </summary>
    public const string AktualniVerzeSchematu = "ai_invoice_v1";
    /// <summary>
    /// Backing fields for the persistent properties below; each property reads and writes its field
    /// only through GetMemberValue and SetMemberValue.
    /// </summary>
    private AXGUID _Objekt;
    private Guid? _CilovyObjektGUID;
    private DateTime _DatumZpracovani;
    private Uzivatel _Uzivatel;
    private string _TypCilovehoObjektu;
    private string _VerzeSchematu;
    private string _ZpusobZpracovani;
    private string _Poskytovatel;
    private string _Model;
    private string _ProviderResponseId;
    private string _FinishReason;
    private int? _PromptTokens;
    private int? _CompletionTokens;
    private double _AiMilliseconds;
    private int _PocetSouboru;
    private int _PocetStran;
    private double? _OcrConfidencePercent;
    private bool _JeOpravena;
    private string _VybraneSouboryJson;
    private string _SystemPrompt;
    private string _Prompt;
    private string _EfektivniPrompt;
    private string _RozpoznanyText;
    private string _DiagnostikaVstupu;
    private string _OdpovedAiJson;
    private string _KorekceUzivateleJson;

    public AiOdpoved(Session session)
        : base(session)
    {
    }

    /// <summary>
    /// False means this record has no GUID of its own. The factory rejects targets for which this
    /// is false, so one response can never be the target of another.
    /// </summary>
    public override bool GenerujeGUID => false;

    /// <summary>
    /// XPO runs this for newly created objects only, so loaded records keep their stored date and
    /// schema version.
    /// </summary>
    public override void AfterConstruction()
    {
        base.AfterConstruction();
        DatumZpracovani = DateTime.Now;
        VerzeSchematu = AktualniVerzeSchematu;
    }

    /// <summary>
    /// Prefers the object held by the AXGUID and falls back to DejDatovyObjekt on it. It yields
    /// null while the response is still pending with no Objekt.
    /// </summary>
    public override DatovyObjekt DejNadrizenyObjekt() => Objekt?.Objekt ?? Objekt?.DejDatovyObjekt();

    /// <summary>
    /// Gives "type full name / model / date", with the date in the current culture's short general
    /// "g" format.
    /// </summary>
    public override string DejKratkyPopis() => $"{TypCilovehoObjektu} / {Model} / {DatumZpracovani:g}";

    /// <summary>
    /// Null while the target was unsaved at creation; AiOdpovedFactory fills it once the target's
    /// AXGUID exists.
    /// </summary>
    [Association("AXGUID-AiOdpovedi")]
    [AXBindable("Dokument")]
    public AXGUID Objekt
    {
        get => GetMemberValue(nameof(Objekt), ref _Objekt);
        set => SetMemberValue(nameof(Objekt), value, ref _Objekt);
    }

    /// <summary>
    /// Evaluated from Objekt.GUID, so it is null whenever Objekt is unset, unlike CilovyObjektGUID.
    /// </summary>
    [PersistentAlias("Objekt.GUID")]
    [AXBindable("GUID dokumentu")]
    public Guid? ObjektGUID => AXEvaluateAlias<Guid?>();

    /// <summary>
    /// Set at creation whether or not the target is saved. It is indexed because pending responses
    /// are looked up by this value together with a null Objekt.
    /// </summary>
    [AXBindable("Cílový GUID dokumentu")]
    [Indexed]
    public Guid? CilovyObjektGUID
    {
        get => GetMemberValue(nameof(CilovyObjektGUID), ref _CilovyObjektGUID);
        set => SetMemberValue(nameof(CilovyObjektGUID), value, ref _CilovyObjektGUID);
    }

    [AXBindable("Datum zpracování", "g")]
    public DateTime DatumZpracovani
    {
        get => GetMemberValue(nameof(DatumZpracovani), ref _DatumZpracovani);
        set => SetMemberValue(nameof(DatumZpracovani), value, ref _DatumZpracovani);
    }

    [AXBindable("Uživatel")]
    public Uzivatel Uzivatel
    {
        get => GetMemberValue(nameof(Uzivatel), ref _Uzivatel);
        set => SetMemberValue(nameof(Uzivatel), value, ref _Uzivatel);
    }

    [AXBindable("Typ cílového objektu")]
    public string TypCilovehoObjektu
    {
        get => GetMemberValue(nameof(TypCilovehoObjektu), ref _TypCilovehoObjektu);
        set => SetMemberValue(nameof(TypCilovehoObjektu), value, ref _TypCilovehoObjektu);
    }

    [AXBindable("Verze schématu")]
    public string VerzeSchematu
    {
        get => GetMemberValue(nameof(VerzeSchematu), ref _VerzeSchematu);
        set => SetMemberValue(nameof(VerzeSchematu), value, ref _VerzeSchematu);
    }

    /// <summary>
    /// Holds the input mode's enum name, or null when the extraction carried no input.
    /// </summary>
    [AXBindable("Způsob zpracování")]
    public string ZpusobZpracovani
    {
        get => GetMemberValue(nameof(ZpusobZpracovani), ref _ZpusobZpracovani);
        set => SetMemberValue(nameof(ZpusobZpracovani), value, ref _ZpusobZpracovani);
    }

    [AXBindable("Poskytovatel")]
    public string Poskytovatel
    {
        get => GetMemberValue(nameof(Poskytovatel), ref _Poskytovatel);
        set => SetMemberValue(nameof(Poskytovatel), value, ref _Poskytovatel);
    }

    [AXBindable("Model")]
    public string Model
    {
        get => GetMemberValue(nameof(Model), ref _Model);
        set => SetMemberValue(nameof(Model), value, ref _Model);
    }

    [AXBindable("ID odpovědi providera")]
    public string ProviderResponseId
    {
        get => GetMemberValue(nameof(ProviderResponseId), ref _ProviderResponseId);
        set => SetMemberValue(nameof(ProviderResponseId), value, ref _ProviderResponseId);
    }

    [AXBindable("Stav dokončení")]
    public string FinishReason
    {
        get => GetMemberValue(nameof(FinishReason), ref _FinishReason);
        set => SetMemberValue(nameof(FinishReason), value, ref _FinishReason);
    }

    /// <summary>
    /// Nullable, so a missing count stays distinct from zero.
    /// </summary>
    [AXBindable("Vstupní tokeny")]
    public int? PromptTokens
    {
        get => GetMemberValue(nameof(PromptTokens), ref _PromptTokens);
        set => SetMemberValue(nameof(PromptTokens), value, ref _PromptTokens);
    }

    [AXBindable("Výstupní tokeny")]
    public int? CompletionTokens
    {
        get => GetMemberValue(nameof(CompletionTokens), ref _CompletionTokens);
        set => SetMemberValue(nameof(CompletionTokens), value, ref _CompletionTokens);
    }

    [AXBindable("Doba AI v ms")]
    public double AiMilliseconds
    {
        get => GetMemberValue(nameof(AiMilliseconds), ref _AiMilliseconds);
        set => SetMemberValue(nameof(AiMilliseconds), value, ref _AiMilliseconds);
    }

    /// <summary>
    /// Counts the input's SourceFiles, not Files or Images; zero when there was no input.
    /// </summary>
    [AXBindable("Počet souborů")]
    public int PocetSouboru
    {
        get => GetMemberValue(nameof(PocetSouboru), ref _PocetSouboru);
        set => SetMemberValue(nameof(PocetSouboru), value, ref _PocetSouboru);
    }

    /// <summary>
    /// Zero when the extraction had no input.
    /// </summary>
    [AXBindable("Počet stran")]
    public int PocetStran
    {
        get => GetMemberValue(nameof(PocetStran), ref _PocetStran);
        set => SetMemberValue(nameof(PocetStran), value, ref _PocetStran);
    }

    [AXBindable("Jistota OCR v %")]
    public double? OcrConfidencePercent
    {
        get => GetMemberValue(nameof(OcrConfidencePercent), ref _OcrConfidencePercent);
        set => SetMemberValue(nameof(OcrConfidencePercent), value, ref _OcrConfidencePercent);
    }

    /// <summary>
    /// True when the corrected document's JSON differs from the extracted one by ordinal
    /// comparison, so any change, even in letter case, counts.
    /// </summary>
    [AXBindable("Uživatel provedl korekci")]
    public bool JeOpravena
    {
        get => GetMemberValue(nameof(JeOpravena), ref _JeOpravena);
        set => SetMemberValue(nameof(JeOpravena), value, ref _JeOpravena);
    }

    /// <summary>
    /// JSON array with fileName, mediaType, delka (byte length) and a lowercase hex sha256 for each
    /// source file; the file contents themselves are not stored.
    /// </summary>
    [AXBindable("Vybrané soubory JSON")]
    [Size(SizeAttribute.Unlimited)]
    public string VybraneSouboryJson
    {
        get => GetMemberValue(nameof(VybraneSouboryJson), ref _VybraneSouboryJson);
        set => SetMemberValue(nameof(VybraneSouboryJson), value, ref _VybraneSouboryJson);
    }

    /// <summary>
    /// Unlimited size lets XPO store prompts and JSON of any length.
    /// </summary>
    [AXBindable("System prompt")]
    [Size(SizeAttribute.Unlimited)]
    public string SystemPrompt
    {
        get => GetMemberValue(nameof(SystemPrompt), ref _SystemPrompt);
        set => SetMemberValue(nameof(SystemPrompt), value, ref _SystemPrompt);
    }

    [AXBindable("Prompt")]
    [Size(SizeAttribute.Unlimited)]
    public string Prompt
    {
        get => GetMemberValue(nameof(Prompt), ref _Prompt);
        set => SetMemberValue(nameof(Prompt), value, ref _Prompt);
    }

    [AXBindable("Efektivní prompt odeslaný do AI")]
    [Size(SizeAttribute.Unlimited)]
    public string EfektivniPrompt
    {
        get => GetMemberValue(nameof(EfektivniPrompt), ref _EfektivniPrompt);
        set => SetMemberValue(nameof(EfektivniPrompt), value, ref _EfektivniPrompt);
    }

    /// <summary>
    /// Holds the input's RecognizedText, or its plain Text when no recognised text was given.
    /// </summary>
    [AXBindable("Rozpoznaný text")]
    [Size(SizeAttribute.Unlimited)]
    public string RozpoznanyText
    {
        get => GetMemberValue(nameof(RozpoznanyText), ref _RozpoznanyText);
        set => SetMemberValue(nameof(RozpoznanyText), value, ref _RozpoznanyText);
    }

    [AXBindable("Diagnostika vstupu")]
    [Size(SizeAttribute.Unlimited)]
    public string DiagnostikaVstupu
    {
        get => GetMemberValue(nameof(DiagnostikaVstupu), ref _DiagnostikaVstupu);
        set => SetMemberValue(nameof(DiagnostikaVstupu), value, ref _DiagnostikaVstupu);
    }

    /// <summary>
    /// Raw JSON reply of the provider, kept apart from any user correction.
    /// </summary>
    [AXBindable("Odpověď AI JSON")]
    [Size(SizeAttribute.Unlimited)]
    public string OdpovedAiJson
    {
        get => GetMemberValue(nameof(OdpovedAiJson), ref _OdpovedAiJson);
        set => SetMemberValue(nameof(OdpovedAiJson), value, ref _OdpovedAiJson);
    }

    /// <summary>
    /// Always filled with the corrected document's JSON, even when it equals the original and
    /// JeOpravena is false.
    /// </summary>
    [AXBindable("Korekce uživatele JSON")]
    [Size(SizeAttribute.Unlimited)]
    public string KorekceUzivateleJson
    {
        get => GetMemberValue(nameof(KorekceUzivateleJson), ref _KorekceUzivateleJson);
        set => SetMemberValue(nameof(KorekceUzivateleJson), value, ref _KorekceUzivateleJson);
    }
}
