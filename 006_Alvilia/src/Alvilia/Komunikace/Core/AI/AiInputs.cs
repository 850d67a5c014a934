namespace Alvilia.Komunikace.Core.AI;

/// <summary>
/// One page image sent to the model, with its media type (e.g. "image/png").
/// </summary>
public sealed record AiImageInput(byte[] Data, string MediaType);

/// <summary>
/// One original file sent to the model as it is, with its media type and name.
/// </summary>
public sealed record AiFileInput(byte[] Data, string MediaType, string FileName);

/// <summary>
/// A model the provider offers.
/// </summary>
public sealed record AiModelInfo(string Id);
