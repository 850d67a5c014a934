/*
 * Subject row with Id, Name and Type; Detail is optional and defaults to null.
 */
namespace Torravio.Shared.Model;

public sealed record DatabaseSubjectRow(
    int Id,
    string Name,
    string Type,
    string? Detail = null);
