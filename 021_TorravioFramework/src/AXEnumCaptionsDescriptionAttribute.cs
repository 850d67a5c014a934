namespace Torravio.Framework
{
	using System.Diagnostics.CodeAnalysis;
	using DevExpress.Xpo;

	/// <summary>
	/// Provides a conversion titles for the items in an enumeration.
	/// The enumeration supports culture specific names.
	/// </summary>
	public class AXEnumCaptionsDescriptionAttribute : AXEnumDescriptionAttribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AXEnumCaptionsDescriptionAttribute"/> class.
		/// </summary>
		/// <param name="args">The descriptions.</param>
		public AXEnumCaptionsDescriptionAttribute(params string[] args)
			: base(args)
		{
		}
	}
}
