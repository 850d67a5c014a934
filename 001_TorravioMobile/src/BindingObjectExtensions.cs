/*
 * Reaches into Xamarin.Forms internals by reflection: one method finds the Binding set on a
 * bindable property, and the other reads the private expression object of a Binding. Both return
 * null instead of throwing when a member is not found or the value is not of the expected type.
 */
using System.Reflection;
using Xamarin.Forms;

namespace Torravio.Mobile
{
	/// <summary>
	/// - pokusi se dostat do bindingu a do argumentu
	/// </summary>
	public static class BindingObjectExtensions
	{
		public static Binding GetBinding(this BindableObject self, BindableProperty property)
		{
			// GetContext is looked up on BindableObject itself, so if that internal method is
			// missing, every later step of the chain yields null.
			var methodInfo = typeof(BindableObject).GetTypeInfo().GetDeclaredMethod("GetContext");
			var context = methodInfo?.Invoke(self, new[] { property });

			var bindingField = context?.GetType().GetTypeInfo().GetDeclaredField("Binding");
			var value = bindingField == null ? null : bindingField.GetValue(context);
			return value as Binding;
		}

		public static object GetBindingExpression(this Binding self)
		{
			// sources
			// https://github.com/xamarin/Xamarin.Forms/blob/master/Xamarin.Forms.Core/BindingExpression.cs#L22 
			// https://github.com/xamarin/Xamarin.Forms/blob/master/Xamarin.Forms.Core/Binding.cs#L66-L100 

			var expressionField = self?.GetType().GetTypeInfo().GetDeclaredField("_expression");
			if (expressionField == null)
				return null;

			return expressionField.GetValue(self);
		}
	}
}
