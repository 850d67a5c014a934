/*
 * Immutable record for one activity entry: its text, status, an optional date and a link.
 */
using System;

namespace Torravio.Shared.Model;

public sealed record B2BActivityDto(
    string Kind,
    string IconCssClass,
    string Title,
    string Subtitle,
    string Status,
    DateTime? Datum,
    string TargetUrl);
