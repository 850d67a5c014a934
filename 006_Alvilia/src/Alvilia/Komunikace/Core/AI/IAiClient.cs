/*
 * Defines the AI client contract, which lists available models and sends a structured request,
 * both async and cancellable, alongside an enum of provider kinds.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
namespace Alvilia.Komunikace.Core.AI;

public enum AiProviderKind
{
   OpenAiCompatible,
   OpenAi,
   Anthropic,
   Microsoft,
   Automatic
}

public interface IAiClient
{
   Task<IReadOnlyList<AiModelInfo>> GetModelsAsync(CancellationToken cancellationToken = default);
   Task<AiStructuredResponse> CreateStructuredResponseAsync(AiStructuredRequest request, CancellationToken cancellationToken = default);
}
