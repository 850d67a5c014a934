namespace Torravio.Framework;

/// <summary>
/// Marks a persistent property whose changes belong in the audit trail; a marker with no members,
/// any meaning comes from code that reads it.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class AuditTrailAttribute : Attribute{
}
