/*
 * Saves an AI invoice extraction, together with the user's corrected document, as an AiOdpoved in
 * a separate data space that is committed at once. If the target's AXGUID is already stored, the
 * response and any earlier unlinked ones for that GUID are linked to it directly. Otherwise the
 * response is saved with only CilovyObjektGUID set. A handler on the target's space then links all
 * such pending responses after the target's next successful save.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Komunikace.Core.AI;
using Alvilia.Komunikace.Core.AI.Invoices;

namespace Alvilia.Aplikace;

public static class AiOdpovedFactory
{
	/// <summary>
	/// Web defaults name properties in camelCase, giving the keys fileName, mediaType, delka and
	/// sha256.
	/// </summary>
	private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

	public static int CreateAndSave(
		DatovyObjekt target,
		AiInvoiceExtractionResult extraction,
		AiInvoiceDocument correctedDocument)
	{
		ValidateArguments(target, extraction, correctedDocument);
		var targetGuid = target.GetAXGUID().GUID;

		// A space of its own lets the response commit now, whether or not the target's pending
		// edits are later saved.
		using var aiSpace = new DatovyProstor<AiOdpoved>("Uložení odpovědi AI")
		{
			Editable = true,
			PotlacitZaznamPosledniZmeny = true
		};

		// Looked up in the new session, so null means the target's AXGUID is not yet in the
		// database.
		var persistedTarget = aiSpace.Session.GetObjectByKey<AXGUID>(targetGuid);
		if (persistedTarget != null)
			AttachPending(aiSpace.Session, persistedTarget, targetGuid);

		var response = CreateCore(
			aiSpace.Session,
			persistedTarget,
			targetGuid,
			target.GetType().FullName,
			extraction,
			correctedDocument);
		response.ForceObjectSaving();

		if (!aiSpace.CommitChanges())
			throw new InvalidOperationException("Odpověď AI se nepodařilo uložit.", aiSpace.Exception);

		// Only for an unsaved target; the link is deferred to the target space's Saved event.
		if (persistedTarget == null)
			AttachAfterTargetSave(target.DatovyProstor, targetGuid);

		return response.Oid;
	}

	/// <summary>
	/// Links pending responses for the GUID and returns how many were linked; 0 when no AXGUID
	/// exists. The caller must commit the session.
	/// </summary>
	internal static int AttachPending(Session session, Guid targetGuid)
	{
		ArgumentNullException.ThrowIfNull(session);

		var persistedTarget = session.GetObjectByKey<AXGUID>(targetGuid);
		return persistedTarget == null ? 0 : AttachPending(session, persistedTarget, targetGuid);
	}

	private static int AttachPending(Session session, AXGUID persistedTarget, Guid targetGuid)
	{
		// For example, two earlier responses saved for GUID G while the target was unsaved both
		// match here; each gets Objekt set, and the method returns 2.
		var pendingResponses = session.Query<AiOdpoved>()
			.Where(response => response.Objekt == null && response.CilovyObjektGUID == targetGuid)
			.ToList();

		foreach (var response in pendingResponses)
		{
			response.Objekt = persistedTarget;
			response.ForceObjectSaving();
		}

		return pendingResponses.Count;
	}

	private static void AttachAfterTargetSave(DatovyProstor targetSpace, Guid targetGuid)
	{
		// Declared first so the lambda can unsubscribe itself.
		SavedHandler savedHandler = null;
		savedHandler = (_, args) =>
		{
			// A failed save leaves the handler attached for the next attempt.
			if (!args.Saved)
				return;

			try
			{
				using var bindingSpace = new DatovyProstor<AiOdpoved>("Doplnění vazby odpovědi AI")
				{
					Editable = true,
					PotlacitZaznamPosledniZmeny = true
				};

				// Commits only if something was linked. On any exception the error is only logged
				// and the handler is not removed, so the next save retries.
				if (AttachPending(bindingSpace.Session, targetGuid) > 0 && !bindingSpace.CommitChanges())
					throw new InvalidOperationException("Vazbu uložené odpovědi AI na cílový dokument se nepodařilo doplnit.", bindingSpace.Exception);

				targetSpace.Saved -= savedHandler;
			}
			catch (Exception ex)
			{
				SupervisorCore.LogException(ex, LogSeverityEnum.Error);
			}
		};

		targetSpace.Saved += savedHandler;
	}

	private static void ValidateArguments(
		DatovyObjekt target,
		AiInvoiceExtractionResult extraction,
		AiInvoiceDocument correctedDocument)
	{
		ArgumentNullException.ThrowIfNull(target);
		ArgumentNullException.ThrowIfNull(extraction);
		ArgumentNullException.ThrowIfNull(correctedDocument);

		if (target.DatovyProstor == null)
			throw new InvalidOperationException("Cílový dokument nemá datový prostor.");
		if (!target.DatovyProstor.Editable)
			throw new InvalidOperationException("Cílový dokument není ve změně.");
		// The response is keyed by the target's GUID, so the target must have its own.
		if (!target.GenerujeGUID)
			throw new InvalidOperationException("Cílový dokument nemá vlastní GUID.");
	}

	private static AiOdpoved CreateCore(
		Session session,
		AXGUID target,
		Guid targetGuid,
		string targetType,
		AiInvoiceExtractionResult extraction,
		AiInvoiceDocument correctedDocument)
	{
		correctedDocument.Validate();
		var input = extraction.Input;
		// Without input, the file count is 0 and the file summary is an empty JSON array.
		var allFiles = input?.SourceFiles ?? Array.Empty<AiFileInput>();
		var originalJson = extraction.Document.ToJson(false);
		var correctedJson = correctedDocument.ToJson(false);

		return new AiOdpoved(session)
		{
			Objekt = target,
			CilovyObjektGUID = targetGuid,
			Uzivatel = Uzivatel.DejPrihlasenehoUzivatele(session),
			TypCilovehoObjektu = targetType,
			ZpusobZpracovani = input?.Mode.ToString(),
			Poskytovatel = extraction.Provider,
			Model = extraction.Model,
			ProviderResponseId = extraction.ProviderResponseId,
			FinishReason = extraction.FinishReason,
			PromptTokens = extraction.PromptTokens,
			CompletionTokens = extraction.CompletionTokens,
			AiMilliseconds = extraction.AiMilliseconds,
			PocetSouboru = allFiles.Count,
			PocetStran = input?.PageCount ?? 0,
			OcrConfidencePercent = input?.OcrConfidencePercent,
			JeOpravena = !string.Equals(originalJson, correctedJson, StringComparison.Ordinal),
			VybraneSouboryJson = JsonSerializer.Serialize(
				allFiles.Select(file => new
				{
					FileName = file.FileName,
					MediaType = file.MediaType,
					Delka = file.Data.Length,
					Sha256 = Convert.ToHexString(SHA256.HashData(file.Data)).ToLowerInvariant()
				}),
				JsonOptions),
			SystemPrompt = extraction.SystemPrompt,
			Prompt = extraction.Prompt,
			EfektivniPrompt = extraction.EffectivePrompt,
			RozpoznanyText = input?.RecognizedText ?? input?.Text,
			DiagnostikaVstupu = input?.Diagnostic,
			OdpovedAiJson = extraction.RawResponseJson,
			KorekceUzivateleJson = correctedJson
		};
	}
}
