/*
 * Decides which records and fields the logged-in role may reach. GetTypeCriteria builds the row
 * filter. Payroll types, marked with MzdyAttribute, get a filter that matches nothing unless the
 * role has PravoMzdy. Other types get the inherited filter ANDed with the role's configured
 * criteria. HasDataRight runs the inherited check, then the payroll and sensitive-field checks.
 * Last, the configured rights from DataInfo may replace the result.
 */
using System.Linq;
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	public class PravaKDatum : AXDataRight
	{
		public PravaKDatum(AXSpace dataSpace)
			: base(dataSpace)
		{
		}

		private DataInfo _DataInfo;
		/// <summary>
		/// The value is looked up from DataType and cached. A null result is not cached, so the
		/// lookup repeats on every access while it stays null.
		/// </summary>
		protected DataInfo DataInfo
		{
			get
			{
				if (_DataInfo == null)
				{
					_DataInfo = SupervisorKlasikCore.DejDataInfo(DataType);
				}
				return _DataInfo;
			}
		}

		public override CriteriaOperator GetTypeCriteria()
		{
			if (DataType.GetCustomAttribute<MzdyAttribute>() != null
				&& !Role.RolePrihlasenehouzivatele.PravoMzdy)
			{
				// "0=1" never holds, so no row of a payroll type passes for a role without
				// PravoMzdy.
				return CriteriaOperator.Parse("0=1", new object[0]);
			}
			return GetDataTypeCriteria();
		}

		protected CriteriaOperator GetBaseTypeCriteria()
		{
			return base.GetTypeCriteria();
		}

		protected virtual CriteriaOperator GetDataTypeCriteria()
		{
			int datatypeoid = SupervisorKlasikCore.DejKlicDataInfa(DataType);
			// With a key of zero or less, only the inherited filter applies. Otherwise the
			// criteria string of the first role entry for that key is parsed and ANDed with it.
			if (datatypeoid > 0)
			{
				return
					GetBaseTypeCriteria()
					& CriteriaOperator.Parse(
						Role.RolePrihlasenehouzivatele.PravaKDatum
						.Where(x => x.Data.Oid == datatypeoid)
						.Select(x => x.Criteria)
						.FirstOrDefault(), new object[0]);
			}
			return GetBaseTypeCriteria();
		}

		public override ActionResult HasDataRight(RightEnum rightType, string propertyName = null, object data = null)
		{
			ActionResult ar = base.HasDataRight(rightType, propertyName, data);
			if (ar
				&& DataType.GetCustomAttribute<MzdyAttribute>() != null
				&& !Role.RolePrihlasenehouzivatele.PravoMzdy)
			{
				ar = new ActionResult(false, "Nedostatečná práva ke mzdám.");
			}
			if (ar && propertyName != null)
			{
				if (DataSpace.GetIAXObjectMetaData(DataType)?.GetMemberRecursive(propertyName)?.IsSensitive == true
					&& !Role.RolePrihlasenehouzivatele.PravoCitliveUdaje)
				{
					ar = new ActionResult(false, "Nedostatečná práva k soukromým údajům.");
				}
			}

			// Configured rights are consulted only when every earlier check passed. They can
			// confirm an allowance or turn it into a denial, but never lift a denial. A null
			// answer leaves ar unchanged.
			if (ar)
			{
				ActionResult ar2 = GetConfiguredDataRight(rightType, propertyName, data);
				if (ar2 != null)
				{
					return ar2;
				}
			}
			return ar;
		}

		/// <summary>
		/// Lookup order is rights for the property, then rights for the whole record. If the role
		/// has rights for the type but none match, only VidetHodnotu, ZmenitHodnotu and Zakouknout
		/// are allowed. A stored mask grants rightType only if it holds all of its flags. Null
		/// means there is no configured answer.
		/// </summary>
		protected virtual ActionResult GetConfiguredDataRight(RightEnum rightType, string propertyName, object data)
		{
			var prava = DataInfo;
			if (prava == null)
			{
				return null;
			}

			var pprp = prava.DejPravoPrihlaseneRoleKDatum(propertyName, data);
			if (pprp != null)
			{
				return (pprp & rightType) == rightType;
			}
			else if (propertyName != null)
			{
				pprp = prava.DejPravoPrihlaseneRoleKDatum(null, data);
				if (pprp != null)
				{
					return (pprp & rightType) == rightType;
				}
				else if (prava.PravaPrihlaseneRoleKDatum?.Count > 0)
				{
					return rightType == RightEnum.VidetHodnotu
						|| rightType == RightEnum.ZmenitHodnotu
						|| rightType == RightEnum.Zakouknout;
				}
			}
			return null;
		}

		private bool GetMemberRight(RightEnum rightType, string propertyName, object data)
		{
			var dataType = DataSpace.GetIAXObjectMetaData(DataType);
			if (dataType != null)
			{
				string member;
				var memberMeta = dataType.GetMemberMetadata(propertyName, null, out member);
				if (memberMeta != null)
				{
					if (member == null)
					{
						return rightType == RightEnum.VidetHodnotu;
					}
					var right = DataSpace.GetIAXObjectRights(memberMeta.DataType);
					if (data is IAXDataDescription)
					{
						data = ((IAXDataDescription)data).GetValue(propertyName.GetFirstPathMember());
					}
					return right?.HasDataRight(rightType, member, data) ?? true;
				} 
			}
			return true;
		}
	}
}
