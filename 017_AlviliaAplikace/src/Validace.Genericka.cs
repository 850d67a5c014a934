/*
 * Generic base for data rules of one object type T: it adds report-naming, search, keyword,
 * printing, error-text and workflow hooks on top of AXDataRule<T>, most returning neutral defaults
 * for subclasses to override. Calls arriving untyped, through IAXValidace or as an AXDataObject,
 * reach the typed hooks only when the object is a T; otherwise a fixed fallback is returned.
 * FastUpdate writes one property, either directly on a loaded T, through a one-column database
 * update by key, or by loading the object into a new DatovyProstor<T>, setting it and saving.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB.Exceptions;
using DevExpress.Xpo.Metadata;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class Validace<T> : AXDataRule<T>, IAXValidace where T : AXDataObject
    {
        public Validace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override string GetReportBaseName(AXDataObject data)
        {

            // For a T the subclass variant is used; any other object gives its local type name,
            // and null data gives null.
            if (data is T typedData)
            {
                return DejVariantuReportu(typedData);
            }

            return data?.GetType().GetLocalName();
        }

        /// <summary>
        /// Only a T gets a full report name, and the default DejNazevReportu returns null for it
        /// too.
        /// </summary>
        public override string GetReportFullName(AXDataObject data)
        {
            if (data is T typedData)
            {
                return DejNazevReportu(typedData);
            }
            return null;
        }

        /// <summary>
        /// Určuje variantu typového objektu na kterou se navazuje v případě, že je vyžadována konkrétní šablona pro generování výstupních sestav, viz metoda TiskněSestavu.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public virtual string DejVariantuReportu(T data)
        {
            return data.GetType().GetLocalName();
        }

        /// <summary>
        /// Last priority, 4. priority
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public virtual string DejNazevReportu(T data)
        {
            return null;
        }

        /// <summary>
        /// Operand je vlastnost data, kterou válidace specifikuje, 
        /// kterou uživatel uvidí při vyhodnocování nalezeného výsledku
        /// Vrácený operator by se měl jednat o Single() takže:
        /// [<Majetek>][DetailUdrzby[TypUdrzby.Oid != 1 && Rutina.Oid != 2]].Single()
        /// Výsledkem by pak měl být objekt, a nikoli collection
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public virtual CriteriaOperator FiltrujHledacek(T data, string propertyName)
        {
            return null;
        }

        /// <summary>
        /// Mění klíčová slova vyhledávání podle potřeby.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="slova"></param>
        public virtual void UpravKlicoveSlova(T data, List<object> slova)
        {
        }

        public virtual IEnumerable<Type> DejValidacniLogiky()
        {
            return new Type[] { };
        }

        /// <summary>
        /// Objects of another type leave the keyword list unchanged.
        /// </summary>
        void IAXValidace.NastavKlicoveSlova(object data, List<object> slova)
        {
            if (data is T typed)
            {
                UpravKlicoveSlova(typed, slova);
            }
        }

        public DatovyProstor DatovyProstor => DataSpace as DatovyProstor;
        /// <summary>
        /// Both are null when the rule's DataSpace is not a DatovyProstor.
        /// </summary>
        public Type UrcujiciTypLogiky => DatovyProstor?.UrcujiciTypDatLogiky;

        /// <summary>
        /// Only ConstraintViolationException is translated, to a fixed Czech message; every other
        /// exception gives null.
        /// </summary>
        public virtual string DejTextChyby(Exception e)
        {
            //narušení unikátního klíče
            if (e is ConstraintViolationException)
            {
                return "Narušen jednoznačný klíč";
            }
            return null;
        }

        public override IList<string> GetWorkflowDefinitions(AXDataObject data)
        {
            // The check accepts any DatovyObjekt, not only T; a specific workflow is returned as a
            // one-item list with the enum name, while BEZWORKFLOW or a non-DatovyObjekt falls
            // through to the base definitions.
            if (data is DatovyObjekt typedData)
            {
                var wf = DejWorkflow(typedData);
                if (wf != AXWorkflowType.BEZWORKFLOW)
                {
                    return new List<string>() { wf.ToString() };
                }
            }
            return base.GetWorkflowDefinitions(data);
        }

        public virtual AXWorkflowType DejWorkflow(DatovyObjekt data)
        {
            return AXWorkflowType.BEZWORKFLOW;
        }

        /// <summary>
        /// Filtr záznamu Serializace, které se načítají pro data reportu data.
        /// Pokud je null, je použit defaultní filtr validátoru DatovyObjekt.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public virtual System.Linq.Expressions.Expression<Func<Serializace, bool>> GetReportFilter(AXDataObject data)
        {
            return null;
        }

        /// <summary>
        /// Three paths: a loaded T is set in memory without saving; any other instance with
        /// useDataSpace false is written by key in a fresh session; otherwise the object is loaded
        /// into a new DatovyProstor&lt;T&gt;, updated through the first path and saved.
        /// </summary>
        public virtual void FastUpdate(System.Reflection.PropertyInfo propertyInfo, IAXDataDescription instance, object value, bool useDataSpace = true)
        {
            // A non-null value must be assignable without conversion, so a boxed int for a long
            // property is rejected; a null passes for int? but fails for int.
            if (!propertyInfo.CanWrite)
                throw new ArgumentException($"Property '{propertyInfo.Name}' is read-only.");
            // A null value passes only for reference and nullable property types.
            if (value == null
                ? propertyInfo.PropertyType.IsValueType && Nullable.GetUnderlyingType(propertyInfo.PropertyType) == null
                : !propertyInfo.PropertyType.IsAssignableFrom(value.GetType()))
                throw new ArgumentException($"Value is not assignable to property '{propertyInfo.Name}'.");

            if (instance is T instanceTyped)
            {
                // A referenced data object is replaced by its counterpart in the instance's
                // session before assignment, so the reference stays within one session.
                if(value is AXDataObject valueData)
                {
                    value = valueData.GetDataObject(instanceTyped.Session);
                }
                // Nothing is saved here; persisting the change is left to whoever owns the
                // instance's session.
                propertyInfo.SetValue(instance, value);
                return;
            }

            if (!useDataSpace)
            {
                using var session = Torravio.Framework.SupervisorCore.GetSession();
                // The key column comes from XPO metadata for instance.DataType and the update
                // filters on that key equal to instance.Key; an affected-row count other than 1
                // only shows a message.
                var keyName = session.GetClassInfo(instance.DataType).KeyProperty.Name;
                if(session.FastUpdate<T>(propertyInfo.Name, value, new BinaryOperator(keyName, instance.Key)) != 1)
                {
                    SupervisorKlasikCore.ShowDialogMessage("Něco se při zápisu dodatabáze nepodařilo.");
                }
                return;
            }
            
            using var space = new DatovyProstor<T>();
            // The recursive call receives the object loaded as T and so takes the in-memory path;
            // Save then persists it, and a failed save shows the space's exception.
            var instanceData = space.Session.GetObjectByKey<T>(instance.Key);
            this.FastUpdate(propertyInfo, instanceData, value, useDataSpace);
            if(!space.Save())
            {
                SupervisorKlasikCore.ShowException(space.Exception);
            }
        }

        /// <summary>
        /// Accepts both x =&gt; x.Prop and x =&gt; x.IntProp, where a value-type member is wrapped
        /// in a Convert node; the member must be a property, and instance.DataType must be exactly
        /// T, so a subclass instance is rejected.
        /// </summary>
        public void FastUpdate(System.Linq.Expressions.Expression<Func<T, object>> propertyExpression, IAXDataDescription instance, object value, bool useDataSpace = true)
        {
            if (propertyExpression == null)
                throw new ArgumentNullException(nameof(propertyExpression));
            if (instance == null)
                throw new ArgumentNullException(nameof(instance));
            if (instance.DataType != typeof(T))
                throw new ArgumentException($"Instance is not of type '{typeof(T).Name}'.");

            System.Linq.Expressions.MemberExpression memberExpression = null;

            if (propertyExpression.Body is System.Linq.Expressions.UnaryExpression unaryExpression &&
                unaryExpression.Operand is System.Linq.Expressions.MemberExpression me1)
            {
                memberExpression = me1;
            }
            else if (propertyExpression.Body is System.Linq.Expressions.MemberExpression me2)
            {
                memberExpression = me2;
            }

            if (memberExpression == null)
                throw new ArgumentException("Invalid property expression.", nameof(propertyExpression));

            var propertyInfo = (System.Reflection.PropertyInfo)memberExpression.Member;
            this.FastUpdate(propertyInfo, instance, value, useDataSpace);
        }

        bool IAXValidace.LzeVytisknout(object data, out string hlaska)
        {
            if (data is T typedData)
            {
                return LzeVytisknout(typedData, out hlaska);
            }
            // Objects of another type are always printable, with no message.
            hlaska = null;
            return true;
        }

        public virtual bool LzeVytisknout(T data, out string hlaska)
        {
            hlaska = null; return true;
        }
    }
}
