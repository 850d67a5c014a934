using System.Collections.Generic;

namespace Alvilia.Komunikace.Core.AI;

/// <summary>
/// A request for an answer in the shape of JsonSchema: instructions, the prompt, and the pages or
/// files the prompt is about.
/// </summary>
public sealed class AiStructuredRequest
{
   public string SystemPrompt { get; set; }
   public string Prompt { get; set; }
   public string SchemaName { get; set; }
   public string JsonSchema { get; set; }
   public IReadOnlyList<AiImageInput> Images { get; set; } = new List<AiImageInput>();
   public IReadOnlyList<AiFileInput> Files { get; set; } = new List<AiFileInput>();
   public double? Temperature { get; set; }
   public string ReasoningEffort { get; set; }
   public int? ReasoningTokens { get; set; }
}

/// <summary>
/// The provider's answer: the JSON text and what the provider reports about the call.
/// </summary>
public sealed class AiStructuredResponse
{
   public string Json { get; set; }
   public string Model { get; set; }
   public int? PromptTokens { get; set; }
   public int? CompletionTokens { get; set; }
   public string ProviderResponseId { get; set; }
   public string FinishReason { get; set; }
}
