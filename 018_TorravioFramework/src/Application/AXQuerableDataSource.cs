/*
 * Data sources that feed controls from LINQ queries in server mode. The abstract base turns
 * GetQuery into the data list and wraps it in a LinqServerModeSource when server mode is on. The
 * generic subclass builds that query from DataSpace.Query<T>, appends GetCriteria as a Where, and
 * then passes it through an overridable select step. The two-parameter variant only records W as
 * WrapperType.
 */
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Torravio.Framework.Application {
	[ListBindable(true)]
	public abstract class AXQuerableDataSource:AXListDataSource,IAXCriteriaProvider {
		public AXQuerableDataSource(AXForm form,string name=null):base(form,name) { }
		protected override bool EnableServerModeInternal=>true;
		protected Type WrapperType { get; set; }
		public Type GetMemberType(string fieldName) {
			return DataType;
		}
		/// <summary>
		/// Each tuple is (member name, display name). Only bindable members typed numeric, string
		/// or DateTime qualify, so a bindable bool member or a non-bindable string member is left
		/// out.
		/// </summary>
		public virtual List<Tuple<string, string>> GetAllColumnsPossible() {
			List<Tuple<string,string>> result=new List<Tuple<string,string>>();
			foreach(AXMemberInfo fi in MemberMetadata.Members.Values){
				if((fi.MemberType.IsNumeric()||fi.MemberType == typeof(string) || fi.MemberType == typeof(DateTime))&&fi.IsBindable)
					result.Add(new Tuple<string,string>(fi.Name,fi.DisplayName));
			}
			return result;
		}
		public override IAXDataDescription GetAXDataDescription(object data) {
			return base.GetAXDataDescription(data);
		}
		protected override void Init() {
			base.Init();
		}
		public override void SetFocusedObjectFirstFromCollection(){}
		/// <summary>
		/// Provides an unified query.
		/// </summary>
		/// <returns>Query</returns>
		public virtual IQueryable GetQuery(){
			// The base supplies no query, and AXQuerableDataSource<T> overrides this method.
			return null;
		}
		/// <summary>
		/// forceDataLoading is not read here. In server mode the query becomes the QueryableSource
		/// of a LinqServerModeSource.
		/// </summary>
		public override object CreateDataList(bool forceDataLoading) {
			IQueryable query=GetQuery();
			if(EnableServerMode)
				return new LinqServerModeSource{
					QueryableSource=query, };
			return query.ToString();
		}
		public virtual string GetFieldName(string fieldName) {
			return fieldName;
		}
	}

	public class AXQuerableDataSource<T> : AXQuerableDataSource where T:AXDataObject {
		public AXQuerableDataSource(AXForm form,string name=null):base(form,name) {}
		public override void UpdateClassInfo() {
			// ClassInfo for T is taken from the session before the base update runs.
			ClassInfo=DataSpace.Session.GetClassInfo<T>();
			base.UpdateClassInfo();
		}
		/// <summary>
		/// Provide part of whole query providing query restrictions.
		/// </summary>
		/// <returns></returns>
		protected virtual IQueryable<T> GetQueryWherePart(){
			return DataSpace.Query<T>();
		}
		/// <summary>
		/// Defines most important fields for the result, this fields will be defined as filterable
		/// </summary>
		/// <param name="query">Query</param>
		/// <returns></returns>
		protected virtual IQueryable GetQuerySelectPart(IQueryable<T> query){
			return query;
		}
		public override IQueryable GetQuery() {
			CriteriaToExpressionConverter converter = new CriteriaToExpressionConverter();
			// The criteria are converted into a LINQ expression and appended as a Where on the
			// restricted query.
			IQueryable query= GetQueryWherePart().AppendWhere(converter, GetCriteria());
			// The select part applies only while the result is still an IQueryable<T>. Otherwise
			// the base's null query is returned.
			if(query is IQueryable<T> sq){
				return GetQuerySelectPart(sq);
			}
			return base.GetQuery();
		}
	}

	public class AXQuerableDataSource<T,W>:AXQuerableDataSource<T> where T:AXDataObject {
		public AXQuerableDataSource(AXForm form,string name=null):base(form,name) {
			// W has no constraint and is only stored as WrapperType.
			WrapperType=typeof(W);
		}
	}
}
