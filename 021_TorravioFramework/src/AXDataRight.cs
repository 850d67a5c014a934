namespace Torravio.Framework
{
	using DevExpress.Xpo;
	using DevExpress.Data.Filtering;

	/// <summary>
	/// Provides a single point to get the rights of the object
	/// </summary>
	public class AXDataRight : AXRuleBase
	{
		public AXDataRight(AXSpace dataSpace)
			: base(dataSpace)
		{

		}

		/// <summary>
		/// Gets the default right in case that the user has at least 'average' user rights.
		/// Override this property to change the default behavior
		/// </summary>
		/// <returns></returns>
		public virtual RightEnum DefaultRight
		{
			// Default grant for every object unless overridden: all the rights. HasDataRight checks the requested
			// flags against it bitwise, so every requested bit must be present here.
			get { return RightEnum.All; }
		}

		/// <summary>
		/// Evaluates, whether an user has a right on the data object or a specific property
		/// </summary>
		/// <param name="rightType"></param>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		public virtual ActionResult HasDataRight(RightEnum rightType, string propertyName = null, object data = null)
		{
			// A blank property name is treated as a check on the whole object.
			if (string.IsNullOrWhiteSpace(propertyName))
				propertyName = null;

			// All requested flags must be set. Asking for several rights at once fails if any one
			// is missing.
			bool result = (GetDataRightEnum(propertyName, data) & rightType) == rightType;
			ActionResult actionResult = new ActionResult(result);
			// The custom check runs only at object level, only after the flag check passed, and
			// only for Edit or when an instance is given. This keeps plain list queries cheap.
			if (result && propertyName == null)
				if (rightType == RightEnum.Edit || data != null)
					actionResult = HasCustomDataRight(rightType, data);

			return actionResult;
		}

		/// <summary>
		/// Evaluates, whether an user has a right on the data object or a specific property. Could be overridden for cutom behavior.
		/// Only evaluated when data is set or right is edit to avoid performance problems.
		/// </summary>
		/// <param name="rightType"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		protected virtual ActionResult HasCustomDataRight(RightEnum rightType, object data)
		{
			return new ActionResult(true);
		}

		/// <summary>
		/// Gets the right enum of the current object
		/// </summary>
		/// <param name="propertyName"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		protected virtual RightEnum GetDataRightEnum(string propertyName = null, object data = null)
		{
			return this.DefaultRight;
		}

		/// <summary>
		/// Gets the right criteria to query the DataObject
		/// </summary>
		/// <returns> a criteria which lets commit every error if used on a no scalar query </returns>
		public virtual CriteriaOperator GetTypeCriteria()
		{
			if (this.GetDataRightEnum() == RightEnum.None)
			{
				// A criterion that never matches, so queries on a type without rights return no
				// rows.
				return CriteriaOperator.Parse("0=1");
			}
			return null;
		}
	}
}
