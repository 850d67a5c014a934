namespace Torravio.Framework;

/// <summary>
/// The member is left out when columns and fields are generated for its class (AXMemberInfo.AutoGenerate).
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
public class DoNotAutoGenerateAttribute : Attribute
{
}
