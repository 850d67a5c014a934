using DevExpress.Xpo.Metadata;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;

namespace Torravio.Framework
{
	/// <summary>
	/// Provides a single point to get the rules/validations of the object
	/// </summary>
	public class AXDataRule : AXRuleBase
	{
		/// <summary>
		/// Indicates if validations are suspended
		/// </summary>
		protected bool ValidationSuspended;

		public AXDataRule(AXSpace dataSpace) : base(dataSpace)
		{
		}

		/// <summary>
		/// Returns the base report name to show the report of the data object.
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public virtual string GetReportBaseName(AXDataObject data)
		{
			return null;
		}

		/// <summary>
		/// Returns the full report name to show a report of the data object.
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public virtual string GetReportFullName(AXDataObject data)
		{
			return null;
		}

		/// <summary>
		/// Evaluates, whether the property is to be validated.
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		public bool IsPropertyToValidate(IAXObjectChangedEventArgs e)
		{
			// An empty property name stands for a whole-object change. Unless validations are
			// suspended, it is always validated.
			return !ValidationSuspended && (string.IsNullOrWhiteSpace(e.PropertyName) || PropertiesToValidate.Contains(e.PropertyName));
		}

		/// <summary>
		/// Evaluates, whether the property is to be saved.
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		public bool IsPropertyToSave(IAXObjectChangedEventArgs e)
		{
			// Unlike validation, an empty property name never counts as a change to save. Both
			// persistent members and validated properties do.
			return !string.IsNullOrWhiteSpace(e.PropertyName) && (PropertiesToValidate.Contains(e.PropertyName) || e.ValueInfo.IsPersistent);
		}

		/// <summary>
		/// Prevents the validations.
		/// Should only be called from within the EntityRule
		/// </summary>
		public void SuspendValidations()
		{
			// A plain flag, not a counter. One ResumeValidations call re-enables validation even
			// after several suspend calls.
			ValidationSuspended = true;
		}

		/// <summary>
		/// Enables the validations.
		/// Should only be called from within the EntityRule
		/// </summary>
		public void ResumeValidations()
		{
			ValidationSuspended = false;
		}

		/// <summary>
		/// called by the datalayer, when a value has been changed.
		/// Override this method to validate the data sets.
		/// It is recommended to use IsPropertyToValidate and IsPropertyToSave
		/// </summary>
		/// <param name="e"></param>
		public virtual void OnChanged(IAXObjectChangedEventArgs e)
		{
		}

		/// <summary>
		/// called by the datalayer, when data has been saved successfully.
		/// Override this method to execute the reaction on data changes.
		/// It is recommended to use IsPropertyToValidate and IsPropertyToSave
		/// </summary>
		/// <param name="data"></param>
		/// <param name="allObjectsInTransaction"></param>
		public virtual void AfterObjectsSaved(IEnumerable<IAXObject> data, IEnumerable<IAXObject> allObjectsInTransaction)
		{
		}

		/// <summary>
		/// Validates the data object. Do not override this method to provide data validations. Implement the OnChanged method to validate the data.
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public virtual bool Validate(IAXObject data)
		{
			// if suspended or without data, there is nothing to validate
			if (ValidationSuspended || data == null)
				return true;

			// validate only if the object has values
			var obj = data as IAXValueInfosHolder;
			// Objects without value information always pass validation.
			if (obj != null)
			{
				var values = obj.Values;

				// ensure the user has right before validating
				var entity = data as AXDataObject;
				if (entity != null)
					entity.HasUserAnyRight();

				// raise the 'onchanged' event to let the rule react and validate on this event
				var eventArgs = new IAXObjectChangedEventArgs((IAXBindableObject)data, IAXObjectChangedReasonEnum.Validation) { Rules = this };
				// The rule may set Cancel in OnChanged. That rejects the object before the value
				// state is even looked at.
				OnChanged(eventArgs);

				// if the data should not get saved/the current changed cancel the changes
				if (eventArgs.Cancel)
					return false;

				// validate the validation result
				if (values != null)
					return values.State.IsValid;
			}
			// Reached for objects without value information, or when the holder has no values.
			return true;
		}

		/// <summary>
		/// The list of properties considered for the validation
		/// </summary>
		public virtual Collection<string> PropertiesToValidate => [];

		/// <summary>
		/// Returns a collection of all applicable worklow definitions
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public virtual IList<string> GetWorkflowDefinitions(AXDataObject data)
		{
			return new List<string>();
		}

		/// <summary>
		/// Validates the standard validation rules.
		/// Could be overridden to add custom behavior
		/// </summary>
		/// <returns></returns>
		public virtual bool Validate()
		{
			return true;
		}

		/// <summary>
		/// Gets the loading depth for the current object
		/// </summary>
		/// <param name="mi"></param>
		/// <returns></returns>
		public virtual int? GetLoadingDepth(XPMemberInfo mi)
		{
			// Resolves the owning class of the member so overrides can decide by type and property
			// name.
			return this.GetLoadingDepthInternal(mi.Owner.ClassType, mi.Name, mi);
		}

		public virtual int? GetLoadingDepthInternal(Type type, string propertyName, XPMemberInfo mi)
		{
			return null;
		}


		public virtual void Prefetch(AXDataObject data)
		{
		}

		public virtual Task PrefetchAsync(AXDataObject data)
		{
			// Returns an already completed task, so awaiting the default prefetch costs nothing.
			return Task.Delay(0);
		}
	}
}
