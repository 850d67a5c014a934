/*
 * A struct holding a nullable Caption and FieldName plus a SpanTheGrid flag; instances are copied
 * on assignment.
 */
namespace Alvilia.ZalriVel.DotykovyTerminal;

public struct SloupecDesc
{
	public string? Caption { get; set; }
	public string? FieldName { get; set; }
	public bool SpanTheGrid { get; set; }
}
